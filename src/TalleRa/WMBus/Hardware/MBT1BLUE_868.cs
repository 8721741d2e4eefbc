using System;
using System.Net.Sockets;
using System.Threading;
using System.Timers;
using System.Windows;
using System.IO.Ports;
using TalleRa.Ralbevel_Devices;
using TalleRa.ES_Device_Communication;
using MBT1ReceiverLibLib;

namespace TalleRa.WMBus.Hardware
{
    /// <summary>
    /// Wraps the MBT1Receiver COM library, created by CLSID. Telegrams are polled from it as hex
    /// strings.
    /// </summary>
    public class MBT1BLUE_868 : WMBUS_Hardware
    {
        public struct MBT1BLUE_Info
        {
            public int DeviceBatteryLifetime;
            public string DeviceDescription;
            public string DevicePassword;
            public int DeviceTemperature;
            public string FirmwareVersion;
            public string SerialNumber;
        }

        private int comPort;

        //1.st party com library, MBT1Receiver
        private MBT1Receiver mbReceiver;
        private MBusHelpClass mbushelpclass;

        //for calc rssi
        private bool calcRSSIMeter = false;

        private bool finish;

        public delegate void TelegramReceived(object sender, WMBus_Telegramm telegram);
        public event TelegramReceived mTelegramReceived;


        public MBT1BLUE_868(string[] mbus_texts)
        {
            mbushelpclass = new MBusHelpClass(mbus_texts);

            //start 1st party radio api lib
            this.mbReceiver = (MBT1Receiver)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("D4B4EC90-052B-422C-B8D3-F36197C7FC23")));
            mbReceiver.LanguageSetting = 1;
            mbReceiver.DecimalSetting = 1;
            mbReceiver.AddressInterpretationSetting = 0;
            mbReceiver.RADTestReadingFormat2 = 3;
            mbReceiver.CurrentCOMPort = this.comPort;

            finish = true;
        }


        public void setCalcRSSIMeter(bool value)
        {
            this.calcRSSIMeter = value;
        }

        /// <summary>
        /// Polls the library every 10 ms until finish is set. "FF" means no telegram is waiting.
        /// </summary>
        void readTelegrams()
        {
            string sTelegram;
            byte[] bTelegram;
            byte[] bTelegramWithoutRSSI;

            string devTime;
            DateTime time = new DateTime();

            while (!finish)
            {

                Thread.Sleep(10);

                //read telegram
                sTelegram = mbReceiver.NextRadioTelegram;

                //device is not readable because of low battery
                if (mbReceiver.BlueBatteryLowWarn)
                {
                }

                //device readable, telegram received 
                if (!sTelegram.Equals("FF"))
                {
                    //convert the received telegram from hextelegram to bytes and create 
                    WMBus_Telegramm mTelegram = new WMBus_Telegramm(mbushelpclass);


                    //the receiver prefix (8 bytes) and the header (11 bytes) must be complete
                    if (sTelegram.Length % 2 != 0 || (sTelegram.Length / 2) < 8 + 11)
                    {
                        continue;
                    }

                    // Holds every byte after the 8-byte receiver prefix plus one spare byte. For
                    // example, 60 hex characters (30 bytes) give 23 bytes.
                    bTelegram = new byte[(sTelegram.Length / 2) - 8 + 1];
                    int pos = 0;

                    // Convert hex telegram to bytes
                    for (int i = 0; i < sTelegram.Length; i += 2)
                    {
                        string tmp = sTelegram.Substring(i, 2);
                        byte b = Byte.Parse(tmp, System.Globalization.NumberStyles.HexNumber);
                        //the first 8 bytes come from the receiver hardware
                        //and are not the original wmbus telegram, therefore do not take those
                        if (pos >= 8)
                        {
                            bTelegram[pos - 8] = b;
                        }
                        pos++;
                    }

                    //the length field has to fit the received data
                    if (bTelegram[0] < 11 || bTelegram[0] >= bTelegram.Length)
                    {
                        continue;
                    }

                    // L - 11 payload bytes plus 2 more; the last one takes the signal strength.
                    // For example, L = 40 copies indexes 11 to 40 into positions 0 to 29 and puts
                    // the RSSI at index 30. The length check above guarantees index L exists.
                    bTelegramWithoutRSSI = new byte[bTelegram[0] - 11 + 2];
                    System.Array.Copy(bTelegram, 11, bTelegramWithoutRSSI, 0, bTelegram[0] - 10);
                    // Each telegram has a length after that the format of:      payload, rssi, lsq
                    //So there is another one  or two byte at the end --> for the RSSI
                    bTelegramWithoutRSSI[bTelegram[0] - 11 + 1] = Byte.Parse(mbReceiver.get_RADExtractSignalStrength(sTelegram));

                    mTelegram.setHeaderData((byte)(bTelegram[0] + 1), bTelegram[1], bTelegram[2], bTelegram[3],
                    bTelegram[4], bTelegram[5], bTelegram[6], bTelegram[7], bTelegram[8], bTelegram[9],
                    bTelegram[10], WMBus_Telegramm.calcRSSIMBT1BLUE);

                    mTelegram.setTelegrammData(bTelegramWithoutRSSI, WMBus_Telegramm.calcRSSIMBT1BLUE, this.calcRSSIMeter);

                    //read device time
                    devTime = mbReceiver[sTelegram];
                    // Anything not in exactly this format throws FormatException; the null
                    // provider means the current culture is used.
                    time = DateTime.ParseExact(devTime, "dd.MM.yyyy HH:mm:ss", null);
                    mTelegram.setDateTime(time, true);

                    // Copying to a local keeps an unsubscribe between the check and the call from
                    // causing a null call.
                    TelegramReceived handler = mTelegramReceived;
                    if (handler != null)
                    {
                        handler(this, mTelegram);
                    }
                }
            }
        }

        /// <summary>
        /// The number after the last 'M' becomes the COM port, for example "MBT1BLUE_868_M1" gives
        /// 1. Int32.Parse throws if that text is not numeric.
        /// </summary>
        public override void setComPort(string port)
        {
            //all ports similar to that: MBT1BLUE_868:MBT1BLUE_868_M1
            //take comport from primary address: (e.g. M1 => COM1)

            String[] addr_str = port.Split('M');
            this.comPort = Int32.Parse(addr_str[addr_str.Length - 1]);
            this.mbReceiver.CurrentCOMPort = this.comPort;
        }

        public override Boolean openConnection(string comport)
        {
            Boolean connOpen = true;
            int counter = 0;

            //all ports similar to that: MBT1BLUE_868:MBT1BLUE_868_M1
            //take comport from primary address: (e.g. M1 => COM1)
            String[] addr_str = comport.Split('M');
            this.comPort = Int32.Parse(addr_str[addr_str.Length - 1]);

            this.mbReceiver.CurrentCOMPort = this.comPort;
            this.mbReceiver.ReadParameter();

            // Waits while the library's communication thread runs. After more than 30 polls (about
            // 3 s) with an empty firmware version, it asks that thread to break and reports
            // failure.
            while (this.mbReceiver.CommunicationThreadRuns != 0)
            {
                Thread.Sleep(100);
                //if no response from hardware --> do not continue
                if (this.mbReceiver.FirmwareVersion.Equals(""))
                {
                    counter++;
                    if (counter > 30)
                    {
                        this.mbReceiver.CommunicationThreadBreak = 1;
                        connOpen = false;
                    }
                }
            }

            if (connOpen)
            {
                string firmware = mbReceiver.FirmwareVersion;
                string serialNo = mbReceiver.SerialNumber;

                this.mbReceiver.StartRadioReading();

                finish = false;
                Thread thr = new Thread(this.readTelegrams);
                thr.Start();
            }

            return connOpen;
        }


        /// <summary>
        /// Ends readTelegrams; any error from the library while breaking its thread is ignored.
        /// </summary>
        public override void closeConnection()
        {
            this.finish = true;
            try
            {
                this.mbReceiver.CommunicationThreadBreak = 1;
            }
            catch { }
        }

        /// <summary>
        /// Reports only whether the polling thread was started and not yet stopped, not the state
        /// of the COM port.
        /// </summary>
        public override Boolean isConnectionOpen()
        {
            if (this.finish == false)
            {
                return true;
            }
            return false;
        }

        //Just relevant for serial port connections
        public override void setBaudrate(int baudrate)
        {
            //not needed
        }

        public override void setMode(int mode)
        {
            //not supported
        }

        public override String[] getModes()
        {
            String[] m_modes = { "T1 Mode" };
            return m_modes;
        }


        /// <summary>
        /// DEPRECATED - means: RSSI value will be returned always
        /// </summary>
        public override void enableRSSI()
        {
            //empty
        }

        public override void setReadoutMode(byte u8Mode, byte[] u32SerialNo, byte[] u32AESKey, byte[] time, byte u8Option, byte[] u16ManCode, byte u8Version, byte u8Medium)
        {
            //empty
        }

        public override void setErrorMode(byte u8Mode)
        {
            //not supported
        }

        public override void setSendPower(byte u8Mode)
        {
            //not supported
        }

        public override void deleteDeviceBuffer()
        {
            //not needed
        }

    }//endof class


}//eof namespace
