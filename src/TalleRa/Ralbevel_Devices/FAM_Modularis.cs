/*
 * Talks to one kind of meter over an M-Bus communicator. Each public request method sets
 * `communicationState` (for reads) or `communicationState_Write` (for writes and commands), arms
 * `tiNoDevice` and sends one request. `RalbevelDevice_ReceivedData` then routes each answer by
 * those states, decodes the bytes and raises `On_eDeviceDataReceived`. Reads that span several
 * telegrams (parameter log in two parts, month values in four) use `internal_commuciationState` to
 * know which part is due, and request the next part from inside the receive handler. Writing
 * parameters is a three-telegram sequence in which each step is sent only after the previous one
 * is acknowledged. The starting method must run first, because it allocates the lists that the
 * decoders fill by index.
 */
using System;
using System.Collections.Generic;
using TalleRa.Functions;
using TalleRa.Ralbevel_Devices.DeviceDefinitions;
using static TalleRa.Ralbevel_Devices.DeviceDefinitions.DD_Meter_V01;
using static TalleRa.Ralbevel_Devices.DeviceDefinitions.DD_FAMMod;
using TalleRa.ES_Device_Communication;

namespace TalleRa.Ralbevel_Devices
{
    /// <summary>
    /// Device driver built on `WaterStar`, whose inherited fields (`adress`, `monthvalues`,
    /// `currentStep`, `endStep`, timers, retry counters) carry the state of a running transfer
    /// between requests and answers.
    /// </summary>
    public class FAM_Modularis : WaterStar
    {
       #region Commuciation State values

        /// <summary>
        /// State codes stored in `communicationState` or `communicationState_Write` and compared in
        /// the receive handler's switches; the five-digit codes are sub-states held in
        /// `internal_commuciationState` for reads that arrive in several parts.
        /// </summary>
        public const int READBOOT = 3701;
        public const int READCALIBRATION1 = 3702;
        public const int READDEVPAR = 3703;
        public const int WRITEBOOT = 3704;
        public const int WRITEDEVICEDATA1 = 3705;
        public const int WRITEDEVICEPARAMETERDATA = 3706;
        public const int READSIFCALIBVALUES = 3707;
        public const int READSERIALNO = 3708;
        public const int READPARAMETERS = 3709;
        public const int READOTHER = 3710;
        
        public const int WRITEPARAMETERS = 3711;
        public const int READPARAMLOG = 3712;  
        public const int READPARAMLOG_1 = 37121;
        public const int READPARAMLOG_2 = 37122;

        public const int READCHIPREGISTER = 3713;
        public const int WRITECHIPREGISTER = 3714;
        public const int READPUTONLOG = 3715;
        public const int READMANIPULATIONLOG = 3716;
        public const int READMONTHVALUESTELEGRAM = 3717;
        public const int READMONTHVALUESTELEGRAM_1 = 37171;
        public const int READMONTHVALUESTELEGRAM_2 = 37172;
        public const int READMONTHVALUESTELEGRAM_3 = 37173;
        public const int READMONTHVALUESTELEGRAM_4 = 37174;
        public const int DEVICECLOSED = 3718;
        public const int WRITESETUPDATA = 3719;
        public const int RESETMANUFACTURERSETTINGS = 3720;
        public const int CLEARERRORLOG = 3721;
        public const int GETRTCTIME = 3722;
       #endregion Commuciation State values
       
        public const int NUMBEROFSETUPSTEPS = 6;

        /// <summary>
        /// Holds the `Parameters` given to `WriteParameters`, so that steps 2 and 3, which are
        /// started from the receive handler, can build their telegrams from the same values.
        /// </summary>
        protected Parameters parametersData;

        #region Event Handler
        /// <summary>
        /// Raised only from the receive handler's catch block, with the exception message and the
        /// `communicationState` that was active when decoding failed.
        /// </summary>
        public delegate void ExceptionHappend(object sender, string exception, int command);
        public event ExceptionHappend eRaiseException;
        #endregion Event Handler
        #region private Variables
        /// <summary>
        /// Kennwort für Parametrierung
        /// </summary>
        private uint u32myPassword;
        /// <summary>
        /// save communication state
        /// </summary>
        private int internal_commuciationState;
        /// <summary>
        /// Filled in two halves: entries 0..4 from the first answer and 5..9 from the second.
        /// </summary>
        private PARAMLOGLIST paramlog;
        /// <summary>
        /// Taken from the leading byte of the first parameter-log answer.
        /// </summary>
        private byte u8ParamLogPosition; // Position of last entry of parameter log
        /// <summary>
        /// Shared by the power-on log and the manipulation log reads, which use the same record
        /// layout and decoder.
        /// </summary>
        private PUTONLOGLIST putonlog;
        /// <summary>
        /// Taken from the byte that follows the last record in the fourth month-value answer.
        /// </summary>
        private byte Log_NextPosition;
        Help_Functions hlpFunctions;
        #endregion private Variables
        #region CONTSRUCTOR+DESTRUCTOR
        public FAM_Modularis(MBusCommunicator mbus_Communicator)
            : base(mbus_Communicator)
        {
            hlpFunctions = new Help_Functions();
        }
        #endregion CONTSRUCTOR+DESTRUCTOR
        #region METHODS
        /// <summary>
        /// Handles every answer. The read switch runs first, then the write switch. Each request
        /// method zeroes the state it does not use, so only one switch matches. Only
        /// `IndexOutOfRangeException` is caught, which is what a decoder throws when the answer is
        /// shorter than the offsets it reads. If no handler is subscribed, the error is swallowed
        /// and the states stay set.
        /// </summary>
        public override void RalbevelDevice_ReceivedData(object sender, string e, byte[] data, byte length)
        {
            try
            {
                base.RalbevelDevice_ReceivedData(sender, e, data, length);

                // ÜBERTRAGUNG WENN NICHTS BEFEHLT WIRD
                switch (communicationState)
                {
                    //-- Function: Read Device Data ---------------
                    case READSERIALNO:
                        {
                            this.On_eDeviceDataReceived(sender, this.communicationState, this.ReadSerialNo_handleanswer(data));
                            // Resetting to 0 means a later, unrelated answer does not fall into
                            // this case again.
                            communicationState = 0;
                        }
                        break;
                    case READPARAMETERS:
                        {
                            this.On_eDeviceDataReceived(sender, this.communicationState, this.ReadParameters_handleanswer(data, length));
                            communicationState = 0;
                        }
                        break;
                    //-- Function: Read ParamLog Data ---------------
                    case READPARAMLOG:  // read different parts 
                        {
                            // `ReadParamLog` sets part 1. Part 2 is set by `ReadParamLog2`, which
                            // is called from the part 1 branch, so the parts always arrive in
                            // order.
                            switch (this.internal_commuciationState)
                            {
                                case READPARAMLOG_1:
                                    {
                                        // The first answer begins with the position byte, then
                                        // holds records 0..4. The progress event is raised before
                                        // part 2 is requested.
                                        this.paramlog = ReadParamLog_handleanswer(data, paramlog, 0, 5);

                                        this.On_eDeviceDataReceived(sender, STEP, new byte[] { 1, 1 });

                                        // `adress` was stored by `ReadParamLog`; the second
                                        // request reuses it.
                                        this.ReadParamLog2(adress);
                                        break;
                                    }
                                case READPARAMLOG_2:
                                    {
                                        this.paramlog = ReadParamLog_handleanswer(data, paramlog, 5, 10);
                                        this.On_eDeviceDataReceived(sender, STEP, new byte[] { 2, 2 });
                                        // Only after both halves are decoded is the complete list
                                        // published.
                                        this.On_eDeviceDataReceived(this, this.communicationState, this.paramlog);
                                        communicationState = 0;
                                        break;
                                    }
                            }
                        }
                        break;
                    //-- Function: Read PutOnLog Data ---------------
                    case READPUTONLOG:
                    // Both logs share one decoder. The `communicationState` passed with the result
                    // tells the subscriber which log it is.
                    case READMANIPULATIONLOG:
                        {
                            this.On_eDeviceDataReceived(sender, this.communicationState, this.ReadPutOnLog_handleanswer(data));
                            this.communicationState = 0;
                        }
                        break;
                    //-- Function: Read Monthvalue Data ---------------
                    case READMONTHVALUESTELEGRAM:
                        {
                            switch (internal_commuciationState)
                            {
                                // Each branch decodes one part, reports progress as `{part, 4}`,
                                // re-arms `tiRetry` and requests the next part. The last branch
                                // publishes the finished `monthvalues` and ends the read.
                                case READMONTHVALUESTELEGRAM_1:
                                    monthvalues = this.ReadMonthValuesTelegram_handleanswer(data, monthvalues, 0);
                                    this.On_eDeviceDataReceived(sender, STEP, new byte[] { 1, 4 });
                                    this.tiRetry.Enabled = true;
                                    this.ReadMonthValuesTelegram2(this.adress);
                                    break;
                                case READMONTHVALUESTELEGRAM_2:
                                    monthvalues = this.ReadMonthValuesTelegram_handleanswer(data, monthvalues, 1);
                                    this.On_eDeviceDataReceived(sender, STEP, new byte[] { 2, 4 });
                                    this.tiRetry.Enabled = true;
                                    this.ReadMonthValuesTelegram3(this.adress);
                                    break;
                                case READMONTHVALUESTELEGRAM_3:
                                    monthvalues = this.ReadMonthValuesTelegram_handleanswer(data, monthvalues, 2);
                                    this.On_eDeviceDataReceived(sender, STEP, new byte[] { 3, 4 });
                                    this.tiRetry.Enabled = true;
                                    this.ReadMonthValuesTelegram4(this.adress);
                                    break;
                                case READMONTHVALUESTELEGRAM_4:
                                    monthvalues = this.ReadMonthValuesTelegram_handleanswer(data, monthvalues, 3);
                                    this.On_eDeviceDataReceived(sender, STEP, new byte[] { 4, 4 });


                                    this.On_eDeviceDataReceived(sender, this.communicationState, this.monthvalues);
                                    communicationState = 0;
                                    break;
                            }
                        }
                        break;
                }

                // ÜBERTRAGUNG WENN AUCH DATEN GESCHRIEBEN WERDEN
                switch (this.communicationState_Write)
                {
                    //-- Function: Write Parameters ---------------
                    case WRITEPARAMETERS:
                        // Only an "E5" answer advances the sequence; any other answer leaves the
                        // step unchanged. Trace with `endStep` 4: the ack of step 1 reports
                        // `{1,3}` and sends step 2; the ack of step 2 reports `{2,3}` and sends
                        // step 3; the ack of step 3 reports `{3,3}`, `currentStep` becomes 4, and
                        // the final event is raised.
                        if (e.Equals("E5"))
                        {
                            this.On_eDeviceDataReceived(sender, STEP, new byte[] { (byte)this.currentStep, (byte)(this.endStep - 1) });
                            this.currentStep++;
                            if (this.currentStep < this.endStep)
                            {
                                this.tiRetry.Enabled = true;
                                this.WriteParameters_Step(this.adress, this.parametersData, this.u32myPassword, this.currentStep);
                            }
                            else
                            {
                                // close writing channel
                                this.On_eDeviceDataReceived(sender, this.communicationState_Write, e);
                                // Both states are cleared so that the next answer is not treated
                                // as part of this write.
                                this.communicationState = 0;
                                this.communicationState_Write = 0;
                            }
                        }
                        break;
                    //-- Function: Reset Manufacturer Settings ---------------
                    case RESETMANUFACTURERSETTINGS:
                        // Single-telegram commands finish on their first "E5" acknowledgment, with
                        // no step counting.
                        if (e.Equals("E5"))
                        {
                            // close writing channel
                            this.On_eDeviceDataReceived(sender, this.communicationState_Write, e);
                            this.communicationState = 0;
                            this.communicationState_Write = 0;
                        }
                        break;
                    //-- Function: Clear Error Log ---------------
                    case CLEARERRORLOG:
                        if (e.Equals("E5"))
                        {
                            // close writing channel
                            this.On_eDeviceDataReceived(sender, this.communicationState_Write, e);
                            this.communicationState = 0;
                            this.communicationState_Write = 0;
                        }
                        break;
                    //-- Function: Get RTC Time ---------------
                    case GETRTCTIME:
                        // `GetRTCTime` runs through the write channel, so here its answer is only
                        // checked for "E5" and passed on as that string; no time value is decoded
                        // in this method.
                        if (e.Equals("E5"))
                        {
                            // close writing channel
                            this.On_eDeviceDataReceived(sender, this.communicationState_Write, e);
                            this.communicationState = 0;
                            this.communicationState_Write = 0;
                        }
                        break;
                }

            }
            catch (IndexOutOfRangeException ex)
            {
                if (eRaiseException != null)
                {
                    // The communication is closed before subscribers are told, so the
                    // `communicationState` they receive still names the failed read.
                    Mbus_Communicator.CloseCommunication();
                    eRaiseException(this, ex.Message, communicationState);
                }

            }
        }
        //############################################################################
        /// <summary>
        /// Function: Read Device Data, Seriennummer aus dem Verbrauchsregler auslesen
        /// </summary>
        /// <param name="Adress">MBus-Adress of the device (not 0)</param>
        public override void ReadSerialNo(byte Adress)
        {
            tiNoDevice.Enabled = true;
            communicationState = READSERIALNO;
            communicationState_Write = 0;
            // Reads 4 bytes, which `ReadSerialNo_handleanswer` turns into an 8-digit hex string.
            Mbus_Communicator.EEPROMRead(Adress, 43, 4);
        }

        /// <summary>
        /// Function: Read Device Data, alle Vaiablen in einem Rutsch auslesen
        /// </summary>
        /// <param name="Adress">MBus-Adress of the device (not 0)</param>
        public void ReadParameters(byte Adress)
        {
            tiNoDevice.Enabled = true;
            communicationState = READPARAMETERS;
            communicationState_Write = 0;
            // The answer is decoded by `ReadParameters_handleanswer`. It takes the optional
            // trailing bytes only when the answer is longer than 12 bytes.
            Mbus_Communicator.ReadParameters(Adress);
        }
        //############################################################################
        /// <summary>
        /// Function: Reset Manufacturer Settings
        /// </summary>
        /// <param name="Adress">MBus-Adress of the device (not 0)</param>
        /// <param name="u32Password">Passwort</param>
        public void ResetManufacturerSettings(byte Adress, uint u32Password)
        {
            // Commands are tracked only in the write state, so the read switch ignores their
            // answer and the write switch waits for "E5".
            tiNoDevice.Enabled = true;
            communicationState = 0;
            communicationState_Write = RESETMANUFACTURERSETTINGS;
            Mbus_Communicator.ResetManufacturerSettings(Adress, u32Password);
        }
        /// <summary>
        /// Function: Clear error log
        /// </summary>
        /// <param name="Adress">MBus-Adress of the device (not 0)</param>
        /// <param name="u32Password">Passwort</param>
        public void ClearErrorLog(byte Adress, uint u32Password)
        {
            tiNoDevice.Enabled = true;
            communicationState = 0;
            communicationState_Write = CLEARERRORLOG;
            Mbus_Communicator.ClearErrorLog(Adress, u32Password);
        }
        /// <summary>
        /// Function: Get RTC time
        /// </summary>
        /// <param name="Adress">MBus-Adress of the device (not 0)</param>
        public void GetRTCTime(byte Adress)
        {
            tiNoDevice.Enabled = true;
            communicationState = 0;
            communicationState_Write = GETRTCTIME;
            Mbus_Communicator.GetRTCTime(Adress);
        }
        //############################################################################
        /// <summary>
        /// Function: Read Paramlog
        /// </summary>
        /// <param name="PbAdress"></param>
        public void ReadParamLog(byte PbAdress)
        {
            // The address is stored because `ReadParamLog2` is called from the receive handler
            // with `this.adress`.
            this.adress = PbAdress;
            // Ten empty entries are pre-created because the decoder writes `list[i]` by index
            // 0..9.
            this.paramlog = new PARAMLOGLIST();
            this.paramlog.list = new List<PARAMLOG>();
            for (int i = 0; i < 10; i++)
            {
                this.paramlog.list.Add(new PARAMLOG());
            }
            tiNoDevice.Enabled = true;
            this.communicationState = READPARAMLOG;
            this.communicationState_Write = 0;
            this.internal_commuciationState = READPARAMLOG_1;
            // 81 bytes = 1 position byte + 5 records of 16 bytes (three 4-byte values, a 2-byte
            // mantissa, an exponent byte and a medium byte). Part 2 starts right after it: 851 +
            // 81 = 932.
            Mbus_Communicator.EEPROMRead(PbAdress, 851, 81);
        }
        /// <summary>
        /// Function: Read Paramlog: Part 2
        /// </summary>
        /// <param name="PbAdress"></param>
        public void ReadParamLog2(byte PbAdress)
        {
            tiNoDevice.Enabled = true;
            this.communicationState = READPARAMLOG;
            this.communicationState_Write = 0;
            this.internal_commuciationState = READPARAMLOG_2;
            // 80 bytes = 5 more 16-byte records, without a leading byte.
            Mbus_Communicator.EEPROMRead(PbAdress, 932, 80);
        }
        /// <summary>
        /// Liest das Ereignislog "Power on"  / Function: Read PutOnLog
        /// </summary>
        /// <param name="PbAdress"></param>
        public void ReadPutOnLog(byte PbAdress)
        {
            this.adress = PbAdress;
            this.putonlog = new PUTONLOGLIST();
            this.putonlog.list = new List<PUTONLOG>();
            // The decoder indexes 0..9, so all ten slots must exist before the answer arrives.
            for (int i = 0; i < 10; i++)
            {
                putonlog.list.Add(new PUTONLOG());
            }
            tiNoDevice.Enabled = true;
            this.communicationState = READPUTONLOG;
            this.communicationState_Write = 0;
            // 51 bytes = 1 leading byte, which the decoder skips, + 10 records of 5 bytes. The
            // next log starts at 1012 + 51 = 1063.
            Mbus_Communicator.EEPROMRead(PbAdress, 1012, 51);
        }
        /// <summary>
        /// Function: ReadManipulationLog
        /// </summary>
        /// <param name="PbAdress"></param>
        public void ReadManipulationLog(byte PbAdress)
        {
            this.adress = PbAdress;
            this.putonlog = new PUTONLOGLIST();
            this.putonlog.list = new List<PUTONLOG>();
            for (int i = 0; i < 10; i++)
            {
                putonlog.list.Add(new PUTONLOG());
            }
            tiNoDevice.Enabled = true;
            this.communicationState = READMANIPULATIONLOG;
            this.communicationState_Write = 0;
            // Same layout and length as the power-on log, read from the block that follows it.
            Mbus_Communicator.EEPROMRead(PbAdress, 1063, 51);
        }
        //############################################################################
        /// <summary>
        /// Function: Read Month-Values
        /// </summary>
        /// <param name="Adress"></param>
        public override void ReadMonthValuesTelegram(byte Adress)
        {
            this.adress = Adress;
            monthvalues = new MonthValues();
            monthvalues.stichtagswerte = new List<MonthValueLine>();
            // Two reference-date lines, numbered from 1.
            for (int i = 0; i < 2; i++) //2 date volume lines
            {
                monthvalues.stichtagswerte.Add(new MonthValueLine());
                monthvalues.stichtagswerte[i].Line = i + 1;
            }

            DD_FAMMod.SetupLists Lists = new DD_FAMMod.SetupLists();
            // Unit fields start at fixed values (-1, or index 0 of the volume unit list) before
            // any answer arrives.
            monthvalues.impuls_input_Unit_setting_1 = -1;
            monthvalues.impuls_input_Unit_setting_2 = -1;
            monthvalues.volume_unit = 0;
            monthvalues.string_volume_unit = Lists.VolumeUnit[0];
            monthvalues.energy_unit = -1;

            monthvalues.values = new List<MonthValueLine>();
            // 72 value lines, filled by four answers: 22 (part 0, after the 2 reference lines),
            // 24, 24 and 2.
            for (int i = 0; i < 72; i++)//72 date volume lines
            {
                monthvalues.values.Add(new MonthValueLine());
                monthvalues.values[i].Line = i + 1;
            }

            tiNoDevice.Enabled = true;
            this.communicationState = READMONTHVALUESTELEGRAM;
            this.communicationState_Write = 0;
            // The sub-state must be set before the request goes out, because the answer can only
            // be routed by it.
            this.internal_commuciationState = READMONTHVALUESTELEGRAM_1;
            tiNoDevice.Enabled = true;
            Mbus_Communicator.ReadMonthValuesTelegram(Adress, 0);
        }

        /// <summary>
        /// Function: Read Month-Values
        /// </summary>
        /// <param name="Adress"></param>
        private void ReadMonthValuesTelegram2(byte Adress)
        {
            // Called only from the receive handler after part 1 has been decoded; it sets part 2
            // as the expected sub-state before requesting it.
            this.adress = Adress;
            this.communicationState = READMONTHVALUESTELEGRAM;
            this.communicationState_Write = 0;
            this.internal_commuciationState = READMONTHVALUESTELEGRAM_2;
            tiNoDevice.Enabled = true;
            Mbus_Communicator.ReadMonthValuesTelegram(Adress, 1);
        }
        /// <summary>
        /// Function: Read Month-Values
        /// </summary>
        /// <param name="Adress"></param>
        private void ReadMonthValuesTelegram3(byte Adress)
        {
            // Called after part 2 has been decoded; expects part 3.
            this.adress = Adress;
            this.communicationState = READMONTHVALUESTELEGRAM;
            this.communicationState_Write = 0;
            this.internal_commuciationState = READMONTHVALUESTELEGRAM_3;
            tiNoDevice.Enabled = true;
            Mbus_Communicator.ReadMonthValuesTelegram(Adress, 2);

        }
        /// <summary>
        /// Function: Read Month-Values
        /// </summary>
        /// <param name="Adress"></param>
        private void ReadMonthValuesTelegram4(byte Adress)
        {
            // Called after part 3 has been decoded; its answer is the last one and also carries
            // the trailing position byte.
            adress = Adress;
            this.communicationState = READMONTHVALUESTELEGRAM;
            this.communicationState_Write = 0;
            this.internal_commuciationState = READMONTHVALUESTELEGRAM_4;
            tiNoDevice.Enabled = true;
            Mbus_Communicator.ReadMonthValuesTelegram(Adress, 3);
        }
        //############################################################################
        /// <summary>
        /// Function: Write Parameters
        /// </summary>
        /// <param name="PbAdress">MBusAdress</param>
        /// <param name="u32Password">Passwort</param>
        /// <param name="param">Parameters to write. Please use the approbiated DeviceParameterFAM_Mod as stored in MBusCEGpositions.cs</param>
        public void WriteParameters(byte PbAdress, uint u32Password, Parameters param)
        {
            // Only the write state is set. Later answers are then routed to the write switch,
            // which sends the following steps.
            this.communicationState = 0;
            this.communicationState_Write = WRITEPARAMETERS;

            this.adress = PbAdress;

            // Data and password are kept in fields because steps 2 and 3 are built later, from the
            // receive handler.
            this.parametersData = param;
            this.u32myPassword = u32Password;

            // now the communicationsschema is open and the writing schema is set
            // initiate the datatransfer, from now on the datatransfer is handled by the telegramms
            this.currentStep = 1;
            this.endStep = 4; // beacuse only 3 steps are used...
            // Only step 1 is sent here. No timer is armed at this point, unlike the read requests.
            WriteParameters_Step(PbAdress, this.parametersData, this.u32myPassword, this.currentStep);
        }

        /// <summary>
        /// Function: Write Parameters, kleinschrittige Funktion
        /// </summary>
        /// <param name="PbAdress">MBusAdress</param>
        /// <param name="param">Parameters to write. Please use the approbiated DeviceParameterFAM_Mod as stored in MBusCEGpositions.cs</param>
        /// <param name="u32Password">Passwort</param>
        /// <param name="mbStep">Schrittzahl</param>
        private void WriteParameters_Step(byte PbAdress, Parameters param, uint u32Password, int mbStep)
        {
            // Each case replaces `data` with an array sized to its telegram: 4+4+5 = 13, 4+1+2+1 =
            // 8 and 4+1+1+1 = 7 bytes. Every telegram begins with the password. A step outside
            // 1..3 sends nothing.
            byte[] data = new byte[16];
            switch (mbStep)
            {
                case 1: // 1. Telegramm: alle variablen/Parameter, die per MBUS verstellt werden können
                    data = new byte[13];
                    // if additional data is written (like passwords), then the command itself is delayed
                    // and the entry answer telegram must check the existance of the additional data
                    // to decide, if the writing is complete or the password telegram must be sent
                    // hier ist die Adresse 0x10 (POS_PASSWORD), gefolgt von Länge 4 (MBUSMEM_DELAY = 1)
                    data = CopyToSendData(u32Password, 4, 0, data);                        // 0..3 : 32 Bit Passwort



                    data = CopyToSendData(param.SerialNo, 4, 4, data);	    // 4..7 : UINT32: MFG_SERIAL_NUMBER
                    // `Volume` is given 5 bytes at offset 8, which fills bytes 8..12 and so the
                    // whole 13-byte array.
                    data = CopyToSendData((long)param.Volume, 5, 8, data);      // 8..11: UNIT32: System_Volume

                    Mbus_Communicator.WriteParametersA(PbAdress, data);
                    break;
                case 2: // 2. Telegramm 
                    data = new byte[8];
                    // hier ist die Adresse 0x14, gefolgt von Länge 4 (MBUSMEM_DELAY = 1)
                    data = CopyToSendData(u32Password, 4, 0, data);                        // 0..3 : 32 Bit Passwort
                    data = CopyToSendData(param.Medium, 1, 4, data);                   // 0: Flüssigkeitsart/Medium
                    data = CopyToSendData(param.IWRT_Man, 2, 5, data);                 // IWRT
                    data = CopyToSendData((UInt16)param.IWRT_Exp, 1, 7, data);

                    Mbus_Communicator.WriteParametersB(PbAdress, data);
                    break;
                case 3: // 3. Telegramm
                    data = new byte[7];
                    // hier ist die Adresse 0xF7, gefolgt von Länge 4 (MBUSMEM_DELAY = 1)
                    data = CopyToSendData(u32Password, 4, 0, data);                        // 0..3 : 32 Bit Passwort
                    // The two code bytes are written one at a time, in their array order, to bytes
                    // 4 and 5.
                    data = CopyToSendData(param.ManufacturerCode_WZ[0], 1, 4, data);    // 4..5 : 16 bit manufacturer code
                    data = CopyToSendData( param.ManufacturerCode_WZ[1], 1, 5, data);
                    data = CopyToSendData(param.MeterVersionNumber_WZ, 1, 6, data);    // 6    : UNIT8: MeterVersionNumberMbus

                    Mbus_Communicator.WriteParametersC(PbAdress, data);
                    break;

            }
        }
        #endregion public Methods
        #region private Methods
        /// <summary>
        /// Function: Read Device Data, handleanswer
        /// </summary>
        /// <param name="data">antwortdata</param>
        /// <returns></returns>
        private string ReadSerialNo_handleanswer(byte[] data)
        {
            string serialno;
            // Bytes arrive least significant first, so they are printed in reverse. Example: data
            // `{0x78, 0x56, 0x34, 0x12}` gives "12345678".
            serialno = data[3].ToString("X2") + data[2].ToString("X2") + data[1].ToString("X2") + data[0].ToString("X2");
            return serialno;
        }
    
        /// <summary>
        /// Function: Read Parameters, handleanswer
        /// </summary>
        /// <param name="data">antwortdata</param>
        /// <param name="length"></param>
        /// <returns></returns>
        private Parameters ReadParameters_handleanswer(byte[] data, byte length)
        {
            // Little-endian layout: `SerialNo` bytes 0..3, `Volume` 4..7, `Medium` 8, `IWRT_Man`
            // 9..10, `IWRT_Exp` 11. C# evaluates operands left to right, so the chained `temp++`
            // reads consecutive bytes.
            Parameters par = new Parameters();
            par.ManufacturerCode_WZ = new byte[2];

            byte temp = 0;
            par.SerialNo = (uint)(data[temp++] + (data[temp++] << 8) + (data[temp++] << 16) + (data[temp++] << 24));
            par.Volume = (uint)(data[temp++] + (data[temp++] << 8) + (data[temp++] << 16) + (data[temp++] << 24));
            par.Medium = data[temp++];
            par.IWRT_Man = (ushort)(data[temp++] + (data[temp++] << 8));
            // The exponent is signed: 0xFE decodes as -2.
            par.IWRT_Exp = (sbyte)data[temp++];
            // A 12-byte answer ends after the exponent. Only a longer answer carries the
            // manufacturer code bytes and the version byte at 12..14; otherwise fixed defaults are
            // filled in.
            if (length > 12)
            {
                par.ManufacturerCode_WZ[0] = data[temp++];
                par.ManufacturerCode_WZ[1] = data[temp++];
                par.MeterVersionNumber_WZ = data[temp++];
            }
            else
            {
                par.ManufacturerCode_WZ[0] = 197; //0xC5
                par.ManufacturerCode_WZ[1] = 20;  //0x14
                par.MeterVersionNumber_WZ = 0;
            }
            return par;
        }
        /// <summary>
        /// Function: Read Paramlog, handleanswer
        /// </summary>
        /// <param name="data">antwortdata</param>
        /// <param name="param"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        private PARAMLOGLIST ReadParamLog_handleanswer(byte[] data, PARAMLOGLIST param, int start, int end)
        {

            byte oa = 0;
            uint seconds;
            double IWRT;

            // Only the first part starts with the position byte. The second part's records start
            // at offset 0.
            if (start == 0)
                u8ParamLogPosition = data[oa++];
            for (int i = start; i < end; i++)
            {
                // Each record is 16 bytes: seconds, serial number and volume as 4-byte
                // little-endian values, a 2-byte mantissa, a signed exponent byte and a medium
                // byte.
                seconds = (uint)(data[oa++] + (data[oa++] << 8) + (data[oa++] << 16) + (data[oa++] << 24));
                param.list[i].DateTime = SecondsToDate(seconds);
                seconds = (uint)(data[oa++] + (data[oa++] << 8) + (data[oa++] << 16) + (data[oa++] << 24));
                param.list[i].SerialNo = seconds.ToString();
                seconds = (uint)(data[oa++] + (data[oa++] << 8) + (data[oa++] << 16) + (data[oa++] << 24));
                param.list[i].Volume = seconds.ToString();

                IWRT = data[oa++] + (data[oa++] << 8);
                // IWRT = mantissa × 2^exponent. Example: mantissa 1000 with exponent byte 0xFE
                // (-2) gives 250, stored as "250.0".
                IWRT = IWRT * Math.Pow(2, (sbyte)data[oa++]);
                param.list[i].IWRT = IWRT.ToString("0.0");
                param.list[i].Medium = data[oa++].ToString();
            }
            return param;
        }

        /// <summary>
        /// Function: Read PutOnLog, handleanswer
        /// </summary>
        /// <param name="data">antwortdata</param>
        /// <returns></returns>
        private PUTONLOGLIST ReadPutOnLog_handleanswer(byte[] data)
        {

            // Offset starts at 1 to skip the leading byte. Ten 5-byte records (4-byte seconds + 1
            // state byte) occupy bytes 1..50. The method writes into the `putonlog` field, so one
            // of the log read methods must have allocated it first.
            byte oa = 1;
            uint seconds;
            for (int i = 0; i < 10; i++)
            {
                seconds = (uint)(data[oa++] + (data[oa++] << 8) + (data[oa++] << 16) + (data[oa++] << 24));
                putonlog.list[i].DateTime = SecondsToDate(seconds);
                putonlog.list[i].State = data[oa++].ToString();

            }
            return putonlog;
        }
        /// <summary>
        /// Function: Read Monthvalues, handleanswer
        /// </summary>
        /// <param name="data">antwortdognsdata</param>
        /// <param name="monthvalues"></param>
        /// <param name="u8Part"></param>
        /// <returns></returns>
        private MonthValues ReadMonthValuesTelegram_handleanswer(byte[] data, MonthValues monthvalues, byte u8Part)
        {
            // Each record is 6 bytes: 2 packed date bytes and a 4-byte little-endian volume. The
            // largest part holds 24 records × 6 = 144 bytes, which fits the byte offset. A
            // `u8Part` outside 0..3 leaves `monthvalues` unchanged.
            byte oa = 0; byte day, month; UInt16 year; UInt32 volume;
            switch (u8Part)
            {
                case 0:
                    for (int i = 0; i < monthvalues.stichtagswerte.Count; i++)
                    {
                        // Day is the low 5 bits of byte 0 and month the low 4 bits of byte 1. Year
                        // = top 3 bits of byte 0 + high nibble of byte 1 shifted into bits 3..6 +
                        // `EEPROMWRITE`. Example: 0x4F, 0x36 gives day 15, month 6, year 2 + 24 +
                        // `EEPROMWRITE`.
                        day = (byte)((data[oa]) & 0x1F);
                        month = (byte)((data[oa + 1]) & 0x0F);
                        year = (UInt16)((data[oa] >> 5) + ((data[oa + 1] & 0xF0) >> 1) + EEPROMWRITE);
                        // Zero day or month is raised to 1 so that `DateTime` accepts it.
                        if (month == 0)
                            month++;
                        if (day == 0)
                            day++;

                        // Other impossible dates, such as month 13, throw here. The exception is
                        // swallowed, `Date` is left as it was, and the volume is still decoded.
                        try
                        {
                            monthvalues.stichtagswerte[i].Date = new DateTime(year, month, day);
                        }
                        catch
                        {
                        }

                        // The offset is advanced past the date here, because the date bytes were
                        // read by index without incrementing.
                        oa += 2;
                        volume = (UInt32)(data[oa++] + (data[oa++] << 8) + (data[oa++] << 16) + (data[oa++] << 24));
                        monthvalues.stichtagswerte[i].Volume = volume;
                    }
                    for (int i = 0; i < 22; i++)
                    {
                        day = (byte)((data[oa]) & 0x1F);
                        month = (byte)((data[oa + 1]) & 0x0F);
                        year = (UInt16)((data[oa] >> 5) + ((data[oa + 1] & 0xF0) >> 1) + EEPROMWRITE);
                        if (month == 0)
                            month++;
                        if (day == 0)
                            day++;

                        try
                        {
                            monthvalues.values[i].Date = new DateTime(year, month, day);
                        }
                        catch
                        {
                        }

                        oa += 2;
                        volume = (UInt32)(data[oa++] + (data[oa++] << 8) + (data[oa++] << 16) + (data[oa++] << 24));
                        monthvalues.values[i].Volume = volume;
                    }
                    break;
                case 1:
                    for (int i = 22; i < 46; i++)
                    {
                        day = (byte)((data[oa]) & 0x1F);
                        month = (byte)((data[oa + 1]) & 0x0F);
                        year = (UInt16)((data[oa] >> 5) + ((data[oa + 1] & 0xF0) >> 1) + EEPROMWRITE);
                        if (month == 0)
                            month++;
                        if (day == 0)
                            day++;

                        try
                        {
                            monthvalues.values[i].Date = new DateTime(year, month, day);
                        }
                        catch
                        {
                        }

                        oa += 2;
                        volume = (UInt32)(data[oa++] + (data[oa++] << 8) + (data[oa++] << 16) + (data[oa++] << 24));
                        monthvalues.values[i].Volume = volume;
                    }
                    break;
                case 2:
                    for (int i = 46; i < 70; i++)
                    {
                        day = (byte)((data[oa]) & 0x1F);
                        month = (byte)((data[oa + 1]) & 0x0F);
                        year = (UInt16)((data[oa] >> 5) + ((data[oa + 1] & 0xF0) >> 1) + EEPROMWRITE);
                        if (month == 0)
                            month++;
                        if (day == 0)
                            day++;

                        try
                        {
                            monthvalues.values[i].Date = new DateTime(year, month, day);
                        }
                        catch
                        {
                        }

                        oa += 2;
                        volume = (UInt32)(data[oa++] + (data[oa++] << 8) + (data[oa++] << 16) + (data[oa++] << 24));
                        monthvalues.values[i].Volume = volume;
                    }
                    break;
                case 3:
                    // Part 3 fills the last two lines, 70 and 71. It is followed by one position
                    // byte at offset 12.
                    for (int i = 70; i < 72; i++)
                    {
                        day = (byte)((data[oa]) & 0x1F);
                        month = (byte)((data[oa + 1]) & 0x0F);
                        year = (UInt16)((data[oa] >> 5) + ((data[oa + 1] & 0xF0) >> 1) + EEPROMWRITE);
                        if (month == 0)
                            month++;
                        if (day == 0)
                            day++;

                        try
                        {
                            monthvalues.values[i].Date = new DateTime(year, month, day);
                        }
                        catch
                        {
                        }

                        oa += 2;
                        volume = (UInt32)(data[oa++] + (data[oa++] << 8) + (data[oa++] << 16) + (data[oa++] << 24));
                        monthvalues.values[i].Volume = volume;
                    }
                    Log_NextPosition = data[oa];
                    break;
            }
            return monthvalues;
        }
        #endregion private Methods

        public override void tiRetry_Tick(object sender, EventArgs e)
        {
            // The timer fires once per arming and is re-enabled by the month-value steps before
            // each further request.
            tiRetry.Enabled = false;
            // Post-increment compares the old count. With `Retries` 3, ticks at counts 0, 1 and 2
            // pass silently, and the tick at count 3 reports `D_NOANSWER` for the current read
            // state.
            if (RetryCounter++ >= Retries)
            {
                this.On_eDeviceDataReceived(sender, this.communicationState, DD_General.D_NOANSWER);
            }
        }

    }
}
