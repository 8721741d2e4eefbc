/*
 * Drives the radio module of a metering device through the base class's MBusCommunicator, and
 * separately evaluates radio setups offline. Each request method arms tiNoDevice, records the
 * pending operation in communicationState (reads and simple commands) or communicationState_Write
 * (writes), and sends one telegram. RalbevelDevice_ReceivedData then matches the answer against
 * those two fields, decodes it, reports it through On_eDeviceDataReceived and clears the state.
 * Multi-block configuration writes keep their address, data and step counter in fields and advance
 * one block per acknowledgement; tiRetry_Tick resends the current block until the base's retry
 * limit is reached. The configurator routines load and save RadioSetups as XML and estimate a
 * setup's send interval and yearly telegram count against fixed limits, using the send-time values
 * held in the fields.
 */
using System;
using static TalleRa.Ralbevel_Devices.DeviceDefinitions.DD_RADIO;
using TalleRa.Ralbevel_Devices.DeviceDefinitions;
using TalleRa.ES_Device_Communication;
using TalleRa.Functions;
using System.IO;
using System.Xml.Serialization;

namespace TalleRa.Ralbevel_Devices.Radio
{
    /// <summary>
    /// Extends Generation1 with the radio commands. The pending-operation fields and the retry
    /// timer are inherited, so every public request method overwrites the state of any earlier
    /// request that has not yet been answered.
    /// </summary>
    public class Radio : Generation1
    {

        #region Defines
        /// <summary>
        /// Signature of eRaiseException. It carries the message of the exception that stopped
        /// answer decoding and the communicationState that was pending at that moment.
        /// </summary>
        public delegate void ExceptionHappend(object sender, string exception, int command);
        /// <summary>
        /// Raised only from the catch in RalbevelDevice_ReceivedData. Whether the communicator is
        /// closed there also depends on this event having a subscriber.
        /// </summary>
        public event ExceptionHappend eRaiseException;

        
        /// <summary>
        /// Meant to be compared with radio_version. The READRADIOPARAMETER case in
        /// RalbevelDevice_ReceivedData tests the literals 1 and 2 instead of these names, so
        /// changing either value would not change that switch.
        /// </summary>
        public const int RADIO_VERSION1 = 1;

        public const int RADIO_VERSION2 = 2;

        /// <summary>
        /// The command codes from here on serve three roles: the value stored in communicationState
        /// or communicationState_Write, the case label in the receive and retry switches, and the
        /// id passed to On_eDeviceDataReceived. Each code must therefore differ from every other
        /// code.
        /// </summary>
        public const int WRITERADIOPARAMETER = 4001;

        public const int READRADIOPARAMETER = 4002;

        /// <summary>
        /// Sent by sendRadioModuleCommand with a one-byte command. SENDRADIOCOMMAND2 below is the
        /// variant that carries a UInt16 command. Both are reported only when the answer string is
        /// "E5", and the code itself is passed as the data.
        /// </summary>
        public const int SENDRADIOCOMMAND = 4003;
        public const int SENDRADIOCOMMAND2 = 4008;

        /// <summary>
        /// Config-2 pair: the read returns one 35-byte block that ReadRadioConfig2_handleanswer
        /// decodes, and the write is split into three blocks by WriteRadioConfig2_Step.
        /// </summary>
        public const int READRADIOCONFIG2 = 4004;
        public const int WRITERADIOCONFIG2 = 4005;

        /// <summary>
        /// Config-1 pair: the read is decoded by ReadRadioConfig1_handleanswer (27 bytes), and the
        /// write is split into three 16/16/8-byte blocks, each prefixed with the password.
        /// </summary>
        public const int READRADIOCONFIG1 = 4006;
        public const int WRITERADIOCONFIG1 = 4007;
        /// <summary>
        /// Never sent to the device. It is only an event id, used when a block of the config-1
        /// write is answered with something other than "E5"; the first byte of that answer is
        /// passed along with it.
        /// </summary>
        public const int WRITERADIOCONFIGINFO = 40071;

        /// <summary>
        /// Read answers for these codes are handed on as the raw byte array without decoding. The
        /// _FAM variants further down share the same case.
        /// </summary>
        public const int READFOFFSETT1 = 4009;
        public const int READFOFFSETS1 = 4010;

        /// <summary>
        /// Write codes that finish on the first "E5" answer. No data is decoded; the answer string
        /// itself is reported and both states are cleared.
        /// </summary>
        public const int WRITEFOFFSETT1 = 4011;
        public const int WRITEFOFFSETS1 = 4012;
        public const int WRITEFOFFSETS1T1 = 4013;
        public const int READPAVALUE = 4014;
        public const int WRITEPAVALUE = 4015;

        /// <summary>
        /// Variants of the offset and PA codes above for the FAM setups. In both switches they
        /// share the case of their non-FAM counterpart.
        /// </summary>
        public const int READFOFFSETT1_FAM = 4016;
        public const int READFOFFSETS1_FAM = 4017;

        public const int WRITEFOFFSETT1_FAM = 4018;
        public const int WRITEFOFFSETS1_FAM = 4019;
        public const int WRITEFOFFSETS1T1_FAM = 4020;
        /// <summary>
        /// Although it writes, this code is kept in communicationState and handled by the first
        /// switch of the receive handler. A non-"E5" answer leaves nothing reported but still
        /// clears the state.
        /// </summary>
        public const int WRITEGAIN_FAM = 4021;
        public const int READPAVALUE_FAM = 4022;

        /// <summary>
        /// Handled in the read switch, but unlike the other read cases this one does not reset
        /// communicationState after reporting.
        /// </summary>
        public const int SETSTOCHASTIC = 4023;
        /// <summary>
        /// The raw answer bytes are reported unchanged.
        /// </summary>
        public const int READEEPROM = 4024;

        /// <summary>
        /// Schreiben der Konfigurationswerte für CFG0 und CFG2 für SS2U-MID
        /// </summary>
        public const int WRITECFG0CFG2_SS2U_MID = 4025;
        /// <summary>
        /// Used by ReadRadioFirmware_SS2WMBus. Only the first answer byte is reported, converted to
        /// int by ReadRadioVersionNo_handleanswer.
        /// </summary>
        public const int READ_RADIO_FIRMWARE_SS2WMBUS = 4026;
        #endregion

        #region Variables 

            public const string AES_KEY_RANDOM_KEY = "ZUFALL";

            /*
            * Parameter für Funkkonfiguration 
            */
            UInt32 u32MaxTelegrams = 375840;

            /// <summary>
            /// Yearly telegram limit used by checkSetup and checkSetup_SS2U_MID when bTenYears is
            /// true; u32MaxTelegrams above is used otherwise. The same estimate therefore gives
            /// different budgets: 35040 telegrams is 9.32 % of 375840 but 37.29 % of 93960.
            /// </summary>
            UInt32 u32MaxTelegrams_10years = 93960;

            /// <summary>
            /// Used only by checkSetup for RadioMode 1 and 4. It enters the send-interval formula
            /// and adds u8Requests4h * 6 * 365 = 219000 to the yearly telegram count.
            /// </summary>
            byte u8Requests4h = 100;

            /// <summary>
            /// Send-time values for checkSetup and checkSetup_SS2U_MID. _L entries are used when
            /// TelegramType is 1 and _S entries otherwise. Without a compact telegram, the _HM
            /// value is the base and _HCM and _II are added for the HeatColdMeter and ImpulseInputs
            /// flags. dSendTime_T1_L_HM is also the divisor that scales every telegram count.
            /// </summary>
            double dSendTime_T1_L_HM = 0.0227;
            double dSendTime_T1_L_HCM = 0.0205;
            double dSendTime_T1_L_II = 0.041;
            double dSendTime_S1_L_HM = 0.105;
            double dSendTime_S1_L_HCM = 0.0961;
            double dSendTime_S1_L_II = 0.1922;
            double dSendTime_S1m_L_HM = 0.0915;
            double dSendTime_S1m_L_HCM = 0.0826;
            double dSendTime_S1m_L_II = 0.1652;
            double dSendTime_T1_S = 0.014;
            double dSendTime_S1_S = 0.0696;
            double dSendTime_S1m_S = 0.0563;

            /// <summary>
            /// _CT entries are used when CompactTelegram is set. There, the HCM value replaces the
            /// HM value instead of being added to it, and the _II_CT value is added for impulse
            /// inputs.
            /// </summary>
            double dSendTime_T1_L_HM_CT = 0.014;
            double dSendTime_T1_L_HCM_CT = 0.0227;
            double dSendTime_T1_L_II_CT = 0.0227;
            double dSendTime_S1_L_HM_CT = 0.07;
            double dSendTime_S1_L_HCM_CT = 0.105;
            double dSendTime_S1_L_II_CT = 0.105;
            double dSendTime_S1m_L_HM_CT = 0.0563;
            double dSendTime_S1m_L_HCM_CT = 0.0918;
            double dSendTime_S1m_L_II_CT = 0.0918;
            double dSendTime_T1_S_CT = 0.00972;
            double dSendTime_S1_S_CT = 0.0519;
            double dSendTime_S1m_S_CT = 0.0388;

            /// <summary>
            /// T2 is chosen by checkSetup for RadioMode 1, and S2 for modes above 3.
            /// </summary>
            double dSendTime_T2 = 0.00341;
            double dSendTime_S2 = 0.0133;

            /// <summary>
            /// The _C_ values are read only by checkSetup_SS2U_MID, for RadioMode 3 and above. Long
            /// and compact entries follow the same base-plus-additions pattern as the T1 and S1
            /// values.
            /// </summary>
            double dSendTime_C_L_HM = 0.015;
            double dSendTime_C_L_HCM = 0.0136;
            double dSendTime_C_L_II = 0.0272;
            double dSendTime_C_S = 0.0098;
            double dSendTime_C_L_HM_CT = 0.0098;
            double dSendTime_C_L_HCM_CT = 0.015;
            double dSendTime_C_L_II_CT = 0.015;
            double dSendTime_C_S_CT = 0.0072;

            /// <summary>
            /// Yearly limit for checkSetup_FAM, which has no ten-year alternative.
            /// </summary>
            UInt32 u32MaxTelegrams_FAM = 46980;

            /// <summary>
            /// FAM send times have no heat/cold or impulse-input additions, only long/short and
            /// compact variants. dSendTime_FAM_T1_L is the divisor used by checkSetup_FAM to scale
            /// the telegram count.
            /// </summary>
            double dSendTime_FAM_T1_L = 0.0212;

            double dSendTime_FAM_T1_L_CT = 0.0147;

            double dSendTime_FAM_C1_L = 0.0132;

            double dSendTime_FAM_C1_L_CT = 0.0092;

            double dSendTime_FAM_S1_L = 0.1022;

            double dSendTime_FAM_S1_L_CT = 0.0756;

            double dSendTime_FAM_S1m_L = 0.0862;

            double dSendTime_FAM_S1m_L_CT = 0.0599;

            double dSendTime_FAM_T1_S = 0.0082;

            double dSendTime_FAM_C1_S = 0.0053;

            double dSendTime_FAM_S1_S = 0.0491;

            double dSendTime_FAM_S1m_S = 0.0331;

            double dSendTime_FAM_T1_S_CT = 0.006;

            double dSendTime_FAM_C1_S_CT = 0.004;

            double dSendTime_FAM_S1_S_CT = 0.0403;

            double dSendTime_FAM_S1m_S_CT = 0.0242;
            /// <summary>
            /// One-shot delay before each following config-2 block. The receive handler enables it
            /// after an acknowledgement, and tiNextStep_Tick disables it before sending. It is
            /// created only by the constructor that takes a communicator.
            /// </summary>
            private System.Timers.Timer tiNextStep;

           
            /// <summary>
            /// Set by ReadRadioParameter. It selects how the READRADIOPARAMETER answer is decoded.
            /// </summary>
            private int radio_version;
            /// <summary>
            /// Target address of the config write sequence in progress. The timers and the receive
            /// handler resend to this address, not to a parameter.
            /// </summary>
            private byte adress;
            /// <summary>
            /// Block number (1-based) of the config write in progress. It is incremented only on an
            /// "E5" acknowledgement, so a retry resends the same block.
            /// </summary>
            private int currentStep;
            /// <summary>
            /// One past the last block: the sequences run while currentStep &lt; endStep, so
            /// endStep 4 means blocks 1, 2 and 3.
            /// </summary>
            private int endStep;
            /// <summary>
            /// Configuration being written. It is stored by WriteRadioConfig1/2 and read again for
            /// every block and retry, so a second write started mid-sequence replaces the data of
            /// the first.
            /// </summary>
            private RadioParameterData radioconfig;
            /// <summary>
            /// Option byte and password for the config-1 sequence. Every config-1 block starts with
            /// the password, and the option goes into the first block.
            /// </summary>
            private byte radiooption;
            private UInt32 radioPassword;

            private Help_Functions hlpFunctions;

            /// <summary>
            /// Text lists indexed by the setup's stored indexes. The check methods read the leading
            /// number of an entry, up to its first space, as the interval.
            /// </summary>
            private SetupLists mySetuplists;
            /// <summary>
            /// Serializer for RadioSetups, shared by loadSetupFile and saveSetup. Both constructors
            /// create it, so the file routines work without a communicator.
            /// </summary>
            private XmlSerializer SerializerObj;

        #endregion



        #region Helpfunctions

            /// <summary>
            /// Full device constructor. Besides the shared setup objects it creates the 100 ms step
            /// timer, which the config-2 write sequence needs between blocks.
            /// </summary>
            public Radio(ES_Device_Communication.MBusCommunicator mbus_Communicator)
                : base(mbus_Communicator)
            {
                hlpFunctions = new Help_Functions();
                // Gives the stored configuration a 16-byte key buffer before any write stores its
                // own data.
                radioconfig.u128HfAESKey = new byte[16];
                mySetuplists = new SetupLists();
                SerializerObj = new XmlSerializer(typeof(RadioSetups));
                this.tiNextStep = new System.Timers.Timer();
                this.tiNextStep.Interval = 100;
                // Elapsed of System.Timers.Timer runs on a thread-pool thread, so the next block
                // is sent off the thread that received the acknowledgement.
                this.tiNextStep.Elapsed += new System.Timers.ElapsedEventHandler(this.tiNextStep_Tick);
            }

            /// <summary>
            /// Constructor for the offline configurator routines. It sets up the key buffer, setup
            /// lists and serializer, but no step timer and no communicator.
            /// </summary>
            public Radio()
            {
                radioconfig.u128HfAESKey = new byte[16];
                mySetuplists = new SetupLists();
                SerializerObj = new XmlSerializer(typeof(RadioSetups));
            }
			/// <summary>
			/// Sends the block the receive handler advanced currentStep to, using the address and
			/// data stored when the sequence started.
			/// </summary>
			private void tiNextStep_Tick(object sender, EventArgs e)
			{
				// Stopping the timer first makes each acknowledgement trigger exactly one send,
				// because the timer would otherwise keep firing every 100 ms.
				tiNextStep.Enabled = false;
				this.WriteRadioConfig2_Step(this.adress, this.radioconfig, this.currentStep);
			}

        #endregion

        #region eventhandling

            #region received Data

            /// <summary>
            /// Central answer dispatcher. It first runs the base handling, then looks up the
            /// pending read or command in communicationState and the pending write in
            /// communicationState_Write. Both switches run on every answer; the request methods set
            /// the other field to 0, so normally only one case matches.
            /// </summary>
            public override void RalbevelDevice_ReceivedData(object sender, string e, byte[] data, byte length)
            {
                try
                {
                    // The base handling runs before any state is inspected or cleared here.
                    base.RalbevelDevice_ReceivedData(sender, e, data, length);

                    // Any answer counts as a response: the retry count starts over and the retry
                    // timer stops. A multi-block write restarts the timer itself further down.
                    this.RetryCounter = 0;
                    this.tiRetry.Enabled = false;
                    // Each read case reports and then sets communicationState to 0. A late
                    // duplicate answer therefore finds no matching case and is ignored.
                    switch (this.communicationState)
                    {
                        case READRADIOPARAMETER:

                            // Only version 1 answers are decoded and reported (30 bytes via
                            // ReadRadioParameter_handleanswer). The state is cleared for every
                            // version.
                            switch (this.radio_version)
                            {
                                case 1:
                                    On_eDeviceDataReceived(sender, this.communicationState, this.ReadRadioParameter_handleanswer(data));

                                    break;
                                case 2:
                                    // Tabelle für Version 2 
                                    break;
                            }



                            this.communicationState = 0;
                            break;
                        // The command is reported, with its own code as data, only when the answer
                        // string is "E5". Any other answer clears the state without an event.
                        case SENDRADIOCOMMAND:
                            if (e.Equals("E5"))
                            {
                                On_eDeviceDataReceived(this, this.communicationState, SENDRADIOCOMMAND);
                            }
                            this.communicationState = 0;
                            break;
                        case SENDRADIOCOMMAND2:
                            if (e.Equals("E5"))
                            {
                                On_eDeviceDataReceived(this, this.communicationState, SENDRADIOCOMMAND2);
                            }
                            this.communicationState = 0;
                            break;

                        case WRITEGAIN_FAM:
                            if (e.Equals("E5"))
                            {
                                On_eDeviceDataReceived(this, this.communicationState, WRITEGAIN_FAM);
                            }
                            this.communicationState = 0;
                            break;
                        // The decoder reads 35 bytes. A shorter answer throws
                        // IndexOutOfRangeException, which skips the state reset and lands in the
                        // catch below.
                        case READRADIOCONFIG2:
                            On_eDeviceDataReceived(sender, this.communicationState, this.ReadRadioConfig2_handleanswer(data));
                            this.communicationState = 0;
                            break;

                        case READRADIOCONFIG1:
                            On_eDeviceDataReceived(sender, this.communicationState, this.ReadRadioConfig1_handleanswer(data));
                            this.communicationState = 0;
                            break;

                        // Offset, PA and EEPROM reads are passed on as received, so the receiver
                        // of the event interprets the bytes.
                        case READFOFFSETT1:
                        case READFOFFSETT1_FAM:
                            On_eDeviceDataReceived(sender, this.communicationState, data);
                            this.communicationState = 0;
                            
                            break;

                        case READFOFFSETS1:
                        case READFOFFSETS1_FAM:
                            On_eDeviceDataReceived(sender, this.communicationState, data);
                            this.communicationState = 0;
                            break;

                        case READPAVALUE:
                        case READPAVALUE_FAM:
                            On_eDeviceDataReceived(sender, this.communicationState, data);
                            this.communicationState = 0;
                            break;
                        case READEEPROM:
                            On_eDeviceDataReceived(sender, this.communicationState, data);
                            this.communicationState = 0;
                            break;
						// An empty answer makes data[0] throw, so the catch below handles it.
						case READ_RADIO_FIRMWARE_SS2WMBUS:
							On_eDeviceDataReceived(sender, this.communicationState, ReadRadioVersionNo_handleanswer(data));
                            this.communicationState = 0;
                            break;
                        // "E5" maps to D_CONFIRMED and "SOMETHING" to D_SOMETHING; other answers
                        // produce no event. communicationState is left as it is.
                        case SETSTOCHASTIC:
                            if (e.Equals("E5"))
                            {
                                On_eDeviceDataReceived(this, this.communicationState, DeviceDefinitions.DD_General.D_CONFIRMED);
                            }
							else if (e.Equals("SOMETHING"))
							{
								On_eDeviceDataReceived(this, this.communicationState, DeviceDefinitions.DD_General.D_SOMETHING);
							}
                            break;
                    }

					// Write states. Unlike the read switch, a state is cleared only after a
					// successful acknowledgement, so an unexpected answer leaves the write pending
					// for the retry timer of the sequences.
					switch (this.communicationState_Write)
					{
						// Completes on "E5" by reporting the answer string and clearing both
						// states.
						case WRITERADIOPARAMETER:
							if (e.Equals("E5"))
							{
								On_eDeviceDataReceived(this, this.communicationState_Write, e);
								this.communicationState = 0;
								this.communicationState_Write = 0;
							}
							break;
						// Config-2 sequence: each "E5" reports progress, moves to the next block
						// and, if blocks remain, schedules it through tiNextStep, 100 ms later.
						case WRITERADIOCONFIG2:
							if (e.Equals("E5"))
							{
								// Progress is [finished block, last block]. With endStep 4 the
								// events read [1,3], [2,3] and [3,3] before the final completion
								// event.
								On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)currentStep, (byte)(endStep - 1) });
                                this.currentStep++;
                                if(this.currentStep< this.endStep)
                                {
                                    // The retry timer is re-armed together with the step timer, so
                                    // a lost acknowledgement for the next block is resent by
                                    // tiRetry_Tick.
                                    this.tiRetry.Enabled = true;
                                    this.tiNextStep.Enabled = true;
                                }
                                else
                                {
                                    // All three blocks are acknowledged: the write is reported as
                                    // complete with the answer string, and both states are
                                    // cleared.
                                    On_eDeviceDataReceived(sender, this.communicationState_Write, e);
								    this.communicationState = 0;
								    this.communicationState_Write = 0;
                                }
							}
							break;
						// Config-1 sequence: the same acknowledgement stepping as config 2, but
						// the next block is sent at once instead of after a timer delay.
						case WRITERADIOCONFIG1:
							if (e.Equals("E5"))
							{
                                // Progress numbers are shifted by 3. With endStep 4 the events
                                // read [4,6], [5,6] and [6,6], so they follow on from the
                                // [1,3]..[3,3] range of the config-2 sequence.
                                On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)(currentStep+3), (byte)(endStep+3 - 1) });
                                this.currentStep++;
                                if(this.currentStep < this.endStep)
                                {
                                    this.tiRetry.Enabled = true;
                                    // Sends the next block directly from this receive handler,
                                    // using the stored password and option.
                                    this.WriteRadioConfig1_Step(adress, radioconfig, this.radioPassword, this.radiooption, currentStep);
                                }
                                else
                                {
                                    On_eDeviceDataReceived(sender, this.communicationState_Write, e);
								    this.communicationState = 0;
								    this.communicationState_Write = 0;
                                }
							}
							else
							{
								
								// A non-"E5" answer is reported under WRITERADIOCONFIGINFO with
								// its first byte. The state stays pending, and an empty answer
								// throws into the catch below.
								On_eDeviceDataReceived(sender, WRITERADIOCONFIGINFO, data[0]);
							}
							break;
						// Single-telegram writes: the first "E5" completes them. Other answers
						// leave the state set until tiNoDevice or the base handles it.
						case WRITEFOFFSETT1:
						case WRITEFOFFSETS1:
						case WRITEFOFFSETS1T1:
						case WRITEPAVALUE:
						case WRITEFOFFSETS1_FAM:
						case WRITEFOFFSETT1_FAM:
						case WRITEFOFFSETS1T1_FAM:
						case WRITECFG0CFG2_SS2U_MID:
							if (e.Equals("E5"))
							{
								On_eDeviceDataReceived(this, this.communicationState_Write, e);
								this.communicationState = 0;
								this.communicationState_Write = 0;
							}
							break;
                        default:
                            break;
					}

                }
                catch (IndexOutOfRangeException indexex) { if (this.eRaiseException != null) { Mbus_Communicator.CloseCommunication(); eRaiseException(this, indexex.Message, communicationState); } }      
            }

           
            #endregion


            /// <summary>
            /// The firmware answer is the single EEPROM byte requested by
            /// ReadRadioFirmware_SS2WMBus, returned as int; e.g. a byte 0x12 gives 18.
            /// </summary>
            private int ReadRadioVersionNo_handleanswer(byte[] data)
            {
                int laVersionNo = data[0];
                return laVersionNo;
            }

            #region Send Data

                #region Radio Version 1

                /// <summary>
                /// Version-1 parameter write in a single telegram. Completion is signalled by "E5"
                /// in the WRITERADIOPARAMETER case of the receive handler.
                /// </summary>
                public void writeRadioModuleConfig(byte PbAdress, RadioParameterV1 radioParameter)
                {
                    this.tiNoDevice.Enabled = true;
                    this.communicationState_Write = WRITERADIOPARAMETER;
                    // The fields of RadioParameterV1 are passed one by one in the same order as
                    // ReadRadioParameter_handleanswer decodes them, with AESSchluessel last.
                    this.Mbus_Communicator.writeRadioModuleConfigV1(PbAdress,
                                                                    radioParameter.RalbevelModi,
                                                                    radioParameter.RadioMode,
                                                                    radioParameter.RadioChannel,
                                                                    radioParameter.PowerMode,
                                                                    radioParameter.IntervalSendRadioTelegram,
                                                                    radioParameter.IntervalreadMbusTelegram,
                                                                    radioParameter.enableAES,
                                                                    radioParameter.AESSchluessel);
                    

                   
                }




                #endregion


                # region Radio version 2
                public void writeRadioModuleConfig(byte PbAdress, RadioParameterV2 radioParameter)
                {
                    this.tiNoDevice.Enabled = true;
                    this.communicationState_Write = WRITERADIOPARAMETER;
                    
                }

                
                #endregion

                /// <summary>
                /// Starts a parameter read. version decides the decoding when the answer arrives,
                /// so it must be set before the telegram goes out.
                /// </summary>
                public void ReadRadioParameter(byte PbAdress, int version)
                {
					this.tiNoDevice.Enabled = true;
					this.communicationState = READRADIOPARAMETER;
                    // Clearing the write state keeps an old, unfinished write case from also
                    // matching this answer in the second switch.
                    this.communicationState_Write = 0;
                    this.radio_version = version;
					this.Mbus_Communicator.readRadioModuleConfig(PbAdress);
					
                }

				/// <summary>
				/// Reads one byte from EEPROM address 1498. The receive handler turns it into an
				/// int and reports it under READ_RADIO_FIRMWARE_SS2WMBUS.
				/// </summary>
				public void ReadRadioFirmware_SS2WMBus(byte PbAdress)
				{
					this.tiNoDevice.Enabled = true;
					this.communicationState = READ_RADIO_FIRMWARE_SS2WMBUS;
					this.communicationState_Write = 0;
					this.Mbus_Communicator.EEPROMRead(PbAdress, 1498, 1);
				}

                /// <summary>
                /// Sends a one-byte radio command. Only an "E5" answer raises an event, so a caller
                /// waiting for SENDRADIOCOMMAND gets none for any other reply.
                /// </summary>
                public void sendRadioModuleCommand(byte PbAdress, byte command)
                {
                    this.tiNoDevice.Enabled = true;
                    this.communicationState = SENDRADIOCOMMAND;
                    this.communicationState_Write = 0;
                    this.Mbus_Communicator.sendRadioModuleCommand(PbAdress, command);
                }
                /// <summary>
                /// Same flow as sendRadioModuleCommand with a 16-bit command, reported under
                /// SENDRADIOCOMMAND2.
                /// </summary>
                public void sendRadioModuleCommand2(byte PbAdress, UInt16 command)
                {
                    this.tiNoDevice.Enabled = true;
                    this.communicationState = SENDRADIOCOMMAND2;
                    this.communicationState_Write = 0;
                    this.Mbus_Communicator.sendRadioModuleCommand2(PbAdress, command);
                }
                /// <summary>
                /// Writes the two PA configuration bytes. The pending code goes into
                /// communicationState, so the read switch handles the "E5".
                /// </summary>
                public void WritePAValue_FAM(byte PbAddress, byte u8PA_CFG0, byte u8PA_CFG2)
                {
                    this.tiNoDevice.Enabled = true;
                    this.communicationState = WRITEGAIN_FAM;
                    this.communicationState_Write = 0;
                    this.Mbus_Communicator.SetPAValue(PbAddress, u8PA_CFG0, u8PA_CFG2);
                }
                /// <summary>
                /// ReadRadioConfig is called with 2 here and with 0 in ReadRadioConfig1. The answer
                /// layouts differ (35 and 27 bytes) and are decoded accordingly.
                /// </summary>
                public void ReadRadioConfig2(byte Adress)
                {
					this.tiNoDevice.Enabled = true;
                    this.communicationState = READRADIOCONFIG2;
                    this.communicationState_Write = 0;
                    this.Mbus_Communicator.ReadRadioConfig(Adress, 2);
					
                }

                /// <summary>
                /// Schreibt die Funkdaten in das Gerät wobei für jeden Block ein einzelner Aufruf mit Warten auf Antwort realisiert wird
                /// </summary>
                /// <param name="PbAdress"></param>
                /// <param name="radioparam"></param>
                public void WriteRadioConfig2(byte PbAdress, RadioParameterData radioparam)
                {
                    // Only tiNoDevice is started here. Retries for the blocks come from tiRetry,
                    // which the receive handler enables after each acknowledgement.
                    this.tiNoDevice.Enabled = true;
                    this.communicationState = 0;
                    this.communicationState_Write = WRITERADIOCONFIG2;

                    // The address and configuration are kept in fields because the following
                    // blocks are sent from the timer and the receive handler, which receive no
                    // parameters.
                    this.adress = PbAdress;
                    this.radioconfig = radioparam;
                    // Blocks 1 to 3 are sent; the sequence ends when currentStep reaches endStep
                    // 4.
                    this.currentStep = 1;
                    this.endStep = 4;
                    // Sends block 1 now. Blocks 2 and 3 follow only after the device acknowledges
                    // the previous block.
                    this.WriteRadioConfig2_Step(PbAdress, this.radioconfig, this.currentStep);
                }
                /// <summary>
                /// Schreibt die einzelnen Datenblöcke der Funkkonfiguration in Abhängigkeit vom angegebenen Datenblock (MBUSSTEP)
                /// </summary>
                /// <param name="PbAdress"></param>
                /// <param name="radioparam"></param>
                /// <param name="mbStep"></param>
                
                private void WriteRadioConfig2_Step(byte PbAdress, RadioParameterData radioparam, int mbStep)
                {
                    // The 200-byte buffer is replaced in every case. Any mbStep other than 1, 2 or
                    // 3 sends nothing.
                    byte[] sTelegrammData = new byte[200];
                    switch (mbStep)
                    {
                        case 1:

                            // Block 1 (11 bytes, little-endian words): [0] info config, [1] on/off
                            // time, [2] week on/off, [3-4] rapid/slow weeks, [5-6] interval, [7]
                            // control, [8] radio mode, [9-10] start date. Sent with
                            // SetRadioConfig2a.
                            sTelegrammData = new byte[11];
                            sTelegrammData = CopyToSendData(radioparam.u8HfInfoConfigByte, 1, 0, sTelegrammData);
                            sTelegrammData = CopyToSendData(radioparam.u8HfOnOffTime, 1, 1, sTelegrammData);
                            sTelegrammData = CopyToSendData(radioparam.u8HfWeekOnOff, 1, 2, sTelegrammData);
                            sTelegrammData = CopyToSendData(radioparam.u16HfRapidSlowWeeks, 2, 3, sTelegrammData);
                            sTelegrammData = CopyToSendData(radioparam.u16HfInterval, 2, 5, sTelegrammData);
                            sTelegrammData = CopyToSendData(radioparam.u8HfControl, 1, 7, sTelegrammData);
                            sTelegrammData = CopyToSendData(radioparam.u8HfRadioMode, 1, 8, sTelegrammData);
                            sTelegrammData = CopyToSendData(radioparam.u16HfStartDate, 2, 9, sTelegrammData);

                            this.Mbus_Communicator.SetRadioConfig2a(PbAdress, sTelegrammData);
                            break;
                        case 2:

                            sTelegrammData = new byte[16];
                            // Block 2 is the key array itself: the new 16-byte buffer is discarded
                            // and the radioparam's array is passed on as it is, whatever its
                            // length.
                            sTelegrammData = radioparam.u128HfAESKey; ;
                            this.Mbus_Communicator.SetRadioConfig2b(PbAdress, sTelegrammData);
                            break;
                        case 3:
                            // Block 3 (8 bytes): [0] power frequency, [1] telegrams per day, [2-3]
                            // receive on-time, [4-7] stochastic value, low byte first. Sent with
                            // SetRadioConfig2c.
                            sTelegrammData = new byte[8];
                            sTelegrammData = CopyToSendData(radioparam.u8HfPowerFrequency, 1, 0, sTelegrammData);
                            sTelegrammData = CopyToSendData(radioparam.u8HfTelegramsPerDay, 1, 1, sTelegrammData);
                            sTelegrammData = CopyToSendData(radioparam.u16HfReceiveOnTime, 2, 2, sTelegrammData);
                            sTelegrammData = CopyToSendData(radioparam.u32HfStochastic, 4, 4, sTelegrammData);
                            this.Mbus_Communicator.SetRadioConfig2c(PbAdress, sTelegrammData);
                            break;
                    }
                }
                /// <summary>
                /// Reads the config-1 layout (selector 0). The answer is decoded by
                /// ReadRadioConfig1_handleanswer, which has no info byte and no block-3 extras.
                /// </summary>
                public void ReadRadioConfig1(byte Adress)
                {
					this.tiNoDevice.Enabled = true;
                    this.communicationState = READRADIOCONFIG1;
                    this.communicationState_Write = 0;
					this.Mbus_Communicator.ReadRadioConfig(Adress, 0);
					
                }

                /// <summary>
                /// Schreibt die Funkdaten in das Gerät wobei für jeden Block ein einzelner Aufruf mit Warten auf Antwort realisiert wird
                /// </summary>
                /// <param name="PbAdress"></param>
                /// <param name="u32Password"></param>
                /// <param name="radioparam"></param>
                /// <param name="u8Option"></param>
				public void WriteRadioConfig1(byte PbAdress, UInt32 u32Password, RadioParameterData radioparam, byte u8Option)
                {
                   
                    // Clearing the read state keeps a read case from matching the block
                    // acknowledgements in the first switch.
                    this.communicationState = 0;
                    this.communicationState_Write = WRITERADIOCONFIG1;

                    // Password and option are stored with the data because every block, including
                    // retries, repeats the password.
                    this.adress = PbAdress;
                    this.radioconfig = radioparam;
                    this.radiooption = u8Option;
                    this.radioPassword = u32Password;
                    // The same three-block range as config 2: blocks 1 to 3, and done when
                    // currentStep reaches 4.
                    this.currentStep = 1;
                    this.endStep = 4;
                    // Sends block 1 now. The receive handler sends blocks 2 and 3 as each "E5"
                    // arrives.
                    this.WriteRadioConfig1_Step(PbAdress, this.radioconfig, this.radioPassword, this.radiooption, this.currentStep);
                }
                /// <summary>
                /// Schreibt die einzelnen Datenblöcke der Funkkonfiguration in Abhängigkeit vom angegebenen Datenblock (MBUSSTEP)
                /// </summary>
                /// <param name="PbAdress"></param>
                /// <param name="radioparam"></param>
                /// <param name="u32Password"></param>
                /// <param name="u8Option"></param>
                /// <param name="mbStep"></param>
                private void WriteRadioConfig1_Step(byte PbAdress, RadioParameterData radioparam, UInt32 u32Password, byte u8Option, int mbStep)
                {
                    // Every block starts with the 4-byte password, low byte first. The 16-byte AES
                    // key is split 1 + 12 + 3 across the three blocks.
                    byte[] sTelegrammData = new byte[200];
                    switch (mbStep)
                    {
                        case 1:
                            // Block 1 (16 bytes): [0-3] password, [4] on/off time, [5] week
                            // on/off, [6-7] rapid/slow weeks, [8-9] interval, [10] control, [11]
                            // radio mode, [12-13] start date, [14] key byte 0, [15] option.
                            sTelegrammData = new byte[16];
                            sTelegrammData = CopyToSendData(u32Password, 4, 0, sTelegrammData);
                            sTelegrammData = CopyToSendData(radioparam.u8HfOnOffTime, 1, 4, sTelegrammData);
                            sTelegrammData = CopyToSendData(radioparam.u8HfWeekOnOff, 1, 5, sTelegrammData);
                            sTelegrammData = CopyToSendData(radioparam.u16HfRapidSlowWeeks, 2, 6, sTelegrammData);
                            sTelegrammData = CopyToSendData(radioparam.u16HfInterval, 2, 8, sTelegrammData);
                            sTelegrammData = CopyToSendData(radioparam.u8HfControl, 1, 10, sTelegrammData);
                            sTelegrammData = CopyToSendData(radioparam.u8HfRadioMode, 1, 11, sTelegrammData);
                            sTelegrammData = CopyToSendData(radioparam.u16HfStartDate, 2, 12, sTelegrammData);
                            sTelegrammData = CopyToSendData(radioparam.u128HfAESKey[0], 1, 14, sTelegrammData);
                            sTelegrammData = CopyToSendData(u8Option, 1, 15, sTelegrammData);
                            this.Mbus_Communicator.SetRadioConfig1a(PbAdress, sTelegrammData);
                            break;
                        case 2:
                            sTelegrammData = new byte[16];
                            sTelegrammData = CopyToSendData(u32Password, 4, 0, sTelegrammData);
                            // Key bytes 1 to 12 go to positions 4 to 15; e.g. i = 0 copies key[1]
                            // to position 4, and i = 11 copies key[12] to position 15.
                            for (byte i = 0; i < 12; i++)
                            {
                                sTelegrammData = CopyToSendData(radioparam.u128HfAESKey[1 + i], 1, (byte)(4 + i), sTelegrammData);
                            }
                            this.Mbus_Communicator.SetRadioConfig1b(PbAdress, sTelegrammData);
                            break;
                        case 3:
                            // Block 3 is 8 bytes: the password, key bytes 13 to 15 at positions 4
                            // to 6, and the power frequency at 7. A key shorter than 16 bytes
                            // throws here.
                            sTelegrammData = new byte[8];
                            sTelegrammData = CopyToSendData(u32Password, 4, 0, sTelegrammData);

                            for (byte i = 0; i < 3; i++)
                            {
                                sTelegrammData = CopyToSendData(radioparam.u128HfAESKey[13 + i], 1, (byte)(4 + i), sTelegrammData);
                            }
                            // Only the power frequency is written in this layout; telegrams per
                            // day, receive on-time and the stochastic value exist only in the
                            // config-2 blocks.
                            sTelegrammData = CopyToSendData(radioparam.u8HfPowerFrequency, 1, 7, sTelegrammData);
                            this.Mbus_Communicator.SetRadioConfig1c(PbAdress, sTelegrammData);
                            break;
                    }
                }
                #endregion
            #endregion

            #region Received Data Evaluation

            #region Radio Version 1



            /// <summary>
            /// Decodes the 30-byte version-1 answer: [0-1] mode word, [2] radio mode, [3] channel,
            /// [4] power mode, [5-8] send interval, [9-12] M-Bus read interval, [13] AES flag,
            /// [14-29] key. A shorter array throws IndexOutOfRangeException.
            /// </summary>
            private RadioParameterV1 ReadRadioParameter_handleanswer(Byte[] data)
            {
                // Running read index. C# evaluates operands left to right, so in each data[b++] +
                // (data[b++] << 8) the low byte is read first; e.g. bytes 0x34, 0x12 give 0x1234.
                Byte b = 0;

                // Die Datenstruktur vom Gerät umwandeln in die Eigenschaften der Umwandlungsklasse 
                RadioParameterV1 radioParameter = new RadioParameterV1();
                int ki32arraylenght = 16;
                radioParameter.AESSchluessel = new byte[ki32arraylenght];
                radioParameter.RalbevelModi = (UInt16)(data[b++] + (data[b++] << 8));
                radioParameter.RadioMode = data[b++];
                radioParameter.RadioChannel = data[b++];
                radioParameter.PowerMode = data[b++];
                radioParameter.IntervalSendRadioTelegram = (UInt32)((data[b++]) + (data[b++] << 8) + (data[b++] << 16) + (data[b++] << 24));
                radioParameter.IntervalreadMbusTelegram = (UInt32)((data[b++]) + (data[b++] << 8) + (data[b++] << 16) + (data[b++] << 24));
                // Any nonzero byte turns AES on; only 0 gives false.
                radioParameter.enableAES = Convert.ToBoolean(data[b++]);
                // The 16 key bytes follow directly after the AES flag, at indexes 14 to 29.
                for (int i = 0; i < ki32arraylenght; i++)
                {
                    radioParameter.AESSchluessel[i] = data[b++];
                }
                return radioParameter;
            }

            #endregion



            #region Radioversion 2



            #endregion

            /// <summary>
            /// Mirror of the three config-2 write blocks in one answer: 11 bytes of block 1, the
            /// 16-byte key, then the 8 bytes of block 3, 35 bytes in all.
            /// </summary>
            private RadioParameterData ReadRadioConfig2_handleanswer(Byte[] data)
            {
                Byte b = 0;

                // Die Datenstruktur vom Gerät umwandeln in die Eigenschaften der Umwandlungsklasse 
                RadioParameterData radioParameter = new RadioParameterData();
                // A fresh 16-byte array is filled from the answer, so the decoded result does not
                // share its key buffer with the stored configuration.
                radioParameter.u128HfAESKey = new byte[16];
                radioParameter.u8HfInfoConfigByte = data[b++];
                radioParameter.u8HfOnOffTime = data[b++];
                radioParameter.u8HfWeekOnOff = data[b++];
                radioParameter.u16HfRapidSlowWeeks = (UInt16)(data[b++] + (data[b++] << 8));
                radioParameter.u16HfInterval = (UInt16)(data[b++] + (data[b++] << 8));
                radioParameter.u8HfControl = data[b++];
                radioParameter.u8HfRadioMode = data[b++];
                radioParameter.u16HfStartDate = (UInt16)(data[b++] + (data[b++] << 8));

                for (byte i = 0; i < 16; i++)
                {
                    radioParameter.u128HfAESKey[i] = data[b++];
                }
                radioParameter.u8HfPowerFrequency = data[b++];
                radioParameter.u8HfTelegramsPerDay = data[b++];
                radioParameter.u16HfReceiveOnTime = (UInt16)(data[b++] + (data[b++] << 8));
                // The top byte is shifted as UInt32, so a stochastic value with bit 31 set stays
                // positive; e.g. bytes 01 00 00 80 give 0x80000001.
                radioParameter.u32HfStochastic = (UInt32)((UInt32)(data[b++] + (data[b++] << 8) + (data[b++] << 16)) + ((UInt32)data[b++] << 24));
                return radioParameter;
            }

            /// <summary>
            /// Config-1 answer: 10 bytes matching the block-1 fields without the info byte, then
            /// the 16-byte key and the power frequency, 27 bytes in all. Fields not present in this
            /// layout keep their default values.
            /// </summary>
            private RadioParameterData ReadRadioConfig1_handleanswer(Byte[] data)
            {
                Byte b = 0;

                // Die Datenstruktur vom Gerät umwandeln in die Eigenschaften der Umwandlungsklasse 
                RadioParameterData radioParameter = new RadioParameterData();
                radioParameter.u128HfAESKey = new byte[16];
                radioParameter.u8HfOnOffTime = data[b++];
                radioParameter.u8HfWeekOnOff = data[b++];
                radioParameter.u16HfRapidSlowWeeks = (UInt16)(data[b++] + (data[b++] << 8));
                radioParameter.u16HfInterval = (UInt16)(data[b++] + (data[b++] << 8));
                radioParameter.u8HfControl = data[b++];
                radioParameter.u8HfRadioMode = data[b++];
                radioParameter.u16HfStartDate = (UInt16)(data[b++] + (data[b++] << 8));
                for (byte i = 0; i < 16; i++)
                {
                    radioParameter.u128HfAESKey[i] = data[b++];
                }
                radioParameter.u8HfPowerFrequency = data[b++];
                return radioParameter;
            }
        #endregion

            #region Help Functions

            /// <summary>
            /// Writes the low P_bLength bytes of the value into the array, little-endian, starting
            /// at P_bPosition, and returns the same array. For example, 0x1234 with length 2 at
            /// position 3 sets [3] = 0x34 and [4] = 0x12. Writing past the end throws
            /// IndexOutOfRangeException.
            /// </summary>
            private Byte[] CopyToSendData(Int64 P_lVariable, Byte P_bLength, Byte P_bPosition, Byte[] mabDataToSend)
            {
                // The loop runs until the length counter reaches zero, while i counts the bytes
                // written so far and so sets the shift for each byte.
                for (byte i = 0; P_bLength-- > 0; i++)
                {
                    // The value is shifted as UInt64, so bit 63 enters the top byte without sign
                    // extension; casting to byte keeps the low 8 bits of each shift.
                    mabDataToSend[P_bPosition++] = (byte)(((UInt64)P_lVariable) >> (8 * i));
                }
                return mabDataToSend;
            }

            #endregion

        #region retry
			/// <summary>
			/// Runs when no answer came in time. It either gives up and reports D_NOANSWER, or
			/// resends the current block of a config write. Other pending requests are not resent
			/// here.
			/// </summary>
			public override void tiRetry_Tick(object sender, EventArgs e)
			{
				// Stopped first; only the resend branches below re-arm the timer, so giving up
				// leaves it off.
				this.tiRetry.Enabled = false;
				// Post-increment compares the old count. With Retries 3, the ticks seen with
				// counts 0, 1 and 2 resend, and the fourth tick, with count 3, gives up.
				if (RetryCounter++ >= this.Retries)
				{
					// The read state is reported when set, otherwise the write state, so the
					// failure reaches the event under the code of whatever was pending.
					On_eDeviceDataReceived(sender, this.communicationState != 0 ? this.communicationState : this.communicationState_Write, DeviceDefinitions.DD_General.D_NOANSWER);
					return;
				}
				switch (this.communicationState_Write)
				{
					case WRITERADIOCONFIG2:

						// Progress is reported as [currentStep - 1, endStep - 1], i.e. the last
						// acknowledged block, before the current block is sent again.
						On_eDeviceDataReceived(sender, STEP, new byte[2] { (byte)(currentStep-1), (byte)(endStep-1) }); 

						this.tiRetry.Enabled = true;
						// Resends block currentStep at once, without the 100 ms delay the normal
						// stepping uses.
						WriteRadioConfig2_Step(this.adress, this.radioconfig, this.currentStep); 
						break;
					case WRITERADIOCONFIG1:
						// Config 1 resends the same block with the stored password and option,
						// without a progress event.
						this.tiRetry.Enabled = true;
						WriteRadioConfig1_Step(this.adress, this.radioconfig, this.radioPassword, this.radiooption, this.currentStep);
						break;
				}


			}


        #endregion

        #region Configuratorroutinen


            /// <summary>
            /// Reads a RadioSetups file. Any failure, such as a missing file, unreadable XML or a
            /// list problem, returns null instead of throwing, so callers must check for null.
            /// </summary>
            public RadioSetups loadSetupFile(string pathfilename)
            {
                RadioSetups setups = new RadioSetups();
                int rSetupsCount;

                try
                {
                    // Opened read-only with FileShare.Read, so other readers may keep the file
                    // open at the same time.
                    FileStream ls_FileStream = new FileStream(pathfilename, FileMode.Open, FileAccess.Read, FileShare.Read);

                    // The cast fails with an exception if the XML holds a different root type;
                    // that exception leads to the null return.
                    setups = (RadioSetups)SerializerObj.Deserialize(ls_FileStream);

                    // Auflösung der leeren Namen bei Üngültigem XML
                    for (rSetupsCount = 0; rSetupsCount < setups.rSetups.Count; rSetupsCount++)
                    {
                        // Setups whose name element was missing deserialize with a null name. The
                        // element is copied out, given "" and stored back, so later string
                        // operations on setupName do not meet null.
                        if (setups.rSetups[rSetupsCount].setupName == null)
                        {
                            RadioSetupOne setup = setups.rSetups[rSetupsCount];
                            setup.setupName = "";
                            setups.rSetups[rSetupsCount] = setup;
                        }
                    }

                    // Closed only on the success path. After an exception the stream is left for
                    // the garbage collector.
                    ls_FileStream.Close();

                }
                catch
                {
                    // Null signals any failure; the partly read object is discarded.
                    setups = null;
                }
                return setups;
            }

            /// <summary>
            /// Serializes the setups to pathfilename. StreamWriter creates or overwrites the file,
            /// and errors are not caught here, so they reach the caller.
            /// </summary>
            public void saveSetup(RadioSetups radiosettings, string pathfilename)
            {
                using (TextWriter WriteFileStream = new StreamWriter(pathfilename))
                {
                    SerializerObj.Serialize(WriteFileStream, radiosettings);
                    WriteFileStream.Close();
                }
            }

            /// <summary>
            /// Überprüft den Funkkonfigurations-Setup mit dem evtl. Fehler mitgezählt werden, Version für Version 1
            /// </summary>
            /// <param name="radiosettings"></param>
            /// <param name="isFunkkonfigurator"></param>
            /// <returns></returns>
            public CheckRadioSetup checkSetup(RadioSetupOne radiosettings, Boolean isFunkkonfigurator,Boolean bTenYears)
            {
                // Estimates a setup's power use. Active days × on-hours × 60 / interval gives
                // telegrams per year, scaled by the send time relative to dSendTime_T1_L_HM; an
                // interval and a percentage of the yearly limit are also derived. Any exception
                // ends the estimate and returns the result filled so far.
                byte u8Days = 0;
                byte u8Months = 0;
                double dSendTimePerDay = 0;
                UInt16 u16Weeks;
                UInt16 u16Weeksrapid;
                UInt16 u16Weeksnormal;
                UInt32 u32TelegrammsPerYear;

                string sIntervall = string.Empty;



                // The ratio of the selected send time to the T1 long heat-meter time. It is 1 for
                // that reference case and scales the telegram count in proportion for every other
                // case.
                double dFactor = 1;
                byte u8ontime;
                UInt32 u32MaxTelegramms;
                CheckRadioSetup returnvalue = new CheckRadioSetup();
                // The ten-year limit is the smaller one, so the same setup shows a budget four
                // times higher (375840 / 93960 = 4).
                if(bTenYears)
                    u32MaxTelegramms = u32MaxTelegrams_10years;
                else
                    u32MaxTelegramms = u32MaxTelegrams;
                 
                try
                {
                    // On-hours per day. With ontime 2 and offtime 4 this gives 18; if the two sum
                    // above 24 the byte cast wraps, e.g. 25 gives 255.
                    u8ontime = (byte)(24 - radiosettings.timeSetting.ontime - radiosettings.timeSetting.offtime);
                    #region Zeitcheck
                    //Zeitcheck
                    //Countdays
                    if (radiosettings.dayweekSetting.Monday == true)
                        u8Days++;
                    // Each selected weekday adds one, so u8Days ends between 0 and 7. A null
                    // weekday never equals true and counts as unselected.
                    if (radiosettings.dayweekSetting.Tuesday == true)
                        u8Days++;
                    if (radiosettings.dayweekSetting.Wednesday == true)
                        u8Days++;
                    if (radiosettings.dayweekSetting.Thursday == true)
                        u8Days++;
                    if (radiosettings.dayweekSetting.Friday == true)
                        u8Days++;
                    if (radiosettings.dayweekSetting.Saturday == true)
                        u8Days++;
                    if (radiosettings.dayweekSetting.Sunday == true)
                        u8Days++;






                    // Adds the active days of every selected month. week1 adds u8Days, and weeks 2
                    // to 4 add u8Days × 8/7 or the month-specific factor. With all weeks and
                    // u8Days 7, January gives 7 + 8 + 8 + 8 = 31.
                    if ((radiosettings.dayweekSetting.January == true) && (radiosettings.dayweekSetting.January.HasValue))
                    {

                        if (radiosettings.dayweekSetting.week1 == true && radiosettings.dayweekSetting.week1.HasValue)
                            dSendTimePerDay += (u8Days);
                        // The 8/7 factor stretches a seven-day week to eight days, so that the
                        // four week flags together cover the month's length.
                        if (radiosettings.dayweekSetting.week2 == true && radiosettings.dayweekSetting.week2.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week3 == true && radiosettings.dayweekSetting.week3.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week4 == true && radiosettings.dayweekSetting.week4.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;

                        u8Months++;
                    }
                    // February's last week adds only 5/7 of u8Days: with u8Days 7 the month gives
                    // 7 + 8 + 8 + 5 = 28.
                    if ((radiosettings.dayweekSetting.February == true) && (radiosettings.dayweekSetting.February.HasValue))
                    {
                        if (radiosettings.dayweekSetting.week1 == true && radiosettings.dayweekSetting.week1.HasValue)
                            dSendTimePerDay += (u8Days);
                        if (radiosettings.dayweekSetting.week2 == true && radiosettings.dayweekSetting.week2.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week3 == true && radiosettings.dayweekSetting.week3.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week4 == true && radiosettings.dayweekSetting.week4.HasValue)
                            dSendTimePerDay += (u8Days) * 5.0 / 7.0;
                        u8Months++;
                    }
                    if ((radiosettings.dayweekSetting.March == true) && (radiosettings.dayweekSetting.March.HasValue))
                    {
                        if (radiosettings.dayweekSetting.week1 == true && radiosettings.dayweekSetting.week1.HasValue)
                            dSendTimePerDay += (u8Days);
                        if (radiosettings.dayweekSetting.week2 == true && radiosettings.dayweekSetting.week2.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week3 == true && radiosettings.dayweekSetting.week3.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week4 == true && radiosettings.dayweekSetting.week4.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        u8Months++;
                    }
                    // April, June, September and November add plain u8Days for week 4, giving 30
                    // with u8Days 7. All twelve months with all weeks sum to 365; with five
                    // weekdays they sum to 365 × 5/7 ≈ 260.7.
                    if ((radiosettings.dayweekSetting.April == true) && (radiosettings.dayweekSetting.April.HasValue))
                    {
                        if (radiosettings.dayweekSetting.week1 == true && radiosettings.dayweekSetting.week1.HasValue)
                            dSendTimePerDay += (u8Days);
                        if (radiosettings.dayweekSetting.week2 == true && radiosettings.dayweekSetting.week2.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week3 == true && radiosettings.dayweekSetting.week3.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week4 == true && radiosettings.dayweekSetting.week4.HasValue)
                            dSendTimePerDay += (u8Days);
                        u8Months++;
                    }
                    if ((radiosettings.dayweekSetting.May == true) && (radiosettings.dayweekSetting.May.HasValue))
                    {
                        if (radiosettings.dayweekSetting.week1 == true && radiosettings.dayweekSetting.week1.HasValue)
                            dSendTimePerDay += (u8Days);
                        if (radiosettings.dayweekSetting.week2 == true && radiosettings.dayweekSetting.week2.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week3 == true && radiosettings.dayweekSetting.week3.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week4 == true && radiosettings.dayweekSetting.week4.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        u8Months++;
                    }
                    if ((radiosettings.dayweekSetting.June == true) && (radiosettings.dayweekSetting.June.HasValue))
                    {
                        if (radiosettings.dayweekSetting.week1 == true && radiosettings.dayweekSetting.week1.HasValue)
                            dSendTimePerDay += (u8Days);
                        if (radiosettings.dayweekSetting.week2 == true && radiosettings.dayweekSetting.week2.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week3 == true && radiosettings.dayweekSetting.week3.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week4 == true && radiosettings.dayweekSetting.week4.HasValue)
                            dSendTimePerDay += (u8Days);
                        u8Months++;
                    }
                    if ((radiosettings.dayweekSetting.July == true) && (radiosettings.dayweekSetting.July.HasValue))
                    {
                        if (radiosettings.dayweekSetting.week1 == true && radiosettings.dayweekSetting.week1.HasValue)
                            dSendTimePerDay += (u8Days);
                        if (radiosettings.dayweekSetting.week2 == true && radiosettings.dayweekSetting.week2.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week3 == true && radiosettings.dayweekSetting.week3.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week4 == true && radiosettings.dayweekSetting.week4.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        u8Months++;
                    }
                    if ((radiosettings.dayweekSetting.August == true) && (radiosettings.dayweekSetting.August.HasValue))
                    {
                        if (radiosettings.dayweekSetting.week1 == true && radiosettings.dayweekSetting.week1.HasValue)
                            dSendTimePerDay += (u8Days);
                        if (radiosettings.dayweekSetting.week2 == true && radiosettings.dayweekSetting.week2.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week3 == true && radiosettings.dayweekSetting.week3.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week4 == true && radiosettings.dayweekSetting.week4.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        u8Months++;
                    }
                    if (radiosettings.dayweekSetting.September == true && radiosettings.dayweekSetting.September.HasValue)
                    {
                        if (radiosettings.dayweekSetting.week1 == true && radiosettings.dayweekSetting.week1.HasValue)
                            dSendTimePerDay += (u8Days);
                        if (radiosettings.dayweekSetting.week2 == true && radiosettings.dayweekSetting.week2.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week3 == true && radiosettings.dayweekSetting.week3.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week4 == true && radiosettings.dayweekSetting.week4.HasValue)
                            dSendTimePerDay += (u8Days);
                        u8Months++;
                    }
                    if (radiosettings.dayweekSetting.October == true && radiosettings.dayweekSetting.October.HasValue)
                    {
                        if (radiosettings.dayweekSetting.week1 == true && radiosettings.dayweekSetting.week1.HasValue)
                            dSendTimePerDay += (u8Days);
                        if (radiosettings.dayweekSetting.week2 == true && radiosettings.dayweekSetting.week2.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week3 == true && radiosettings.dayweekSetting.week3.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week4 == true && radiosettings.dayweekSetting.week4.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        u8Months++;
                    }
                    if (radiosettings.dayweekSetting.November == true && radiosettings.dayweekSetting.November.HasValue)
                    {
                        if (radiosettings.dayweekSetting.week1 == true && radiosettings.dayweekSetting.week1.HasValue)
                            dSendTimePerDay += (u8Days);
                        if (radiosettings.dayweekSetting.week2 == true && radiosettings.dayweekSetting.week2.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week3 == true && radiosettings.dayweekSetting.week3.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week4 == true && radiosettings.dayweekSetting.week4.HasValue)
                            dSendTimePerDay += (u8Days);
                        u8Months++;
                    }
                    if (radiosettings.dayweekSetting.December == true && radiosettings.dayweekSetting.December.HasValue)
                    {
                        if (radiosettings.dayweekSetting.week1 == true && radiosettings.dayweekSetting.week1.HasValue)
                            dSendTimePerDay += (u8Days);
                        if (radiosettings.dayweekSetting.week2 == true && radiosettings.dayweekSetting.week2.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week3 == true && radiosettings.dayweekSetting.week3.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week4 == true && radiosettings.dayweekSetting.week4.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        u8Months++;
                    }



                    // Setups whose mode text is "T2" or "S2" split the year into rapid days (the
                    // selected months) and normal days (the rest of the weekday year), each with
                    // its own interval list.
                    if (mySetuplists.radiomode[radiosettings.radioSettings.RadioMode].Equals("T2") || mySetuplists.radiomode[radiosettings.radioSettings.RadioMode].Equals("S2"))
                    {
                        // Convert.ToUInt16 rounds to the nearest integer, with ties to even, so
                        // 260.71 becomes 261.
                        u16Weeksrapid = Convert.ToUInt16(dSendTimePerDay);
                        // The normal days are the remaining weekday days of a year. With u8Days 7
                        // and only January selected: 365 − 31 = 334.
                        u16Weeksnormal = Convert.ToUInt16((365 * u8Days) / 7.0 - u16Weeksrapid);

                        sIntervall = mySetuplists.transmitting_intervall_rapid[radiosettings.timeSetting.rapidintervall];
                        // Only the text before the first space is used as a number. An entry
                        // without a space makes Substring throw, which ends the check through the
                        // empty catch.
                        sIntervall = sIntervall.Substring(0, sIntervall.IndexOf(" "));
                        // Rapid days count per second-based hours (× 3600). With 31 days, 24 h and
                        // a leading number of 10: 31 × 24 × 3600 / 10 = 267840.
                        u32TelegrammsPerYear = Convert.ToUInt32(u16Weeksrapid * u8ontime * 60 * 60 / Convert.ToUInt16(sIntervall));

                        sIntervall = mySetuplists.transmitting_intervall_normal[radiosettings.timeSetting.normalintervall];
                        sIntervall = sIntervall.Substring(0, sIntervall.IndexOf(" "));
                        // Normal days use × 60. With 334 days, 24 h and 15: 334 × 24 × 60 / 15 =
                        // 32064, which adds to 299904 in total.
                        u32TelegrammsPerYear += Convert.ToUInt32(u16Weeksnormal * u8ontime * 60 / Convert.ToUInt16(sIntervall));
                    }
                    else
                    {
                        // All other modes use one list for the whole year. With 365 days, 24 h and
                        // a leading number of 15: 365 × 24 × 60 / 15 = 35040 telegrams.
                        u16Weeks = Convert.ToUInt16(dSendTimePerDay);

                        sIntervall = mySetuplists.transmitting_intervall_Mode_X1_official[radiosettings.timeSetting.normalintervall];
                        sIntervall = sIntervall.Substring(0, sIntervall.IndexOf(" "));
                        u32TelegrammsPerYear = Convert.ToUInt32(u16Weeks * u8ontime * 60 / Convert.ToUInt16(sIntervall));

                        // For list indexes 0 and 1 the count is multiplied by 60, so the leading
                        // number of those two entries is counted 60 times more often.
                        if (radiosettings.timeSetting.normalintervall <= 1)
                        {
                            u32TelegrammsPerYear *= 60;
                        }
                    }

                    #endregion

                    #region Stromcheck
                    //stromcheck
                    double dSendTime = 0;

                    // Stays 0 for RadioMode values that no case of the switch below covers; the
                    // interval text then reads "0 s".
                    UInt32 u32SendIntervallSeconds = 0;

                    // TelegramType 1 takes the _L values; any other value takes the _S values.
                    // Inside each branch RadioMode picks the table: 0 T1, 1 T2, 2 S1, 3 S1m, above
                    // 3 S2.
                    if (radiosettings.radioSettings.TelegramType == 1)
                    {
                        if (radiosettings.radioSettings.RadioMode == 0) //t1
                        {
                            // Example, non-compact: a heat/cold meter with impulse inputs gives
                            // 0.0227 + 0.0205 + 0.041 = 0.0842; compact: 0.0227 + 0.0227 = 0.0454.
                            if (radiosettings.radioSettings.CompactTelegram == true)
                            {
                                if (radiosettings.radioSettings.HeatColdMeter == true)
                                {
                                    dSendTime = dSendTime_T1_L_HCM_CT;
                                }
                                else
                                {
                                    dSendTime = dSendTime_T1_L_HM_CT;
                                }
                                if (radiosettings.radioSettings.ImpulseInputs == true)
                                {
                                    dSendTime += dSendTime_T1_L_II_CT;
                                }

                            }
                            else
                            {
                                dSendTime = dSendTime_T1_L_HM;
                                if (radiosettings.radioSettings.HeatColdMeter == true)
                                {
                                    dSendTime += dSendTime_T1_L_HCM;
                                }
                                if (radiosettings.radioSettings.ImpulseInputs == true)
                                {
                                    dSendTime += dSendTime_T1_L_II;
                                }

                            }

                        }
                        else if (radiosettings.radioSettings.RadioMode <= 1)
                        {
                            // Reached only for RadioMode 1, because mode 0 was taken above. T2 has
                            // one send time regardless of telegram length and flags.
                            dSendTime = dSendTime_T2;
                        }
                        else if (radiosettings.radioSettings.RadioMode == 2)
                        {
                            if (radiosettings.radioSettings.CompactTelegram == true)
                            {
                                if (radiosettings.radioSettings.HeatColdMeter == true)
                                {
                                    dSendTime = dSendTime_S1_L_HCM_CT;
                                }
                                else
                                {
                                    dSendTime = dSendTime_S1_L_HM_CT;
                                }
                                if (radiosettings.radioSettings.ImpulseInputs == true)
                                {
                                    dSendTime += dSendTime_S1_L_II_CT;
                                }

                            }
                            else
                            {
                                dSendTime = dSendTime_S1_L_HM;
                                if (radiosettings.radioSettings.HeatColdMeter == true)
                                {
                                    dSendTime += dSendTime_S1_L_HCM;
                                }
                                if (radiosettings.radioSettings.ImpulseInputs == true)
                                {
                                    dSendTime += dSendTime_S1_L_II;
                                }

                            }
                        }
                        else if (radiosettings.radioSettings.RadioMode == 3)
                        {
                            if (radiosettings.radioSettings.CompactTelegram == true)
                            {
                                if (radiosettings.radioSettings.HeatColdMeter == true)
                                {
                                    dSendTime = dSendTime_S1m_L_HCM_CT;
                                }
                                else
                                {
                                    dSendTime = dSendTime_S1m_L_HM_CT;
                                }
                                if (radiosettings.radioSettings.ImpulseInputs == true)
                                {
                                    dSendTime += dSendTime_S1m_L_II_CT;
                                }

                            }
                            else
                            {
                                dSendTime = dSendTime_S1m_L_HM;
                                if (radiosettings.radioSettings.HeatColdMeter == true)
                                {
                                    dSendTime += dSendTime_S1m_L_HCM;
                                }
                                if (radiosettings.radioSettings.ImpulseInputs == true)
                                {
                                    dSendTime += dSendTime_S1m_L_II;
                                }

                            }
                        }
                        else
                        {
                            // Every mode above 3 falls to S2, with a single send time.
                            dSendTime = dSendTime_S2;
                        }

                    }
                    else //Short
                    {
                        // Short telegrams ignore the heat/cold and impulse flags; only the compact
                        // flag picks between two values.
                        if (radiosettings.radioSettings.RadioMode == 0)
                        {
                            if (radiosettings.radioSettings.CompactTelegram == true)
                            {
                                dSendTime = dSendTime_T1_S_CT;
                            }
                            else
                            {
                                dSendTime = dSendTime_T1_S;
                            }
                        }
                        else if (radiosettings.radioSettings.RadioMode <= 1)
                        {
                            dSendTime = dSendTime_T2;
                        }
                        else if (radiosettings.radioSettings.RadioMode == 2)
                        {
                            if (radiosettings.radioSettings.CompactTelegram == true)
                            {
                                dSendTime = dSendTime_S1_S_CT;
                            }
                            else
                            {
                                dSendTime = dSendTime_S1_S;
                            }
                        }
                        else if (radiosettings.radioSettings.RadioMode == 3)
                        {
                            if (radiosettings.radioSettings.CompactTelegram == true)
                            {
                                dSendTime = dSendTime_S1m_S_CT;
                            }
                            else
                            {
                                dSendTime = dSendTime_S1m_S;
                            }
                        }
                        else
                        {
                            dSendTime = dSendTime_S2;
                        }
                    }

                    // Turns the send time into the interval in seconds shown to the user. The
                    // divisor depends on the mode, and values outside 0 to 4 leave 0.
                    switch (radiosettings.radioSettings.RadioMode)
                    {
                        case 0:
                            // Mode 0 divides by 0.001: 0.0842 / 0.001 = 84.2, which rounds to 84
                            // seconds.
                            u32SendIntervallSeconds = Convert.ToUInt32((dSendTime / 0.001));
                            break;
                        case 1:
                            // Mode 1 subtracts the request time from 14.4 and divides 14400 by the
                            // resulting send count: 14400 / ((14.4 − 2.27) / 0.00341) ≈ 4.05,
                            // which rounds to 4 seconds.
                            u32SendIntervallSeconds = Convert.ToUInt32(14400.0 / ((14.399999999999999 - u8Requests4h * dSendTime_T1_L_HM) / dSendTime));
                            break;
                        case 2:
                            // Modes 2 and 3 divide by 0.0002; e.g. the long S1 base 0.105 gives
                            // 525 seconds.
                            u32SendIntervallSeconds = Convert.ToUInt32((dSendTime / 0.0002));
                            break;
                        case 3:
                            u32SendIntervallSeconds = Convert.ToUInt32((dSendTime / 0.0002));
                            break;
                        case 4:
                            // Mode 4 uses the same form as mode 1, with 144 and the S1m request
                            // time: 14400 / ((144 − 9.15) / 0.0133) ≈ 1.42, which rounds to 1
                            // second.
                            u32SendIntervallSeconds = Convert.ToUInt32(14400.0 / ((144.0 - u8Requests4h * dSendTime_S1m_L_HM) / dSendTime));
                            break;



                    }
                    // Below 60 seconds the text is plain seconds, e.g. "4 s"; otherwise it is
                    // mm:ss, e.g. 84 gives "01:24 min" and 125 gives "02:05 min".
                    returnvalue.intervallSekunden = u32SendIntervallSeconds;
                    if (u32SendIntervallSeconds < 60)
                    {
                        returnvalue.intervallText = u32SendIntervallSeconds.ToString() + " s";
                    }
                    else
                    {
                        returnvalue.intervallText = (u32SendIntervallSeconds / 60).ToString("00");
                        returnvalue.intervallText = returnvalue.intervallText + ":" + (u32SendIntervallSeconds % 60).ToString("00") + " min";
                    }

                    // Added after the interval is computed, so these extra times affect only the
                    // telegram budget, not the displayed interval.
                    switch (radiosettings.radioSettings.RadioMode)
                    {
                        case 1:
                            dSendTime += 0.0015;
                            break;
                        case 4:
                            dSendTime += 0.025;
                            break;

                    }



                    // For the reference case the factor is 1. For mode 1, T2 0.00341 + 0.0015 =
                    // 0.00491 gives ≈ 0.216, so 299904 telegrams scale to about 64869; the cast
                    // cuts off the fraction.
                    dFactor = dSendTime / dSendTime_T1_L_HM;
                    u32TelegrammsPerYear = (UInt32)(u32TelegrammsPerYear * dFactor);

                    if (radiosettings.radioSettings.RadioMode == 1 || radiosettings.radioSettings.RadioMode == 4)
                    {
                        // Modes 1 and 4 also add u8Requests4h × 6 × 365 = 219000 telegrams a year,
                        // which dominates the budget of those modes.
                        u32TelegrammsPerYear += u8Requests4h * 6u * 365u;
                    }


                    // The percentage is formatted with two decimals in the current culture; 35040
                    // of 375840 gives "9.32 %". powerBudgetNumber holds the same ratio as a
                    // fraction, 0.0932.
                    returnvalue.powerBudget = ((float)u32TelegrammsPerYear / (float)(u32MaxTelegramms * 1) * 100f).ToString("0.00") + " %";
                    returnvalue.powerBudgetNumber = ((float)u32TelegrammsPerYear / (float)u32MaxTelegramms);
                    // Only a count strictly above the limit sets maxTelegramm; exactly reaching
                    // the limit still counts as within.
                    if (u32TelegrammsPerYear > u32MaxTelegramms)
                        returnvalue.maxTelegramm = true;
                    else
                        returnvalue.maxTelegramm = false;




                    #endregion
                }
                catch
                {
                }
                // After an exception the partly filled result is returned. Callers cannot tell a
                // failed check from one that really produced default values.
                return returnvalue;
            }


            /// <summary>
            /// Überprüft den Funkkonfigurations-Setup mit dem evtl. Fehler mitgezählt werden, Version für Version 1
            /// </summary>
            /// <param name="radiosettings"></param>
            /// <param name="isFunkkonfigurator"></param>
            /// <returns></returns>
            public CheckRadioSetup checkSetup_SS2U_MID(RadioSetupOne radiosettings, Boolean isFunkkonfigurator, Boolean bTenYears)
            {
                // Same estimate as checkSetup, but RadioMode maps to other tables: 0 T1, 1 S1, 2
                // S1m, 3 and above the _C_ values. There is no rapid/normal split, no
                // mode-specific extra time and no request add-on.
                byte u8Days = 0;
                byte u8Months = 0;
                double dSendTimePerDay = 0;
                UInt16 u16Weeksrapid;
                UInt32 u32TelegrammsPerYear;

                string sIntervall = string.Empty;



                double dFactor = 1;
                byte u8ontime;
                UInt32 u32MaxTelegramms;
                CheckRadioSetup returnvalue = new CheckRadioSetup();
                // The limit is chosen as in checkSetup: 93960 for ten years, otherwise 375840.
                if (bTenYears)
                    u32MaxTelegramms = u32MaxTelegrams_10years;
                else
                    u32MaxTelegramms = u32MaxTelegrams;

                try
                {
                    // On-hours per day, with the same byte wrap as in checkSetup when ontime +
                    // offtime exceeds 24.
                    u8ontime = (byte)(24 - radiosettings.timeSetting.ontime - radiosettings.timeSetting.offtime);
                    #region Zeitcheck
                    //Zeitcheck
                    //Countdays
                    if (radiosettings.dayweekSetting.Monday == true)
                        u8Days++;
                    if (radiosettings.dayweekSetting.Tuesday == true)
                        u8Days++;
                    if (radiosettings.dayweekSetting.Wednesday == true)
                        u8Days++;
                    if (radiosettings.dayweekSetting.Thursday == true)
                        u8Days++;
                    if (radiosettings.dayweekSetting.Friday == true)
                        u8Days++;
                    if (radiosettings.dayweekSetting.Saturday == true)
                        u8Days++;
                    if (radiosettings.dayweekSetting.Sunday == true)
                        u8Days++;






                    // The month and week weighting matches checkSetup; all months and weeks with
                    // u8Days 7 give 365 days.
                    if ((radiosettings.dayweekSetting.January == true) && (radiosettings.dayweekSetting.January.HasValue))
                    {

                        if (radiosettings.dayweekSetting.week1 == true && radiosettings.dayweekSetting.week1.HasValue)
                            dSendTimePerDay += (u8Days);
                        if (radiosettings.dayweekSetting.week2 == true && radiosettings.dayweekSetting.week2.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week3 == true && radiosettings.dayweekSetting.week3.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week4 == true && radiosettings.dayweekSetting.week4.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;

                        u8Months++;
                    }
                    if ((radiosettings.dayweekSetting.February == true) && (radiosettings.dayweekSetting.February.HasValue))
                    {
                        if (radiosettings.dayweekSetting.week1 == true && radiosettings.dayweekSetting.week1.HasValue)
                            dSendTimePerDay += (u8Days);
                        if (radiosettings.dayweekSetting.week2 == true && radiosettings.dayweekSetting.week2.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week3 == true && radiosettings.dayweekSetting.week3.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week4 == true && radiosettings.dayweekSetting.week4.HasValue)
                            dSendTimePerDay += (u8Days) * 5.0 / 7.0;
                        u8Months++;
                    }
                    if ((radiosettings.dayweekSetting.March == true) && (radiosettings.dayweekSetting.March.HasValue))
                    {
                        if (radiosettings.dayweekSetting.week1 == true && radiosettings.dayweekSetting.week1.HasValue)
                            dSendTimePerDay += (u8Days);
                        if (radiosettings.dayweekSetting.week2 == true && radiosettings.dayweekSetting.week2.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week3 == true && radiosettings.dayweekSetting.week3.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week4 == true && radiosettings.dayweekSetting.week4.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        u8Months++;
                    }
                    if ((radiosettings.dayweekSetting.April == true) && (radiosettings.dayweekSetting.April.HasValue))
                    {
                        if (radiosettings.dayweekSetting.week1 == true && radiosettings.dayweekSetting.week1.HasValue)
                            dSendTimePerDay += (u8Days);
                        if (radiosettings.dayweekSetting.week2 == true && radiosettings.dayweekSetting.week2.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week3 == true && radiosettings.dayweekSetting.week3.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week4 == true && radiosettings.dayweekSetting.week4.HasValue)
                            dSendTimePerDay += (u8Days);
                        u8Months++;
                    }
                    if ((radiosettings.dayweekSetting.May == true) && (radiosettings.dayweekSetting.May.HasValue))
                    {
                        if (radiosettings.dayweekSetting.week1 == true && radiosettings.dayweekSetting.week1.HasValue)
                            dSendTimePerDay += (u8Days);
                        if (radiosettings.dayweekSetting.week2 == true && radiosettings.dayweekSetting.week2.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week3 == true && radiosettings.dayweekSetting.week3.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week4 == true && radiosettings.dayweekSetting.week4.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        u8Months++;
                    }
                    if ((radiosettings.dayweekSetting.June == true) && (radiosettings.dayweekSetting.June.HasValue))
                    {
                        if (radiosettings.dayweekSetting.week1 == true && radiosettings.dayweekSetting.week1.HasValue)
                            dSendTimePerDay += (u8Days);
                        if (radiosettings.dayweekSetting.week2 == true && radiosettings.dayweekSetting.week2.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week3 == true && radiosettings.dayweekSetting.week3.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week4 == true && radiosettings.dayweekSetting.week4.HasValue)
                            dSendTimePerDay += (u8Days);
                        u8Months++;
                    }
                    if ((radiosettings.dayweekSetting.July == true) && (radiosettings.dayweekSetting.July.HasValue))
                    {
                        if (radiosettings.dayweekSetting.week1 == true && radiosettings.dayweekSetting.week1.HasValue)
                            dSendTimePerDay += (u8Days);
                        if (radiosettings.dayweekSetting.week2 == true && radiosettings.dayweekSetting.week2.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week3 == true && radiosettings.dayweekSetting.week3.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week4 == true && radiosettings.dayweekSetting.week4.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        u8Months++;
                    }
                    if ((radiosettings.dayweekSetting.August == true) && (radiosettings.dayweekSetting.August.HasValue))
                    {
                        if (radiosettings.dayweekSetting.week1 == true && radiosettings.dayweekSetting.week1.HasValue)
                            dSendTimePerDay += (u8Days);
                        if (radiosettings.dayweekSetting.week2 == true && radiosettings.dayweekSetting.week2.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week3 == true && radiosettings.dayweekSetting.week3.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week4 == true && radiosettings.dayweekSetting.week4.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        u8Months++;
                    }
                    if (radiosettings.dayweekSetting.September == true && radiosettings.dayweekSetting.September.HasValue)
                    {
                        if (radiosettings.dayweekSetting.week1 == true && radiosettings.dayweekSetting.week1.HasValue)
                            dSendTimePerDay += (u8Days);
                        if (radiosettings.dayweekSetting.week2 == true && radiosettings.dayweekSetting.week2.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week3 == true && radiosettings.dayweekSetting.week3.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week4 == true && radiosettings.dayweekSetting.week4.HasValue)
                            dSendTimePerDay += (u8Days);
                        u8Months++;
                    }
                    if (radiosettings.dayweekSetting.October == true && radiosettings.dayweekSetting.October.HasValue)
                    {
                        if (radiosettings.dayweekSetting.week1 == true && radiosettings.dayweekSetting.week1.HasValue)
                            dSendTimePerDay += (u8Days);
                        if (radiosettings.dayweekSetting.week2 == true && radiosettings.dayweekSetting.week2.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week3 == true && radiosettings.dayweekSetting.week3.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week4 == true && radiosettings.dayweekSetting.week4.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        u8Months++;
                    }
                    if (radiosettings.dayweekSetting.November == true && radiosettings.dayweekSetting.November.HasValue)
                    {
                        if (radiosettings.dayweekSetting.week1 == true && radiosettings.dayweekSetting.week1.HasValue)
                            dSendTimePerDay += (u8Days);
                        if (radiosettings.dayweekSetting.week2 == true && radiosettings.dayweekSetting.week2.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week3 == true && radiosettings.dayweekSetting.week3.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week4 == true && radiosettings.dayweekSetting.week4.HasValue)
                            dSendTimePerDay += (u8Days);
                        u8Months++;
                    }
                    if (radiosettings.dayweekSetting.December == true && radiosettings.dayweekSetting.December.HasValue)
                    {
                        if (radiosettings.dayweekSetting.week1 == true && radiosettings.dayweekSetting.week1.HasValue)
                            dSendTimePerDay += (u8Days);
                        if (radiosettings.dayweekSetting.week2 == true && radiosettings.dayweekSetting.week2.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week3 == true && radiosettings.dayweekSetting.week3.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week4 == true && radiosettings.dayweekSetting.week4.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        u8Months++;
                    }



                    // Despite its name, this holds the rounded active days of the year, the only
                    // day count used in this method.
                    u16Weeksrapid = Convert.ToUInt16(dSendTimePerDay);


                    // Always the single interval list, whatever the mode; e.g. 365 days, 24 h and
                    // 15 give 35040.
                    sIntervall = mySetuplists.transmitting_intervall_Mode_X1_official[radiosettings.timeSetting.normalintervall];
                    sIntervall = sIntervall.Substring(0, sIntervall.IndexOf(" "));
                    u32TelegrammsPerYear = Convert.ToUInt32(u16Weeksrapid * u8ontime * 60 / Convert.ToUInt16(sIntervall));

                    // The same ×60 rule for list indexes 0 and 1 as in checkSetup.
                    if (radiosettings.timeSetting.normalintervall <= 1)
                    {
                        u32TelegrammsPerYear *= 60;
                    }

                    #endregion

                    #region Stromcheck
                    //stromcheck
                    double dSendTime = 0;

                    UInt32 u32SendIntervallSeconds = 0;

                    // TelegramType 1 takes the long values. The _C_ branch at the end covers
                    // RadioMode 3 and any higher value.
                    if (radiosettings.radioSettings.TelegramType == 1)
                    {
                        if (radiosettings.radioSettings.RadioMode == 0) //t1
                        {
                            if (radiosettings.radioSettings.CompactTelegram == true)
                            {
                                if (radiosettings.radioSettings.HeatColdMeter == true)
                                {
                                    dSendTime = dSendTime_T1_L_HCM_CT;
                                }
                                else
                                {
                                    dSendTime = dSendTime_T1_L_HM_CT;
                                }
                                if (radiosettings.radioSettings.ImpulseInputs == true)
                                {
                                    dSendTime += dSendTime_T1_L_II_CT;
                                }

                            }
                            else
                            {
                                dSendTime = dSendTime_T1_L_HM;
                                if (radiosettings.radioSettings.HeatColdMeter == true)
                                {
                                    dSendTime += dSendTime_T1_L_HCM;
                                }
                                if (radiosettings.radioSettings.ImpulseInputs == true)
                                {
                                    dSendTime += dSendTime_T1_L_II;
                                }

                            }

                        }
                        else if (radiosettings.radioSettings.RadioMode == 1)
                        {
                            // Mode 1 here reads the S1 tables, whereas the same index selects T2
                            // in checkSetup, so a setup's RadioMode gives different results in the
                            // two methods.
                            if (radiosettings.radioSettings.CompactTelegram == true)
                            {
                                if (radiosettings.radioSettings.HeatColdMeter == true)
                                {
                                    dSendTime = dSendTime_S1_L_HCM_CT;
                                }
                                else
                                {
                                    dSendTime = dSendTime_S1_L_HM_CT;
                                }
                                if (radiosettings.radioSettings.ImpulseInputs == true)
                                {
                                    dSendTime += dSendTime_S1_L_II_CT;
                                }

                            }
                            else
                            {
                                dSendTime = dSendTime_S1_L_HM;
                                if (radiosettings.radioSettings.HeatColdMeter == true)
                                {
                                    dSendTime += dSendTime_S1_L_HCM;
                                }
                                if (radiosettings.radioSettings.ImpulseInputs == true)
                                {
                                    dSendTime += dSendTime_S1_L_II;
                                }

                            }

                        }
                        else if (radiosettings.radioSettings.RadioMode == 2)
                        {
                            if (radiosettings.radioSettings.CompactTelegram == true)
                            {
                                if (radiosettings.radioSettings.HeatColdMeter == true)
                                {
                                    dSendTime = dSendTime_S1m_L_HCM_CT;
                                }
                                else
                                {
                                    dSendTime = dSendTime_S1m_L_HM_CT;
                                }
                                if (radiosettings.radioSettings.ImpulseInputs == true)
                                {
                                    dSendTime += dSendTime_S1m_L_II_CT;
                                }

                            }
                            else
                            {
                                dSendTime = dSendTime_S1m_L_HM;
                                if (radiosettings.radioSettings.HeatColdMeter == true)
                                {
                                    dSendTime += dSendTime_S1m_L_HCM;
                                }
                                if (radiosettings.radioSettings.ImpulseInputs == true)
                                {
                                    dSendTime += dSendTime_S1m_L_II;
                                }

                            }

                        }
                        else //wmbus telegramm
                        {
                            // The _C_ values are combined like the other tables: compact picks HCM
                            // or HM and adds II; non-compact adds HCM and II to the HM base. E.g.
                            // non-compact with both flags: 0.015 + 0.0136 + 0.0272 = 0.0558.
                            if (radiosettings.radioSettings.CompactTelegram == true)
                            {
                                if (radiosettings.radioSettings.HeatColdMeter == true)
                                {
                                    dSendTime = dSendTime_C_L_HCM_CT;
                                }
                                else
                                {
                                    dSendTime = dSendTime_C_L_HM_CT;
                                }
                                if (radiosettings.radioSettings.ImpulseInputs == true)
                                {
                                    dSendTime += dSendTime_C_L_II_CT;
                                }

                            }
                            else
                            {
                                dSendTime = dSendTime_C_L_HM;
                                if (radiosettings.radioSettings.HeatColdMeter == true)
                                {
                                    dSendTime += dSendTime_C_L_HCM;
                                }
                                if (radiosettings.radioSettings.ImpulseInputs == true)
                                {
                                    dSendTime += dSendTime_C_L_II;
                                }

                            }
                        }

                    }
                    else //Short
                    {
                        // Short telegrams depend only on mode and the compact flag; mode 3 and
                        // above take the _C_ short values.
                        if (radiosettings.radioSettings.RadioMode == 0)
                        {
                            if (radiosettings.radioSettings.CompactTelegram == true)
                            {
                                dSendTime = dSendTime_T1_S_CT;
                            }
                            else
                            {
                                dSendTime = dSendTime_T1_S;
                            }
                        }
                        else if (radiosettings.radioSettings.RadioMode == 1)
                        {
                            if (radiosettings.radioSettings.CompactTelegram == true)
                            {
                                dSendTime = dSendTime_S1_S_CT;
                            }
                            else
                            {
                                dSendTime = dSendTime_S1_S;
                            }
                        }
                        else if (radiosettings.radioSettings.RadioMode == 2)
                        {
                            if (radiosettings.radioSettings.CompactTelegram == true)
                            {
                                dSendTime = dSendTime_S1m_S_CT;
                            }
                            else
                            {
                                dSendTime = dSendTime_S1m_S;
                            }
                        }
                        else //WMBUS TELEGRAMM
                        {
                            if (radiosettings.radioSettings.CompactTelegram == true)
                            {
                                dSendTime = dSendTime_C_S_CT;
                            }
                            else
                            {
                                dSendTime = dSendTime_C_S;
                            }

                        }
                    }

                    // Modes 0 and 3 divide by 0.001, and 1 and 2 by 0.0002; any other mode leaves
                    // the interval at 0. E.g. C short 0.0098 in mode 3 gives 9.8, which rounds to
                    // 10 seconds.
                    switch (radiosettings.radioSettings.RadioMode)
                    {
                        case 0:
                            u32SendIntervallSeconds = Convert.ToUInt32((dSendTime / 0.001));
                            break;

                        case 1:
                            u32SendIntervallSeconds = Convert.ToUInt32((dSendTime / 0.0002));
                            break;
                        case 2:
                            u32SendIntervallSeconds = Convert.ToUInt32((dSendTime / 0.0002));
                            break;

                        case 3:
                            u32SendIntervallSeconds = Convert.ToUInt32((dSendTime / 0.001));
                            break;


                    }

                    // Interval text as in checkSetup: under 60 plain seconds, else mm:ss, e.g. 525
                    // gives "08:45 min".
                    returnvalue.intervallSekunden = u32SendIntervallSeconds;
                    if (u32SendIntervallSeconds < 60)
                    {
                        returnvalue.intervallText = u32SendIntervallSeconds.ToString() + " s";
                    }
                    else
                    {
                        returnvalue.intervallText = (u32SendIntervallSeconds / 60).ToString("00");
                        returnvalue.intervallText = returnvalue.intervallText + ":" + (u32SendIntervallSeconds % 60).ToString("00") + " min";
                    }
                    // The factor uses the T1 long heat-meter time as in checkSetup, with no extra
                    // time added for any mode beforehand.
                    dFactor = dSendTime / dSendTime_T1_L_HM;
                    u32TelegrammsPerYear = (UInt32)(u32TelegrammsPerYear * dFactor);


                    // Budget against the chosen yearly limit, with two decimals in the current
                    // culture.
                    returnvalue.powerBudget = ((float)u32TelegrammsPerYear / (float)(u32MaxTelegramms * 1) * 100f).ToString("0.00") + " %";
                    returnvalue.powerBudgetNumber = ((float)u32TelegrammsPerYear / (float)u32MaxTelegramms);
                    if (u32TelegrammsPerYear > u32MaxTelegramms)
                        returnvalue.maxTelegramm = true;
                    else
                        returnvalue.maxTelegramm = false;




                    #endregion
                }
                catch
                {
                }
                // As in checkSetup, an exception anywhere returns the partly filled result.
                return returnvalue;
            }


            /// <summary>
            /// Überprüft den Funkkonfigurations-Setup mit dem evtl. Fehler mitgezählt werden, Version für Version 1
            /// </summary>
            /// <param name="radiosettings"></param>
            /// <param name="isFunkkonfigurator"></param>
            /// <returns></returns>
            public CheckRadioSetup checkSetup_FAM(RadioSetupOne radiosettings, Boolean isFunkkonfigurator)
            {
                // Estimate for FAM setups, using the FAM send times, the fixed limit
                // u32MaxTelegrams_FAM (46980) and dSendTime_FAM_T1_L as the reference. RadioMode 0
                // to 3 maps to T1, S1, S1m and C1; other modes end the check through the exception
                // below.
                byte u8Days = 0;
                byte u8Months = 0;
                double dSendTimePerDay = 0;
                UInt16 u16Weeksrapid;

                UInt32 u32TelegrammsPerYear;

                string sIntervall = string.Empty;
               
                
               
                double dFactor = 1;
                byte u8ontime;
                CheckRadioSetup returnvalue = new CheckRadioSetup();

                try
                {
                    // On-hours per day, with the same byte wrap as the other checks.
                    u8ontime = (byte)(24 - radiosettings.timeSetting.ontime - radiosettings.timeSetting.offtime);
                    #region Zeitcheck
                    //Zeitcheck
                    //Countdays
                    if (radiosettings.dayweekSetting.Monday == true)
                        u8Days++;
                    if (radiosettings.dayweekSetting.Tuesday == true)
                        u8Days++;
                    if (radiosettings.dayweekSetting.Wednesday == true)
                        u8Days++;
                    if (radiosettings.dayweekSetting.Thursday == true)
                        u8Days++;
                    if (radiosettings.dayweekSetting.Friday == true)
                        u8Days++;
                    if (radiosettings.dayweekSetting.Saturday == true)
                        u8Days++;
                    if (radiosettings.dayweekSetting.Sunday == true)
                        u8Days++;






                    // Month and week weighting identical to the other two checks; all months and
                    // weeks give 365 × u8Days / 7 days.
                    if ((radiosettings.dayweekSetting.January == true) && (radiosettings.dayweekSetting.January.HasValue))
                    {

                        if (radiosettings.dayweekSetting.week1 == true && radiosettings.dayweekSetting.week1.HasValue)
                            dSendTimePerDay += (u8Days);
                        if (radiosettings.dayweekSetting.week2 == true && radiosettings.dayweekSetting.week2.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week3 == true && radiosettings.dayweekSetting.week3.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week4 == true && radiosettings.dayweekSetting.week4.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;

                        u8Months++;
                    }
                    if ((radiosettings.dayweekSetting.February == true) && (radiosettings.dayweekSetting.February.HasValue))
                    {
                        if (radiosettings.dayweekSetting.week1 == true && radiosettings.dayweekSetting.week1.HasValue)
                            dSendTimePerDay += (u8Days);
                        if (radiosettings.dayweekSetting.week2 == true && radiosettings.dayweekSetting.week2.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week3 == true && radiosettings.dayweekSetting.week3.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week4 == true && radiosettings.dayweekSetting.week4.HasValue)
                            dSendTimePerDay += (u8Days) * 5.0 / 7.0;
                        u8Months++;
                    }
                    if ((radiosettings.dayweekSetting.March == true) && (radiosettings.dayweekSetting.March.HasValue))
                    {
                        if (radiosettings.dayweekSetting.week1 == true && radiosettings.dayweekSetting.week1.HasValue)
                            dSendTimePerDay += (u8Days);
                        if (radiosettings.dayweekSetting.week2 == true && radiosettings.dayweekSetting.week2.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week3 == true && radiosettings.dayweekSetting.week3.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week4 == true && radiosettings.dayweekSetting.week4.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        u8Months++;
                    }
                    if ((radiosettings.dayweekSetting.April == true) && (radiosettings.dayweekSetting.April.HasValue))
                    {
                        if (radiosettings.dayweekSetting.week1 == true && radiosettings.dayweekSetting.week1.HasValue)
                            dSendTimePerDay += (u8Days);
                        if (radiosettings.dayweekSetting.week2 == true && radiosettings.dayweekSetting.week2.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week3 == true && radiosettings.dayweekSetting.week3.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week4 == true && radiosettings.dayweekSetting.week4.HasValue)
                            dSendTimePerDay += (u8Days);
                        u8Months++;
                    }
                    if ((radiosettings.dayweekSetting.May == true) && (radiosettings.dayweekSetting.May.HasValue))
                    {
                        if (radiosettings.dayweekSetting.week1 == true && radiosettings.dayweekSetting.week1.HasValue)
                            dSendTimePerDay += (u8Days);
                        if (radiosettings.dayweekSetting.week2 == true && radiosettings.dayweekSetting.week2.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week3 == true && radiosettings.dayweekSetting.week3.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week4 == true && radiosettings.dayweekSetting.week4.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        u8Months++;
                    }
                    if ((radiosettings.dayweekSetting.June == true) && (radiosettings.dayweekSetting.June.HasValue))
                    {
                        if (radiosettings.dayweekSetting.week1 == true && radiosettings.dayweekSetting.week1.HasValue)
                            dSendTimePerDay += (u8Days);
                        if (radiosettings.dayweekSetting.week2 == true && radiosettings.dayweekSetting.week2.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week3 == true && radiosettings.dayweekSetting.week3.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week4 == true && radiosettings.dayweekSetting.week4.HasValue)
                            dSendTimePerDay += (u8Days);
                        u8Months++;
                    }
                    if ((radiosettings.dayweekSetting.July == true) && (radiosettings.dayweekSetting.July.HasValue))
                    {
                        if (radiosettings.dayweekSetting.week1 == true && radiosettings.dayweekSetting.week1.HasValue)
                            dSendTimePerDay += (u8Days);
                        if (radiosettings.dayweekSetting.week2 == true && radiosettings.dayweekSetting.week2.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week3 == true && radiosettings.dayweekSetting.week3.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week4 == true && radiosettings.dayweekSetting.week4.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        u8Months++;
                    }
                    if ((radiosettings.dayweekSetting.August == true) && (radiosettings.dayweekSetting.August.HasValue))
                    {
                        if (radiosettings.dayweekSetting.week1 == true && radiosettings.dayweekSetting.week1.HasValue)
                            dSendTimePerDay += (u8Days);
                        if (radiosettings.dayweekSetting.week2 == true && radiosettings.dayweekSetting.week2.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week3 == true && radiosettings.dayweekSetting.week3.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week4 == true && radiosettings.dayweekSetting.week4.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        u8Months++;
                    }
                    if (radiosettings.dayweekSetting.September == true && radiosettings.dayweekSetting.September.HasValue)
                    {
                        if (radiosettings.dayweekSetting.week1 == true && radiosettings.dayweekSetting.week1.HasValue)
                            dSendTimePerDay += (u8Days);
                        if (radiosettings.dayweekSetting.week2 == true && radiosettings.dayweekSetting.week2.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week3 == true && radiosettings.dayweekSetting.week3.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week4 == true && radiosettings.dayweekSetting.week4.HasValue)
                            dSendTimePerDay += (u8Days);
                        u8Months++;
                    }
                    if (radiosettings.dayweekSetting.October == true && radiosettings.dayweekSetting.October.HasValue)
                    {
                        if (radiosettings.dayweekSetting.week1 == true && radiosettings.dayweekSetting.week1.HasValue)
                            dSendTimePerDay += (u8Days);
                        if (radiosettings.dayweekSetting.week2 == true && radiosettings.dayweekSetting.week2.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week3 == true && radiosettings.dayweekSetting.week3.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week4 == true && radiosettings.dayweekSetting.week4.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        u8Months++;
                    }
                    if (radiosettings.dayweekSetting.November == true && radiosettings.dayweekSetting.November.HasValue)
                    {
                        if (radiosettings.dayweekSetting.week1 == true && radiosettings.dayweekSetting.week1.HasValue)
                            dSendTimePerDay += (u8Days);
                        if (radiosettings.dayweekSetting.week2 == true && radiosettings.dayweekSetting.week2.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week3 == true && radiosettings.dayweekSetting.week3.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week4 == true && radiosettings.dayweekSetting.week4.HasValue)
                            dSendTimePerDay += (u8Days);
                        u8Months++;
                    }
                    if (radiosettings.dayweekSetting.December == true && radiosettings.dayweekSetting.December.HasValue)
                    {
                        if (radiosettings.dayweekSetting.week1 == true && radiosettings.dayweekSetting.week1.HasValue)
                            dSendTimePerDay += (u8Days);
                        if (radiosettings.dayweekSetting.week2 == true && radiosettings.dayweekSetting.week2.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week3 == true && radiosettings.dayweekSetting.week3.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        if (radiosettings.dayweekSetting.week4 == true && radiosettings.dayweekSetting.week4.HasValue)
                            dSendTimePerDay += (u8Days) * 8.0 / 7.0;
                        u8Months++;
                    }



                    // Rounded active days of the year, e.g. 260.71 becomes 261.
                    u16Weeksrapid = Convert.ToUInt16(dSendTimePerDay);


                    // With 261 days, 24 h and a leading number of 15: 261 × 24 × 60 / 15 = 25056
                    // telegrams before scaling.
                    sIntervall = mySetuplists.transmitting_intervall_Mode_X1_official[radiosettings.timeSetting.normalintervall];
                    sIntervall = sIntervall.Substring(0, sIntervall.IndexOf(" "));
                    u32TelegrammsPerYear = Convert.ToUInt32(u16Weeksrapid * u8ontime * 60 / Convert.ToUInt16(sIntervall));

                    if (radiosettings.timeSetting.normalintervall <= 1)
                    {
                        u32TelegrammsPerYear *= 60;
                    }

                    #endregion

                    #region Stromcheck
                    //stromcheck
                    double dSendTime = 0;

                    UInt32 u32SendIntervallSeconds = 0;

                    // Long FAM telegrams pick only between compact and non-compact. The heat/cold
                    // and impulse flags are not read in this method.
                    if (radiosettings.radioSettings.TelegramType == 1)
                    {
                        if (radiosettings.radioSettings.RadioMode == 0) //t1
                        {
                            if (radiosettings.radioSettings.CompactTelegram == true)
                            {

                                dSendTime = dSendTime_FAM_T1_L_CT;


                            }
                            else
                            {
                                dSendTime = dSendTime_FAM_T1_L;

                            }

                        }
                        else if (radiosettings.radioSettings.RadioMode == 1)
                        {
                            if (radiosettings.radioSettings.CompactTelegram == true)
                            {

                                dSendTime = dSendTime_FAM_S1_L_CT;


                            }
                            else
                            {
                                dSendTime = dSendTime_FAM_S1_L;

                            }

                        }
                        else if (radiosettings.radioSettings.RadioMode == 2)
                        {
                            if (radiosettings.radioSettings.CompactTelegram == true)
                            {

                                dSendTime = dSendTime_FAM_S1m_L_CT;


                            }
                            else
                            {
                                dSendTime = dSendTime_FAM_S1m_L;

                            }

                        }
                        else //wmbus telegramm
                        {
                            // RadioMode 3 and any higher value take the C1 values here; the
                            // interval switch below then rejects modes above 3.
                            if (radiosettings.radioSettings.CompactTelegram == true)
                            {

                                dSendTime = dSendTime_FAM_C1_L_CT;
                            }
                            else
                            {
                                dSendTime = dSendTime_FAM_C1_L;
                            }
                        }

                    }
                    else //Short
                    {
                        // Short FAM values, again chosen only by mode and the compact flag.
                        if (radiosettings.radioSettings.RadioMode == 0)
                        {
                            if (radiosettings.radioSettings.CompactTelegram == true)
                            {
                                dSendTime = dSendTime_FAM_T1_S_CT;
                            }
                            else
                            {
                                dSendTime = dSendTime_FAM_T1_S;
                            }
                        }
                        else if (radiosettings.radioSettings.RadioMode == 1)
                        {
                            if (radiosettings.radioSettings.CompactTelegram == true)
                            {
                                dSendTime = dSendTime_FAM_S1_S_CT;
                            }
                            else
                            {
                                dSendTime = dSendTime_FAM_S1_S;
                            }
                        }
                        else if (radiosettings.radioSettings.RadioMode == 2)
                        {
                            if (radiosettings.radioSettings.CompactTelegram == true)
                            {
                                dSendTime = dSendTime_FAM_S1m_S_CT;
                            }
                            else
                            {
                                dSendTime = dSendTime_FAM_S1m_S;
                            }
                        }
                        else  //WMBUS TELEGRAMM
                        {
                            if (radiosettings.radioSettings.CompactTelegram == true)
                            {
                                dSendTime = dSendTime_FAM_C1_S_CT;
                            }
                            else
                            {
                                dSendTime = dSendTime_FAM_C1_S;
                            }

                        }
                    }

                    // Mode 0 divides by 0.001, e.g. 0.0212 gives 21 seconds; modes 1 and 2 divide
                    // by 0.0002; mode 3 divides by 0.001.
                    switch (radiosettings.radioSettings.RadioMode)
                    {
                        case 0:
                            u32SendIntervallSeconds = Convert.ToUInt32((dSendTime / 0.001));
                            break;

                        case 1:
                            u32SendIntervallSeconds = Convert.ToUInt32((dSendTime / 0.0002));
                            break;
                        case 2:
                            u32SendIntervallSeconds = Convert.ToUInt32((dSendTime / 0.0002));
                            break;

                        case 3:
                            u32SendIntervallSeconds = Convert.ToUInt32((dSendTime / 0.001));
                            break;

                        default:
                            // The message is swallowed by the empty catch, so for such a mode the
                            // result carries only its default values.
                            throw new Exception("kein Modus gewählt");
                    }


                    returnvalue.intervallSekunden = u32SendIntervallSeconds;
                    if (u32SendIntervallSeconds < 60)
                    {
                        returnvalue.intervallText = u32SendIntervallSeconds.ToString() + " s";
                    }
                    else
                    {
                        returnvalue.intervallText = (u32SendIntervallSeconds / 60).ToString("00");
                        returnvalue.intervallText = returnvalue.intervallText + ":" + (u32SendIntervallSeconds % 60).ToString("00") + " min";
                    }
                    // The reference is the FAM T1 long time, so a non-compact long T1 setup keeps
                    // its count: 25056 telegrams are 53.33 % of 46980 and exceed nothing.
                    dFactor = dSendTime / dSendTime_FAM_T1_L;
                    u32TelegrammsPerYear = (UInt32)(u32TelegrammsPerYear * dFactor);


                    // Budget against 46980 with two decimals in the current culture; counts above
                    // it set maxTelegramm.
                    returnvalue.powerBudget = ((float)u32TelegrammsPerYear / (float)(u32MaxTelegrams_FAM * 1) * 100f).ToString("0.00") + " %";
                    returnvalue.powerBudgetNumber = ((float)u32TelegrammsPerYear / (float)u32MaxTelegrams_FAM);
                    if (u32TelegrammsPerYear > u32MaxTelegrams_FAM)
                        returnvalue.maxTelegramm = true;
                    else
                        returnvalue.maxTelegramm = false;




                    #endregion
                }
                catch
                {
                }
                // Returns the filled result, or a partly filled one after any exception, including
                // an unsupported mode.
                return returnvalue;
            }
        #endregion
    }
}
