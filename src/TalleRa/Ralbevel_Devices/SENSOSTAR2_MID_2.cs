/*
 * Reads meter data over an M-Bus link as chains of requests and answers. Each Read method stores a
 * command code in communicationState, and for multi-step reads also a sub-step code in
 * internal_commuciationState. It then arms tiNoDevice and sends one EEPROM, current-value or
 * telegram request through Mbus_Communicator. RalbevelDevice_ReceivedData switches on those codes,
 * parses the answer into the shared monthvalues or impulssettings object, reports progress as STEP
 * events and sends the next request, so a chain advances one answer at a time. The last step
 * passes the finished object to On_eDeviceDataReceived and sets communicationState to 0.
 * tiRetry_Tick resends the pending month-value sub-step, and starting another read mid-chain
 * overwrites the shared fields.
 */
using System;
using System.Collections.Generic;
using TalleRa.Ralbevel_Devices.DeviceDefinitions;
using TalleRa.ES_Device_Communication;

namespace TalleRa.Ralbevel_Devices
{
    public class SENSOSTAR2_MID_2 : Generation3
    {
        /// <summary>
        /// Signature for eRaiseException: the sender, the exception message and the command code
        /// that was active in communicationState when the exception happened.
        /// </summary>
        public delegate void ExceptionHappend(object sender, string exception, int command);

        /// <summary>
        /// Raised from RalbevelDevice_ReceivedData when parsing an answer throws
        /// IndexOutOfRangeException, which happens when the answer is shorter than the layout being
        /// read. The link is closed just before the event is raised.
        /// </summary>
        public event ExceptionHappend eRaiseException;

        /// <summary>
        /// Command codes stored in communicationState. RalbevelDevice_ReceivedData and tiRetry_Tick
        /// switch on them, and they are passed to On_eDeviceDataReceived so a subscriber can tell
        /// which request an answer belongs to.
        /// </summary>
        public const int READERRORLOG = 4001;

        public const int READCALIBRATION1 = 4002;

        public const int READCALIBRATION2 = 4003;

        public const int READDEVPAR = 4004;

        public const int READDEVICELOOPS = 4005;

        public const int READMONTHVALUES = 4006;

        /// <summary>
        /// Sub-step codes for the seven-request month-value chain, held in
        /// internal_commuciationState. Each one is the parent code 4006 with the step digit
        /// appended, so 40061 is step 1 and 40067 is step 7.
        /// </summary>
        private const int READMONTHVALUES_1 = 40061;

        private const int READMONTHVALUES_2 = 40062;

        private const int READMONTHVALUES_3 = 40063;

        private const int READMONTHVALUES_4 = 40064;

        private const int READMONTHVALUES_5 = 40065;

        private const int READMONTHVALUES_6 = 40066;

        private const int READMONTHVALUES_7 = 40067;

        public const int READBOOT = 4007;

        public const int READBOOTOTHER = 4008;

        public const int READFERNUMRW = 4009;

        public const int READVERSIONNOINTERN = 4010;

        public const int DEVICECLOSED = 4011;

        public const int WRITEBOOT = 4012;

        public const int WRITEDEVICEDATA1 = 4013;

        public const int WRITEDEVICEDATA2 = 4014;

        public const int WRITEDEVICEPARAMETERDATA = 4015;

        public const int WRITEDEVICELOOPS = 4016;

        public const int WRITEOTHERDATA = 4017;

        public const int READCONVALUE = 4018;

        public const int WRITECONVALUES = 4019;

        public const int WRITESETUPDATA = 4020;

        public const int WRITEADJUSTMENTVALUES = 4021;

        public const int MAKEADCADJUST = 4022;

        public const int MAKEADCADJUST_UPDATE = 4023;

        public const int READTEMPVALUES = 4025;

        public const int READSERIALNO = 4026;

        public const int READSIF = 4027;

        public const int UPDATECALCADC = 4028;

        private const int MAKEADCADJUST1 = 4029;

        private const int MAKEADCADJUST2 = 4030;

        public const int MAKEADCADJUSTSTEP = 4031;

        public const int READVERSIONNO = 4032;

        /// <summary>
        /// Month values read as five M-Bus telegrams instead of raw EEPROM blocks. The sub-step
        /// codes 40331 to 40335 map to telegram parts 0 to 4.
        /// </summary>
        public const int READMONTHVALUESTELEGRAM = 4033;

        private const int READMONTHVALUESTELEGRAM_1 = 40331;

        private const int READMONTHVALUESTELEGRAM_2 = 40332;

        private const int READMONTHVALUESTELEGRAM_3 = 40333;

        private const int READMONTHVALUESTELEGRAM_4 = 40334;

        private const int READMONTHVALUESTELEGRAM_5 = 40335;

        public const int READRADIOVERSIONNO = 4034;

        public const int READIMPULSSETTINGS = 4035;

        /// <summary>
        /// Sub-steps of the impulse-settings chain: one EEPROM read, then two current-value reads.
        /// </summary>
        public const int READIMPULSSETTINGS_1 = 40351;

        public const int READIMPULSSETTINGS_2 = 40352;

        public const int READIMPULSSETTINGS_3 = 40353;

        public const int READTARIFFSETTINGS = 4036;

        public const int READMAXTEMPVALUES = 4037;

        public const int NUMBEROFSETUPSTEPS = 12;
        /// <summary>
        /// Sub-step of the chain that is currently running. It is read together with
        /// communicationState, because the outer code alone does not say which block the next
        /// answer holds.
        /// </summary>
        int internal_commuciationState;

        /// <summary>
        /// Meter address saved at the start of a chain, so the receive handler and tiRetry_Tick can
        /// send the follow-up request to the same device.
        /// </summary>
        byte adress;

        /// <summary>
        /// Accumulator shared by every step of both month-value chains. Each step fills its own
        /// part and returns the same object, which is reported only after the last step.
        /// </summary>
        DD_Meter_V01.MonthValues monthvalues;

        /// <summary>
        /// Accumulator for the impulse-settings chain. It is replaced at the start of the chain and
        /// filled by three answers.
        /// </summary>
        DD_Meter_V01.ImpulsInputSettings impulssettings;

        /// <summary>
        /// Created in the constructor with a 1000 ms interval.
        /// </summary>
        private System.Timers.Timer tiNextStep1Second;

        private System.Timers.Timer tiNextStepWriteSetup;

        /// <summary>
        /// Progress counter for the month-value and impulse chains. It is set to 1 at the start and
        /// increased once per answer before the STEP event, so the final answer reports currentStep
        /// equal to endStep.
        /// </summary>
        int currentStep;

        int endStep;

        Functions.Help_Functions hlpFunctions;

        /// <summary>
        /// Passes the communicator to the base class, then creates the helper object and two timers
        /// with 1000 ms and 50 ms intervals.
        /// </summary>
        public SENSOSTAR2_MID_2(MBusCommunicator mbus_Communicator) : base(mbus_Communicator)
        {
            hlpFunctions = new TalleRa.Functions.Help_Functions();
            tiNextStep1Second = new System.Timers.Timer();
            tiNextStep1Second.Interval = 1000;
            tiNextStepWriteSetup = new System.Timers.Timer();
            tiNextStepWriteSetup.Interval = 50;
        }

        /// <summary>
        /// Single entry point for every answer to a request sent by this class. Each case parses
        /// the bytes for the pending sub-step and then either sends the next request or reports the
        /// result and sets communicationState to 0.
        /// </summary>
        public override void RalbevelDevice_ReceivedData(object sender, string e, byte[] data, byte length)
        {
            try
            {
                // An answer arrived, so the retry count starts again and the pending retry tick is
                // cancelled; otherwise tiRetry_Tick would resend the request that was just
                // answered.
                RetryCounter = 0;
                tiRetry.Enabled = false;

                base.RalbevelDevice_ReceivedData(sender, e, data, length);

                // Answers whose message string contains "SOMETHING" skip the dispatch below. For
                // those, only the retry reset and the base handler run, and the chain does not
                // advance.
                if (!e.Contains("SOMETHING"))
                {
                    switch (this.communicationState)
                    {
                        case READSERIALNO:
                            // The result is reported before communicationState is set to 0, so the
                            // subscriber receives READSERIALNO as the command code.
                            On_eDeviceDataReceived(sender, this.communicationState, this.ReadSerialNo_handleanswer(data)); this.communicationState = 0;
                            break;
                        case READERRORLOG:
                            On_eDeviceDataReceived(sender, this.communicationState, this.ReadErrorLog_handleanswer(data)); this.communicationState = 0;
                            break;
                        // The counter starts at 1 with endStep 4. The three answers raise it to 2,
                        // 3 and 4, giving STEP events {2,4}, {3,4} and {4,4}.
                        case READIMPULSSETTINGS:
                            currentStep++;
                            switch (this.internal_commuciationState)
                            {
                                case READIMPULSSETTINGS_1:
                                    // The first answer holds the four setting bytes. The request
                                    // sent next is ReadImpulsInputSettings_1, which sets the
                                    // sub-state to READIMPULSSETTINGS_2, so method suffixes run
                                    // one behind sub-state suffixes.
                                    this.impulssettings = ReadImpulssettings_handleanswer(data);
                                    On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)this.currentStep, (byte)this.endStep });
                                    ReadImpulsInputSettings_1(adress);
                                    break;
                                case READIMPULSSETTINGS_2:
                                    // The answer to current-value request 7 becomes
                                    // impulsregister1. The other fields read in step 1 stay as
                                    // they are.
                                    this.impulssettings.impulsregister1 = ReadRegister_handleanswer(data);

                                    On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)this.currentStep, (byte)this.endStep });

                                    ReadImpulsInputSettings_2(adress);
                                    break;
                                case READIMPULSSETTINGS_3:
                                    this.impulssettings.impulsregister2 = ReadRegister_handleanswer(data);
                                    // The finished settings are reported under READIMPULSSETTINGS
                                    // before the final {4,4} STEP event, and then the chain ends
                                    // by setting communicationState to 0.
                                    On_eDeviceDataReceived(sender, this.communicationState, impulssettings);

                                    On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)this.currentStep, (byte)this.endStep });

                                    this.communicationState = 0;
                                    break;
                            }

                            break;

                        case READTARIFFSETTINGS:
                            On_eDeviceDataReceived(sender, this.communicationState, ReadTariffssettings_handleanswer(data)); this.communicationState = 0;
                            break;
                        case READMONTHVALUES:
                            // The counter starts at 1 with endStep 8. The seven answers raise it
                            // to 2 through 8, so the STEP events run from {2,8} to {8,8}.
                            currentStep++;
                            switch (this.internal_commuciationState)
                            {
                                case READMONTHVALUES_1:
                                    // Block 1: two reference-date records, then months 0 to 7.
                                    // Each record is 14 bytes (2 date bytes and three 32-bit
                                    // values), so the block is 10 × 14 = 140 bytes.
                                    monthvalues = ReadMonthValues_handleanswer(data, monthvalues, true, false, 0, 8);
                                    On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)this.currentStep, (byte)this.endStep });

                                    ReadMonthValues2(adress);
                                    break;
                                case READMONTHVALUES_2:
                                    // Block 2: months 8 to 17, with no reference-date records, so
                                    // parsing starts at byte 0.
                                    monthvalues = ReadMonthValues_handleanswer(data, monthvalues, false, false, 8, 18);
                                    On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)this.currentStep, (byte)this.endStep });
                                    ReadMonthValues3(adress);
                                    break;
                                case READMONTHVALUES_3:
                                    // Block 3 switches to 16-byte tariff/impulse records (four
                                    // 32-bit values, no date): two reference-date records, then
                                    // months 0 to 6, which is 9 × 16 = 144 bytes.
                                    monthvalues = ReadMonthValues_handleanswer(data, monthvalues, true, true, 0, 7);
                                    On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)this.currentStep, (byte)this.endStep });
                                    ReadMonthValues4(adress);
                                    break;
                                case READMONTHVALUES_4:
                                    // Blocks 4 and 5 continue the tariff/impulse records for
                                    // months 7 to 15 and then 16 to 17.
                                    monthvalues = ReadMonthValues_handleanswer(data, monthvalues, false, true, 7, 16);
                                    On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)this.currentStep, (byte)this.endStep });
                                    ReadMonthValues5(adress);
                                    break;
                                case READMONTHVALUES_5:
                                    monthvalues = ReadMonthValues_handleanswer(data, monthvalues, false, true, 16, 18);
                                    On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)this.currentStep, (byte)this.endStep });
                                    ReadMonthValues6(adress);
                                    break;
                                case READMONTHVALUES_6:
                                    // State 0 reads the volume and energy unit words. State 1, in
                                    // the next step, reads the tariff options and the
                                    // impulse-input settings.
                                    monthvalues = ReadMonthValues_PutInCurrentUnits_handleanswer(data, monthvalues, 0);
                                    On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)this.currentStep, (byte)this.endStep });
                                    ReadMonthValues7(adress);
                                    break;
                                case READMONTHVALUES_7:
                                    monthvalues = ReadMonthValues_PutInCurrentUnits_handleanswer(data, monthvalues, 1);
                                    On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)this.currentStep, (byte)this.endStep });
                                    // The finished month values are reported under
                                    // READMONTHVALUES, and only then is communicationState set to
                                    // 0.
                                    On_eDeviceDataReceived(sender, this.communicationState, monthvalues); this.communicationState = 0;
                                    break;
                            }

                            break;

                        case READMONTHVALUESTELEGRAM:
                            // This chain reports fixed step numbers {1,5} to {5,5} instead of
                            // using currentStep. It re-arms tiRetry before each follow-up request,
                            // so a lost answer makes tiRetry_Tick resend that part. The last
                            // answer does not re-arm it.
                            switch (this.internal_commuciationState)
                            {
                                case READMONTHVALUESTELEGRAM_1:
                                    // The byte argument is the telegram part (0 to 4) and selects
                                    // the layout in ReadMonthValuesTelegram_handleanswer. It
                                    // matches the part number sent with the request.
                                    monthvalues = ReadMonthValuesTelegram_handleanswer(data, monthvalues, (byte)0);
                                    On_eDeviceDataReceived(sender, STEP, new byte[] { (byte)1, (byte)5 }); tiRetry.Enabled = true;

                                    ReadMonthValuesTelegram2(adress);
                                    break;
                                case READMONTHVALUESTELEGRAM_2:
                                    monthvalues = ReadMonthValuesTelegram_handleanswer(data, monthvalues, (byte)1);
                                    On_eDeviceDataReceived(sender, STEP, new byte[] { (byte)2, (byte)5 }); tiRetry.Enabled = true;
                                    ReadMonthValuesTelegram3(adress);
                                    break;
                                case READMONTHVALUESTELEGRAM_3:
                                    monthvalues = ReadMonthValuesTelegram_handleanswer(data, monthvalues, (byte)2);
                                    On_eDeviceDataReceived(sender, STEP, new byte[] { (byte)3, (byte)5 }); tiRetry.Enabled = true;
                                    ReadMonthValuesTelegram4(adress);
                                    break;
                                case READMONTHVALUESTELEGRAM_4:
                                    monthvalues = ReadMonthValuesTelegram_handleanswer(data, monthvalues, (byte)3);
                                    On_eDeviceDataReceived(sender, STEP, new byte[] { (byte)4, (byte)5 }); tiRetry.Enabled = true;
                                    ReadMonthValuesTelegram5(adress);
                                    break;
                                case READMONTHVALUESTELEGRAM_5:
                                    monthvalues = ReadMonthValuesTelegram_handleanswer(data, monthvalues, (byte)4);
                                    On_eDeviceDataReceived(sender, STEP, new byte[] { (byte)5, (byte)5 });
                                    // The assembled month values are reported under
                                    // READMONTHVALUESTELEGRAM before the state is set to 0.
                                    On_eDeviceDataReceived(sender, this.communicationState, monthvalues);
                                    this.communicationState = 0;
                                    break;
                            }
                            break;
                    }
                }
            }
            catch (System.IndexOutOfRangeException exc)
            {
                if (eRaiseException != null)
                {
                    Mbus_Communicator.CloseCommunication();
                    eRaiseException.Invoke(this, exc.Message, this.communicationState);
                }
            }
        }

        #region Read
        /// <summary>
        /// Requests 25 ushort words (50 bytes) of EEPROM starting at 801. ReadErrorLog_handleanswer
        /// decodes the answer.
        /// </summary>
        public override void ReadErrorLog(byte PbAdress)
        {
            this.tiNoDevice.Enabled = true;
            this.communicationState = READERRORLOG;
            this.communicationState_Write = 0;
            Mbus_Communicator.EEPROMRead(PbAdress, 801, sizeof(ushort) * 25);
        }

        public void ReadImpulsInputSettings(byte PbAdress)
        {
            // The address is saved because the two follow-up requests are sent from the receive
            // handler, which has no address parameter.
            adress = PbAdress;
            // A new object is created so that values from an earlier run do not carry into this
            // one.
            impulssettings = new DD_Meter_V01.ImpulsInputSettings();

            //Erster Schritt der Bearbeitung der Seite
            currentStep = 1;
            //Letzter Schritt der Bearbeitung der Seite, hängt von DD ab Sensonic 36 hat z.b. andere EEPROM
            endStep = 4;

            this.tiNoDevice.Enabled = true;
            this.communicationState = READIMPULSSETTINGS;
            this.internal_commuciationState = READIMPULSSETTINGS_1;
            this.communicationState_Write = 0;
            // Four bytes from EEPROM 176: input-value and unit bytes for two inputs. These are the
            // same bytes that ReadMonthValues7 reads at offset 6 of its 10-byte block at 170.
            Mbus_Communicator.EEPROMRead(PbAdress, 176, sizeof(UInt16) * 2);
        }

        /// <summary>
        /// Second request of the impulse chain: current-value read 7. Its answer is stored as
        /// impulsregister1.
        /// </summary>
        public void ReadImpulsInputSettings_1(byte PbAdress)
        {

            this.tiNoDevice.Enabled = true;
            this.communicationState = READIMPULSSETTINGS;
            this.internal_commuciationState = READIMPULSSETTINGS_2;
            this.communicationState_Write = 0;
            Mbus_Communicator.ReadCurrentValues(PbAdress, 7);
        }
        /// <summary>
        /// Third and last request of the impulse chain: current-value read 8. Its answer is stored
        /// as impulsregister2 and completes the settings.
        /// </summary>
        public void ReadImpulsInputSettings_2(byte PbAdress)
        {

            this.tiNoDevice.Enabled = true;
            this.communicationState = READIMPULSSETTINGS;
            this.internal_commuciationState = READIMPULSSETTINGS_3;
            this.communicationState_Write = 0;
            Mbus_Communicator.ReadCurrentValues(PbAdress, 8);
        }

        /// <summary>
        /// Six bytes from EEPROM 170. By the layout ReadMonthValues7 uses, these are two option
        /// bytes and two 16-bit levels. The answer is decoded in one step by
        /// ReadTariffssettings_handleanswer.
        /// </summary>
        public void ReadReadtarifSettings(byte PbAdress)
        {
            this.tiNoDevice.Enabled = true;
            this.communicationState = READTARIFFSETTINGS;
            this.communicationState_Write = 0;
            Mbus_Communicator.EEPROMRead(PbAdress, 170, sizeof(UInt16) * 3);
        }

        /// <summary>
        /// Copies the first four answer bytes in order: input value 1, unit 1, input value 2, unit
        /// 2. An answer shorter than four bytes throws an index error, which the receive handler
        /// catches.
        /// </summary>
        private DD_Meter_V01.ImpulsInputSettings ReadImpulssettings_handleanswer(byte[] data)
        {
            DD_Meter_V01.ImpulsInputSettings readImpulsInputSettings = new DD_Meter_V01.ImpulsInputSettings();

            int pos = 0;
            readImpulsInputSettings.IMP_IWRT1 = data[pos++];
            readImpulsInputSettings.IMP_Unit1 = data[pos++];
            readImpulsInputSettings.IMP_IWRT2 = data[pos++];
            readImpulsInputSettings.IMP_Unit2 = data[pos++];
            return readImpulsInputSettings;
        }

        public override void ReadSerialNo(byte Adress)
        {
            this.tiNoDevice.Enabled = true;

            this.communicationState = READSERIALNO;
            this.communicationState_Write = 0;
            // Reads one 32-bit word from EEPROM 138. ReadSerialNo_handleanswer turns it into
            // decimal text.
            Mbus_Communicator.EEPROMRead(Adress, 138, sizeof(uint));
        }

        public override void ReadMonthValues(byte Adress)
        {
            this.internal_mode = false;
            this.adress = Adress;
            this.monthvalues = new DD_Meter_V01.MonthValues();
            // -1 marks the unit fields as not yet read. Steps 6 and 7 overwrite them, so they stay
            // -1 only if the chain stops early.
            this.monthvalues.impuls_input_Unit_setting_1 = -1;
            this.monthvalues.impuls_input_Unit_setting_2 = -1;
            this.monthvalues.volume_unit = -1;
            this.monthvalues.energy_unit = -1;
            //Erster Schritt der Bearbeitung der Seite
            currentStep = 1;
            //Letzter Schritt der Bearbeitung der Seite, hängt von DD ab Sensonic 36 hat z.b. andere EEPROM
            endStep = 6 + 2;

            //Monatsdaten sind in zwei Blöcken a 10 Monate organisiert. 
            //Zusätzlich bin ich jeweils noch ein Monat "zurückgegangen" um den Vormonat zu betrachten
            this.monthvalues.stichtagswerte = new List<DD_Meter_V01.MonthValueLine>();
            // The handlers index these lists by position and loop over stichtagswerte.Count, so
            // they need exactly 2 reference-date lines and 18 month lines. Line numbers start at
            // 1.
            for (int i = 0; i < 2; i++)
            {
                this.monthvalues.stichtagswerte.Add(new DD_Meter_V01.MonthValueLine());
                this.monthvalues.stichtagswerte[i].Line = i + 1;
            }
            this.monthvalues.values = new List<DD_Meter_V01.MonthValueLine>();
            for (int i = 0; i < 18; i++)
            {
                this.monthvalues.values.Add(new DD_Meter_V01.MonthValueLine());
                this.monthvalues.values[i].Line = i + 1;
            }

            this.communicationState = READMONTHVALUES;
            this.communicationState_Write = 0;
            internal_commuciationState = READMONTHVALUES_1;
            this.tiNoDevice.Enabled = true;

            // (2 + 8) × (2 + 3 × 4) = 140 bytes: two reference-date records and eight month
            // records of 14 bytes each.
            Mbus_Communicator.EEPROMRead(Adress, 400, (2 + 8) * (sizeof(ushort) + sizeof(uint) * 3));
        }

        /// <summary>
        /// Step 2 continues right after block 1: 400 + 140 = 540. It asks for 10 × 14 + 1 = 141
        /// bytes, and the handler parses records for months 8 to 17.
        /// </summary>
        private void ReadMonthValues2(byte Adress)
        {
            this.adress = Adress;
            this.communicationState = READMONTHVALUES;
            this.communicationState_Write = 0;
            internal_commuciationState = READMONTHVALUES_2;
            this.tiNoDevice.Enabled = true;
            Mbus_Communicator.EEPROMRead(Adress, 540, (18 - 8) * (sizeof(ushort) + sizeof(uint) * 3) + 1);
        }

        /// <summary>
        /// Step 3 reads the tariff/impulse area at 1000: (2 + 7) × 4 × 4 = 144 bytes, for two
        /// reference-date records and months 0 to 6.
        /// </summary>
        private void ReadMonthValues3(byte Adress)
        {
            this.adress = Adress;
            this.communicationState = READMONTHVALUES;
            this.communicationState_Write = 0;
            internal_commuciationState = READMONTHVALUES_3;
            this.tiNoDevice.Enabled = true;
            Mbus_Communicator.EEPROMRead(Adress, 1000, (2 + 7) * sizeof(uint) * 4);
        }

        /// <summary>
        /// Step 4 continues at 1000 + 144 = 1144 with 9 × 16 = 144 bytes for months 7 to 15.
        /// </summary>
        private void ReadMonthValues4(byte Adress)
        {
            this.adress = Adress;
            this.communicationState = READMONTHVALUES;
            this.communicationState_Write = 0;
            internal_commuciationState = READMONTHVALUES_4;
            this.tiNoDevice.Enabled = true;
            Mbus_Communicator.EEPROMRead(Adress, 1144, (16 - 7) * sizeof(uint) * 4);
        }

        /// <summary>
        /// Step 5 continues at 1144 + 144 = 1288 with 2 × 16 = 32 bytes for months 16 and 17.
        /// </summary>
        private void ReadMonthValues5(byte Adress)
        {
            this.adress = Adress;
            this.communicationState = READMONTHVALUES;
            this.communicationState_Write = 0;
            internal_commuciationState = READMONTHVALUES_5;
            this.tiNoDevice.Enabled = true;
            Mbus_Communicator.EEPROMRead(Adress, 1288, (18 - 16) * sizeof(uint) * 4);
        }
        /// <summary>
        /// Step 6 reads four bytes at 114: the volume unit word, then the energy unit word.
        /// </summary>
        private void ReadMonthValues6(byte Adress)
        {
            this.adress = Adress;
            this.communicationState = READMONTHVALUES;
            this.communicationState_Write = 0;
            internal_commuciationState = READMONTHVALUES_6;
            this.tiNoDevice.Enabled = true;
            Mbus_Communicator.EEPROMRead(Adress, 114, 2 + 2);
        }
        /// <summary>
        /// Step 7 reads 10 bytes at 170: two option bytes, two 16-bit levels, then the input-value
        /// and unit bytes for the two impulse inputs.
        /// </summary>
        private void ReadMonthValues7(byte Adress)
        {
            this.adress = Adress;
            this.communicationState = READMONTHVALUES;
            this.communicationState_Write = 0;
            internal_commuciationState = READMONTHVALUES_7;
            this.tiNoDevice.Enabled = true;
            Mbus_Communicator.EEPROMRead(Adress, 170, 1 + 1 + 2 + 2 + 1 + 1 + 1 + 1);
        }
        /// <summary>
        /// Ablesen der Monatswertemitteltelegramme
        /// </summary>
        /// <param name="Adress"></param>
        public override void ReadMonthValuesTelegram(byte Adress)
        {
            // Starts the telegram chain. Unlike ReadMonthValues, it does not set the unit fields
            // to -1 and never reads them. A retry of part 0 comes back here and rebuilds the
            // lists, which is harmless because nothing has been parsed yet.
            this.adress = Adress;
            this.monthvalues = new DD_Meter_V01.MonthValues();

            this.monthvalues.stichtagswerte = new List<DD_Meter_V01.MonthValueLine>();
            for (int i = 0; i < 2; i++)
            {
                this.monthvalues.stichtagswerte.Add(new DD_Meter_V01.MonthValueLine());
                this.monthvalues.stichtagswerte[i].Line = i + 1;
            }
            this.monthvalues.values = new List<DD_Meter_V01.MonthValueLine>();
            for (int i = 0; i < 18; i++)
            {
                this.monthvalues.values.Add(new DD_Meter_V01.MonthValueLine());
                this.monthvalues.values[i].Line = i + 1;
            }
            this.tiNoDevice.Enabled = true;
            this.communicationState = READMONTHVALUESTELEGRAM;
            this.communicationState_Write = 0;
            this.internal_commuciationState = READMONTHVALUESTELEGRAM_1;
            // Part 0 of five. Later parts are requested by the receive handler as each answer
            // arrives.
            Mbus_Communicator.ReadMonthValuesTelegram(Adress, 0);
        }

        private void ReadMonthValuesTelegram2(byte Adress)
        {
            this.adress = Adress;
            this.communicationState = READMONTHVALUESTELEGRAM;
            this.communicationState_Write = 0;
            this.internal_commuciationState = READMONTHVALUESTELEGRAM_2;
            this.tiNoDevice.Enabled = true;
            Mbus_Communicator.ReadMonthValuesTelegram(Adress, 1);
        }
        private void ReadMonthValuesTelegram3(byte Adress)
        {
            this.adress = Adress;
            this.communicationState = READMONTHVALUESTELEGRAM;
            this.communicationState_Write = 0;
            this.internal_commuciationState = READMONTHVALUESTELEGRAM_3;
            this.tiNoDevice.Enabled = true;
            Mbus_Communicator.ReadMonthValuesTelegram(Adress, 2);
        }

        private void ReadMonthValuesTelegram4(byte Adress)
        {
            this.adress = Adress;
            this.communicationState = READMONTHVALUESTELEGRAM;
            this.communicationState_Write = 0;
            this.internal_commuciationState = READMONTHVALUESTELEGRAM_4;
            this.tiNoDevice.Enabled = true;
            Mbus_Communicator.ReadMonthValuesTelegram(Adress, 3);
        }
        private void ReadMonthValuesTelegram5(byte Adress)
        {
            this.adress = Adress;
            this.communicationState = READMONTHVALUESTELEGRAM;
            this.communicationState_Write = 0;
            this.internal_commuciationState = READMONTHVALUESTELEGRAM_5;
            this.tiNoDevice.Enabled = true;
            Mbus_Communicator.ReadMonthValuesTelegram(Adress, 4);
        }

        #endregion

        #region handle_answers

        private string ReadSerialNo_handleanswer(byte[] data)
        {
            // The bytes are little-endian: 0x39, 0x30, 0x00, 0x00 gives 0x3039, which becomes the
            // text "12345".
            int l_value = data[0] + (data[1] << 8) + (data[2] << 16) + (data[3] << 24);
            string l_txt = l_value.ToString();

            return (l_txt);
        }

        /// <summary>
        /// Parses one EEPROM block into monthvalues. With blstichtagswerte, the two reference-date
        /// records come first. bltarifimpulswerte chooses between 14-byte date/volume/heat/cold
        /// records and 16-byte tariff/impulse records. Month records fill values[start] up to
        /// values[end − 1].
        /// </summary>
        private DD_Meter_V01.MonthValues ReadMonthValues_handleanswer(byte[] data, DD_Meter_V01.MonthValues monthvalues, bool blstichtagswerte, bool bltarifimpulswerte, int start, int end)
        {
            // A byte index is enough here: the largest block parsed (steps 3 and 4) is 144 bytes,
            // well under 256.
            byte pos = 0;
            if (blstichtagswerte)
            {
                //Stichtagswerte
                for (int i = 0; i < monthvalues.stichtagswerte.Count; i++)
                {
                    monthvalues.stichtagswerte[i].Line = i + 1;
                    if (!bltarifimpulswerte)
                    {
                        // The date packs into two bytes: day in bits 0–4 of the first byte, and
                        // month in the low nibble of the second. The year offset combines the
                        // first byte's top three bits with the second byte's high nibble. Example:
                        // 0x2F, 0x93 gives day 15, month 3 and year EEPROMWRITE + 1 + 72.
                        byte u8day = (byte)(data[pos] & 31);
                        byte u8month = (byte)(data[pos + 1] & 0x0f);
                        ushort u16year = (ushort)((data[pos] >> 5) + ((data[pos + 1] & 0xf0) >> 1) + EEPROMWRITE);
                        // A zero day or month becomes 1, so an empty date field does not throw.
                        if (u8month == 0) u8month++;
                        if (u8day == 0) u8day++;
                        // Impossible dates, such as month 13 or 31 April, make DateTime throw. The
                        // error is swallowed, and that record's Date is left unchanged while its
                        // values are still read.
                        try
                        {
                            monthvalues.stichtagswerte[i].Date = new DateTime(u16year, u8month, u8day);
                        }
                        catch { }
                        pos += 2;
                        uint value;
                        // C# evaluates the operands left to right, so each pos++ takes the next
                        // byte and the four bytes combine in little-endian order.
                        value = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                        monthvalues.stichtagswerte[i].Volume = value;
                        value = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                        monthvalues.stichtagswerte[i].Heatenergy = value;
                        value = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                        monthvalues.stichtagswerte[i].Coldenergy = value;
                    }
                    else
                    {
                        uint value;
                        value = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                        monthvalues.stichtagswerte[i].Tariff1 = value;
                        value = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                        monthvalues.stichtagswerte[i].Tariff2 = value;
                        value = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                        monthvalues.stichtagswerte[i].Impulscounter1 = value;
                        value = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                        monthvalues.stichtagswerte[i].Impulscounter2 = value;
                    }
                }
            }

            // When reference-date records were parsed above, the month records continue from the
            // pos they left. Otherwise they start at byte 0.
            if (!bltarifimpulswerte)
            {
                for (int i = start; i < end; i++)
                {
                    byte u8day = (byte)(data[pos] & 31);
                    byte u8month = (byte)(data[pos + 1] & 0x0f);
                    ushort u16year = (ushort)((data[pos] >> 5) + ((data[pos + 1] & 0xf0) >> 1) + EEPROMWRITE);
                    if (u8month == 0) u8month++;
                    if (u8day == 0) u8day++;
                    try
                    {
                        monthvalues.values[i].Date = new DateTime(u16year, u8month, u8day);
                    }
                    catch { }
                    pos += 2;
                    uint value;
                    value = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                    monthvalues.values[i].Volume = value;
                    value = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                    monthvalues.values[i].Heatenergy = value;
                    value = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                    monthvalues.values[i].Coldenergy = value;
                }
            }
            else
            {
                for (int i = start; i < end; i++)
                {
                    uint value;
                    value = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                    monthvalues.values[i].Tariff1 = value;
                    value = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                    monthvalues.values[i].Tariff2 = value;
                    value = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                    monthvalues.values[i].Impulscounter1 = value;
                    value = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                    monthvalues.values[i].Impulscounter2 = value;
                }
            }
            return monthvalues;
        }

        /// <summary>
        /// state 0 decodes the four bytes from EEPROM 114 as two little-endian unit words. state 1
        /// decodes the 10-byte block from 170. Any other state returns monthvalues unchanged.
        /// </summary>
        private DD_Meter_V01.MonthValues ReadMonthValues_PutInCurrentUnits_handleanswer(byte[] data, DD_Meter_V01.MonthValues monthvalues, int state)
        {
            TalleRa.Ralbevel_Devices.DeviceDefinitions.DD_SS2_MID_2.SetupLists setupList = new TalleRa.Ralbevel_Devices.DeviceDefinitions.DD_SS2_MID_2.SetupLists();

            if (state == 0)
            {
                int pos;
                pos = 0;
                monthvalues.volume_unit = -1;
                // Two bytes, low byte first, make the unit word: 0x05, 0x00 gives 5.
                monthvalues.volume_unit = (ushort)(data[pos++] + (data[pos++] << 8));
                monthvalues.energy_unit = -1;
                monthvalues.energy_unit = (ushort)(data[pos++] + (data[pos++] << 8));
            }

            if (state == 1)
            {
                byte pos = 0;
                // Byte layout: option 1, option 2, level 1 (2 bytes), level 2 (2 bytes), then
                // input value and unit for input 1 and for input 2.
                monthvalues.TAR_Option1 = data[pos++];
                monthvalues.TAR_Option2 = data[pos++];
                monthvalues.TAR_Level1 = (ushort)(data[pos++] + (data[pos++] << 8));
                monthvalues.TAR_Level2 = (ushort)(data[pos++] + (data[pos++] << 8));
                monthvalues.impuls_input_IWRT_List_Value1 = data[pos++];
                monthvalues.impuls_input_Unit_setting_1 = data[pos++];
                monthvalues.impuls_input_IWRT_List_Value2 = data[pos++];
                monthvalues.impuls_input_Unit_setting_2 = data[pos++];
            }

            return monthvalues;
        }

        /// <summary>
        /// Parses telegram parts 0 to 4. Parts 0 and 1 hold the 14-byte date records in two
        /// 140-byte blocks. Parts 2 to 4 carry one 320-byte stream of 20 tariff/impulse records,
        /// cut into 140, 140 and 40 bytes, so some records are split across telegrams.
        /// </summary>
        private DD_Meter_V01.MonthValues ReadMonthValuesTelegram_handleanswer(byte[] data, DD_Meter_V01.MonthValues monthvalues, byte u8Part)
        {
            byte pos = 0;
            switch (u8Part)
            {
                // Part 0 holds two reference-date records, then months 0 to 7: 10 × 14 = 140
                // bytes.
                case 0:
                    //Stichtagswerte
                    for (int i = 0; i < monthvalues.stichtagswerte.Count; i++)
                    {
                        byte u8day = (byte)(data[pos] & 31);
                        byte u8month = (byte)(data[pos + 1] & 0x0f);
                        ushort u16year = (ushort)((data[pos] >> 5) + ((data[pos + 1] & 0xf0) >> 1) + EEPROMWRITE);
                        if (u8month == 0) u8month++;
                        if (u8day == 0) u8day++;
                        try
                        {
                            monthvalues.stichtagswerte[i].Date = new DateTime(u16year, u8month, u8day);
                        }
                        catch { }
                        pos += 2;
                        uint value;
                        value = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                        monthvalues.stichtagswerte[i].Volume = value;
                        value = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                        monthvalues.stichtagswerte[i].Heatenergy = value;
                        value = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                        monthvalues.stichtagswerte[i].Coldenergy = value;
                    }
                    //Monatswerte 1
                    for (int i = 0; i < 8; i++)
                    {
                        byte u8day = (byte)(data[pos] & 31);
                        byte u8month = (byte)(data[pos + 1] & 0x0f);
                        ushort u16year = (ushort)((data[pos] >> 5) + ((data[pos + 1] & 0xf0) >> 1) + EEPROMWRITE);
                        if (u8month == 0) u8month++;
                        if (u8day == 0) u8day++;
                        try
                        {
                            monthvalues.values[i].Date = new DateTime(u16year, u8month, u8day);
                        }
                        catch { }
                        pos += 2;
                        uint value;
                        value = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                        monthvalues.values[i].Volume = value;
                        value = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                        monthvalues.values[i].Heatenergy = value;
                        value = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                        monthvalues.values[i].Coldenergy = value;
                    }
                    break;

                // Part 1 holds months 8 to 17: 10 × 14 = 140 bytes.
                case 1:
                    //Monatswerte 2
                    for (int i = 8; i < 18; i++)
                    {
                        byte u8day = (byte)(data[pos] & 31);
                        byte u8month = (byte)(data[pos + 1] & 0x0f);
                        ushort u16year = (ushort)((data[pos] >> 5) + ((data[pos + 1] & 0xf0) >> 1) + EEPROMWRITE);
                        if (u8month == 0) u8month++;
                        if (u8day == 0) u8day++;
                        try
                        {
                            monthvalues.values[i].Date = new DateTime(u16year, u8month, u8day);
                        }
                        catch { }
                        pos += 2;
                        uint value;
                        value = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                        monthvalues.values[i].Volume = value;
                        value = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                        monthvalues.values[i].Heatenergy = value;
                        value = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                        monthvalues.values[i].Coldenergy = value;
                    }
                    break;

                // Part 2 holds two reference-date records and months 0 to 5 (128 bytes), then the
                // first three values of month 6, which brings it to 140.
                case 2:
                    //Monatswertedaten 1
                    for (int i = 0; i < monthvalues.stichtagswerte.Count; i++)
                    {
                        uint value;
                        value = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                        monthvalues.stichtagswerte[i].Tariff1 = value;
                        value = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                        monthvalues.stichtagswerte[i].Tariff2 = value;
                        value = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                        monthvalues.stichtagswerte[i].Impulscounter1 = value;
                        value = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                        monthvalues.stichtagswerte[i].Impulscounter2 = value;
                    }
                    // Months 0 to 5 are complete here. Month 6 has only 12 bytes left in this
                    // part, so its Impulscounter2 arrives at the start of part 3.
                    for (int i = 0; i < 6; i++)
                    {
                        uint value;
                        value = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                        monthvalues.values[i].Tariff1 = value;
                        value = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                        monthvalues.values[i].Tariff2 = value;
                        value = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                        monthvalues.values[i].Impulscounter1 = value;
                        value = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                        monthvalues.values[i].Impulscounter2 = value;
                    }
                    //Monatswert "Aktuell"
                    monthvalues.values[6].Tariff1 = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                    monthvalues.values[6].Tariff2 = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                    monthvalues.values[6].Impulscounter1 = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                    break;

                // Part 3 holds the rest of month 6 (4 bytes), months 7 to 14 (128 bytes), and
                // Tariff1 and Tariff2 of month 15 (8 bytes), for 140 in all.
                case 3:
                    //Monatswert "Aktuell"
                    monthvalues.values[6].Impulscounter2 = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));

                    for (int i = 7; i < 15; i++)
                    {
                        monthvalues.values[i].Tariff1 = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                        monthvalues.values[i].Tariff2 = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                        monthvalues.values[i].Impulscounter1 = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                        monthvalues.values[i].Impulscounter2 = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                    }

                    // Month 15 is split at the part boundary: its impulse counters are the first 8
                    // bytes of part 4.
                    monthvalues.values[15].Tariff1 = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                    monthvalues.values[15].Tariff2 = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                    break;
                case 4:
                    // Part 4 holds the rest of month 15 and then months 16 and 17: 8 + 32 = 40
                    // bytes.
                    monthvalues.values[15].Impulscounter1 = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                    monthvalues.values[15].Impulscounter2 = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));

                    for (int i = 16; i < 18; i++)
                    {
                        monthvalues.values[i].Tariff1 = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                        monthvalues.values[i].Tariff2 = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                        monthvalues.values[i].Impulscounter1 = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                        monthvalues.values[i].Impulscounter2 = (uint)(data[pos++] + (data[pos++] << 8) + (data[pos++] << 16) + (data[pos++] << 24));
                    }

                    break;
            }
            return monthvalues;
        }
        #endregion

        /// <summary>
        /// Resends the pending request of a month-value chain when no answer arrived in time, and
        /// gives up after Retries attempts. The receive handler sets RetryCounter back to 0
        /// whenever an answer arrives.
        /// </summary>
        public override void tiRetry_Tick(object sender, EventArgs e)
        {
            this.tiRetry.Enabled = false;
            // The comparison uses the value before the increment. With Retries = 3, ticks at
            // counts 0, 1 and 2 resend, and the tick at count 3 reports D_NOANSWER under the
            // current command code.
            if (RetryCounter++ >= Retries)
            {
                On_eDeviceDataReceived(sender, this.communicationState, Ralbevel_Devices.DeviceDefinitions.DD_General.D_NOANSWER);
                return;
            }
            // Only the two month-value chains are resent. For any other state the tick only
            // disables the timer.
            switch (this.communicationState)
            {
                case READMONTHVALUES:
                    switch(this.internal_commuciationState)
                    {
                        case READMONTHVALUES_1:
                            // A retry of step 1 calls ReadMonthValues, which rebuilds monthvalues
                            // and sets currentStep to 1 again. Later steps resend only their own
                            // block and keep what earlier steps parsed.
                            On_eDeviceDataReceived(sender, STEP, new byte[] { 0, 7 }); tiRetry.Enabled = true; ReadMonthValues(this.adress);
                            break;
                        case READMONTHVALUES_2:
                            // Retry STEP events count from 0 out of 7, and tiRetry is re-armed
                            // before the request is sent again.
                            On_eDeviceDataReceived(sender, STEP, new byte[] { 1, 7 }); tiRetry.Enabled = true; ReadMonthValues2(this.adress);
                            break;
                        case READMONTHVALUES_3:
                            On_eDeviceDataReceived(sender, STEP, new byte[] { 2, 7 }); tiRetry.Enabled = true; ReadMonthValues3(this.adress);
                            break;
                        case READMONTHVALUES_4:
                            On_eDeviceDataReceived(sender, STEP, new byte[] { 3, 7 }); tiRetry.Enabled = true; ReadMonthValues4(this.adress);
                            break;
                        case READMONTHVALUES_5:
                            On_eDeviceDataReceived(sender, STEP, new byte[] { 4, 7 }); tiRetry.Enabled = true; ReadMonthValues5(this.adress);
                            break;
                        case READMONTHVALUES_6:
                            On_eDeviceDataReceived(sender, STEP, new byte[] { 5, 7 }); tiRetry.Enabled = true; ReadMonthValues6(this.adress);
                            break;
                        case READMONTHVALUES_7:
                            On_eDeviceDataReceived(sender, STEP, new byte[] { 6, 7 }); tiRetry.Enabled = true; ReadMonthValues7(this.adress);
                            break;
                    }
                    break;
                case READMONTHVALUESTELEGRAM:
                    switch (this.internal_commuciationState)
                    {
                        case READMONTHVALUESTELEGRAM_1:
                            // A retry of part 0 restarts through ReadMonthValuesTelegram. Later
                            // parts resend only that telegram, with STEP events counting from 0
                            // out of 5.
                            On_eDeviceDataReceived(sender, STEP, new byte[] { 0, 5 }); tiRetry.Enabled = true; ReadMonthValuesTelegram(this.adress);
                            break;
                        case READMONTHVALUESTELEGRAM_2:
                            On_eDeviceDataReceived(sender, STEP, new byte[] { 1, 5 }); tiRetry.Enabled = true; ReadMonthValuesTelegram2(this.adress);
                            break;
                        case READMONTHVALUESTELEGRAM_3:
                            On_eDeviceDataReceived(sender, STEP, new byte[] { 2, 5 }); tiRetry.Enabled = true; ReadMonthValuesTelegram3(this.adress);
                            break;
                        case READMONTHVALUESTELEGRAM_4:
                            On_eDeviceDataReceived(sender, STEP, new byte[] { 3, 5 }); tiRetry.Enabled = true; ReadMonthValuesTelegram4(this.adress);
                            break;
                        case READMONTHVALUESTELEGRAM_5:
                            On_eDeviceDataReceived(sender, STEP, new byte[] { 4, 5 }); tiRetry.Enabled = true; ReadMonthValuesTelegram5(this.adress);
                            break;
                    }
                    break;
            }
        }
    }
}
