/*
 * Drives a wireless M-Bus stick over a SerialCommunicator. It probes the stick at each configured
 * baud rate until it gets the expected reply, configures it, and then forwards every received
 * serial chunk to mDataReceived subscribers, tagged with WMBus_Telegramm.calcRSSIAMBER.
 * openConnection must run first; it detaches the asynchronous receive handler while it reads the
 * probe reply synchronously, and reattaches it before returning. openConnection, ChangeBaudRate,
 * setMode and the timeout handler share the baud-rate fields and connectionOK, and a mode chosen
 * before a confirmed connection is sent on the next successful openConnection.
 */
using System;
using TalleRa.ES_Device_Communication;
using System.Threading;

namespace TalleRa.WMBus.Hardware
{
    public class AmberWireless_Stick : WMBUS_Hardware
    {
        //Serial communication
        private String comPort = "COM1";
        /// <summary>
        /// Candidate rates, tried in order by openConnection; the constructor fills in 9600 then
        /// 115200.
        /// </summary>
        private int[] baudrate;
        /// <summary>
        /// Index into baudrate of the rate currently set on the port; reaching baudrate.Length
        /// means every rate has been tried.
        /// </summary>
        private int BaudrateIndex = 0;
        /// <summary>
        /// Ends the probing loop in openConnection; it is set either on a matching reply or once
        /// all rates are used up.
        /// </summary>
        private Boolean BaudrateChangeFinish = false;

        /// <summary>
        /// Values for communicationState, recorded by the command senders before they transmit.
        /// </summary>
        private const int DEFAULT = 0x00;
        private const int SETRSSIENABLE = 0x01;
        private const int READRSSIDBM = 0x02;
        private const int SETMODE = 0x03;
        private const int SETLONGTELEGRAMS = 0x04;
        private const int SETCMDMODE = 0x05;
        private int communicationState = DEFAULT;

        /// <summary>
        /// Probe outcome: -1 means no matching reply yet, 1 a confirmed reply, and 0 is set by
        /// ti_Timeout_Elapsed; openConnection treats both 0 and -1 as failure and closes the port.
        /// </summary>
        private int connectionOK = -1;
  
        public enum WMBus_Modes
        {
            T2_MODE, S2_MODE, T2_C2_MODE
        }
        /// <summary>
        /// Mode sent by setOMSMode; it is kept across connections so setMode can be called before
        /// openConnection.
        /// </summary>
        WMBus_Modes OMSMode = WMBus_Modes.T2_MODE;

        // Define a new delegate type.
        public delegate void DataReceived(object sender, byte[] e, int calcRSSIType);
        // Define an instance of the delegate type.
        public event DataReceived mDataReceived;

        private SerialCommunicator serialPort;

        public AmberWireless_Stick()
        {
            baudrate = new int[2];
            baudrate[0] = 9600;
            baudrate[1] = 115200;
            BaudrateIndex = 0;
            serialPort = new SerialCommunicator();
            serialPort.setBaudrate(baudrate[BaudrateIndex]);
            serialPort.setCOMPort(comPort);
            serialPort.setParity(System.IO.Ports.Parity.None);

            // Attached here so that openConnection's detach and reattach pair leaves a single
            // subscription of dataReceived.
            serialPort.mDataReceived += new SerialCommunicator.DataReceived(dataReceived);
            communicationState = DEFAULT;
        }

        void ti_Timeout_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // openConnection reads this value as a failure and closes the port.
            connectionOK = 0;
        }


        private void dataReceived(object sender, byte[] data)
        {
          // The state is reset to DEFAULT right before the switch, so every chunk reaches the
          // DEFAULT branch and is forwarded, whichever command was sent last; mDataReceived is
          // invoked directly, so it needs at least one subscriber.
          communicationState = DEFAULT;
          switch (communicationState)
          {
              case DEFAULT:
                  mDataReceived.Invoke(sender, data, WMBus_Telegramm.calcRSSIAMBER);
                  break;
              default:
                  break;
          }
        }

        private void waitForTelegramm(object sender, byte[] data)
        {
             mDataReceived.Invoke(sender, data, WMBus_Telegramm.calcRSSIAMBER);
        }

        private void ChangeBaudRate()
        {
            // Past the last entry this only raises BaudrateChangeFinish and leaves the port at the
            // last rate tried; for example, index 1 (115200) becomes 2, which equals
            // baudrate.Length, so probing stops.
            BaudrateIndex++;

            if (BaudrateIndex < baudrate.Length)
            {
                serialPort.setBaudrate(baudrate[BaudrateIndex]);
            }
            else
            {
                BaudrateChangeFinish = true;
            }
        }

        private string readRSSIDBM_handleanswer(byte[] data)
        {
            //xFF x8D xC4 x01 x75
            string rssi = "undefined";
            // Only the first two bytes are checked, and data must hold at least three bytes or the
            // indexing throws.
            if (data[0] == 0xFF && data[1] == 0x8D)//RSSI Packet
            {
                int i = data[2];
                
            }
            return rssi;
        }

        public override void setReadoutMode(byte u8Mode, byte[] u32SerialNo, byte[] u32AESKey, byte[] time, byte u8Option, byte[] u16ManCode, byte u8Version, byte u8Medium)
        {
        }

        public override void setErrorMode(byte u8Mode)
        {
        }

        public override void setSendPower(byte u8Mode)
        {
        }

        public override bool openConnection(string comport)
        {
            Boolean connectionOpened = false;
            connectionOK = -1;
            BaudrateChangeFinish = false;
            // Probing restarts from the first baud rate on every call.
            BaudrateIndex = 0;
            serialPort.setBaudrate(baudrate[BaudrateIndex]);
            if (serialPort.openCOMPort(comport))
            {

                // With the asynchronous handler detached and the receive event disabled, readByte
                // consumes the probe reply directly instead of it being forwarded to subscribers.
                serialPort.mDataReceived -= new SerialCommunicator.DataReceived(dataReceived);
                //Read the answer to an enable RSSI command for checking the connection.
                serialPort.setReadTimeout(3000);
                serialPort.setDataReceviedEvent(false);
                byte[] result = new byte[5];
                int failCount = 0;
                // Each outer pass sends one enableRSSI and reads five bytes; both break statements
                // end the inner loop after a single attempt.
                while (!BaudrateChangeFinish)
                {
                    Boolean doItAgain = true;
                    int currentBufferLength = 0;
                    while (doItAgain)
                    {
                        try
                        {
                            enableRSSI();

                            for (int i = 0; i < result.Length; i++)
                            {
                                result[i] = serialPort.readByte();
                            }

                            // All five bytes must match exactly; on a match, enableLongTelegrams,
                            // disableCMDON and setOMSMode are sent in that order, with a 100 ms
                            // pause after each.
                            if (result[0] == 0xFF && result[1] == 0x89 && result[2] == 0x01 && result[3] == 0x00 && result[4] == 0x77)//rssi enable
                            {
                                connectionOK = 1;
                                doItAgain = false;
                                BaudrateChangeFinish = true;
                                enableLongTelegrams();
                                Thread.Sleep(100);
                                disableCMDON();
                                Thread.Sleep(100);
                                setOMSMode();
                                Thread.Sleep(100);
                                break;
                            }

                            // After a full five-byte read this is always at least 5, so every
                            // mismatched reply counts as a failure.
                            currentBufferLength += result.Length;
                            if (currentBufferLength >= 5)
                            {
                                Thread.Sleep(200);

                                failCount++;
                                // Example: three mismatched replies at 9600 switch to 115200;
                                // three more use up the list, connectionOK stays -1, and the
                                // method closes the port and returns false.
                                if (failCount >= 3) // after 3 fails to read we change the baudrate to the next
                                {
                                    failCount = 0;
                                    ChangeBaudRate();
                                    doItAgain = false;
                                }
                                else
                                {
                                    currentBufferLength = 0;
                                }
                                break;
                            }
                        }
                        catch
                        {
                            // Any exception during the send or the reads skips the remaining
                            // retries and moves straight to the next baud rate.
                            failCount = 0;
                            ChangeBaudRate();
                            doItAgain = false;
                            currentBufferLength = 0;
                        }
                    }
                }

                // Blocking reads and the asynchronous receive path are restored before the result
                // is decided, so this runs on both success and failure.
                serialPort.setReadTimeout(-1);
                serialPort.mDataReceived += new SerialCommunicator.DataReceived(dataReceived);
                serialPort.setDataReceviedEvent(true);

                if (connectionOK == 0 || connectionOK == -1)
                {
                    closeConnection();
                    connectionOpened = false;
                }
                else if (connectionOK == 1)
                {
                    connectionOpened = true;
                }

                return connectionOpened;
            }
            else
            {
                closeConnection();
                return false;
            }
        }
        
        
        public override void closeConnection()
        {
            serialPort.closeCOMPort();
        }

        public override bool isConnectionOpen()
        {
            if (serialPort.IsCOMPortOpen())
                return true;
            else
                return false;
        }

        public override void enableRSSI()
        {
            // Fixed command bytes; the probe in openConnection compares the stick's answer to this
            // command against a fixed five-byte reply.
            byte[] data = new byte[7];
            data[0] = 0xFF;
            data[1] = 0x09;
            data[2] = 0x03;
            data[3] = 0x45;
            data[4] = 0x01;
            data[5] = 0x01;
            data[6] = 0xB0;

            communicationState = SETRSSIENABLE;

            serialPort.sendData(data);
        }

        public void enableLongTelegrams()
        {
            byte[] data = new byte[7];
            data[0] = 0xFF;
            data[1] = 0x09;
            data[2] = 0x03;
            data[3] = 0x0A;
            data[4] = 0x01;
            data[5] = 0xFF;
            data[6] = 0x01;

            communicationState = SETLONGTELEGRAMS;

            serialPort.sendData(data);
        }

        public void readRSSIDBM()
        {
            byte[] data = new byte[4];
            data[0] = 0xFF;
            data[1] = 0x0D;
            data[2] = 0x00;
            data[3] = 0xF2;

            serialPort.sendData(data);
        }

        public void enableCMDON()
        {
            byte[] data = new byte[7];
            data[0] = 0xFF;
            data[1] = 0x09;
            data[2] = 0x03;
            data[3] = 0x05;
            data[4] = 0x01;
            data[5] = 0x01;
            data[6] = 0xF0;
            communicationState = SETCMDMODE;

            serialPort.sendData(data);
        }

        public void disableCMDON()
        {
            byte[] data = new byte[7];
            data[0] = 0xFF;
            data[1] = 0x09;
            data[2] = 0x03;
            data[3] = 0x05;
            data[4] = 0x01;
            data[5] = 0x00;
            data[6] = 0xF1;

            communicationState = SETCMDMODE;

            serialPort.sendData(data);
        }

        public override string[] getModes()
        {
            // Entries are indexed by enum value, so T2_MODE maps to entry 0 and S2_MODE to entry
            // 1; T2_C2_MODE has no entry here.
            string[] modes = new string[2];
            modes[(int)WMBus_Modes.T2_MODE] = "T1 Mode";
            modes[(int)WMBus_Modes.S2_MODE] = "S1 Mode";

            return modes;
        }

        public override void setMode(int mode)
        {
            // The integer is cast without a range check; it is sent immediately only after a
            // confirmed probe, and otherwise openConnection sends it on its next success.
            OMSMode = (WMBus_Modes)mode;

            if (connectionOK == 1)
            {
                setOMSMode();
            }
        }

        private void setOMSMode()
        {
            // Does nothing while the port is closed; a value outside the three enum members sends
            // no command but still reopens the port.
            if (serialPort.IsCOMPortOpen())
            {
                byte[] data;

                switch (OMSMode)
                {
                    case WMBus_Modes.T2_MODE:
                        data = new byte[7];
                        data[0] = 0xFF;
                        data[1] = 0x09;
                        data[2] = 0x03;
                        data[3] = 0x46;
                        data[4] = 0x01;
                        data[5] = 0x08;
                        data[6] = 0xBA;
                        serialPort.sendData(data);
                        break;
                    case WMBus_Modes.S2_MODE:
                        data = new byte[7];
                        data[0] = 0xFF;
                        data[1] = 0x09;
                        data[2] = 0x03;
                        data[3] = 0x46;
                        data[4] = 0x01;
                        data[5] = 0x03;
                        data[6] = 0xB1;
                        serialPort.sendData(data);
                        break;
                    case WMBus_Modes.T2_C2_MODE:
                        data = new byte[7];
                        data[0] = 0xFF;
                        data[1] = 0x09;
                        data[2] = 0x03;
                        data[3] = 0x46;
                        data[4] = 0x01;
                        data[5] = 0x09;
                        data[6] = 0xBB;
                        serialPort.sendData(data);
                        break;
                }

                // After the mode command, the port is closed and then reopened through the
                // no-argument openCOMPort.
                serialPort.closeCOMPort();
                serialPort.openCOMPort();
            }
        }

        public bool sendData(byte[] data)
        {
           // Raw passthrough to the serial port that leaves communicationState unchanged.
           return serialPort.sendData(data);
        }

        public override void setComPort(string port)
        {
            serialPort.setCOMPort(port);
        }

        public override void setBaudrate(int baudrate)
        {
            serialPort.setBaudrate(baudrate);
        }

        public override void deleteDeviceBuffer()
        {
        }
    }
}
