/*
 * Reads a MID meter's data over an M-Bus communicator. Each public read method stores the pending
 * operation in communicationState, plus a five-digit sub-state and the meter address for
 * multi-part reads. It then arms tiNoDevice and sends one EEPROM or telegram request.
 * RalbevelDevice_ReceivedData dispatches each answer by those states, decodes the bytes, reports
 * progress and results through On_eDeviceDataReceived, and sends the next request, so a multi-part
 * read advances one answer at a time. tiRetry_Tick resends the pending part or reports no answer.
 * One set of state fields serves every operation, so reads must not overlap.
 */
namespace TalleRa.Ralbevel_Devices
{
    #region using
    using System;
    using System.Timers;
    using TalleRa.ES_Device_Communication;
    using TalleRa.Functions;
    using TalleRa.Ralbevel_Devices.DeviceDefinitions;
    using static TalleRa.Ralbevel_Devices.DeviceDefinitions.DD_Meter_V01;
	using static TalleRa.Ralbevel_Devices.DeviceDefinitions.DD_SS2U_MID;
	using System.Collections.Generic;
    #endregion

    /// <summary>
    /// Represents a MID meter
    /// </summary>
    public class SensoStar2U_MID : SensoStar2U
    {
        #region Constants
        /// <summary>
        /// Operation codes form a chain starting at 3901, most derived from an earlier one, so
        /// inserting or moving a code shifts every later value. A C# switch rejects duplicate case
        /// labels, so the codes used in RalbevelDevice_ReceivedData and tiRetry_Tick must stay
        /// distinct.
        /// </summary>
        public const int READERRORLOG = 3901;
        public const int READCALIBRATION1 = READERRORLOG + 1;
        public const int READCALIBRATION2 = READERRORLOG + 2;
        /// <summary>
        /// READCALIBRATION2 is 3903, so this is 3904 and READDEVICELOOPS below becomes 3905.
        /// </summary>
        public const int READDEVPAR = READCALIBRATION2 + 1; // 3904
		public const int READDEVICELOOPS = READDEVPAR + 1;
        /// <summary>
        /// 3901 + 5 gives 3906, the value right after READDEVICELOOPS.
        /// </summary>
        public const int READMONTHVALUES = READERRORLOG + 5;
        /// <summary>
        /// Sub-step codes are the main code times ten plus the step number, so 39061 to 39067.
        /// Being five digits, they cannot collide with the four-digit main codes. They live in
        /// internal_commuciationState, while communicationState stays at 3906 for the whole
        /// month-value readout.
        /// </summary>
        private const int READMONTHVALUES_1 = READMONTHVALUES * 10 + 1;
        private const int READMONTHVALUES_2 = READMONTHVALUES * 10 + 2;
        private const int READMONTHVALUES_3 = READMONTHVALUES * 10 + 3;
        private const int READMONTHVALUES_4 = READMONTHVALUES * 10 + 4;
        private const int READMONTHVALUES_5 = READMONTHVALUES * 10 + 5;
        private const int READMONTHVALUES_6 = READMONTHVALUES * 10 + 6;
        private const int READMONTHVALUES_7 = READMONTHVALUES * 10 + 7;

        /// <summary>
        /// Continues the chain from READMONTHVALUES rather than from the READMONTHVALUES_n
        /// sub-codes, giving 3907.
        /// </summary>
        public const int READBOOT = READMONTHVALUES + 1; // 3907
        public const int READBOOTOTHER = READBOOT + 1;
        public const int READFERNUMRW = READBOOTOTHER + 1;
        public const int READVERSIONNOINTERN = READFERNUMRW + 1;
        public const int DEVICECLOSED = READVERSIONNOINTERN + 1;
        public const int WRITEBOOT = DEVICECLOSED + 1;
        public const int WRITEDEVICEDATA1 = WRITEBOOT + 1;
        public const int WRITEDEVICEDATA2 = WRITEDEVICEDATA1 + 1; // 3914
        public const int WRITEDEVICEPARAMETERDATA = WRITEDEVICEDATA2 + 1;
        public const int WRITEDEVICELOOPS = WRITEDEVICEPARAMETERDATA + 1;
		public const int WRITEOTHERDATA = WRITEDEVICELOOPS + 1;
        /// <summary>
        /// The step of 2 from WRITEOTHERDATA (3917) leaves 3918 without a name.
        /// </summary>
        public const int WRITECONVALUES = WRITEOTHERDATA + 2; // 3919
        public const int WRITESETUPDATA = WRITECONVALUES + 1;
        /// <summary>
        /// The step of 5 from WRITESETUPDATA (3920) leaves 3921 to 3924 without names.
        /// </summary>
        public const int READTEMPVALUES = WRITESETUPDATA + 5; // 3925
        public const int READSERIALNO = READTEMPVALUES + 1; // 3926
        /// <summary>
        /// 3926 + 6 gives 3932, leaving 3927 to 3931 without names.
        /// </summary>
        public const int READVERSIONNO = READSERIALNO + 6; // 3932
        /// <summary>
        /// 3932 + 4 gives 3936; the gap 3933 to 3935 holds the literal codes
        /// READMONTHVALUESTELEGRAM, READRADIOVERSIONNO and SETSTOCHASTIC declared further down.
        /// </summary>
        public const int WRITEACAMUSVALUES = READVERSIONNO + 4; // 3936
        public const int READACAM_US_VALUES = WRITEACAMUSVALUES + 1;
        public const int READACAM_TEMPERATUR_VALUES = READACAM_US_VALUES + 1;
        public const int READACAM_TDC_UPDOWN_VALUES = READACAM_TEMPERATUR_VALUES + 1;
        public const int READACAM_CALIBRATION_VALUES = READACAM_TDC_UPDOWN_VALUES + 1;
        public const int READACAM_PW1ST_VALUES = READACAM_CALIBRATION_VALUES + 1; // 3941
        public const int WRITEACAM_CALIBRATION_VALUES = READACAM_PW1ST_VALUES + 1; // 3942
        public const int READACAM_CONFIG4_REGISTER = WRITEACAM_CALIBRATION_VALUES + 1;
        public const int READACAM_SCHALLMESSMODUS = READACAM_CONFIG4_REGISTER + 1;
        public const int SETACAMSCHALLMESSMODUS = READACAM_SCHALLMESSMODUS + 1;
        public const int READACAM_SCHALLSPEED_REGISTER = SETACAMSCHALLMESSMODUS + 1;
        public const int ACAM_START_FIRST_WAVE = READACAM_SCHALLSPEED_REGISTER + 1;
        /// <summary>
        /// Same times-ten scheme as the sub-step codes, giving 39471.
        /// </summary>
        public const int ACAM_READ_6_REGISTER = ACAM_START_FIRST_WAVE * 10 + 1;
        /// <summary>
        /// Built from ACAM_START_FIRST_WAVE (3947), not from ACAM_READ_6_REGISTER, so this is 3948,
        /// right below the literal READIMPULSSETTINGS 3949.
        /// </summary>
        public const int WRITE_US_ABGLEICH_MESSROHR = ACAM_START_FIRST_WAVE + 1;

        /// <summary>
        /// A literal 3933 placed in the gap between READVERSIONNO (3932) and WRITEACAMUSVALUES
        /// (3936). Its telegram sub-parts are 39331 to 39335.
        /// </summary>
        public const int READMONTHVALUESTELEGRAM = 3933;
        private const int READMONTHVALUESTELEGRAM_1 = READMONTHVALUESTELEGRAM * 10 + 1;
        private const int READMONTHVALUESTELEGRAM_2 = READMONTHVALUESTELEGRAM * 10 + 2;
        private const int READMONTHVALUESTELEGRAM_3 = READMONTHVALUESTELEGRAM * 10 + 3;
        private const int READMONTHVALUESTELEGRAM_4 = READMONTHVALUESTELEGRAM * 10 + 4;
        private const int READMONTHVALUESTELEGRAM_5 = READMONTHVALUESTELEGRAM * 10 + 5;

        /// <summary>
        /// Literals 3934 and 3935 fill the rest of that gap, so changing the chain above could make
        /// them collide with a derived code.
        /// </summary>
        public const int READRADIOVERSIONNO = 3934;
        public const int SETSTOCHASTIC = 3935;

        /// <summary>
        /// Impulse-setting reads use 3949 as the main code and 39491 to 39493 for their three
        /// parts.
        /// </summary>
        public const int READIMPULSSETTINGS = 3949;
        public const int READIMPULSSETTINGS_1 = READIMPULSSETTINGS * 10 + 1;
        public const int READIMPULSSETTINGS_2 = READIMPULSSETTINGS * 10 + 2;
        public const int READIMPULSSETTINGS_3 = READIMPULSSETTINGS * 10 + 3;

        /// <summary>
        /// Literals 3950 and 3951 continue directly after READIMPULSSETTINGS.
        /// </summary>
        public const int READTARIFFSETTINGS = 3950;
        public const int READMAXTEMPVALUES = 3951;

        #endregion

        #region Variables

        /// <summary>
        /// number of setup steps of MID
        /// </summary>
        public const int NUMBEROFSETUPSTEPS = 16;

        /// <summary>
        /// Defines the communication state
        /// </summary>
        private int internal_commuciationState;

        /// <summary>
        /// Holds the adress of the meter
        /// </summary>
        private byte adress;

        /// <summary>
        /// Holds the monthvalues
        /// </summary>
        private MonthValues monthvalues;

        /// <summary>
        /// Holds the impulsssettings
        /// </summary>
        private ImpulsInputSettings impulssettings;

        /// <summary>
        /// Holds the timer for the next writing step fo setup
        /// </summary>
        private Timer tiNextStepWriteSetup;

        /// <summary>
        /// Counts the current Step for the MonthValues readout
        /// </summary>
        private int currentStep;

        /// <summary>
        /// Defines the end step of the MonthValues readout
        /// </summary>
        private int endStep;

        /// <summary>
        /// Creates an instance of the help functions
        /// </summary>
        private Help_Functions hlpFunctions;

        #endregion

        #region Events

        /// <summary>
        /// defines the delegate for the ExceptionHappend Event
        /// </summary>
        /// <param name="sender">object sender</param>
        /// <param name="exception">string eception</param>
        /// <param name="command">int command</param>
        public delegate void ExceptionHappend(object sender, string exception, int command);

        /// <summary>
        /// holds the event
        /// </summary>
        public event ExceptionHappend eRaiseException;

        #endregion

        #region Constructor

        /// <summary>
        /// SensoStar2U_MID Constructor
        /// </summary>
        /// <param name="mbus_Communicator">The connected Mbus_Communicator object</param>
        public SensoStar2U_MID(MBusCommunicator mbus_Communicator)
            : base(mbus_Communicator)
        {
            // The helper instance is created once per device object.
            hlpFunctions = new Help_Functions();
            tiNextStepWriteSetup = new Timer();
            // System.Timers.Timer intervals are in milliseconds, so this is 50 ms. A new timer
            // does not run until it is enabled.
            tiNextStepWriteSetup.Interval = 50;
        }

        #endregion

        /// <summary>
        /// Handles the received messagevalues from the port
        /// </summary>
        /// <param name="sender">The object of the sender</param>
        /// <param name="e">String e</param>
        /// <param name="data">Byte[] data</param>
        /// <param name="length">Lenght of the telegram</param>
        public override void RalbevelDevice_ReceivedData(object sender, string e, byte[] data, byte length)
        {
            // The whole dispatch is guarded, so an answer shorter than a decoder expects ends in
            // the IndexOutOfRangeException handler below instead of escaping to the communicator.
            try
            {
                // Any answer resets RetryCounter and stops tiRetry, so each request part starts
                // with a fresh retry count in tiRetry_Tick.
                RetryCounter = 0;
                tiRetry.Enabled = false;
                // The base class handles the answer first; the code below only adds the decoding
                // specific to this meter.
                base.RalbevelDevice_ReceivedData(sender, e, data, length);
                // Answers whose text contains "SOMETHING" skip all decoding here, and
                // communicationState is left unchanged.
                if (!e.Contains("SOMETHING"))
                {
                    // Dispatches on the main code stored by the request method that sent the
                    // pending request.
                    switch (communicationState)
                    {
                        case READERRORLOG:
                            // The error-log answer is decoded and reported under READERRORLOG. The
                            // state is then cleared, so a late second answer is not decoded again.
                            On_eDeviceDataReceived(sender, communicationState, ReadErrorLog_handleanswer(data));
                            communicationState = 0;
                            break;
                        case READMONTHVALUES:
                            // currentStep starts at 1 in ReadMonthValues and is incremented before
                            // each report. The seven answers therefore report 2/8 up to 8/8 as
                            // [currentStep, endStep].
                            currentStep++;
                            switch (internal_commuciationState)
                            {
                                case READMONTHVALUES_1:
                                    // Step 1 decodes the two reference-date records plus records 0
                                    // to 7, each 2 date bytes and three 4-byte values. That is
                                    // 2×14 + 8×14 = 140 bytes, the length ReadMonthValues
                                    // requests.
                                    monthvalues = ReadMonthValues_handleanswer(data, monthvalues, true, false, 0, 8);
                                    On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)currentStep, (byte)endStep });
                                    ReadMonthValues2(adress);
                                    break;
                                case READMONTHVALUES_2:
                                    // Step 2 fills records 8 to 17 of the same layout, 10×14 = 140
                                    // bytes, read from offset 540, which follows directly after
                                    // 400 + 140.
                                    monthvalues = ReadMonthValues_handleanswer(data, monthvalues, false, false, 8, 18);
                                    On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)currentStep, (byte)endStep });
                                    ReadMonthValues3(adress);
                                    break;
                                case READMONTHVALUES_3:
                                    // Step 3 switches to the tariff layout of four 4-byte values
                                    // per record, with no date. That covers the reference-date
                                    // records and records 0 to 6: 2×16 + 7×16 = 144 bytes.
                                    monthvalues = ReadMonthValues_handleanswer(data, monthvalues, true, true, 0, 7);
                                    On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)currentStep, (byte)endStep });
                                    ReadMonthValues4(adress);
                                    break;
                                case READMONTHVALUES_4:
                                    // NUMBEROFSETUPSTEPS (16) serves here as the end index, so
                                    // step 4 fills records 7 to 15: 9×16 = 144 bytes.
                                    monthvalues = ReadMonthValues_handleanswer(data, monthvalues, false, true, 7, NUMBEROFSETUPSTEPS);
                                    On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)currentStep, (byte)endStep });
                                    ReadMonthValues5(adress);
                                    break;
                                case READMONTHVALUES_5:
                                    // Step 5 fills tariff records 16 and 17, 2×16 = 32 bytes,
                                    // starting at record index NUMBEROFSETUPSTEPS.
                                    monthvalues = ReadMonthValues_handleanswer(data, monthvalues, false, true, NUMBEROFSETUPSTEPS, 18);
                                    On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)currentStep, (byte)endStep });
                                    ReadMonthValues6(adress);
                                    break;
                                case READMONTHVALUES_6:
                                    // Step 6 stores the volume and energy units, replacing the -1
                                    // markers that ReadMonthValues set.
                                    monthvalues = ReadMonthValues_PutInCurrentUnits_handleanswer(data, monthvalues, 0);
                                    On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)currentStep, (byte)endStep });
                                    ReadMonthValues7(adress);
                                    break;
                                case READMONTHVALUES_7:
                                    // Step 7 adds the tariff options and impulse-input settings.
                                    // The completed MonthValues is then reported once under
                                    // READMONTHVALUES, and the state is cleared.
                                    monthvalues = ReadMonthValues_PutInCurrentUnits_handleanswer(data, monthvalues, 1);
                                    On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)currentStep, (byte)endStep });
                                    On_eDeviceDataReceived(sender, this.communicationState, monthvalues);
                                    communicationState = 0;
                                    break;
                            }
                            break;
                        case READSERIALNO:
                            // The serial number arrives as text and the state is cleared.
                            On_eDeviceDataReceived(sender, this.communicationState, ReadSerialNo_handleanswer(data));
                            communicationState = 0;
                            break;
                        case READMONTHVALUESTELEGRAM:
                            switch (internal_commuciationState)
                            {
                                case READMONTHVALUESTELEGRAM_1:
                                    monthvalues = ReadMonthValuesTelegram_handleanswer(data, monthvalues, 0);
                                    // Telegram parts report fixed progress 1/5 to 5/5, because
                                    // this read does not use currentStep.
                                    On_eDeviceDataReceived(sender, STEP, new byte[2] { 1, 5 });
                                    // tiRetry was switched off at the top of this handler, so it
                                    // is re-armed before the next part is requested. A silent
                                    // meter then triggers tiRetry_Tick for that part.
                                    tiRetry.Enabled = true;
                                    ReadMonthValuesTelegram2(adress);
                                    break;
                                case READMONTHVALUESTELEGRAM_2:
                                    monthvalues = ReadMonthValuesTelegram_handleanswer(data, monthvalues, 1);
                                    On_eDeviceDataReceived(sender, STEP, new byte[2] { 2, 5 });
                                    tiRetry.Enabled = true;
                                    ReadMonthValuesTelegram3(adress);
                                    break;
                                case READMONTHVALUESTELEGRAM_3:
                                    monthvalues = ReadMonthValuesTelegram_handleanswer(data, monthvalues, 2);
                                    On_eDeviceDataReceived(sender, STEP, new byte[2] { 3, 5 });
                                    tiRetry.Enabled = true;
                                    ReadMonthValuesTelegram4(adress);
                                    break;
                                case READMONTHVALUESTELEGRAM_4:
                                    monthvalues = ReadMonthValuesTelegram_handleanswer(data, monthvalues, 3);
                                    On_eDeviceDataReceived(sender, STEP, new byte[2] { 4, 5 });
                                    tiRetry.Enabled = true;
                                    ReadMonthValuesTelegram5(adress);
                                    break;
                                case READMONTHVALUESTELEGRAM_5:
                                    // The fifth part completes the tariff records, and the
                                    // assembled MonthValues is reported under
                                    // READMONTHVALUESTELEGRAM.
                                    monthvalues = ReadMonthValuesTelegram_handleanswer(data, monthvalues, 4);
                                    On_eDeviceDataReceived(sender, STEP, new byte[2] { 5, 5 });
                                    On_eDeviceDataReceived(sender, this.communicationState, monthvalues);
                                    communicationState = 0;
                                    break;
                            }
                            break;
                        case READIMPULSSETTINGS:
                            // Shares currentStep and endStep with the month-value read.
                            // ReadImpulsInputSettings sets them to 1 and 4, so the three answers
                            // report 2/4, 3/4 and 4/4.
                            currentStep++;
                            switch (internal_commuciationState)
                            {
                                case READIMPULSSETTINGS_1:
                                    // Replaces the object created in ReadImpulsInputSettings with
                                    // the decoded one. The next two steps write their registers
                                    // into this replacement.
                                    impulssettings = ReadImpulssettings_handleanswer(data);
                                    On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)currentStep, (byte)this.endStep });
                                    ReadImpulsInputSettings_1(adress);
                                    break;
                                case READIMPULSSETTINGS_2:
                                    // The answer to the ReadCurrentValues request with argument 7
                                    // becomes the first impulse register.
                                    impulssettings.impulsregister1 = ReadRegister_handleanswer(data);
                                    On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)currentStep, (byte)this.endStep });
                                    ReadImpulsInputSettings_2(adress);
                                    break;
                                case READIMPULSSETTINGS_3:
                                    impulssettings.impulsregister2 = ReadRegister_handleanswer(data);
                                    // The finished settings are reported before the final progress
                                    // message, and the state is then cleared.
                                    On_eDeviceDataReceived(sender, this.communicationState, impulssettings);
                                    On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)currentStep, (byte)this.endStep });
                                    this.communicationState = 0;
                                    break;
                            }
                            break;
                        case READTARIFFSETTINGS:
                            // The tariff settings answer is decoded and reported, and the state is
                            // cleared.
                            On_eDeviceDataReceived(sender, communicationState, ReadTariffssettings_handleanswer(data));
                            communicationState = 0;
                            break;
                        case SETSTOCHASTIC: // send data to device
                            // A plain "E5" answer is reported as D_CONFIRMED. communicationState
                            // is not cleared in this case or in the next two, unlike
                            // WRITE_US_ABGLEICH_MESSROHR.
                            if (e.Equals("E5"))
                            {
                                On_eDeviceDataReceived(this, this.communicationState, DD_General.D_CONFIRMED);
                            }
                            else if (e.Equals("SOMETHING"))
                            {
                                On_eDeviceDataReceived(this, this.communicationState, DD_General.D_SOMETHING);
                            }
                            break;
                        case SETACAMSCHALLMESSMODUS: // send data to device
                            if (e.Equals("E5"))
                            {
                                On_eDeviceDataReceived(this, this.communicationState, DD_General.D_CONFIRMED);
                            }
                            else if (e.Equals("SOMETHING"))
                            {
                                On_eDeviceDataReceived(this, this.communicationState, DD_General.D_SOMETHING);
                            }
                            break;
                        case ACAM_START_FIRST_WAVE: // send data to device
                            if (e.Equals("E5"))
                            {
                                On_eDeviceDataReceived(this, this.communicationState, DD_General.D_CONFIRMED);
                            }
                            else if (e.Equals("SOMETHING"))
                            {
                                On_eDeviceDataReceived(this, this.communicationState, DD_General.D_SOMETHING);
                            }
                            break;
                        case WRITE_US_ABGLEICH_MESSROHR: // send data to device
                            // After this write is confirmed, communicationState is reset to 0, so
                            // later answers fall through to the default case.
                            if (e.Equals("E5"))
                            {
                                On_eDeviceDataReceived(this, this.communicationState, DD_General.D_CONFIRMED);
                                communicationState = 0;
                            }
                            else if (e.Equals("SOMETHING"))
                            {
                                On_eDeviceDataReceived(this, this.communicationState, DD_General.D_SOMETHING);
                                communicationState = 0;
                            }
                            break;
                        // These codes, like any code without a case, produce no decoding here
                        // beyond the base handler.
                        case READRADIOVERSIONNO:
                            break;
                        case READACAM_SCHALLSPEED_REGISTER:
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (IndexOutOfRangeException e1)
            {
                // Runs only if a handler is subscribed to eRaiseException. Without one, the
                // exception is swallowed and the communication is not closed.
                if (eRaiseException != null)
                {
                    // The communication is closed before the event fires, so the subscriber
                    // receives the failing state code with the connection already shut.
                    this.Mbus_Communicator.CloseCommunication();
                    this.eRaiseException(this, e1.Message, this.communicationState);
                }
            }


        }

        /// <summary>
        /// Starts a Reading for the Errorlog
        /// </summary>
        /// <param name="PbAdress"></param>
        public override void ReadErrorLog(byte PbAdress)
        {
            // Arms tiNoDevice and sets the state before sending, so the answer is dispatched to
            // READERRORLOG. The request reads 0x32 (50) bytes from EEPROM offset 801.
            tiNoDevice.Enabled = true;
            this.communicationState = READERRORLOG;
            this.communicationState_Write = 0;
            this.Mbus_Communicator.EEPROMRead(PbAdress, 801, 0x32);
        }

        /// <summary>
        /// Start Reading of the Serial No.
        /// </summary>
        /// <param name="Adress">byte PbAdress</param>
        public override void ReadSerialNo(byte Adress)
        {
            this.tiNoDevice.Enabled = true;
            communicationState = READSERIALNO;
            this.communicationState_Write = 0;
            // Four bytes at offset 0x7C hold the serial number, decoded in
            // ReadSerialNo_handleanswer.
            this.Mbus_Communicator.EEPROMRead(Adress, 0x7C, 4); // 124
        }

        /// <summary>
        /// Starts a Reading for the monthvalues
        /// </summary>
        /// <param name="Adress">PbAdress</param>
        public override void ReadMonthValues(byte Adress)
        {
            // The address is kept in a field so that the chained steps and the retries in
            // tiRetry_Tick reach the same meter.
            adress = Adress;
            this.monthvalues = new MonthValues();
            // The seven answers advance currentStep from 1 to 8, matching endStep.
            currentStep = 1;
            endStep = 8;
            // -1 marks units and impulse settings as not yet read; steps 6 and 7 overwrite these
            // values.
            this.monthvalues.impuls_input_Unit_setting_1 = -1;
            this.monthvalues.impuls_input_Unit_setting_2 = -1;
            this.monthvalues.volume_unit = -1;
            this.monthvalues.energy_unit = -1;
            // Two reference-date lines numbered 1 and 2. The decoders index them by position, so
            // the count sets how many reference-date records are consumed.
            this.monthvalues.stichtagswerte = new System.Collections.Generic.List<MonthValueLine>();
            for (int i = 0; i < 2; i++)
            {
                this.monthvalues.stichtagswerte.Add(new MonthValueLine());
                this.monthvalues.stichtagswerte[i].Line = i + 1;
            }

            // Eighteen lines numbered 1 to 18. The decoders index positions 0 to 17 directly, so
            // fewer lines would throw ArgumentOutOfRangeException.
            this.monthvalues.values = new System.Collections.Generic.List<MonthValueLine>();
            for (int i = 0; i < 18; i++)
            {
                this.monthvalues.values.Add(new MonthValueLine());
                this.monthvalues.values[i].Line = i + 1;
            }

            // The main code stays READMONTHVALUES through all seven steps; only the sub-state
            // moves on.
            this.communicationState = READMONTHVALUES;
            this.communicationState_Write = 0;
            this.internal_commuciationState = READMONTHVALUES_1;
            tiNoDevice.Enabled = true;
            // 140 bytes from offset 400, decoded by the READMONTHVALUES_1 branch.
            this.Mbus_Communicator.EEPROMRead(Adress, 400, 140); // 400
        }

        /// <summary>
        /// Each private step repeats the same pattern with its own sub-state and EEPROM range. The
        /// handler calls it when the previous answer arrives, and tiRetry_Tick calls it to resend.
        /// </summary>
        private void ReadMonthValues2(byte Adress)
        {
            adress = Adress;
            this.communicationState = READMONTHVALUES;
            this.communicationState_Write = 0;
            this.internal_commuciationState = READMONTHVALUES_2;
            tiNoDevice.Enabled = true;
            // 141 bytes are requested, while the READMONTHVALUES_2 decoding consumes 140 of them.
            this.Mbus_Communicator.EEPROMRead(Adress, 540, 141); // 540
        }

        private void ReadMonthValues3(byte Adress)
        {
            this.communicationState = READMONTHVALUES;
            this.communicationState_Write = 0;
            this.internal_commuciationState = READMONTHVALUES_3;
            tiNoDevice.Enabled = true;
            // 144 bytes hold the tariff layout for the reference-date records and records 0 to 6,
            // read from the offset given by the NOTHING constant.
            this.Mbus_Communicator.EEPROMRead(Adress, NOTHING, 144);
        }

        private void ReadMonthValues4(byte Adress)
        {
            adress = Adress;
            this.communicationState = READMONTHVALUES;
            this.communicationState_Write = 0;
            this.internal_commuciationState = READMONTHVALUES_4;
            tiNoDevice.Enabled = true;
            // 0x90 is 144 bytes, tariff records 7 to 15.
            this.Mbus_Communicator.EEPROMRead(Adress, 1144, 0x90); // 1144
        }
							
        private void ReadMonthValues5(byte Adress)
        {
            adress = Adress;
            this.communicationState = READMONTHVALUES;
            this.communicationState_Write = 0;
            this.internal_commuciationState = READMONTHVALUES_5;
            tiNoDevice.Enabled = true;
            // 1288 equals 1144 + 144, so this continues the previous block with 0x20 (32) bytes
            // for records 16 and 17.
            this.Mbus_Communicator.EEPROMRead(Adress, 1288, 0x20);
        }

        private void ReadMonthValues6(byte Adress)
        {
            adress = Adress;
            communicationState = READMONTHVALUES;
            this.communicationState_Write = 0;
            this.internal_commuciationState = READMONTHVALUES_6;
            tiNoDevice.Enabled = true;
            // Four bytes at offset 106 give two little-endian 16-bit unit codes.
            Mbus_Communicator.EEPROMRead(Adress, 106, 4);
        }

        private void ReadMonthValues7(byte Adress) // read unis
        {
            adress = Adress;
            communicationState = READMONTHVALUES;
            this.communicationState_Write = 0;
            this.internal_commuciationState = READMONTHVALUES_7;
            tiNoDevice.Enabled = true;
            // Ten bytes at offset 150: two option bytes, two 16-bit levels and four impulse bytes.
            // ReadReadtarifSettings reads 6 bytes from the same offset.
            Mbus_Communicator.EEPROMRead(Adress, 150, 10);
        }
        
        /// <summary>
        /// Starts a Reading for the monthvalues with telegram function (acts like the software)
        /// </summary>
        /// <param name="Adress">PbAdress</param>
        public override void ReadMonthValuesTelegram(byte Adress)
        {
            // Builds the same list shapes as ReadMonthValues but leaves the unit fields without
            // the -1 markers, and reports fixed 1/5 to 5/5 progress instead of currentStep.
            adress = Adress;
            this.monthvalues = new MonthValues();
            this.monthvalues.stichtagswerte = new System.Collections.Generic.List<MonthValueLine>();
            for (int i = 0; i < 2; i++)
            {
                this.monthvalues.stichtagswerte.Add(new MonthValueLine());
                this.monthvalues.stichtagswerte[i].Line = i + 1;
            }

            this.monthvalues.values = new System.Collections.Generic.List<MonthValueLine>();
            for (int i = 0; i < 18; i++)
            {
                this.monthvalues.values.Add(new MonthValueLine());
                this.monthvalues.values[i].Line = i + 1;
            }

            tiNoDevice.Enabled = true;
            this.communicationState = READMONTHVALUESTELEGRAM;
            this.communicationState_Write = 0;
            this.internal_commuciationState = READMONTHVALUESTELEGRAM_1;
            tiNoDevice.Enabled = true;
            // The second argument selects the telegram part; the follow-up methods pass 1 to 4,
            // matching the u8Part cases of ReadMonthValuesTelegram_handleanswer.
            Mbus_Communicator.ReadMonthValuesTelegram(Adress, 0);
        }

        /// <summary>
        /// Parts 2 to 5 differ only in the sub-state and part index. They are called from the
        /// handler after the previous part and from tiRetry_Tick to resend.
        /// </summary>
        private void ReadMonthValuesTelegram2(byte Adress)
        {
            adress = Adress;
            this.communicationState = READMONTHVALUESTELEGRAM;
            this.communicationState_Write = 0;
            this.internal_commuciationState = READMONTHVALUESTELEGRAM_2;
            tiNoDevice.Enabled = true;
            Mbus_Communicator.ReadMonthValuesTelegram(Adress, 1);
        }

        private void ReadMonthValuesTelegram3(byte Adress)
        {
            adress = Adress;
            this.communicationState = READMONTHVALUESTELEGRAM;
            this.communicationState_Write = 0;
            this.internal_commuciationState = READMONTHVALUESTELEGRAM_3;
            tiNoDevice.Enabled = true;
            Mbus_Communicator.ReadMonthValuesTelegram(Adress, 2);
        }

        private void ReadMonthValuesTelegram4(byte Adress)
        {
            adress = Adress;
            this.communicationState = READMONTHVALUESTELEGRAM;
            this.communicationState_Write = 0;
            this.internal_commuciationState = READMONTHVALUESTELEGRAM_4;
            tiNoDevice.Enabled = true;
            Mbus_Communicator.ReadMonthValuesTelegram(Adress, 3);
        }

        private void ReadMonthValuesTelegram5(byte Adress)
        {
            adress = Adress;
            this.communicationState = READMONTHVALUESTELEGRAM;
            this.communicationState_Write = 0;
            this.internal_commuciationState = READMONTHVALUESTELEGRAM_5;
            tiNoDevice.Enabled = true;
            Mbus_Communicator.ReadMonthValuesTelegram(Adress, 4);
        }


        /// <summary>
        /// Starts a Reading for the Impulssettings
        /// </summary>
        /// <param name="PbAdress">PbAdress</param>
        public void ReadImpulsInputSettings(byte PbAdress)
        {
            // Starts a three-part read: 4 EEPROM bytes, then two current-value requests, each sent
            // when the previous answer arrives.
            this.adress = PbAdress;
            this.impulssettings = new ImpulsInputSettings();
            this.currentStep = 1;
            this.endStep = 4;
            this.tiNoDevice.Enabled = true;
            this.communicationState = READIMPULSSETTINGS;
            this.internal_commuciationState = READIMPULSSETTINGS_1;
            this.communicationState_Write = 0;
            // Four bytes from offset 156 are decoded by ReadImpulssettings_handleanswer.
            this.Mbus_Communicator.EEPROMRead(PbAdress, 156, 4);
        }

        /// <summary>
        /// Sends geta actual data of the corresponding input
        /// </summary>
        /// <param name="PbAdress">PbAdress</param>
        public void ReadImpulsInputSettings_1(byte PbAdress)
        {
            this.tiNoDevice.Enabled = true;
            this.communicationState = READIMPULSSETTINGS;
            this.internal_commuciationState = READIMPULSSETTINGS_2;
            this.communicationState_Write = 0;
            // Argument 7 selects the request whose answer is stored as impulsregister1 in the
            // READIMPULSSETTINGS_2 branch.
            this.Mbus_Communicator.ReadCurrentValues(PbAdress, 7);
        }

        /// <summary>
        /// Sends geta actual data of the corresponding input
        /// </summary>
        /// <param name="PbAdress">PbAdress</param>
        public void ReadImpulsInputSettings_2(byte PbAdress)
        {
            this.tiNoDevice.Enabled = true;
            this.communicationState = READIMPULSSETTINGS;
            this.internal_commuciationState = READIMPULSSETTINGS_3;
            this.communicationState_Write = 0;
            // Argument 8 selects the request whose answer becomes impulsregister2, the last step
            // of this read.
            this.Mbus_Communicator.ReadCurrentValues(PbAdress, 8);
        }

        /// <summary>
        /// read Tariffssettings
        /// </summary>
        /// <param name="PbAdress">PbAdress</param>
        public override void ReadReadtarifSettings(byte PbAdress) // read tariff settings 150 -> 6 bytes
        {
            // Six bytes from offset 150, the start of the block that month-value step 7 reads as
            // ten bytes.
            this.tiNoDevice.Enabled = true;
            this.communicationState = READTARIFFSETTINGS;
            this.communicationState_Write = 0;
            this.Mbus_Communicator.EEPROMRead(PbAdress, 150, 6);
        }

        /// <summary>
        /// Handles the answer of the Serial.No Reading
        /// </summary>
        /// <param name="data">byte[] data</param>
        /// <returns>string</returns>
        private string ReadSerialNo_handleanswer(byte[] data)
        {
            // The four bytes are little-endian. For example, 0x78 0x56 0x34 0x12 give 0x12345678
            // and the text "305419896".
            int help = data[0] + (data[1] << 8) + (data[2] << 16) + (data[3] << 24);
            return help.ToString();
        }

        /// <summary>
        /// handles the answer of the monthvalue reading for the new type of device
        /// </summary>
        /// <param name="data">Receiveddata to be interpreted</param>
        /// <param name="monthvalues">Monthvalues to be returned</param>
        /// <param name="blstichtagswerte">Determines whether the stichtagswerte are valid</param>
        /// <param name="bltarifimpulswerte">Determines whether the tarif etc. are returned or the othe type of valus</param>
        /// <param name="start">o</param>
        /// <param name="end">o</param>
        /// <returns></returns>
        private MonthValues ReadMonthValues_handleanswer(byte[] data, MonthValues monthvalues, bool blstichtagswerte, bool bltarifimpulswerte, int start, int end)
        {
            // cnt is a byte cursor into data. The blocks decoded here are at most 144 bytes, so it
            // does not wrap.
            byte cnt = 0;
            byte day, month;
            ushort year;
            uint val;
            // Reference-date records come first in the block, so they are read only when the flag
            // says the block starts with them. Otherwise the cursor starts directly at record
            // start.
            if (blstichtagswerte)
            {
                for (int i = 0; i < monthvalues.stichtagswerte.Count; i++)
                {
                    if (!bltarifimpulswerte)
                    {
                        // Each date is two bytes. The low 5 bits of byte 0 give the day and the
                        // low 4 bits of byte 1 give the month. The top 3 bits of byte 0 and the
                        // top 4 bits of byte 1 give a year offset of 0 to 127, added to
                        // EEPROMWRITE. For example, 0x2F 0x36 gives day 15, month 6 and offset 1 +
                        // 24 = 25.
                        day = (byte)(data[cnt] & 0x1F);
                        month = (byte)(data[cnt + 1] & 0x0F);
                        year = (ushort)((data[cnt] >> 5) + ((data[cnt + 1] & 0xF0) >> 1) + EEPROMWRITE);
                        // An erased or zero day or month is raised to 1, so DateTime still accepts
                        // it.
                        if (month == 0)
                            month++;
                        if (day == 0)
                            day++;

                        // Dates DateTime rejects, such as day 31 in a 30-day month or month 13,
                        // are ignored, and the line keeps its previous Date.
                        try
                        {
                            monthvalues.stichtagswerte[i].Date = new DateTime(year, month, day);
                        }
                        catch
                        {
                        }

                        // Skips the two date bytes, then reads three little-endian 32-bit values,
                        // so each dated record takes 14 bytes.
                        cnt += 2;
                        val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                        monthvalues.stichtagswerte[i].Volume = val;
                        val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                        monthvalues.stichtagswerte[i].Heatenergy = val;
                        val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                        monthvalues.stichtagswerte[i].Coldenergy = val;
                    }
                    else
                    {
                        //andere Variablen
                        val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                        monthvalues.stichtagswerte[i].Tariff1 = val;
                        val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                        monthvalues.stichtagswerte[i].Tariff2 = val;
                        val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                        monthvalues.stichtagswerte[i].Impulscounter1 = val;
                        val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                        monthvalues.stichtagswerte[i].Impulscounter2 = val;
                    }
                }
            }
            // Dated layout for records start to end - 1, each 14 bytes.
            if (!bltarifimpulswerte)
            {
                for (int i = start; i < end; i++)
                {
                    day = (byte)(data[cnt] & 0x1F);
                    month = (byte)(data[cnt + 1] & 0x0F);
                    year = (ushort)((data[cnt] >> 5) + ((data[cnt + 1] & 0xF0) >> 1) + EEPROMWRITE);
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
                    cnt += 2;
                    val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                    monthvalues.values[i].Volume = val;
                    val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                    monthvalues.values[i].Heatenergy = val;
                    val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                    monthvalues.values[i].Coldenergy = val;
                }
            }
            else
            {
                // Tariff layout: four little-endian 32-bit values and no date, 16 bytes per
                // record.
                for (int i = start; i < end; i++)
                {
                    val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                    monthvalues.values[i].Tariff1 = val;
                    val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                    monthvalues.values[i].Tariff2 = val;
                    val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                    monthvalues.values[i].Impulscounter1 = val;
                    val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                    monthvalues.values[i].Impulscounter2 = val;
                }
            }
            // Returns the same object it received, filled in place, so the caller's field and the
            // return value refer to one MonthValues.
            return monthvalues;
        }

        /// <summary>
        /// Puts the units in the monthvalues, so that reading is settle
        /// </summary>
        /// <param name="data">Receiveddata to be interpreted</param>
        /// <param name="monthvalues">Monthvalues to be returned</param>
        /// <param name="state">orer of the units</param>
        /// <returns>monthvalues units added monthvaluestructure</returns>
        private MonthValues ReadMonthValues_PutInCurrentUnits_handleanswer(byte[] data, MonthValues monthvalues, int state)
        {
            DD_SS2U_MID.SetupLists setuplist = new DD_SS2U_MID.SetupLists();
            // State 0 decodes the 4-byte unit block of step 6, and state 1 decodes the 10-byte
            // tariff and impulse block of step 7. Any other value changes nothing.
            if (state == 0)
            {
                int iOffset = 0;
                monthvalues.volume_unit = -1;
                // Low byte first. For example, 0x05 0x00 gives unit code 5.
                monthvalues.volume_unit = (ushort)(data[iOffset++] + (data[iOffset++] << 8));
                monthvalues.energy_unit = -1;
                monthvalues.energy_unit = (ushort)(data[iOffset++] + (data[iOffset++] << 8));
            }
            else if (state == 1)
            {
                int iOffset = 0;
                // Layout of the ten bytes: options 1 and 2 (one byte each), levels 1 and 2 (16-bit
                // little-endian), then list value and unit for impulse inputs 1 and 2.
                monthvalues.TAR_Option1 = data[iOffset++];
                monthvalues.TAR_Option2 = data[iOffset++];
                monthvalues.TAR_Level1 = (ushort)(data[iOffset++] + (data[iOffset++] << 8));
                monthvalues.TAR_Level2 = (ushort)(data[iOffset++] + (data[iOffset++] << 8));
                monthvalues.impuls_input_IWRT_List_Value1 = data[iOffset++];
                monthvalues.impuls_input_Unit_setting_1 = data[iOffset++];
                monthvalues.impuls_input_IWRT_List_Value2 = data[iOffset++];
                monthvalues.impuls_input_Unit_setting_2 = data[iOffset++];
            }
            return monthvalues;
        }

        /// <summary>
        /// Handle answer of telegram readout monthvalues
        /// </summary>
        /// <param name="data">Receiveddata to be interpreted</param>
        /// <param name="monthvalues">Monthvalues to be returned</param>
        /// <param name="u8Part">Part of the answer</param>
        /// <returns>Month values</returns>
        private MonthValues ReadMonthValuesTelegram_handleanswer(byte[] data, MonthValues monthvalues, byte u8Part)
        {
            // The telegram parts hold the same data as the EEPROM steps but cut into fixed slices.
            // Tariff records can therefore straddle two parts, and each case resumes exactly where
            // the previous part stopped.
            byte cnt = 0;
            byte day, month;
            ushort year;
            uint val;
            int i;

            switch (u8Part)
            {
                case 0:
                    // Part 0 holds the two dated reference-date records and dated records 0 to 7:
                    // 28 + 112 = 140 bytes.
                    for (i = 0; i < monthvalues.stichtagswerte.Count; i++)
                    {
                        day = (byte)(data[cnt] & 0x1F);
                        month = (byte)(data[cnt + 1] & 0x0F);
                        year = (ushort)((data[cnt] >> 5) + ((data[cnt + 1] & 0xF0) >> 1) + EEPROMWRITE);
                        if (month == 0)
                            month++;
                        if (day == 0)
                            day++;

                        try
                        {
                            monthvalues.stichtagswerte[i].Date = new DateTime(year, month, day);
                        }
                        catch
                        {
                        }

                        cnt += 2;
                        val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                        monthvalues.stichtagswerte[i].Volume = val;
                        val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                        monthvalues.stichtagswerte[i].Heatenergy = val;
                        val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                        monthvalues.stichtagswerte[i].Coldenergy = val;
                    }

                    // The count of 8 is fixed here rather than taken from a parameter; part 1
                    // continues at record 8.
                    for (i = 0; i < 8; i++)
                    {
                        day = (byte)(data[cnt] & 0x1F);
                        month = (byte)(data[cnt + 1] & 0x0F);
                        year = (ushort)((data[cnt] >> 5) + ((data[cnt + 1] & 0xF0) >> 1) + EEPROMWRITE);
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

                        cnt += 2;
                        val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                        monthvalues.values[i].Volume = val;
                        val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                        monthvalues.values[i].Heatenergy = val;
                        val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                        monthvalues.values[i].Coldenergy = val;
                    }

                    break;

                case 1:
                    // Part 1 holds dated records 8 to 17, 10×14 = 140 bytes.
                    for (i = 8; i < 18; i++)
                    {
                        day = (byte)(data[cnt] & 0x1F);
                        month = (byte)(data[cnt + 1] & 0x0F);
                        year = (ushort)((data[cnt] >> 5) + ((data[cnt + 1] & 0xF0) >> 1) + EEPROMWRITE);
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

                        cnt += 2;
                        val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                        monthvalues.values[i].Volume = val;
                        val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                        monthvalues.values[i].Heatenergy = val;
                        val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                        monthvalues.values[i].Coldenergy = val;
                    }
                    break;

                case 2:
                    // Part 2 holds tariff values for the reference-date records (32 bytes),
                    // records 0 to 5 (96 bytes) and the first three values of record 6 (12 bytes),
                    // 140 in total.
                    for (i = 0; i < monthvalues.stichtagswerte.Count; i++)
                    {
                        val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                        monthvalues.stichtagswerte[i].Tariff1 = val;
                        val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                        monthvalues.stichtagswerte[i].Tariff2 = val;
                        val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                        monthvalues.stichtagswerte[i].Impulscounter1 = val;
                        val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                        monthvalues.stichtagswerte[i].Impulscounter2 = val;
                    }

                    for (i = 0; i < 6; i++)
                    {
                        val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                        monthvalues.values[i].Tariff1 = val;
                        val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                        monthvalues.values[i].Tariff2 = val;
                        val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                        monthvalues.values[i].Impulscounter1 = val;
                        val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                        monthvalues.values[i].Impulscounter2 = val;
                    }

                    // day 7
                    val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                    // Record 6 is cut after Impulscounter1; its Impulscounter2 is the first value
                    // of part 3.
                    monthvalues.values[6].Tariff1 = val;
                    val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                    monthvalues.values[6].Tariff2 = val;
                    val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                    monthvalues.values[6].Impulscounter1 = val;

                    break;

                case 3:

                    // Part 3 starts with the remaining 4 bytes of record 6, then records 7 to 14
                    // (128 bytes), then 8 bytes of record 15, 140 in total.
                    val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                    monthvalues.values[6].Impulscounter2 = val;
                    for (i = 7; i < 15; i++)
                    {
                        val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                        monthvalues.values[i].Tariff1 = val;
                        val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                        monthvalues.values[i].Tariff2 = val;
                        val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                        monthvalues.values[i].Impulscounter1 = val;
                        val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                        monthvalues.values[i].Impulscounter2 = val;
                    }

                    // day 15
                    val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                    // Record 15 stops after Tariff2; its two impulse counters open part 4.
                    monthvalues.values[15].Tariff1 = val;
                    val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                    monthvalues.values[15].Tariff2 = val;

                    break;

                case 4:
					
                    // Part 4 holds the 8 remaining bytes of record 15 plus records 16 and 17 (32
                    // bytes). The tariff data totals 2×16 + 18×16 = 320 bytes, which is 140 + 140
                    // + 40.
                    val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                    monthvalues.values[15].Impulscounter1 = val;
                    val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                    monthvalues.values[15].Impulscounter2 = val;
                    for (i = 16; i < 18; i++)
                    {
                        val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                        monthvalues.values[i].Tariff1 = val;
                        val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                        monthvalues.values[i].Tariff2 = val;
                        val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                        monthvalues.values[i].Impulscounter1 = val;
                        val = (uint)(data[cnt++] + (data[cnt++] << 8) + (data[cnt++] << 16) + (data[cnt++] << 24));
                        monthvalues.values[i].Impulscounter2 = val;
                    }

                    break;
            }
            // An unknown part index leaves the values as they were and returns the same object.
            return monthvalues;
        }

        /// <summary>
        /// Calculates all ADJ for old adc( display 1021 and 1135)
        /// </summary>
        /// <param name="cbMeasurementCount">?</param>
        /// <param name="tb_Abgleich_VL_Ohm">tb_Abgleich_VL_Ohm</param>
        /// <param name="tb_Abgleich_RL_Ohm">tb_Abgleich_RL_Ohm</param>
        /// <param name="tb_Abgleich_Off_Man">tb_Abgleich_Off_Man</param>
        /// <param name="mlRef">?</param>
        /// <param name="mlVL">?</param>
        /// <param name="mlRL">?</param>
        /// <returns></returns>
        private calibration_Values_old_ADC Calc_Adj_Values_old_ADC(float cbMeasurementCount, string tb_Abgleich_VL_Ohm, string tb_Abgleich_RL_Ohm,
                                                             string tb_Abgleich_Off_Man, ulong mlRef, ulong mlVL, ulong mlRL)
        {
            ushort u16tmp;
            int tmp;

			float fMeasurementCount, fAbgleich_VL_Ohm, fAbgleich_RL_Ohm, fMultiplikator, fOffset;

            TalleRa.Ralbevel_Devices.DeviceDefinitions.DD_Meter_V01.calibration_Values_old_ADC calValues = default(calibration_Values_old_ADC);

            // Adds 1 to the count, so a value of 0 still divides the summed readings by 1.
            fMeasurementCount = cbMeasurementCount + 1;

            // Convert.ToSingle parses with the current culture and throws FormatException on text
            // that is not a number.
            fAbgleich_VL_Ohm = System.Convert.ToSingle(tb_Abgleich_VL_Ohm);
            fAbgleich_RL_Ohm = System.Convert.ToSingle(tb_Abgleich_RL_Ohm);

            // Averages the summed reference reading over the measurement count and rounds it to a
            // 16-bit value.
            u16tmp = (ushort)Math.Round((mlRef / (float)fMeasurementCount));
            // Slope in ohms per averaged count, from the two resistance points. mlVL - mlRL is
            // unsigned subtraction, so mlVL must not be below mlRL.
            fMultiplikator = (fAbgleich_VL_Ohm - fAbgleich_RL_Ohm) / ((mlVL - mlRL) / fMeasurementCount);

            // The offset places the line through the RL point: RL ohms minus slope times the
            // averaged RL reading.
            fOffset = fAbgleich_RL_Ohm - fMultiplikator * (mlRL / fMeasurementCount);
            calValues.tb_Abgleich_Ref = u16tmp.ToString();
            // Exponent from log2 of the value over 2^15, plus 1, truncated toward zero and lowered
            // by one more when negative. For a slope of 3: log2(3/32768) + 1 ≈ -12.4, which
            // truncates to -12 and then becomes -13.
            tmp = (int)(Math.Log(fMultiplikator / (Math.Pow(2, 15)), 2) + 1);
            if (tmp < 0)
                tmp = tmp - 1;
            calValues.tb_Abgleich_Ver_Exp = tmp.ToString();

            // Mantissa is the value scaled by 2^-exponent. For a slope of 3 and exponent -13, that
            // gives round(3 × 8192) = 24576.
            tmp = (int)Math.Round(fMultiplikator / (Math.Pow(2, tmp)));
            calValues.tb_Abgleich_Ver_Man = tmp.ToString();
            // Reference average times slope mantissa, stored as text.
            calValues.tb_Abgleich_Ref_x_Ver_Man = System.Convert.ToString(u16tmp * tmp);

            
            // The offset gets the same exponent and mantissa split as the slope.
            tmp = (int)(Math.Log(fOffset / (Math.Pow(2, 15)), 2) + 1);
            if (tmp < 0)
                tmp = tmp - 1;

            calValues.tb_Abgleich_Off_Exp = tmp.ToString();
            tmp = (int)Math.Round(fOffset / (Math.Pow(2, tmp)), 0);
            calValues.tb_Abgleich_Off_Man = tmp.ToString();
            calValues.tb_Abgleich_Offset_Man = calValues.tb_Abgleich_Off_Man;
            // Convert.ToSByte requires both exponent texts to lie between -128 and 127; their
            // difference is stored as text.
            calValues.tb_Abgleich_Off_minus_Ver_Exp = System.Convert.ToString(System.Convert.ToSByte(calValues.tb_Abgleich_Off_Exp)
                                               - System.Convert.ToSByte(calValues.tb_Abgleich_Ver_Exp));
            return calValues;
        }

        /// <summary>
        /// Timed comunication is needed for write
        /// </summary>
        /// <param name="sender">object sender</param>
        /// <param name="e">tEventsArgs e</param>
        public override void tiRetry_Tick(object sender, EventArgs e)
        {
            // The timer is stopped first and re-armed only when a request is resent.
            this.tiRetry.Enabled = false;
            // Post-increment: with Retries = 3, ticks at counts 0, 1 and 2 resend and the fourth
            // tick reports no answer. Any received answer resets the count.
            if (this.RetryCounter++ < this.Retries)
            {
                switch (communicationState)
                {
                    case READMONTHVALUES:
                        switch (this.internal_commuciationState)
                        {
                            // A retry of the first step calls ReadMonthValues, which rebuilds
                            // monthvalues and resets currentStep instead of resending a single
                            // block.
                            case READMONTHVALUES_1:
                                // Retry progress reports the step index 0 to 6 out of 7 for the
                                // part being resent.
                                On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)0, (byte)7 });
                                tiRetry.Enabled = true;
                                this.ReadMonthValues(adress);
                                break;
                            case READMONTHVALUES_2:
                                On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)1, (byte)7 });
                                tiRetry.Enabled = true;
                                this.ReadMonthValues2(adress);
                                break;
                            case READMONTHVALUES_3:
                                On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)2, (byte)7 });
                                tiRetry.Enabled = true;
                                this.ReadMonthValues3(adress);
                                break;
                            case READMONTHVALUES_4:
                                On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)3, (byte)7 });
                                tiRetry.Enabled = true;
                                this.ReadMonthValues4(adress);
                                break;
                            case READMONTHVALUES_5:
                                On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)4, (byte)7 });
                                tiRetry.Enabled = true;
                                this.ReadMonthValues5(adress);
                                break;
                            case READMONTHVALUES_6:
                                On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)5, (byte)7 });
                                tiRetry.Enabled = true;
                                this.ReadMonthValues6(adress);
                                break;
                            case READMONTHVALUES_7:
                                On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)6, (byte)7 });
                                tiRetry.Enabled = true;
                                this.ReadMonthValues7(adress);
                                break;
                        }
                        break;
                    case READMONTHVALUESTELEGRAM:
                        // Telegram part 1 has no case, so a timeout on it resends nothing. Parts 2
                        // to 5 are resent with tiRetry re-armed.
                        switch (this.internal_commuciationState)
                        {
                            case READMONTHVALUESTELEGRAM_2:
                                tiRetry.Enabled = true;
                                this.ReadMonthValuesTelegram2(adress);
                                break;
                            case READMONTHVALUESTELEGRAM_3:
                                tiRetry.Enabled = true;
                                this.ReadMonthValuesTelegram3(adress);
                                break;
                            case READMONTHVALUESTELEGRAM_4:
                                tiRetry.Enabled = true;
                                this.ReadMonthValuesTelegram4(adress);
                                break;
                            case READMONTHVALUESTELEGRAM_5:
                                tiRetry.Enabled = true;
                                this.ReadMonthValuesTelegram5(adress);
                                break;
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // Once the retries are used up, the pending code is reported with D_NOANSWER, and
                // communicationState is left as it is.
                On_eDeviceDataReceived(sender, this.communicationState, DD_General.D_NOANSWER);
            }
        }
    }
}
