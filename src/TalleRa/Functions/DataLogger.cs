/*
 * Reads a device's data logger over M-Bus as a timer-driven state machine and reports every result
 * through eDataLoggerDataReceived. readDataLoggerOptions must run first, because its reply becomes
 * dLoggerHead: the record count, record size and option bits that all later decoding relies on. A
 * readout starts with a REQ_UD2 device readout that supplies units and headers. ti_nextStep then
 * sends block requests, and Datalogger_ReceivedData routes each reply by communicationState and
 * decodes it into dLoggerValues. tiNoDevice retries a silent block three times before reporting a
 * timeout. The EEPROM readout walks addresses until no records remain; the telegram readout counts
 * entries until enough are read or a reply is empty.
 */
using System;
using System.Collections.Generic;
using TalleRa.ES_Device_Communication;
using TalleRa.Ralbevel_Devices;
using TalleRa.Ralbevel_Devices.DeviceDefinitions;

namespace TalleRa.Functions
{
    /// <summary>
    /// Holds one operation at a time. All progress lives in instance fields, so starting a new read
    /// while another runs overwrites its state, counters and value list.
    /// </summary>
    public class DataLogger
    {
        #region listenbyte_options_define

        /// <summary>
        /// Bit flags of the logger Option byte; each flag selects one field of a record. Records
        /// store the selected fields from the highest bit (HEAT_ENERGY) down to the lowest, which
        /// is the order Datasets_Received reads them.
        /// </summary>
        public const byte HEAT_ENERGY         = 128; //128 in dec				0x80
        public const byte COLLING_ENERGY      =  64; //64 in dec				0x40
        public const byte VOLUME              =  32; //32 in dec				0x20
        public const byte POWER               =  16; //16 in dec				0x10
        public const byte FLOW                =   8; //8 in dec				0x08
        /// <summary>
        /// The three temperature flags add 2-byte fields; the five flags above add 4-byte fields,
        /// with VOLUME adding 8 for PANISTAR_WMBUS.
        /// </summary>
        public const byte TEMPERATURE_FLOW    =   4; //4 in dec				0x04
        public const byte TEMPERATURE_RETURN  =   2; //2 in dec				0x02
        public const byte TEMPERATURE_DIFFERENCE = 1;//1 in dec				0x01

        #endregion

        #region byte_states
        /// <summary>
        /// Values of communicationState. The public ones are also passed as the state argument of
        /// eDataLoggerDataReceived, so a listener can tell which reply the data belongs to.
        /// Datalogger_ReceivedData has no DEFAULT case, so replies arriving in that state are
        /// ignored.
        /// </summary>
        private const int DEFAULT = 0;
        public const int READDATALOGGEROPTIONS = 1;
        public const int SETDATALOGGEROPTIONS = 2;
        public const int READOUTDATALOGGER_EEPROM = 3;
        public const int READOUTDATALOGGER_TELEGRAM = 4;
        /// <summary>
        /// Used only for communicationStateInternal, while the device readout that precedes a
        /// logger read is outstanding.
        /// </summary>
        public const int REQ_UD2 = 5;
        /// <summary>
        /// UPDATE_HEADER, NO_DATALOGGER and STEP are event codes only and are never stored in
        /// communicationState. STEP carries an int[] pair of {current, end} progress.
        /// </summary>
        public const int UPDATE_HEADER = 6;
        public const int NO_DATALOGGER = 7;
        public const int STEP = 1099;
        #endregion

        #region wichtige Objekte

        /// <summary>
        /// Transport for raw requests; its mDataReceived event feeds Datalogger_ReceivedData.
        /// </summary>
        private ES_Device_Communication.MBusCommunicator mbus_Communicator;
        /// <summary>
        /// Performs the REQ_UD2 device readout over the same communicator and reports through
        /// device1_eDeviceDataReceived.
        /// </summary>
        private Ralbevel_Devices.Generation1 device1;

        #endregion

        #region communication_states
        //Statemachine
        private int communicationState; //0 = default
        /// <summary>
        /// Sub-state within a readout: REQ_UD2 while the device readout is outstanding, DEFAULT
        /// otherwise. The readout cases of Datalogger_ReceivedData decode a reply only when it is
        /// DEFAULT.
        /// </summary>
        private int communicationStateInternal; //0 = default
        #endregion 

        #region datalogger_struct_and_list
        //Datalogger Kopf
        private Datalogger_Head dLoggerHead;

        //Datalogger Werte
        private List<Datalogger_Values> dLoggerValues;
        /// <summary>
        /// Next EEPROM address to request. It starts at 0x07D7 on each EEPROM readout and advances
        /// by the number of bytes requested per decoded block.
        /// </summary>
        private UInt16 DLRead_Address;

        /// <summary>
        /// Converts the 4-byte record timestamps to date text via SecondsToDate.
        /// </summary>
        private MBusHelpClass mHelperClass;

        #endregion

        #region stop_reading_function
        private bool bstopReading;
        #endregion

        #region telegramm_dataloggerread_variables
        /// <summary>
        /// Running count of entries announced by telegram replies; it is also passed with each
        /// ReadDataloggerEntries request.
        /// </summary>
        private UInt16 readedValues; //gelesene Werte (Telegramm-datalogger)
        private UInt16 valuesToRead; //zu lesende Werte (Telegramm-datalogger)
        /// <summary>
        /// Set when a telegram reply holds no entries or the head has no record size. It ends the
        /// telegram loop even if valuesToRead has not been reached.
        /// </summary>
        private bool finish; //alle Werte aus Mapp gelesen?
        #endregion

        #region _UnitDevider
        /// <summary>
        /// Divisors set by handle_REQUD2 from the matching REQ_UD2 line; raw logger integers are
        /// divided by them. They must therefore be set by the REQ_UD2 step before any block is
        /// decoded. Cooling energy reuses the heat-energy divisor.
        /// </summary>
        private float mfHeatEnergyUnit_Devider;
        private float mfTotalVolumeUnit_Devider;
        private float mfFlowUnit_Devider;
        private float mfPowerUnit_Devider;
        #endregion

        #region _Unit
        /// <summary>
        /// Unit strings from the REQ_UD2 readout, placed in brackets after the header texts.
        /// </summary>
        private string msHeatEnergyUnit;
        private string msTotalVolumeUnit;
        private string msPowerUnit;
        private string msFlowUnit;
        #endregion

        #region readout_and_header_texts
        /// <summary>
        /// Indices 0, 1, 5, 6 and 21 are matched against REQ_UD2 line names, so the array needs at
        /// least 22 entries.
        /// </summary>
        private string[] readout_texts; //einzelne Unterpunkte im REQ_UD2
        /// <summary>
        /// Indices 0 to 8 in this order: heat, cooling, volume, volume return, power, flow, flow
        /// temperature, return temperature, temperature difference. At least 9 entries are needed.
        /// </summary>
        private string[] header_texts; //Header für die Werte im Datalogger
        #endregion

        #region timers

        /// <summary>
        /// Reply watchdog of 6000 ms. It is armed before each request and disabled as soon as any
        /// reply or device result arrives.
        /// </summary>
        private System.Timers.Timer tiNoDevice;
        /// <summary>
        /// 200 ms delay between a decoded reply (or a retry) and the next block request; its
        /// Elapsed handler disables it, so it fires once per enabling.
        /// </summary>
        private System.Timers.Timer ti_nextStep;
        /// <summary>
        /// Consecutive timeouts of the current operation; reset to 0 on each readout start and on
        /// each device readout result.
        /// </summary>
        private int retryTimes;
        #endregion

        #region local_variables
        /// <summary>
        /// Target address remembered for the block requests sent later from ti_nextStep.
        /// </summary>
        private byte MBUS_Adress;
        private int deviceType;
        #endregion
        
        /// <summary>
        /// EEPROM progress: currentStep counts decoded records and endStep is the Datasets count
        /// from the options reply. Both are reset only in readDataLoggerOptions_handleanswer.
        /// </summary>
        private int currentStep;
        private int endStep;

        #region Data Logger Event
        /// <summary>
        /// The data argument depends on the state code. READDATALOGGEROPTIONS and UPDATE_HEADER
        /// pass a Datalogger_Head; the readout states pass the accumulated
        /// List&lt;Datalogger_Values&gt;; STEP passes an int[] pair; a timeout passes the
        /// D_NOANSWER string; NO_DATALOGGER and an acknowledged SETDATALOGGEROPTIONS pass raw
        /// bytes. Some STEP events pass the communicator's sender instead of this instance.
        /// </summary>
        public delegate void DataLogger_ReceivedData(object sender, int communicationState, object data);
        public event DataLogger_ReceivedData eDataLoggerDataReceived;
        #endregion

        #region constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mbus_Communicator">Objekt mit dem über x RX/TX kommuniziert wird</param>
        /// <param name="req_ud2_readout_texts">Texte, die im Report stehen für die jeweiligen Punkte()</param>
        /// <param name="header_texts">Texte, die für die Überschriften im DataLogger gesetzt werden</param>
        public DataLogger(ES_Device_Communication.MBusCommunicator mbus_Communicator, string[] req_ud2_readout_texts, string[] header_texts)
        {
            this.mbus_Communicator = mbus_Communicator;
            // Receives every reply of the communicator; the handler decides what to do from
            // communicationState.
            this.mbus_Communicator.mDataReceived += new TalleRa.ES_Device_Communication.MBusCommunicator.DataReceived(Datalogger_ReceivedData);

            device1 = new TalleRa.Ralbevel_Devices.Generation1(this.mbus_Communicator);
            device1.eDeviceDataReceived += new TalleRa.Ralbevel_Devices.Ralbevel_Device.Device_ReceivedData(device1_eDeviceDataReceived);

            readout_texts = req_ud2_readout_texts;
            this.header_texts = header_texts;

            tiNoDevice = new System.Timers.Timer(6000);
            tiNoDevice.Elapsed += new System.Timers.ElapsedEventHandler(tiNoDevice_Tick);

            ti_nextStep = new System.Timers.Timer(200);
            ti_nextStep.Elapsed += new System.Timers.ElapsedEventHandler(ti_nextStep_Elapsed);

            mHelperClass = new MBusHelpClass();

            // Starting in DEFAULT makes any reply that arrives before a request a no-op.
            communicationState = DEFAULT;

            bstopReading = false;
        }
        #endregion

        /// <summary>
        /// Cancels a pending request. Stopping the watchdog prevents a timeout event, and DEFAULT
        /// makes any late reply fall through the switch in Datalogger_ReceivedData. ti_nextStep is
        /// not stopped, but its handler sends nothing in DEFAULT.
        /// </summary>
        public void resetTimeOutTimer()
        {
            tiNoDevice.Stop();
            communicationState = DEFAULT;
        }

        /// <summary>
        /// Tell programm to stop reading after the last received block
        /// </summary>
        public void stopReading()
        {
            // Checked only in the EEPROM path, after the next block has been decoded, so the block
            // in flight still completes. readOutDataLogger_EEPROM and readOutDataLogger_Telegram
            // clear the flag again.
            bstopReading = true;
        }

        #region timer_events
        /// <summary>
        /// Sends the next block of the current readout. It runs both after a decoded reply and
        /// after a timeout, so a retry resends the same request: the address and the entry count
        /// change only when a reply is decoded.
        /// </summary>
        void ti_nextStep_Elapsed(object sender, EventArgs e)
        {
            // Disabling first makes the timer act once, since System.Timers.Timer repeats by
            // default.
            ti_nextStep.Enabled = false;

            // Any other state, such as DEFAULT after a reset, sends nothing.
            switch (communicationState)
            {
                case READOUTDATALOGGER_EEPROM:
                    do_readOutDataLogger_EEPROM();
                    break;

                case READOUTDATALOGGER_TELEGRAM:
                    do_readOutDataLogger_Telegram();
                    break;
            }
        }
        /// <summary>
        /// Der Tick des Timers kommt nur, wenn er nicht resettet wird. 
        /// In diesem Fall wurde keine Antwort empfangen. Das passiert am Ende eines DatasetRead, hier wird der Timer gestoppt.
        /// In anderen Fällen muss er manuell gestoppt werden.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void tiNoDevice_Tick(object sender, EventArgs e)
        {
            // Stopped so the watchdog fires once per request; the next request arms it again.
            tiNoDevice.Enabled = false;
            retryTimes++;
            // The first three timeouts of a block readout retry via ti_nextStep. The fourth, or
            // any timeout outside the two readout states, is reported as D_NOANSWER with the
            // active state and ends the operation. Example: retryTimes 1, 2 and 3 retry; 4 gives
            // up.
            if (retryTimes > 3 || (communicationState != READOUTDATALOGGER_EEPROM && communicationState != READOUTDATALOGGER_TELEGRAM))
            {
                if (eDataLoggerDataReceived != null)
                {
                    eDataLoggerDataReceived(this, communicationState, TalleRa.Ralbevel_Devices.DeviceDefinitions.DD_General.D_NOANSWER);
                }
                communicationState = DEFAULT;
                return;
            }
            ti_nextStep.Start();
        }
        #endregion


        #region communication

        /// <summary>
        /// Für REQ_UD2
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="communicationState"></param>
        /// <param name="data"></param>
        void device1_eDeviceDataReceived(object sender, int communicationState, object data)
        {
            // A device result, even a failure, counts as an answer, so the watchdog and the retry
            // count are reset.
            tiNoDevice.Enabled = false;
            retryTimes = 0;
            // D_NOANSWER from the device readout aborts the whole logger read. The event carries
            // this instance's state, not the device's.
            if (data.Equals(DD_General.D_NOANSWER))
            {
                if (eDataLoggerDataReceived != null)
                {
                    eDataLoggerDataReceived(this, this.communicationState, DD_General.D_NOANSWER);
                }
                communicationStateInternal = DEFAULT;
                this.communicationState = DEFAULT;
                return;
            }
            // The parameter communicationState here is the device's state and hides the field,
            // which is why the field is written as this.communicationState.
            switch (communicationState)
            {
                case Generation1.READOUTDEVICE:
                    // Fills the unit divisors and headers before any block is decoded. Setting the
                    // internal state back to DEFAULT then lets the readout cases of
                    // Datalogger_ReceivedData decode replies.
                    handle_REQUD2((Datensatz_Objects)data);
                    communicationStateInternal = DEFAULT;
                    // Listeners receive the header with units before the first values.
                    this.eDataLoggerDataReceived(this, UPDATE_HEADER, dLoggerHead);

                    // Starts the first block request 200 ms later via ti_nextStep_Elapsed.
                    ti_nextStep.Enabled = true;
                    break;
            }
        }

        /// <summary>
        /// Alle empfangenen Daten zum DataLogger
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <param name="data"></param>
        /// <param name="length"></param>
        private void Datalogger_ReceivedData(object sender, string e, byte[] data, byte length)
        {
            // Any reply stops the watchdog, whatever the state.
            tiNoDevice.Enabled = false;
            switch (communicationState)
            {
                case READDATALOGGEROPTIONS:
                    // E5 is the M-Bus single-character acknowledgement. As the answer to an
                    // options read, it means the device sent no logger data.
                    if (e.Equals("E5"))
                    {
                        eDataLoggerDataReceived(this, NO_DATALOGGER, data); //hier sind einfach die Bytes egal. Es reicht, dass kein DL gefunden wurde
                        break;
                    }
                    // Decoding also stores the head in dLoggerHead and resets the step counters.
                    // The following STEP event therefore reports {0, Datasets - 1}, for example
                    // {0, 39} for 40 records.
                    eDataLoggerDataReceived(this, communicationState, readDataLoggerOptions_handleanswer(data));
                    eDataLoggerDataReceived(sender, STEP, new int[] { currentStep, endStep - 1 });
                    communicationState = DEFAULT;
                    break;

                case SETDATALOGGEROPTIONS:
                    // Only an acknowledgement is reported; any other reply ends the set operation
                    // without an event.
                    if (e.Equals("E5"))
                    {
                        this.eDataLoggerDataReceived(this, communicationState, data);
                    }
                    communicationState = DEFAULT;
                    break;

                case READOUTDATALOGGER_EEPROM:
                    // Replies that arrive while the REQ_UD2 readout is still pending are not
                    // decoded.
                    if (communicationStateInternal == DEFAULT)
                    {
                        // Decodes the block, advances DLRead_Address and lowers
                        // dLoggerHead.Datasets by the records requested. Each event passes the
                        // whole accumulated list, not just the new records.
                        Datasets_Received(data, length, deviceType);
                        eDataLoggerDataReceived(this, communicationState, dLoggerValues);
                        // Progress as {records decoded so far, record count from the options
                        // reply}.
                        eDataLoggerDataReceived(sender, STEP, new int[] { currentStep, endStep });
                        // Another block is requested only while records remain and no stop was
                        // asked for; otherwise the readout ends without a separate completion
                        // event.
                        if (dLoggerHead.Datasets > 0 && !bstopReading)
                        {
                            ti_nextStep.Enabled = true;
                        }
                    }
                    break;

                case READOUTDATALOGGER_TELEGRAM:
                    if (communicationStateInternal == DEFAULT)
                    {
                        // Adds the reply's entry count to readedValues and sets finish when the
                        // reply holds no entries.
                        DeviceData_readTelegramm(data, length, deviceType);
                        eDataLoggerDataReceived(this, communicationState, dLoggerValues);
                        // Progress as {entries so far, valuesToRead - 1}.
                        eDataLoggerDataReceived(sender, STEP, new int[] { readedValues, valuesToRead - 1 });

                        //es müssen bis zum Ende (keine weiteren Daten) oder bis alle Werte gelesen (vorgegeben) gelesen werden
                        if (readedValues < valuesToRead && !finish)
                        {
                            // Example: valuesToRead 50 with replies of 16 entries gives 16, 32, 48
                            // and then 64, after which the loop stops.
                            ti_nextStep.Enabled = true;
                        }
                        else
                        {
                            // Completion is signalled by a STEP pair whose two values are equal.
                            eDataLoggerDataReceived(sender, STEP, new int[] { readedValues, readedValues });
                        }
                    }
                    break;
            }

        }
        #endregion

        #region step_request_functions

        /// <summary>
        /// Lesen der Datalogger-Optionen (Interval Anzahl etc)
        /// </summary>
        /// <param name="PbAdress"></param>
        /// <param name="deviceType"></param>
        public void readDataLoggerOptions(byte PbAdress, int deviceType)
        {
            // Arming the watchdog before the request means a silent device is reported as
            // D_NOANSWER after 6000 ms. This is not a readout state, so there is no retry.
            tiNoDevice.Enabled = true;
            this.deviceType = deviceType;
            communicationState = READDATALOGGEROPTIONS;
            // The reply is decoded in Datalogger_ReceivedData under READDATALOGGEROPTIONS and
            // becomes the dLoggerHead that both readouts depend on.
            mbus_Communicator.ReadDataloggerInfo(PbAdress);
        }

        /// <summary>
        /// Setzen der Datalogger Optionen (Option, Interval)
        /// </summary>
        /// <param name="PbAdress"></param>
        /// <param name="PbOption"></param>
        /// <param name="PsnInterval"></param>
        public void setDataLoggerOptions(byte PbAdress, byte PbOption, UInt16 PsnInterval)
        {
            // Only an E5 acknowledgement produces an event. The stored dLoggerHead is not updated,
            // so readDataLoggerOptions must be called again before a readout can use the new
            // options.
            tiNoDevice.Enabled = true;
            communicationState = SETDATALOGGEROPTIONS;
            mbus_Communicator.SetDataloggerOptions(PbAdress, PbOption, PsnInterval);
        }
        private void Request_REQ_UD2(byte PbAdress)
        {
            // Sets only the internal sub-state. communicationState stays the readout state, so a
            // timeout during this step is handled as a readout timeout.
            tiNoDevice.Enabled = true;
            communicationStateInternal = REQ_UD2;
            device1.ReadOutDevice(PbAdress, readout_texts);
        }
        /// <summary>
        /// Read all Datalogger Entries from one MBUSAdress
        /// </summary>
        /// <param name="PbAdress"></param>
        public void readOutDataLogger_EEPROM(byte PbAdress, int deviceType)
        {
            // Relies on the dLoggerHead from an earlier readDataLoggerOptions for the record
            // count, size and option bits.
            tiNoDevice.Enabled = true;
            retryTimes = 0;
            bstopReading = false;
            // Start address for the first EEPROMRead; Datasets_Received advances it after each
            // decoded block.
            this.DLRead_Address = (ushort)0x07D7; //2007
            this.MBUS_Adress = PbAdress;
            this.deviceType = deviceType;

            // A fresh list for each readout. Listeners receive this same list object, so later
            // additions appear in it.
            this.dLoggerValues = new List<Datalogger_Values>();

            communicationState = READOUTDATALOGGER_EEPROM;

            // The REQ_UD2 readout runs first; its result handler starts the block requests.
            Request_REQ_UD2(PbAdress);
        }

        /// <summary>
        /// Read x Values from Datalogger Telegramm
        /// </summary>
        /// <param name="PbAdress"></param>
        public void readOutDataLogger_Telegram(byte PbAdress, int deviceType, UInt16 valuesToRead)
        {
            tiNoDevice.Enabled = true;
            retryTimes = 0;
            bstopReading = false;
            // Starting at 0 makes the first ReadDataloggerEntries request carry 0.
            this.readedValues = 0;
            this.valuesToRead = valuesToRead;
            this.finish = false;
            this.MBUS_Adress = PbAdress;
            this.deviceType = deviceType;

            this.dLoggerValues = new List<Datalogger_Values>();

            communicationState = READOUTDATALOGGER_TELEGRAM;

            Request_REQ_UD2(PbAdress);
        }
        #endregion

        #region send_request_functions
        private void do_readOutDataLogger_EEPROM()
        {
            tiNoDevice.Enabled = true;

            byte DLRead_Length = 0;
            // Records per request are limited to what fits in 200 bytes: with 12-byte records that
            // is 16 records, or 192 bytes. A record size of 0 gives 0 records and a length of 0.
            UInt16 maximumDataPerRequest = dLoggerHead.DatasetBytes > 0 ? (UInt16)(200 / dLoggerHead.DatasetBytes) : (UInt16)0; //200 Byte ohne M-Bus Header

            // The last block asks only for the remaining records, for example 8 × 12 = 96 bytes.
            // The product stays at or below 200, so the byte cast cannot wrap.
            if (dLoggerHead.Datasets < maximumDataPerRequest)
            {
                DLRead_Length = (byte)(dLoggerHead.Datasets * dLoggerHead.DatasetBytes);
            }
            else
            {
                DLRead_Length = (byte)(maximumDataPerRequest * dLoggerHead.DatasetBytes);
            }

            // Uses the head as it is before the reply. Datasets_Received repeats the same split
            // when the reply arrives, so the two calculations must stay in step.
            mbus_Communicator.EEPROMRead(MBUS_Adress, DLRead_Address, DLRead_Length);
        }
        private void do_readOutDataLogger_Telegram()
        {
            tiNoDevice.Enabled = true;
            mbus_Communicator.ReadDataloggerEntries(MBUS_Adress, readedValues);
        }
        #endregion
        #region handling
        /// <summary>
        /// Finds REQ_UD2 lines by name (readout_texts 0, 1, 5, 6 and 21) to set the divisor and
        /// unit of each quantity and the identification number. A name that appears twice is
        /// applied twice, and the last one wins.
        /// </summary>
        private void handle_REQUD2(Datensatz_Objects data)
        {
            for (int i = 0; i < data.DataLines.Length; i++)
            {
                //Heatenergy
                if (data.DataLines[i].Name.Equals(readout_texts[0]))
                {
                    // The divisor is the reciprocal of Unit_Factor: a factor of 0.001 gives 1000,
                    // so a raw 123456 later decodes to 123.456.
                    this.mfHeatEnergyUnit_Devider = (float)(1 / data.DataLines[i].Unit_Factor);
                    this.msHeatEnergyUnit = data.DataLines[i].Unit;
                }

                //Totalvolume
                if (data.DataLines[i].Name.Equals(readout_texts[1]))
                {
                    this.mfTotalVolumeUnit_Devider = (float)(1 / data.DataLines[i].Unit_Factor);
                    this.msTotalVolumeUnit = data.DataLines[i].Unit;
                }

                //Power
                if (data.DataLines[i].Name.Equals(readout_texts[5]))
                {
                    this.mfPowerUnit_Devider = (float)(1 / data.DataLines[i].Unit_Factor);
                    this.msPowerUnit = data.DataLines[i].Unit;
                }

                //Flow
                if (data.DataLines[i].Name.Equals(readout_texts[6]))
                {
                    this.mfFlowUnit_Devider = (float)(1 / data.DataLines[i].Unit_Factor);
                    this.msFlowUnit = data.DataLines[i].Unit;
                }

                //Identifikationsnummer
                if (data.DataLines[i].Name.Equals(readout_texts[21]))
                {
                    this.dLoggerHead.identification_number = data.DataLines[i].Value;
                }
            }

            // Units are appended only for quantities enabled in the stored option byte. The
            // temperature headers keep the plain texts set in readDataLoggerOptions_handleanswer.
            // Cooling uses the heat-energy unit, and both volume headers use the total-volume
            // unit.
            if ((dLoggerHead.Option & HEAT_ENERGY) > 0) this.dLoggerHead.heat_energy_header = header_texts[0] + "[" + this.msHeatEnergyUnit + "]";
            if ((dLoggerHead.Option & COLLING_ENERGY) > 0) this.dLoggerHead.colling_energy_header = header_texts[1] + " [" + this.msHeatEnergyUnit + "]";
            if ((dLoggerHead.Option & VOLUME) > 0)
            {
                this.dLoggerHead.volume_header = header_texts[2] + " [" + this.msTotalVolumeUnit + "]";
                this.dLoggerHead.volume_return_header = header_texts[3] + " [" + this.msTotalVolumeUnit + "]";
            }
            if ((dLoggerHead.Option & POWER) > 0) this.dLoggerHead.power_header = header_texts[4] + " [" + this.msPowerUnit + "]";
            if ((dLoggerHead.Option & FLOW) > 0) this.dLoggerHead.flow_header = header_texts[5] + " [" + this.msFlowUnit + "]";
        }
        /// <summary>
        /// Decodieren der Antwort von read Datalogger Optionen
        /// </summary>
        /// <param name="mabDataReceived"></param>
        private Datalogger_Head readDataLoggerOptions_handleanswer(byte[] mabDataReceived)
        {
            // The new head replaces the stored one entirely, so the identification number and unit
            // headers from an earlier REQ_UD2 are lost until the next readout.
            Datalogger_Head dLoggerHead = new Datalogger_Head();

            // Bytes 0 to 7 hold four little-endian 16-bit values; for example, bytes 0x28 0x00
            // give 40 records. The reply needs at least 10 bytes.
            dLoggerHead.Datasets = (UInt16)(mabDataReceived[0] + (mabDataReceived[1] << 8));
            dLoggerHead.MaxDatasets = (UInt16)(mabDataReceived[2] + (mabDataReceived[3] << 8));
            dLoggerHead.Interval = (UInt16)(mabDataReceived[4] + (mabDataReceived[5] << 8));
            dLoggerHead.NextAddress = (UInt16)(mabDataReceived[6] + (mabDataReceived[7] << 8));
            dLoggerHead.Option = mabDataReceived[8];
            dLoggerHead.DatasetBytes = mabDataReceived[9];

            // Plain headers without units; handle_REQUD2 adds the units later.
            dLoggerHead.heat_energy_header = header_texts[0];
            dLoggerHead.colling_energy_header = header_texts[1];
            dLoggerHead.volume_header = header_texts[2];
            dLoggerHead.volume_return_header = header_texts[3];
            dLoggerHead.power_header = header_texts[4];
            dLoggerHead.flow_header = header_texts[5];
            dLoggerHead.temperature_flow_header = header_texts[6];
            dLoggerHead.temperature_return_header = header_texts[7];
            dLoggerHead.temperature_difference_header = header_texts[8];

            // Resets EEPROM progress: currentStep counts up from 0 toward the record count read
            // here.
            currentStep = 0;
            endStep = dLoggerHead.Datasets;
            this.dLoggerHead = dLoggerHead;

            return dLoggerHead;
        }
        #endregion
        #region special
        /// <summary>
        /// Calculates the maximum number of datasets to read and the maximum time, the datasets represent
        /// </summary>
        /// <param name="Options">the datalogger options</param>
        /// <param name="IntervalMinutes">the datalogger interval in minutes</param>
        /// <param name="deviceType">the current deviceType</param>
        public DataLogger.CalcValuesResult CalcData(byte Options, UInt16 IntervalMinutes, int deviceType)
        {
            CalcValuesResult data = new CalcValuesResult();
            UInt16 nMaxValues;
            ulong nMaxTimeSpaninMinutes;
            // Each record starts with a 4-byte time; the flags then add the same sizes as
            // DatasetSize.
            byte BytesPerDataset = 4; //time_in_seconds


            if ((Options & HEAT_ENERGY) > 0)
            {
                BytesPerDataset += 4; //heat_energy
            }
            if ((Options & COLLING_ENERGY) > 0)
            {
                BytesPerDataset += 4; //cooling_energy
            }
            if ((Options & VOLUME) > 0)
            {
                BytesPerDataset += 4; //volume
                // Only PANISTAR_WMBUS stores a second 4-byte volume.
                if (deviceType == Ralbevel_Devices.DeviceDefinitions.DD_General.PANISTAR_WMBUS)
                {
                    BytesPerDataset += 4; //negative_volume
                }
            }
            if ((Options & POWER) > 0)
            {
                BytesPerDataset += 4; //power
            }
            if ((Options & FLOW) > 0)
            {
                BytesPerDataset += 4; //flow
            }
            if ((Options & TEMPERATURE_FLOW) > 0)
            {
                BytesPerDataset += 2; //temperture_flow
            }
            if ((Options & TEMPERATURE_RETURN) > 0)
            {
                BytesPerDataset += 2; //temperature_return
            }
            if ((Options & TEMPERATURE_DIFFERENCE) > 0)
            {
                BytesPerDataset += 2; //temperature_difference
            }

            // Divides a fixed total of 63536 by the record size, truncating. HEAT_ENERGY and
            // VOLUME on another device type give 4 + 4 + 4 = 12 bytes and 5294 records.
            nMaxValues = (ushort)(63536);
            nMaxValues = (ushort)(nMaxValues / BytesPerDataset);
            data.MaxNoDataSets = nMaxValues.ToString();

            // The span in minutes is interval × records; with a 15-minute interval, 15 × 5294 =
            // 79410 minutes.
            nMaxTimeSpaninMinutes = (ulong)(IntervalMinutes * nMaxValues);
            // Below 1440 minutes the span is shown in hours, below 525600 in days, otherwise in
            // years. 79410 minutes appears as 55.15 days, with the decimal separator of the
            // current culture.
            if (nMaxTimeSpaninMinutes < (60 * 24))
            {
                double time = nMaxTimeSpaninMinutes / 60.0;
                data.MaxTimeSpan = time.ToString("0.00") + " h";
            }
            else if (nMaxTimeSpaninMinutes < (60 * 24 * 365))
            {
                double time = nMaxTimeSpaninMinutes / (60.0 * 24.0);
                data.MaxTimeSpan = time.ToString("0.00") + " days";
            }
            else
            {
                double time = nMaxTimeSpaninMinutes / (60.0 * 24.0 * 365.0);
                data.MaxTimeSpan = time.ToString("0.00") + " years";
            }


            return data;
        }

        public List<string> getIntervalOptions()
        {
            // Nine fixed labels from 1 minute to 24 hours, built anew on each call.
            List<string> options = new List<string>();
            options.Add("1 minute");
            options.Add("10 minutes");
            options.Add("15 minutes");
            options.Add("30 minutes");
            options.Add("60 minutes");
            options.Add("3 hours");
            options.Add("6 hours");
            options.Add("12 hours");
            options.Add("24 hours");
            return options;
        }
        #endregion

        #region decoding_functions
        /// <summary>
        /// Datalogger Bytes decodieren
        /// </summary>
        /// <param name="data"></param>
        /// <param name="length"></param>
        /// <param name="deviceType"></param>
        private void Datasets_Received(byte[] data, byte length, int deviceType)
        {
            UInt32 nCurrentTime;
            int nCurrentSinedValue;
            Int16 snTwoByte;

            // Without a record size the data cannot be split; Datasets is zeroed so the readout
            // stops after this reply.
            if (dLoggerHead.DatasetBytes == 0)
            {
                dLoggerHead.Datasets = 0;
                return;
            }
            // Bytes per record from the option bits; used to stop before a record that would run
            // past the end of data.
            int datasetSize = DatasetSize(dLoggerHead.Option, deviceType);

            int nCounter = 0;
            // The record count comes from the reported length, not from data.Length. The loop also
            // ends early if data holds fewer complete records.
            UInt32 nNoOfDatasets = (UInt32)(length / (dLoggerHead.DatasetBytes));
            byte DLRead_Length = 0;
            UInt16 maximumDataPerRequest = (UInt16)(200 / dLoggerHead.DatasetBytes); //200 Byte ohne M-Bus Header
            // One struct value is reused for every record. List.Add stores a copy, so each list
            // entry keeps its own values.
            Datalogger_Values dLoggerValuesTemp = new Datalogger_Values();

            // Same split as do_readOutDataLogger_EEPROM. With 12-byte records and 40 remaining,
            // successive replies lower Datasets 40 → 24 → 8 → 0 and raise DLRead_Address by 192,
            // 192 and 96.
            if (dLoggerHead.Datasets < maximumDataPerRequest)
            {
                DLRead_Length = (byte)(dLoggerHead.Datasets * dLoggerHead.DatasetBytes);
                dLoggerHead.Datasets = 0;
            }
            else
            {
                DLRead_Length = (byte)(maximumDataPerRequest * dLoggerHead.DatasetBytes);
                dLoggerHead.Datasets -= maximumDataPerRequest;
            }
            DLRead_Address += DLRead_Length;

            // nCounter walks through the records back to back. Fields follow the option bits from
            // highest to lowest; each 4-byte value is read little-endian, divided by its unit
            // divisor and formatted with three decimals.
            while (nNoOfDatasets-- > 0 && nCounter + datasetSize <= data.Length)
            {
                //Current Time
                nCurrentTime = (UInt32)(data[nCounter + 0] + (data[nCounter + 1] << 8) + (data[nCounter + 2] << 16) + (data[nCounter + 3] << 24));
                dLoggerValuesTemp.time_seconds = nCurrentTime;
                dLoggerValuesTemp.time = mHelperClass.SecondsToDate(nCurrentTime);
                nCounter += 4;

                //HeatEnergy
                if ((dLoggerHead.Option & HEAT_ENERGY) > 0)
                {
                    nCurrentTime = (UInt32)(data[nCounter + 0] + (data[nCounter + 1] << 8) + (data[nCounter + 2] << 16) + (data[nCounter + 3] << 24));
                    dLoggerValuesTemp.heat_energy = ((float)nCurrentTime / this.mfHeatEnergyUnit_Devider).ToString("0.000");
                    nCounter += 4;
                }
                //Collingenergy
                if ((dLoggerHead.Option & COLLING_ENERGY) > 0)
                {
                    nCurrentTime = (UInt32)(data[nCounter + 0] + (data[nCounter + 1] << 8) + (data[nCounter + 2] << 16) + (data[nCounter + 3] << 24));
                    dLoggerValuesTemp.cooling_energy = ((float)nCurrentTime / this.mfHeatEnergyUnit_Devider).ToString("0.000");
                    nCounter += 4;
                }
                //Volume
                if ((dLoggerHead.Option & VOLUME) > 0)
                {
                    //Volume
                    nCurrentTime = (UInt32)(data[nCounter + 0] + (data[nCounter + 1] << 8) + (data[nCounter + 2] << 16) + (data[nCounter + 3] << 24));
                    dLoggerValuesTemp.volume = ((float)nCurrentTime / this.mfTotalVolumeUnit_Devider).ToString("0.000");
                    nCounter += 4;

                    //Reverse only if wMBus Panistar
                    if (deviceType == Ralbevel_Devices.DeviceDefinitions.DD_General.PANISTAR_WMBUS)
                    {
                        nCurrentTime = (UInt32)(data[nCounter + 0] + (data[nCounter + 1] << 8) + (data[nCounter + 2] << 16) + (data[nCounter + 3] << 24));
                        dLoggerValuesTemp.volume_reverse = ((float)nCurrentTime / this.mfTotalVolumeUnit_Devider).ToString("0.000");
                        nCounter += 4;
                    }
                }
                //Power
                if ((dLoggerHead.Option & POWER) > 0)
                {
                    nCurrentTime = (UInt32)(data[nCounter + 0] + (data[nCounter + 1] << 8) + (data[nCounter + 2] << 16) + (data[nCounter + 3] << 24));
                    dLoggerValuesTemp.power = ((float)nCurrentTime / this.mfPowerUnit_Devider).ToString("0.000");
                    nCounter += 4;
                }
                //Flow
                if ((dLoggerHead.Option & FLOW) > 0)
                {
                    // For SENSOSTAR2U_MID the same four bytes are read as a signed int, so bytes
                    // FF FF FF FF give -1 instead of 4294967295.
                    if (deviceType == Ralbevel_Devices.DeviceDefinitions.DD_General.SENSOSTAR2U_MID)
                    {
                        //Flow ist vorzeichenbehaftet

                        nCurrentSinedValue = (int)(data[nCounter + 0] + (data[nCounter + 1] << 8) + (data[nCounter + 2] << 16) + (data[nCounter + 3] << 24));
                        dLoggerValuesTemp.flow = ((float)nCurrentSinedValue / this.mfFlowUnit_Devider).ToString("0.000");
                        nCounter += 4;
                    }
                    else
                    {
                        nCurrentTime = (UInt32)(data[nCounter + 0] + (data[nCounter + 1] << 8) + (data[nCounter + 2] << 16) + (data[nCounter + 3] << 24));
                        dLoggerValuesTemp.flow = ((float)nCurrentTime / this.mfFlowUnit_Devider).ToString("0.000");
                        nCounter += 4;
                    }
                }
                //tflow
                if ((dLoggerHead.Option & TEMPERATURE_FLOW) > 0)
                {
                    // Temperatures are signed 16-bit hundredths: bytes 0x18 0xFC give -1000, shown
                    // as -10.00.
                    snTwoByte = (Int16)(data[nCounter + 0] + (data[nCounter + 1] << 8));
                    dLoggerValuesTemp.temperature_flow = ((double)snTwoByte / (double)100).ToString("0.00");
                    nCounter += 2;
                }
                //Temperature return
                if ((dLoggerHead.Option & TEMPERATURE_RETURN) > 0)
                {
                    snTwoByte = (Int16)(data[nCounter + 0] + (data[nCounter + 1] << 8));
                    dLoggerValuesTemp.temperature_return = ((double)snTwoByte / (double)100).ToString("0.00");
                    nCounter += 2;
                }
                //Temperature difference
                if ((dLoggerHead.Option & TEMPERATURE_DIFFERENCE) > 0)
                {
                    snTwoByte = (Int16)(data[nCounter + 0] + (data[nCounter + 1] << 8));
                    dLoggerValuesTemp.temperature_difference = ((double)snTwoByte / (double)100).ToString("0.00");
                    nCounter += 2;
                }
                this.dLoggerValues.Add(dLoggerValuesTemp);
                // currentStep counts decoded records for the STEP progress event.
                currentStep++;
            }
        }

        private void DeviceData_readTelegramm(byte[] data, byte length, int deviceType)
        {
            UInt32 nCurrentTime;
            int nCounter = 0;

            Datalogger_Values dLoggerValuesTemp = new Datalogger_Values();

            this.finish = false;

            if (dLoggerHead.DatasetBytes == 0)
            {
                this.finish = true;
                return;
            }

            // Counts only the fields this method decodes: the time and, for PANISTAR_WMBUS, two
            // volumes and a flow value.
            int datasetSize = 4;
            if (deviceType == Ralbevel_Devices.DeviceDefinitions.DD_General.PANISTAR_WMBUS)
            {
                if ((dLoggerHead.Option & VOLUME) > 0) datasetSize += 8;
                if ((dLoggerHead.Option & FLOW) > 0) datasetSize += 4;
            }

            // The entry count is the reply length divided by DatasetBytes; a count of zero sets
            // finish, which ends the telegram loop.
            UInt32 nNoOfDatasets = (UInt32)(length / (dLoggerHead.DatasetBytes));
            UInt16 maximumDataPerRequest = (UInt16)(200 / dLoggerHead.DatasetBytes); //200 Byte ohne M-Bus Header


            // Datasets is lowered as in the EEPROM path but does not decide whether the telegram
            // readout continues.
            if (dLoggerHead.Datasets < maximumDataPerRequest) dLoggerHead.Datasets = 0;
            else dLoggerHead.Datasets -= maximumDataPerRequest;
            this.finish = false;

            if (nNoOfDatasets == 0)
            {
                this.finish = true;
            }
            // readedValues counts every entry the length announces, including any the loop below
            // cannot decode.
            this.readedValues += (UInt16)Convert.ToUInt16(nNoOfDatasets);

            while (nNoOfDatasets-- > 0 && nCounter + datasetSize <= data.Length)
            {
                //Current Time
                nCurrentTime = (UInt32)(data[nCounter + 0] + (data[nCounter + 1] << 8) + (data[nCounter + 2] << 16) + (data[nCounter + 3] << 24));
                dLoggerValuesTemp.time_seconds = nCurrentTime;
                dLoggerValuesTemp.time = mHelperClass.SecondsToDate(nCurrentTime);
                nCounter += 4;

                // Only PANISTAR_WMBUS entries are decoded and appended; for other device types the
                // entries are counted but the list does not grow.
                if (deviceType == Ralbevel_Devices.DeviceDefinitions.DD_General.PANISTAR_WMBUS)
                {
                    //Volume
                    if ((dLoggerHead.Option & VOLUME) > 0)
                    {
                        nCurrentTime = (UInt32)(data[nCounter + 0] + (data[nCounter + 1] << 8) + (data[nCounter + 2] << 16) + (data[nCounter + 3] << 24));
                        dLoggerValuesTemp.volume = ((float)nCurrentTime / this.mfTotalVolumeUnit_Devider).ToString("0.000");
                        nCounter += 4;

                        nCurrentTime = (UInt32)(data[nCounter + 0] + (data[nCounter + 1] << 8) + (data[nCounter + 2] << 16) + (data[nCounter + 3] << 24));
                        dLoggerValuesTemp.volume_reverse = ((float)nCurrentTime / this.mfTotalVolumeUnit_Devider).ToString("0.000");
                        nCounter += 4;
                    }
                    //Flow
                    if ((dLoggerHead.Option & FLOW) > 0)
                    {
                        nCurrentTime = (UInt32)(data[nCounter + 0] + (data[nCounter + 1] << 8) + (data[nCounter + 2] << 16) + (data[nCounter + 3] << 24));
                        dLoggerValuesTemp.flow = ((float)nCurrentTime / this.mfFlowUnit_Devider).ToString("0.000");
                        nCounter += 4;
                    }
                    this.dLoggerValues.Add(dLoggerValuesTemp);
                }
            }
        }

        /// <summary>
        /// Record size from the option bits, using the same sizes as CalcData. All eight flags give
        /// 4 + 5 × 4 + 3 × 2 = 30 bytes, or 34 for PANISTAR_WMBUS.
        /// </summary>
        private int DatasetSize(byte option, int deviceType)
        {
            int size = 4;
            if ((option & HEAT_ENERGY) > 0) size += 4;
            if ((option & COLLING_ENERGY) > 0) size += 4;
            if ((option & VOLUME) > 0) size += (deviceType == Ralbevel_Devices.DeviceDefinitions.DD_General.PANISTAR_WMBUS) ? 8 : 4;
            if ((option & POWER) > 0) size += 4;
            if ((option & FLOW) > 0) size += 4;
            if ((option & TEMPERATURE_FLOW) > 0) size += 2;
            if ((option & TEMPERATURE_RETURN) > 0) size += 2;
            if ((option & TEMPERATURE_DIFFERENCE) > 0) size += 2;
            return size;
        }
        #endregion

        #region structures

        /// <summary>
        /// Dataset Datalogger-Kopf
        /// </summary>
        public struct Datalogger_Head
        {
            /// <summary>
            /// Filled from the options reply in byte order Datasets, MaxDatasets, Interval,
            /// NextAddress, Option, DatasetBytes, which differs from the declaration order. During
            /// an EEPROM readout, Datasets is lowered to the records still to be read.
            /// </summary>
            public UInt16 Datasets;		//2 Bytes
            public UInt16 NextAddress;		//2 Bytes
            public UInt16 Interval;		//2 Bytes
            public byte Option;		    //1 Byte
            public byte DatasetBytes;		//1 Byte
            public UInt16 MaxDatasets;		//2 Bytes
            /// <summary>
            /// Set from the REQ_UD2 line matched by readout_texts[21].
            /// </summary>
            public string identification_number;
            /// <summary>
            /// Header texts; handle_REQUD2 appends units for enabled quantities.
            /// </summary>
            public string heat_energy_header;
            public string colling_energy_header;
            public string volume_header;
            public string volume_return_header;
            public string power_header;
            public string flow_header;
            public string temperature_flow_header;
            public string temperature_return_header;
            public string temperature_difference_header;

        }

        /// <summary>
        /// Dataset Datalogger-Wert
        /// </summary>
        public struct Datalogger_Values
        {
            /// <summary>
            /// Values are stored as formatted text; only time_seconds keeps the raw number. Fields
            /// whose option bit is off stay null.
            /// </summary>
            public UInt32 time_seconds { get; set; }
            public string time { get; set; }
            public string heat_energy { get; set; }
            public string cooling_energy { get; set; }
            public string volume { get; set; }
            public string volume_reverse { get; set; }
            public string power { get; set; }
            public string flow { get; set; }
            public string temperature_flow { get; set; }
            public string temperature_return { get; set; }
            public string temperature_difference { get; set; }
        }

        public struct DiagramDataSets
        {
            public DiagramDataSet[] DataSet { get; set; }
        }

        public struct DiagramDataSet
        {
            public DateTime Date { get; set; }
            public double Value { get; set; }
        }

        #endregion
        #region datalogger_ergcomputation
        /// <summary>
        /// Struct for Dataloggerergebnisse
        /// </summary>
        public struct CalcValuesResult
        {
            /// <summary>
            /// Both results are preformatted text for display.
            /// </summary>
            public string MaxNoDataSets;
            public string MaxTimeSpan;
        }
        public struct DiagramValues
        {
            public string Name;
            public string[] Date;
            public double[] Value;
            public UInt16 ValueCount;
            public string Unit;
        }
        #endregion
    }
}
