/*
 * Extends Generation1 with M-Bus requests for a meter and decodes their replies. Each request
 * method records the pending request code in communicationState, most also arm the inherited
 * tiNoDevice timeout, and then the frame is handed to the MBusCommunicator. Replies arrive through
 * the overridden RalbevelDevice_ReceivedData, which runs the base handler, switches on
 * communicationState, turns the payload into a string, struct, list or byte copy, raises
 * On_eDeviceDataReceived and resets the state to 0. Only one pending state is kept, so a request
 * sent before the previous reply arrives replaces it, and that reply is then decoded as the newer
 * request. A confirmed StartNOWA starts a 400 ms timer whose tick sends the follow-up
 * ReadNOWAValues request to the address StartNOWA stored.
 */
using System;
using System.Collections.Generic;
using TalleRa.ES_Device_Communication;
using TalleRa.Ralbevel_Devices.DeviceDefinitions;

namespace TalleRa.Ralbevel_Devices
{
    public class Generation2 : Generation1
    {

        #region Declaration

        /// <summary>
        /// Request codes stored in communicationState and matched by the receive handler's switch
        /// to pick the decoder for a reply. Several of them, such as EEPROMWRITE, RAMREAD or
        /// CLEARALL, have no case in this class's switch, so their replies get only the base
        /// handler's treatment here.
        /// </summary>
        public const int EEPROMWRITE = 2000;
        public const int EEPROMREAD = 2001;
        public const int RAMREAD = 2002;
        public const int RAMWRITE = 2003;
        public const int RESETDEVICE = 2004;
        public const int SIMULATEPULSES = 2005;
        public const int SETVOLUMEINTERRUPT = 2006;
        public const int BACKUP = 2007;
        public const int UPDATECALC = 2008;
        public const int STARTNOWA = 2009;
        public const int STOPNOWA = 2010;
        public const int CLEARALL = 2011;
        public const int CLEARFAULTLOG = 2012;
        public const int OPENCLOSEDEVICE = 2013;
        public const int UPDATEFLASH = 2014;
        public const int PCBSETUP = 2015;
        public const int MEASURECURRENT = 2016;
        public const int READNOWA = 2017;
        public const int LCDVIEW = 2018;
        public const int READTOTALVALUES = 2019;
        public const int READINPUTINFO = 2020;
        public const int SETSERIALNUMBER = 2021;
        public const int SETBAUDRATE = 2022;
        public const int READSIFDACR = 2023;
        public const int READSIFCTL = 2024;
        public const int READERRORLOGTELEGRAM = 2025;
        public const int READSIFTSM = 2026;
        public const int READSIFALL = 2027;
        public const int STOPNOWA_TIMER = 2028;

        /// <summary>
        /// Selector from the last ReadCurrentValues call. The reply carries no layout marker, so
        /// ReadCurrentValues_handleanswer relies on this value to know which byte layout and unit
        /// to apply.
        /// </summary>
        private byte CurrentValuesOption;

        /// <summary>
        /// Target address from the last StartNOWA or StopNOWA call. The NOWA timer tick reads it to
        /// address the follow-up ReadNOWAValues request.
        /// </summary>
        private byte adress;
        private int deviceType;

        /// <summary>
        /// Delay timer between a confirmed StartNOWA and the ReadNOWAValues request. It runs only
        /// once per start because its tick handler disables it first.
        /// </summary>
        System.Timers.Timer tiNextStepNOWA;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor for the communication class
        /// </summary>
        public Generation2(TalleRa.ES_Device_Communication.MBusCommunicator mbus_Communicator):base(mbus_Communicator)
        {
            // Set up here but not started. Only a confirmed StartNOWA reply starts it, and
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so the tick runs off the
            // caller's thread.
            tiNextStepNOWA = new System.Timers.Timer();
            tiNextStepNOWA.Interval = 400;
            tiNextStepNOWA.Elapsed += new System.Timers.ElapsedEventHandler(tiNextStepNOWA_Tick);
            
        }
        #endregion
        #region Functions
        #region Abstract Functions

        /// <summary>
        /// Empty virtual hooks that derived device classes can override. Calling them on this class
        /// does nothing and sends no request.
        /// </summary>
        public virtual void ReadSerialNo(byte PbAdress)
        {

        }
        public virtual void ReadErrorLog(byte PbAdress)
        {

        }
        public virtual void ReadMonthValues(byte PbAdress)
        {

        }
        public virtual void ReadMonthValuesTelegram(byte PbAdress)
        {

        }
        public virtual void DeviceClosed(byte Adress)
        {

        }

        #endregion

        #region Internal functions

        /// <summary>
        /// Arms the timeout before sending so a silent device is noticed. The reply is decoded as
        /// ten error-log entries by ReadErrorLogTelegram_handleanswer. The bool returned is simply
        /// the communicator's result for the send.
        /// </summary>
        public bool ReadErrorLogTelegramm(byte PbAdress)
        {
            tiNoDevice.Enabled = true;

            communicationState = READERRORLOGTELEGRAM;

            return Mbus_Communicator.ReadErrorLogTelegram(PbAdress);
        }




        /// <summary>
        /// Requests PbCount bytes starting at PsnAdress. The receive handler passes the raw reply
        /// bytes, trimmed to the reported length, to the event without decoding them.
        /// </summary>
        public bool EEPROMRead(byte PbAdress, ushort PsnAdress, byte PbCount)
        {
            tiNoDevice.Enabled = true;

            communicationState = EEPROMREAD;

            return Mbus_Communicator.EEPROMRead(PbAdress, PsnAdress, PbCount);
          
        }

        /// <summary>
        /// Unlike the other requests, this one does not arm tiNoDevice, so a missing reply raises
        /// no timeout. The address is saved because the delayed NOWA read started by the
        /// confirmation needs it.
        /// </summary>
        public bool StartNOWA(byte PbAdress, byte PbMode, int deviceType)
        {
            communicationState = STARTNOWA;
            communicationState_Write = 0;
            this.adress = PbAdress;
            this.deviceType = deviceType;

            return Mbus_Communicator.StartNOWA(PbAdress, PbMode);
        }
        /// <summary>
        /// Overwrites the saved address but does not stop tiNextStepNOWA, so a NOWA read already
        /// scheduled by a start confirmation still runs.
        /// </summary>
        public bool StopNOWA(byte PbAdress)
        {
            communicationState = STOPNOWA;
            communicationState_Write = 0;
            this.adress = PbAdress;

            return Mbus_Communicator.StopNOWA(PbAdress);
        }
       
        /// <summary>
        /// A confirmation reply raises D_CONFIRMED for SETBAUDRATE. Switching the communicator's
        /// own baud rate is not done here.
        /// </summary>
        public bool SetBaudRate(byte PbAdress, ushort PnBaudRate)
        {
            tiNoDevice.Enabled = true;

            communicationState = SETBAUDRATE;
            communicationState_Write = 0;

            return Mbus_Communicator.SetBaudrate(PbAdress, PnBaudRate);
        }
        /// <summary>
        /// Sends the backup command and expects only a confirmation or a SOMETHING reply, handled
        /// like the other simple commands.
        /// </summary>
        public bool Backup(byte PbAdress)
        {
            tiNoDevice.Enabled = true;

            communicationState = BACKUP;
            communicationState_Write = 0;

            return Mbus_Communicator.Backup(PbAdress);
        }
       

        #endregion

        #region Overridden functions

        /// <summary>
        /// Disables the timeout first so a reply that arrived in time cannot be reported as a
        /// missing device. The base handler runs before the switch, and every case that raises an
        /// event clears communicationState, so a second unexpected frame is not decoded again.
        /// </summary>
        public override void RalbevelDevice_ReceivedData(object sender, String e, byte[] data, byte length)
        {
            tiNoDevice.Enabled = false;
            base.RalbevelDevice_ReceivedData(sender, e, data, length);
            switch (communicationState)
            {
                case BACKUP:
                case SETBAUDRATE:
                case STARTNOWA:
                case STOPNOWA:
                    // Simple commands accept two reply kinds. Any other reply leaves
                    // communicationState unchanged, so the next frame is still handled as the same
                    // request.
                    if (e.Equals("E5"))
                    {
                        if (communicationState == STARTNOWA)
                        {
                            // The timer is started before the state is cleared. The tick later
                            // sets READNOWA itself, which is why StartNOWA needs no further call
                            // from the user.
                            tiNextStepNOWA.Start();
                        }
                        On_eDeviceDataReceived(this, communicationState, DeviceDefinitions.DD_General.D_CONFIRMED);
                        communicationState = 0;
                    }
                    else if (e.Equals("SOMETHING"))
                    {
                        On_eDeviceDataReceived(this, communicationState, DeviceDefinitions.DD_General.D_SOMETHING);
                        communicationState = 0;
                    }
                    break;
                case READTOTALVALUES:
                    // Uses the selector saved by ReadCurrentValues, so a second ReadCurrentValues
                    // sent before this reply arrives changes how this reply is decoded.
                    On_eDeviceDataReceived(sender, communicationState, ReadCurrentValues_handleanswer(data, this.CurrentValuesOption));
                    communicationState = 0;
                    break;
               
                case UPDATECALC:
                    if (e.Equals("E5"))
                    {
                        On_eDeviceDataReceived(this, communicationState, DeviceDefinitions.DD_General.D_CONFIRMED);
                        communicationState = 0;
                    }
                    else if (e.Equals("SOMETHING"))
                    {
                        On_eDeviceDataReceived(this, communicationState, DeviceDefinitions.DD_General.D_SOMETHING);
                        communicationState = 0;
                    }
                    break;
               
               
                
                
                case READERRORLOGTELEGRAM:
                    On_eDeviceDataReceived(sender, communicationState, ReadErrorLogTelegram_handleanswer(data, length));
                    communicationState = 0;
                    break;
                case EEPROMREAD:
                    // The copy is sized by the length argument rather than data.Length. If length
                    // exceeds the array's size, Array.Copy throws an ArgumentException.
                    byte[] eeprom = new byte[length];
                    Array.Copy(data, eeprom, length);
                    On_eDeviceDataReceived(sender, communicationState, eeprom);
                    communicationState = 0;
                    break;
                case READNOWA:
                    On_eDeviceDataReceived(sender, communicationState, ReadNOWAValues_handleanswer(data));
                    communicationState = 0;
                    break;
               
                
            }

        }

        /// <summary>
        /// The selector is stored before the request is sent so the receive handler can decode the
        /// reply with the matching layout.
        /// </summary>
        public bool ReadCurrentValues(byte PbAdress, byte PbSelect)
        {
            tiNoDevice.Enabled = true;
            communicationState = READTOTALVALUES;
            communicationState_Write = 0;

            this.CurrentValuesOption = PbSelect;

            return Mbus_Communicator.ReadCurrentValues(PbAdress, PbSelect);
        }
       
        /// <summary>
        /// The device's recalculation is confirmed through the same E5 or SOMETHING replies as the
        /// other simple commands, and no data is returned.
        /// </summary>
        public bool UpdateCalculations(byte PbAdress)
        {
            tiNoDevice.Enabled = true;
            communicationState = UPDATECALC;
            communicationState_Write = 0;

            return Mbus_Communicator.UpdateCalculations(PbAdress);
        }       
        #endregion

         
        /// <summary>
        /// Decodes a current-values reply according to option. Multi-byte fields are little-endian,
        /// least significant byte first. An option without a case returns an empty string.
        /// </summary>
        private string ReadCurrentValues_handleanswer(byte[] data, byte option)
        {
            string answer = "";
            byte dataCounter = 0;
            ulong buffer;
            double doub;
            sbyte exponent;
            double result;
            string unit;

            switch (option)
            {
                case 0:
                    // Energy 64 bit * 1/16 Wh
                    buffer = data[dataCounter++];
                    buffer += ((ulong)data[dataCounter++] << 8);
                    buffer += ((ulong)data[dataCounter++] << 16);
                    buffer += ((ulong)data[dataCounter++] << 24);
                    buffer += ((ulong)data[dataCounter++] << 32);
                    buffer += ((ulong)data[dataCounter++] << 40);
                    buffer += ((ulong)data[dataCounter++] << 48);
                    buffer += ((ulong)data[dataCounter++] << 56);
                    // Raw count is in sixteenths of a Wh. Example: first byte 0x20 and the rest
                    // zero gives 32 / 16 = 2 Wh. Counts above 2^53 lose precision in the double
                    // conversion.
                    doub = (double)((double)((double)buffer / (double)16));
                    answer = doub.ToString() + " Wh";
                    break;
                case 1:
                    // Volume 64 bit * 1/256 l
                    buffer = data[dataCounter++];
                    buffer += ((ulong)data[dataCounter++] << 8);
                    buffer += ((ulong)data[dataCounter++] << 16);
                    buffer += ((ulong)data[dataCounter++] << 24);
                    buffer += ((ulong)data[dataCounter++] << 32);
                    buffer += ((ulong)data[dataCounter++] << 40);
                    buffer += ((ulong)data[dataCounter++] << 48);
                    buffer += ((ulong)data[dataCounter++] << 56);
                    // Raw count is in 1/256 litre. Example: 0x00 0x02 then zeros gives 512 / 256 =
                    // 2 l.
                    doub = (double)((double)((double)buffer / (double)256));
                    answer = doub.ToString() + " l";
                    break;
                case 2:
                    // 16 bit mantissa * 2^exponent
                    buffer = data[dataCounter++];
                    // A 16-bit mantissa followed by a signed exponent byte. Example: mantissa 256
                    // and exponent byte 0xF6 (-10) gives 256 * 2^-10 = 0.25. That is below 1, so
                    // it is inverted to 4 and shown as ppl.
                    buffer += (ulong)(data[dataCounter++] << 8);
                    exponent = (sbyte)data[dataCounter++];

                    result = Convert.ToDouble(buffer) * Math.Pow(2, exponent);
                    if (result < 1)
                    {
                        // A zero mantissa makes result 0, so this division yields infinity rather
                        // than throwing.
                        result = 1 / result;
                        unit = " ppl";
                    }
                    else unit = " lpp";
                    answer = result.ToString() + unit;
                    break;
                // Volume at customer reset only meter 05.2X and 16-53.
                case 3:
                    // Volume 64 bit * 1/16 Wh
                    buffer = data[dataCounter++];
                    buffer += ((ulong)data[dataCounter++] << 8);
                    buffer += ((ulong)data[dataCounter++] << 16);
                    buffer += ((ulong)data[dataCounter++] << 24);
                    buffer += ((ulong)data[dataCounter++] << 32);
                    buffer += ((ulong)data[dataCounter++] << 40);
                    buffer += ((ulong)data[dataCounter++] << 48);
                    buffer += ((ulong)data[dataCounter++] << 56);
                    doub = (double)((double)buffer / (double)16);
                    // Displayed energy
                    buffer = data[dataCounter++];
                    buffer += (ulong)(data[dataCounter++] << 8);
                    // A 16-bit fractional part scaled by 1/400000 is added to the Wh total.
                    // Example: 0x40 0x9C = 40000 adds 0.1 Wh.
                    doub += (double)((double)(buffer) / (double)400000);
                    answer = doub.ToString() + " Wh";
                    break;
                // Volume at customer reset only meter 05.28 and 16-20
                case 4:
                    // Volume 64 bit * 1/256 l
                    buffer = data[dataCounter++];
                    buffer += ((ulong)data[dataCounter++] << 8);
                    buffer += ((ulong)data[dataCounter++] << 16);
                    buffer += ((ulong)data[dataCounter++] << 24);
                    buffer += ((ulong)data[dataCounter++] << 32);
                    buffer += ((ulong)data[dataCounter++] << 40);
                    buffer += ((ulong)data[dataCounter++] << 48);
                    buffer += ((ulong)data[dataCounter++] << 56);
                    doub = (double)((double)buffer / (double)256);
                    // Displayed energy
                    buffer = data[dataCounter++];
                    buffer += (ulong)(data[dataCounter++] << 8);
                    exponent = (sbyte)data[dataCounter++];
                    // The fractional part is added only for exponents below -8. Example: exponent
                    // -10 gives a shift of 2, so the addition is buffer / 4 / 256 litres. For -8
                    // or higher, only the 64-bit volume is shown.
                    if (exponent < -8)
                    {
                        doub += (double)((double)buffer / (double)(1 << (-1 * (exponent + 8))) / (double)256);
                    }
                    answer = doub.ToString() + " l";
                    break;
                // Volume at power up only meter 05.2X and 16-53.
                case 5:
                    // Volume 64 bit * 1/16 Wh
                    buffer = data[dataCounter++];
                    buffer += ((ulong)data[dataCounter++] << 8);
                    buffer += ((ulong)data[dataCounter++] << 16);
                    buffer += ((ulong)data[dataCounter++] << 24);
                    buffer += ((ulong)data[dataCounter++] << 32);
                    buffer += ((ulong)data[dataCounter++] << 40);
                    buffer += ((ulong)data[dataCounter++] << 48);
                    buffer += ((ulong)data[dataCounter++] << 56);
                    // Same 1/16 Wh scaling as option 0, but without the fractional addition used
                    // by options 3 and 6.
                    doub = (double)((double)buffer / (double)16);
                    answer = doub.ToString() + " Wh";
                    break;
                // Volume at power up only meter 05.28 and 16-20
                case 6:
                    // Volume 64 bit * 1/16 Wh
                    buffer = data[dataCounter++];
                    buffer += ((ulong)data[dataCounter++] << 8);
                    buffer += ((ulong)data[dataCounter++] << 16);
                    buffer += ((ulong)data[dataCounter++] << 24);
                    buffer += ((ulong)data[dataCounter++] << 32);
                    buffer += ((ulong)data[dataCounter++] << 40);
                    buffer += ((ulong)data[dataCounter++] << 48);
                    buffer += ((ulong)data[dataCounter++] << 56);
                    doub = (double)((double)buffer / (double)16);
                    // Displayed energy
                    buffer = data[dataCounter++];
                    buffer += (ulong)(data[dataCounter++] << 8);
                    doub += (double)((double)(buffer) / (double)400000);
                    answer = doub.ToString() + " Wh";
                        
                    break;
                // Pulscounter (InA) up x sec (Installdate)
                case 7:
                case 8:
                    // Volume 32 bit count
                    buffer = data[dataCounter++];
                    buffer += ((ulong)data[dataCounter++] << 8);
                    buffer += ((ulong)data[dataCounter++] << 16);
                    buffer += ((ulong)data[dataCounter++] << 24);
                    // Fill to long datatype
                    answer = buffer.ToString()+" Imp.";
                    break;
                // Pulscounter (InA) up x sec (pwr-up)
                case 9:
                case 10:
                    // Volume 32 bit count
                    buffer = data[dataCounter++];
                    buffer += ((ulong)data[dataCounter++] << 8);
                    buffer += ((ulong)data[dataCounter++] << 16);
                    buffer += ((ulong)data[dataCounter++] << 24);
                    // Fill to long datatype
                    answer = buffer.ToString();
                    break;
                // Pulscounter (InA) since customer reset (Installdate)	
                case 11:
                case 12:
                    // Volume 32 bit count
                    buffer = data[dataCounter++];
                    buffer += ((ulong)data[dataCounter++] << 8);
                    buffer += ((ulong)data[dataCounter++] << 16);
                    buffer += ((ulong)data[dataCounter++] << 24);
                    // Fill to long datatype
                    answer = buffer.ToString() + " Imp. LCD";
                    break;
                // Volume since customer reset (Installdate)	
                case 13:
                    // Volume 64 bit * 1/256 l
                    buffer = data[dataCounter++];
                    buffer += ((ulong)data[dataCounter++] << 8);
                    buffer += ((ulong)data[dataCounter++] << 16);
                    buffer += ((ulong)data[dataCounter++] << 24);
                    buffer += ((ulong)data[dataCounter++] << 32);
                    buffer += ((ulong)data[dataCounter++] << 40);
                    buffer += ((ulong)data[dataCounter++] << 48);
                    buffer += ((ulong)data[dataCounter++] << 56);
                    doub = (double)((double)((double)buffer / (double)256));
                    answer = doub.ToString() + " l";
                    break;
                // Pulscounter (InA) since customer reset (pwr-up)
                case 14:
                case 15:
                    // Volume 32 bit count
                    buffer = data[dataCounter++];
                    buffer += ((ulong)data[dataCounter++] << 8);
                    buffer += ((ulong)data[dataCounter++] << 16);
                    buffer += ((ulong)data[dataCounter++] << 24);
                    answer = buffer.ToString()+" Imp.";
                    break;
                // Pulscounter (InA) since customer reset LCD (pwr-up)
                case 16:
                case 17:
                    // Volume 32 bit count
                    buffer = data[dataCounter++];
                    buffer += ((ulong)data[dataCounter++] << 8);
                    buffer += ((ulong)data[dataCounter++] << 16);
                    buffer += ((ulong)data[dataCounter++] << 24);
                    answer = buffer.ToString() + " Imp. LCD";
                    break;

            }

            return answer;
        }
        
        /// <summary>
        /// Reads a fixed ten entries of five bytes each, 50 bytes in all, regardless of the reply's
        /// size, so a shorter array throws IndexOutOfRangeException. Each entry is a one-byte code
        /// shown as two hex digits, followed by a 32-bit little-endian seconds value converted by
        /// the base SecondsToDateTimeObject.
        /// </summary>
        protected List<DD_Meter_V01.ERRORLOG> ReadErrorLog_handleanswer(byte[] data)
        {
            int dataCounter = 0;
            int nrOfErrorLogs = 10;
            uint buffer;

            List<DD_Meter_V01.ERRORLOG> errorLogList = new List<DD_Meter_V01.ERRORLOG>();
            DD_Meter_V01.ERRORLOG currentError = new DD_Meter_V01.ERRORLOG();

            

            for (int i = 0; i < nrOfErrorLogs; i++)
            {
                currentError = new DD_Meter_V01.ERRORLOG();

                currentError.errornumber = data[dataCounter++].ToString("X2");
                // C# evaluates operands left to right, so the post-increments consume the bytes in
                // order. The top byte is cast to uint before shifting so that values of 0x80 and
                // above do not go through a negative int.
                buffer = (uint)(data[dataCounter++] + (data[dataCounter++] << 8) + (data[dataCounter++] << 16)) + ((uint)data[dataCounter++] << 24);
                currentError.DateTime = this.SecondsToDateTimeObject(buffer);

                errorLogList.Add(currentError);
            }

            return errorLogList;
        }

        /// <summary>
        /// Fixed 23-byte layout: T1, T2, Volume, Energy, Volume_Rest, Energy_Rest, k_mal_delta_t
        /// and IWRT_Man, then one signed exponent byte. The 32-bit sums are built in int, and in
        /// the default unchecked context the cast to UInt32 restores the original bit pattern even
        /// when the top byte is 0x80 or higher.
        /// </summary>
        private DD_Meter_V01.NOWA ReadNOWAValues_handleanswer(byte[] data)
        {
            int i = 0;
            DD_Meter_V01.NOWA nowa = new DD_Meter_V01.NOWA();

            nowa.T1 = (UInt16)(data[i++] + (data[i++] << 8));
            nowa.T2 = (UInt16)(data[i++] + (data[i++] << 8));
            nowa.Volume = (UInt32)(data[i++] + (data[i++] << 8) + (data[i++] << 16) + (data[i++] << 24));
            nowa.Energy = (UInt32)(data[i++] + (data[i++] << 8) + (data[i++] << 16) + (data[i++] << 24));
            nowa.Volume_Rest = (UInt16)(data[i++] + (data[i++] << 8));
            nowa.Energy_Rest = (UInt16)(data[i++] + (data[i++] << 8));
            nowa.k_mal_delta_t = (UInt32)(data[i++] + (data[i++] << 8) + (data[i++] << 16) + (data[i++] << 24));
            nowa.IWRT_Man = (UInt16)(data[i++] + (data[i++] << 8));
            nowa.IWRT_Exp = (sbyte)data[i++];

            return nowa;
        }

        /// <summary>
        /// Same decoding as ReadErrorLog_handleanswer. The length parameter is not read, so ten
        /// entries are always decoded from the first 50 bytes.
        /// </summary>
        private List<DD_Meter_V01.ERRORLOG> ReadErrorLogTelegram_handleanswer(byte[] data, byte length)
        {
            int dataCounter = 0;
            int nrOfErrorLogs = 10;
            uint buffer;

            List<DD_Meter_V01.ERRORLOG> errorLogList = new List<DD_Meter_V01.ERRORLOG>();
            DD_Meter_V01.ERRORLOG currentError = new DD_Meter_V01.ERRORLOG();



            for (int i = 0; i < nrOfErrorLogs; i++)
            {
                currentError = new DD_Meter_V01.ERRORLOG();

                currentError.errornumber = data[dataCounter++].ToString("X2");
                buffer = (uint)(data[dataCounter++] + (data[dataCounter++] << 8) + (data[dataCounter++] << 16)) + ((uint)data[dataCounter++] << 24);
                currentError.DateTime = this.SecondsToDateTimeObject(buffer);

                errorLogList.Add(currentError);
            }

            return errorLogList;
        }
        #endregion

        #region Events

     

        /// <summary>
        /// Disables the timer first so the request is sent only once per start. It then sets
        /// READNOWA and arms the timeout before sending, so the reply is decoded by
        /// ReadNOWAValues_handleanswer. The send result is not checked.
        /// </summary>
        private void tiNextStepNOWA_Tick(object sender, EventArgs e)
        {
            tiNextStepNOWA.Enabled = false;

            communicationState = READNOWA;
            tiNoDevice.Enabled = true;
            Mbus_Communicator.ReadNOWAValues(adress);

        }
        #endregion
    }
}
