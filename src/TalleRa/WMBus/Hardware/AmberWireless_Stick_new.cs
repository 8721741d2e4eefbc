/*
 * Talks to a wireless M-Bus radio stick over a serial port and turns its received frames into
 * WMBus_Telegramm objects. openConnection opens the port at the first baudrate and runs
 * sentConfigData, a small state machine that sends the RSSI enable frame, checks a fixed five-byte
 * reply, falls back through the baudrate table on mismatch or error, then sends the long-telegram
 * and command-mode frames. Only setMode starts the listening thread: once the handshake succeeded
 * it stops any running thread, sends the mode frame, reopens the port and starts a new WorkBuffer
 * thread. The workBuffer flag, cleared by setMode and closeConnection, ends that thread's loop.
 */
using System;
using TalleRa.ES_Device_Communication;
using System.IO.Ports;
using System.Threading;

namespace TalleRa.WMBus.Hardware
{
    [Obsolete("use class AmberWireless_Stick")]
    public class AmberWireless_Stick_new : WMBUS_Hardware
    {
        #region CONST

        /// <summary>
        /// Public mode numbers for setMode; setOMSMode sends its first frame for 0 and its second
        /// for 1, in the same order as the names from getModes.
        /// </summary>
        public const int T2_MODE = 0;
        public const int S2_MODE = 1;

        /// <summary>
        /// State numbers for sentConfigData, which starts at SETRSSIENABLE and increments the state
        /// after each successful step.
        /// </summary>
        private const int DEFAULT = 0;
        private const int SETRSSIENABLE = 1;
        private const int SETLONGTELEGRAMS = 2;
        private const int SETCMDMODE = 3;               // befehl al=0x05 Data= 0x01...enable CMD Mode ON
        #endregion

        #region Variablen

        /// <summary>
        /// Baudrates tried in order by the handshake, indexed by BaudrateIndex.
        /// </summary>
        private int[] baudrate;
        private int BaudrateIndex;
        private int OMSMode;
        private bool calcRSSIMeter;
        /// <summary>
        /// Set once ChangeBaudRate has moved past the last table entry; the handshake then gives up
        /// at the next failure.
        /// </summary>
        private bool BaudrateChangeFinish;
        /// <summary>
        /// Set by a matching RSSI reply in sentConfigData; setMode only sends to the device while
        /// it is true.
        /// </summary>
        private bool connectionOK;
        /// <summary>
        /// Port name used by the constructor only; openConnection opens the name it is given.
        /// </summary>
        private string comPort = "COM1";

        #endregion

        #region Protokoll

        private MBusHelpClass mbushelpclass;

        /// <summary>
        /// Raised on the listening thread for each frame with a valid checksum; a handler must be
        /// attached before frames arrive, otherwise the invocation throws and WorkBuffer's catch
        /// drops the telegram.
        /// </summary>
        public event TelegramReceived mTelegramReceived;

        private SerialCommunicator serialPort;

        /// <summary>
        /// Loop flag for WorkBuffer, written by setMode and closeConnection on the caller's thread
        /// and read by the listening thread.
        /// </summary>
        private bool workBuffer;

        /// <summary>
        /// A Thread object can be started only once, so setMode replaces it with a new one each
        /// time it restarts listening.
        /// </summary>
        private Thread myListenThread;

        #endregion

        /// <summary>
        /// Konstruktor
        /// </summary>
        public AmberWireless_Stick_new(string[] mbus_texts)
        {
            mbushelpclass = new MBusHelpClass(mbus_texts);

            #region serialPort

            this.baudrate = new int[2];
            this.baudrate[0] = 9600;
            this.baudrate[1] = 115200;
            this.BaudrateIndex = 0;
            this.serialPort = new SerialCommunicator();

            // Starts at 9600, the first table entry; openConnection sets it again before each
            // open.
            this.serialPort.setBaudrate(this.baudrate[this.BaudrateIndex]);
            this.serialPort.setCOMPort(this.comPort);
            this.serialPort.setParity(Parity.None);
            this.serialPort.setReadTimeout(100);
            // Reception is done by polling readByte in WorkBuffer and sentConfigData.
            this.serialPort.setDataReceviedEvent(false);

            // Created but not started; IsAlive is false for it, so the first setMode call skips
            // the Join.
            this.myListenThread = new Thread(new ThreadStart(this.WorkBuffer));

            #endregion
        }

        #region WorkBuffer

        /// <summary>
        /// Workbuffer of the Amber_wireless_Sick
        /// </summary>
        private void WorkBuffer()
        {
            byte u8Length;
            byte[] temp;
            byte buffer, u8Mode;
            byte checksumme = 0;
            byte requ_checksumme = 0;

            while (this.workBuffer)
            {
                try
                {
                    // Bytes other than the start byte 0xFF are read and discarded, so the loop
                    // resynchronizes on the next start byte.
                    buffer = this.serialPort.readByte();

                    switch (buffer)
                    {
                        case 255:       // Startbyte
                            u8Mode = this.serialPort.readByte();  // data length
                            // Only frames whose second byte is 0x03 are decoded; otherwise the
                            // rest of that frame stays in the stream and is scanned byte by byte
                            // for a new start byte.
                            if (u8Mode == 0x03)
                            {
                                // The checksum is the XOR of 0xFF, the mode byte, the length byte
                                // and every payload byte. Example: length 2 with payload 0x10 0x20
                                // gives 0xFF^0x03=0xFC, ^0x02=0xFE, ^0x10=0xEE, ^0x20=0xCE, so the
                                // trailing byte must be 0xCE.
                                checksumme = 0xff;
                                checksumme ^= u8Mode;

                                u8Length = this.serialPort.readByte();
                                checksumme ^= u8Length;

                                // Index 0 keeps the length byte, so the array holds length+1 bytes
                                // and makeTelegram can read the header at fixed offsets.
                                temp = new byte[u8Length + 1];
                                temp[0] = u8Length;
                                for (int m = 1; m < u8Length + 1; m++)
                                {
                                    temp[m] = this.serialPort.readByte();
                                    checksumme ^= temp[m];
                                }

                                requ_checksumme = this.serialPort.readByte();

                                // Frames with a wrong checksum are dropped without any notice.
                                if (checksumme == requ_checksumme)
                                    this.makeTelegram(temp);
                            }
                            break;
                    }
                }
                catch
                {
                }
                // Any exception from reading or from makeTelegram is swallowed by the catch above;
                // bytes of a frame already read are lost and scanning goes on after this 10 ms
                // pause.
                Thread.Sleep(10);
            }
        }

        private void makeTelegram(byte[] telegram)
        {
            WMBus_Telegramm tmp;

            tmp = new WMBus_Telegramm(mbushelpclass);

            // Bytes from index 11 on are the telegram data; the array must hold at least 11 bytes,
            // otherwise this size is negative and the exception lands in WorkBuffer's catch.
            // Example: length byte 20 gives 21 bytes and 10 data bytes.
            byte[] a = new byte[telegram.Length - 11];

            Array.Copy(telegram, 11, a, 0, a.Length);

            // Header fields come from indexes 1 to 10, and the length is passed as the length byte
            // plus one.
            tmp.setHeaderData((byte)(telegram[0] + 1), telegram[1], telegram[2], telegram[3], telegram[4],
                telegram[5], telegram[6], telegram[7], telegram[8], telegram[9], telegram[10], WMBus_Telegramm.calcRSSIAMBER);

            tmp.setTelegrammData(a, WMBus_Telegramm.calcRSSIAMBER, this.calcRSSIMeter);

            this.mTelegramReceived(this, tmp);
        }

        private void ChangeBaudRate()
        {
            // Example: from index 0 the first call selects 115200; the second finds no entry at
            // index 2 and only sets BaudrateChangeFinish, leaving the baudrate at 115200.
            this.BaudrateIndex += 1;

            if (this.BaudrateIndex < this.baudrate.Length)
                this.serialPort.setBaudrate(this.baudrate[this.BaudrateIndex]);
            else
                this.BaudrateChangeFinish = true;
        }

        #endregion

        /// <summary>
        /// ReadoutMode wird hier nicht benötigt.
        /// </summary>
        /// <param name="u8Mode"></param>
        public override void setReadoutMode(byte u8Mode, byte[] u32SerialNo, byte[] u32AESKey, byte[] time, byte u8Option, byte[] u16ManCode, byte u8Version, byte u8Medium)
        {

        }

        /// <summary>
        /// ErrorMode wird hier nicht benötigt.
        /// </summary>
        /// <param name="u8Mode"></param>
        public override void setErrorMode(byte u8Mode)
        {

        }

        /// <summary>
        /// SendPower wird hier nicht benötigt.
        /// </summary>
        /// <param name="u8Mode"></param>
        public override void setSendPower(byte u8Mode)
        {
        }

        /// <summary>
        /// Prüft ob Verbindung zum Device erfolgreich und startet WorkBuffer
        /// </summary>
        public override bool openConnection(string comport)
        {
            // Resets the handshake state so every call starts again from the first baudrate, even
            // after an earlier connection.
            this.connectionOK = false;
            this.BaudrateChangeFinish = false;
            this.BaudrateIndex = 0;
            this.serialPort.setBaudrate(this.baudrate[this.BaudrateIndex]);

             bool tmp = this.serialPort.openCOMPort(comport);
            // The handshake runs only when the port opened; the listening thread is not started
            // here.
            if (tmp)
                tmp = this.sentConfigData();

            return tmp;
        }

        #region private Funktionen

        private void reOpenComPort()
        {
            // Reopens through the overload without a port name, then re-sends the RSSI enable
            // frame.
            this.serialPort.closeCOMPort();
            this.serialPort.openCOMPort();
            this.enableRSSI();
        }

        #endregion

        /// <summary>
        /// SchließenMBus COMPort
        /// </summary>
        public override void closeConnection()
        {
            // Clearing the flag ends the WorkBuffer loop after its current pass; the thread is not
            // joined here.
            this.workBuffer = false;
            this.serialPort.closeCOMPort();
        }

        /// <summary>
        /// Prüft ob ComPort noch offen ist
        /// </summary>
        /// <returns>true = offen, false = nicht offen</returns>
        public override bool isConnectionOpen()
        {
            return this.serialPort.IsCOMPortOpen();
        }

        /// <summary>
        /// activiert die Assigned_rssi Antwort des Device
        /// </summary>
        public override void enableRSSI()
        {
            // The trailing checksum byte is a literal, not computed from the other bytes;
            // sentConfigData expects the device to answer this frame with five fixed bytes.
            byte[] rssi = new byte[7];

            rssi[0] = 0xff;     // startbyte
            rssi[1] = 0x09;     // length
            rssi[2] = 0x03;
            rssi[3] = 0x45;     // command
            rssi[4] = 0x01;                     // enable
            rssi[5] = 0x01;                   
            rssi[6] = 0xB0;     // checksumme

            this.serialPort.sendData(rssi);
        }

        public void enableLongTelegrams()
        {
            // Sent by sentConfigData without reading any reply.
            byte[] equ = new byte[7];

            equ[0] = 0xff;     // startbyte
            equ[1] = 0x09;     // length
            equ[2] = 0x03;
            equ[3] = 0x0a;     // command
            equ[4] = 0x01;
            equ[5] = 0xFF;
            equ[6] = 0x01;     // checksumme

            this.serialPort.sendData(equ);
        }

        public void enableCMDON()
        {
            // Sent as the last handshake step with no reply read; disableCMDON differs only in its
            // data byte and literal checksum.
            byte[] equ = new byte[7];

            equ[0] = 0xff;     // startbyte
            equ[1] = 0x09;     // length
            equ[2] = 0x03;
            equ[3] = 0x05;     // command
            equ[4] = 0x01;
            equ[5] = 0x01;
            equ[6] = 0xF0;     // checksumme

            this.serialPort.sendData(equ);
        }

        public void disableCMDON()
        {
            byte[] equ = new byte[7];

            equ[0] = 0xff;     // startbyte
            equ[1] = 0x09;     // length
            equ[2] = 0x03;
            equ[3] = 0x05;     // command
            equ[4] = 0x01;
            equ[5] = 0x00;
            equ[6] = 0xF1;     // checksumme

            this.serialPort.sendData(equ);
        }

        /// <summary>
        /// return Mode string for setting
        /// </summary>
        /// <returns></returns>
        public override string[] getModes()
        {
            // Index order matches the mode numbers setMode accepts: index 0 selects setOMSMode's
            // first frame and index 1 its second.
            string[] modes = new string[2];
            modes[0] = "T1 Mode";
            modes[1] = "S1 Mode";

            return modes;
        }

        /// <summary>
        /// setzt den OMS-Mode im WMBUS-Device
        /// </summary>
        public override void setMode(int mode)
        {
            // The mode is stored even when not connected, but it reaches the device only through a
            // setMode call made after a successful handshake.
            this.OMSMode = mode;
            if (this.connectionOK)
            {
                // Stopping the loop and joining the thread first keeps WorkBuffer from reading
                // while setOMSMode closes and reopens the port; the Join is skipped when setMode
                // runs on the listening thread itself, since a thread joining itself would wait
                // forever.
                this.workBuffer = false;
                if (this.myListenThread.IsAlive && this.myListenThread != Thread.CurrentThread)
                    this.myListenThread.Join();
                this.setOMSMode();
                this.workBuffer = true;
                this.myListenThread = new Thread(new ThreadStart(this.WorkBuffer));
                this.myListenThread.Start();
            }
        }

        private void setOMSMode()
        {
            if (this.serialPort.IsCOMPortOpen())
            {
                byte[] equ;
                // Any mode other than 0 or 1 sends no frame, but the port is still closed and
                // reopened below.
                switch (this.OMSMode)
                {
                    #region T1
                    case 0:
                        equ = new byte[7];

                        equ[0] = 0xff;     // startbyte
                        equ[1] = 0x09;     // length
                        equ[2] = 0x03;
                        equ[3] = 0x46;     // command
                        equ[4] = 0x01;
                        equ[5] = 0x08;
                        equ[6] = 0xba;     // checksumme

                        this.serialPort.sendData(equ);
                        break;
                    #endregion

                    #region S1
                    case 1:
                        equ = new byte[7];

                        equ[0] = 0xff;     // startbyte
                        equ[1] = 0x09;     // length
                        equ[2] = 0x03;
                        equ[3] = 0x46;     // command
                        equ[4] = 0x01;
                        equ[5] = 0x03;
                        equ[6] = 0xb1;     // checksumme

                        this.serialPort.sendData(equ);
                        break;
                    #endregion
                }

                // The port is reopened after every mode change, through the overload without a
                // port name.
                this.serialPort.closeCOMPort();
                this.serialPort.openCOMPort();
            }
        }

        /// <summary>
        /// Von Device gesendete Daten werden verarbeitet und Flags gesetzt
        /// </summary>
        private bool sentConfigData()
        {
            byte[] retVal;
            retVal = new byte[5];
            // Starts at the RSSI step, the only step that reads a device reply.
            int state = SETRSSIENABLE;
            bool retVal_bool = false;
            bool goOn = true;

            while (goOn)
            {
                try
                {
                    switch (state)
                    {
                        case SETRSSIENABLE:
                            this.enableRSSI();

                            retVal[0] = this.serialPort.readByte();
                            retVal[1] = this.serialPort.readByte();
                            retVal[2] = this.serialPort.readByte();
                            retVal[3] = this.serialPort.readByte();
                            retVal[4] = this.serialPort.readByte();

                            // The reply must match these five bytes exactly; anything else counts
                            // as a failure at the current baudrate.
                            if (retVal[0] == 0xFF && retVal[1] == 0x89 && retVal[2] == 0x01 && retVal[3] == 0x00 && retVal[4] == 0x77)
                            {
                                state++;
                                this.connectionOK = true;
                            }
                            else
                            {
                                // Trace: a failure at 9600 switches to 115200; a failure there
                                // marks the table exhausted without changing the rate; a third
                                // failure, again at 115200, ends the loop with false.
                                if (!this.BaudrateChangeFinish)
                                    this.ChangeBaudRate();
                                else
                                {
                                    retVal_bool = false;
                                    goOn = false;
                                }
                            }
                            break;

                        // This step and the next only send frames and check no answer.
                        case SETLONGTELEGRAMS:
                            this.enableLongTelegrams();
                            state++;
                            break;

                        case SETCMDMODE:
                            this.enableCMDON();

                            // Reaching this step is the only way the method returns true.
                            retVal_bool = true;
                            goOn = false;
                            break;

                        default:
                            break;
                    }
                }
                catch
                {
                    // An exception in the RSSI step is handled like a wrong reply; in the later
                    // steps the state stays unchanged, so the same step is tried again.
                    switch (state)
                    {
                        case SETRSSIENABLE:
                            if (!this.BaudrateChangeFinish)
                                this.ChangeBaudRate();
                            else
                            {
                                goOn = false;
                            }
                            break;
                    }
                }
            }
            return retVal_bool;
        }

        public bool sendData(byte[] data)
        {
            return serialPort.sendData(data);
        }

        public override void setComPort(string port)
        {
            this.serialPort.setCOMPort(port);
        }

        public override void setBaudrate(int baudrate)
        {
            // openConnection overwrites this with the first table entry before opening the port.
            this.serialPort.setBaudrate(baudrate);
        }

        public override void deleteDeviceBuffer()
        {
            
        }
    }
}
