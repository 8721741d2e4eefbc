/*
 * Drives multi-step M-Bus reads of a SensoStar2 MID meter as a state machine built on the
 * SensoStar2 base class. A public Read method resets shared fields, sets communicationState to the
 * operation code and internal_commuciationState to the first sub-step, then sends one EEPROM or
 * telegram request. RalbevelDevice_ReceivedData parses each reply into the shared monthvalues or
 * impulssettings object and calls the next step, so each request waits for the previous reply.
 * Progress goes out as STEP events with current and end step, the finished object goes out under
 * the operation code, and communicationState then returns to 0. tiRetry_Tick re-sends a pending
 * month-value step, and index errors raised while parsing are reported through eRaiseException.
 */
using System;
using System.Collections.Generic;

using TalleRa.Ralbevel_Devices.DeviceDefinitions;
using TalleRa.ES_Device_Communication;
using TalleRa.Functions;

namespace TalleRa.Ralbevel_Devices
{
    /// <summary>
    /// Relies on base members such as communicationState, internal_commuciationState, adress,
    /// currentStep, endStep, Retries, RetryCounter and the tiNoDevice and tiRetry timers, which
    /// every sequence below reads and sets.
    /// </summary>
    public class SensoStar2_MID : SensoStar2
    {
        /// <summary>
        /// Signature for eRaiseException: sender is this device, exception is the message of the
        /// caught exception and command is the communicationState that was active when parsing
        /// failed.
        /// </summary>
        public delegate void ExceptionHappend(object sender, string exception, int command);
        /// <summary>
        /// Custom accessors keep subscribers in the private bl field, which
        /// RalbevelDevice_ReceivedData checks for null before it closes the communication and
        /// invokes it.
        /// </summary>
        public event SensoStar2_MID.ExceptionHappend eRaiseException
        {
            add { bl += value; }
            remove { bl -= value; }
        }

        #region Commands
        /// <summary>
        /// Top-level operation codes go into communicationState. The suffixed codes are sub-steps
        /// for internal_commuciationState and are the parent code with the step digit appended,
        /// e.g. 31106 and step 1 give 311061.
        /// </summary>
        public const int READDEVPAR = 31104;
        public const int READDEVICESETUP = 31105;
        private const int READDEVICESETUP_1 = 311051;
        private const int READDEVICESETUP_2 = 311052;
        private const int READDEVICESETUP_3 = 311053;
        private const int READDEVICESETUP_4 = 311054;
        private const int READDEVICESETUP_5 = 311055;
        private const int READDEVICESETUP_6 = 311056;

        /// <summary>
        /// Seven sub-steps: 1 and 2 read dated volume and energy records, 3 to 5 read tariff and
        /// impulse counters, 6 reads the volume and energy units, and 7 reads the tariff and
        /// impulse-input settings.
        /// </summary>
        public const int READMONTHVALUES = 31106;
        private const int READMONTHVALUES_1 = 311061;
        private const int READMONTHVALUES_2 = 311062;
        private const int READMONTHVALUES_3 = 311063;
        private const int READMONTHVALUES_4 = 311064;
        private const int READMONTHVALUES_5 = 311065;
        private const int READMONTHVALUES_6 = 311066;
        private const int READMONTHVALUES_7 = 311067;

        public const int READMONTHVALUESTELEGRAM = 3131;
        private const int READMONTHVALUESTELEGRAM_1 = 31311;
        private const int READMONTHVALUESTELEGRAM_2 = 31312;
        private const int READMONTHVALUESTELEGRAM_3 = 31313;
        private const int READMONTHVALUESTELEGRAM_4 = 31314;
        private const int READMONTHVALUESTELEGRAM_5 = 31315;

        public const int WRITEDEVICEPARAMETERDATA = 31115;
        public const int WRITESETUPDATA = 31120;

        /// <summary>
        /// The reply to a user-specific frame only sets command telegrams to be ignored again and
        /// clears the state. No data is delivered.
        /// </summary>
        public const int SENDUSERFRAME = 31316;

        /// <summary>
        /// Three sub-steps: an EEPROM read of the impulse input setup, then one current-values read
        /// for each of the two impulse registers.
        /// </summary>
        public const int READIMPULSSETTINGS = 31317;
        public const int READIMPULSSETTINGS_1 = 313171;
        public const int READIMPULSSETTINGS_2 = 313172;
        public const int READIMPULSSETTINGS_3 = 313173;

        public const int READTARIFFSETTINGS = 31318;
       
        #endregion

        public const int NUMBEROFSETUPSTEPS = 17;

        #region Variables

        /// <summary>
        /// Shared result of both month-value sequences. Each reply step fills part of it in place,
        /// so ReadMonthValues or ReadMonthValuesTelegram must create it before any sub-step reply
        /// is parsed.
        /// </summary>
        private DD_Meter_V01.MonthValues monthvalues;
        /// <summary>
        /// Impulse input result. ReadImpulsInputSettings creates it, the first reply replaces it
        /// with the parsed object, and the two register replies complete it.
        /// </summary>
        private DD_Meter_V01.ImpulsInputSettings impulssettings;
        /// <summary>
        /// Backing field of eRaiseException. It is null when nobody is subscribed, and then parse
        /// errors are swallowed.
        /// </summary>
        private ExceptionHappend bl;

        private Help_Functions hlpFunctions;

        #endregion

        public SensoStar2_MID(MBusCommunicator mbus_Communicator)
            : base(mbus_Communicator)
        {
            hlpFunctions = new Help_Functions();
        }

        /// <summary>
        /// The base handler runs first, then the reply is routed by communicationState and, for
        /// multi-step operations, by internal_commuciationState. Each intermediate branch parses
        /// the reply, reports progress and requests the next step. The last branch delivers the
        /// accumulated result and sets communicationState to 0, so this switch ignores later
        /// replies for that operation. Any other state code passes through without action here.
        /// </summary>
        public override void RalbevelDevice_ReceivedData(object sender, string e, byte[] data, byte length)
        {
            try
            {
                base.RalbevelDevice_ReceivedData(sender, e, data, length);

                switch (communicationState)
                {
                    case SensoStar2_MID.READMONTHVALUES:
                        // Incremented before reporting. With currentStep starting at 1 and endStep
                        // 8, the first reply reports 2 of 8 and the seventh reply reports 8 of 8.
                        currentStep += 1;
                        switch (internal_commuciationState)
                        {
                            #region 31106
                            case SensoStar2_MID.READMONTHVALUES_1:
                                // handle answer
                                monthvalues = ReadMonthValues_handleanswer(data, monthvalues, true, false, 0, 8);

                                // send result
                                On_eDeviceDataReceived(sender, STEP, new byte[] { (byte)currentStep, (byte)endStep });
                                
                                // continue
                                ReadMonthValues2(adress);
                                break;
                            case SensoStar2_MID.READMONTHVALUES_2:
                                // handle answer
                                monthvalues = ReadMonthValues_handleanswer(data, monthvalues, false, false, 8, 18);

                                // send result
                                On_eDeviceDataReceived(sender, STEP, new byte[] { (byte)currentStep, (byte)endStep });

                                // continue
                                ReadMonthValues3(adress);
                                break;
                            case SensoStar2_MID.READMONTHVALUES_3:
                                // handle answer
                                monthvalues = ReadMonthValues_handleanswer(data, monthvalues, true, true, 0, 7);

                                // send result
                                On_eDeviceDataReceived(sender, STEP, new byte[] { (byte)currentStep, (byte)endStep });
                                
                                // continue
                                ReadMonthValues4(adress);
                                break;
                            case SensoStar2_MID.READMONTHVALUES_4:
                                // handle answer
                                monthvalues = ReadMonthValues_handleanswer(data, monthvalues, false, true, 7, 16);

                                // send result
                                On_eDeviceDataReceived(sender, STEP, new byte[] { (byte)currentStep, (byte)endStep });

                                // continue
                                ReadMonthValues5(adress);
                                break;
                            case SensoStar2_MID.READMONTHVALUES_5:
                                // handle answer
                                monthvalues = ReadMonthValues_handleanswer(data, monthvalues, false, true, 16, 18);

                                // send result
                                On_eDeviceDataReceived(sender, STEP, new byte[] { (byte)currentStep, (byte)endStep });

                                // continue
                                ReadMonthValues6(adress);
                                break;
                            // State 0 of the unit parser reads volume_unit and energy_unit as two
                            // little-endian 16-bit words from the 4-byte reply.
                            case SensoStar2_MID.READMONTHVALUES_6:
                                // handle
                                monthvalues = ReadMonthValues_PutInCurrentUnits_handleanswer(data, monthvalues, 0);

                                // send result
                                On_eDeviceDataReceived(sender, STEP, new byte[] { (byte)currentStep, (byte)endStep });

                                // continue
                                ReadMonthValues7(adress);
                                break;
                            // After the settings from the 10-byte reply are stored, progress
                            // reports endStep of endStep, the completed monthvalues goes out under
                            // READMONTHVALUES and the state is cleared, so this branch no longer
                            // matches until a new read starts.
                            case SensoStar2_MID.READMONTHVALUES_7:
                                // handle
                                monthvalues = ReadMonthValues_PutInCurrentUnits_handleanswer(data, monthvalues, 1);

                                // send result
                                On_eDeviceDataReceived(sender, STEP, new byte[] { (byte)currentStep, (byte)endStep });

                                // send back
                                On_eDeviceDataReceived(sender, communicationState, monthvalues);

                                // reset
                                communicationState = 0;
                                break;
                            #endregion
                        }
                        
                        break;
                    // The telegram sequence does not use currentStep. Progress is sent as fixed
                    // pairs from 1 of 5 to 5 of 5, and tiRetry is re-armed after each of the first
                    // four parts, so a missing next part leads to tiRetry_Tick.
                    case SensoStar2_MID.READMONTHVALUESTELEGRAM:
                        switch (internal_commuciationState)
                        {
                            #region 3131
                            case SensoStar2_MID.READMONTHVALUESTELEGRAM_1:
                                // handle answer
                                monthvalues = ReadMonthValuesTelegram_handleanswer(data, monthvalues, 0);

                                // send result
                                On_eDeviceDataReceived(sender, STEP, new byte[] {1, 5});

                                // reset timer
                                tiRetry.Enabled = true;

                                // continue
                                ReadMonthValuesTelegram2(adress);
                                break;
                            case SensoStar2_MID.READMONTHVALUESTELEGRAM_2:
                                // handle answer
                                monthvalues = ReadMonthValuesTelegram_handleanswer(data, monthvalues, 1);

                                // send result
                                On_eDeviceDataReceived(sender, STEP, new byte[] {2, 5});

                                // reset timer
                                tiRetry.Enabled = true;

                                // continue
                                ReadMonthValuesTelegram3(adress);
                                break;
                            case SensoStar2_MID.READMONTHVALUESTELEGRAM_3:
                                // handle answer
                                monthvalues = ReadMonthValuesTelegram_handleanswer(data, monthvalues, 2);

                                // send result
                                On_eDeviceDataReceived(sender, STEP, new byte[] {3, 5});

                                // reset timer
                                tiRetry.Enabled = true;

                                // continue
                                ReadMonthValuesTelegram4(adress);
                                break;
                            case SensoStar2_MID.READMONTHVALUESTELEGRAM_4:
                                // handle answer
                                monthvalues = ReadMonthValuesTelegram_handleanswer(data, monthvalues, 3);

                                // send result
                                On_eDeviceDataReceived(sender, STEP, new byte[] { 4, 5 });

                                // reset timer
                                tiRetry.Enabled = true;
                                
                                // continue
                                ReadMonthValuesTelegram5(adress);
                                break;
                            case SensoStar2_MID.READMONTHVALUESTELEGRAM_5:
                                monthvalues = ReadMonthValuesTelegram_handleanswer(data, monthvalues, 4);

                                // send result
                                On_eDeviceDataReceived(sender, STEP, new byte[] { 5, 5 });

                                // send back
                                On_eDeviceDataReceived(sender, communicationState, monthvalues);

                                // reset
                                communicationState = 0;
                                break;
                            default:
                                break;
                            #endregion
                        }
                        break;
                   
                    case SensoStar2_MID.READDEVICESETUP:
                        // data is not transfered, since the command does not
                        // contain valid data, but it only should tell the
                        // new state.
                        currentStep += 1;
                        break;
                    // currentStep starts at 1 with endStep 4, so the three replies report 2, 3 and
                    // 4 of 4.
                    case SensoStar2_MID.READIMPULSSETTINGS:
                        currentStep += 1;
                        switch (internal_commuciationState)
                        {
                            // The first reply is the 4-byte EEPROM block at 169. Its parsed object
                            // replaces the one ReadImpulsInputSettings created, so the register
                            // fields are set only after this step.
                            case SensoStar2_MID.READIMPULSSETTINGS_1:
                                // handle answer
                                impulssettings = ReadImpulssettings_handleanswer(data);

                                // send intermediate result
                                On_eDeviceDataReceived(sender, STEP, new byte[] { (byte)currentStep, (byte)endStep });
                                
                                // continue
                                ReadImpulsInputSettings_1(adress);
                                break;
                            // The reply to the current-values request with 0x07 fills the first
                            // impulse register of the object parsed in the previous step.
                            case SensoStar2_MID.READIMPULSSETTINGS_2:
                                // handle answer
                                impulssettings.impulsregister1 = ReadRegister_handleanswer(data);

                                // send intermediate result
                                On_eDeviceDataReceived(sender, STEP, new byte[] { (byte)currentStep, (byte)endStep });

                                // continue
                                ReadImpulsInputSettings_2(adress);
                                break;
                            // The reply for register 0x08 completes the object. Unlike the
                            // month-value branches, the result is sent before the final progress
                            // event.
                            case SensoStar2_MID.READIMPULSSETTINGS_3:
                                // handle answer
                                impulssettings.impulsregister2 = ReadRegister_handleanswer(data);

                                // send result
                                On_eDeviceDataReceived(sender, communicationState, impulssettings);

                                // send intermediate result
                                On_eDeviceDataReceived(sender, STEP, new byte[] { (byte)currentStep, (byte)endStep });

                                // reset
                                communicationState = 0;
                                break;
                        }
                        break;
                    // Single-step read: the 6-byte EEPROM reply at 163 is parsed and delivered
                    // directly, with no progress event.
                    case SensoStar2_MID.READTARIFFSETTINGS:
                        On_eDeviceDataReceived(sender, communicationState, ReadTariffssettings_handleanswer(data));

                        // reset
                        communicationState = 0;
                        break;

                    // Single-step read of the 24 bytes at 149. Passing false leaves Config_RAM and
                    // NextBillingDate as read.
                    case SensoStar2_MID.READDEVPAR:
                        On_eDeviceDataReceived(sender, communicationState, ReadDeviceParameter_handleanswer(data, false));

                        // reset
                        communicationState = 0;
                        break;
                        
                    // A reply here is the acknowledgement for the user frame. Ignoring command
                    // telegrams is switched back on, which reverses sendUserspecificFrame, and no
                    // data event is raised.
                    case SensoStar2_MID.SENDUSERFRAME:
                        mbus_Communicator.setIgnoreCommandTelegramm(true);
                        communicationState = 0;
                        break;
                }
            }
            catch (IndexOutOfRangeException exp)
            {
                // The parsers read fixed offsets from data, so a reply shorter than the expected
                // layout raises IndexOutOfRangeException here. With a subscriber, the
                // communication is closed and the error is reported with the active operation
                // code. Without one, the exception is dropped and communicationState keeps its
                // value. Exceptions of other types leave this method.
                if (bl != null)
                {
                    Mbus_Communicator.CloseCommunication();
                    bl(this, exp.Message, communicationState);
                }
            }
        }

        #region Old Byte On State Functions (MID)

        #region 31105
        /// <summary>
        /// Starts a one-step read of 24 EEPROM bytes at 149, answered under READDEVPAR. No sub-step
        /// and no progress counters are set.
        /// </summary>
        public void ReadDeviceParameter(byte PbAdress)
        {
            tiNoDevice.Enabled = true;
            internal_mode = false;
            communicationState = SensoStar2_MID.READDEVPAR;
            communicationState_Write = 0;
            Mbus_Communicator.EEPROMRead(PbAdress, 149, 24);
        }
        #endregion

        #region 31106

        /// <summary>
        /// Starts the seven-step month-value read. It rebuilds monthvalues, marks the unit fields
        /// -1 until steps 6 and 7 fill them, sets progress to 1 of 8 and requests 140 bytes at 400.
        /// tiRetry_Tick also calls this to retry step 1, which restarts from a fresh object and
        /// counter.
        /// </summary>
        public override void ReadMonthValues(byte Adress)
        {
            internal_mode = false;
            adress = Adress;

            // setup internal data
            monthvalues = new DD_Meter_V01.MonthValues();
            // -1 means not yet read. The value stays if the sequence stops before step 6 or 7.
            monthvalues.impuls_input_Unit_setting_1 = -1;
            monthvalues.impuls_input_Unit_setting_2 = -1;
            monthvalues.volume_unit = -1;
            monthvalues.energy_unit = -1;
            currentStep = 1;
            // endStep 8 counts the start as step 1 plus one step for each of the seven replies.
            endStep = 8;
            monthvalues.stichtagswerte = new List<DD_Meter_V01.MonthValueLine>();
            for (int i = 0; i < 2; i++)
            {
                monthvalues.stichtagswerte.Add(new DD_Meter_V01.MonthValueLine());
                monthvalues.stichtagswerte[i].Line = i+1;
            }
            monthvalues.values = new List<DD_Meter_V01.MonthValueLine>();
            for (int i = 0; i < 18; i++)
            {
                monthvalues.values.Add(new DD_Meter_V01.MonthValueLine());
                monthvalues.values[i].Line = i+1;
            }

            // handshake
            communicationState = SensoStar2_MID.READMONTHVALUES;
            communicationState_Write = 0;
            internal_commuciationState = SensoStar2_MID.READMONTHVALUES_1;
            tiNoDevice.Enabled = true;
            Mbus_Communicator.EEPROMRead(Adress, 400, 140);
        }
        /// <summary>
        /// Step 2 reads the next 141 bytes at 540, directly after the 140 bytes read from 400.
        /// </summary>
        private void ReadMonthValues2(byte Adress)
        {
            adress = Adress;
            communicationState = SensoStar2_MID.READMONTHVALUES;
            communicationState_Write = 0;
            internal_commuciationState = SensoStar2_MID.READMONTHVALUES_2;
            tiNoDevice.Enabled = true;
            Mbus_Communicator.EEPROMRead(Adress, 540, 141);
        }
        /// <summary>
        /// Step 3 reads 144 bytes, the 9 tariff records, starting at the address held by NOTHING.
        /// </summary>
        private void ReadMonthValues3(byte Adress)
        {
            communicationState = SensoStar2_MID.READMONTHVALUES;
            communicationState_Write = 0;
            internal_commuciationState = SensoStar2_MID.READMONTHVALUES_3;
            tiNoDevice.Enabled = true;
            Mbus_Communicator.EEPROMRead(Adress, NOTHING, 144);
        }
        private void ReadMonthValues4(byte Adress)
        {
            adress = Adress;
            communicationState = SensoStar2_MID.READMONTHVALUES;
            communicationState_Write = 0;
            internal_commuciationState = SensoStar2_MID.READMONTHVALUES_4;
            tiNoDevice.Enabled = true;
            Mbus_Communicator.EEPROMRead(Adress, 1144, 144);
        }
        private void ReadMonthValues5(byte Adress)
        {
            adress = Adress;
            communicationState = SensoStar2_MID.READMONTHVALUES;
            communicationState_Write = 0;
            internal_commuciationState = SensoStar2_MID.READMONTHVALUES_5;
            tiNoDevice.Enabled = true;
            Mbus_Communicator.EEPROMRead(Adress, 1288, 32);
        }
        /// <summary>
        /// Step 6 reads 4 bytes at 114 that hold the volume and energy unit words.
        /// </summary>
        private void ReadMonthValues6(byte Adress)
        {
            adress = Adress;
            communicationState = SensoStar2_MID.READMONTHVALUES;
            communicationState_Write = 0;
            internal_commuciationState = SensoStar2_MID.READMONTHVALUES_6;
            tiNoDevice.Enabled = true;
            Mbus_Communicator.EEPROMRead(Adress, 114, 4);
        }
        /// <summary>
        /// Step 7 reads 10 bytes at 163. They span the 6 bytes ReadReadtarifSettings reads there
        /// and the 4 bytes ReadImpulsInputSettings reads at 169.
        /// </summary>
        private void ReadMonthValues7(byte Adress)
        {
            adress = Adress;
            communicationState = SensoStar2_MID.READMONTHVALUES;
            communicationState_Write = 0;
            internal_commuciationState = SensoStar2_MID.READMONTHVALUES_7;
            tiNoDevice.Enabled = true;
            Mbus_Communicator.EEPROMRead(Adress, 163, 10);
        }

        /// <summary>
        /// Starts the five-part telegram read of the same month values. The object is rebuilt with
        /// 2 key-date and 18 value lines, but the unit and setting fields are not initialised and
        /// no progress counters are set, because the telegram branches report fixed steps. Part
        /// index 0 is requested first.
        /// </summary>
        public override void ReadMonthValuesTelegram(byte Adress)
        {
            adress = Adress;

            // setup internal data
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
            communicationState = SensoStar2_MID.READMONTHVALUESTELEGRAM;
            communicationState_Write = 0;
            internal_commuciationState = SensoStar2_MID.READMONTHVALUESTELEGRAM_1;
            Mbus_Communicator.ReadMonthValuesTelegram(Adress, 0);
        }
        /// <summary>
        /// Parts 2 to 5 do not arm tiNoDevice. The reply branch re-arms tiRetry before calling
        /// them.
        /// </summary>
        private void ReadMonthValuesTelegram2(byte Adress)
        {
            adress = Adress;
            communicationState = SensoStar2_MID.READMONTHVALUESTELEGRAM;
            communicationState_Write = 0;
            internal_commuciationState = SensoStar2_MID.READMONTHVALUESTELEGRAM_2;
            Mbus_Communicator.ReadMonthValuesTelegram(Adress, 1);
        }
        private void ReadMonthValuesTelegram3(byte Adress)
        {
            adress = Adress;
            communicationState = SensoStar2_MID.READMONTHVALUESTELEGRAM;
            communicationState_Write = 0;
            internal_commuciationState = SensoStar2_MID.READMONTHVALUESTELEGRAM_3;
            Mbus_Communicator.ReadMonthValuesTelegram(Adress, 2);
        }
        private void ReadMonthValuesTelegram4(byte Adress)
        {
            adress = Adress;
            communicationState = SensoStar2_MID.READMONTHVALUESTELEGRAM;
            communicationState_Write = 0;
            internal_commuciationState = SensoStar2_MID.READMONTHVALUESTELEGRAM_4;
            Mbus_Communicator.ReadMonthValuesTelegram(Adress, 3);
        }
        private void ReadMonthValuesTelegram5(byte Adress)
        {
            adress = Adress;
            communicationState = SensoStar2_MID.READMONTHVALUESTELEGRAM;
            communicationState_Write = 0;
            internal_commuciationState = SensoStar2_MID.READMONTHVALUESTELEGRAM_5;
            Mbus_Communicator.ReadMonthValuesTelegram(Adress, 4);
        }
        #endregion

        #region 31317

        // get Impulse Input Settings
        public void ReadImpulsInputSettings(byte PbAdress)
        {
            // Resets impulssettings and progress to 1 of 4, then requests the 4 EEPROM bytes at
            // 169. The two register reads follow from RalbevelDevice_ReceivedData.
            adress = PbAdress;
            impulssettings = new DD_Meter_V01.ImpulsInputSettings();
            currentStep = 1;
            endStep = (int)4;
            tiNoDevice.Enabled = true;
            communicationState = SensoStar2_MID.READIMPULSSETTINGS;
            internal_commuciationState = SensoStar2_MID.READIMPULSSETTINGS_1;
            communicationState_Write = 0;
            Mbus_Communicator.EEPROMRead(PbAdress, 169, 4);
        }
        /// <summary>
        /// Expects the READIMPULSSETTINGS sequence to be running. It sets the sub-step so that the
        /// reply for 0x07 is stored as impulsregister1 of the current impulssettings.
        /// </summary>
        public void ReadImpulsInputSettings_1(byte PbAdress)
        {
            tiNoDevice.Enabled = true;
            communicationState = SensoStar2_MID.READIMPULSSETTINGS;
            internal_commuciationState = SensoStar2_MID.READIMPULSSETTINGS_2;
            communicationState_Write = 0;
            Mbus_Communicator.ReadCurrentValues(PbAdress, 0x07); // 1. Impulsregister definition
        }
        /// <summary>
        /// Same as the previous step for register 0x08. Its reply finishes the sequence.
        /// </summary>
        public void ReadImpulsInputSettings_2(byte PbAdress)
        {
            tiNoDevice.Enabled = true;
            communicationState = SensoStar2_MID.READIMPULSSETTINGS;
            internal_commuciationState = SensoStar2_MID.READIMPULSSETTINGS_3;
            communicationState_Write = 0;
            Mbus_Communicator.ReadCurrentValues(PbAdress, 0x08); // 2. Impulsregister definition
        }
        #endregion

        #region
        /// <summary>
        /// One-step read of 6 EEPROM bytes at 163, answered under READTARIFFSETTINGS.
        /// </summary>
        public void ReadReadtarifSettings(byte PbAdress)
        {
            tiNoDevice.Enabled = true;
            communicationState = SensoStar2_MID.READTARIFFSETTINGS;
            communicationState_Write = 0;
            Mbus_Communicator.EEPROMRead(PbAdress, 163, 6);
        }
        #endregion

        #region UserFrame
        /// <summary>
        ///  User specific communication. This command can be used to send any 16 bytes to the identified device.
        ///  After receiving the acknowledgement from the converter, no further answer is expected 
        ///  from the communication partner.
        /// </summary>
        /// <param name="Adress">receiver address</param>
        /// <param name="data">payload data (16 bytes)</param>
        public void sendUserspecificFrame(byte Adress, byte[] data)
        {
            // The state and tiNoDevice are set before the length check. With data of any length
            // other than 16 nothing is sent, and communicationState stays SENDUSERFRAME. Null data
            // throws on Length.
            tiNoDevice.Enabled = true;
            // Command telegrams are not ignored while the frame is pending. The acknowledgement
            // branch in RalbevelDevice_ReceivedData switches this back.
            mbus_Communicator.setIgnoreCommandTelegramm(false);
            communicationState = SensoStar2_MID.SENDUSERFRAME;
            communicationState_Write = 0;
            if (data.Length == 16)
            {
                Mbus_Communicator.UserSpecificFrame(Adress, data);
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Stops the timer, then gives up once RetryCounter has reached Retries. With Retries 3,
        /// ticks that see 0, 1 and 2 retry, and the fourth reports D_NOANSWER under the active
        /// operation code. Otherwise the pending month-value step is re-sent with the timer
        /// re-armed. For other operations the tick only counts the attempt.
        /// </summary>
        public override void tiRetry_Tick(object sender, EventArgs e)
        {
            tiRetry.Enabled = false;
            if (RetryCounter++ >= Retries)
            {
                On_eDeviceDataReceived(sender, communicationState, DD_General.D_NOANSWER);
                return;
            }

            switch (communicationState)
            {
                case SensoStar2_MID.READMONTHVALUES:
                    // Retry progress uses a fixed denominator of 7, with the step number one below
                    // the pending sub-step. Retrying step 1 restarts the whole read through
                    // ReadMonthValues.
                    switch (internal_commuciationState)
                    {
                        case SensoStar2_MID.READMONTHVALUES_1:
                            // step
                            On_eDeviceDataReceived(sender, STEP, new byte[] { 0, 7 }); 
                            
                            // reset timer
                            tiRetry.Enabled = true;

                            // retry
                            ReadMonthValues(adress);
                            break;
                        case SensoStar2_MID.READMONTHVALUES_2:
                            // step
                            On_eDeviceDataReceived(sender, STEP, new byte[] { 1, 7 });

                            // reset timer
                            tiRetry.Enabled = true;

                            // retry
                            ReadMonthValues2(adress);
                            break;
                        case SensoStar2_MID.READMONTHVALUES_3:
                            // step
                            On_eDeviceDataReceived(sender, STEP, new byte[] { 2, 7 });

                            // reset timer
                            tiRetry.Enabled = true;

                            // retry
                            ReadMonthValues3(adress);
                            break;
                        case SensoStar2_MID.READMONTHVALUES_4:
                            // step
                            On_eDeviceDataReceived(sender, STEP, new byte[] { 3, 7 });

                            // reset timer
                            tiRetry.Enabled = true;

                            // retry
                            ReadMonthValues4(adress);
                            break;
                        case SensoStar2_MID.READMONTHVALUES_5:
                            // step
                            On_eDeviceDataReceived(sender, STEP, new byte[] { 4, 7 });

                            // reset timer
                            tiRetry.Enabled = true;

                            // retry
                            ReadMonthValues5(adress);
                            break;
                        case SensoStar2_MID.READMONTHVALUES_6:
                            // step
                            On_eDeviceDataReceived(sender, STEP, new byte[] { 5, 7 });

                            // reset timer
                            tiRetry.Enabled = true;

                            // retry
                            ReadMonthValues6(adress);
                            break;
                        case SensoStar2_MID.READMONTHVALUES_7:
                            // step
                            On_eDeviceDataReceived(sender, STEP, new byte[] { 6, 7 });

                            // reset timer
                            tiRetry.Enabled = true;

                            // retry
                            ReadMonthValues7(adress);
                            break;
                        default:
                            break;
                    }
                    break;
                case SensoStar2_MID.READMONTHVALUESTELEGRAM:
                    // Telegram retries cover parts 2 to 5. Each re-sends the pending part for the
                    // stored adress without a progress event.
                    switch (internal_commuciationState)
                    {
                        case SensoStar2_MID.READMONTHVALUESTELEGRAM_2:
                            tiRetry.Enabled = true;
                            ReadMonthValuesTelegram2(adress);
                            break;
                        case SensoStar2_MID.READMONTHVALUESTELEGRAM_3:
                            tiRetry.Enabled = true;
                            ReadMonthValuesTelegram3(adress);
                            break;
                        case SensoStar2_MID.READMONTHVALUESTELEGRAM_4:
                            tiRetry.Enabled = true;
                            ReadMonthValuesTelegram4(adress);
                            break;
                        case SensoStar2_MID.READMONTHVALUESTELEGRAM_5:
                            tiRetry.Enabled = true;
                            ReadMonthValuesTelegram5(adress);
                            break;
                    }
                    break;
            }
        }

        #region answer Handling
        /// <summary>
        /// Decodes one EEPROM reply into monthvalues. With blstichtagswerte, the two key-date
        /// records come first, then value lines start to end-1 follow at the same running Offset.
        /// With bltarifimpulswerte clear, each record is a packed 2-byte date and three
        /// little-endian 32-bit counters, 14 bytes. When it is set, each record is four counters,
        /// 16 bytes. The object passed in is modified and returned.
        /// </summary>
        private DD_Meter_V01.MonthValues ReadMonthValues_handleanswer(byte[] data, DD_Meter_V01.MonthValues monthvalues, bool blstichtagswerte, bool bltarifimpulswerte, int start, int end)
        {
            // Offset is a byte. The largest block parsed, 144 bytes, stays below 256.
            byte Offset = 0, m, t;
            ushort year;
            if (blstichtagswerte)
            {
                for (int i = 0; i < monthvalues.stichtagswerte.Count; i++)
                {
                    if (!bltarifimpulswerte)
                    {
                        // Packed date: the day is in bits 0-4 of the first byte and the month in
                        // bits 0-3 of the second. The year offset comes from bits 5-7 of the first
                        // byte plus bits 4-7 of the second shifted to bits 3-6, and is added to
                        // EEPROMWRITE. Bytes 0x3F, 0x25 give day 31, month 5 and year 1 + 16 = 17
                        // plus EEPROMWRITE.
                        m = (byte)(data[Offset] & 31);
                        t = (byte)(data[(Offset) + 1] & 15);
                        year = (ushort)((data[Offset] >> 5) + (((data[(Offset) + 1] & 0b11110000) >> 1) + EEPROMWRITE));
                        // A zero day or month is raised to 1 so an unset date does not throw.
                        // Other invalid combinations, such as month 13 or day 31 in April, make
                        // the DateTime constructor throw, and the empty catch leaves Date
                        // unchanged.
                        if (t == 0) { ++t; }
                        if (m == 0) { ++m; }
                        try
                        { monthvalues.stichtagswerte[i].Date = new DateTime(year, t, m); }
                        catch { }
                        Offset += 2;
                        // Counters are little-endian, and C# evaluates operands left to right, so
                        // the four Offset++ reads take bytes in order. A top byte of 0x80 or more
                        // makes the int sum negative, and the uint cast in the default unchecked
                        // context restores the bit pattern: bytes 01 00 00 80 give 0x80000001.
                        monthvalues.stichtagswerte[i].Volume = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                        monthvalues.stichtagswerte[i].Heatenergy = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                        monthvalues.stichtagswerte[i].Coldenergy = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));

                    }
                    else
                    {
                        // The tariff layout has no date, so Offset moves 16 bytes per record.
                        monthvalues.stichtagswerte[i].Tariff1 = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                        monthvalues.stichtagswerte[i].Tariff2 = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                        monthvalues.stichtagswerte[i].Impulscounter1 = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                        monthvalues.stichtagswerte[i].Impulscounter2 = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                    }
                }
            }
            if (!bltarifimpulswerte)
            {
                // Dated value lines continue at the Offset left after the key-date records, or at
                // 0 when those were skipped.
                for (int i = start; i < end; i++)
                {
                    m = (byte)(data[Offset] & 31);
                    t = (byte)(data[Offset + 1] & 15);
                    year = (ushort)((data[Offset] >> 5) + (((data[Offset + 1] & 0b11110000) >> 1) + EEPROMWRITE));
                    if (t == 0) { ++t; }
                    if (m == 0) { ++m; }
                    try
                    { monthvalues.values[i].Date = new DateTime(year, t, m); }
                    catch { }
                    Offset += 2;
                    monthvalues.values[i].Volume = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                    monthvalues.values[i].Heatenergy = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                    monthvalues.values[i].Coldenergy = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                }

            }
            else
            {
                // For steps 4 and 5, blstichtagswerte is false, so value line start is read from
                // byte 0.
                for (int i = start; i < end; i++)
                {
                    monthvalues.values[i].Tariff1 = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                    monthvalues.values[i].Tariff2 = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                    monthvalues.values[i].Impulscounter1 = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                    monthvalues.values[i].Impulscounter2 = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                }
            }

            return monthvalues;
        }
        /// <summary>
        /// Stores the unit words (state 0) or the tariff and impulse-input settings (state 1) into
        /// monthvalues. Any other state returns it unchanged. The state 1 layout is two option
        /// bytes, two little-endian 16-bit levels, then the IWRT list value and unit for input 1
        /// and for input 2, 10 bytes.
        /// </summary>
        private DD_Meter_V01.MonthValues ReadMonthValues_PutInCurrentUnits_handleanswer(byte[] data, DD_Meter_V01.MonthValues monthvalues, int state)
        {
            DD_SS2_MID.SetupLists setuplist = new DD_SS2_MID.SetupLists();

            byte offset = 0;
            if (state == 0)
            {
                monthvalues.volume_unit = -1;
                // The unit is the little-endian word: bytes 0x02, 0x01 give 0x0102 = 258.
                monthvalues.volume_unit = (ushort)(data[offset++] + (data[offset++] << 8));
                monthvalues.energy_unit = -1;
                monthvalues.energy_unit = (ushort)(data[offset++] + (data[offset++] << 8));
            }
            else if (state == 1)
            {
                monthvalues.TAR_Option1 = data[offset++];
                monthvalues.TAR_Option2 = data[offset++];
                monthvalues.TAR_Level1 = (ushort)(data[offset++] + (data[offset++] << 8));
                monthvalues.TAR_Level2 = (ushort)(data[offset++] + (data[offset++] << 8));
                monthvalues.impuls_input_IWRT_List_Value1 = data[offset++];
                monthvalues.impuls_input_Unit_setting_1 = data[offset++];
                monthvalues.impuls_input_IWRT_List_Value2 = data[offset++];
                monthvalues.impuls_input_Unit_setting_2 = data[offset++];
            }

            return monthvalues;
        }

        private DD_Meter_V01.MonthValues ReadMonthValuesTelegram_handleanswer(byte[] data, DD_Meter_V01.MonthValues monthvalues, byte u8Part)
        {
            byte Offset = 0, m, t;
            ushort year;
            int i;
            switch (u8Part)
            {
                case 0:
                    #region Part1
                    for (i = 0; i < monthvalues.stichtagswerte.Count; i++)
                    {

                        m = (byte)(data[Offset] & 31);
                        t = (byte)(data[Offset + 1] & 15);
                        year = (ushort)((data[Offset] >> 5) + (((data[Offset + 1] & 0b11110000) >> 1) + EEPROMWRITE));
                        if (t == 0) { ++t; }
                        if (m == 0) { ++m; }
                        try
                        { monthvalues.stichtagswerte[i].Date = new DateTime(year, t, m); }
                        catch { }
                        Offset += 2;
                        monthvalues.stichtagswerte[i].Volume = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                        monthvalues.stichtagswerte[i].Heatenergy = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                        monthvalues.stichtagswerte[i].Coldenergy = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                    }
                    for (i = 0; i < 8; i++)
                    {
                        m = (byte)(data[Offset] & 31);
                        t = (byte)(data[Offset + 1] & 15);
                        year = (ushort)((data[Offset] >> 5) + (((data[Offset + 1] & 0b11110000) >> 1) + EEPROMWRITE));
                        if (t == 0) { ++t; }
                        if (m == 0) { ++m; }
                        try
                        { monthvalues.values[i].Date = new DateTime(year, t, m); }
                        catch { }
                        Offset += 2;
                        monthvalues.values[i].Volume = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                        monthvalues.values[i].Heatenergy = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                        monthvalues.values[i].Coldenergy = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                    }
                    i = 8;
                    m = (byte)(data[Offset] & 31);
                    t = (byte)(data[Offset + 1] & 15);
                    year = (ushort)((data[Offset] >> 5) + (((data[Offset + 1] & 0b11110000) >> 1) + EEPROMWRITE));
                    if (t == 0) { ++t; }
                    if (m == 0) { ++m; }
                    try
                    { monthvalues.values[i].Date = new DateTime(year, t, m); }
                    catch { }
                    Offset += 2;
                    monthvalues.values[i].Volume = (uint)(data[Offset++] + (data[Offset++] << 8));
                    #endregion
                    break;
                case 1:
                    #region Part2
                    // Adds the next two bytes as bits 16 to 31 to the low word part 0 stored. A
                    // low word of 0x1234 and bytes 0x01, 0x00 give 0x00011234.
                    monthvalues.values[8].Volume = Convert.ToUInt32(monthvalues.values[8].Volume) + (uint)((data[Offset++] << 16) + (data[Offset++] << 24));
                    monthvalues.values[8].Heatenergy = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                    monthvalues.values[8].Coldenergy = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                    for (i = 9; i < 18; i++)
                    {
                        m = (byte)(data[Offset] & 31);
                        t = (byte)(data[Offset + 1] & 15);
                        year = (ushort)((data[Offset] >> 5) + (((data[Offset + 1] & 0b11110000) >> 1) + EEPROMWRITE));
                        if (t == 0) { ++t; }
                        if (m == 0) { ++m; }
                        try
                        { monthvalues.values[i].Date = new DateTime(year, t, m); }
                        catch { }
                        Offset += 2;
                        monthvalues.values[i].Volume = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                        monthvalues.values[i].Heatenergy = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                        monthvalues.values[i].Coldenergy = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                    }

                    #endregion
                    break;
                case 2:
                    #region Part3
                    for (i = 0; i < monthvalues.stichtagswerte.Count; i++)
                    {
                        monthvalues.stichtagswerte[i].Tariff1 = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                        monthvalues.stichtagswerte[i].Tariff2 = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                        monthvalues.stichtagswerte[i].Impulscounter1 = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                        monthvalues.stichtagswerte[i].Impulscounter2 = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                    }
                    for (i = 0; i < 7; i++)
                    {
                        monthvalues.values[i].Tariff1 = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                        monthvalues.values[i].Tariff2 = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                        monthvalues.values[i].Impulscounter1 = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                        monthvalues.values[i].Impulscounter2 = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                    }
                    #endregion
                    break;
                case 3:
                    #region Part4
                    for (i = 7; i < 16; i++)
                    {
                        monthvalues.values[i].Tariff1 = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                        monthvalues.values[i].Tariff2 = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                        monthvalues.values[i].Impulscounter1 = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                        monthvalues.values[i].Impulscounter2 = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                    }
                    #endregion
                    break;
                case 4:
                    #region Part5
                    for (i = 16; i < 18; i++)
                    {
                        monthvalues.values[i].Tariff1 = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                        monthvalues.values[i].Tariff2 = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                        monthvalues.values[i].Impulscounter1 = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                        monthvalues.values[i].Impulscounter2 = (uint)(data[Offset++] + (data[Offset++] << 8) + (data[Offset++] << 16) + (data[Offset++] << 24));
                    }
                    #endregion
                    break;
            }

            return monthvalues;
        }

        /// <summary>
        /// Returns the parameters with Config_RAM cleared and NextBillingDate reduced to bits 0-4
        /// and 8-11: 0x1234 becomes 0x14 + 0x0200 = 0x0214.
        /// </summary>
        private DD_SS2.DevParData fixDeviceParameter(DD_SS2.DevParData deviceParam)
        {
            DD_SS2.DevParData returnValue;
            returnValue = deviceParam;
            returnValue.Config_RAM = 0;
            returnValue.NextBillingDate = (short)((returnValue.NextBillingDate & 0x1F) + (returnValue.NextBillingDate & 0x0F00));
            return returnValue;
        }

        /// <summary>
        /// Parses the 24-byte parameter block at fixed offsets: 16-bit OptoPurse, address byte,
        /// Config_RAM, 16-bit NextBillingDate, 4 identification bytes, 2 manufacturer bytes,
        /// version, medium, two tariff options, two 16-bit tariff levels, and the impulse IWRT and
        /// unit for both inputs. Multi-byte numbers are little-endian. Identification and
        /// manufacturer bytes are copied in received order.
        /// </summary>
        private DD_SS2.DevParData ReadDeviceParameter_handleanswer(byte[] data, bool fixDeviceParameter)
        {
            DD_SS2.DevParData returnValue = new DD_SS2.DevParData();
            // The arrays are allocated here so the byte copies below have targets of the right
            // size.
            returnValue.IdentificationNumber = new byte[4];
            returnValue.ManufacturerCode = new byte[2];
            byte Offset = 0;
            returnValue.OptoPurse = (ushort)(data[Offset++] + ((data[Offset++]) << 8));
            returnValue.MBu_Adress = data[Offset++];
            returnValue.Config_RAM = data[Offset++];
            returnValue.NextBillingDate = (short)(data[Offset++] + (data[Offset++] << 8));
            returnValue.IdentificationNumber[0] = data[Offset++];
            returnValue.IdentificationNumber[1] = data[Offset++];
            returnValue.IdentificationNumber[2] = data[Offset++];
            returnValue.IdentificationNumber[3] = data[Offset++];
            returnValue.ManufacturerCode[0] = data[Offset++];
            returnValue.ManufacturerCode[1] = data[Offset++];
            returnValue.MeterVersionNumber = data[Offset++];
            returnValue.MediumCode = data[Offset++];
            returnValue.TAR_Option1 = data[Offset++];
            returnValue.TAR_Option2 = data[Offset++];
            returnValue.TAR_Level1 = (UInt16)(data[Offset++] + (data[Offset++] << 8));
            returnValue.TAR_Level2 = (UInt16)(data[Offset++] + (data[Offset++] << 8));
            returnValue.IMP_IWRT1 = data[Offset++];
            returnValue.IMP_Unit1 = data[Offset++];
            returnValue.IMP_IWRT2 = data[Offset++];
            returnValue.IMP_Unit2 = data[Offset++];

            // The bool parameter has the same name as the method, so the call needs this. to reach
            // the method.
            if (fixDeviceParameter)
                returnValue = this.fixDeviceParameter(returnValue);

            return returnValue;
        }

        /// <summary>
        /// Stores one setup reply into the field of setupData that matches the READDEVICESETUP
        /// sub-step and returns setupData. A state outside 311051 to 311056 returns it unchanged.
        /// </summary>
        private DD_SS2_MID.SetupData ReadSetupData_handleanswer(byte[] data, DD_SS2_MID.SetupData setupData, int state)
        {
            switch (state)
            {
                case READDEVICESETUP_1:
                    // answer 311051
                    setupData.other = ReadBootOther_handleanswer(data);
                    break;
                case READDEVICESETUP_2:
                    // answer 311052
                    setupData.boot = ReadBoot_handleanswer(data);
                    break;
                case READDEVICESETUP_3:
                    // answer 311053
                    setupData.cali1 = ReadCalibrationData1_handleanswer(data);
                    break;
                case READDEVICESETUP_4:
                    // answer 311054
                    setupData.cali2 = ReadCalibrationData2_handleanswer(data);
                    break;
                case READDEVICESETUP_5:
                    // answer 311055
                    setupData.devParam = ReadDeviceParameter_handleanswer(data, false);
                    break;
                case READDEVICESETUP_6:
                    // answer 311056
                    setupData.deviceLoops = ReadLCDData_handleanswer(data);
                    break;
            }

            return setupData;
        }
        #endregion
    }
}
