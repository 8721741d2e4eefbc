/*
 * Drives one meter over M-Bus as chains of request and answer steps. A read method records the
 * pending command in communicationState, and for multi-step reads the step in
 * internal_commuciationState, arms tiNoDevice and sends an EEPROM, current-value or telegram
 * request. RalbevelDevice_ReceivedData parses each answer into the shared monthvalues or
 * impulssettings object, reports progress as a STEP pair and sends the next step. The last step
 * reports the finished object and sets communicationState to 0. tiRetry_Tick resends a missing
 * step using the stored adress. Starting a new read mid-chain overwrites these shared fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalleRa.ES_Device_Communication;
using TalleRa.Ralbevel_Devices.DeviceDefinitions;

namespace TalleRa.Ralbevel_Devices
{
    /// <summary>
    /// Device class for this meter type. The pending-state fields, the timers tiRetry and
    /// tiNoDevice and RetryCounter are inherited, not declared here. Answers reach the class
    /// through the overridden RalbevelDevice_ReceivedData.
    /// </summary>
    public class SensoStar2wmbus : Generation3
    {
        /// <summary>
        /// Command codes stored in communicationState while a request is pending. They are passed
        /// back as the command id in On_eDeviceDataReceived and to the exception event, so a
        /// receiver can tell which read an answer or failure belongs to.
        /// </summary>
        public const int READERRORLOG = 3501;
        public const int READCALIBRATION1 = 3502;
        public const int READCALIBRATION2 = 3503;
        public const int READDEVPAR = 3504;
        public const int READDEVICELOOPS = 3505;

        /// <summary>
        /// The month read runs in seven steps. Each private sub-step code is the parent code times
        /// ten plus the step number, e.g. 3506 * 10 + 1 = 35061. These codes live in
        /// internal_commuciationState, while communicationState keeps the parent code.
        /// </summary>
        public const int READMONTHVALUES = 3506;
        private const int READMONTHVALUES_1 = 35061;
        private const int READMONTHVALUES_2 = 35062;
        private const int READMONTHVALUES_3 = 35063;
        private const int READMONTHVALUES_4 = 35064;
        private const int READMONTHVALUES_5 = 35065;
        private const int READMONTHVALUES_6 = 35066;
        private const int READMONTHVALUES_7 = 35067;

        public const int READBOOT = 3507;
        public const int READBOOTOTHER = 3508;
        public const int READFERNUMRW = 3509;
        public const int READVERSIONNOINTERN = 3510;
        public const int DEVICECLOSED = 3511;
        public const int WRITEBOOT = 3512;
        public const int WRITEDEVICEDATA1 = 3513;
        public const int WRITEDEVICEDATA2 = 3514;
        public const int WRITEDEVICEPARAMETERDATA = 3515;
        public const int WRITEDEVICELOOPS = 3516;
        public const int WRITEOTHERDATA = 3517;
        public const int READCONVALUE = 3518;
        public const int WRITECONVALUES = 3519;
        public const int WRITESETUPDATA = 3520;
        public const int WRITEADJUSTMENTVALUES = 3521;
        public const int MAKEADCADJUST = 3522;
        public const int MAKEADCADJUST_UPDATE = 3523;
        public const int READTEMPVALUES = 3525;
        public const int READSERIALNO = 3526;
        public const int READSIF = 3527;
        public const int UPDATECALCADC = 3528;
        private const int MAKEADCADJUST1 = 3529;
        private const int MAKEADCADJUST2 = 3530;
        public const int MAKEADCADJUSTSTEP = 3531;
        public const int READVERSIONNO = 3532;
        public const int READMONTHVALUESTELEGRAM = 3533;
        /// <summary>
        /// The telegram variant of the month read has five parts, numbered the same way (3533 * 10
        /// + 1 = 35331).
        /// </summary>
        private const int READMONTHVALUESTELEGRAM_1 = 35331;
        private const int READMONTHVALUESTELEGRAM_2 = 35332;
        private const int READMONTHVALUESTELEGRAM_3 = 35333;
        private const int READMONTHVALUESTELEGRAM_4 = 35334;
        private const int READMONTHVALUESTELEGRAM_5 = 35335;
        public const int READRADIOVERSIONNO = 3534;
        public const int READIMPULSSETTINGS = 3535;
        /// <summary>
        /// Sub-steps of the impulse input read: one EEPROM read followed by two current-value
        /// reads. Unlike the other sub-step codes, these are public.
        /// </summary>
        public const int READIMPULSSETTINGS_1 = 35351;
        public const int READIMPULSSETTINGS_2 = 35352;
        public const int READIMPULSSETTINGS_3 = 35353;
        public const int READTARIFFSETTINGS = 3536;

        public const int NUMBEROFSETUPSTEPS = 17;
        #region internal vars
        /// <summary>
        /// Which step of a multi-step read is pending. It only matters while communicationState
        /// holds READMONTHVALUES, READMONTHVALUESTELEGRAM or READIMPULSSETTINGS.
        /// </summary>
        int internal_commuciationState = 0;
        /// <summary>
        /// Device address taken from the first request of a chain. The follow-up steps started from
        /// the answer handler and the resends in tiRetry_Tick reuse it, since they get no address
        /// from a caller.
        /// </summary>
        byte adress;

        /// <summary>
        /// Result objects filled piece by piece across the steps of a chain. The starting read
        /// method creates each one fresh, and it is reported to the listener only after the last
        /// step.
        /// </summary>
        DD_Meter_V01.MonthValues monthvalues;
        DD_Meter_V01.ImpulsInputSettings impulssettings;
        private System.Timers.Timer tiNextStep1Second;
        private System.Timers.Timer tiNextStepWriteSetup;

        /// <summary>
        /// Progress counters sent as the two-byte STEP payload {currentStep, endStep}. The answer
        /// handler raises currentStep by one on each answer before reporting it.
        /// </summary>
        int currentStep;
        int endStep;
        #endregion
        private Functions.Help_Functions hlpFunctions;

        /// <summary>
        /// Signature of the exception event: the sender, the exception message and the command code
        /// that was pending.
        /// </summary>
        public delegate void ExceptionHappend(object sender, string exception, int command);
        /// <summary>
        /// Backing field of eRaiseException. The answer handler reads it directly when parsing
        /// throws.
        /// </summary>
        ExceptionHappend ap;
        /// <summary>
        /// Custom accessors add and remove handlers without a lock. Each pass reads the current
        /// delegate, builds the combined or reduced one, and publishes it with CompareExchange only
        /// if ap still holds the value that was read. If another thread changed ap in between, the
        /// loop starts again with the newer value, so no concurrent subscription is lost.
        /// </summary>
        public event ExceptionHappend eRaiseException
        {
            add
            {
                ExceptionHappend oldHandler, newHandler, tmpHandler;
                tmpHandler = ap;
                do
                {
                    oldHandler = tmpHandler;
                    newHandler = (ExceptionHappend)Delegate.Combine(oldHandler, value);
                    // CompareExchange returns the value ap had before the call. That value equals
                    // oldHandler only when the swap took place, which ends the loop.
                    tmpHandler = System.Threading.Interlocked.CompareExchange<ExceptionHappend>
                                                  (ref ap, newHandler, oldHandler);
                }
                while (tmpHandler != oldHandler);
            }
            remove
            {
                ExceptionHappend oldHandler, newHandler, tmpHandler;
                tmpHandler = ap;
                do
                {
                    oldHandler = tmpHandler;
                    // Delegate.Remove takes out the last occurrence of value. Removing a handler
                    // that was never added returns the delegate unchanged, so the swap succeeds
                    // and the loop ends after one pass.
                    newHandler = (ExceptionHappend)Delegate.Remove(oldHandler, value);
                    tmpHandler = System.Threading.Interlocked.CompareExchange<ExceptionHappend>
                                                  (ref ap, newHandler, oldHandler);
                }
                while (tmpHandler != oldHandler);
            }
        }

        /// <summary>
        /// Hands the communicator to the base class and prepares a 1000 ms timer and a 50 ms timer.
        /// Neither timer is started here.
        /// </summary>
        public SensoStar2wmbus(MBusCommunicator mbus_Communicator)
            : base(mbus_Communicator)
        {
            hlpFunctions = new Functions.Help_Functions();
            tiNextStep1Second = new System.Timers.Timer();
            tiNextStep1Second.Interval = 1000;

            tiNextStepWriteSetup = new System.Timers.Timer();
            tiNextStepWriteSetup.Interval = 50;

        }

        /// <summary>
        /// Central answer handler. The pending command in communicationState decides which parser
        /// runs. Multi-step commands also check internal_commuciationState, store the parsed piece
        /// and send the next request at once, so a whole chain runs from inside this handler. Only
        /// the final step of a chain reports the result object and sets communicationState to 0.
        /// </summary>
        public override void RalbevelDevice_ReceivedData(object sender, string e, byte[] data, byte length)
        {
            try
            {
                // An answer arrived, so the retry count starts over and the retry timer stops. The
                // telegram steps below re-arm it before sending their next part.
                RetryCounter = 0;
                tiRetry.Enabled = false;

                // The base class handles the answer first, before the device-specific dispatch
                // below.
                base.RalbevelDevice_ReceivedData(sender, e, data, length);

                // Answers whose status text e contains the literal checked here skip the dispatch
                // entirely. communicationState and any running chain are then left where they are.
                if (!e.Contains("SOMETHING"))
                {
                    switch (communicationState)
                    {
                        // Single-step reads: parse the answer, report it under the same command
                        // code, then mark the device idle with 0.
                        case READSERIALNO:
                            On_eDeviceDataReceived(sender, communicationState, ReadSerialNo_handleanswer(data));
                            communicationState = 0;
                            break;
                        case READERRORLOG:
                            On_eDeviceDataReceived(sender, communicationState, ReadErrorLog_handleanswer(data));
                            communicationState = 0;
                            break;
                        case READIMPULSSETTINGS:
                            // Raised before the sub-step switch. The three answers therefore
                            // report 2/4, 3/4 and 4/4, after ReadImpulsInputSettings set 1 and 4.
                            currentStep++;
                            switch (internal_commuciationState)
                            {
                                case READIMPULSSETTINGS_1:
                                    impulssettings = ReadImpulssettings_handleanswer(data);
                                    On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)currentStep, (byte)endStep });
                                    ReadImpulsInputSettings_1(adress);
                                    break;
                                case READIMPULSSETTINGS_2:
                                    impulssettings.impulsregister1 = ReadRegister_handleanswer(data);
                                    On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)currentStep, (byte)endStep });
                                    ReadImpulsInputSettings_2(adress);
                                    break;
                                // Last answer: the complete settings object is reported under
                                // READIMPULSSETTINGS first, then the final progress pair. Only
                                // after that is the state cleared.
                                case READIMPULSSETTINGS_3:
                                    impulssettings.impulsregister2 = ReadRegister_handleanswer(data);
                                    On_eDeviceDataReceived(sender, communicationState, impulssettings);

                                    On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)currentStep, (byte)endStep });
                                    communicationState = 0;
                                    break;
                            }
                            break;
                        case READTARIFFSETTINGS:
                            On_eDeviceDataReceived(sender, communicationState, ReadTariffssettings_handleanswer(data));
                            communicationState = 0;
                            break;
                        case READMONTHVALUES:
                            {
                                // Raised before reporting, so the seven answers report 2/8 up to
                                // 8/8.
                                currentStep++;
                                switch (internal_commuciationState)
                                {
                                    case READMONTHVALUES_1:
                                        // true, false: this block starts with the two
                                        // stichtagswerte records, followed by date-and-energy
                                        // records.
                                        monthvalues = ReadMonthValues_handleanswer(data, monthvalues, true, false, 0, 9);
                                        On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)currentStep, (byte)endStep });
                                        ReadMonthValues2(adress);
                                        break;
                                    case READMONTHVALUES_2:
                                        monthvalues = ReadMonthValues_handleanswer(data, monthvalues, false, false, 8, 18);
                                        On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)currentStep, (byte)endStep });
                                        ReadMonthValues3(adress);
                                        break;
                                    case READMONTHVALUES_3:
                                        monthvalues = ReadMonthValues_handleanswer(data, monthvalues, true, true, 0, 7);
                                        On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)currentStep, (byte)endStep });
                                        ReadMonthValues4(adress);
                                        break;
                                    case READMONTHVALUES_4:
                                        monthvalues = ReadMonthValues_handleanswer(data, monthvalues, false, true, 7, 16);
                                        On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)currentStep, (byte)endStep });
                                        ReadMonthValues5(adress);
                                        break;
                                    case READMONTHVALUES_5:
                                        monthvalues = ReadMonthValues_handleanswer(data, monthvalues, false, true, 16, 18);
                                        On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)currentStep, (byte)endStep });
                                        ReadMonthValues6(adress);
                                        break;
                                    case READMONTHVALUES_6:
                                        // Steps 6 and 7 read unit codes and tariff/impulse-input
                                        // configuration, not history. The state argument 0 or 1
                                        // selects the layout the parser expects.
                                        monthvalues = ReadMonthValues_PutInCurrentUnits_handleanswer(data, monthvalues, 0);
                                        On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)currentStep, (byte)endStep });
                                        ReadMonthValues7(adress);
                                        break;
                                    case READMONTHVALUES_7:
                                        monthvalues = ReadMonthValues_PutInCurrentUnits_handleanswer(data, monthvalues, 1);
                                        On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)currentStep, (byte)endStep });
                                        // Final step: progress reaches 8/8, because currentStep
                                        // went up from 1 over seven answers. The finished object
                                        // is then reported under READMONTHVALUES.
                                        On_eDeviceDataReceived(sender, communicationState, monthvalues);
                                        communicationState = 0;
                                        break;
                                }
                                break;
                            }
                        // Telegram variant: five parts are read with
                        // Mbus_Communicator.ReadMonthValuesTelegram instead of EEPROM addresses.
                        // Progress uses the fixed pairs 1/5 to 5/5 instead of currentStep.
                        case READMONTHVALUESTELEGRAM:
                            {
                                switch (internal_commuciationState)
                                {
                                    case READMONTHVALUESTELEGRAM_1:
                                        // The part index passed to the parser is the part number
                                        // minus one. Parts must be parsed in order into the same
                                        // object, because some value lines are split across two
                                        // parts.
                                        monthvalues = ReadMonthValuesTelegram_handleanswer(data, monthvalues, 0);
                                        On_eDeviceDataReceived(sender, STEP, new byte[2] { 1, 5 });
                                        // Re-armed because the handler stopped it when this answer
                                        // arrived. Without it, a lost answer to the next part
                                        // would never reach tiRetry_Tick for a resend.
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
                                        monthvalues = ReadMonthValuesTelegram_handleanswer(data, monthvalues, 4);
                                        On_eDeviceDataReceived(sender, STEP, new byte[2] { 5, 5 });
                                        On_eDeviceDataReceived(sender, communicationState, monthvalues);
                                        communicationState = 0;

                                        break;
                                }
                                break;
                            }
                    }
                }
            }
            catch (IndexOutOfRangeException axe)
            {
                // A short answer makes a parser index past the end of data. With a subscriber, the
                // link is closed and the message is passed on together with the pending command.
                // With none, the exception is swallowed. In both cases communicationState keeps
                // its value.
                if (ap != null)
                {
                    Mbus_Communicator.CloseCommunication();
                    ap(this, axe.Message, communicationState);
                }
            }
        }


        #region read command functions
        /// <summary>
        /// Single 50-byte EEPROM read from address 801. The answer is parsed by
        /// ReadErrorLog_handleanswer and reported under READERRORLOG. Like every request method
        /// here, it arms tiNoDevice before sending.
        /// </summary>
        public override void ReadErrorLog(byte PbAdress)
        {
            tiNoDevice.Enabled = true;
            communicationState = READERRORLOG;
            communicationState_Write = 0;
            Mbus_Communicator.EEPROMRead(PbAdress, 801, 50);
        }

        /// <summary>
        /// Starts the three-step impulse input read: a fresh settings object, progress 1/4, then a
        /// 4-byte EEPROM read at 176. The answer handler continues with ReadImpulsInputSettings_1
        /// and _2, which read current-value registers 7 and 8 into impulsregister1 and
        /// impulsregister2.
        /// </summary>
        public void ReadImpulsInputSettings(byte PbAdress)
        {
            adress = PbAdress;
            impulssettings = new DD_Meter_V01.ImpulsInputSettings();

            currentStep = 1;
            endStep = 4;

            tiNoDevice.Enabled = true;
            communicationState = READIMPULSSETTINGS;
            internal_commuciationState = READIMPULSSETTINGS_1;
            communicationState_Write = 0;
            Mbus_Communicator.EEPROMRead(PbAdress, 176, 4);
        }

        /// <summary>
        /// Second step, sent from the answer handler. It reads current-value register 7, and its
        /// answer goes to impulsregister1.
        /// </summary>
        public void ReadImpulsInputSettings_1(byte PbAdress)
        {
            tiNoDevice.Enabled = true;
            communicationState = READIMPULSSETTINGS;
            internal_commuciationState = READIMPULSSETTINGS_2;
            communicationState_Write = 0;
            Mbus_Communicator.ReadCurrentValues(PbAdress, 7);

        }
        /// <summary>
        /// Third step: reads register 8. Its answer fills impulsregister2 and ends the chain.
        /// </summary>
        public void ReadImpulsInputSettings_2(byte PbAdress)
        {
            tiNoDevice.Enabled = true;
            communicationState = READIMPULSSETTINGS;
            internal_commuciationState = READIMPULSSETTINGS_3;
            communicationState_Write = 0;
            Mbus_Communicator.ReadCurrentValues(PbAdress, 8);

        }

        /// <summary>
        /// Single 6-byte EEPROM read from address 170, parsed by ReadTariffssettings_handleanswer.
        /// Step 7 of the month read covers the same address with 10 bytes.
        /// </summary>
        public void ReadReadtarifSettings(byte PbAdress)
        {
            tiNoDevice.Enabled = true;
            communicationState = READTARIFFSETTINGS;
            communicationState_Write = 0;
            Mbus_Communicator.EEPROMRead(PbAdress, 170, 6);
        }

        /// <summary>
        /// Reads the four serial-number bytes at EEPROM address 138 (136 + 2).
        /// </summary>
        public override void ReadSerialNo(byte Adress)
        {
            tiNoDevice.Enabled = true;
            communicationState = READSERIALNO;
            communicationState_Write = 0;
            Mbus_Communicator.EEPROMRead(Adress, 136 + 2, 4);
        }

        /// <summary>
        /// Starts the seven-step month read and builds everything the parsers index into: two
        /// stichtagswerte lines and eighteen value lines, numbered from 1. The four unit fields are
        /// set to -1 until steps 6 and 7 overwrite them. Calling it again, as tiRetry_Tick does for
        /// step 1, discards anything read so far.
        /// </summary>
        public override void ReadMonthValues(byte Adress)
        {
            adress = Adress;
            monthvalues = new DD_Meter_V01.MonthValues();
            monthvalues.impuls_input_Unit_setting_1 = -1;
            monthvalues.impuls_input_Unit_setting_2 = -1;
            monthvalues.volume_unit = -1;
            monthvalues.energy_unit = -1;
            currentStep = 1;
            // endStep 8 with currentStep 1 means one initial step plus seven answers.
            endStep = 8;
            monthvalues.stichtagswerte = new List<DD_Meter_V01.MonthValueLine>();
            for (int i = 0; i < 2; i++)
            {
                monthvalues.stichtagswerte.Add(new DD_Meter_V01.MonthValueLine());
                monthvalues.stichtagswerte[i].Line = i + 1;
            }
            monthvalues.values = new List<DD_Meter_V01.MonthValueLine>();
            for (int i = 0; i < 18; i++)
            {
                monthvalues.values.Add(new DD_Meter_V01.MonthValueLine());
                monthvalues.values[i].Line = i + 1;
            }
            communicationState = READMONTHVALUES;
            communicationState_Write = 0;
            internal_commuciationState = READMONTHVALUES_1;
            tiNoDevice.Enabled = true;

            // Block 1: 140 bytes from address 400.
            Mbus_Communicator.EEPROMRead(Adress, 400, 140);
        }
        /// <summary>
        /// Follow-up steps, sent from the answer handler or from tiRetry_Tick with the stored
        /// adress. Each one sets the sub-step code its answer will be matched against, then reads
        /// one EEPROM block.
        /// </summary>
        private void ReadMonthValues2(byte Adress)
        {
            adress = Adress;
            communicationState = READMONTHVALUES;
            communicationState_Write = 0;
            internal_commuciationState = READMONTHVALUES_2;
            tiNoDevice.Enabled = true;
            // Block 2: 141 bytes from 540, the address right after block 1 (400 + 140).
            Mbus_Communicator.EEPROMRead(Adress, 540, 141);
        }
        private void ReadMonthValues3(byte Adress)
        {
            communicationState = READMONTHVALUES;
            communicationState_Write = 0;
            internal_commuciationState = READMONTHVALUES_3;
            tiNoDevice.Enabled = true;
            Mbus_Communicator.EEPROMRead(Adress, NOTHING, 144);
        }
        private void ReadMonthValues4(byte Adress)
        {
            adress = Adress;
            communicationState = READMONTHVALUES;
            communicationState_Write = 0;
            internal_commuciationState = READMONTHVALUES_4;
            tiNoDevice.Enabled = true;
            Mbus_Communicator.EEPROMRead(Adress, 1144, 144);
        }
        private void ReadMonthValues5(byte Adress)
        {
            adress = Adress;
            communicationState = READMONTHVALUES;
            communicationState_Write = 0;
            internal_commuciationState = READMONTHVALUES_5;
            tiNoDevice.Enabled = true;
            Mbus_Communicator.EEPROMRead(Adress, 1288, 32);
        }
        private void ReadMonthValues6(byte Adress)
        {
            adress = Adress;
            communicationState = READMONTHVALUES;
            communicationState_Write = 0;
            internal_commuciationState = READMONTHVALUES_6;
            tiNoDevice.Enabled = true;
            // 4 bytes at 114: two little-endian 16-bit unit codes, volume first, then energy.
            Mbus_Communicator.EEPROMRead(Adress, 114, 4);
        }
        private void ReadMonthValues7(byte Adress)
        {
            adress = Adress;
            communicationState = READMONTHVALUES;
            communicationState_Write = 0;
            internal_commuciationState = READMONTHVALUES_7;
            tiNoDevice.Enabled = true;
            // 10 bytes at 170: two option bytes, two 16-bit levels, then a list value and a unit
            // byte for each of the two impulse inputs.
            Mbus_Communicator.EEPROMRead(Adress, 170, 10);
        }



        /// <summary>
        /// Starts the five-part telegram read of the month data. It builds the same 2 + 18 line
        /// structure as ReadMonthValues but does not set the unit fields or the progress counters,
        /// since this path reports fixed x/5 pairs.
        /// </summary>
        public override void ReadMonthValuesTelegram(byte Adress)
        {
            adress = Adress;
            monthvalues = new DD_Meter_V01.MonthValues();
            monthvalues.stichtagswerte = new List<DD_Meter_V01.MonthValueLine>();
            for (int i = 0; i < 2; i++)
            {
                monthvalues.stichtagswerte.Add(new DD_Meter_V01.MonthValueLine());
                monthvalues.stichtagswerte[i].Line = i + 1;
            }
            monthvalues.values = new List<DD_Meter_V01.MonthValueLine>();
            for (int i = 0; i < 18; i++)
            {
                monthvalues.values.Add(new DD_Meter_V01.MonthValueLine());
                monthvalues.values[i].Line = i + 1;
            }

            tiNoDevice.Enabled = true;
            communicationState = READMONTHVALUESTELEGRAM;
            communicationState_Write = 0;
            internal_commuciationState = READMONTHVALUESTELEGRAM_1;
            tiNoDevice.Enabled = true;
            // Part index 0. The follow-up methods request parts 1 to 4.
            Mbus_Communicator.ReadMonthValuesTelegram(Adress, 0);
        }
        private void ReadMonthValuesTelegram2(byte Adress)
        {
            adress = Adress;
            communicationState = READMONTHVALUESTELEGRAM;
            communicationState_Write = 0;
            internal_commuciationState = READMONTHVALUESTELEGRAM_2;
            tiNoDevice.Enabled = true;
            Mbus_Communicator.ReadMonthValuesTelegram(Adress, 1);
        }

        private void ReadMonthValuesTelegram3(byte Adress)
        {
            adress = Adress;
            communicationState = READMONTHVALUESTELEGRAM;
            communicationState_Write = 0;
            internal_commuciationState = READMONTHVALUESTELEGRAM_3;
            tiNoDevice.Enabled = true;
            Mbus_Communicator.ReadMonthValuesTelegram(Adress, 2);
        }
        private void ReadMonthValuesTelegram4(byte Adress)
        {
            adress = Adress;
            communicationState = READMONTHVALUESTELEGRAM;
            communicationState_Write = 0;
            internal_commuciationState = READMONTHVALUESTELEGRAM_4;
            tiNoDevice.Enabled = true;
            Mbus_Communicator.ReadMonthValuesTelegram(Adress, 3);
        }
        private void ReadMonthValuesTelegram5(byte Adress)
        {
            adress = Adress;
            communicationState = READMONTHVALUESTELEGRAM;
            communicationState_Write = 0;
            internal_commuciationState = READMONTHVALUESTELEGRAM_5;
            tiNoDevice.Enabled = true;
            Mbus_Communicator.ReadMonthValuesTelegram(Adress, 4);
        }

        #endregion

        #region read analysis functions
        /// <summary>
        /// Combines four bytes little-endian into an int. Example: 0x40, 0xE2, 0x01, 0x00 gives
        /// 0x0001E240 = 123456. A top byte of 0x80 or more makes the int negative, so the string
        /// then starts with a minus sign.
        /// </summary>
        private string ReadSerialNo_handleanswer(byte[] data)
        {
            int serno = data[0] + (data[1] << 8) + (data[2] << 16) + (data[3] << 24);
            string str_seroutput = serno.ToString();
            return str_seroutput;
        }

        /// <summary>
        /// Parses one EEPROM block of the month read into monthvalues and returns the same object.
        /// blstichtagswerte says whether the block opens with the two stichtagswerte records.
        /// bltarifimpulswerte picks the record layout: 14 bytes (2-byte date, then volume, heat and
        /// cold energy as 32-bit little-endian) or 16 bytes (four 32-bit counters). Records for
        /// value lines start to end-1 follow. Too few bytes throw IndexOutOfRangeException, which
        /// the answer handler catches.
        /// </summary>
        private DD_Meter_V01.MonthValues ReadMonthValues_handleanswer(byte[] data, DD_Meter_V01.MonthValues monthvalues, bool blstichtagswerte, bool bltarifimpulswerte, int start, int end)
        {
            // The offset is a byte and would wrap past 255 without an error. The largest block
            // parsed here uses 2 * 14 + 9 * 14 = 154 bytes, which stays in range.
            byte counter = 0;
            byte temp1, temp2;
            ushort temp;
            uint tempdata;

            if (blstichtagswerte)
            {
                for (int i = 0; i < monthvalues.stichtagswerte.Count; i++)
                {
                    monthvalues.stichtagswerte[i].Line = i + 1;

                    if (!bltarifimpulswerte)
                    {
                        // Date decoding: day is bits 0-4 of the first byte and month is bits 0-3
                        // of the second. The year takes bits 5-7 of the first byte as its low
                        // three bits and bits 4-7 of the second byte, shifted right by one, as the
                        // next four, plus EEPROMWRITE. Example: 0x2F, 0x16 gives day 15, month 6
                        // and year 1 + 8 + EEPROMWRITE.
                        temp1 = (byte)(data[counter] & (byte)0x1f);
                        temp2 = (byte)((data[counter + 1]) & (byte)0x0f);
                        temp = (ushort)((data[counter] >> 5) + ((data[counter + 1] & (byte)0xf0) >> 1) + EEPROMWRITE);
                        // A day or month of 0 is raised to 1, so the DateTime constructor does not
                        // reject it.
                        if (temp2 == 0)
                        {
                            temp2++;
                        }
                        if (temp1 == 0)
                        {
                            temp1++;
                        }
                        // Any other impossible date, such as month 13 or day 31 in month 4, makes
                        // the constructor throw. The empty catch leaves Date as it was, and
                        // counter still advances by 2 below, so the values stay aligned.
                        try
                        {
                            monthvalues.stichtagswerte[i].Date = new DateTime(temp, temp2, temp1);
                        }
                        catch
                        {

                        }
                        counter += 2;

                        // Four bytes little-endian. C# evaluates operands left to right, so each
                        // counter++ takes the next byte. Example: 0x10, 0x27, 0x00, 0x00 gives
                        // 10000. A top byte of 0x80 or more overflows the int sum to a negative
                        // value, and the cast to uint restores the same 32 bits.
                        tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.stichtagswerte[i].Volume = tempdata;

                        tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.stichtagswerte[i].Heatenergy = tempdata;

                        tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.stichtagswerte[i].Coldenergy = tempdata;
                    }
                    else
                    {
                        // 16-byte layout: four 32-bit counters per stichtagswerte line, with no
                        // date.
                        tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.stichtagswerte[i].Tariff1 = tempdata;

                        tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.stichtagswerte[i].Tariff2 = tempdata;

                        tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.stichtagswerte[i].Impulscounter1 = tempdata;

                        tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.stichtagswerte[i].Impulscounter2 = tempdata;
                    }
                }
            }
            // Value lines follow right after the stichtagswerte records, or start at offset 0 when
            // blstichtagswerte is false. bltarifimpulswerte chooses the record layout, as above.
            if (!bltarifimpulswerte)
            {
                // Writes indexes start to end-1 of monthvalues.values. end must not exceed 18, the
                // size built by ReadMonthValues.
                for (int i = start; i < end; i++)
                {
                    temp1 = (byte)(data[counter] & (byte)0x1f);
                    temp2 = (byte)((data[counter + 1]) & (byte)0x0f);
                    temp = (ushort)((data[counter] >> 5) + ((data[counter + 1] & (byte)0xf0) >> 1) + EEPROMWRITE);
                    if (temp2 == 0)
                    {
                        temp2++;
                    }
                    if (temp1 == 0)
                    {
                        temp1++;
                    }
                    try
                    {
                        monthvalues.values[i].Date = new DateTime(temp, temp2, temp1);
                    }
                    catch
                    {

                    }

                    counter += 2;

                    tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                    monthvalues.values[i].Volume = tempdata;

                    tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                    monthvalues.values[i].Heatenergy = tempdata;

                    tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                    monthvalues.values[i].Coldenergy = tempdata;
                }
            }
            else
            {
                for (int i = start; i < end; i++)
                {
                    tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                    monthvalues.values[i].Tariff1 = tempdata;

                    tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                    monthvalues.values[i].Tariff2 = tempdata;

                    tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                    monthvalues.values[i].Impulscounter1 = tempdata;

                    tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                    monthvalues.values[i].Impulscounter2 = tempdata;
                }
            }
            return monthvalues;
        }
        /// <summary>
        /// Parses steps 6 and 7 of the month read into the unit and configuration fields of
        /// monthvalues. Any state other than 0 or 1 returns the object unchanged.
        /// </summary>
        private DD_Meter_V01.MonthValues ReadMonthValues_PutInCurrentUnits_handleanswer(byte[] data, DD_Meter_V01.MonthValues monthvalues, int state)
        {
            DD_SS2wmbus.SetupLists setuplist = new DD_SS2wmbus.SetupLists();
            if (state == 0)
            {
                int counter = 0;
                monthvalues.volume_unit = -1;
                // Two little-endian 16-bit values. If data is too short, the exception fires
                // before the assignment, and the field keeps the -1 written just before.
                monthvalues.volume_unit = (ushort)(data[counter++] + (data[counter++] << 8));

                monthvalues.energy_unit = -1;
                monthvalues.energy_unit = (ushort)(data[counter++] + (data[counter++] << 8));
            }
            else if (state == 1)
            {
                byte counter = 0;
                monthvalues.TAR_Option1 = (byte)(data[counter++]);
                monthvalues.TAR_Option2 = (byte)(data[counter++]);
                // Levels are 16-bit little-endian, e.g. 0xE8, 0x03 gives 1000.
                monthvalues.TAR_Level1 = (ushort)((byte)(data[counter++]) + ((byte)(data[counter++]) << 8));
                monthvalues.TAR_Level2 = (ushort)((byte)(data[counter++]) + ((byte)(data[counter++]) << 8));

                // The last four bytes are the list value and the unit setting for input 1, then
                // the same pair for input 2.
                monthvalues.impuls_input_IWRT_List_Value1 = (byte)(data[counter++]);
                monthvalues.impuls_input_Unit_setting_1 = (byte)(data[counter++]);
                monthvalues.impuls_input_IWRT_List_Value2 = (byte)(data[counter++]);
                monthvalues.impuls_input_Unit_setting_2 = (byte)(data[counter++]);
            }

            return monthvalues;
        }

        private DD_Meter_V01.MonthValues ReadMonthValuesTelegram_handleanswer(byte[] data, DD_Meter_V01.MonthValues monthvalues, byte u8Part)
        {
            byte counter = 0;
            byte temp1, temp2;
            ushort temp;
            uint tempdata;
            int i;

            switch (u8Part)
            {
                case 0:
                    for (i = 0; i < monthvalues.stichtagswerte.Count; i++)
                    {
                        temp1 = (byte)(data[counter] & (byte)0x1f);
                        temp2 = (byte)((data[counter + 1]) & (byte)0x0f);
                        temp = (ushort)((data[counter] >> 5) + ((data[counter + 1] & (byte)0xf0) >> 1) + EEPROMWRITE);
                        if (temp2 == 0)
                        {
                            temp2++;
                        }
                        if (temp1 == 0)
                        {
                            temp1++;
                        }
                        try
                        {
                            monthvalues.stichtagswerte[i].Date = new DateTime(temp, temp2, temp1);
                        }
                        catch
                        {

                        }
                        counter += 2;

                        tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.stichtagswerte[i].Volume = tempdata;

                        tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.stichtagswerte[i].Heatenergy = tempdata;

                        tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.stichtagswerte[i].Coldenergy = tempdata;

                    }
                    for (int i1 = 0; i1 < 8; i1++)
                    {
                        temp1 = (byte)(data[counter] & (byte)0x1f);
                        temp2 = (byte)((data[counter + 1]) & (byte)0x0f);
                        temp = (ushort)((data[counter] >> 5) + ((data[counter + 1] & (byte)0xf0) >> 1) + EEPROMWRITE);
                        if (temp2 == 0)
                        {
                            temp2++;
                        }
                        if (temp1 == 0)
                        {
                            temp1++;
                        }
                        try
                        {
                            monthvalues.values[i1].Date = new DateTime(temp, temp2, temp1);
                        }
                        catch
                        {

                        }

                        counter += 2;

                        tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.values[i1].Volume = tempdata;

                        tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.values[i1].Heatenergy = tempdata;

                        tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.values[i1].Coldenergy = tempdata;
                    }
                    break;
                case 1:
                    for (int i1 = 8; i1 < 18; i1++)
                    {
                        temp1 = (byte)(data[counter] & (byte)0x1f);
                        temp2 = (byte)((data[counter + 1]) & (byte)0x0f);
                        temp = (ushort)((data[counter] >> 5) + ((data[counter + 1] & (byte)0xf0) >> 1) + EEPROMWRITE);
                        if (temp2 == 0)
                        {
                            temp2++;
                        }
                        if (temp1 == 0)
                        {
                            temp1++;
                        }
                        try
                        {
                            monthvalues.values[i1].Date = new DateTime(temp, temp2, temp1);
                        }
                        catch
                        {

                        }
                        counter += 2;

                        tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.values[i1].Volume = tempdata;

                        tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.values[i1].Heatenergy = tempdata;

                        tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.values[i1].Coldenergy = tempdata;

                    }
                    break;
                case 2:
                    for (i = 0; i < monthvalues.stichtagswerte.Count; i++)
                    {
                        tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.stichtagswerte[i].Tariff1 = tempdata;

                        tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.stichtagswerte[i].Tariff2 = tempdata;

                        tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.stichtagswerte[i].Impulscounter1 = tempdata;

                        tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.stichtagswerte[i].Impulscounter2 = tempdata;
                    }
                    for (int i1 = 0; i1 < 6; i1++)
                    {

                        tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.values[i1].Tariff1 = tempdata;

                        tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.values[i1].Tariff2 = tempdata;

                        tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.values[i1].Impulscounter1 = tempdata;

                        tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.values[i1].Impulscounter2 = tempdata;
                    }
                    tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                    monthvalues.values[6].Tariff1 = tempdata;
                    tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                    monthvalues.values[6].Tariff2 = tempdata;
                    tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                    monthvalues.values[6].Impulscounter1 = tempdata;
                    break;
                case 3:
                    tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                    monthvalues.values[6].Impulscounter2 = tempdata;
                    for (int i1 = 7; i1 < 15; i1++)
                    {
                        tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.values[i1].Tariff1 = tempdata;

                        tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.values[i1].Tariff2 = tempdata;

                        tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.values[i1].Impulscounter1 = tempdata;

                        tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.values[i1].Impulscounter2 = tempdata;
                    }
                    tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                    monthvalues.values[15].Tariff1 = tempdata;
                    tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                    monthvalues.values[15].Tariff2 = tempdata;
                    break;
                case 4:
                    tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                    monthvalues.values[15].Impulscounter1 = tempdata;
                    tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                    monthvalues.values[15].Impulscounter2 = tempdata;
                    for (int i1 = 16; i1 < 18; i1++)
                    {
                        tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.values[i1].Tariff1 = tempdata;

                        tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.values[i1].Tariff2 = tempdata;

                        tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.values[i1].Impulscounter1 = tempdata;

                        tempdata = (uint)(data[counter++] + (data[counter++] << 8) + (data[counter++] << 16) + (data[counter++] << 24));
                        monthvalues.values[i1].Impulscounter2 = tempdata;
                    }

                    break;
            }

            return monthvalues;
        }

        #endregion
        #region
        /// <summary>
        /// Runs when a pending step got no answer in time. RetryCounter is compared before it is
        /// incremented. With Retries = 3, the ticks that see 0, 1 and 2 resend, and the fourth tick
        /// reports D_NOANSWER under the pending command. Any answer resets the count in
        /// RalbevelDevice_ReceivedData.
        /// </summary>
        public override void tiRetry_Tick(Object sender, EventArgs e)
        {
            // Stopped first. The branches below re-enable it only when they resend.
            tiRetry.Enabled = false;
            if (RetryCounter++ >= Retries)
            {
                // communicationState is not cleared here, so the pending command code stays set
                // after the no-answer report.
                On_eDeviceDataReceived(sender, communicationState, DD_General.D_NOANSWER);
            }
            else
            {

                // Only the month read and its telegram variant are resent. For any other pending
                // command, a tick still under the limit does nothing further.
                switch (communicationState)
                {
                    case READMONTHVALUES:
                        switch (internal_commuciationState)
                        {
                            // The STEP pair reported here is the step index before the resend,
                            // counted out of 7. Resending step 1 calls ReadMonthValues, which
                            // rebuilds monthvalues and resets currentStep. The later steps resend
                            // with the stored adress and keep what was already parsed.
                            case READMONTHVALUES_1:
                                On_eDeviceDataReceived(sender, STEP, new byte[2] { 0, 7 });
                                tiRetry.Enabled = true;
                                ReadMonthValues(adress);
                                break;
                            case READMONTHVALUES_2:
                                On_eDeviceDataReceived(sender, STEP, new byte[2] { 1, 7 });
                                tiRetry.Enabled = true;
                                ReadMonthValues2(adress);
                                break;
                            case READMONTHVALUES_3:
                                On_eDeviceDataReceived(sender, STEP, new byte[2] { 2, 7 });
                                tiRetry.Enabled = true;
                                ReadMonthValues3(adress);
                                break;
                            case READMONTHVALUES_4:
                                On_eDeviceDataReceived(sender, STEP, new byte[2] { 3, 7 });
                                tiRetry.Enabled = true;
                                ReadMonthValues4(adress);
                                break;
                            case READMONTHVALUES_5:
                                On_eDeviceDataReceived(sender, STEP, new byte[2] { 4, 7 });
                                tiRetry.Enabled = true;
                                ReadMonthValues5(adress);
                                break;
                            case READMONTHVALUES_6:
                                On_eDeviceDataReceived(sender, STEP, new byte[2] { 5, 7 });
                                tiRetry.Enabled = true;
                                ReadMonthValues6(adress);
                                break;
                            case READMONTHVALUES_7:
                                On_eDeviceDataReceived(sender, STEP, new byte[2] { 6, 7 });
                                tiRetry.Enabled = true;
                                ReadMonthValues7(adress);
                                break;
                        }
                        break;
                    case READMONTHVALUESTELEGRAM:
                        switch (internal_commuciationState)
                        {
                            // Telegram parts 2 to 5 are requested again with their part index. No
                            // progress pair is reported on these retries.
                            case READMONTHVALUESTELEGRAM_2:
                                tiRetry.Enabled = true;
                                ReadMonthValuesTelegram2(adress);
                                break;
                            case READMONTHVALUESTELEGRAM_3:
                                tiRetry.Enabled = true;
                                ReadMonthValuesTelegram3(adress);
                                break;
                            case READMONTHVALUESTELEGRAM_4:
                                tiRetry.Enabled = true;
                                ReadMonthValuesTelegram4(adress);
                                break;
                            case READMONTHVALUESTELEGRAM_5:
                                tiRetry.Enabled = true;
                                ReadMonthValuesTelegram5(adress);
                                break;
                        }
                        break;
                }
            }
        }
        #endregion
    }
}
