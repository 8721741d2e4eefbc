/*
 * Talks to one heat cost allocator through an M-Bus communicator. Each public request method
 * records the pending command in communicationState or communicationState_Write, arms the
 * tiNoDevice timer and sends a request. The RalbevelDevice_ReceivedData override later decodes the
 * reply according to that stored state and raises On_eDeviceDataReceived with the parsed result.
 * Monthly values are fetched as a chain: a first readout gives the entry count and a reference
 * date, then parts of up to 30 entries are requested from the newest position downward. Write
 * methods pack a 4-byte password and the parameters little-endian and complete when the device
 * answers E5.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TalleRa;

using TalleRa.ES_Device_Communication;
using TalleRa.Ralbevel_Devices.DeviceDefinitions;


namespace TalleRa.Ralbevel_Devices
{
    public class Heizkostenverteiler_HCAe2: Generation3
    {
        /// <summary>
        /// Command codes that are stored in communicationState or communicationState_Write, so the
        /// reply handler knows how to decode the next answer.
        /// </summary>
        public const int WRITERADIOCONFIG = 0x1005;
        public const int READVERSIONNO = 0x1006;

        public const int WRITESETUP = 0x1007;
        public const int WRITEKVALUES = 0x1008;

        public const int READKVALUES = 0x1009;
        public const int READSETUP = 0x100A; 
        public const int READMONTHVALUES = 0x100B;

        /// <summary>
        /// Device address kept by ReadMonthValues, so each reply can request the next month-value
        /// part without the caller.
        /// </summary>
        private byte adress;
        /// <summary>
        /// currentStep counts month-value replies handled so far, and endStep is the count at which
        /// the chain stops; both travel in the STEP progress event.
        /// </summary>
        private int currentStep;
        private int endStep;
 
        /// <summary>
        /// These fields keep the last values passed to the write methods.
        /// </summary>
        private DD_RADIO.RadioParameterData radioconfig;
        private DD_HCAe2.stSetup Setup;
        private DD_HCAe2.stK_Values KValues; 

        private UInt32 radioPassword;

        /// <summary>
        /// One-based position of the highest month line not yet filled; it shrinks by u8MonthCount
        /// after each part reply.
        /// </summary>
        private UInt16 u16MonthPos;
        /// <summary>
        /// Nonzero means read every stored month entry; zero means read at most the newest 30.
        /// </summary>
        private byte u8AllMonthValues;

        private DD_HCAe2.MonthValues monthvalues;
        /// <summary>
        /// Date cursor that starts at the device date from the first readout and walks backward in
        /// half-month steps as entries are assigned; it persists across part replies.
        /// </summary>
        private byte u8Day;
        private byte u8Month;
        private UInt16 u16Year;

        /// <summary>
        /// Number of entries requested in the last part, needed to unpack the matching reply.
        /// </summary>
        private byte u8MonthCount;

        #region Exception
        /// <summary>
        /// Raised from the receive handler's catch with the exception message and the command state
        /// active at the time.
        /// </summary>
        public delegate void ExceptionHappend(object sender, string exception, int command);
        public event ExceptionHappend eRaiseException;
        #endregion

        #region constructor 
        public Heizkostenverteiler_HCAe2(MBusCommunicator mbus_Communicator)
            : base(mbus_Communicator)
        {
        }
        #endregion

        #region eventhandler and threads
        public override void RalbevelDevice_ReceivedData(object sender, string e, byte[] data, byte length)
        {
      
            try
            {
                // RETRY-Staff
                RetryCounter = 0;
                // Any reply counts as progress, so retrying stops before the reply is decoded.
                tiRetry.Enabled = false;
                // Base
                base.RalbevelDevice_ReceivedData(sender, e, data, length);

                //Retry
                if (e.Contains("SOMETHING"))  
                    return;

                // Dispatches on the read command recorded by the send method; each finished read
                // clears the state to 0 so a stray later reply is not decoded twice.
                switch (communicationState)
                {
                    // State 4006 is set by ReadRadioConfig_HCAe2, so this reply is decoded as
                    // radio configuration.
                    case 4006:
                        On_eDeviceDataReceived(sender, communicationState, ReadRadioConfig_handleanswer(data));
                        communicationState = 0;
                        break;


                    case READVERSIONNO:
                        On_eDeviceDataReceived(sender, communicationState, ReadVersionNo_handleanswer(data));
                        communicationState = 0;

                        break;
                    case READKVALUES:
                        On_eDeviceDataReceived(sender, communicationState, ReadKValues_handleanswer(data));
                        communicationState = 0;
                        break;
                    case READSETUP:
                        On_eDeviceDataReceived(sender, communicationState, ReadSetup_handleanswer(data));
                        communicationState = 0;
                        break;
                    case READMONTHVALUES:
                        // Step 0 is the full readout reply: it sets up the result list and the
                        // date cursor and sends the first part request; later steps carry
                        // month-value parts.
                        if (currentStep == 0)
                        {
                            // Entry count, little-endian at bytes 32 and 33; zero is raised to 1
                            // so at least one line is requested.
                            UInt16 u16Total = (UInt16)(data[32] + data[33] * 256);

                            if (u16Total == 0)
                                u16Total = 1;

                            u16MonthPos = u16Total;

                            monthvalues = new DD_HCAe2.MonthValues();
                            monthvalues.values = new List<DD_HCAe2.MonthValueLine>();

                            monthvalues.SerialNo = Mbus_Communicator.msIdentification_No;

                            // Date bit fields: day is the low 5 bits of byte 4 and month the low 4
                            // bits of byte 5. The year joins the top 3 bits of byte 4 with the
                            // high nibble of byte 5, shifted into bits 3 to 6, plus EEPROMWRITE.
                            // Example: bytes 0x74, 0x13 give day 20, month 3 and year bits 3 + 8 =
                            // 11.
                            u8Day = (byte)(data[4] & 31);
                            u8Month = (byte)(data[5] & 15);
                            u16Year = (UInt16)((data[4] >> 5) + ((data[5] & 0xF0) >> 1) + EEPROMWRITE);


                            if (u8AllMonthValues > 0)
                            {
                                int i;
                                for (i = 0; i < u16Total; i++)
                                {
                                    monthvalues.values.Add(new DD_HCAe2.MonthValueLine());
                                    monthvalues.values[i].Line = (i + 1);
                                }

                                // One step for this reply plus one per part. Example: 45 entries
                                // gives 45/30 + 1 = 2, and remainder 15 makes endStep 3. Parts
                                // then request index 15 count 30, then index 0 count 15.
                                endStep = (u16Total / 30) + 1;
                                if ((u16Total) % 30 > 0)
                                    endStep++;

                                if (u16MonthPos > 30)
                                {
                                    ReadMonthValuesPart(adress, (byte)(u16MonthPos - 30), 30);
                                }
                                else
                                {
                                    ReadMonthValuesPart(adress, 0, (byte)u16MonthPos);
                                }


                            }
                            else
                            {
                                // Newest-30 mode: with 45 entries the cap gives 30 lines, and the
                                // request starts at index 45 - 30 = 15. u16MonthPos becomes 30 so
                                // the lines fill from position 30 down to 1, and endStep 2 ends
                                // after that single part.
                                if (u16Total >= 30)
                                    u16Total = 30;

                                int i;
                                for (i = 0; i < u16Total; i++)
                                {
                                    monthvalues.values.Add(new DD_HCAe2.MonthValueLine());
                                    monthvalues.values[i].Line = (i + 1);
                                }
                                ReadMonthValuesPart(adress, (byte)(u16MonthPos - (u16Total)), (byte)(u16Total));
                                u16MonthPos = u16Total;
                                endStep = 2;
                            }


                            currentStep++;
                            // Reports progress as a two-byte payload: current step, then end step.
                            On_eDeviceDataReceived(sender, STEP, new byte[] { (byte)currentStep, (byte)endStep });
                        }
                        else
                        {
                            // The position before subtraction is passed, so this part fills lines
                            // u16MonthPos - u8MonthCount + 1 through u16MonthPos.
                            monthvalues = ReadMonthValues_handleanswer(data, monthvalues, u16MonthPos, u8MonthCount);
                            u16MonthPos -= u8MonthCount;

                            currentStep++;
                            if (currentStep < endStep)
                            {
                                if (u16MonthPos > 30)
                                {
                                    ReadMonthValuesPart(adress, (byte)(u16MonthPos - 30), 30);
                                }
                                else
                                {
                                    ReadMonthValuesPart(adress, 0, (byte)u16MonthPos);
                                }

                            }
                            else
                            {
                                // Every part has arrived, so the complete list is delivered under
                                // READMONTHVALUES.
                                On_eDeviceDataReceived(sender, communicationState, monthvalues);
                                communicationState = 0;
                            }
                        }
 
                        break;

                    case WRITESETUP:

                        break;

                    case WRITEKVALUES:

                        break;

                    default:

                        break;

                }

                // This runs even after a read was handled. With no write pending, the default
                // returns, so only replies during a write reach the E5 check.
                switch (communicationState_Write)
                {
                    case WRITERADIOCONFIG:


                        break;

                    case WRITESETUP:

                        break;

                    case WRITEKVALUES:

                        break;
                    default:

                        return;
                }

                // E5 is the M-Bus single-character acknowledgement; it completes the pending write
                // and clears both states.
                if (e.Equals("E5"))
                {
                    On_eDeviceDataReceived(sender, communicationState_Write, e);
                    communicationState = 0;
                    communicationState_Write = 0;
                }

            }
            catch (IndexOutOfRangeException Exception)
            {
                // Without a subscriber the exception is swallowed and the communication stays
                // open.
                if (eRaiseException != null)
                {
                    Mbus_Communicator.CloseCommunication();
                    eRaiseException(this, Exception.Message, communicationState);
                }
            }
        }
        #endregion

        #region Send
        public override bool ReadOutDevice(byte PbAddress, string[] language)
        {
            // Each send method arms tiNoDevice and sets the state before sending, so the reply
            // handler can match the answer.
            tiNoDevice.Enabled = true;
            communicationState = READOUTDEVICE;
            ActualLanguage = language;

            return mbus_Communicator.REQ_UD2_HCAe2(PbAddress, language);

        }

        public bool ReadKValues(byte PbAddress)
        {
            tiNoDevice.Enabled = true;
            communicationState = READKVALUES;

            return mbus_Communicator.ReadKValues_HCAe2(PbAddress);
        }

        public bool ReadSetup(byte PbAddress)
        {
            tiNoDevice.Enabled = true;
            communicationState = READSETUP;

            return mbus_Communicator.ReadSetup_HCAe2(PbAddress);
        }

        public bool ReadMonthValues(byte Address, byte u8All)
        {
            tiNoDevice.Enabled = true;
            communicationState = READMONTHVALUES;

            // The month chain starts with a full readout (null language); its reply is handled as
            // step 0 above.
            u8AllMonthValues = u8All;
            adress = Address;

            currentStep = 0;
            return Mbus_Communicator.REQ_UD2_HCAe2(Address, null);
        }

        public bool ReadMonthValuesPart(byte Address, byte u8Index, byte u8Count)
        {
            tiNoDevice.Enabled = true;
            communicationState = READMONTHVALUES;

            // Stored so the reply handler knows how many 3-byte values the part reply contains.
            u8MonthCount = u8Count;

            return Mbus_Communicator.ReadMonthValuesPart_HCAe2(Address, u8Index, u8Count);
        }
        public override bool SetDateAndTime(byte PbAdress, DateTime PdtDateTime, int deviceType)
        {
            tiNoDevice.Enabled = true;
            communicationState = SETDATETIME;
            return mbus_Communicator.SetDateAndTime_HCAe2(PbAdress, PdtDateTime);
        }

        public bool setBillingDate(byte PbAdress, byte PbDay, byte PbMonth, byte PbYear)
        {
            tiNoDevice.Enabled = true;
            communicationState = SETBILLINGDATE;

            return mbus_Communicator.SetBillingDate_HCAe2(PbAdress, PbDay, PbMonth, PbYear);
        }
        public override void ReadDeviceInfo(byte Adress)
        {
            tiNoDevice.Enabled = true;
            communicationState = READDEVICEINFO;
            communicationState_Write = 0;
            Mbus_Communicator.ReadDeviceInfo_HCAe2(Adress);
        }
        public void ReadRadioConfig_HCAe2(byte Adress)
        {
            tiNoDevice.Enabled = true;
            communicationState = 4006;
            communicationState_Write = 0;
            Mbus_Communicator.ReadRadioConfig_HCAe2(Adress);
        }

        public void ReadVersionNo(byte Adress)
        {
            tiNoDevice.Enabled = true;
            communicationState = READVERSIONNO;
            communicationState_Write = 0;
            Mbus_Communicator.ReadVersionNo_HCAe2(Adress);
        }

        #endregion

        #region HandleAnswer
        /// <summary>
        /// Reply layout: bytes 0–1 are single fields and 2–3 a little-endian word. Then come the
        /// interval at 4–5, control at 6 and mode at 7. The start date is at 8–9, 16 key bytes at
        /// 10–25 and the power frequency at 26. C# evaluates the operands left to right, so the
        /// first i++ is the low byte.
        /// </summary>
        private DD_RADIO.RadioParameterData ReadRadioConfig_handleanswer(byte[] data)
        {
            DD_RADIO.RadioParameterData radioconfigData = new DD_RADIO.RadioParameterData();
            radioconfigData.u128HfAESKey = new byte[16];
            byte i = 0;
            radioconfigData.u8HfOnOffTime = data[i++];
            radioconfigData.u8HfWeekOnOff = data[i++];
            radioconfigData.u16HfRapidSlowWeeks = (UInt16)((UInt16)data[i++] + ((UInt16)data[i++] << 8));
            radioconfigData.u16HfInterval = (UInt16)((UInt16)data[i++] + ((UInt16)data[i++] << 8));
            radioconfigData.u8HfControl = data[i++];
            radioconfigData.u8HfRadioMode = data[i++];
            radioconfigData.u16HfStartDate = (UInt16)((UInt16)data[i++] + ((UInt16)data[i++] << 8));
            for (byte j = 0; j < 16; j++)
                radioconfigData.u128HfAESKey[j] = data[i++];
            radioconfigData.u8HfPowerFrequency = data[i++];

            return radioconfigData;
        }

        private string ReadVersionNo_handleanswer(byte[] data)
        {

            // Little-endian 16-bit number shown in decimal; for example, bytes 0x2C, 0x01 give
            // "300".
            int version = data[0] + (data[1] << 8);
            string versionText = version.ToString();

            return versionText;
        }

        /// <summary>
        /// Eight consecutive bytes in the same order that WriteKValues_HCAe2 sends after the
        /// password.
        /// </summary>
        private DD_HCAe2.stK_Values ReadKValues_handleanswer(byte[] data)
        {
            DD_HCAe2.stK_Values stK_Values_return = new DD_HCAe2.stK_Values();

            byte index = 0;

            stK_Values_return.Kc1_N = data[index++];
            stK_Values_return.Kc1_frac = data[index++];

            stK_Values_return.Kc2_N = data[index++];
            stK_Values_return.Kc2_frac = data[index++];

            stK_Values_return.Kq_N = data[index++];
            stK_Values_return.Kq_frac0 = data[index++];
            stK_Values_return.Kq_frac1 = data[index++];
            stK_Values_return.Scale = data[index++];

            return stK_Values_return;
        }

        private DD_HCAe2.stSetup ReadSetup_handleanswer(byte[] data)
        {
            DD_HCAe2.stSetup stSetup_Return = new DD_HCAe2.stSetup();

            byte index = 0;

            stSetup_Return.u8Flags = data[index++];
            stSetup_Return.u8SummerBreak = data[index++];
            stSetup_Return.u8StartMonth = data[index++];
            stSetup_Return.u8StartYear = data[index++];
            // Radio ID is a 32-bit little-endian value at bytes 4 to 7.
            stSetup_Return.u32RadioID = (UInt32)((UInt32)data[index++] + ((UInt32)data[index++] << 8) + ((UInt32)data[index++] << 16) + ((UInt32)data[index++] << 24));

            return stSetup_Return;
        }

        /// <summary>
        /// Each reply entry is a 3-byte little-endian unit count. The last triple goes to the
        /// highest position, so entries land from newest to oldest. Each entry is dated by the
        /// half-month cursor.
        /// </summary>
        private DD_HCAe2.MonthValues ReadMonthValues_handleanswer(byte[] data, DD_HCAe2.MonthValues monthvalues, UInt16 u16Position, byte u8Length)
        {
            byte locIndex = 0;

            while (u8Length > 0)
            {
                byte day = u8Day;
                byte month = u8Month;
                UInt16 year = u16Year;

                monthvalues.values[u16Position - 1 - locIndex].Units = Convert.ToUInt32(data[(u8Length - 1) * 3] + (data[(u8Length - 1) * 3 + 1]) * 256 + (data[(u8Length - 1) * 3 + 2]) * 256 * 256);

                // On or after the 15th, the entry is dated the 14th of the cursor month, and the
                // cursor moves to the 1st. Otherwise it is dated the day before the 1st, which is
                // the last day of the previous month, and the cursor steps back a month. Example:
                // from 20 March the dates are 14 March, 28 Feb (non-leap year), 14 Feb, 31 Jan.
                if (u8Day >= 15)
                {
                    day = 14;
                    u8Day = 1;
                }
                else
                {
                    day = 1;
                    u8Day = 31;
                    if (u8Month > 1)
                    {
                        u8Month--;
                    }
                    else
                    {
                        // Wrapping from January sets December and moves the year back one.
                        u8Month = 12;
                        u16Year--;
                    }

                    DateTime dt = new DateTime(year, month, day);
                    TimeSpan ts = new TimeSpan(24, 0, 0);
                    dt = dt.Subtract(ts);
                    day = (byte)dt.Day;
                    month = (byte)dt.Month;
                    year = (UInt16)dt.Year;
                }

                monthvalues.values[u16Position - 1 - locIndex].Date = new DateTime(year, month, day);

                u8Length--;
                locIndex++;
            }


            return monthvalues;

        }
        #endregion HandleAnswer

        #region Write

        /// <summary>
        /// Send buffer of 31 bytes: password at 0–3, then the same layout that
        /// ReadRadioConfig_handleanswer parses, shifted by 4 bytes.
        /// </summary>
        public void WriteRadioConfig_HCAe2(byte PbAdress, UInt32 u32Password, DD_RADIO.RadioParameterData radioparam)
        {

            tiNoDevice.Enabled = true;
            communicationState = 0;
            communicationState_Write = WRITERADIOCONFIG;
            adress = PbAdress;
            radioconfig = radioparam;
            radioPassword = u32Password;

            byte[] abDataToSend = new byte[31];

            CopyToSendData((UInt32)u32Password, 4, 0, abDataToSend);

            CopyToSendData((byte)radioparam.u8HfOnOffTime, 1, 4, abDataToSend);
            CopyToSendData((byte)radioparam.u8HfWeekOnOff, 1, 5, abDataToSend);
            CopyToSendData((ushort)radioparam.u16HfRapidSlowWeeks, 2, 6, abDataToSend);
            CopyToSendData((ushort)radioparam.u16HfInterval, 2, 8, abDataToSend);
            CopyToSendData((byte)radioparam.u8HfControl, 1, 10, abDataToSend);
            CopyToSendData((byte)radioparam.u8HfRadioMode, 1, 11, abDataToSend);
            CopyToSendData((ushort)radioparam.u16HfStartDate, 2, 12, abDataToSend);

            for (byte i = 0; i < 16; i++)
            {
                CopyToSendData((byte)radioparam.u128HfAESKey[i], 1, (byte)(14 + i), abDataToSend);
            }
            CopyToSendData((byte)radioparam.u8HfPowerFrequency, 1, 30, abDataToSend);

            Mbus_Communicator.SetRadioConfig_HCAe2(PbAdress, abDataToSend);
        }

        public void WriteSetup_HCAe2(byte PbAdress, UInt32 u32Password, DD_HCAe2.stSetup stSetup)
        {
            tiNoDevice.Enabled = true;
            communicationState = 0;
            communicationState_Write = WRITESETUP;
            adress = PbAdress;
            Setup = stSetup;
            radioPassword = u32Password;

            // Only bytes 0 to 7 are filled here; the radio ID goes to SetSetup_HCAe2 as a separate
            // argument.
            byte[] abDataToSend = new byte[12];

            CopyToSendData((UInt32)u32Password, 4, 0, abDataToSend);

            CopyToSendData(stSetup.u8Flags, 1, 4, abDataToSend);
            CopyToSendData(stSetup.u8SummerBreak, 1, 5, abDataToSend);
            CopyToSendData(stSetup.u8StartMonth, 1, 6, abDataToSend);
            CopyToSendData(stSetup.u8StartYear, 1, 7, abDataToSend);

            Mbus_Communicator.SetSetup_HCAe2(PbAdress, abDataToSend, stSetup.u32RadioID);

        }

        public void WriteKValues_HCAe2(byte PbAdress, UInt32 u32Password, DD_HCAe2.stK_Values stKValues)
        {
            tiNoDevice.Enabled = true;
            communicationState = 0;
            communicationState_Write = WRITEKVALUES;
            adress = PbAdress;
            KValues = stKValues;
            radioPassword = u32Password;

            // Twelve bytes: a 4-byte password followed by the eight K-value bytes.
            byte[] abDataToSend = new byte[12];

            CopyToSendData((UInt32)u32Password, 4, 0, abDataToSend);
            CopyToSendData(stKValues.Kc1_N, 1, 4, abDataToSend);
            CopyToSendData(stKValues.Kc1_frac, 1, 5, abDataToSend);
            CopyToSendData(stKValues.Kc2_N, 1, 6, abDataToSend);
            CopyToSendData(stKValues.Kc2_frac, 1, 7, abDataToSend);
            CopyToSendData(stKValues.Kq_N, 1, 8, abDataToSend);
            CopyToSendData(stKValues.Kq_frac0, 1, 9, abDataToSend);
            CopyToSendData(stKValues.Kq_frac1, 1, 10, abDataToSend);
            CopyToSendData(stKValues.Scale, 1, 11, abDataToSend);

            Mbus_Communicator.SetKValues_HCAe2(PbAdress, abDataToSend);
        }

        /// <summary>
        /// Writes the low P_bLength bytes of the value little-endian from P_bPosition on. For
        /// example, 0x12345678 with length 4 at position 0 gives 78 56 34 12. It writes past the
        /// array end with an IndexOutOfRangeException; callers ignore the returned array, which is
        /// the same one passed in.
        /// </summary>
        private byte[] CopyToSendData(Int64 P_lVariable, byte P_bLength, byte P_bPosition, byte[] mabDataToSend)
        {
            byte P_bCounter = 0;
            while (P_bLength > 0)
            {
                mabDataToSend[P_bPosition++] = (byte)(P_lVariable >> (8 * P_bCounter++));
                P_bLength--;
            }
            return mabDataToSend;
        }

        #endregion Write
    }
}
