/*
 * Wraps a System.IO.Ports.SerialPort for a device link set up at 2400 baud, 8 data bits, even
 * parity and one stop bit, and offers opening, closing, raw reads, sends and two events. Incoming
 * bytes reach subscribers of mDataReceived through SerialPortReceive, which the port raises on its
 * own thread. Callers can detach it with setDataReceviedEvent and poll with Read or readByte
 * instead. Each send either closes and reopens the port or, after setCOMPortAlwayOpen(true),
 * reuses an open port; both paths first reapply the stored baud rate, which raises
 * eSerialBaudRateChanged, then clear the buffers and pause 200 ms before writing. Changing the
 * port name always closes the port first.
 */
using System;
using System.IO.Ports;

namespace TalleRa.ES_Device_Communication
{
    public class SerialCommunicator
    {
        /// <summary>
        /// This is the only mode the switches act on. The constructor assigns it to
        /// CommunicationMode, so the default branches do nothing unless that field changes.
        /// </summary>
        private const int SERIAL = 2;
        private int CommunicationMode = -1;
        private SerialPort serialPort = null;
        /// <summary>
        /// Chooses between the two send paths in sendData. False means every send closes and
        /// reopens the port.
        /// </summary>
        private bool COMPortAlwaysOpen = false;
        private string COMPort = "COM1";

        /// <summary>
        /// Cached copy of the port's baud rate. sendData reapplies it before each send, and
        /// getBaudrate returns it.
        /// </summary>
        private int Baudrate = 2400;

        private DataReceived dataReceivedHandler = null;
        private SerialBaudrateChanged baudrateChangedHandler = null;


        public SerialCommunicator()
        {
            COMPortAlwaysOpen = false;
            serialPort = new SerialPort();
            serialPort.PortName = COMPort;
            serialPort.BaudRate = Baudrate;
            serialPort.Handshake = Handshake.None;
            serialPort.DtrEnable = true;
            // A threshold of 1 makes the port raise DataReceived as soon as any byte is waiting,
            // so subscribers may get a message in several small fragments.
            serialPort.ReceivedBytesThreshold = 1;
            serialPort.Parity = Parity.Even;
            serialPort.DataBits = 8;
            serialPort.StopBits = StopBits.One;
            // The receive handler is attached once here, so setDataReceviedEvent(false) is needed
            // to take it off.
            serialPort.DataReceived += new SerialDataReceivedEventHandler(SerialPortReceive);
            CommunicationMode = (int)SERIAL;
            // A write may block up to 45 seconds before Write throws TimeoutException, which
            // sendData turns into false.
            serialPort.WriteTimeout = 45000;

        }

        public event DataReceived mDataReceived
        {
            add
            {
                dataReceivedHandler += value;
            }
            remove
            {
                dataReceivedHandler -= value;
            }
        }

        public event SerialBaudrateChanged eSerialBaudRateChanged
        {
            add
            {
                baudrateChangedHandler += value;
            }
            remove
            {
                baudrateChangedHandler -= value;
            }
        }

        /// <summary>
        /// Reads everything currently buffered and forwards it to mDataReceived subscribers. If the
        /// read throws, the bytes are dropped and no subscriber is called.
        /// </summary>
        private void SerialPortReceive(object o, EventArgs e)
        {
            byte[] rx = new byte[0];
            bool error = false;

            try
            {
                rx = new byte[serialPort.BytesToRead];
                serialPort.Read(rx, 0, serialPort.BytesToRead);
            }
            catch { error = true; }
            if (!error)
            {
                if (dataReceivedHandler != null)
                {
                    dataReceivedHandler.Invoke(this, rx);
                }
            }
        }

        public byte readByte()
        {
            return (byte)serialPort.ReadByte();
        }

        /// <summary>
        /// Blocks until exactly count bytes have arrived, looping because one SerialPort.Read may
        /// return fewer; a ReadTimeout expiry throws out of the loop. Data starts at index offset,
        /// so offset 2 and count 3 give a 5-byte array whose indices 0 and 1 stay zero.
        /// </summary>
        public byte[] Read(int offset, int count)
        {
            byte[] b = new byte[offset + count];
            int read = 0;
            while (read < count) read += serialPort.Read(b, offset + read, count - read);
            return b;
        }

        public int BytesToRead()
        {
            return serialPort.BytesToRead;
        }

        public void setReadTimeout(int timeout)
        {
            serialPort.ReadTimeout = timeout;
        }

        public int getReadTimeout()
        {
            return serialPort.ReadTimeout;
        }

        /// <summary>
        /// Removing works with a freshly created delegate because delegates compare by target and
        /// method; passing true while the handler is already attached registers it a second time.
        /// </summary>
        public void setDataReceviedEvent(bool state)
        {
            if (state)
            {
                serialPort.DataReceived += new SerialDataReceivedEventHandler(SerialPortReceive);
            }
            else
            {
                serialPort.DataReceived -= new SerialDataReceivedEventHandler(SerialPortReceive);
            }
        }

        /// <summary>
        /// Uses the stored port name. Because openCOMPort(string) goes through setCOMPort, an
        /// already open port is closed and opened again.
        /// </summary>
        public bool openCOMPort()
        {
            return openCOMPort(COMPort);
        }

        public bool IsCOMPortOpen()
        {
            return serialPort.IsOpen;
        }

        public void setParity(Parity p)
        {
            serialPort.Parity = p;
        }

        public void setStopBits(StopBits sb)
        {
            serialPort.StopBits = sb;
        }

        /// <summary>
        /// SerialPort accepts 5 to 8 data bits and throws otherwise; that exception becomes false
        /// and the previous setting stays.
        /// </summary>
        public bool setDataBits(int databits)
        {
            try
            {
                serialPort.DataBits = databits;
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true when Open succeeds, when the port was already open, or when the mode is not
        /// SERIAL; it returns false only if Open threw. The name is stored even when opening fails.
        /// </summary>
        public bool openCOMPort(string port)
        {
            bool error = true;
            setCOMPort(port);
            try
            {
                switch (CommunicationMode)
                {
                    case SERIAL:
                        {
                            if (!serialPort.IsOpen) serialPort.Open();
                            break;
                        }
                    default:
                        break;
                }
            }
            catch { error = false; }
            return error;
        }

        /// <summary>
        /// Returns false only when Close throws, so a port that is already closed counts as
        /// success.
        /// </summary>
        public bool closeCOMPort()
        {
            bool error = true;
            try
            {
                switch (CommunicationMode)
                {
                    case SERIAL:
                        {
                            if (serialPort.IsOpen) serialPort.Close();
                            break;
                        }
                    default:
                        break;
                }
            }
            catch { error = false; }
            return error;
        }

        public void setCOMPortAlwayOpen(bool mode)
        {
            COMPortAlwaysOpen = mode;
        }

        /// <summary>
        /// Returns true only if Write completes without throwing. In reopen mode a failed open
        /// skips the write and returns false. In always-open mode the open result is ignored, so a
        /// port that stays closed shows up as a Write failure.
        /// </summary>
        public bool sendData(byte[] data)
        {
            bool erg = false;

            if (!COMPortAlwaysOpen) closeCOMPort();
            // Reapplies the stored rate, which also raises eSerialBaudRateChanged on every send.
            setBaudrate(Baudrate);
            switch (CommunicationMode)
            {
                case SERIAL:
                    {
                        if (!COMPortAlwaysOpen)
                        {
                            if (openCOMPort(COMPort))
                            {
                                //On some Systems you have to clear the inbuffer and write something,  
                                //when you plug in the usb adapter or just opening the com port in order  
                                //to get rid of the previous Threshold-Exceeded exception. As these are composite  
                                //USB devices it seems to be the specific way how it works under Vista and   
                                //hopefully higher.  
                                try
                                {
                                    serialPort.DiscardInBuffer();
                                    serialPort.DiscardOutBuffer();
                                }
                                catch { } // happens sometime that no buffer is opened
                                // Pause between clearing the buffers and writing; it adds 200 ms
                                // to every send.
                                System.Threading.Thread.Sleep(200);
                                try
                                {
                                    serialPort.Write(data, 0, data.Length);
                                    erg = true;
                                }
                                catch { erg = false; }
                            }
                        }
                        else
                        {
                            if (!IsCOMPortOpen()) openCOMPort();
                            try
                            {
                                serialPort.DiscardInBuffer();
                                serialPort.DiscardOutBuffer();
                            }
                            catch { } // happens sometime that no buffer is opened
                            System.Threading.Thread.Sleep(200);
                            try
                            {
                                serialPort.Write(data, 0, data.Length);
                                erg = true;
                            }
                            catch { erg = false; }
                        }
                        break;
                    }
                default:
                    break;
            }
            return erg;
        }

        /// <summary>
        /// Follows the same sequence as the byte-array overload but writes the string through the
        /// port's Encoding, which for SerialPort is ASCII unless changed.
        /// </summary>
        public bool sendData(string data)
        {
            bool erg = false;

            if (!COMPortAlwaysOpen) closeCOMPort();
            setBaudrate(Baudrate);
            switch (CommunicationMode)
            {
                case SERIAL:
                    {
                        if (!COMPortAlwaysOpen)
                        {
                            if (openCOMPort(COMPort))
                            {
                                //On some Systems you have to clear the inbuffer and write something,  
                                //when you plug in the usb adapter or just opening the com port in order  
                                //to get rid of the previous Threshold-Exceeded exception. As these are composite  
                                //USB devices it seems to be the specific way how it works under Vista and   
                                //hopefully higher.  
                                try
                                {
                                    serialPort.DiscardInBuffer();
                                    serialPort.DiscardOutBuffer();
                                }
                                catch { } // happens sometime that no buffer is opened
                                System.Threading.Thread.Sleep(200);
                                try
                                {
                                    serialPort.Write(data);
                                    erg = true;
                                }
                                catch { erg = false; }
                            }
                        }
                        else
                        {
                            if (!IsCOMPortOpen()) openCOMPort();
                            serialPort.DiscardInBuffer();
                            serialPort.DiscardOutBuffer();
                            System.Threading.Thread.Sleep(200);
                            try
                            {
                                serialPort.Write(data);
                                erg = true;
                            }
                            catch { erg = false; }
                        }
                        break;
                    }
                default:
                    break;
            }
            return erg;
        }

        public int getBaudrate()
        {
            return Baudrate;
        }

        public String getCOMPort()
        {
            return COMPort;
        }

        public delegate void DataReceived(object sender, byte[] data);
        public delegate void SerialBaudrateChanged(object sender, int baudrate);

        /// <summary>
        /// Ignored outside SERIAL mode. Otherwise it updates both the port and the cached Baudrate,
        /// then notifies subscribers even when the value is unchanged.
        /// </summary>
        public void setBaudrate(int baudrate)
        {
            if (CommunicationMode != SERIAL) return;
            serialPort.BaudRate = baudrate;
            Baudrate = baudrate;
            if (baudrateChangedHandler != null) baudrateChangedHandler.Invoke(this, baudrate);
        }

        /// <summary>
        /// Closes an open port before renaming because SerialPort refuses a PortName change while
        /// open; the caller must reopen it. COMPort is updated in every mode.
        /// </summary>
        public void setCOMPort(string port)
        {
            string[] sub = port.Split('M');
            if (serialPort.IsOpen) closeCOMPort();
            switch (CommunicationMode)
            {
                case SERIAL:
                    {
                        serialPort.PortName = port;
                        break;
                    }
                default:
                    break;
            }
            COMPort = port;
        }
    }
}
