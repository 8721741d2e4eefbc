/*
 * Drives one kind of meter through an M-Bus communicator using a request-and-reply state machine.
 * A public read method stores the operation code in communicationState (and, for multi-part reads,
 * a sub-step in internal_commuciationState), arms the no-device timer and sends one EEPROM,
 * current-value or telegram request. RalbevelDevice_ReceivedData later dispatches the reply on
 * those fields, decodes it with a handleanswer helper, and either sends the next request in the
 * chain or raises On_eDeviceDataReceived with the result and resets communicationState to 0. Month
 * values are built up over eight EEPROM reads or six telegram reads into the shared monthvalues
 * object, with a STEP progress event after each part. Because the state fields hold one operation
 * at a time, starting a new read overwrites the progress of a running one.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using TalleRa.Ralbevel_Devices.DeviceDefinitions;
using TalleRa.ES_Device_Communication;
using TalleRa.Functions;

namespace TalleRa.Ralbevel_Devices
{
    /// <summary>
    /// Device driver layered on Generation3: it reuses the base timers (tiNoDevice, tiRetry),
    /// RetryCounter, communicationState and the communicator, and adds this meter's operation
    /// codes, read chains and byte decoders.
    /// </summary>
    public class SensoStar2C : Generation3
    {
        #region Const
        /// <summary>
        /// "public new" hides the base constant of the same name, so the switch in
        /// RalbevelDevice_ReceivedData, which resolves these names inside this class, compares
        /// against this device's 32xx codes rather than the Generation3 ones.
        /// </summary>
        public new const int READERRORLOG = 3201;
        public new const int READCALIBRATION1 = 3202;
        public new const int READCALIBRATION2 = 3203;
        public new const int READDEVPAR = 3204;
        public new const int READDEVICELOOPS = 3205;
        /// <summary>
        /// Declared here without "new". The sub-step codes below follow the pattern parent code
        /// times ten plus part number (3206 gives 32061 to 32068), one per EEPROM read in the
        /// month-value chain, and are stored in internal_commuciationState, not in
        /// communicationState.
        /// </summary>
        public const int READMONTHVALUES = 3206;
        public const int READMONTHVALUES_1 = 32061;
        public const int READMONTHVALUES_2 = 32062;
        public const int READMONTHVALUES_3 = 32063;
        public const int READMONTHVALUES_4 = 32064;
        public const int READMONTHVALUES_5 = 32065;
        public const int READMONTHVALUES_6 = 32066;
        public const int READMONTHVALUES_7 = 32067;
        public const int READMONTHVALUES_8 = 32068;
        public new const int READBOOT = 3207;
        public new const int READBOOTOTHER = 3208;
        public new const int READFERNUMRW = 3209;
        public new const int READVERSIONNOINTERN = 3210;
        public new const int DEVICECLOSED = 3211;

        public new const int WRITEBOOT = 3212;
        public new const int WRITEDEVICEDATA1 = 3213;
        public new const int WRITEDEVICEDATA2 = 3214;
        public new const int WRITEDEVICEPARAMETERDATA = 3215;
        public new const int WRITEDEVICELOOPS = 3216;
        public new const int WRITEOTHERDATA = 3217;

        public new const int READCONVALUE = 3218;
        public new const int WRITECONVALUES = 3219;

        public new const int WRITESETUPDATA = 3220;

        public new const int READSERIALNO = 3221;

        public new const int SETOUTPUTPULSES = 3222;
        public new const int SETTELEGRAMMODE = 3223;
        public new const int READTXINFO = 3224;
        public new const int UPDATECALCADC = 3225;
        public new const int MAKEADCADJUST = 3226;
        private const int MAKEADCADJUST1 = 3227;
        private const int MAKEADCADJUST2 = 3228;
        public new const int MAKEADCADJUSTSTEP = 3229;
        public new const int WRITEADJUSTMENTVALUES = 3230;

        /// <summary>
        /// Six sub-steps, 32311 to 32316, match the telegram part indexes 0 to 5 passed to
        /// Mbus_Communicator.ReadMonthValuesTelegram.
        /// </summary>
        public const int READMONTHVALUESTELEGRAM = 3231;
        public const int READMONTHVALUESTELEGRAM_1 = 32311;
        public const int READMONTHVALUESTELEGRAM_2 = 32312;
        public const int READMONTHVALUESTELEGRAM_3 = 32313;
        public const int READMONTHVALUESTELEGRAM_4 = 32314;
        public const int READMONTHVALUESTELEGRAM_5 = 32315;
        public const int READMONTHVALUESTELEGRAM_6 = 32316;

        public new const int READVERSIONNO = 3232;

        public new const int READTEMPVALUES = 3233;

        public const int READRADIOVERSIONNO = 3234;

        /// <summary>
        /// Three sub-steps for the impulse-input chain: one EEPROM read followed by two
        /// current-value reads.
        /// </summary>
        public const int READIMPULSSETTINGS = 3235;
        public const int READIMPULSSETTINGS_1 = 32351;
        public const int READIMPULSSETTINGS_2 = 32352;
        public const int READIMPULSSETTINGS_3 = 32353;
        public const int READTARIFFSETTINGS = 3236;

        public const int NUMBEROFSETUPSTEPS = 17;
        #endregion

        /// <summary>
        /// Sub-step inside a multi-part read; only consulted when communicationState is
        /// READMONTHVALUES, READMONTHVALUESTELEGRAM or READIMPULSSETTINGS, and set by the request
        /// method just before each send, so the reply handler knows which part arrived.
        /// </summary>
        private int internal_commuciationState;

        /// <summary>
        /// Bus address remembered by the first request of a chain so the reply handler can send the
        /// follow-up requests to the same device.
        /// </summary>
        private byte adress;

        /// <summary>
        /// Accumulator filled part by part during a month-value chain; it is replaced with a new
        /// object at the start of each chain and raised as the event payload after the last part.
        /// </summary>
        private DeviceDefinitions.DD_Meter_V01.MonthValues monthvalues;
        /// <summary>
        /// Accumulator for the impulse-input chain: created from the EEPROM block, then its two
        /// register fields are filled from the two current-value replies.
        /// </summary>
        private DeviceDefinitions.DD_Meter_V01.ImpulsInputSettings impulssettings;
        private Timer tiNextStep1Second;
        private Timer tiNextStepWriteSetup;
        /// <summary>
        /// Progress counters for the impulse-input chain, sent as the two bytes of the STEP event;
        /// currentStep is advanced on every reply of that chain.
        /// </summary>
        protected int currentStep;
        protected int endStep;
        /// <summary>
        /// Byte taken from offset 84 of the third month-value reply (EEPROM or telegram), the
        /// position right after six 14-byte records.
        /// </summary>
        private byte Log_NextPosition;

        Functions.Help_Functions hlpFunctions;

        #region Init
        /// <summary>
        /// Passes the communicator to the base class, which exposes it as Mbus_Communicator for
        /// every request sent here.
        /// </summary>
        public SensoStar2C(MBusCommunicator mbus_Communicator)
            : base(mbus_Communicator)
        {
            hlpFunctions = new Help_Functions();

            // Created with a one-second interval; this constructor neither starts it nor attaches
            // a handler.
            tiNextStep1Second = new Timer();
            tiNextStep1Second.Interval = 1000;

            // Created with a 50 ms interval; like the timer above, it is not started or wired
            // here.
            tiNextStepWriteSetup = new Timer();
            tiNextStepWriteSetup.Interval = 50;

        }
        #endregion

        #region Events
        public override void RalbevelDevice_ReceivedData(object sender, String e, byte[] data, byte length)
        {
            // The base handler runs first, before any device-specific decoding below.
            base.RalbevelDevice_ReceivedData(sender, e, data, length);
            
            // Replies whose tag contains this marker skip everything below, including the retry
            // reset; the rest are treated as answers to the pending request.
            if (!e.Contains("SOMETHING"))
            {
                // A reply arrived, so the retry count starts over and the retry timer stops; the
                // chain steps below re-enable tiRetry after queuing their next request.
                RetryCounter = 0;
                tiRetry.Enabled = false;

                // Dispatch on the pending operation; state 0 (idle) and codes not listed match no
                // case, so such replies are ignored here.
                switch (communicationState)
                {
                    case READERRORLOG:
                        On_eDeviceDataReceived(sender, communicationState, ReadErrorLog_handleanswer(data));
                        // Returning to 0 marks the operation finished, so a later duplicate reply
                        // matches no case and is not decoded again.
                        communicationState = 0;
                        
                        break;

                    case READMONTHVALUES:
                        // Sub-step switch for the eight-part EEPROM chain: parts 1 to 3 carry
                        // date, volume, heat and cold records, parts 4 to 6 carry tariff and
                        // impulse records, parts 7 and 8 carry unit and tariff settings.
                        switch (internal_commuciationState)
                        {
                            case READMONTHVALUES_1:
                                monthvalues = ReadMonthValues_handleanswer(data, monthvalues, true, false, 0, 8);

                                // Progress payload is {part, total}; here part 1 of 8.
                                On_eDeviceDataReceived(sender, STEP, new byte[] { 1, 8 });
                                // Re-arm the retry timer for the request sent next, since it was
                                // disabled when this reply came in.
                                tiRetry.Enabled = true;

                                ReadMonthValues2(this.adress);
                                break;

                            case READMONTHVALUES_2:
                                monthvalues = ReadMonthValues_handleanswer(data, monthvalues, false, false, 8, 18);

                                On_eDeviceDataReceived(sender, STEP, new byte[] { 2, 8 });
                                tiRetry.Enabled = true;

                                ReadMonthValues3(this.adress);
                                break;

                            case READMONTHVALUES_3:
                                Log_NextPosition = data[84];
                                monthvalues = ReadMonthValues_handleanswer(data, monthvalues, false, false, 18, 24);

                                On_eDeviceDataReceived(sender, STEP, new byte[] { 3, 8 });
                                tiRetry.Enabled = true;

                                ReadMonthValues4(this.adress);
                                break;

                            case READMONTHVALUES_4:
                                monthvalues = ReadMonthValues_handleanswer(data, monthvalues, true, true, 0, 7);

                                On_eDeviceDataReceived(sender, STEP, new byte[] { 4, 8 });
                                tiRetry.Enabled = true;

                                ReadMonthValues5(this.adress);
                                break;

                            case READMONTHVALUES_5:
                                monthvalues = ReadMonthValues_handleanswer(data, monthvalues, false, true, 7, 16);

                                On_eDeviceDataReceived(sender, STEP, new byte[] { 5, 8 });
                                tiRetry.Enabled = true;

                                ReadMonthValues6(this.adress);
                                break;

                            case READMONTHVALUES_6:
                                monthvalues = ReadMonthValues_handleanswer(data, monthvalues, false, true, 16, 24);

                                On_eDeviceDataReceived(sender, STEP, new byte[] { 6, 8 });

                                ReadMonthValues7(this.adress);
                                break;

                            case READMONTHVALUES_7:
                                // Part 7: state 0 decodes the 4-byte unit block into volume_unit
                                // and energy_unit.
                                monthvalues = ReadMonthValues_PutInCurrentUnits_handleanswer(data, monthvalues, 0);

                                On_eDeviceDataReceived(sender, STEP, new byte[] { 7, 8 });

                                ReadMonthValues8(this.adress);
                                break;

                            case READMONTHVALUES_8:
                                // Part 8: state 1 decodes the 10-byte tariff and impulse-setting
                                // block.
                                monthvalues = ReadMonthValues_PutInCurrentUnits_handleanswer(data, monthvalues, 1);

                                On_eDeviceDataReceived(sender, STEP, new byte[] { 8, 8 });
                                // The finished object is raised under READMONTHVALUES after the
                                // final 8-of-8 progress event, and then the operation is closed.
                                On_eDeviceDataReceived(sender, communicationState, monthvalues);
                                communicationState = 0;
                                
                                break;
                                
                        }
                        break;

                    case READSERIALNO:
                        On_eDeviceDataReceived(sender, communicationState, ReadSerialNo_handleanswer(data));
                        communicationState = 0;
                        
                        break;

                    case READMONTHVALUESTELEGRAM:
                        // Telegram variant: six parts, each decoded by
                        // ReadMonthValuesTelegram_handleanswer using the part index 0 to 5 that
                        // was requested.
                        switch (internal_commuciationState)
                        {
                            case READMONTHVALUESTELEGRAM_1:
                                monthvalues = ReadMonthValuesTelegram_handleanswer(data, monthvalues, 0);

                                On_eDeviceDataReceived(sender, STEP, new byte[] { 1, 6 });
                                tiRetry.Enabled = true;

                                ReadMonthValuesTelegram2(this.adress);
                                break;

                            case READMONTHVALUESTELEGRAM_2:
                                monthvalues = ReadMonthValuesTelegram_handleanswer(data, monthvalues, 1);

                                On_eDeviceDataReceived(sender, STEP, new byte[] { 2, 6 });
                                tiRetry.Enabled = true;

                                ReadMonthValuesTelegram3(this.adress);
                                break;

                            case READMONTHVALUESTELEGRAM_3:
                                Log_NextPosition = data[84];
                                monthvalues = ReadMonthValuesTelegram_handleanswer(data, monthvalues, 2);

                                On_eDeviceDataReceived(sender, STEP, new byte[] { 3, 6 });
                                tiRetry.Enabled = true;

                                ReadMonthValuesTelegram4(this.adress);
                                break;

                            case READMONTHVALUESTELEGRAM_4:
                                // Part 3 starts the 16-byte tariff/impulse records; its layout
                                // differs from EEPROM part 4 because one record is split across
                                // telegrams.
                                monthvalues = ReadMonthValuesTelegram_handleanswer(data, monthvalues, 3);

                                On_eDeviceDataReceived(sender, STEP, new byte[] { 4, 6 });
                                tiRetry.Enabled = true;

                                ReadMonthValuesTelegram5(this.adress);
                                break;

                            case READMONTHVALUESTELEGRAM_5:
                                monthvalues = ReadMonthValuesTelegram_handleanswer(data, monthvalues, 4);

                                On_eDeviceDataReceived(sender, STEP, new byte[] { 5, 6 });
                                tiRetry.Enabled = true;

                                ReadMonthValuesTelegram6(this.adress);
                                break;

                            case READMONTHVALUESTELEGRAM_6:
                                monthvalues = ReadMonthValuesTelegram_handleanswer(data, monthvalues, 5);

                                On_eDeviceDataReceived(sender, STEP, new byte[] { 6, 6 });

                                // The complete object is raised under READMONTHVALUESTELEGRAM
                                // after the 6-of-6 progress event.
                                On_eDeviceDataReceived(sender, communicationState, monthvalues);
                                communicationState = 0;
                                
                                break;

                        }
                        break;

                    case READIMPULSSETTINGS:
                        // Incremented before the sub-step switch: the chain starts with
                        // currentStep 1 and endStep 4, so the three replies report steps 2, 3 and
                        // 4 of 4.
                        currentStep++;
                        switch (internal_commuciationState)
                        {
                            case READIMPULSSETTINGS_1:
                                // The 4-byte EEPROM block at 169 creates the settings object,
                                // replacing the one made in ReadImpulsInputSettings.
                                impulssettings = ReadImpulssettings_handleanswer(data);

                                On_eDeviceDataReceived(sender, STEP, new byte[] { (byte)currentStep, (byte)endStep });

                                // The follow-up method name is one behind the sub-step it sets:
                                // ReadImpulsInputSettings_1 arms READIMPULSSETTINGS_2.
                                ReadImpulsInputSettings_1(adress);
                                break;

                            case READIMPULSSETTINGS_2:
                                // Reply to ReadCurrentValues with register 7.
                                impulssettings.impulsregister1 = ReadRegister_handleanswer(data);

                                On_eDeviceDataReceived(sender, STEP, new byte[] { (byte)currentStep, (byte)endStep });

                                ReadImpulsInputSettings_2(adress);
                                break;

                            case READIMPULSSETTINGS_3:
                                // Reply to ReadCurrentValues with register 8, the last of the
                                // chain.
                                impulssettings.impulsregister2 = ReadRegister_handleanswer(data);

                                // Unlike the month-value chains, the data event here is raised
                                // before the final progress event.
                                On_eDeviceDataReceived(sender, communicationState, impulssettings);
                                On_eDeviceDataReceived(sender, STEP, new byte[] { (byte)currentStep, (byte)endStep });
                                communicationState = 0;
                                
                                break;
                        }
                        break;

                    case READTARIFFSETTINGS:
                        On_eDeviceDataReceived(sender, communicationState, ReadTariffssettings_handleanswer(data));
                        communicationState = 0;
                        
                        break;

                    case SETTELEGRAMMODE:
                        // "E5" is the M-Bus single-character acknowledgement; any other reply
                        // leaves communicationState at SETTELEGRAMMODE, so a later acknowledgement
                        // can still confirm it.
                        if (e.Equals("E5"))
                        {
                            On_eDeviceDataReceived(sender, communicationState, DeviceDefinitions.DD_General.D_CONFIRMED);
                            communicationState = 0;
                        }
                        break;
                }
            }

        }

        #endregion

        #region ReadErrorLog
        public override void ReadErrorLog(byte PbAdress)
        {
            tiNoDevice.Enabled = true;
            this.communicationState = READERRORLOG;
            this.communicationState_Write = 0;
            // Reads 50 bytes from EEPROM address 801; the reply is decoded by
            // ReadErrorLog_handleanswer in RalbevelDevice_ReceivedData.
            Mbus_Communicator.EEPROMRead(PbAdress, (ushort)801, (byte)50);
        }
        #endregion

        #region New Update Impuls Input Register
        /// <summary>
        /// Receive from 111:169 4 Bytes
        /// </summary>
        public void ReadImpulsInputSettings(byte PbAdress)
        {
            // Stored so the two current-value requests of this chain go to the same address.
            this.adress = PbAdress;
            // A fresh object, so nothing from an earlier run survives if this chain is
            // interrupted.
            impulssettings = new DeviceDefinitions.DD_Meter_V01.ImpulsInputSettings();
            // Step 1 of 4 is the request itself; each of the three replies advances currentStep.
            currentStep = 1;
            endStep = 4;
            tiNoDevice.Enabled = true;
            this.communicationState = READIMPULSSETTINGS;

            // The first reply is matched as READIMPULSSETTINGS_1 and decoded as an EEPROM block.
            this.internal_commuciationState = READIMPULSSETTINGS_1;

            this.communicationState_Write = 0;
            Mbus_Communicator.EEPROMRead(PbAdress, (ushort)169, (byte)4);
        }

        public void ReadImpulsInputSettings_1(byte PbAdress)
        {
            tiNoDevice.Enabled = true;
            this.communicationState = READIMPULSSETTINGS;

            this.internal_commuciationState = READIMPULSSETTINGS_2;

            this.communicationState_Write = 0;
            // Second request of the chain; its reply is matched as READIMPULSSETTINGS_2 and stored
            // in impulsregister1.
            Mbus_Communicator.ReadCurrentValues(PbAdress, (byte)7);
        }

        public void ReadImpulsInputSettings_2(byte PbAdress)
        {
            tiNoDevice.Enabled = true;
            this.communicationState = READIMPULSSETTINGS;

            this.internal_commuciationState = READIMPULSSETTINGS_3;

            this.communicationState_Write = 0;
            // Third and last request; its reply fills impulsregister2 and ends the chain.
            Mbus_Communicator.ReadCurrentValues(PbAdress, (byte)8);
        }
        #endregion

        #region Read Tariff Settings

        /// <summary>
        /// Receive from 111:163 6 Bytes
        /// </summary>
        public void ReadReadtarifSettings(byte PbAdress)
        {
            tiNoDevice.Enabled = true;
            this.communicationState = READTARIFFSETTINGS;

            this.communicationState_Write = 0;
            // Covers EEPROM bytes 163 to 168; ReadMonthValues8 reads the same start address with
            // length 10, covering this block and the 4-byte block at 169 together.
            Mbus_Communicator.EEPROMRead(PbAdress, (ushort)163, (byte)6);
        }

        #endregion

        #region ReadMonthValues

        /// <summary>
        /// Receive from 112:400 140 bytes
        /// </summary>
        public override void ReadMonthValues(byte Adress)
        {
            // Kept for the seven follow-up reads sent from the reply handler.
            this.adress = Adress;
            monthvalues = new DeviceDefinitions.DD_Meter_V01.MonthValues();

            // -1 is set before the read so that unit fields not filled by parts 7 and 8 can be
            // told apart from a value of 0.
            monthvalues.impuls_input_Unit_setting_1 = -1;
            monthvalues.impuls_input_Unit_setting_2 = -1;
            monthvalues.volume_unit = -1;
            monthvalues.energy_unit = -1;

            // Two reference-day lines numbered 1 and 2; the decoders write into them by index, so
            // they must exist before the first reply.
            monthvalues.stichtagswerte = new List<DeviceDefinitions.DD_Meter_V01.MonthValueLine>();
            for (int i = 0; i < 2; i++)
            {
                monthvalues.stichtagswerte.Add(new DeviceDefinitions.DD_Meter_V01.MonthValueLine());
                monthvalues.stichtagswerte[i].Line = i + 1;
            }

            // Twenty-four month lines numbered 1 to 24; the decoders index values[0] to values[23]
            // directly and would throw if fewer were present.
            monthvalues.values = new List<DeviceDefinitions.DD_Meter_V01.MonthValueLine>();
            for (int i = 0; i < 24; i++)
            {
                monthvalues.values.Add(new DeviceDefinitions.DD_Meter_V01.MonthValueLine());
                monthvalues.values[i].Line = i + 1;
            }

            tiNoDevice.Enabled = true;
            this.communicationState = READMONTHVALUES;
            this.communicationState_Write = 0;
            this.internal_commuciationState = READMONTHVALUES_1;
            tiNoDevice.Enabled = true;
            // First of eight reads: 140 bytes from address 400, so bytes 400 to 539;
            // ReadMonthValues2 continues at 540.
            Mbus_Communicator.EEPROMRead(Adress, (ushort)400, (byte)140);
        }

        public override void ReadMonthValuesTelegram(byte Adress)
        {
            this.adress = Adress;
            // Unlike ReadMonthValues, the unit fields are not set to -1, and the telegram chain
            // does not fill them.
            monthvalues = new DeviceDefinitions.DD_Meter_V01.MonthValues();

            monthvalues.stichtagswerte = new List<DeviceDefinitions.DD_Meter_V01.MonthValueLine>();
            for (int i = 0; i < 2; i++)
            {
                monthvalues.stichtagswerte.Add(new DeviceDefinitions.DD_Meter_V01.MonthValueLine());
                monthvalues.stichtagswerte[i].Line = i + 1;
            }

            monthvalues.values = new List<DeviceDefinitions.DD_Meter_V01.MonthValueLine>();
            for (int i = 0; i < 24; i++)
            {
                monthvalues.values.Add(new DeviceDefinitions.DD_Meter_V01.MonthValueLine());
                monthvalues.values[i].Line = i + 1;
            }

            tiNoDevice.Enabled = true;
            this.communicationState = READMONTHVALUESTELEGRAM;
            this.communicationState_Write = 0;
            this.internal_commuciationState = READMONTHVALUESTELEGRAM_1;
            tiNoDevice.Enabled = true;
            // Part index 0; the next five requests ask for parts 1 to 5 in order.
            Mbus_Communicator.ReadMonthValuesTelegram(Adress, 0);
        }

        private void ReadMonthValues2(byte Adress)
        {
            this.adress = Adress;
            this.communicationState = READMONTHVALUES;
            this.communicationState_Write = 0;
            this.internal_commuciationState = READMONTHVALUES_2;
            tiNoDevice.Enabled = true;
            // 540 = 400 + 140, so parts 1 and 2 are contiguous in EEPROM.
            Mbus_Communicator.EEPROMRead(Adress, (ushort)540, (byte)140);
        }

        private void ReadMonthValuesTelegram2(byte Adress)
        {
            this.adress = Adress;
            this.communicationState = READMONTHVALUESTELEGRAM;
            this.communicationState_Write = 0;
            this.internal_commuciationState = READMONTHVALUESTELEGRAM_2;
            tiNoDevice.Enabled = true;
            Mbus_Communicator.ReadMonthValuesTelegram(Adress, 1);
        }

        private void ReadMonthValues3(byte Adress)
        {
            this.adress = Adress;
            this.communicationState = READMONTHVALUES;
            this.communicationState_Write = 0;
            this.internal_commuciationState = READMONTHVALUES_3;
            tiNoDevice.Enabled = true;
            // 680 = 540 + 140; the length 85 is six 14-byte records (84 bytes) plus the byte kept
            // as Log_NextPosition.
            Mbus_Communicator.EEPROMRead(Adress, (ushort)680, (byte)85);
        }

        private void ReadMonthValuesTelegram3(byte Adress)
        {
            this.adress = Adress;
            this.communicationState = READMONTHVALUESTELEGRAM;
            this.communicationState_Write = 0;
            this.internal_commuciationState = READMONTHVALUESTELEGRAM_3;
            tiNoDevice.Enabled = true;
            Mbus_Communicator.ReadMonthValuesTelegram(Adress, 2);
        }

        private void ReadMonthValues4(byte Adress)
        {
            this.adress = Adress;
            this.communicationState = READMONTHVALUES;
            this.communicationState_Write = 0;
            this.internal_commuciationState = READMONTHVALUES_4;
            tiNoDevice.Enabled = true;
            // First of the three tariff/impulse reads, 144 bytes: two reference-day records and
            // seven month lines of 16 bytes.
            Mbus_Communicator.EEPROMRead(Adress, (ushort)NOTHING, (byte)144);
        }

        private void ReadMonthValuesTelegram4(byte Adress)
        {
            this.adress = Adress;
            this.communicationState = READMONTHVALUESTELEGRAM;
            this.communicationState_Write = 0;
            this.internal_commuciationState = READMONTHVALUESTELEGRAM_4;
            tiNoDevice.Enabled = true;
            Mbus_Communicator.ReadMonthValuesTelegram(Adress, 3);
        }

        private void ReadMonthValues5(byte Adress)
        {
            this.adress = Adress;
            this.communicationState = READMONTHVALUES;
            this.communicationState_Write = 0;
            this.internal_commuciationState = READMONTHVALUES_5;
            tiNoDevice.Enabled = true;
            // 144 bytes for nine 16-byte records; ReadMonthValues6 starts at 1288 = 1144 + 144.
            Mbus_Communicator.EEPROMRead(Adress, (ushort)1144, (byte)144);
        }

        private void ReadMonthValuesTelegram5(byte Adress)
        {
            this.adress = Adress;
            this.communicationState = READMONTHVALUESTELEGRAM;
            this.communicationState_Write = 0;
            this.internal_commuciationState = READMONTHVALUESTELEGRAM_5;
            tiNoDevice.Enabled = true;
            Mbus_Communicator.ReadMonthValuesTelegram(Adress, 4);
        }

        private void ReadMonthValues6(byte Adress)
        {
            this.adress = Adress;
            this.communicationState = READMONTHVALUES;
            this.communicationState_Write = 0;
            this.internal_commuciationState = READMONTHVALUES_6;
            tiNoDevice.Enabled = true;
            Mbus_Communicator.EEPROMRead(Adress, (ushort)1288, (byte)128);
        }

        private void ReadMonthValuesTelegram6(byte Adress)
        {
            this.adress = Adress;
            this.communicationState = READMONTHVALUESTELEGRAM;
            this.communicationState_Write = 0;
            this.internal_commuciationState = READMONTHVALUESTELEGRAM_6;
            tiNoDevice.Enabled = true;
            Mbus_Communicator.ReadMonthValuesTelegram(Adress, 5);
        }

        private void ReadMonthValues7(byte Adress)
        {
            this.adress = Adress;
            this.communicationState = READMONTHVALUES;
            this.communicationState_Write = 0;
            this.internal_commuciationState = READMONTHVALUES_7;
            tiNoDevice.Enabled = true;
            // 4 bytes at 114: two little-endian 16-bit unit codes, decoded with state 0.
            Mbus_Communicator.EEPROMRead(Adress, (ushort)114, (byte)4);
        }

        private void ReadMonthValues8(byte Adress)
        {
            this.adress = Adress;
            this.communicationState = READMONTHVALUES;
            this.communicationState_Write = 0;
            this.internal_commuciationState = READMONTHVALUES_8;
            tiNoDevice.Enabled = true;
            // 10 bytes at 163 span the 6-byte block read by ReadReadtarifSettings and the 4-byte
            // block at 169 read by ReadImpulsInputSettings.
            Mbus_Communicator.EEPROMRead(Adress, (ushort)163, (byte)10);
        }

        #endregion

        #region ReadSerialNo
        /// <summary>
        /// Receive from 111:134 4 Bytes
        /// </summary>
        public override void ReadSerialNo(byte Adress)
        {
            tiNoDevice.Enabled = true;
            this.communicationState = READSERIALNO;
            this.communicationState_Write = 0;
            // Four bytes from 134, decoded by ReadSerialNo_handleanswer into a decimal string.
            Mbus_Communicator.EEPROMRead(Adress, (ushort)134, (byte)4);
        }
        #endregion

        #region SetTelegramMode
        /// <summary>
        /// The bool is whatever the communicator returns when sending; confirmation arrives later
        /// as the D_CONFIRMED event when the device acknowledges.
        /// </summary>
        public bool SetTelegramMode(byte PbAdress, byte PbMode)
        {
            tiNoDevice.Enabled = true;
            this.communicationState = SETTELEGRAMMODE;
            return Mbus_Communicator.SetTelegramMode(PbAdress, PbMode);
        }
        #endregion

        #region Handle Answers
        private string ReadSerialNo_handleanswer(byte[] data)
        {
            // Little-endian assembly: bytes 0x78 0x56 0x34 0x12 give 0x12345678 = 305419896; a top
            // byte of 0x80 or more makes the int negative, and the string then starts with '-'.
            int i32Serial_No = data[0] + (data[1] << 8) + (data[2] << 16) + (data[3] << 24);

            return i32Serial_No.ToString();
        }

        /// <summary>
        /// Decodes one telegram part (0 to 5) into the shared object. Parts 0 to 2 use 14-byte
        /// records (2-byte packed date, then volume, heat and cold as 32-bit values); parts 3 to 5
        /// use 16-byte records (Tariff1, Tariff2, Impulscounter1, Impulscounter2), and records 6
        /// and 15 are split across part boundaries.
        /// </summary>
        private DeviceDefinitions.DD_Meter_V01.MonthValues ReadMonthValuesTelegram_handleanswer(byte[] data, DeviceDefinitions.DD_Meter_V01.MonthValues monthvalues, byte u8Part)
        {
            // A byte is enough: the largest part reads 140 bytes, so position never goes past 140.
            byte position = 0;
            byte day, month;
            ushort year;
            uint value;

            switch (u8Part)
            {

                case 0:
                    #region Stichtag 1 Stichtag 2 0 - 7 für die Werte
                    for (int i = 0; i < monthvalues.stichtagswerte.Count; i++)
                    {
                        // Packed date: day is the low 5 bits of the first byte, month the low 4
                        // bits of the second, and the year offset joins the top 3 bits of the
                        // first byte with the top 4 bits of the second (shifted to 8, 16, ...
                        // 120). Example: bytes 0x2F 0x36 give day 15, month 6 and year offset 1 +
                        // 24 = 25 above 2000.
                        day = (byte)(data[position] & 31);
                        month = (byte)(data[position + 1] & 15);
                        year = (ushort)((data[position] >> 5) + ((data[position + 1] & 240) >> 1) + 2000);

                        // An empty record has day and month 0, which DateTime rejects; raising
                        // them to 1 keeps such records from failing.
                        if (month == 0)
                            month++;
                        if (day == 0)
                            day++;

                        // Other impossible dates (month 13 to 15, or day 31 in a shorter month)
                        // make the constructor throw; the exception is swallowed, Date keeps its
                        // previous value, and decoding continues with the counters.
                        try
                        {
                            monthvalues.stichtagswerte[i].Date = new DateTime(year, month, day);
                        }
                        catch
                        {
                        }

                        // Moves past the 2-byte date, which the lines above read without advancing
                        // position.
                        position += 2;

                        // C# evaluates operands left to right, so the four post-increments read
                        // the bytes in ascending order and build a little-endian value: 10 27 00
                        // 00 gives 0x2710 = 10000.
                        value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                        monthvalues.stichtagswerte[i].Volume = value;
                        value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                        monthvalues.stichtagswerte[i].Heatenergy = value;
                        value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                        monthvalues.stichtagswerte[i].Coldenergy = value;
                    }

                    // Eight month lines after the two reference-day records: 28 + 8 × 14 = 140
                    // bytes.
                    for (int i = 0; i < 8; i++)
                    {
                        day = (byte)(data[position] & 31);
                        month = (byte)(data[position + 1] & 15);
                        year = (ushort)((data[position] >> 5) + ((data[position + 1] & 240) >> 1) + 2000);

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

                        position += 2;

                        value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                        monthvalues.values[i].Volume = value;
                        value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                        monthvalues.values[i].Heatenergy = value;
                        value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                        monthvalues.values[i].Coldenergy = value;
                    }
                    #endregion
                    break;

                case 1:
                    #region Rest von den Werten 8 - 17
                    for (int i = 8; i < 18; i++)
                    {
                        day = (byte)(data[position] & 31);
                        month = (byte)(data[position + 1] & 15);
                        year = (ushort)((data[position] >> 5) + ((data[position + 1] & 240) >> 1) + 2000);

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

                        position += 2;

                        value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                        monthvalues.values[i].Volume = value;
                        value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                        monthvalues.values[i].Heatenergy = value;
                        value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                        monthvalues.values[i].Coldenergy = value;
                    }
                    #endregion
                    break;

                case 2:
                    #region Rest von den Werten 18-23

                    // Six records, 84 bytes; byte 84 of this part is read by the caller into
                    // Log_NextPosition, not here.
                    for (int i = 18; i < 24; i++)
                    {
                        day = (byte)(data[position] & 31);
                        month = (byte)(data[position + 1] & 15);
                        year = (ushort)((data[position] >> 5) + ((data[position + 1] & 240) >> 1) + 2000);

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

                        position += 2;

                        value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                        monthvalues.values[i].Volume = value;
                        value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                        monthvalues.values[i].Heatenergy = value;
                        value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                        monthvalues.values[i].Coldenergy = value;
                    }
                    #endregion
                    break;

                case 3:
                    #region Stichtag 1 Stichtag 2 Tarifimpulse 1 Tarifimpulse 2 0 - 5 für die Werte
                    for (int i = 0; i < monthvalues.stichtagswerte.Count; i++)
                    {
                        value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                        monthvalues.stichtagswerte[i].Tariff1 = value;
                        value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                        monthvalues.stichtagswerte[i].Tariff2 = value;
                        value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                        monthvalues.stichtagswerte[i].Impulscounter1 = value;
                        value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                        monthvalues.stichtagswerte[i].Impulscounter2 = value;
                    }

                    for (int i = 0; i < 6; i++)
                    {
                        value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                        monthvalues.values[i].Tariff1 = value;
                        value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                        monthvalues.values[i].Tariff2 = value;
                        value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                        monthvalues.values[i].Impulscounter1 = value;
                        value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                        monthvalues.values[i].Impulscounter2 = value;
                    }

                    value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                    monthvalues.values[6].Tariff1 = value;
                    value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                    monthvalues.values[6].Tariff2 = value;
                    value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                    monthvalues.values[6].Impulscounter1 = value;
                    #endregion
                    break;

                case 4:
                    #region Tarifimpulse 2 6 für die Werte 7 - 14
                    value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                    monthvalues.values[6].Impulscounter2 = value;
                    for (int i = 7; i < 15; i++)
                    {
                        value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                        monthvalues.values[i].Tariff1 = value;
                        value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                        monthvalues.values[i].Tariff2 = value;
                        value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                        monthvalues.values[i].Impulscounter1 = value;
                        value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                        monthvalues.values[i].Impulscounter2 = value;
                    }

                    value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                    monthvalues.values[15].Tariff1 = value;
                    value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                    monthvalues.values[15].Tariff2 = value;
                    #endregion
                    break;

                case 5:
                    #region Impulse 15 für die Werte 16-23
                    value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                    monthvalues.values[15].Impulscounter1 = value;
                    value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                    monthvalues.values[15].Impulscounter2 = value;
                    for (int i = 16; i < 24; i++)
                    {
                        value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                        monthvalues.values[i].Tariff1 = value;
                        value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                        monthvalues.values[i].Tariff2 = value;
                        value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                        monthvalues.values[i].Impulscounter1 = value;
                        value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                        monthvalues.values[i].Impulscounter2 = value;
                    }
                    #endregion
                    break;
            }

            return monthvalues;
        }

        /// <summary>
        /// Decodes one EEPROM month-value block. blstichtagswerte adds the two reference-day
        /// records in front of the month lines, bltarifimpulswerte chooses 16-byte tariff/impulse
        /// records over 14-byte date/volume/heat/cold records, and start and end pick the month
        /// lines (end exclusive). Example: (true, true, 0, 7) reads 2 × 16 + 7 × 16 = 144 bytes.
        /// </summary>
        private DeviceDefinitions.DD_Meter_V01.MonthValues ReadMonthValues_handleanswer(byte[] data, DeviceDefinitions.DD_Meter_V01.MonthValues monthvalues, bool blstichtagswerte, bool bltarifimpulswerte, int start, int end)
        {
            // A byte is enough: the largest block used (144 bytes) keeps position below 256.
            byte position = 0;
            byte day, month;
            ushort year;
            uint value;

            if (blstichtagswerte)
            {
                for (int i = 0; i < monthvalues.stichtagswerte.Count; i++)
                {
                    // The reference-day records use the same record kind as the month lines that
                    // follow, chosen by the same flag.
                    if (!bltarifimpulswerte)
                    {
                        day = (byte)(data[position] & 31);
                        month = (byte)(data[position + 1] & 15);
                        year = (ushort)((data[position] >> 5) + ((data[position + 1] & 240) >> 1) + 2000);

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

                        position += 2;

                        value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                        monthvalues.stichtagswerte[i].Volume = value;
                        value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                        monthvalues.stichtagswerte[i].Heatenergy = value;
                        value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                        monthvalues.stichtagswerte[i].Coldenergy = value;
                    }
                    else
                    {
                        value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                        monthvalues.stichtagswerte[i].Tariff1 = value;
                        value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                        monthvalues.stichtagswerte[i].Tariff2 = value;
                        value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                        monthvalues.stichtagswerte[i].Impulscounter1 = value;
                        value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                        monthvalues.stichtagswerte[i].Impulscounter2 = value;
                    }
                }
            }

            // Month lines start right after any reference-day records, since position carries over
            // from the loop above.
            if (!bltarifimpulswerte)
            {
                for (int i = start; i < end; i++)
                {
                    day = (byte)(data[position] & 31);
                    month = (byte)(data[position + 1] & 15);
                    year = (ushort)((data[position] >> 5) + ((data[position + 1] & 240) >> 1) + 2000);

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

                    position += 2;

                    value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                    monthvalues.values[i].Volume = value;
                    value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                    monthvalues.values[i].Heatenergy = value;
                    value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                    monthvalues.values[i].Coldenergy = value;
                }
            }
            else
            {
                // No dates in this record kind: four little-endian 32-bit values per line, 16
                // bytes each.
                for (int i = start; i < end; i++)
                {
                    value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                    monthvalues.values[i].Tariff1 = value;
                    value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                    monthvalues.values[i].Tariff2 = value;
                    value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                    monthvalues.values[i].Impulscounter1 = value;
                    value = (uint)(data[position++] + (data[position++] << 8) + (data[position++] << 16) + (data[position++] << 24));
                    monthvalues.values[i].Impulscounter2 = value;
                }
            }

            return monthvalues;
        }

        /// <summary>
        /// Fills unit and tariff/impulse settings: state 0 expects the 4-byte block from address
        /// 114, state 1 the 10-byte block from 163; any other state returns the object unchanged.
        /// </summary>
        private DeviceDefinitions.DD_Meter_V01.MonthValues ReadMonthValues_PutInCurrentUnits_handleanswer(byte[] data, DeviceDefinitions.DD_Meter_V01.MonthValues monthvalues, int state)
        {
            DeviceDefinitions.DD_SS2C.SetupLists setuplist = new DeviceDefinitions.DD_SS2C.SetupLists();
            if (state == 0)
            {
                int position = 0;

                monthvalues.volume_unit = -1;
                // Two little-endian 16-bit codes: bytes 0x05 0x00 give 5.
                monthvalues.volume_unit = (ushort)(data[position++] + (data[position++] << 8));

                monthvalues.energy_unit = -1;
                monthvalues.energy_unit = (ushort)(data[position++] + (data[position++] << 8));
            }
            else if (state == 1)
            {
                byte position = 0;
                // Layout of the 10 bytes: two option bytes, two little-endian 16-bit levels (bytes
                // 2 to 5), then four single bytes alternating an IWRT list value and a unit
                // setting for inputs 1 and 2.
                monthvalues.TAR_Option1 = data[position++];
                monthvalues.TAR_Option2 = data[position++];
                monthvalues.TAR_Level1 = (ushort)(data[position++] + (data[position++] << 8));
                monthvalues.TAR_Level2 = (ushort)(data[position++] + (data[position++] << 8));
                monthvalues.impuls_input_IWRT_List_Value1 = data[position++];
                // This replaces the -1 set in ReadMonthValues, so a value of -1 after the chain
                // means part 8 was never decoded.
                monthvalues.impuls_input_Unit_setting_1 = data[position++];
                monthvalues.impuls_input_IWRT_List_Value2 = data[position++];
                monthvalues.impuls_input_Unit_setting_2 = data[position++];
            }

            return monthvalues;
        }
        #endregion
    }
}
