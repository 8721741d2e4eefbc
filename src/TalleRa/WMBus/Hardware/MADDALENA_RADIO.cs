/*
 * Drives a serial-attached wireless M-Bus receiver: it opens the port, asks the device once for
 * its current tick counter, then polls it every 100 ms and raises mTelegramReceived for each
 * telegram frame it can parse. All incoming bytes arrive through dataReceived, which uses
 * communicationState to tell the single tick reply apart from telegram replies. The tick reply
 * fixes a reference pair (local time and tick seconds) that later telegrams use to turn their own
 * tick stamps into a DateTime. Polling runs on a background thread governed by the shared finish
 * flag, which closeConnection and deleteDeviceBuffer set to stop it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalleRa.ES_Device_Communication;
using System.Threading;
using System.IO.Ports;

namespace TalleRa.WMBus.Hardware
{
    public class MADDALENA_RADIO : WMBUS_Hardware
    {
        //events
        public delegate void TelegramReceived(object sender, WMBus_Telegramm telegram);
        /// <summary>
        /// Raised from dataReceived once per telegram frame that passes the length checks.
        /// </summary>
        public event TelegramReceived mTelegramReceived;

        /// <summary>
        /// Defaults applied in the constructor; openConnection passes its own port name to
        /// openCOMPort.
        /// </summary>
        private string comPort = "COM1";
        private int baudrate = 115200;

        private SerialCommunicator serialPort;
        /// <summary>
        /// Starts true so no polling loop runs until the tick reply arrives; readTelegrams checks
        /// it before each send.
        /// </summary>
        private bool finish; //if thread stops finish=true

        //state machine for communication needs
        private int communicationState = -1;

        /// <summary>
        /// communicationState holds -1 before openConnection, currentTick (0) while waiting for the
        /// tick reply, and this value (1) once polling has started.
        /// </summary>
        private int doReadingTelegrams = 1;

        MBusHelpClass mbushelpclass;

        //calcRSSI_MBus
        bool calcRSSIMeter = false;

        //reset time code
        int currentTick = 0;
        /// <summary>
        /// Tick count of the reference reply in seconds, paired with the local time it was
        /// received; telegram stamps are offset from this pair.
        /// </summary>
        double value_time_reference_secounds = 0;
        DateTime date_time_reference;

        public MADDALENA_RADIO(String[] mbus_texts)
        {
            mbushelpclass = new MBusHelpClass(mbus_texts);

            serialPort = new SerialCommunicator();
            serialPort.setBaudrate(baudrate);
            serialPort.setCOMPort(comPort);
            serialPort.setParity(System.IO.Ports.Parity.None);
            // Only chunks that begin with a frame header byte sequence are recognized, since
            // dataReceived checks bytes 0 to 2 of each chunk.
            serialPort.mDataReceived += new SerialCommunicator.DataReceived(dataReceived);
            finish = true;
        }

        private void dataReceived(object sender, byte[] data)
        {
            // The first chunk after readCurrentTick is treated as the tick reply whether or not
            // its header matches; if it doesn't match, the reference pair keeps its previous
            // values, and polling starts either way.
            if (communicationState == currentTick)
            {
                if (data.Length > 2) if ((data[0] == 0x02) && (data[1] == 0xE4) && (data[2] == 0x01))
                    {
                        byte[] data_unstuffed = this.unstuffingTelegramm(data);
                        if (data_unstuffed.Length >= 6)
                        {
                            date_time_reference = DateTime.Now;
                            // Reads a little-endian 32-bit counter from the four bytes ending
                            // three before the frame end; a counter of 1024 gives 1024 / 512.0 =
                            // 2.0 seconds.
                            uint number = (uint)(data_unstuffed[data_unstuffed.Length - 6] + (data_unstuffed[data_unstuffed.Length - 5] << 8) + (data_unstuffed[data_unstuffed.Length - 4] << 16) + (data_unstuffed[data_unstuffed.Length - 3] << 24));
                            value_time_reference_secounds = number / 512.0;
                        }
                    }

                communicationState = doReadingTelegrams;

                //send telegram message 
                finish = false;
                Thread tthread = new Thread(new ThreadStart(readTelegrams));
                tthread.Start();
            }
            else
            {
                if (data.Length > 2) if ((data[0] == 0x02) && (data[1] == 0x80) && (data[2] == 0x01))
                    {
                        WMBus_Telegramm telegram = new WMBus_Telegramm(mbushelpclass);
                        byte[] tmp = unstuffingTelegramm(data);
                        // Byte 7 of the unstuffed frame gives the header-plus-data length minus 2;
                        // rejecting lengths under 11 or past the frame end keeps both copies in
                        // range. E.g. tmp[7] = 20 gives 22 bytes copied from offset 7, of which
                        // the 11 after the first 11 become telegram_data, and needs tmp.Length of
                        // at least 29.
                        if (tmp.Length < 8 || tmp[7] + 2 < 11 || 7 + tmp[7] + 2 > tmp.Length)
                        {
                            return;
                        }
                        byte[] headerdata = new byte[tmp[7] + 2];
                        byte[] telegram_data = new byte[headerdata.Length - 11];
                        Array.Copy(tmp, 7, headerdata, 0, headerdata.Length);
                        Array.Copy(headerdata, 11, telegram_data, 0, telegram_data.Length);

                        // The first header value is passed as headerdata[0] + 1, so it is one more
                        // than the received byte.
                        telegram.setHeaderData((byte)(headerdata[0] + 1), headerdata[1], headerdata[2], headerdata[3], headerdata[4], headerdata[5], headerdata[6], headerdata[7], headerdata[8], headerdata[9], headerdata[10], WMBus_Telegramm.calcRSSIMADDALENA);
                        telegram.setTelegrammData(telegram_data, WMBus_Telegramm.calcRSSIMADDALENA, calcRSSIMeter);

                        // Same counter position as in the tick reply; subtracting the reference
                        // seconds and adding the difference to the reference time gives the
                        // telegram's timestamp, e.g. reference 100.0 s and telegram 160.5 s yields
                        // reference time plus 60.5 s.
                        uint number = (uint)(tmp[tmp.Length - 6] + (tmp[tmp.Length - 5] << 8) + (tmp[tmp.Length - 4] << 16) + (tmp[tmp.Length - 3] << 24));
                        double value_time_act = number / 512.0;
                        value_time_act -= value_time_reference_secounds;

                        DateTime dateTime = date_time_reference;
                        dateTime = dateTime.AddSeconds(value_time_act);
                        telegram.setDateTime(dateTime, false);

                        mTelegramReceived(this, telegram);
                    }
            }
            
        }

        /// <summary>
        /// Reverses byte stuffing: a 0x10 marks that the next byte was escaped, and that byte is
        /// restored by adding 0x80 with byte wraparound, so 0x10 0x83 becomes 0x03. A 0x10 as the
        /// last byte is kept unchanged.
        /// </summary>
        private byte[] unstuffingTelegramm(byte[] input)
        {
            List<byte> tmpList = new List<byte>();
            for (int i = 0; i < input.Length; i++)
            {
                if (input[i] == 0x10)
                {
                    if (i + 1 < input.Length)
                    {
                        tmpList.Add((byte)(input[i + 1] + 0x80));
                        i++;
                    }
                    else { tmpList.Add(input[i]); }
                }
                else { tmpList.Add(input[i]); }
            }
            return tmpList.ToArray();
        }

        public override void setComPort(string port)
        {
            serialPort.setCOMPort(port);
        }

        /// <summary>
        /// readCurrentTick is sent even if opening failed; the returned flag only reports the open
        /// result.
        /// </summary>
        public override bool openConnection(string comport)
        {
            bool value = false;
            value = serialPort.openCOMPort(comport);
            readCurrentTick();
            return value;            
        }

        public override void closeConnection()
        {
            // Setting finish makes the polling loop leave after its current sleep.
            finish = true;
            serialPort.closeCOMPort();
        }

        public override bool isConnectionOpen()
        {
            return serialPort.IsCOMPortOpen();
        }
        public override void setBaudrate(int baudrate)
        {
            serialPort.setBaudrate(baudrate);
        }

        public override void setMode(int mode) { }//no modes
        /// <summary>
        /// Only one mode is offered, matching the empty setMode.
        /// </summary>
        public override string[] getModes()
        {
            string[] Modes = new String[1];
            Modes[0] = "T1 Mode";
            return Modes;
        }

        public void setCalcRSSIMeter(bool value)
        {
            calcRSSIMeter = value;
        }

        /// <summary>
        /// These settings are accepted but have no effect on this device.
        /// </summary>
        public override void enableRSSI() { }
        public override void setReadoutMode(byte u8Mode, byte[] u32SerialNo, byte[] u32AESKey, byte[] time, byte u8Option, byte[] u16ManCode, byte u8Version, byte u8Medium) { }
        public override void setErrorMode(byte u8Mode) { }
        public override void setSendPower(byte u8Mode) { }

        /// <summary>
        /// Stops polling while the two clear frames go out 100 ms apart, then starts a fresh
        /// polling thread.
        /// </summary>
        public override void deleteDeviceBuffer()
        {
            finish = true;
            deleteDeviceBuffer_WMBus();
            Thread.Sleep(100);
            deleteDeviceBuffer_Arrow();
            finish = false;
            Thread tthread = new Thread(new ThreadStart(readTelegrams));
            tthread.Start();
        }

        private void deleteDeviceBuffer_Arrow()
        {
            byte[] telegram = new byte[10];
            telegram[0] = 0x02;
            telegram[1] = 0x13;
            telegram[2] = 0x00;
            telegram[3] = 0x00;
            telegram[4] = 0x00;
            telegram[5] = 0x00;
            telegram[6] = 0x00;
            telegram[7] = 0x01;
            telegram[8] = 0xEC;
            telegram[9] = 0x03;
            serialPort.sendData(telegram);        
        }

        private void deleteDeviceBuffer_WMBus()
        {
            byte[] telegram = new byte[11];
            telegram[0] = 0x02;
            telegram[1] = 0x13;
            telegram[2] = 0x00;
            telegram[3] = 0x00;
            telegram[4] = 0x00;
            telegram[5] = 0x00;
            telegram[6] = 0x00;
            telegram[7] = 0x10;
            telegram[8] = 0x83;
            telegram[9] = 0xEA;
            telegram[10] = 0x03;
            serialPort.sendData(telegram);        
        }

        /// <summary>
        /// Switching to the currentTick state before sending routes the reply to the reference-time
        /// branch of dataReceived.
        /// </summary>
        private void readCurrentTick()
        {
            communicationState = currentTick;
            byte[] telegram = new byte[5];
            telegram[0] = 0x02;
            telegram[1] = 0xE4;
            telegram[2] = 0x00;
            telegram[3] = calcChecksumm(telegram);
            telegram[4] = 0x03;
            serialPort.sendData(telegram);

        }

        /// <summary>
        /// Adds bytes from index 1 up to but excluding the last two (checksum slot and end byte)
        /// and returns the two's complement, so summed bytes plus checksum are 0 modulo 256; for
        /// the tick request 0xE4 + 0x00 = 0xE4 gives 0x1C.
        /// </summary>
        private byte calcChecksumm(byte[] data)
        {
            byte check = 0;
            for (int i = 1; i < data.Length - 2; i++)
            {
                check = (byte)(check + data[i]);
            }
            check = (byte)(0x100 - check);
            return check;
        }

        /// <summary>
        /// Resends the fixed poll frame every 100 ms until finish becomes true; replies arrive
        /// separately through dataReceived.
        /// </summary>
        private void readTelegrams()
        {
            byte[] telegram = new byte[14];
            telegram[0] = 0x02;
            telegram[1] = 0x80;
            telegram[2] = 0x00;
            telegram[3] = 0x00;
            telegram[4] = 0x00;
            telegram[5] = 0x00;
            telegram[6] = 0x00;
            telegram[7] = 0x10;
            telegram[8] = 0x83;
            telegram[9] = 0x01;
            telegram[10] = 0x01;
            telegram[11] = 0x01;
            telegram[12] = 0x7A; telegram[13] = 0x03;
            while (!finish)
            {
                serialPort.sendData(telegram);
                Thread.Sleep(100);
            }
        }

        

    }

}
