/*
 * Sends setup, tariff, device-info and energy-test commands to a meter through the inherited M-Bus
 * communicator and turns the replies into events. Each command method stores the target address
 * and sets communicationState before it sends. The override of RalbevelDevice_ReceivedData then
 * reads that state to decide how to handle the reply. Two one-shot timers carry multi-step
 * sequences: a short delay before Backup after impulse or tariff changes, and a one-second gap
 * between starting and stopping an energy test. The second step is tracked in
 * internal_commuciationState.
 */
#region using
using System;
using System.Threading;

using TalleRa.ES_Device_Communication;
using TalleRa.Ralbevel_Devices.DeviceDefinitions;
#endregion

namespace TalleRa.Ralbevel_Devices
{
    public class Generation3 : Generation2
    {
        /*****************************************************************
        
         * Clear the Optionregister (Tariffsignal)
         * *****/
        public const Int32 CLEAROUTPUTREGISTER = 0x0BBA;
        /****
         * Change Impulseinputs
         * ******/
        public const int INITIMPULSINPUT = 0x0BBB;
        /****
         * Change Tariffsignal
         * ******/
        public const int SETTARIFREGISTER = 0x0BBC;
        /*******
         * Set Tarifimpulse to 0
         *********/
        public const int CLEARTARIFIMPULS = 0x0BBD;
        /*****
         * read deviceinfo (Devicestatus)
         * ***/
        public const int READDEVICEINFO = 0x0BBE;
        /*****
         * Energie-Testroutine
         * ***/
        public const int ENERGYTEST = 0x0BBF;
        /// <summary>
        /// Marks the second phase of the energy test. It is only ever stored in
        /// internal_commuciationState, never in communicationState, so the outer switch keeps
        /// routing replies to the ENERGYTEST case.
        /// </summary>
        private const int ENERGYTEST1 = 0x0BC0;

        /// <summary>
        /// Device type codes, compared against the first little-endian 16-bit word of a device-info
        /// reply.
        /// </summary>
        public const int DEVICE_TYPE_SS2 = 0;
        public const int DEVICE_TYPE_SS2C = 1;
        public const int DEVICE_TYPE_WS = 2;
        public const int DEVICE_TYPE_COMPACTV = 3;
        public const int DEVICE_TYPE_HCA = 4;

        public const int DEVICE_VARIANTE_INVALID = 0xFFFF;
        /// <summary>
        /// Variant codes only have meaning together with a device type, so the same numbers repeat
        /// across families. For example, 0 is SS2, SS2C, WS, COMPACTV or HCAe2 depending on the
        /// type.
        /// </summary>
        public const int DEVICE_VARIANTE_SS2 = 0;
        public const int DEVICE_VARIANTE_SS2_MID = 1;
        public const int DEVICE_VARIANTE_SS2_WMBUS = 2;
        public const int DEVICE_VARIANTE_SS2U = 3;
        public const int DEVICE_VARIANTE_SS2U_MID = 4;
        public const int DEVICE_VARIANTE_SS2U_2 = 5;
        public const int DEVICE_VARIANTE_SS2_MID_2 = 6;
        public const int DEVICE_VARIANTE_SS2C = 0;
        public const int DEVICE_VARIANTE_SS2C_WMBUS = 1;
        public const int DEVICE_VARIANTE_WS = 0;
        public const int DEVICE_VARIANTE_WS2 = 1;
        public const int DEVICE_VARIANTE_PS = 2;
        public const int DEVICE_VARIANTE_FAMMOD = 3;
        public const int DEVICE_VARIANTE_COMPACTV = 0;
        public const int DEVICE_VARIANTE_HCAe2 = 0;

        /// <summary>
        /// One-second timer between the confirmed start of an energy test and the stop command.
        /// </summary>
        System.Timers.Timer tiEnergyTest;
        /// <summary>
        /// 100 ms timer that runs Backup after an impulse-input or tariff change has been answered.
        /// </summary>
        System.Timers.Timer tiTarifImpulsBackup;
        /// <summary>
        /// Sub-phase of the energy test, either ENERGYTEST or ENERGYTEST1, because
        /// communicationState stays at ENERGYTEST for the whole test.
        /// </summary>
        int internal_commuciationState;
        /// <summary>
        /// Address of the last command, kept so the timer callbacks can send their follow-up
        /// commands to the same device.
        /// </summary>
        byte adress;

        /// <summary>
        /// Both timers are created stopped; only reply handling starts them. System.Timers.Timer
        /// raises Elapsed on a thread-pool thread, so the tick handlers run outside the caller's
        /// thread.
        /// </summary>
        public Generation3(MBusCommunicator mbus_Communicator)
            : base(mbus_Communicator)
        {
            tiEnergyTest = new System.Timers.Timer();
            tiEnergyTest.Interval = 1000;
            tiEnergyTest.Elapsed += new System.Timers.ElapsedEventHandler(tiEnergyTest_Tick);
            tiTarifImpulsBackup = new System.Timers.Timer();
            tiTarifImpulsBackup.Interval = 100;
            tiTarifImpulsBackup.Elapsed += new System.Timers.ElapsedEventHandler(tiTarifImpulseBackup_Tick);
        }

        public virtual void ReadDeviceSetup(byte PbAdress)
        {
            //nothing to do here. it's a virtual method.
        }

        public virtual bool ReadTemperature(byte PbAdress, byte PnIncrements)
        {
            //nothing to do here. it's a virtual method.
            return false;
        }

        /// <summary>
        /// The address is saved before sending so that the backup timer, started when the reply
        /// arrives, can call Backup for the same device.
        /// </summary>
        public bool SetImpulseInputs(UInt16 PsnPassword, byte PbIWRT1, byte PbUnit1, UInt16 PsnValue1, byte PbIWRT2, byte PbUnit2, UInt16 PsnValue2, byte PbAdress, UInt16 PsnValue1_high, UInt16 PsnValue2_high)
        {
            adress = PbAdress;
            communicationState = INITIMPULSINPUT;
            return Mbus_Communicator.SetImpulseInputs(PsnPassword, PbIWRT1, PbUnit1, PsnValue1, PbIWRT2, PbUnit2, PsnValue2, PbAdress, PsnValue1_high, PsnValue2_high);
        }

        /// <summary>
        /// Follows the same pattern as SetImpulseInputs: a reply in the SETTARIFREGISTER state
        /// schedules Backup 100 ms later.
        /// </summary>
        public bool SetTariff(UInt16 PsnPassword, byte PbOption, UInt16 PsnLevel, byte PbRegister, byte PbAdress)
        {
            adress = PbAdress;
            communicationState = SETTARIFREGISTER;
            return Mbus_Communicator.SetTariff(PsnPassword, PbOption, PsnLevel, PbRegister, PbAdress);
        }

        /// <summary>
        /// The base handler always runs first, then communicationState selects the follow-up.
        /// Completed requests report through On_eDeviceDataReceived and reset the state to 0, so
        /// later replies fall through the switch unhandled.
        /// </summary>
        public override void RalbevelDevice_ReceivedData(object sender, string e, byte[] data, byte length)
        {
            base.RalbevelDevice_ReceivedData(sender, e, data, length);
            switch (communicationState)
            {
                // INITIMPULSINPUT and SETTARIFREGISTER do not reset communicationState here; the
                // tick handler stops the timer again after one Backup call.
                case INITIMPULSINPUT: tiTarifImpulsBackup.Start(); break;
                case SETTARIFREGISTER: tiTarifImpulsBackup.Start(); break;
                case CLEAROUTPUTREGISTER:
                case CLEARTARIFIMPULS:
                    // A reply of "E5" is reported as confirmed and "SOMETHING" as D_SOMETHING. Any
                    // other text leaves the state unchanged and raises no event.
                    if (e.Equals("E5"))
                    {
                        On_eDeviceDataReceived(this, communicationState, DD_General.D_CONFIRMED);
                        communicationState = 0;
                        break;
                    }
                    else if (e.Equals("SOMETHING"))
                    {
                        On_eDeviceDataReceived(this, communicationState, DD_General.D_SOMETHING);
                        communicationState = 0;
                        break;
                    }
                    break;
                // The reply bytes are decoded into a DeviceInfo object before the event is raised.
                // The event uses the incoming sender rather than this.
                case READDEVICEINFO: On_eDeviceDataReceived(sender, communicationState, ReadDeviceInfo_handleanswer(data)); communicationState = 0; break;
                case ENERGYTEST:
                    // The first reply, to the start command, arms the one-second timer. The second
                    // reply, to the stop command issued by the tick, is passed on as raw bytes and
                    // ends the test.
                    switch (internal_commuciationState)
                    {
                        case ENERGYTEST: tiEnergyTest.Enabled = true; break;
                        case ENERGYTEST1:
                            On_eDeviceDataReceived(sender, communicationState, data);
                            communicationState = 0;
                            break;
                    };
                    break;
            }
        }

        public bool ClearOptionRegister(UInt16 PsnPassword, byte PbOption, byte PbAdress)
        {
            communicationState = CLEAROUTPUTREGISTER;
            return Mbus_Communicator.ClearOptionRegister(PsnPassword, PbOption, PbAdress);
        }

        /// <summary>
        /// Sets both the outer and the inner state to ENERGYTEST, so the first reply is treated as
        /// the start acknowledgement.
        /// </summary>
        public bool StartEnergyTest(byte PbAdress, UInt32 u32Volume)
        {
            adress = PbAdress;
            tiNoDevice.Enabled = true;
            communicationState = ENERGYTEST;
            internal_commuciationState = ENERGYTEST;
            return Mbus_Communicator.StartEnergyTest(PbAdress, u32Volume);
        }

        /// <summary>
        /// Leaves communicationState and internal_commuciationState untouched. When called from the
        /// timer tick, the reply is matched through the ENERGYTEST and ENERGYTEST1 states set
        /// earlier.
        /// </summary>
        public bool StopEnergyTest(byte PbAdress)
        {
            adress = PbAdress;
            tiNoDevice.Enabled = true;
            return Mbus_Communicator.StopEnergyTest(PbAdress);
        }

        /// <summary>
        /// Clears communicationState_Write alongside setting the read state before the request is
        /// sent.
        /// </summary>
        public virtual void ReadDeviceInfo(byte Adress)
        {
            adress = Adress;
            tiNoDevice.Enabled = true;
            communicationState = READDEVICEINFO;
            communicationState_Write = 0;
            Mbus_Communicator.ReadDeviceInfo(Adress);
        }

        /// <summary>
        /// Needs at least five bytes: device type, then version, each a little-endian 16-bit word,
        /// then the medium code. A shorter array throws IndexOutOfRangeException.
        /// </summary>
        DD_Meter_V01.DeviceInfo ReadDeviceInfo_handleanswer(byte[] data)
        {
            DD_Meter_V01.DeviceInfo o;
            o = new DD_Meter_V01.DeviceInfo();
            // Low byte first. For example, bytes 0x02 0x00 give 2 (DEVICE_TYPE_WS); with version
            // bytes 0x01 0x00 this becomes "Waterstar"/"Waterstar2".
            o.u16DeviceType = (ushort)(data[0] + ((ushort)data[1] << (ushort)8));
            o.u16DeviceVersion = (ushort)(data[2] + ((ushort)data[3] << (ushort)8));
            o.u8MediumCode = data[4];

            // A known type with an unlisted version yields "unkown" for both strings. A type
            // outside the five cases leaves DeviceType and DeviceVersion at whatever DeviceInfo
            // initialises them to.
            switch (o.u16DeviceType)
            {
                case DEVICE_TYPE_WS:
                    switch (o.u16DeviceVersion)
                    {
                        case DEVICE_VARIANTE_WS: o.DeviceType = "Waterstar"; o.DeviceVersion = "Waterstar"; break;
                        case DEVICE_VARIANTE_WS2: o.DeviceType = "Waterstar"; o.DeviceVersion = "Waterstar2"; break;
                        case DEVICE_VARIANTE_PS: o.DeviceType = "Waterstar"; o.DeviceVersion = "PaniStar"; break;
                        case DEVICE_VARIANTE_FAMMOD: o.DeviceType = "Waterstar"; o.DeviceVersion = "Funkaufsatzmodul"; break;
                        default: o.DeviceType = "unkown"; o.DeviceVersion = "unkown"; break;
                    }
                    break;
                case DEVICE_TYPE_SS2:
                    switch (o.u16DeviceVersion)
                    {
                        case DEVICE_VARIANTE_SS2: o.DeviceType = "SensoStar2"; o.DeviceVersion = "SensoStar2"; break;
                        case DEVICE_VARIANTE_SS2_MID: o.DeviceType = "SensoStar2"; o.DeviceVersion = "SensoStar2_MID"; break;
                        case DEVICE_VARIANTE_SS2_WMBUS: o.DeviceType = "SensoStar2"; o.DeviceVersion = "SensoStar2_WMBUS"; break;
                        case DEVICE_VARIANTE_SS2U: o.DeviceType = "SensoStar2"; o.DeviceVersion = "SensoStar2U"; break;
                        case DEVICE_VARIANTE_SS2U_MID: o.DeviceType = "SensoStar2"; o.DeviceVersion = "SensoStar2U_MID"; break;
                        case DEVICE_VARIANTE_SS2U_2: o.DeviceType = "SensoStar2"; o.DeviceVersion = "SensoStar2U_2"; break;
                        case DEVICE_VARIANTE_SS2_MID_2: o.DeviceType = "SensoStar2"; o.DeviceVersion = "SENSOSTAR2_MID_2"; break;
                        default: o.DeviceType = "unkown"; o.DeviceVersion = "unkown"; break;
                    }
                    break;
                case DEVICE_TYPE_SS2C:
                    switch (o.u16DeviceVersion)
                    {
                        case DEVICE_VARIANTE_SS2C: o.DeviceType = "SensoStar2C"; o.DeviceVersion = "SensoStar2C"; break;
                        case DEVICE_VARIANTE_SS2C_WMBUS: o.DeviceType = "SensoStar2C"; o.DeviceVersion = "SensoStar2C_WMBUS"; break;
                        default: o.DeviceType = "unkown"; o.DeviceVersion = "unkown"; break;
                    }
                    break;
                case DEVICE_TYPE_COMPACTV:
                    switch (o.u16DeviceVersion)
                    {
                        case DEVICE_VARIANTE_COMPACTV: o.DeviceType = "COMPACTV"; o.DeviceVersion = "COMPACTV"; break;
                        default: o.DeviceType = "unkown"; o.DeviceVersion = "unkown"; break;
                    }
                    break;
                case DEVICE_TYPE_HCA:
                    switch (o.u16DeviceVersion)
                    {
                        case DEVICE_VARIANTE_HCAe2: o.DeviceType = "HCA"; o.DeviceVersion = "HCAe2"; break;
                        default: o.DeviceType = "unkown"; o.DeviceVersion = "unkown"; break;
                    }
                    break;
            }

            // The medium byte is translated independently of the device type. For example, 0x07
            // becomes "Water", and unlisted codes become "unkown".
            switch (o.u8MediumCode)
            {
                case 0x04: o.MediumCode = "Heat (Volume measured at return temperature: outlet)"; break;
                case 0x06: o.MediumCode = "Hot Water"; break;
                case 0x07: o.MediumCode = "Water"; break;
                case 0x08: o.MediumCode = "Heat Cost Allocator"; break;
                case 0x0A: o.MediumCode = "Cooling load meter (Volume measured at return temperature: outlet)"; break;
                case 0x0B: o.MediumCode = "Cooling load meter (Volume measured at flow temperature: inlet)"; break;
                case 0x0C: o.MediumCode = "Heat (Volume measured at flow temperature: inlet)"; break;
                case 0x0D: o.MediumCode = "Heat / Cooling load meter"; break;
                case 0x16: o.MediumCode = "Cold Water"; break;
                default: o.MediumCode = "unkown"; break;
            }
            return o;
        }

        /// <summary>
        /// Reads four single bytes in order: IWRT1, Unit1, IWRT2, Unit2.
        /// </summary>
        protected DD_Meter_V01.ImpulsInputSettings ReadImpulssettings_handleanswer(byte[] data)
        {
            DD_Meter_V01.ImpulsInputSettings o = new DD_Meter_V01.ImpulsInputSettings();

            int i = 0;
            o.IMP_IWRT1 = data[i++];
            o.IMP_Unit1 = data[i++];
            o.IMP_IWRT2 = data[i++];
            o.IMP_Unit2 = data[i++];
            return o;
        }

        /// <summary>
        /// Combines the first four bytes as a little-endian 32-bit value. C# evaluates the operands
        /// left to right, so each i++ takes the next byte. For example, 0x10 0x27 0x00 0x00 gives
        /// 10000.
        /// </summary>
        protected ulong ReadRegister_handleanswer(byte[] data)
        {
            ulong a = 0;
            int i = 0;
            a = (ulong)(data[i++] + ((ulong)data[i++] << 8) + ((ulong)data[i++] << 16) + ((ulong)data[i++] << 24));
            return a;
        }

        /// <summary>
        /// The layout is two option bytes followed by two little-endian 16-bit levels, six bytes in
        /// all.
        /// </summary>
        protected DD_Meter_V01.TariffRegisterSettings ReadTariffssettings_handleanswer(byte[] data)
        {
            DD_Meter_V01.TariffRegisterSettings o = new DD_Meter_V01.TariffRegisterSettings();

            int i = 0;
            o.TAR_Option1 = data[i++];
            o.TAR_Option2 = data[i++];
            // For example, bytes 0xE8 0x03 give level 1000.
            o.TAR_Level1 = (UInt16)(data[i++] + (data[i++] << 8));
            o.TAR_Level2 = (UInt16)(data[i++] + (data[i++] << 8));
            return o;
        }

        #region events

        /// <summary>
        /// Disabling the timer first makes it one-shot. The phase must switch to ENERGYTEST1 before
        /// the stop is sent, so that its reply ends the test instead of re-arming the timer.
        /// </summary>
        void tiEnergyTest_Tick(object sender, System.EventArgs e)
        {
            tiEnergyTest.Enabled = false;
            internal_commuciationState = ENERGYTEST1;
            StopEnergyTest(adress);
        }

        /// <summary>
        /// Disabling the timer makes it fire only once per reply, then the device at the saved
        /// address is backed up.
        /// </summary>
        void tiTarifImpulseBackup_Tick(object sender, System.EventArgs e)
        {
            tiTarifImpulsBackup.Enabled = false;
            Backup(adress);
        }

        #endregion
    }
}
