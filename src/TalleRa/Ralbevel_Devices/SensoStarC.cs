/*
 * Reads data from a meter's EEPROM over M-Bus and decodes the answers into values. Each command
 * sets communicationState to its command ID, starts the no-device timer and sends an EEPROMRead.
 * The shared receive handler switches on that state when the answer arrives, decodes it, reports
 * it through On_eDeviceDataReceived and resets the state to 0. Month values take three reads in a
 * fixed order, chained from the handler, with internal_commuciationState, adress and monthvalues
 * carrying progress between answers. A new command overwrites the state of any request still
 * pending.
 */
using System;
using System.Collections.Generic;
using TalleRa.Ralbevel_Devices.DeviceDefinitions;
using TalleRa.ES_Device_Communication;
using TalleRa.Functions;
using static TalleRa.Ralbevel_Devices.DeviceDefinitions.DD_Meter_V01;


namespace TalleRa.Ralbevel_Devices
{
    public class SensoStarC : Generation2
    {
        /// <summary>
        /// Command IDs are stored in communicationState while a request is pending. They are passed
        /// on through On_eDeviceDataReceived and eRaiseException. The receive handler here has
        /// cases only for READERRORLOG, READSERIALNO and READMONTHVALUES.
        /// </summary>
        public const int READERRORLOG = 2201;
        public const int READCALIBRATION1 = 2202;
        public const int READCALIBRATION2 = 2203;
        public const int READDEVPAR = 2204;
        public const int READDEVICELOOPS = 2205;
        public const int READMONTHVALUES = 2206;
        /// <summary>
        /// Sub-steps of the month value read are held in internal_commuciationState, while
        /// communicationState stays READMONTHVALUES.
        /// </summary>
        private const int READMONTHVALUES_1 = 22061;
        private const int READMONTHVALUES_2 = 22062;
        private const int READMONTHVALUES_3 = 22063;
        public const int READBOOT = 2207;
        public const int READBOOTOTHER = 2208;
        public const int READFERNUMRW = 2209;
        public const int READVERSIONNOINTERN = 2210;
        public const int DEVICECLOSED = 2211;
        public const int WRITEBOOT = 2212;
        public const int WRITEDEVICEDATA1 = 2213;
        public const int WRITEDEVICEDATA2 = 2214;
        public const int WRITEDEVICEPARAMETERDATA = 2215;
        public const int WRITEDEVICELOOPS = 2216;
        public const int WRITEOTHERDATA = 2217;
        public const int READCONVALUE = 2218;
        public const int WRITECONVALUES = 2219;
        public const int WRITESETUPDATA = 2220;
        public const int WRITEADJUSTMENTVALUE = 2221;
        public const int MAKEADCADJUST = 2222;
        public const int MAKEADCADJUST_UPDATE = 2223;
        public const int READTEMPVALUES = 2225;
        public const int READSERIALNO = 2226;
        public const int READSIF = 2227;
        public const int READVERSIONNO = 2228;


        /// <summary>
        /// Raised when an answer is too short to decode, with the exception message and the command
        /// ID then pending.
        /// </summary>
        public delegate void ExceptionHappend(object sender, string exception, int command);
        public event ExceptionHappend eRaiseException;


        /// <summary>
        /// Tracks which of the three month value reads is pending.
        /// </summary>
        private int internal_commuciationState;


        /// <summary>
        /// Kept so that the follow-up month value reads, sent from the receive handler, go to the
        /// same device.
        /// </summary>
        private byte adress;

        /// <summary>
        /// Accumulates month values across the three answers; each ReadMonthValues call replaces
        /// it.
        /// </summary>
        private MonthValues monthvalues;
        /// <summary>
        /// Progress counters for the STEP reports, as current step of end step.
        /// </summary>
        private int currentStep;
        private int endStep;

        Help_Functions hlpFunctions;

        public SensoStarC(MBusCommunicator mbus_Communicator)
            : base(mbus_Communicator)
        {
            hlpFunctions = new Help_Functions();
        }

        public override void RalbevelDevice_ReceivedData(object sender, string e, byte[] data, byte length)
        {
            try
            {

                // An answer arrived, so retrying stops.
                RetryCounter = 0;
                tiRetry.Enabled = false;


                // With internal_mode set, only the no-device timer is stopped here; otherwise the
                // base handler processes the answer first.
                if (this.internal_mode)
                {
                    tiNoDevice.Enabled = false;
                }
                else
                {
                    base.RalbevelDevice_ReceivedData(sender, e, data, length);
                }

                

                // Answers containing the SOMETHING key are not dispatched, and communicationState
                // is left unchanged.
                if (!e.Contains(Com_Definitions.SOMETHING))
                {
                    // Resetting communicationState to 0 after the final answer makes any later
                    // answer match no case.
                    switch (communicationState)
                    {

                        case SensoStarC.READERRORLOG:
                            this.On_eDeviceDataReceived(sender, communicationState, this.ReadErrorLog_handleanswer(data));
                            communicationState = 0;
                            break;
                        case SensoStarC.READSERIALNO:
                            this.On_eDeviceDataReceived(sender, communicationState, this.ReadSerialNo_handleanswer(data));
                            communicationState = 0;
                            break;
                 
                        case SensoStarC.READMONTHVALUES:
                            // Each of the three answers advances the step before reporting, so
                            // progress runs 2/4, 3/4, 4/4 from the start value 1.
                            currentStep++;
                            switch (this.internal_commuciationState)
                            {
                                // The first read is 140 bytes from address 400. It holds 2
                                // stichtagswerte records and month records 0 to 7, at 14 bytes
                                // each (10 × 14 = 140).
                                case SensoStarC.READMONTHVALUES_1:
                                    this.monthvalues = this.ReadMonthValues_handleanswer(data, this.monthvalues, true, 0, 8);
                                    this.On_eDeviceDataReceived(sender, STEP, new byte[] { (byte)currentStep, (byte)endStep });

                                    // The next request is sent only from here, so the reads stay
                                    // strictly in order.
                                    this.ReadMonthValues2(adress);
                                    break;
                                case SensoStarC.READMONTHVALUES_2:
                                    // The second read starts at 540, directly after the first 140
                                    // bytes, and fills records 8 to 17. Only 140 of its 141 bytes
                                    // are parsed.
                                    this.monthvalues = this.ReadMonthValues_handleanswer(data, this.monthvalues, false, 8, 18);
                                    this.On_eDeviceDataReceived(sender, STEP, new byte[] { (byte)currentStep, (byte)endStep });
                                    this.ReadMonthValues3(adress);
                                    break;
                                case SensoStarC.READMONTHVALUES_3:
                                    // The third read adds the two unit codes; the complete set is
                                    // then reported under READMONTHVALUES and the state is
                                    // cleared.
                                    this.monthvalues = this.ReadMonthValues_PutInCurrentUnits_handleanswer(data, this.monthvalues);
                                    this.On_eDeviceDataReceived(sender, STEP, new byte[] { (byte)currentStep, (byte)endStep });
                                    this.On_eDeviceDataReceived(this, communicationState, this.monthvalues);
                                    communicationState = 0;
                                    break;
                            }

                            break;
                        
                      
                    }
                }
            }
            catch (IndexOutOfRangeException ex)
            {
                // The communication is closed and the error passed on only if a subscriber exists;
                // otherwise the exception is swallowed and the state stays set.
                if (this.eRaiseException != null)
                {
                    Mbus_Communicator.CloseCommunication();
                    this.eRaiseException(this, ex.Message, communicationState);
                }
            }
        }

        #region commands
        public override void ReadMonthValues(byte Adress)
        {
            // Cleared so that the answers also run through the base handler.
            internal_mode = false;



            this.adress = Adress;

            // -1 marks the units as not yet read; the third answer overwrites them.
            this.monthvalues = new MonthValues();
            this.monthvalues.impuls_input_Unit_setting_1 = -1;
            this.monthvalues.impuls_input_Unit_setting_2 = -1;
            this.monthvalues.volume_unit = -1;
            this.monthvalues.energy_unit = -1;
            this.currentStep = 1;
            this.endStep = 4;
            // The lists must hold every line before answers arrive, because the decoder writes
            // into them by index: 2 stichtagswerte and 18 values, numbered from 1.
            this.monthvalues.stichtagswerte = new List<MonthValueLine>();
            for (int i = 0; i < 2; i++)
            {
                this.monthvalues.stichtagswerte.Add(new MonthValueLine());
                this.monthvalues.stichtagswerte[i].Line = i + 1;
            }

            this.monthvalues.values = new List<MonthValueLine>();
            for (int i = 0; i < 18; i++)
            {
                this.monthvalues.values.Add(new MonthValueLine());
                this.monthvalues.values[i].Line = i + 1;
            }

            this.communicationState = SensoStarC.READMONTHVALUES;
            this.communicationState_Write = 0;
            this.internal_commuciationState = SensoStarC.READMONTHVALUES_1;
            tiNoDevice.Enabled = true;
            Mbus_Communicator.EEPROMRead(Adress, 400, 140);
        }

        private void ReadMonthValues2(byte Adress)
        {
            this.adress = Adress;
            communicationState = SensoStarC.READMONTHVALUES;
            communicationState_Write = 0;
            this.internal_commuciationState = SensoStarC.READMONTHVALUES_2;
            tiNoDevice.Enabled = true;
            Mbus_Communicator.EEPROMRead(Adress, 540, 141);
        }

        private void ReadMonthValues3(byte Adress)
        {

            this.communicationState = SensoStarC.READMONTHVALUES;
            this.communicationState_Write = 0;
            this.internal_commuciationState = SensoStarC.READMONTHVALUES_3;
            tiNoDevice.Enabled = true;
            // 4 bytes at address 114 hold the volume and energy unit codes.
            Mbus_Communicator.EEPROMRead(Adress, 114, 4);
        }

        public override void ReadErrorLog(byte PbAdress)
        {
            tiNoDevice.Enabled = true;
            this.internal_mode = false;
            this.communicationState = SensoStarC.READERRORLOG;
            communicationState_Write = 0;
            // Reads 50 bytes from address 801; ReadErrorLog_handleanswer decodes the answer.
            Mbus_Communicator.EEPROMRead(PbAdress, 801, 50);
        }

        #endregion

        #region command handles
        public override void ReadSerialNo(byte Adress)
        {
            this.tiNoDevice.Enabled = true;
            this.communicationState = SensoStarC.READSERIALNO;
            communicationState_Write = 0;
            // 4 bytes at address 134 hold the serial number.
            Mbus_Communicator.EEPROMRead(Adress, 134, 4);
        }

        string ReadSerialNo_handleanswer(byte[] data)
        {
            // Combined little-endian into a signed int: bytes 0x39, 0x30, 0, 0 give "12345".
            int z = data[0] + (data[1] << 8) + (data[2] << 16) + (data[3] << 24);
            string serialno = z.ToString();
            return serialno;
        }

        #endregion

      

        /// <summary>
        /// Decodes consecutive 14-byte records starting at offset 0. Each record is 2 date bytes,
        /// then volume, heat energy and cold energy as little-endian 32-bit values. With
        /// blstichtagswerte, the stichtagswerte records come first; then values[start..end) are
        /// filled. The existing list entries are written in place, and the same object is returned.
        /// </summary>
        MonthValues ReadMonthValues_handleanswer(byte[] data, MonthValues monthvalues, bool blstichtagswerte, int start, int end)
        {
            // A byte index is wide enough for the 140 bytes parsed per answer.
            byte index = 0;
            byte Day;
            byte month;
            ushort year;

            uint wert;

            if (blstichtagswerte)
            {
                for (int i = 0; i < monthvalues.stichtagswerte.Count; i++)
                {
                    // Day is the low 5 bits of byte 0 and month the low 4 bits of byte 1. The year
                    // offset joins the top 3 bits of byte 0 with the top 4 bits of byte 1.
                    // Example: 0x2F, 0xB3 give day 15, month 3, and offset 1 + 88 = 89, which is
                    // added to EEPROMWRITE.
                    Day = (byte)(data[index] & 0x1f);
                    month = (byte)(data[index + 1] & 0x0f);
                    year = (ushort)(((data[index] >> 5) + ((data[index + 1] & 0xF0) >> 1)) + EEPROMWRITE);
                    // A zero day or month is raised to 1 so that DateTime accepts it. Other
                    // invalid dates, such as month 13, throw; the exception is caught and Date is
                    // left unchanged.
                    if (month == 0)
                    {
                        month++;
                    }
                    if (Day == 0)
                    {
                        Day++;
                    }
                    try
                    {
                        monthvalues.stichtagswerte[i].Date = new DateTime(year, month, Day);
                    }
                    catch
                    {

                    };
                    index += 2;

                    // C# evaluates operands left to right, so the index++ calls read the bytes in
                    // order: 0x10, 0x27, 0, 0 give 10000.
                    wert = (uint)(data[index++] + (data[index++] << 8) + (data[index++] << 16) + (data[index++] << 24));
                    monthvalues.stichtagswerte[i].Volume = wert;

                    wert = (uint)(data[index++] + (data[index++] << 8) + (data[index++] << 16) + (data[index++] << 24));
                    monthvalues.stichtagswerte[i].Heatenergy = wert;

                    wert = (uint)(data[index++] + (data[index++] << 8) + (data[index++] << 16) + (data[index++] << 24));
                    monthvalues.stichtagswerte[i].Coldenergy = wert;
                }
            }

            // The month records continue from the current index, whether or not stichtagswerte
            // were read first.
            for (int i = start; i < end; i++)
            {
                Day = (byte)(data[index] & 0x1f);
                month = (byte)(data[index + 1] & 0x0f);
                year = (ushort)(((data[index] >> 5) + ((data[index + 1] & 0xF0) >> 1)) + EEPROMWRITE);
                if (month == 0)
                {
                    month++;
                }
                if (Day == 0)
                {
                    Day++;
                }
                try
                {
                    monthvalues.values[i].Date = new DateTime(year, month, Day);
                }
                catch
                {

                };
                index += 2;

                wert = (uint)(data[index++] + (data[index++] << 8) + (data[index++] << 16) + (data[index++] << 24));
                monthvalues.values[i].Volume = wert;

                wert = (uint)(data[index++] + (data[index++] << 8) + (data[index++] << 16) + (data[index++] << 24));
                monthvalues.values[i].Heatenergy = wert;

                wert = (uint)(data[index++] + (data[index++] << 8) + (data[index++] << 16) + (data[index++] << 24));
                monthvalues.values[i].Coldenergy = wert;
            }
            return monthvalues;
        }

        /// <summary>
        /// Reads two little-endian 16-bit unit codes from the first 4 bytes. The -1 assignments are
        /// overwritten right away.
        /// </summary>
        MonthValues ReadMonthValues_PutInCurrentUnits_handleanswer(byte[] data, MonthValues monthvalues)
        {
            int index = 0;

            monthvalues.volume_unit = -1;
           
           monthvalues.volume_unit=(ushort)(data[index++] + (data[index++] << 8));

            monthvalues.energy_unit = -1;
           
            monthvalues.energy_unit=(ushort)(data[index++] + (data[index++] << 8));

                  
            return monthvalues;
        }



    }
}
