/*
 * Reads data from a metering device over an M-Bus communicator. Each public Read method sets a
 * state code in communicationState, enables tiNoDevice and sends an EEPROM read or telegram
 * request. The overridden RalbevelDevice_ReceivedData routes each answer by that state code to a
 * *_handleanswer decoder, reports the result through On_eDeviceDataReceived, and sets the state
 * back to 0. Month values are read in chained steps: for each answer, the handler chosen by
 * internal_commuciationState fills the shared monthvalues object and sends the next request, so
 * the steps must run in order on the same object. The decoders read fixed little-endian byte
 * layouts, and a calibration helper turns summed ADC counts and two reference values into
 * exponent/mantissa strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Threading;
using System.Windows.Forms;

using TalleRa.ES_Device_Communication;
using TalleRa.Functions;
using TalleRa.Ralbevel_Devices;
using TalleRa.Ralbevel_Devices.DeviceDefinitions;
using static TalleRa.Ralbevel_Devices.DeviceDefinitions.DD_Meter_V01;
using static TalleRa.Ralbevel_Devices.DeviceDefinitions.DD_SS2;


namespace TalleRa.Ralbevel_Devices
{
    /// <summary>
    /// Builds on Generation3, from which it uses communicationState, the tiNoDevice and tiRetry
    /// timers, RetryCounter, internal_mode and Mbus_Communicator. Every request here goes out
    /// through Mbus_Communicator, and every answer comes back through RalbevelDevice_ReceivedData.
    /// </summary>
    public class SensoStar2 : Generation3
    {
        #region Constants
        /// <summary>
        /// State codes held in communicationState while a request is pending. The receive handler
        /// switches on them, and the same code is passed to On_eDeviceDataReceived so listeners can
        /// tell which result arrived. The receive handler in this class has cases for only some of
        /// them.
        /// </summary>
        public const int READERRORLOG = 3101;
        public const int READCALIBRATION1 = 3102;
        public const int READCALIBRATION2 = 3103;
        public const int READDEVPAR = 3104;
        public const int READDEVICELOOPS = 3105;
        public const int READMONTHVALUES = 3106;
        /// <summary>
        /// Sub-step codes for the three-part month read, kept in internal_commuciationState: 3106 *
        /// 10 + 1 gives 31061, followed by 31062 and 31063, all outside the 3101–3130 range of the
        /// outer state codes.
        /// </summary>
        private const int READMONTHVALUES_1 = READMONTHVALUES * 10 + 1;       //Donst jump in any other Case!
        private const int READMONTHVALUES_2 = READMONTHVALUES_1 + 1;          //Donst jump in any other Case!
        private const int READMONTHVALUES_3 = READMONTHVALUES_2 + 1;          //Donst jump in any other Case!
        public const int READBOOT = 3107;
        public const int READBOOTOTHER = 3108;
        public const int READFERNUMRW = 3109;
        public const int READVERSIONNOINTERN = 3110;
        public const int DEVICECLOSED = 3111;
        public const int WRITEBOOT = 3112;
        public const int WRITEDEVICEDATA1 = 3113;
        public const int WRITEDEVICEDATA2 = 3114;
        public const int WRITEDEVICEPARAMETERDATA = 3115;
        public const int WRITEDEVICELOOPS = 3116;
        public const int WRITEOTHERDATA = 3117;
        public const int READCONVALUE = 3118;
        public const int WRITECONVALUES = 3119;
        public const int WRITESETUPDATA = 3120;
        public const int WRITEADJUSTMENTVALUE = 3121;
        public const int MAKEADCADJUST = 3122;
        public const int MAKEADCADJUST_UPDATE = 3123;
        public const int READTEMPVALUES = 3125;
        public const int READSERIALNO = 3126;
        public const int READSIF = 3127;
        public const int READVERSIONNO = 3128;
        public const int READMONTHVALUESTELEGRAM = 3130;
        /// <summary>
        /// Sub-step codes for the two-telegram month read, 31011 and 31012. They differ from
        /// 31061–31063, so each inner switch only ever matches its own steps.
        /// </summary>
        public const int READMONTHVALUESTELEGRAM_1 = 31011;                                   //Donst jump in any other Case!
        public const int READMONTHVALUESTELEGRAM_2 = READMONTHVALUESTELEGRAM_1 + 1;          //Donst jump in any other Case!

        public const int NUMBEROFSETUPSTEPS = 16;
        #endregion

        #region Event Definition
        /// <summary>
        /// Event signature: the sender, the exception message, and the communicationState that was
        /// active when the answer could not be decoded.
        /// </summary>
        public delegate void ExceptionHappend(object sender, string exception, int command);
        public event ExceptionHappend eRaiseException;
        #endregion

        #region Variables

        /// <summary>
        /// Sub-step inside a multi-request read, one of the READMONTHVALUES_n or
        /// READMONTHVALUESTELEGRAM_n codes. It is only consulted while communicationState is
        /// READMONTHVALUES or READMONTHVALUESTELEGRAM.
        /// </summary>
        protected int internal_commuciationState;
        /// <summary>
        /// Device address of the running read, kept so the receive handler can send the follow-up
        /// requests of a chained read to the same device.
        /// </summary>
        protected byte adress = 0;
        /// <summary>
        /// Result assembled across the chained month-value answers. Each step returns it with more
        /// fields filled, and it is delivered to listeners after the last step.
        /// </summary>
        private MonthValues monthvalues;
        /// <summary>
        /// Two timers that the constructor creates with intervals of 1000 ms and 50 ms.
        /// </summary>
        protected System.Timers.Timer tiNextStep1Second;
        protected System.Timers.Timer tiNextStepWriteSetup;

        /// <summary>
        /// Progress values sent as the two bytes of the STEP event. For the three-part month read
        /// they start at 1 and 4, and each answer increments currentStep, so the three answers
        /// report 2/4, 3/4 and 4/4.
        /// </summary>
        protected int currentStep;     //Actual Step of multiple Readings    
        protected int endStep;		 //Number of Steps in multiple Reading
        protected string temp_result;

        private Help_Functions hlpFunctions;

        #endregion

        /// <summary>
        /// Sets up the helper object and the two step timers; the timers only get their intervals
        /// here and are not enabled.
        /// </summary>
        public SensoStar2(MBusCommunicator mbus_Communicator)
            : base(mbus_Communicator)
        {
            hlpFunctions = new Help_Functions();
            this.tiNextStep1Second = new System.Timers.Timer();
            tiNextStep1Second.Interval = 1000;
            this.tiNextStepWriteSetup = new System.Timers.Timer();
            tiNextStepWriteSetup.Interval = 50;
        }



        #region Event Handler

        /// <summary>
        /// Entry point for every answer from the communicator. It resets the retry state, lets the
        /// base class or the no-device timer react, then decodes the answer according to
        /// communicationState and, for chained reads, internal_commuciationState.
        /// </summary>
        public override void RalbevelDevice_ReceivedData(object sender, string e, byte[] data, byte length)
        {
            {
                try
                {
                    // A received answer ends the retry cycle, so the counter is reset and the
                    // retry timer stopped before any decoding.
                    RetryCounter = 0;
                    tiRetry.Enabled = false;

                    // Outside internal mode the base class also processes the answer; in internal
                    // mode only the no-device timer is stopped here.
                    if (!internal_mode) { base.RalbevelDevice_ReceivedData(sender, e, data, length); }
                    else { tiNoDevice.Enabled = false; }

                    // Decoding only runs when the description string lacks this marker, while the
                    // retry and timer resets above happen for every answer.
                    if (!e.Contains("SOMETHING"))
                    {
                        //---Anchor Start RalbevelDevice_ReceivedData---//
                        switch (communicationState)
                        {
                            case READERRORLOG:
                                On_eDeviceDataReceived(sender, communicationState, this.ReadErrorLog_handleanswer(data));
                                communicationState = 0;
                                break;

                            case READMONTHVALUES:
                                // Counted before the sub-step runs, so the first answer already
                                // reports step 2 of 4 because ReadMonthValues starts at 1.
                                currentStep++;

                                switch (internal_commuciationState)
                                {
                                    case READMONTHVALUES_1:
                                        this.monthvalues = this.ReadMonthValues_handleanswer(data, this.monthvalues, true, false, 0, 8);

                                        this.On_eDeviceDataReceived(sender, SensoStar2.STEP, new byte[] { (byte)this.currentStep, (byte)this.endStep });
                                        // Sending the next request from inside the handler chains
                                        // the steps; adress still holds the address given to
                                        // ReadMonthValues.
                                        this.ReadMonthValues2(this.adress);
                                        break;
                                    case READMONTHVALUES_2:
                                        this.monthvalues = this.ReadMonthValues_handleanswer(data, this.monthvalues, false, false, 8, 18);
                                        this.On_eDeviceDataReceived(sender, SensoStar2.STEP, new byte[] { (byte)this.currentStep, (byte)this.endStep });
                                        this.ReadMonthValues3(this.adress);
                                        break;
                                    case READMONTHVALUES_3:
                                        // Third answer: the volume and energy units, which replace
                                        // the -1 set when the read began.
                                        this.monthvalues = this.ReadMonthValues_PutInCurrentUnits_handleanswer(data, this.monthvalues);
                                        this.On_eDeviceDataReceived(sender, SensoStar2.STEP, new byte[] { (byte)this.currentStep, (byte)this.endStep });
                                        // The complete object is delivered under READMONTHVALUES
                                        // only once all three parts are in; resetting
                                        // communicationState afterwards marks the read as
                                        // finished.
                                        this.On_eDeviceDataReceived(this, communicationState, monthvalues);
                                        this.communicationState = 0;
                                        break;
                                }

                                break;


                            case READMONTHVALUESTELEGRAM:
                                switch (internal_commuciationState)
                                {
                                    case READMONTHVALUESTELEGRAM_1:
                                        monthvalues = ReadMonthValuesTelegram_handleanswer(data, monthvalues, 0);

                                        // Progress here is fixed at 1 of 2 and 2 of 2 rather than
                                        // counted as in the EEPROM read.
                                        On_eDeviceDataReceived(sender, SensoStar2.STEP, new byte[] { 1, 2 });

                                        // The retry timer was switched off on entry to this
                                        // handler and is switched on again because a second
                                        // request follows.
                                        tiRetry.Enabled = true;

                                        // Part 1 must be decoded after part 0, because it adds the
                                        // high half of values[8].Volume to the low half that part
                                        // 0 stored.
                                        ReadMonthValuesTelegram2(adress);
                                        break;

                                    case READMONTHVALUESTELEGRAM_2:
                                        monthvalues = ReadMonthValuesTelegram_handleanswer(data, monthvalues, 1);

                                        On_eDeviceDataReceived(sender, SensoStar2.STEP, new byte[] { 2, 2 });

                                        On_eDeviceDataReceived(sender, communicationState, monthvalues);

                                        communicationState = 0;
                                        break;
                                }
                                break;

                            case READSERIALNO:
                                // Four bytes, little-endian, delivered as a decimal string.
                                this.On_eDeviceDataReceived(sender, communicationState, ReadSerialNo_handleanswer(data));
                                communicationState = 0;
                                break;
                        }
                    }
                    //---Anchor End RalbevelDevice_ReceivedData---//
                }
                catch (IndexOutOfRangeException exception)
                {
                    // Reached when an answer is shorter than its decoder expects. The
                    // communication is closed and the event raised only if a handler is
                    // subscribed; without one the exception is swallowed and communicationState
                    // keeps its value.
                    if (this.eRaiseException != null)
                    {
                        Mbus_Communicator.CloseCommunication();
                        this.eRaiseException(this, exception.Message, this.communicationState);
                    }
                }
            }
        }


        #endregion

        #region ReadOut-functions

        /// <summary>
        /// Requests the error-log block; the answer is decoded in the READERRORLOG branch of the
        /// receive handler.
        /// </summary>
        public override void ReadErrorLog(byte PbAdress)
        {
            tiNoDevice.Enabled = true;
            internal_mode = false;

            // The state is set before the request is sent, so the answer, whenever it arrives, is
            // routed to the READERRORLOG branch.
            communicationState = READERRORLOG;
            communicationState_Write = 0;

            Mbus_Communicator.EEPROMRead(PbAdress, 801, 50);
        }

        /// <summary>
        /// Starts the three-part month read: creates a new monthvalues, sets progress to 1 of 4 and
        /// requests the first block. The receive handler then calls ReadMonthValues2 and
        /// ReadMonthValues3 in turn. Calling this again during a read replaces the partial result.
        /// </summary>
        public override void ReadMonthValues(byte Adress)
        {
            internal_mode = false;
            adress = Adress;

            monthvalues = new MonthValues();
            // -1 marks units that have not been read yet. Only volume_unit and energy_unit are
            // replaced, by the third step; no step in this class overwrites the two impulse
            // settings.
            monthvalues.impuls_input_Unit_setting_1 = -1;
            monthvalues.impuls_input_Unit_setting_2 = -1;
            monthvalues.volume_unit = -1;
            monthvalues.energy_unit = -1;

            this.currentStep = 1;
            this.endStep = 4;

            // The decoders index straight into these lists (2 reference lines, 18 month lines,
            // Line numbered from 1), so both lists must exist with these counts before the first
            // answer is decoded.
            monthvalues.stichtagswerte = new List<MonthValueLine>();
            for (int i = 0; i < 2; i++)
            {
                monthvalues.stichtagswerte.Add(new MonthValueLine());
                monthvalues.stichtagswerte[i].Line = i + 1;
            }
            monthvalues.values = new List<MonthValueLine>();

            for (int i = 0; i < 18; i++)
            {
                monthvalues.values.Add(new MonthValueLine());
                monthvalues.values[i].Line = i + 1;
            }

            communicationState = READMONTHVALUES;
            communicationState_Write = 0;

            internal_commuciationState = READMONTHVALUES_1;
            tiNoDevice.Enabled = true;


            // The 140 matches what the first decode consumes: 2 + 8 lines of 14 bytes.
            Mbus_Communicator.EEPROMRead(Adress, 400, 140);
        }

        private void ReadMonthValues2(byte Adress)
        {
            adress = Adress;

            communicationState = READMONTHVALUES;
            communicationState_Write = 0;

            internal_commuciationState = READMONTHVALUES_2;
            tiNoDevice.Enabled = true;

            // 540 is 400 + 140. The decoder reads 140 bytes (10 lines × 14) of this answer.
            Mbus_Communicator.EEPROMRead(Adress, 540, 141);
        }

        /// <summary>
        /// Last step: a 4-byte block holding two 16-bit unit values. The address comes from the
        /// field that the earlier steps set.
        /// </summary>
        private void ReadMonthValues3(byte Adress)
        {
            communicationState = READMONTHVALUES;
            communicationState_Write = 0;

            internal_commuciationState = READMONTHVALUES_3;
            tiNoDevice.Enabled = true;

            Mbus_Communicator.EEPROMRead(Adress, 114, 4);
        }

        /// <summary>
        /// Starts the two-telegram month read with a new monthvalues and the same 2 + 18 line
        /// lists. It leaves internal_mode, the unit fields and the step counters as they are.
        /// </summary>
        public override void ReadMonthValuesTelegram(byte Adress)
        {
            adress = Adress;

            monthvalues = new MonthValues();

            monthvalues.stichtagswerte = new List<MonthValueLine>();
            for (int i = 0; i < 2; i++)
            {
                monthvalues.stichtagswerte.Add(new MonthValueLine());
                monthvalues.stichtagswerte[i].Line = i + 1;
            }
            monthvalues.values = new List<MonthValueLine>();

            for (int i = 0; i < 18; i++)
            {
                monthvalues.values.Add(new MonthValueLine());
                monthvalues.values[i].Line = i + 1;
            }

            tiNoDevice.Enabled = true;

            communicationState = READMONTHVALUESTELEGRAM;
            communicationState_Write = 0;

            // The sub-step is set before sending, so the first telegram goes to the part-0 decode.
            internal_commuciationState = READMONTHVALUESTELEGRAM_1;

            // Requests telegram part 0; the receive handler requests part 1 once this answer is
            // decoded.
            Mbus_Communicator.ReadMonthValuesTelegram(Adress, 0);
        }

        /// <summary>
        /// Second telegram request, sent only from the receive handler after part 0 is decoded. The
        /// sub-step is set first so that the answer goes to the part-1 decode.
        /// </summary>
        private void ReadMonthValuesTelegram2(byte Adress)
        {
            adress = Adress;

            communicationState = READMONTHVALUESTELEGRAM;
            communicationState_Write = 0;

            internal_commuciationState = READMONTHVALUESTELEGRAM_2;

            Mbus_Communicator.ReadMonthValuesTelegram(Adress, 1);
        }

        /// <summary>
        /// Requests the four serial-number bytes; the READSERIALNO branch decodes them and delivers
        /// them as a decimal string.
        /// </summary>
        public override void ReadSerialNo(byte Adress)
        {
            tiNoDevice.Enabled = true;

            communicationState = READSERIALNO;
            communicationState_Write = 0;

            Mbus_Communicator.EEPROMRead(Adress, 134, 4);
        }


        #endregion

        #region Readout_Handler

        /// <summary>
        /// Decodes one EEPROM block of month data into the given object. When blstichtagswerte is
        /// true it fills the two reference lines first, then lines start..end-1. Without
        /// bltarifimpulswerte each line is a 2-byte packed date plus volume, heat and cold energy,
        /// 14 bytes in all; with it each line is four 32-bit counters, 16 bytes, with no date.
        /// counter is a byte and restarts at 0 on every call; the 140 bytes of the first block fit
        /// in it.
        /// </summary>
        private MonthValues ReadMonthValues_handleanswer(byte[] data, MonthValues monthvalues, bool blstichtagswerte, bool bltarifimpulswerte, int start, int end)
        {
            byte counter = 0;
            byte day;
            byte month;
            UInt16 year;
            UInt32 value;

            if (blstichtagswerte)
            {
                for (int i = 0; i < monthvalues.stichtagswerte.Count; i++)
                {
                    if (!bltarifimpulswerte)
                    {
                        // Packed date: the day is in bits 0–4 of the first byte and the month in
                        // bits 0–3 of the second. The year is 2000 plus the first byte's top three
                        // bits plus the second byte's top four bits shifted down to weight 8,
                        // giving 2000 to 2127. Example: bytes 0x2F, 0x16 give day 15 and month 6.
                        day = (byte)(data[counter] & 0x1F);
                        month = (byte)(data[counter + 1] & 0x0F);
                        year = (UInt16)((data[counter] >> 5) + ((data[counter + 1] & 0xF0) >> 1) + 2000);
                        // An all-zero entry would give month or day 0, which DateTime rejects, so
                        // both are raised to 1. Other invalid combinations (month 13–15, or day 31
                        // in a shorter month) still throw; the catch drops them and Date keeps its
                        // previous value.
                        if (month == 0) month++;
                        if (day == 0) day++;
                        try
                        {
                            monthvalues.stichtagswerte[i].Date = new DateTime(year, month, day);
                        }
                        catch { }
                        counter += 2;

                        // C# evaluates operands left to right, so each counter++ takes the next
                        // byte, least significant first: a little-endian 32-bit value.
                        value = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.stichtagswerte[i].Volume = value;

                        value = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.stichtagswerte[i].Heatenergy = value;

                        value = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.stichtagswerte[i].Coldenergy = value;
                    }
                    else
                    {
                        // Tariff/impulse layout: four 32-bit little-endian counters per line, with
                        // no date.
                        value = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.stichtagswerte[i].Tariff1 = value;
                        value = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.stichtagswerte[i].Tariff2 = value;
                        value = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.stichtagswerte[i].Impulscounter1 = value;
                        value = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.stichtagswerte[i].Impulscounter2 = value;
                    }
                }
            }
            if (!bltarifimpulswerte)
            {
                // counter carries on where the reference lines ended (28 bytes in when they were
                // read), while i indexes the target lines directly.
                for (int i = start; i < end; i++)
                {
                    day = (byte)(data[counter] & 0x1F);
                    month = (byte)(data[counter + 1] & 0x0F);
                    year = (UInt16)((data[counter] >> 5) + ((data[counter + 1] & 0xF0) >> 1) + 2000);
                    if (month == 0) month++;
                    if (day == 0) day++;
                    try
                    {
                        monthvalues.values[i].Date = new DateTime(year, month, day);
                    }
                    catch { }
                    counter += 2;

                    value = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                    monthvalues.values[i].Volume = value;

                    value = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                    monthvalues.values[i].Heatenergy = value;

                    value = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                    monthvalues.values[i].Coldenergy = value;
                }
            }
            else
            {
                for (int i = start; i < end; i++)
                {
                    value = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                    monthvalues.values[i].Tariff1 = value;
                    value = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                    monthvalues.values[i].Tariff2 = value;
                    value = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                    monthvalues.values[i].Impulscounter1 = value;
                    value = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                    monthvalues.values[i].Impulscounter2 = value;
                }
            }

            return monthvalues;
        }
        /// <summary>
        /// Decodes the third month block: two little-endian 16-bit values, the volume unit followed
        /// by the energy unit, from the start of the answer.
        /// </summary>
        private MonthValues ReadMonthValues_PutInCurrentUnits_handleanswer(byte[] data, MonthValues monthvalues)
        {
            int counter = 0;

            monthvalues.volume_unit = -1;
            monthvalues.volume_unit = (ushort)(data[counter++] + (data[counter++] << 8));

            monthvalues.energy_unit = -1;
            monthvalues.energy_unit = (ushort)(data[counter++] + (data[counter++] << 8));

            return monthvalues;
        }       
        private MonthValues ReadMonthValuesTelegram_handleanswer(byte[] data, MonthValues monthvalues, byte u8Part)
        {
            byte counter = 0;
            byte day;
            byte month;
            UInt16 year;
            UInt32 value;
            int i, j, m;

            switch (u8Part)
            {
                case 0:
                    for (i = 0; i < monthvalues.stichtagswerte.Count; i++)
                    {
                        day = (byte)(data[counter] & 0x1F);
                        month = (byte)(data[counter + 1] & 0x0F);
                        year = (UInt16)((data[counter] >> 5) + ((data[counter + 1] & 0xF0) >> 1) + 2000);
                        if (month == 0) month++;
                        if (day == 0) day++;
                        try
                        {
                            monthvalues.stichtagswerte[i].Date = new DateTime(year, month, day);
                        }
                        catch { }
                        counter += 2;

                        value = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.stichtagswerte[i].Volume = value;

                        value = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.stichtagswerte[i].Heatenergy = value;

                        value = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.stichtagswerte[i].Coldenergy = value;
                    }

                    for (j = 0; j < 8; j++)
                    {
                        day = (byte)(data[counter] & 0x1F);
                        month = (byte)(data[counter + 1] & 0x0F);
                        year = (UInt16)((data[counter] >> 5) + ((data[counter + 1] & 0xF0) >> 1) + 2000);
                        if (month == 0) month++;
                        if (day == 0) day++;
                        try
                        {
                            monthvalues.values[j].Date = new DateTime(year, month, day);
                        }
                        catch { }
                        counter += 2;

                        value = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.values[j].Volume = value;

                        value = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.values[j].Heatenergy = value;

                        value = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.values[j].Coldenergy = value;
                    }

                    day = (byte)(data[counter] & 0x1F);
                    month = (byte)(data[counter + 1] & 0x0F);
                    year = (UInt16)((data[counter] >> 5) + ((data[counter + 1] & 0xF0) >> 1) + 2000);
                    if (month == 0) month++;
                    if (day == 0) day++;
                    try
                    {
                        monthvalues.values[8].Date = new DateTime(year, month, day);
                    }
                    catch { }
                    counter += 2;

                    value = (uint)(data[counter++] + (data[counter++] << 8));
                    monthvalues.values[8].Volume = value;                        

                    break;

                case 1:
                    value = (uint)((data[counter++] << 16) + (data[counter++] << 24));
                    monthvalues.values[8].Volume = Convert.ToUInt32(monthvalues.values[8].Volume) + value;

                    value = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                    monthvalues.values[8].Heatenergy = value;

                    value = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                    monthvalues.values[8].Coldenergy = value;

                    for (m = 9; m < 18; m++)
                    {
                        day = (byte)(data[counter] & 0x1F);
                        month = (byte)(data[counter + 1] & 0x0F);
                        year = (UInt16)((data[counter] >> 5) + ((data[counter + 1] & 0xF0) >> 1) + 2000);
                        if (month == 0) month++;
                        if (day == 0) day++;
                        try
                        {
                            monthvalues.values[m].Date = new DateTime(year, month, day);
                        }
                        catch { }
                        counter += 2;

                        value = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.values[m].Volume = value;

                        value = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.values[m].Heatenergy = value;

                        value = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.values[m].Coldenergy = value;
                    }

                    break;

            }
            return monthvalues;
        }

        /// <summary>
        /// Combines the first four bytes little-endian into a number and returns it as a decimal
        /// string; any further bytes are ignored.
        /// </summary>
        private String ReadSerialNo_handleanswer(byte[] data)
        {
            Int64 temp = data[0] + (data[1] << 8) + (data[2] << 16) + (data[3] << 24);
            string serienummer = temp.ToString();

            return serienummer;
        }

        /// <summary>
        /// Fixed 36-byte layout, all little-endian: a 32-bit seconds value, three 64-bit sums, two
        /// 16-bit counters and a 32-bit lock date. Each byte is widened to UInt64 before shifting,
        /// because shifting an int uses only the low five bits of the shift count, so shifts of 32
        /// or more would not reach the upper bytes.
        /// </summary>
        protected DD_SS2.BootData ReadBoot_handleanswer(byte[] data)
        {
            DD_SS2.BootData bootdata = new DD_SS2.BootData();
            byte counter = 0;

            bootdata.Sta_Secounds = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
            bootdata.Vol_VolSum = (UInt64)(data[counter++] + ((UInt64)data[counter++] << 8) + ((UInt64)data[counter++] << 16) + ((UInt64)data[counter++] << 24) + ((UInt64)data[counter++] << 32) + ((UInt64)data[counter++] << 40) + ((UInt64)data[counter++] << 48) + ((UInt64)data[counter++] << 56));
            bootdata.Waerme_EnergSum = (UInt64)(data[counter++] + ((UInt64)data[counter++] << 8) + ((UInt64)data[counter++] << 16) + ((UInt64)data[counter++] << 24) + ((UInt64)data[counter++] << 32) + ((UInt64)data[counter++] << 40) + ((UInt64)data[counter++] << 48) + ((UInt64)data[counter++] << 56));
            bootdata.Kaelte_EnergSum = (UInt64)(data[counter++] + ((UInt64)data[counter++] << 8) + ((UInt64)data[counter++] << 16) + ((UInt64)data[counter++] << 24) + ((UInt64)data[counter++] << 32) + ((UInt64)data[counter++] << 40) + ((UInt64)data[counter++] << 48) + ((UInt64)data[counter++] << 56));
            bootdata.DaysSinceCal = (UInt16)(data[counter++] + (data[counter++] << 8));
            bootdata.MBusOptoCount = (UInt16)(data[counter++] + (data[counter++] << 8));
            bootdata.Boot_LockDate = (UInt32)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));

            return bootdata;
        }
        /// <summary>
        /// Six bytes: a 32-bit article number followed by a 16-bit setup version, both
        /// little-endian.
        /// </summary>
        protected DD_SS2.OtherData ReadBootOther_handleanswer(byte[] data)
        {
            DD_SS2.OtherData other = new DD_SS2.OtherData();

            byte counter = 0;

            other.ArticleNo = (UInt32)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
            other.SetupVersion = (UInt16)(data[counter++] + (data[counter++] << 8));

            return other;
        }
        /// <summary>
        /// Fixed 94-byte layout read in order: signed 8-bit exponents and 16-bit mantissas for the
        /// tf, kf_rl and kf_vl groups, the reference and offset values, then the NLCD, DLCD, VIF
        /// and Icons groups for volume, energy, flow and power, and finally the IWRT and TWake
        /// fields. The byte counter holds all 94 offsets.
        /// </summary>
        protected DD_SS2.DeviceData1 ReadCalibrationData1_handleanswer(byte[] data)
        {
            byte counter = 0;
            DD_SS2.DeviceData1 calData = new DD_SS2.DeviceData1();

            // The sbyte cast reads the byte as two's complement, so 0xFE becomes -2. The short
            // casts below do the same for 16-bit values, so bytes 0xFF, 0xFF give -1.
            calData.tf_exp0 = (sbyte)data[counter++];
            calData.tf_exp1 = (sbyte)data[counter++];
            calData.tf_exp2 = (sbyte)data[counter++];
            calData.tf_exp3 = (sbyte)data[counter++];
            calData.tf_exp4 = (sbyte)data[counter++];
            calData.tf_exp5 = (sbyte)data[counter++];
            calData.tf_man0 = (short)(data[counter++] + (data[counter++] << 8));
            calData.tf_man1 = (short)(data[counter++] + (data[counter++] << 8));
            calData.tf_man2 = (short)(data[counter++] + (data[counter++] << 8));
            calData.tf_man3 = (short)(data[counter++] + (data[counter++] << 8));
            calData.tf_man4 = (short)(data[counter++] + (data[counter++] << 8));
            calData.tf_man5 = (short)(data[counter++] + (data[counter++] << 8));
            // Read as a signed 32-bit little-endian value with no cast.
            calData.n_ref_man_x_v_cal_man = data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24);
            calData.o_cal_man = (short)(data[counter++] + (data[counter++] << 8));
            calData.o_cal_exp_minus_v_cal_exp = (sbyte)data[counter++];
            calData.sif_offset = data[counter++];
            calData.kf_rl_man0 = (short)(data[counter++] + (data[counter++] << 8));
            calData.kf_rl_man1 = (short)(data[counter++] + (data[counter++] << 8));
            calData.kf_rl_man2 = (short)(data[counter++] + (data[counter++] << 8));
            calData.kf_rl_man3 = (short)(data[counter++] + (data[counter++] << 8));
            calData.kf_rl_man4 = (short)(data[counter++] + (data[counter++] << 8));
            calData.kf_rl_man5 = (short)(data[counter++] + (data[counter++] << 8));
            calData.kf_rl_exp0 = (sbyte)data[counter++];
            calData.kf_rl_exp1 = (sbyte)data[counter++];
            calData.kf_rl_exp2 = (sbyte)data[counter++];
            calData.kf_rl_exp3 = (sbyte)data[counter++];
            calData.kf_rl_exp4 = (sbyte)data[counter++];
            calData.kf_rl_exp5 = (sbyte)data[counter++];
            calData.kf_vl_man0 = (short)(data[counter++] + (data[counter++] << 8));
            calData.kf_vl_man1 = (short)(data[counter++] + (data[counter++] << 8));
            calData.kf_vl_man2 = (short)(data[counter++] + (data[counter++] << 8));
            calData.kf_vl_man3 = (short)(data[counter++] + (data[counter++] << 8));
            calData.kf_vl_man4 = (short)(data[counter++] + (data[counter++] << 8));
            calData.kf_vl_man5 = (short)(data[counter++] + (data[counter++] << 8));
            calData.kf_vl_exp0 = (sbyte)data[counter++];
            calData.kf_vl_exp1 = (sbyte)data[counter++];
            calData.kf_vl_exp2 = (sbyte)data[counter++];
            calData.kf_vl_exp3 = (sbyte)data[counter++];
            calData.kf_vl_exp4 = (sbyte)data[counter++];
            calData.kf_vl_exp5 = (sbyte)data[counter++];
            calData.NLCDVolume = data[counter++];
            calData.NLCDEnergy = data[counter++];
            calData.NLCDFlow = data[counter++];
            calData.NLCDPower = data[counter++];
            calData.DLCDVolume = (ushort)(data[counter++] + (data[counter++] << 8));
            calData.DLCDEnergy = (ushort)(data[counter++] + (data[counter++] << 8));
            calData.DLCDFlow = (ushort)(data[counter++] + (data[counter++] << 8));
            calData.DLCDPower = (ushort)(data[counter++] + (data[counter++] << 8));
            calData.VIFVolume = (ushort)(data[counter++] + (data[counter++] << 8));
            calData.VIFEnergy = (ushort)(data[counter++] + (data[counter++] << 8));
            calData.VIFFlow = (ushort)(data[counter++] + (data[counter++] << 8));
            calData.VIFPower = (ushort)(data[counter++] + (data[counter++] << 8));
            calData.IconsVolume = (ushort)(data[counter++] + (data[counter++] << 8));
            calData.IconsEnergy = (ushort)(data[counter++] + (data[counter++] << 8));
            calData.IconsFlow = (ushort)(data[counter++] + (data[counter++] << 8));
            calData.IconsPower = (ushort)(data[counter++] + (data[counter++] << 8));
            calData.IWRT_Man = (ushort)(data[counter++] + (data[counter++] << 8));
            calData.IWRT_Exp = (sbyte)data[counter++];
            calData.TWake = data[counter++];

            return calData;
        }
        /// <summary>
        /// 15 bytes, little-endian: a 32-bit serial number, two single bytes, four 16-bit fields
        /// and a final byte.
        /// </summary>
        protected DD_SS2.DeviceData2 ReadCalibrationData2_handleanswer(byte[] data)
        {
            byte counter = 0;
            DD_SS2.DeviceData2 calData = new DD_SS2.DeviceData2();

            calData.SerialNo = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
            calData.TWake_Calibration = data[counter++];
            calData.LCD_Opto_Reset = data[counter++];
            calData.PulseDevider = (ushort)(data[counter++] + (data[counter++] << 8));
            calData.Config = (ushort)(data[counter++] + (data[counter++] << 8));
            calData.MinimumDT = (ushort)(data[counter++] + (data[counter++] << 8));
            calData.SIFStartLevel = (ushort)(data[counter++] + (data[counter++] << 8));
            calData.OptoCredit = data[counter++];

            return calData;
        }
        /// <summary>
        /// 24-byte parameter block. The identification number and manufacturer code are copied as
        /// raw byte arrays rather than combined into numbers. When fixDeviceParameter is true, the
        /// result goes through fixDeviceParameter before it is returned.
        /// </summary>
        private DD_SS2.DevParData ReadDeviceParameter_handleanswer(byte[] data, bool fixDeviceParameter)
        {
            DD_SS2.DevParData devPar = new DD_SS2.DevParData();
            devPar.IdentificationNumber = new byte[4];
            devPar.ManufacturerCode = new byte[2];
            byte counter = 0;

            // Fields are read in stored order: 16-bit values little-endian, single bytes as they
            // are.
            devPar.OptoPurse = (ushort)(data[counter++] + (data[counter++] << 8));
            devPar.MBu_Adress = data[counter++];
            devPar.Config_RAM = data[counter++];
            devPar.NextBillingDate = (short)(data[counter++] + (data[counter++] << 8));
            devPar.IdentificationNumber[0] = data[counter++];
            devPar.IdentificationNumber[1] = data[counter++];
            devPar.IdentificationNumber[2] = data[counter++];
            devPar.IdentificationNumber[3] = data[counter++];            
            devPar.ManufacturerCode[0] = data[counter++];
            devPar.ManufacturerCode[1] = data[counter++];
            devPar.MeterVersionNumber = data[counter++];
            devPar.MediumCode = data[counter++];
            devPar.TAR_Option1 = data[counter++];
            devPar.TAR_Option2 = data[counter++];
            devPar.TAR_Level1 = (ushort)(data[counter++] + (data[counter++] << 8));
            devPar.TAR_Level2 = (ushort)(data[counter++] + (data[counter++] << 8));
            devPar.IMP_IWRT1 = data[counter++];
            devPar.IMP_Unit1 = data[counter++];
            devPar.IMP_IWRT2 = data[counter++];
            devPar.IMP_Unit2 = data[counter++];

            if (fixDeviceParameter)
            {
                devPar = this.fixDeviceParameter(devPar);
            }

            return devPar;
        }
        /// <summary>
        /// Fills a 3 × 16 table one byte per entry, row by row, for as many rows and columns as
        /// deviceloopsSS2[0] and deviceloopsSS2[1] give. Those must not exceed 3 and 16, and data
        /// must hold rows × columns bytes, or an IndexOutOfRangeException is thrown.
        /// </summary>
        protected LCDData ReadLCDData_handleanswer(byte[] data)
        {
            byte j;
            LCDData temp = new LCDData();

            temp.deviceLoops = new int[3, 16];
            int counter = 0;
            for (int i = 0; i < deviceloopsSS2[0]; i++)
            {
                for (int x = 0; x < deviceloopsSS2[1]; x++)
                {
                    j = data[counter++];
                    temp.deviceLoops[i, x] = j;
                }
            }
            return temp;
        }
        #endregion

        #region Other Simple Functions

        /// <summary>
        /// Clears Config_RAM and keeps only bits 0–4 and 8–11 of NextBillingDate. These are the
        /// same masks the packed dates above use for day and month, so the remaining bits, which
        /// hold the year in that format, become 0. Example: 0xFFFF (-1) becomes 0x0F1F.
        /// </summary>
        private DD_SS2.DevParData fixDeviceParameter(DD_SS2.DevParData deviceParam)
        {
            DD_SS2.DevParData temp = deviceParam;
            temp.Config_RAM = 0;           
            temp.NextBillingDate = (short)((byte)(temp.NextBillingDate & 0x1F) + (temp.NextBillingDate & 0xF00));
            return temp;
        }



        /// <summary>
        /// Derives calibration values from summed ADC counts. cbMeasurementCount + 1 is the number
        /// n of summed measurements, so dividing each sum by n gives an average. The reference
        /// average is rounded to 16 bits; the slope and intercept through the VL and RL points are
        /// each split into an exponent and a mantissa and returned as strings. Any exception stops
        /// the calculation, and the object comes back with only the fields set so far.
        /// </summary>
        private calibration_Values_old_ADC Calc_Adj_Values_old_ADC(float cbMeasurementCount, string tb_Abgleich_VL_Ohm, string tb_Abgleich_RL_Ohm, string tb_Abgleich_Off_Man, UInt64 mlRef, UInt64 mlVL, UInt64 mlRL)
        {
            UInt16 Ref;
            int i_value;
            float f_VL_man;
            float f_RL_man;
            float f_VL_man_X_Ref_man;
            float f_VL_man_X_Ref_man_X_VL_Ohm;
            float f_tb_Abgleich_Off_Man_X_Ref_man;
            calibration_Values_old_ADC calibrationValues;
            calibrationValues = new calibration_Values_old_ADC();

            try
            {
                // n, the divisor that turns each sum into an average.
                f_VL_man = (float)cbMeasurementCount + 1;
                // Convert.ToSingle uses the current culture's number format, so whether a comma or
                // a point is accepted as the decimal separator depends on system settings.
                f_VL_man_X_Ref_man_X_VL_Ohm = Convert.ToSingle(tb_Abgleich_VL_Ohm);
                f_RL_man = Convert.ToSingle(tb_Abgleich_RL_Ohm);
                // Rounded average of the reference sum; for example, mlRef 50000 with
                // cbMeasurementCount 9 (n = 10) gives 5000.
                Ref = (UInt16)Math.Round(mlRef / f_VL_man);

                // Slope: VL minus RL, divided by the difference of their averaged counts.
                f_VL_man_X_Ref_man = ((f_VL_man_X_Ref_man_X_VL_Ohm - f_RL_man) / ((mlVL - mlRL) / f_VL_man));
                // Intercept: RL minus the slope times the averaged RL count, so that slope ×
                // averaged RL count + intercept gives back RL.
                f_tb_Abgleich_Off_Man_X_Ref_man = ((f_RL_man) - (f_VL_man_X_Ref_man * (mlRL / f_VL_man)));
                calibrationValues.tb_Abgleich_Ref = Ref.ToString();

                // Exponent e = (int)(log2(value / 2^15) + 1); the cast truncates toward zero, and
                // negative results are lowered by one more. Example: 100000 gives log2(3.05) + 1 ≈
                // 2.6, so e = 2 and the mantissa is round(100000 / 4) = 25000; 1000 gives about
                // −4.03, so e = −5 after the decrement and the mantissa is 32000.
                i_value = (int)(Math.Log(f_VL_man_X_Ref_man / Math.Pow(2, 15), 2) + 1);
                if (i_value < 0) i_value--;
                calibrationValues.tb_Abgleich_Ver_Exp = i_value.ToString();
                // Mantissa = round(value / 2^e), with e from the step above.
                i_value = (int)Math.Round(f_VL_man_X_Ref_man / Math.Pow(2, i_value));
                calibrationValues.tb_Abgleich_Ver_Man = i_value.ToString();
                // Product of the rounded reference and the slope mantissa, stored as a string.
                calibrationValues.tb_Abgleich_Ref_x_Ver_Man = Convert.ToString(((Ref * i_value)));

                // The offset is split into exponent and mantissa the same way as the slope.
                i_value = (int)(Math.Log((f_tb_Abgleich_Off_Man_X_Ref_man) / Math.Pow(2, 15), 2) + 1);
                if (i_value < 0) i_value--;
                calibrationValues.tb_Abgleich_Off_Exp = i_value.ToString();
                i_value = (int)Math.Round((f_tb_Abgleich_Off_Man_X_Ref_man) / Math.Pow(2, i_value), 0);
                calibrationValues.tb_Abgleich_Off_Man = i_value.ToString();
                // Both offset-mantissa fields end up with the same string.
                calibrationValues.tb_Abgleich_Offset_Man = calibrationValues.tb_Abgleich_Off_Man;
                // Difference of the two exponents. Each is parsed back with Convert.ToSByte, so an
                // exponent outside −128..127 throws, the surrounding catch takes it, and this
                // field stays unset.
                calibrationValues.tb_Abgleich_Off_minus_Ver_Exp = Convert.ToString((Convert.ToSByte(calibrationValues.tb_Abgleich_Off_Exp) - Convert.ToSByte(calibrationValues.tb_Abgleich_Ver_Exp)));
            }
            catch { }

            return calibrationValues;


        }
        #endregion

    }
}
