/*
 * Drives a WaterStar meter over M-Bus by issuing one request at a time and choosing how to handle
 * the reply from communicationState. Each Read method arms the no-device timer, records the
 * pending command and asks the communicator for an EEPROM block or telegram.
 * RalbevelDevice_ReceivedData then decodes the reply, raises the result through
 * On_eDeviceDataReceived and resets the state to 0. Month values take two reads in sequence, and
 * the reply handler chains the second one through internal_commuciationState. The retry timer
 * reports no answer once its count runs out, and index errors while decoding close communication
 * and go to eRaiseException.
 */
using System;
using System.Collections.Generic;
using TalleRa.ES_Device_Communication;
using TalleRa.Ralbevel_Devices.DeviceDefinitions;
using TalleRa.Functions;
using static TalleRa.Ralbevel_Devices.DeviceDefinitions.DD_Meter_V01;
using static TalleRa.Ralbevel_Devices.DeviceDefinitions.DD_WS;

namespace TalleRa.Ralbevel_Devices
{
    public class WaterStar : Generation2
    {
        #region /* Constants */

        #region /* ReadCommands */
        public const int CLEAROUTPUTREGISTER = 2100;
        public const int READERRORLOG = 2101;

        public const int READMONTHVALUES = 2106;
        /// <summary>
        /// Sub-states kept in internal_commuciationState to tell apart the two replies of a
        /// month-value read; communicationState stays READMONTHVALUES for both.
        /// </summary>
        public const int READMONTHVALUES1 = 21061;
        public const int READMONTHVALUES2 = 21062;
        public const int READMONTHVALUESTELEGRAM = 21070;
        public const int READBOOT = 2107;
        public const int READBOOTOTHER = 2108;
        public const int READCALIBRATION1 = 2102;
        public const int READCALIBRATION2 = 2103;
        public const int READDEVPAR = 2104;
        public const int READDEVICELOOPS = 2105;
        public const int READFERNUMRW = 2109;
        public const int READSERIALNO = 2130;
        public const int READSIFCALIBVALUES = 2131;
        public const int READOTHER = 2133;
        public const int	DEVICECLOSED = 2134;
        #endregion

        #region /* WriteCommands */
        public const int	WRITEBOOT = 2112;
        public const int	WRITEDEVICEDATA1 = 2113;
        public const int	WRITEDEVICEDATA2 = 2114;
        public const int	WRITEDEVICEPARAMETERDATA = 2115;
        public const int	WRITEDEVICELOOPS = 2116;
        public const int	WRITEOTHERDATA = 2117;
        #endregion

        #region /* SetupCommands */
        public const int WRITESETUPDATA = 2120;
        #endregion

        public const int	NUMBEROFSETUPSTEPS = 10;
        #endregion

        /* ********** Variables ********** */
        protected MonthValues monthvalues;
        /// <summary>
        /// Saved by ReadMonthValues so the chained second read goes to the same device.
        /// </summary>
        protected byte adress;
        protected DD_WS.BootData bootdata;//define BOOTDATA
        protected DD_WS.DeviceData1 deviceData1;//define DEVICEDATA1
        protected DD_WS.DeviceData2 deviceData2;//define DEVICEDATA2 
        protected DD_Meter_V01.LCDData deviceLoops;//define LCDDATA
        protected DD_WS.SetupData setupData;//define SETUPDATA
        protected DD_WS.DevParData deviceParameterData;//define DEVPARDATA

        /// <summary>
        /// Progress of a multi-read job; ReadMonthValues sets step 1 of 2 and each month-value
        /// reply adds one.
        /// </summary>
        protected int currentStep, endStep;
        private Help_Functions hlpFunctions;
        private int internal_commuciationState;
        //Eventhandling
        public delegate void ExceptionHappend(object sender, string exception, int command);
        public event ExceptionHappend eRaiseException;

        public WaterStar(MBusCommunicator mbus_Communicator) : base(mbus_Communicator)
        {
            hlpFunctions = new Help_Functions();
        }

        public override void RalbevelDevice_ReceivedData(object sender, string e, byte[] data, byte length)
        {
            try
            {
                // Any reply resets the retry count and stops the retry timer before dispatch, so
                // tiRetry_Tick only counts silence.
                RetryCounter = 0;
                tiRetry.Enabled = false;
                base.RalbevelDevice_ReceivedData(sender, e, data, length);
                switch (communicationState)
                {
                    case CLEAROUTPUTREGISTER:
                        // E5 confirms; any text other than E5 or SOMETHING raises nothing, yet the
                        // state is still cleared.
                        if (e.Equals("E5"))
                        {
                            On_eDeviceDataReceived(this, this.communicationState, DD_General.D_CONFIRMED);
                        }
                        else if (e.Equals("SOMETHING"))
                        {
                            On_eDeviceDataReceived(this, this.communicationState, DD_General.D_SOMETHING);
                        }
                        this.communicationState = 0;
                        break;
                    case READERRORLOG:
                        On_eDeviceDataReceived(sender, this.communicationState, ReadErrorLog_handleanswer(data));
                        this.communicationState = 0;
                        break;
                    case READMONTHVALUES:
                        currentStep++;
                        switch (internal_commuciationState)
                        {
                            // First reply holds 121 bytes of dated records; step 1 of 2 is
                            // reported and the 2-byte unit read is chained.
                            case READMONTHVALUES1:
                                monthvalues = ReadMonthValues_handleanswer(data, this.monthvalues);
                                On_eDeviceDataReceived(sender, STEP, new byte[] { 1, 2 });
                                ReadMonthValues2(adress);
                                break;
                            // Second reply stores the unit, reports step 2 of 2, then delivers the
                            // finished MonthValues and goes idle.
                            case READMONTHVALUES2:
                                monthvalues = ReadMonthValues_PutInCurrentUnits_handleanswer(data, this.monthvalues);
                                On_eDeviceDataReceived(sender, STEP, new byte[] { 2, 2 });
                                On_eDeviceDataReceived(sender, communicationState, monthvalues);
                                this.communicationState = 0;
                                break;
                            default: break;
                        }
                        break;
                    case READMONTHVALUESTELEGRAM:
                        On_eDeviceDataReceived(sender, STEP, new byte[] { 1, 1 });
                        // Same record layout as the two-step read, but reported as a single step
                        // and without the unit read.
                        On_eDeviceDataReceived(sender, communicationState, ReadMonthValues_handleanswer(data, monthvalues));
                        this.communicationState = 0;
                        break;
                    case READSERIALNO:
                        On_eDeviceDataReceived(sender, this.communicationState, ReadSerialNumber_handleanswer(data));
                        this.communicationState = 0;
                        break;
                    default: break;
                }
            }
            catch (IndexOutOfRangeException e1)
            {
                // A reply too short for its decoder lands here; communication is closed and the
                // message passed on only when a handler is subscribed, otherwise it is dropped and
                // communicationState keeps its value.
                if (eRaiseException != null)
                {
                    this.Mbus_Communicator.CloseCommunication();
                    eRaiseException(this, e1.Message, this.communicationState);
                }
            }
        }

        public override void ReadMonthValues(byte Adress)
        {
            tiNoDevice.Enabled = true;
            adress = Adress;
            monthvalues = new MonthValues();
            // Units start at -1 so an unread unit can be told apart; only volume_unit is filled by
            // the second read.
            monthvalues.impuls_input_Unit_setting_1 = -1;
            monthvalues.impuls_input_Unit_setting_2 = -1;
            monthvalues.volume_unit = -1;
            monthvalues.energy_unit = -1;
            this.currentStep = 1;
            this.endStep = 2;

            // Two key-date lines, then 18 monthly lines below, numbered from 1; the decoder walks
            // these lists, so their sizes fix how many 6-byte records it reads (20 × 6 = 120 of
            // the 121 bytes).
            this.monthvalues.stichtagswerte = new List<MonthValueLine>();
            for (int i = 0; i < 2; i++)
            {
                monthvalues.stichtagswerte.Add(new MonthValueLine());
                monthvalues.stichtagswerte[i].Line=i+1;
            }


            this.monthvalues.values = new List<MonthValueLine>();
            for (int i = 0; i < 18; i++)
            {
                monthvalues.values.Add(new MonthValueLine());
                monthvalues.values[i].Line = i+1;
            } 

            this.communicationState = READMONTHVALUES;
            this.communicationState_Write = 0;
            internal_commuciationState = READMONTHVALUES1;
            tiNoDevice.Enabled = true;
            // Starts step 1 with 121 bytes from EEPROM offset 400; the reply comes back through
            // RalbevelDevice_ReceivedData.
            this.Mbus_Communicator.EEPROMRead(Adress, 400, 121);
        }

        private void ReadMonthValues2(byte Adress)
        {
            adress = Adress;
            this.communicationState = READMONTHVALUES;
            this.communicationState_Write = 0;
            internal_commuciationState = READMONTHVALUES2;
            tiNoDevice.Enabled = true;
            // Two bytes at EEPROM offset 32 hold the volume unit, low byte first.
            this.Mbus_Communicator.EEPROMRead(Adress, 32, 2);
        }


        public override void ReadMonthValuesTelegram(byte Adress)
        {
            tiNoDevice.Enabled = true;
            monthvalues = new MonthValues();
            this.monthvalues.stichtagswerte = new List<MonthValueLine>();
            for (int i = 0; i < 2; i++)
            { this.monthvalues.stichtagswerte.Add(new MonthValueLine { Line = i + 1 }); }
            this.monthvalues.values = new List<MonthValueLine>();
            for (int i = 0; i < 18; i++)
            { this.monthvalues.values.Add(new MonthValueLine { Line = i + 1 }); }
            this.communicationState = READMONTHVALUESTELEGRAM;
            this.communicationState_Write = 0;
            this.Mbus_Communicator.ReadMonthValuesTelegram(Adress, 0);
        }

        public override void ReadSerialNo(byte Adress)
        {
            tiNoDevice.Enabled = true;
            this.communicationState = READSERIALNO;
            this.communicationState_Write = 0;
            // The serial number is 4 bytes at EEPROM offset 46.
            this.Mbus_Communicator.EEPROMRead(Adress, 46, 4);
        }

        public override void ReadErrorLog(byte PbAdress)
        {
            tiNoDevice.Enabled = true;
            this.communicationState = READERRORLOG;
            this.communicationState_Write = 0;
            // Reads 50 bytes starting at offset 801 (404 + 397).
            this.Mbus_Communicator.EEPROMRead(PbAdress, 404 + 397, 50);
        }


        /// <summary>
        /// Decodes consecutive 6-byte records (two date bytes, then a 4-byte little-endian volume)
        /// into stichtagswerte first and then values. The record count comes from the list sizes,
        /// and a byte position is enough for the 120 bytes used.
        /// </summary>
        private MonthValues ReadMonthValues_handleanswer(byte[] data,MonthValues monthvalues)
        {
            byte position = 0;
            byte tag, monat;
            UInt16 jahr;
            uint wert;
            for (byte i = 0; i < monthvalues.stichtagswerte.Count; i++)
            {
                tag = (byte)((byte)data[position] & (byte)0x1F);
                monat = (byte)((byte)data[position + 1] & (byte)0x0F);
                // Day is the low 5 bits of byte 0 and month the low 4 bits of byte 1. The year
                // takes byte 0's top 3 bits and places byte 1's top 4 bits at bits 3-6, then adds
                // EEPROMWRITE. For example, bytes 0x2F, 0x36 give day 15, month 6 and year 1 + 24
                // = 25 plus EEPROMWRITE.
                jahr = (UInt16)((UInt16)((UInt16)data[position] >> 5) + (UInt16)((data[position + 1] & 0xF0) >> 1) + (UInt16)EEPROMWRITE);
                // A zero month or day becomes 1 so DateTime can be built; other invalid dates
                // throw, are caught below, and leave Date as it was.
                if (monat == 0)
                {
                    monat++;
                }
                if (tag == 0)
                {
                    tag++;
                }
                try
                {
                    monthvalues.stichtagswerte[i].Date = new DateTime(jahr, monat, tag);
                }
                catch { }
                position = (byte)(position + 2);
                // Little-endian: bytes 10 27 00 00 give 0x2710 = 10000.
                wert = (uint)((uint)data[position++] + ((uint)data[position++] << 8) + ((uint)data[position++] << 16) + ((uint)data[position++] << 24));
                monthvalues.stichtagswerte[i].Volume = wert;
            }
            // Month lines follow the key-date lines directly, continuing from the same position
            // with the same record layout.
            for (byte i = 0; i < monthvalues.values.Count; i++)
            {
                tag = (byte)((byte)data[position] & (byte)0x1F);
                monat = (byte)((byte)data[position + 1] & (byte)0x0F);
                jahr = (UInt16)((UInt16)((UInt16)data[position] >> 5) + (UInt16)((data[position + 1] & 0xF0) >> 1) + (UInt16)EEPROMWRITE);
                if (monat == 0)
                {
                    monat++;
                }
                if (tag == 0)
                {
                    tag++;
                }
                try
                {
                    monthvalues.values[i].Date = new DateTime(jahr, monat, tag);
                }
                catch { }
                position += 2;                
                wert = (uint)((uint)data[position++] + ((uint)data[position++] << 8) + ((uint)data[position++] << 16) + ((uint)data[position++] << 24));
                monthvalues.values[i].Volume = wert;
            }
            return monthvalues;
        }

        /// <summary>
        /// Reads the 2-byte reply as a little-endian unit code; e.g. 0x05, 0x00 gives 5.
        /// </summary>
        private MonthValues ReadMonthValues_PutInCurrentUnits_handleanswer(byte[] data, MonthValues monthvalues)
        {
            byte position = 0;
            var varr = data[position++];
            var vaar = data[position++];
            monthvalues.volume_unit = -1;
            monthvalues.volume_unit = (UInt16)((UInt16)varr + (UInt16)(vaar << 8));
            return monthvalues;
        }



        private int ReadSerialNumber_handleanswer(byte[] data)
        {
            int serial;
            int position = 0;
            // Little-endian: bytes 78 56 34 12 give 0x12345678.
            serial = (int)((int)data[position++] + ((int)data[position++] << 8) + ((int)data[position++] << 16) + ((int)data[position++] << 24));
            return serial;
        }

        /// <summary>
        /// Writes the low P_bLength bytes of P_lVariable into mabDataToSend from P_bPosition,
        /// lowest byte first, and returns the same array. For example, 0x0102 with length 2 and
        /// position 5 sets [5]=0x02 and [6]=0x01. The array must reach P_bPosition + P_bLength.
        /// </summary>
        protected byte[] CopyToSendData(long P_lVariable, byte P_bLength, byte P_bPosition, byte[] mabDataToSend)
        {
            int i = 0;
            while (P_bLength-- > 0)
            {
                mabDataToSend[P_bPosition++] = (byte)((P_lVariable) >> (8 * i++));
            }
            return mabDataToSend;
        }

        public override void tiRetry_Tick(object sender, EventArgs e)
        {
            tiRetry.Enabled = false;
            // The check uses the count before it is incremented, so no-answer is reported once
            // Retries ticks have already passed; the timer is stopped either way and nothing is
            // resent here.
            if (RetryCounter++ >= Retries)
            {
                On_eDeviceDataReceived(sender, communicationState, DD_General.D_NOANSWER);
            }
        }
    }
}
