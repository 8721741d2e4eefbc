/*
 * Drives multi-step reads from a meter through an M-Bus communicator and decodes the returned
 * bytes into month values, a serial number and an error log. Each read method stores a command
 * code in communicationState, and for chained reads also a sub-step in internal_commuciationState,
 * then sends one request. RalbevelDevice_ReceivedData dispatches each answer on those codes,
 * parses it into the shared monthvalues object and reports progress. It then sends the next
 * request, until the last step reports the whole structure and resets the state to 0. tiRetry_Tick
 * re-sends the pending step with the stored address until the retry limit is reached, then reports
 * no answer. The EEPROM path (seven reads) and the telegram path (five parts) fill the same 2
 * reference-date entries and 18 month entries, so overlapping reads would overwrite each other's
 * progress.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.Timers;


namespace TalleRa.Ralbevel_Devices
{
    using TalleRa.ES_Device_Communication;
    using TalleRa.Functions;
    using TalleRa.Ralbevel_Devices.DeviceDefinitions;
    using static TalleRa.Ralbevel_Devices.DeviceDefinitions.DD_Meter_V01;
    using static TalleRa.Ralbevel_Devices.DeviceDefinitions.DD_SS2U;

    /// <summary>
    /// Summary description for SensoStar2U.
    /// </summary>
    public class SensoStar2U : Generation3
    {
        #region Defines
        /// <summary>
        /// Command codes from 3801 upward. The active one is kept in communicationState so that
        /// RalbevelDevice_ReceivedData and tiRetry_Tick know which request an answer or a timeout
        /// belongs to.
        /// </summary>
        public const int READERRORLOG = 3801;
        public const int READCALIBRATION1 = 3802;
        public const int READCALIBRATION2 = 3803;
        public const int READDEVPAR = 3804;
        public const int READDEVICELOOPS = 3805;

        /// <summary>
        /// Chained reads derive sub-step codes as code * 10 + n. For example, READMONTHVALUES_1 =
        /// 3806 * 10 + 1 = 38061, which cannot collide with the four-digit command codes. The
        /// sub-step goes into internal_commuciationState while communicationState keeps the parent
        /// code.
        /// </summary>
        public const int READMONTHVALUES = 3806;
        private const int READMONTHVALUES_1 = READMONTHVALUES * 10 + 1;
        private const int READMONTHVALUES_2 = READMONTHVALUES * 10 + 2;
        private const int READMONTHVALUES_3 = READMONTHVALUES * 10 + 3;
        private const int READMONTHVALUES_4 = READMONTHVALUES * 10 + 4;
        private const int READMONTHVALUES_5 = READMONTHVALUES * 10 + 5;
        private const int READMONTHVALUES_6 = READMONTHVALUES * 10 + 6;
        private const int READMONTHVALUES_7 = READMONTHVALUES * 10 + 7;

        public const int READBOOT = 3807;
        public const int READBOOTOTHER = 3808;
        public const int READFERNUMRW = 3809;
        public const int READVERSIONNOINTERN = 3810;
        public const int DEVICECLOSED = 3811;
        public const int WRITEBOOT = 3812;
        public const int WRITEDEVICEDATA1 = 3813;
        public const int WRITEDEVICEDATA2 = 3814;
        public const int WRITEDEVICEPARAMETERDATA = 3815;
        public const int WRITEDEVICELOOPS = 3816;
        public const int WRITEOTHERDATA = 3817;
        public const int READCONVALUE = 3818;
        public const int WRITECONVALUES = 3819;
        public const int WRITESETUPDATA = 3820;
        public const int MAKEADCADJUST = 3822;
        public const int MAKEADCADJUST_UPDATE = 3823;
        public const int READTEMPVALUES = 3825;
        public const int READSERIALNO = 3826;
        public const int UPDATECALCADC = 3828;
        private const int MAKEADCADJUST1 = 3829;
        private const int MAKEADCADJUST2 = 3830;
        public const int MAKEADCADJUSTSTEP = 3831;
        public const int READVERSIONNO = 3832;

        public const int WRITEACAMUSVALUES = 3836;

        public const int READACAM_US_VALUES = 3837;
        /// <summary>
        /// Same code * 10 + n scheme: 3837 * 10 + 1 = 38371.
        /// </summary>
        public const int READACAM_US_NEW_VALUES = READACAM_US_VALUES * 10 + 1;

        public const int READACAM_TEMPERATUR_VALUES = 3838;

        public const int READACAM_TDC_UPDOWN_VALUES = 3839;

        public const int READACAM_CALIBRATION_VALUES = 3840;

        public const int READACAM_PW1ST_VALUES = 3841;

        /// <summary>
        /// Refers to ACAM_START_FIRST_WAVE, declared further down; C# constants may refer forward,
        /// giving 3847 * 10 + 1 = 38471.
        /// </summary>
        public const int ACAM_READ_6_REGISTER = ACAM_START_FIRST_WAVE * 10 + 1;

        public const int WRITEACAM_CALIBRATION_VALUES = 3842;

        public const int READACAM_CONFIG4_REGISTER = 3843;

        public const int READACAM_SCHALLMESSMODUS = 3844;
        public const int SETACAMSCHALLMESSMODUS = 3845;

        public const int READACAM_SCHALLSPEED_REGISTER = 3846;

        public const int ACAM_START_FIRST_WAVE = 3847;

        public const int WRITE_US_ABGLEICH_MESSROHR = 3848;

        public const int READTARIFFSETTINGS = 3849;

        public const int WRITEACAMUSVALUES_NEW = 3850;


        /// <summary>
        /// Telegram path for month values; its five sub-steps run from 38331 to 38335.
        /// </summary>
        public const int READMONTHVALUESTELEGRAM = 3833;
        private const int READMONTHVALUESTELEGRAM_1 = READMONTHVALUESTELEGRAM * 10 + 1;
        private const int READMONTHVALUESTELEGRAM_2 = READMONTHVALUESTELEGRAM * 10 + 2;
        private const int READMONTHVALUESTELEGRAM_3 = READMONTHVALUESTELEGRAM * 10 + 3;
        private const int READMONTHVALUESTELEGRAM_4 = READMONTHVALUESTELEGRAM * 10 + 4;
        private const int READMONTHVALUESTELEGRAM_5 = READMONTHVALUESTELEGRAM * 10 + 5;
       
        public const int READRADIOVERSIONNO = 3834;

        /// <summary>
        /// The answer to this code is handled as a plain acknowledgement in
        /// RalbevelDevice_ReceivedData, and communicationState is not cleared there.
        /// </summary>
        public const int SETSTOCHASTIC = 3835;
        #endregion
        public const int NUMBEROFSETUPSTEPS = 20;
        #region Vars
        /// <summary>
        /// Sub-step of a chained read, for example READMONTHVALUES_3. It only has meaning while
        /// communicationState holds the matching parent code, and both the answer handler and the
        /// retry tick switch on it.
        /// </summary>
        int internal_commuciationState = 0;

        /// <summary>
        /// Meter address saved by the month-value readers, so the chained follow-up requests and
        /// the retries can reuse it without the caller passing it again.
        /// </summary>
        byte adress;

        /// <summary>
        /// Result object filled piece by piece across the answers of one month-value read. Each
        /// starting read method replaces it with a fresh instance, so it is only complete when the
        /// last step reports it.
        /// </summary>
        private MonthValues monthvalues;

        // Timer vars
        private System.Timers.Timer tiNextStep1Second;
        private System.Timers.Timer tiNextStepWriteSetup;

        /// <summary>
        /// Progress counters for the EEPROM month-value read. currentStep starts at 1 and rises
        /// once per answer, endStep is fixed at 8, and each pair is sent as a two-byte STEP
        /// notification.
        /// </summary>
        private int currentStep;
        private int endStep;
        private Help_Functions hlpFunctions;

        /// <summary>
        /// event delegate
        /// </summary>
        public delegate void ExceptionHappend(object sender, string exception, int command);
        /// <summary>
        /// Raised only from the answer handler when parsing hits an IndexOutOfRangeException,
        /// carrying the exception message and the command code that was active.
        /// </summary>
        public event ExceptionHappend eRaiseException;
        #endregion

        #region Construct
        /// <summary>
        /// Initializes a new instance of the <see cref="SensoStar2U"/> class.
        /// </summary>
        /// <param name="mbus_Communicator">The mbus_ communicator.</param>
        public SensoStar2U(MBusCommunicator mbus_Communicator)
            : base(mbus_Communicator)
        {
            // The two timers are only given intervals here, 1000 ms and 50 ms. A
            // System.Timers.Timer starts disabled, so neither fires until something enables it.
            this.hlpFunctions = new Help_Functions();
            this.tiNextStep1Second = new System.Timers.Timer();
            this.tiNextStep1Second.Interval = 1000;
            this.tiNextStepWriteSetup = new System.Timers.Timer();
            this.tiNextStepWriteSetup.Interval = 50;

        }
        #endregion

        #region Receive

        /// <summary>
        /// Handles the data received from the device.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        /// <param name="data">The data.</param>
        /// <param name="length">The length.</param>
        public override void RalbevelDevice_ReceivedData(object sender, string e, byte[] data, byte length)
        {
            // Runs for every answer from the communicator. It hands the answer to the base class,
            // then parses it according to the pending command and, for chained reads, sends the
            // next request.
            try
            {
                // Any answer ends the retry cycle for the pending request: the retry count is
                // cleared and the retry timer stopped before parsing, so tiRetry_Tick does not
                // re-send a request that has been answered.
                this.RetryCounter = 0;
                tiRetry.Enabled = false;
                // The base class sees every answer first; the cases below only add handling for
                // codes this device defines.
                base.RalbevelDevice_ReceivedData(sender, e, data, length);

                // Answers whose text contains "SOMETHING" get only the base handling and skip the
                // dispatch below.
                if (!e.Contains("SOMETHING"))
                {
                    // Dispatch on the command that was sent. Codes without a case here get no
                    // handling in this class.
                    switch (this.communicationState)
                    {
                        #region READERRORLOG
                        // Single-request read: the parsed answer is reported under the same code,
                        // then communicationState is reset to 0 so that a later retry tick finds
                        // nothing to re-send.
                        case READERRORLOG:
                            this.On_eDeviceDataReceived(sender, this.communicationState, this.ReadErrorLog_handleanswer(data));
                            this.communicationState = 0;
                            break;
                        #endregion


                        // Answer to ReadReadtarifSettings, handled like READERRORLOG: report under
                        // the same code, then clear the state.
                        case READTARIFFSETTINGS:
                            this.On_eDeviceDataReceived(sender, this.communicationState, this.ReadTariffssettings_handleanswer(data));
                            this.communicationState = 0;
                            break;

                        #region READMONTHVALUES
                        // currentStep is advanced before the sub-step switch, so the first answer
                        // reports step 2 of 8 and the seventh reports 8 of 8.
                        case READMONTHVALUES:
                            this.currentStep++;
                            switch (internal_commuciationState)
                            {
                                // First block: the 2 reference-date entries plus month entries 0
                                // to 7, in the volume/heat/cold layout. Each answer triggers the
                                // next EEPROM read, so the seven requests run strictly one after
                                // another.
                                case READMONTHVALUES_1:
                                    this.monthvalues = this.ReadMonthValues_handleanswer(data, this.monthvalues, true,false,0,8);
                                    this.On_eDeviceDataReceived(sender, STEP,
                                        new byte[2] { (byte)(currentStep), (byte)(endStep) });
                                    ReadMonthValues2(this.adress);
                                    break;
                                // Month entries 8 to 17 only. Passing false for the reference flag
                                // keeps the reference-date entries from the first block from being
                                // overwritten.
                                case READMONTHVALUES_2:
                                    this.monthvalues = ReadMonthValues_handleanswer(data, monthvalues, false,false,8,18);
                                    this.On_eDeviceDataReceived(sender, STEP,
                                        new byte[2] { (byte)(currentStep), (byte)(endStep) });
                                    ReadMonthValues3(this.adress);
                                    break;
                                // Switch to the tariff/pulse layout: the reference entries again,
                                // then month entries 0 to 6. Dates read earlier stay as they are.
                                case READMONTHVALUES_3:
                                    monthvalues = ReadMonthValues_handleanswer(data, monthvalues, true,true,0,7);
                                    On_eDeviceDataReceived(sender, STEP,
                                       new byte[2] { (byte)(currentStep), (byte)(endStep) });
                                    ReadMonthValues4(this.adress);
                                    break;
                                // Month entries 7 to 15 of the tariff and pulse counters.
                                case READMONTHVALUES_4:
                                    monthvalues = ReadMonthValues_handleanswer(data, monthvalues, false,true,7,16);
                                    On_eDeviceDataReceived(sender, STEP,
                                        new byte[2] { (byte)(currentStep), (byte)(endStep) });
                                    ReadMonthValues5(this.adress);
                                    break;
                                // Entries 16 and 17 complete all 18 month entries of the
                                // tariff/pulse data.
                                case READMONTHVALUES_5:
                                    monthvalues = ReadMonthValues_handleanswer(data, monthvalues, false,true,16,18);
                                    On_eDeviceDataReceived(sender, STEP,
                                        new byte[2] { (byte)(currentStep), (byte)(endStep) });
                                    ReadMonthValues6(this.adress);
                                    break;
                                // Stores the volume and energy unit words in the same result
                                // object before the last request is sent.
                                case READMONTHVALUES_6:
                                    monthvalues = ReadMonthValues_PutInCurrentUnits_handleanswer(data, monthvalues, 0);
                                    On_eDeviceDataReceived(sender, STEP,
                                            new byte[2] { (byte)(currentStep), (byte)(endStep) });
                                    ReadMonthValues7(this.adress);
                                    break;
                                // Last step: after the tariff options are stored, the whole
                                // monthvalues object is reported under READMONTHVALUES and the
                                // state is cleared, so no further request follows.
                                case READMONTHVALUES_7:
                                    monthvalues = ReadMonthValues_PutInCurrentUnits_handleanswer(data, monthvalues, 1);
                                    On_eDeviceDataReceived(sender, STEP,
                                        new byte[2] { (byte)(currentStep), (byte)(endStep) });
                                    On_eDeviceDataReceived(sender, communicationState, monthvalues);
                                    this.communicationState = 0;
                                    break;
                            }
                            break;
                        #endregion


                        #region WRITE_STOCHASTIC

                        case SETSTOCHASTIC:
                            // E5 is the M-Bus single-character acknowledgement and is reported as
                            // D_CONFIRMED. communicationState stays set for this code.
                            if (e.Equals("E5"))
                            {
                                On_eDeviceDataReceived(this, communicationState, DD_General.D_CONFIRMED);
                            }
                            else if (e.Equals("SOMETHING"))
                            {
                                On_eDeviceDataReceived(this, communicationState, DD_General.D_SOMETHING);
                            }
                            break;
                        #endregion

                        // Same acknowledgement handling as SETSTOCHASTIC; the state is not
                        // cleared.
                        case SETACAMSCHALLMESSMODUS:
                            if (e.Equals("E5"))
                            {
                                On_eDeviceDataReceived(this, communicationState, DD_General.D_CONFIRMED);
                            }
                            else if (e.Equals("SOMETHING"))
                            {
                                On_eDeviceDataReceived(this, communicationState, DD_General.D_SOMETHING);
                            }
                            break;

                        // Same acknowledgement handling as SETSTOCHASTIC; the state is not
                        // cleared.
                        case ACAM_START_FIRST_WAVE:
                            if (e.Equals("E5"))
                            {
                                On_eDeviceDataReceived(this, communicationState, DD_General.D_CONFIRMED);
                            }
                            else if (e.Equals("SOMETHING"))
                            {
                                On_eDeviceDataReceived(this, communicationState, DD_General.D_SOMETHING);
                            }
                            break;

                        // Unlike the three acknowledgement cases above, this one clears
                        // communicationState once the acknowledgement has been reported.
                        case WRITE_US_ABGLEICH_MESSROHR:
                            if (e.Equals("E5"))
                            {
                                On_eDeviceDataReceived(this, communicationState, DD_General.D_CONFIRMED);
                                this.communicationState = 0;
                            }
                            else if (e.Equals("SOMETHING"))
                            {
                                On_eDeviceDataReceived(this, communicationState, DD_General.D_SOMETHING);
                                this.communicationState = 0;
                            }
                            break;

                        #region READMONTHVALUESTELEGRAM
                        // Telegram path. Each part is parsed into monthvalues at fixed positions
                        // set by its part number, progress is reported as n of 5, and the retry
                        // timer is armed before the next part is requested.
                        case READMONTHVALUESTELEGRAM:
                             switch (internal_commuciationState)
                             {
                                 case READMONTHVALUESTELEGRAM_1:
                                     this.monthvalues = ReadMonthValuesTelegram_handleanswer(data, this.monthvalues, 0);
                                     this.On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)(1), (byte)(5) });
                                     // Arming tiRetry before the next request lets tiRetry_Tick
                                     // re-send that part if no answer comes; the start of this
                                     // handler disables it again when the next answer arrives.
                                     this.tiRetry.Enabled = true;
                                     this.ReadMonthValuesTelegram2(this.adress);
                                     break;

                                 case READMONTHVALUESTELEGRAM_2:
                                     this.monthvalues = ReadMonthValuesTelegram_handleanswer(data, this.monthvalues, 1);
                                     this.On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)(2), (byte)(5) });
                                     this.tiRetry.Enabled = true;
                                     this.ReadMonthValuesTelegram3(this.adress);
                                     break;

                                 case READMONTHVALUESTELEGRAM_3:
                                     this.monthvalues = ReadMonthValuesTelegram_handleanswer(data, this.monthvalues, 2);
                                     this.On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)(3), (byte)(5) });
                                     this.tiRetry.Enabled = true;
                                     this.ReadMonthValuesTelegram4(this.adress);
                                     break;

                                 case READMONTHVALUESTELEGRAM_4:
                                     this.monthvalues = ReadMonthValuesTelegram_handleanswer(data, this.monthvalues, 3);
                                     this.On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)(4), (byte)(5) });
                                     this.tiRetry.Enabled = true;
                                     this.ReadMonthValuesTelegram5(this.adress);
                                     break;

                                 // The final part sends no new request and does not arm tiRetry,
                                 // so the chain ends here.
                                 case READMONTHVALUESTELEGRAM_5:
                                     this.monthvalues = ReadMonthValuesTelegram_handleanswer(data, this.monthvalues, 4);
                                     this.On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)(5), (byte)(5) });

                                     //send back the result structure
                                     this.On_eDeviceDataReceived(sender, communicationState, monthvalues);
                                     // Clearing the state after the report means a later retry
                                     // tick finds no matching case in its switch.
                                     this.communicationState = 0;
                                     break;
                             }
                        break;
                        #endregion


                        // Accepted without parsing, reporting or a state reset.
                        case READRADIOVERSIONNO:
                            break;
                        case READSERIALNO:
                            // The four bytes returned are combined into the serial number text by
                            // ReadSerialNo_handleanswer.
                            this.On_eDeviceDataReceived(sender, this.communicationState, this.ReadSerialNo_handleanswer(data));
                            this.communicationState = 0;
                            break;
                    }
                }

            }
            catch (IndexOutOfRangeException exc)
            {
                // An answer shorter than the parser expects makes it index past the data array.
                // With a subscriber, the connection is closed and the error is passed on with the
                // active command code. Without one, the exception is dropped and the state stays
                // as it was. Other exception types are not caught here.
                if (eRaiseException != null)
                {
                    Mbus_Communicator.CloseCommunication();
                    eRaiseException(this, exc.Message, this.communicationState);
                }
            }

        }
        #endregion
        #region Read
        #region ReadErrorLog
        /// <summary>
        /// Reads the error log.
        /// </summary>
        /// <param name="PbAdress">The adress.</param>
        public override void ReadErrorLog(byte PbAdress)
        {
            // Arms tiNoDevice before sending and clears communicationState_Write, so that only the
            // read code is active. The answer arrives in RalbevelDevice_ReceivedData under
            // READERRORLOG; 801 and 50 are passed to EEPROMRead as they stand.
            this.tiNoDevice.Enabled = true;
            this.communicationState = SensoStar2U.READERRORLOG;
            this.communicationState_Write = 0;
            this.Mbus_Communicator.EEPROMRead(PbAdress, 801, 50);
        }


        /// <summary>
        /// Same pattern as ReadErrorLog, with READTARIFFSETTINGS. It requests the same 148/6 range
        /// as ReadMonthValues7, whose parser reads that range as two option bytes followed by two
        /// 16-bit levels.
        /// </summary>
        public virtual void ReadReadtarifSettings(byte PbAdress)
        {
            this.tiNoDevice.Enabled = true;
            this.communicationState = SensoStar2U.READTARIFFSETTINGS;
            this.communicationState_Write = 0;
            this.Mbus_Communicator.EEPROMRead(PbAdress, 148, 6);
        }
        #endregion

        #region ReadSerialNo
        /// <summary>
        /// Reads the serial no.
        /// </summary>
        /// <param name="Adress">The adress.</param>
        public override void ReadSerialNo(byte Adress)
        {
            // Single four-byte request. The answer is handled under READSERIALNO and the state is
            // cleared afterwards.
            this.tiNoDevice.Enabled = true;
            this.communicationState = SensoStar2U.READSERIALNO;
            this.communicationState_Write = 0;
            this.Mbus_Communicator.EEPROMRead(Adress, 124, 4);
        }
        #endregion

        #region ReadMonthValues
        /// <summary>
        /// Starts the seven-step EEPROM month-value read. It resets the shared result, creates 2
        /// reference-date entries and 18 month entries numbered from 1, sets the first sub-step and
        /// sends the first request; later steps are sent from the answer handler. A retry of step 1
        /// calls this method again, which discards any partial result and restarts the counters.
        /// </summary>
        public override void ReadMonthValues(byte Adress)
        {

            this.adress = Adress;
            this.monthvalues = new MonthValues();
            // -1 marks the unit settings as not read yet; step 6 fills in the volume and energy
            // units.
            this.monthvalues.impuls_input_Unit_setting_1 = -1;
            this.monthvalues.impuls_input_Unit_setting_2 = -1;
            this.monthvalues.volume_unit = -1;
            this.monthvalues.energy_unit = -1;
            // currentStep begins at 1, so the seven answers bring it to endStep 8.
            this.currentStep = 1;
            this.endStep = 8;
            this.monthvalues.stichtagswerte = new List<MonthValueLine>();
            // The two reference-date entries get Line numbers 1 and 2; the month entries below get
            // 1 to 18.
            for (int i = 0; i < 2; i++)
            {
                monthvalues.stichtagswerte.Add(new MonthValueLine());
                monthvalues.stichtagswerte[i].Line = i + 1;
            }
            this.monthvalues.values = new List<MonthValueLine>();
            for (int i = 0; i < 18; i++)
            {
                monthvalues.values.Add(new MonthValueLine());
                monthvalues.values[i].Line = i + 1;
            }
            this.communicationState = SensoStar2U.READMONTHVALUES;
            this.communicationState_Write = 0;
            internal_commuciationState = SensoStar2U.READMONTHVALUES_1;
            this.tiNoDevice.Enabled = true;
            // 140 bytes = 2 reference entries x 14 + 8 month entries x 14. Each entry is a 2-byte
            // packed date followed by three 4-byte counters.
            this.Mbus_Communicator.EEPROMRead(Adress, 400, 140); // 45 -> 8 * rh_data

        }

        /// <summary>
        /// Each follow-up helper only sets the sub-step, arms tiNoDevice and sends one request. The
        /// answer handler chains to the next helper.
        /// </summary>
        private void ReadMonthValues2(byte Adress)
        {
            this.adress = Adress;
            this.communicationState = SensoStar2U.READMONTHVALUES;
            this.communicationState_Write = 0;
            internal_commuciationState = SensoStar2U.READMONTHVALUES_2;
            this.tiNoDevice.Enabled = true;
            // The parser consumes 10 entries x 14 bytes = 140 bytes from this answer.
            this.Mbus_Communicator.EEPROMRead(Adress, 540, 141); // 45 -> 10 * rh_data
        }

        private void ReadMonthValues3(byte Adress)
        {
            this.communicationState = SensoStar2U.READMONTHVALUES;
            this.communicationState_Write = 0;
            internal_commuciationState = SensoStar2U.READMONTHVALUES_3;
            this.tiNoDevice.Enabled = true;
            // Passes NOTHING as the second EEPROMRead argument and does not update the stored
            // address. The 144 bytes match 2 reference entries x 16 + 7 month entries x 16 in the
            // tariff/pulse layout, which has four 4-byte counters per entry.
            this.Mbus_Communicator.EEPROMRead(Adress, NOTHING, 144);
        }

        private void ReadMonthValues4(byte Adress)
        {
            this.adress = Adress;
            this.communicationState = SensoStar2U.READMONTHVALUES;
            this.communicationState_Write = 0;
            internal_commuciationState = SensoStar2U.READMONTHVALUES_4;
            this.tiNoDevice.Enabled = true;
            // 144 bytes = 9 month entries (7 to 15) x 16.
            this.Mbus_Communicator.EEPROMRead(Adress, 1144, 144);
        }

        private void ReadMonthValues5(byte Adress)
        {
            this.adress = Adress;
            this.communicationState = SensoStar2U.READMONTHVALUES;
            this.communicationState_Write = 0;
            internal_commuciationState = SensoStar2U.READMONTHVALUES_5;
            this.tiNoDevice.Enabled = true;
            // 32 bytes = 2 month entries (16 and 17) x 16.
            this.Mbus_Communicator.EEPROMRead(Adress, 1288, 32); // next Month
        }

        private void ReadMonthValues6(byte Adress)
        {
            this.adress = Adress;

            this.communicationState = SensoStar2U.READMONTHVALUES;
            this.communicationState_Write = 0;
            internal_commuciationState = SensoStar2U.READMONTHVALUES_6;
            this.tiNoDevice.Enabled = true;
            // 4 bytes, parsed as two little-endian 16-bit unit words.
            this.Mbus_Communicator.EEPROMRead(Adress, 106, 4);
        }

        private void ReadMonthValues7(byte Adress)
        {
            this.adress = Adress;

            this.communicationState = SensoStar2U.READMONTHVALUES;
            this.communicationState_Write = 0;
            internal_commuciationState = SensoStar2U.READMONTHVALUES_7;
            this.tiNoDevice.Enabled = true;
            // 6 bytes: two option bytes, then two 16-bit levels.
            this.Mbus_Communicator.EEPROMRead(Adress, 148, 6);
        }


        /// <summary>
        /// Starts the five-part telegram read of the same data. It resets monthvalues with the same
        /// 2 + 18 entries, but without the -1 unit markers that ReadMonthValues sets, then asks the
        /// communicator for part 0. Parts 1 to 4 are requested from the answer handler.
        /// </summary>
        public override void ReadMonthValuesTelegram(byte Adress)
        {
            this.adress = Adress;
            this.monthvalues = new MonthValues();
            this.monthvalues.stichtagswerte = new List<MonthValueLine>();
            for (int i = 0; i < 2; i++)
            {
                monthvalues.stichtagswerte.Add(new MonthValueLine());
                monthvalues.stichtagswerte[i].Line = i + 1;
            }
            this.monthvalues.values = new List<MonthValueLine>();
            for (int i = 0; i < 18; i++)
            {
                monthvalues.values.Add(new MonthValueLine());
                monthvalues.values[i].Line = i + 1;
            }
            
            // Only this first request arms tiNoDevice; the later parts rely on tiRetry, which the
            // answer handler arms before each of them.
            this.tiNoDevice.Enabled = true;
            this.communicationState = SensoStar2U.READMONTHVALUESTELEGRAM;
            this.communicationState_Write = 0;
            internal_commuciationState = SensoStar2U.READMONTHVALUESTELEGRAM_1;           
            // The second argument is the same index, 0 to 4, that the answer handler later passes
            // to ReadMonthValuesTelegram_handleanswer as u8Part.
            this.Mbus_Communicator.ReadMonthValuesTelegram(Adress,0);
        }
        /// <summary>
        /// Parts 1 to 4 differ only in their sub-step code and index, and are also called from
        /// tiRetry_Tick to re-send a part.
        /// </summary>
        private void ReadMonthValuesTelegram2(byte Adress)
        {
            this.adress = Adress;
            this.communicationState = SensoStar2U.READMONTHVALUESTELEGRAM;
            this.communicationState_Write = 0;
            internal_commuciationState = SensoStar2U.READMONTHVALUESTELEGRAM_2;
           
            this.Mbus_Communicator.ReadMonthValuesTelegram(Adress, 1);
        }
        private void ReadMonthValuesTelegram3(byte Adress)
        {
            this.adress = Adress;
            this.communicationState = SensoStar2U.READMONTHVALUESTELEGRAM;
            this.communicationState_Write = 0;
            internal_commuciationState = SensoStar2U.READMONTHVALUESTELEGRAM_3;
          
            this.Mbus_Communicator.ReadMonthValuesTelegram(Adress, 2);
        }
        private void ReadMonthValuesTelegram4(byte Adress)
        {
            this.adress = Adress;
            this.communicationState = SensoStar2U.READMONTHVALUESTELEGRAM;
            this.communicationState_Write = 0;
            internal_commuciationState = SensoStar2U.READMONTHVALUESTELEGRAM_4;

            this.Mbus_Communicator.ReadMonthValuesTelegram(Adress, 3);
        }
        private void ReadMonthValuesTelegram5(byte Adress)
        {
            this.adress = Adress;
            this.communicationState = SensoStar2U.READMONTHVALUESTELEGRAM;
            this.communicationState_Write = 0;
            internal_commuciationState = SensoStar2U.READMONTHVALUESTELEGRAM_5;
            this.Mbus_Communicator.ReadMonthValuesTelegram(Adress, 4);
        }

        #endregion

        #endregion

        #region Handle Answers

        /// <summary>
        /// Combines four bytes little-endian into the serial number. For example, 0x40, 0xE2, 0x01,
        /// 0x00 gives 0x0001E240 = 123456, which is returned as decimal text. Fewer than 4 bytes
        /// raise IndexOutOfRangeException, which the answer handler's catch takes.
        /// </summary>
        private string ReadSerialNo_handleanswer(byte[] data)
        {
            int h_u32Serial = (int)((uint)data[0]
                                    + (uint)((uint)data[1] << 8)
                                    + (uint)((uint)data[2] << 16)
                                    + (uint)((uint)data[3] << 24));
            string serialNumber = h_u32Serial.ToString();

            return (serialNumber);
        }

        /// <summary>
        /// Decodes one EEPROM block into monthvalues in place and returns the same object.
        /// blstichtagswerte makes it fill both reference-date entries first. bltarifimpulswerte
        /// picks the layout: false means 14-byte entries (packed date plus volume, heat and cold),
        /// true means 16-byte entries (tariff 1, tariff 2, pulse 1, pulse 2). Month entries start
        /// to end-1 follow after that.
        /// </summary>
        private MonthValues ReadMonthValues_handleanswer(byte[] data, MonthValues monthvalues, bool blstichtagswerte, bool bltarifimpulswerte, int start, int end)
        {
            // Byte cursor into data. Being a byte, it can address at most 256 bytes; the largest
            // block parsed here is 144 bytes.
            byte tmpbyte = 0;
            int i, j;
            byte day, month;
            ushort year;
            uint tmpuint;
            if (blstichtagswerte)
            {
                for (i = 0; i < monthvalues.stichtagswerte.Count; i++)
                {
                    if (!bltarifimpulswerte)
                    {
                        // Packed date: day is the low 5 bits of the first byte and month the low
                        // nibble of the second. The year offset joins the top 3 bits of the first
                        // byte with the top nibble of the second, shifted into bits 3 to 6, and is
                        // added to EEPROMWRITE. For example, 0x2F, 0x35 gives day 15, month 5 and
                        // offset 1 + 24 = 25.
                        day = (byte)(data[tmpbyte] & 0x1F);
                        month = (byte)(data[tmpbyte + 1] & 0x0F);
                        year = (ushort)((data[tmpbyte] >> 5) +
                            ((data[tmpbyte + 1] & 0xF0) >> 1) + EEPROMWRITE);
                        // A zero month or day is raised to 1 so that an empty entry still forms a
                        // valid DateTime.
                        if (month == 0)
                        {
                            month++;
                        }
                        if (day == 0)
                        {
                            day++;
                        }

                        // Out-of-range values such as month 13 or 31 February make DateTime throw.
                        // The exception is swallowed and Date keeps its previous value, while
                        // parsing goes on.
                        try
                        {
                            monthvalues.stichtagswerte[i].Date = new System.DateTime(year, month, day);
                        }
                        catch
                        {
                            ;
                        }
                        // The cursor skips the two date bytes. Each counter is little-endian,
                        // because C# evaluates the data[tmpbyte++] terms left to right; for
                        // example, 0x10, 0x27, 0x00, 0x00 gives 10000.
                        tmpbyte += 2;

                        //Volumenzaehler
                        tmpuint = (uint)((uint)data[tmpbyte++]
                            + (uint)(data[tmpbyte++] << 8)
                            + (uint)(data[tmpbyte++] << 16)
                            + (uint)(data[tmpbyte++] << 24));
                        monthvalues.stichtagswerte[i].Volume = (uint)tmpuint;

                        //Waermezaehler
                        tmpuint = (uint)((uint)data[tmpbyte++]
                            + (uint)(data[tmpbyte++] << 8)
                            + (uint)(data[tmpbyte++] << 16)
                            + (uint)(data[tmpbyte++] << 24));
                        monthvalues.stichtagswerte[i].Heatenergy = (uint)tmpuint;

                        //Kaeltezaehler
                        tmpuint = (uint)((uint)data[tmpbyte++]
                            + (uint)(data[tmpbyte++] << 8)
                            + (uint)(data[tmpbyte++] << 16)
                            + (uint)(data[tmpbyte++] << 24));
                        monthvalues.stichtagswerte[i].Coldenergy = (uint)tmpuint;
                    }
                    else
                    {
                        //Tarifzaehler 1
                        tmpuint = (uint)((uint)data[tmpbyte++]
                            + (uint)(data[tmpbyte++] << 8)
                            + (uint)(data[tmpbyte++] << 16)
                            + (uint)(data[tmpbyte++] << 24));
                        monthvalues.stichtagswerte[i].Tariff1 = (uint)tmpuint;

                        //Tarifzaehler 2
                        tmpuint = (uint)((uint)data[tmpbyte++]
                            + (uint)(data[tmpbyte++] << 8)
                            + (uint)(data[tmpbyte++] << 16)
                            + (uint)(data[tmpbyte++] << 24));
                        monthvalues.stichtagswerte[i].Tariff2 = (uint)tmpuint;

                        //Impulszaehler 1
                        tmpuint = (uint)((uint)data[tmpbyte++]
                            + (uint)(data[tmpbyte++] << 8)
                            + (uint)(data[tmpbyte++] << 16)
                            + (uint)(data[tmpbyte++] << 24));
                        monthvalues.stichtagswerte[i].Impulscounter1 = (uint)tmpuint;

                        //Impulszaehler 2
                        tmpuint = (uint)((uint)data[tmpbyte++]
                            + (uint)(data[tmpbyte++] << 8)
                            + (uint)(data[tmpbyte++] << 16)
                            + (uint)(data[tmpbyte++] << 24));
                        monthvalues.stichtagswerte[i].Impulscounter2 = (uint)tmpuint;
                    }

                }

            }
            // Month entries use the layout chosen by bltarifimpulswerte and continue at the cursor
            // left by the reference entries, or at 0 when those were skipped.
            if (!bltarifimpulswerte)
            {

                // Indexes values[j] directly, so end may be at most 18, the number of entries the
                // starting read creates.
                for (j = start; j < end; j++)
                {
                    day = (byte)(data[tmpbyte] & 0x1F);
                    month = (byte)(data[tmpbyte + 1] & 0x0F);
                    year = (ushort)((data[tmpbyte] >> 5) +
                        ((data[tmpbyte + 1] & 0xF0) >> 1) + EEPROMWRITE);
                    if (month == 0)
                    {
                        month++;
                    }
                    if (day == 0)
                    {
                        day++;
                    }
                    try
                    {
                        monthvalues.values[j].Date = new System.DateTime(year, month, day);
                    }
                    catch
                    {
                    }
                    tmpbyte += 2;

                    //Volumenzaehler
                    tmpuint = (uint)((uint)data[tmpbyte++]
                        + (uint)(data[tmpbyte++] << 8)
                        + (uint)(data[tmpbyte++] << 16)
                        + (uint)(data[tmpbyte++] << 24));
                    monthvalues.values[j].Volume = (uint)tmpuint;

                    //Waermezaehler
                    tmpuint = (uint)((uint)data[tmpbyte++]
                        + (uint)(data[tmpbyte++] << 8)
                        + (uint)(data[tmpbyte++] << 16)
                        + (uint)(data[tmpbyte++] << 24));
                    monthvalues.values[j].Heatenergy = (uint)tmpuint;

                    //Kaeltezaehler
                    tmpuint = (uint)((uint)data[tmpbyte++]
                        + (uint)(data[tmpbyte++] << 8)
                        + (uint)(data[tmpbyte++] << 16)
                        + (uint)(data[tmpbyte++] << 24));
                    monthvalues.values[j].Coldenergy = (uint)tmpuint;
                }
            }
            else
            {
                // Tariff/pulse entries carry no date, so the dates set by the earlier blocks stay
                // untouched.
                for (j = start; j < end; j++)
                {
                    //Tarifzaehler 1
                    tmpuint = (uint)((uint)data[tmpbyte++]
                    + (uint)(data[tmpbyte++] << 8)
                    + (uint)(data[tmpbyte++] << 16)
                    + (uint)(data[tmpbyte++] << 24));
                    monthvalues.values[j].Tariff1 = (uint)tmpuint;

                    //Tarifzaehler 2
                    tmpuint = (uint)((uint)data[tmpbyte++]
                        + (uint)(data[tmpbyte++] << 8)
                        + (uint)(data[tmpbyte++] << 16)
                        + (uint)(data[tmpbyte++] << 24));
                    monthvalues.values[j].Tariff2 = (uint)tmpuint;

                    //Impulszaehler 1
                    tmpuint = (uint)((uint)data[tmpbyte++] + (uint)(data[tmpbyte++] << 8)
                        + (uint)(data[tmpbyte++] << 16) + (uint)(data[tmpbyte++] << 24));
                    monthvalues.values[j].Impulscounter1 = (uint)tmpuint;

                    //Impulszaehler 2
                    tmpuint = (uint)((uint)data[tmpbyte++]
                        + (uint)(data[tmpbyte++] << 8)
                        + (uint)(data[tmpbyte++] << 16)
                        + (uint)(data[tmpbyte++] << 24));
                    monthvalues.values[j].Impulscounter2 = (uint)tmpuint;
                }
            }
            return monthvalues;
        }



        /// <summary>
        /// Stores unit or tariff settings rather than month entries. State 0 reads two
        /// little-endian 16-bit units from 4 bytes; state 1 reads two option bytes and two 16-bit
        /// levels from 6 bytes. Any other state leaves monthvalues unchanged.
        /// </summary>
        private MonthValues ReadMonthValues_PutInCurrentUnits_handleanswer(byte[] data, MonthValues monthvalues, int state)
        {
            DD_SS2U.SetupLists slist = new DD_SS2U.SetupLists();
            if (state == 0)
            {
                int j = 0;
                monthvalues.volume_unit = -1;
                // Each unit is two little-endian bytes; for example, 0x03, 0x00 gives 3.
                monthvalues.volume_unit = (ushort)(data[j++] + (data[j++] << 8));
                monthvalues.energy_unit = -1;
                monthvalues.energy_unit = (ushort)(data[j++] + (data[j++] << 8));
            }
            else if (state == 1)
            {
                byte tmpbyte = 0;
                monthvalues.TAR_Option1 = data[tmpbyte++];
                monthvalues.TAR_Option2 = data[tmpbyte++];
                monthvalues.TAR_Level1 = (ushort)(data[tmpbyte++] + (data[tmpbyte++] << 8));
                monthvalues.TAR_Level2 = (ushort)(data[tmpbyte++] + (data[tmpbyte++] << 8));


                // The pulse-input unit settings are set to -1 and the IWRT list values to 0xFF
                // here instead of being taken from this block.
                monthvalues.impuls_input_Unit_setting_1 = -1;
                monthvalues.impuls_input_Unit_setting_2 = -1;
                monthvalues.impuls_input_IWRT_List_Value1 = 0xFF;
                monthvalues.impuls_input_IWRT_List_Value2 = 0xFF;
            }
            return monthvalues;
        }

        /// <summary>
        /// Decodes one telegram part by index into fixed month entries. Part 0 holds the reference
        /// entries and entries 0-7 (date, volume, heat, cold), and part 1 holds entries 8-17. Part
        /// 2 holds tariff/pulse data for the reference entries, entries 0-5 and three counters of
        /// entry 6. Part 3 holds entry 6's last pulse counter, entries 7-14 and entry 15's tariffs;
        /// part 4 holds entry 15's pulses and entries 16-17. Part sizes are 140, 140, 140, 140 and
        /// 40 bytes.
        /// </summary>
        private MonthValues ReadMonthValuesTelegram_handleanswer(byte[] data, MonthValues monthvalues, byte u8Part)
        {
            byte tmpbyte = 0;
            int i, j, k, l, m, n, o, p, q, r, s;
            byte day, month;
            ushort year;
            uint tmpuint;
            // A u8Part outside 0 to 4 matches no case and leaves monthvalues unchanged.
            switch (u8Part)
            {
                case 0:
                    // Same packed date and little-endian counters as in
                    // ReadMonthValues_handleanswer, 14 bytes per entry.
                    for (i = 0; i < monthvalues.stichtagswerte.Count; i++)
                    {
                        day = (byte)(data[tmpbyte] & 0x1F);
                        month = (byte)(data[tmpbyte + 1] & 0x0F);
                        year = (ushort)((data[tmpbyte] >> 5) +
                            ((data[tmpbyte + 1] & 0xF0) >> 1) + EEPROMWRITE);
                        if (month == 0)
                        {
                            month++;
                        }
                        if (day == 0)
                        {
                            day++;
                        }

                        try
                        {
                            monthvalues.stichtagswerte[i].Date = new System.DateTime(year, month, day);
                        }
                        catch
                        {
                            ;
                        }
                        tmpbyte += 2;

                        //Volumenzaehler
                        tmpuint = (uint)((uint)data[tmpbyte++]
                            + (uint)(data[tmpbyte++] << 8)
                            + (uint)(data[tmpbyte++] << 16)
                            + (uint)(data[tmpbyte++] << 24));
                        monthvalues.stichtagswerte[i].Volume = tmpuint;

                        //Waermezaehler
                        tmpuint = (uint)((uint)data[tmpbyte++]
                            + (uint)(data[tmpbyte++] << 8)
                            + (uint)(data[tmpbyte++] << 16)
                            + (uint)(data[tmpbyte++] << 24));
                        monthvalues.stichtagswerte[i].Heatenergy = tmpuint;

                        //Kaeltezaehler
                        tmpuint = (uint)((uint)data[tmpbyte++]
                            + (uint)(data[tmpbyte++] << 8)
                            + (uint)(data[tmpbyte++] << 16)
                            + (uint)(data[tmpbyte++] << 24));
                        monthvalues.stichtagswerte[i].Coldenergy = tmpuint;
                    }

                    // Month entries 0 to 7 follow the 28 bytes of the reference entries and end at
                    // byte 140.
                    for (j = 0; j < 8; j++)
                    {
                        day = (byte)(data[tmpbyte] & 0x1F);
                        month = (byte)(data[tmpbyte + 1] & 0x0F);
                        year = (ushort)((data[tmpbyte] >> 5) +
                            ((data[tmpbyte + 1] & 0xF0) >> 1) + EEPROMWRITE);
                        if (month == 0)
                        {
                            month++;
                        }
                        if (day == 0)
                        {
                            day++;
                        }
                        try
                        {
                            monthvalues.values[j].Date = new System.DateTime(year, month, day);
                        }
                        catch
                        {
                        }
                        tmpbyte += 2;

                        //Volumenzaehler
                        tmpuint = (uint)((uint)data[tmpbyte++]
                            + (uint)(data[tmpbyte++] << 8)
                            + (uint)(data[tmpbyte++] << 16)
                            + (uint)(data[tmpbyte++] << 24));
                        monthvalues.values[j].Volume = (uint)tmpuint;

                        //Waermezaehler
                        tmpuint = (uint)((uint)data[tmpbyte++]
                            + (uint)(data[tmpbyte++] << 8)
                            + (uint)(data[tmpbyte++] << 16)
                            + (uint)(data[tmpbyte++] << 24));
                        monthvalues.values[j].Heatenergy = tmpuint;

                        //Kaeltezaehler
                        tmpuint = (uint)((uint)data[tmpbyte++]
                            + (uint)(data[tmpbyte++] << 8)
                            + (uint)(data[tmpbyte++] << 16)
                            + (uint)(data[tmpbyte++] << 24));
                        monthvalues.values[j].Coldenergy = tmpuint;
                    }
                    break;
                case 1:
                    // The cursor starts at 0 again, because each part is its own buffer: entries 8
                    // to 17, 10 x 14 = 140 bytes.
                    for (k = 8; k < 18; k++)
                    {
                        day = (byte)(data[tmpbyte] & 0x1F);
                        month = (byte)(data[tmpbyte + 1] & 0x0F);
                        year = (ushort)((data[tmpbyte] >> 5) +
                            ((data[tmpbyte + 1] & 0xF0) >> 1) + EEPROMWRITE);
                        if (month == 0)
                        {
                            month++;
                        }
                        if (day == 0)
                        {
                            day++;
                        }
                        try
                        {
                            monthvalues.values[k].Date = new System.DateTime(year, month, day);
                        }
                        catch
                        {
                        }
                        tmpbyte += 2;

                        //Volumenzaehler
                        tmpuint = (uint)((uint)data[tmpbyte++]
                            + (uint)(data[tmpbyte++] << 8) + (uint)(data[tmpbyte++] << 16)
                            + (uint)(data[tmpbyte++] << 24));
                        monthvalues.values[k].Volume = (uint)tmpuint;

                        //Waermezaehler
                        tmpuint = (uint)((uint)data[tmpbyte++]
                            + (uint)(data[tmpbyte++] << 8) + (uint)(data[tmpbyte++] << 16)
                            + (uint)(data[tmpbyte++] << 24));
                        monthvalues.values[k].Heatenergy = (uint)tmpuint;

                        //Kaeltezaehler
                        tmpuint = (uint)((uint)data[tmpbyte++]
                            + (uint)(data[tmpbyte++] << 8) + (uint)(data[tmpbyte++] << 16)
                            + (uint)(data[tmpbyte++] << 24));
                        monthvalues.values[k].Coldenergy = (uint)tmpuint;
                    }
                    break;
                case 2:
                    // 32 bytes of tariff and pulse counters for the reference entries, then 6 x 16
                    // = 96 bytes for month entries 0 to 5.
                    for (l = 0; l < monthvalues.stichtagswerte.Count; l++)
                    {
                        //Tarifzaehler 1
                        tmpuint = (uint)((uint)data[tmpbyte++]
                            + (uint)(data[tmpbyte++] << 8)
                            + (uint)(data[tmpbyte++] << 16)
                            + (uint)(data[tmpbyte++] << 24));
                        monthvalues.stichtagswerte[l].Tariff1 = (uint)tmpuint;

                        //Tarifzaehler 2
                        tmpuint = (uint)((uint)data[tmpbyte++]
                            + (uint)(data[tmpbyte++] << 8)
                            + (uint)(data[tmpbyte++] << 16)
                            + (uint)(data[tmpbyte++] << 24));
                        monthvalues.stichtagswerte[l].Tariff2 = (uint)tmpuint;

                        //Impulszaehler 1
                        tmpuint = (uint)((uint)data[tmpbyte++]
                            + (uint)(data[tmpbyte++] << 8)
                            + (uint)(data[tmpbyte++] << 16)
                            + (uint)(data[tmpbyte++] << 24));
                        monthvalues.stichtagswerte[l].Impulscounter1 = (uint)tmpuint;

                        //Impulszaehler 2
                        tmpuint = (uint)((uint)data[tmpbyte++]
                            + (uint)(data[tmpbyte++] << 8)
                            + (uint)(data[tmpbyte++] << 16)
                            + (uint)(data[tmpbyte++] << 24));
                        monthvalues.stichtagswerte[l].Impulscounter2 = (uint)tmpuint;
                    }

                    for (m = 0; m < 6; m++)
                    {
                        //Tarifzaehler 1
                        tmpuint = (uint)((uint)data[tmpbyte++]
                            + (uint)(data[tmpbyte++] << 8)
                            + (uint)(data[tmpbyte++] << 16)
                            + (uint)(data[tmpbyte++] << 24));
                        monthvalues.values[m].Tariff1 = (uint)tmpuint;

                        //Tarifzaehler 2
                        tmpuint = (uint)((uint)data[tmpbyte++]
                            + (uint)(data[tmpbyte++] << 8)
                            + (uint)(data[tmpbyte++] << 16)
                            + (uint)(data[tmpbyte++] << 24));
                        monthvalues.values[m].Tariff2 = (uint)tmpuint;

                        //Impulszaehler 1
                        tmpuint = (uint)((uint)data[tmpbyte++]
                            + (uint)(data[tmpbyte++] << 8) + (uint)(data[tmpbyte++] << 16)
                            + (uint)(data[tmpbyte++] << 24));
                        monthvalues.values[m].Impulscounter1 = (uint)tmpuint;

                        //Impulszaehler 2
                        tmpuint = (uint)((uint)data[tmpbyte++]
                            + (uint)(data[tmpbyte++] << 8)
                            + (uint)(data[tmpbyte++] << 16)
                            + (uint)(data[tmpbyte++] << 24));
                        monthvalues.values[m].Impulscounter2 = tmpuint;
                    }

                    //Tarifzaehler 1
                    tmpuint = (uint)((uint)data[tmpbyte++]
                        + (uint)(data[tmpbyte++] << 8)
                        + (uint)(data[tmpbyte++] << 16)
                        + (uint)(data[tmpbyte++] << 24));
                    // Month entry 6 is split across parts: its first three counters end this part
                    // at byte 140, and its second pulse counter opens part 3.
                    monthvalues.values[6].Tariff1 = (uint)tmpuint;

                    //Tarifzaehler 2
                    tmpuint = (uint)((uint)data[tmpbyte++]
                        + (uint)(data[tmpbyte++] << 8)
                        + (uint)(data[tmpbyte++] << 16)
                        + (uint)(data[tmpbyte++] << 24));
                    monthvalues.values[6].Tariff2 = (uint)tmpuint;

                    //Impulszaehler 1
                    tmpuint = (uint)((uint)data[tmpbyte++]
                        + (uint)(data[tmpbyte++] << 8) + (uint)(data[tmpbyte++] << 16)
                        + (uint)(data[tmpbyte++] << 24));
                    monthvalues.values[6].Impulscounter1 = (uint)tmpuint;
                    break;
                // Part 3 begins with the pulse counter 2 left over from month entry 6, 4 bytes.
                case 3:
                    //Impulszaehler 2
                    tmpuint = (uint)((uint)data[tmpbyte++]
                        + (uint)(data[tmpbyte++] << 8) + (uint)(data[tmpbyte++] << 16)
                        + (uint)(data[tmpbyte++] << 24));
                    monthvalues.values[6].Impulscounter2 = (uint)tmpuint;

                    // Month entries 7 to 14, 8 x 16 = 128 bytes, following the 4 bytes above.
                    for (n = 7; n < 15; n++)
                    {
                        //Tarifzaehler 1
                        tmpuint = (uint)((uint)data[tmpbyte++]
                            + (uint)(data[tmpbyte++] << 8)
                            + (uint)(data[tmpbyte++] << 16)
                            + (uint)(data[tmpbyte++] << 24));
                        monthvalues.values[n].Tariff1 = (uint)tmpuint;

                        //Tarifzaehler 2
                        tmpuint = (uint)((uint)data[tmpbyte++]
                            + (uint)(data[tmpbyte++] << 8)
                            + (uint)(data[tmpbyte++] << 16)
                            + (uint)(data[tmpbyte++] << 24));
                        monthvalues.values[n].Tariff2 = (uint)tmpuint;

                        //Impulszaehler 1
                        tmpuint = (uint)((uint)data[tmpbyte++]
                            + (uint)(data[tmpbyte++] << 8)
                            + (uint)(data[tmpbyte++] << 16)
                            + (uint)(data[tmpbyte++] << 24));
                        monthvalues.values[n].Impulscounter1 = (uint)tmpuint;

                        //Impulszaehler 2
                        tmpuint = (uint)((uint)data[tmpbyte++]
                            + (uint)(data[tmpbyte++] << 8)
                            + (uint)(data[tmpbyte++] << 16)
                            + (uint)(data[tmpbyte++] << 24));
                        monthvalues.values[n].Impulscounter2 = (uint)tmpuint;
                    }

                    //Tarifzaehler 1
                    tmpuint = (uint)((uint)data[tmpbyte++]
                        + (uint)(data[tmpbyte++] << 8)
                        + (uint)(data[tmpbyte++] << 16)
                        + (uint)(data[tmpbyte++] << 24));
                    // Month entry 15 gets only its two tariff counters here, bytes 132 to 139; its
                    // pulse counters come first in part 4.
                    monthvalues.values[15].Tariff1 = (uint)tmpuint;

                    //Tarifzaehler 2
                    tmpuint = (uint)((uint)data[tmpbyte++]
                        + (uint)(data[tmpbyte++] << 8)
                        + (uint)(data[tmpbyte++] << 16)
                        + (uint)(data[tmpbyte++] << 24));
                    monthvalues.values[15].Tariff2 = (uint)tmpuint;
                    break;
                // 40 bytes: 8 bytes of pulse counters for month entry 15, then 2 x 16 for entries
                // 16 and 17.
                case 4:
                    //Impulszaehler 1
                    tmpuint = (uint)((uint)data[tmpbyte++]
                        + (uint)(data[tmpbyte++] << 8) + (uint)(data[tmpbyte++] << 16)
                        + (uint)(data[tmpbyte++] << 24));
                    monthvalues.values[15].Impulscounter1 = (uint)tmpuint;

                    //Impulszaehler 2
                    tmpuint = (uint)((uint)data[tmpbyte++]
                        + (uint)(data[tmpbyte++] << 8) + (uint)(data[tmpbyte++] << 16)
                        + (uint)(data[tmpbyte++] << 24));
                    monthvalues.values[15].Impulscounter2 = (uint)tmpuint;

                    for (r = 16; r < 18; r++)
                    {
                        //Tarifzaehler 1
                        tmpuint = (uint)((uint)data[tmpbyte++]
                            + (uint)(data[tmpbyte++] << 8)
                            + (uint)(data[tmpbyte++] << 16)
                            + (uint)(data[tmpbyte++] << 24));
                        monthvalues.values[r].Tariff1 = (uint)tmpuint;

                        //Tarifzaehler 2
                        tmpuint = (uint)((uint)data[tmpbyte++]
                            + (uint)(data[tmpbyte++] << 8)
                            + (uint)(data[tmpbyte++] << 16)
                            + (uint)(data[tmpbyte++] << 24));
                        monthvalues.values[r].Tariff2 = (uint)tmpuint;

                        //Impulszaehler 1
                        tmpuint = (uint)((uint)data[tmpbyte++]
                            + (uint)(data[tmpbyte++] << 8)
                            + (uint)(data[tmpbyte++] << 16)
                            + (uint)(data[tmpbyte++] << 24));
                        monthvalues.values[r].Impulscounter1 = (uint)tmpuint;

                        //Impulszaehler 2
                        tmpuint = (uint)((uint)data[tmpbyte++]
                            + (uint)(data[tmpbyte++] << 8)
                            + (uint)(data[tmpbyte++] << 16)
                            + (uint)(data[tmpbyte++] << 24));
                        monthvalues.values[r].Impulscounter2 = (uint)tmpuint;
                    }
                    break;
            }
            return monthvalues;
        }

        /// <summary>
        /// Derives calibration values from summed ADC readings. Each sum is averaged over
        /// cbMeasurementCount + 1. A straight line through the two resistances (tb_Abgleich_VL_Ohm
        /// at mlVL, tb_Abgleich_RL_Ohm at mlRL) gives slope A0 and offset b0, and each is split
        /// into an exponent and a rounded mantissa, returned as strings. Non-numeric resistance
        /// text makes Convert.ToSingle throw FormatException.
        /// </summary>
        private calibration_Values_old_ADC Calc_Adj_Values_old_ADC(float cbMeasurementCount, String tb_Abgleich_VL_Ohm,
            String tb_Abgleich_RL_Ohm, String tb_Abgleich_Off_Man, ulong mlRef, ulong mlVL, ulong mlRL)
        {

            ushort for_cnt;
            int tmpval;
            float tmpfloat_A0, tmpfloat_b0, tmpfloat_V_Ohm, tmpfloat_R_Ohm, tmpval_L_MessungenCount1;
            calibration_Values_old_ADC pnWert = new calibration_Values_old_ADC();


            tmpval_L_MessungenCount1 = cbMeasurementCount + 1;
            tmpfloat_V_Ohm = Convert.ToSingle(tb_Abgleich_VL_Ohm);
            tmpfloat_R_Ohm = Convert.ToSingle(tb_Abgleich_RL_Ohm);
            // Averaged reference count. For example, mlRef 40960 with cbMeasurementCount 9
            // (divisor 10) gives 4096.
            for_cnt = (ushort)Math.Round(mlRef / tmpval_L_MessungenCount1);

            // R = A0 * averaged count + b0 passes through both points. For example, 1100 and 1000
            // ohms with sums 30000 and 20000 over 10 measurements give A0 = 100 / 1000 = 0.1 and
            // b0 = 1000 - 0.1 * 2000 = 800.
            tmpfloat_A0 = (float)((tmpfloat_V_Ohm - tmpfloat_R_Ohm) / ((float)(mlVL - mlRL) / tmpval_L_MessungenCount1));
            tmpfloat_b0 = (float)(tmpfloat_R_Ohm - (tmpfloat_A0 * ((float)mlRL / tmpval_L_MessungenCount1)));

            pnWert.tb_Abgleich_Ref = for_cnt.ToString();



            // The (int) cast truncates toward zero, and the extra decrement moves negative results
            // one lower. With A0 = 0.3, log2(0.3 / 32768) + 1 is about -15.74, which truncates to
            // -15 and is decremented to -16. The mantissa below is then round(0.3 * 65536) =
            // 19661, so A0 is about 19661 * 2^-16.
            tmpval = (int)(System.Math.Log(tmpfloat_A0 / System.Math.Pow(2, 15), 2) + 1);
            if (tmpval < 0)
            {
                tmpval--;
            }
            pnWert.tb_Abgleich_Ver_Exp = tmpval.ToString();

            tmpval = (int)System.Math.Round(tmpfloat_A0 / System.Math.Pow(2, tmpval));
            pnWert.tb_Abgleich_Ver_Man = tmpval.ToString();

            // Product of the averaged reference count and the slope mantissa; for example, 4096 *
            // 19661 = 80531456.
            pnWert.tb_Abgleich_Ref_x_Ver_Man = Convert.ToString((for_cnt * tmpval));


            // The offset is split the same way. With b0 = 800, log2(800 / 32768) + 1 is about
            // -4.36, which gives -4 and then -5, and the mantissa is round(800 * 32) = 25600.
            tmpval = (int)(System.Math.Log(tmpfloat_b0 / System.Math.Pow(2, 15), 2) + 1);
            if (tmpval < 0)
            {
                tmpval--;
            }
            pnWert.tb_Abgleich_Off_Exp = tmpval.ToString();

            tmpval = (int)System.Math.Round(tmpfloat_b0 / System.Math.Pow(2, tmpval), 0);
            pnWert.tb_Abgleich_Off_Man = tmpval.ToString();
            pnWert.tb_Abgleich_Offset_Man = pnWert.tb_Abgleich_Off_Man;
            // Offset exponent minus slope exponent, for example -5 - (-16) = 11. Convert.ToSByte
            // throws OverflowException if either exponent text lies outside -128 to 127.
            pnWert.tb_Abgleich_Off_minus_Ver_Exp = Convert.ToString(Convert.ToSByte(pnWert.tb_Abgleich_Off_Exp) - Convert.ToSByte(pnWert.tb_Abgleich_Ver_Exp));

            return (pnWert);
        }

        /// <summary>
        /// Tis the retry_ tick.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        public override void tiRetry_Tick(Object sender, System.EventArgs e)
        {
            // The timer is stopped first so it does not tick again while a request is re-sent; the
            // re-send branches below arm it again.
            this.tiRetry.Enabled = false;

            // The post-increment compares the count from before this tick. If Retries were 3,
            // ticks 1 to 3 would re-send and tick 4 would report D_NOANSWER. The counter is
            // cleared only when an answer arrives, and communicationState is left as it was.
            if (this.RetryCounter++ >= Retries)
            {
                On_eDeviceDataReceived(sender, communicationState, DD_General.D_NOANSWER);
                return;
            }

            switch (this.communicationState)
            {
                // Each sub-step reports the step reached so far (0 to 6 of 8) and re-sends the
                // same request with the stored address. Retrying step 1 goes through
                // ReadMonthValues and so restarts the whole read with a fresh result.
                case SensoStar2U.READMONTHVALUES:
                    switch (internal_commuciationState)
                    {
                        case SensoStar2U.READMONTHVALUES_1:
                            this.On_eDeviceDataReceived(sender, STEP,
                                new byte[2] { (byte)(0), (byte)(8) });
                            this.tiRetry.Enabled = true;
                            ReadMonthValues(this.adress);
                            break;
                        case SensoStar2U.READMONTHVALUES_2:
                            this.On_eDeviceDataReceived(sender, STEP,
                                new byte[2] { (byte)(1), (byte)(8) });
                            this.tiRetry.Enabled = true;
                            ReadMonthValues2(this.adress);
                            break;
                        case SensoStar2U.READMONTHVALUES_3:
                            this.On_eDeviceDataReceived(sender, STEP,
                                new byte[2] { (byte)(2), (byte)(8) });
                            this.tiRetry.Enabled = true;
                            ReadMonthValues3(this.adress);
                            break;
                        case SensoStar2U.READMONTHVALUES_4:
                            this.On_eDeviceDataReceived(sender, STEP,
                                new byte[2] { (byte)(3), (byte)(8) });
                            this.tiRetry.Enabled = true;
                            ReadMonthValues4(this.adress);
                            break;
                        case SensoStar2U.READMONTHVALUES_5:
                            this.On_eDeviceDataReceived(sender, STEP,
                                new byte[2] { (byte)(4), (byte)(8) });
                            this.tiRetry.Enabled = true;
                            ReadMonthValues5(this.adress);
                            break;
                        case SensoStar2U.READMONTHVALUES_6:
                            this.On_eDeviceDataReceived(sender, STEP,
                                new byte[2] { (byte)(5), (byte)(8) });
                            this.tiRetry.Enabled = true;
                            ReadMonthValues6(this.adress);
                            break;
                        case SensoStar2U.READMONTHVALUES_7:
                            this.On_eDeviceDataReceived(sender, STEP,
                                new byte[2] { (byte)(6), (byte)(8) });
                            this.tiRetry.Enabled = true;
                            ReadMonthValues7(this.adress);
                            break;
                    }
                    break;
                // Telegram parts 2 to 5 are re-sent with the stored address; the partial result
                // already in monthvalues is kept.
                case SensoStar2U.READMONTHVALUESTELEGRAM:
                    switch (internal_commuciationState)
                    {
                        case SensoStar2U.READMONTHVALUESTELEGRAM_2:
                            this.tiRetry.Enabled = true;
                            this.ReadMonthValuesTelegram2(this.adress);
                            break;
                        case SensoStar2U.READMONTHVALUESTELEGRAM_3:
                            this.tiRetry.Enabled = true;
                            this.ReadMonthValuesTelegram3(this.adress);
                            break;
                        case SensoStar2U.READMONTHVALUESTELEGRAM_4:
                            this.tiRetry.Enabled = true;
                            this.ReadMonthValuesTelegram4(this.adress);
                            break;
                        case SensoStar2U.READMONTHVALUESTELEGRAM_5:
                            this.tiRetry.Enabled = true;
                            this.ReadMonthValuesTelegram5(this.adress);
                            break;
                    }
                    break;
            }
        }
        #endregion
    }
}
