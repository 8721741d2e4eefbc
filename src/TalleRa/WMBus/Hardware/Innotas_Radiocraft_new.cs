/*
 * Drives a serial radio receiver. openConnection opens the port and runs a byte-by-byte handshake:
 * a sync byte, then four configuration steps. On success it starts a background thread that reads
 * framed telegrams and raises mTelegramReceived for each one. In the handshake, a 0x3E reply
 * advances a step, other replies are counted and retried, and read exceptions either resend the
 * sync or skip ahead. A 3 s timer ends a stalled attempt by clearing doConfig. setMode stops the
 * reader, repeats the handshake with the new OMSMode, which sets the mode byte sent in step 2, and
 * restarts the reader. Other methods stop the reader by clearing workBuffer.
 */
using System;
using System.Threading;
using System.IO.Ports;
using TalleRa.ES_Device_Communication;


namespace TalleRa.WMBus.Hardware
{
    #region description
    /*
     * one buffer which will be used for all modes      ( setMode(int Mode) )
     *
     */
    #endregion
    [Obsolete("use class Innotas_Radiocraft")]
    public class Innotas_Radiocraft_new : WMBUS_Hardware
    {
        #region Variables
        /// <summary>
        /// These are the values setMode compares against. sentConfigData turns 0 into mode byte 2
        /// and 1 into mode byte 0, and any other value also sends 0.
        /// </summary>
        public const int T2_MODE = 0;
        public const int S2_MODE = 1;

        private const int DEFAULT = 0;
        private const int SET_MODE_START = 1;
        private const int SET_MODE_NEXT = 2;
        private const int maxModeSteps = 3;
        #endregion
        #region Variables Private

        /// <summary>
        /// This starts at 19200. setBaudrate updates it, and openConnection applies it again before
        /// opening the port.
        /// </summary>
        private int baudrate;
        private bool calcRSSIMeter;
        /// <summary>
        /// OMSMode starts at 0, equal to T2_MODE, so a first setMode(0) returns without doing
        /// anything.
        /// </summary>
        private int OMSMode;

        /// <summary>
        /// This timer is the only thing that ends a handshake whose reads keep throwing. Its
        /// Elapsed handler runs on a thread-pool thread.
        /// </summary>
        private System.Timers.Timer ti_timeOut_OpenConnection;
        private bool doConfig;

        private SerialCommunicator serialPort;
        /// <summary>
        /// The reader loop keeps running while this is true; clearing it ends the loop after the
        /// current read finishes.
        /// </summary>
        private bool workBuffer;
        private Thread myListenThread;
        private MBusHelpClass mbushelpclass;
        #endregion
        #region Event

        /// <summary>
        /// The event is raised on the reader thread, and reading pauses until every handler
        /// returns. If no handler is attached, the call throws, WorkBuffer's catch swallows it, and
        /// that telegram is lost.
        /// </summary>
        public event WMBUS_Hardware.TelegramReceived mTelegramReceived;

        #endregion
        #region Constructor

        /// <summary>
        /// This value is used only by the constructor; openConnection opens the port name passed to
        /// it instead.
        /// </summary>
        private String comPort = "COM1";

        /// <summary>
        /// Configures the serial settings without opening the port. The 100 ms read timeout set
        /// here is replaced by 200 ms once connecting starts, and the 3000 ms timer is created
        /// stopped.
        /// </summary>
        public Innotas_Radiocraft_new(string[] mbus_texts)
        {
            mbushelpclass = new MBusHelpClass(mbus_texts);
            baudrate = 19200;

            serialPort = new SerialCommunicator();
            serialPort.setBaudrate(baudrate);
            serialPort.setCOMPort(comPort);
            serialPort.setParity(Parity.None);
            serialPort.setReadTimeout(100);
            serialPort.setDataReceviedEvent(false);

            ti_timeOut_OpenConnection = new System.Timers.Timer(3000);
            ti_timeOut_OpenConnection.Elapsed += new System.Timers.ElapsedEventHandler(ti_timeOut_OpenConnection_Elapsed);
        }

        #endregion
        #region TimerEvents
        
        /// <summary>
        /// Stops the timer so it does not fire again, and clears doConfig so the handshake loop
        /// exits at its next check. If success was not reached by then, the attempt returns false.
        /// </summary>
        void ti_timeOut_OpenConnection_Elapsed(object sender, EventArgs e)
        {
            ti_timeOut_OpenConnection.Stop();
            doConfig = false;
        }

        #endregion

        #region Funcions

        /// <summary>
        /// Reads frames of the form 0x68, a length byte L, L data bytes, then a closing byte, and
        /// passes a frame on only if the closing byte is 0x16. For example, with L = 20 it reads 20
        /// bytes into telegram[1..20] of a 21-byte array.
        /// </summary>
        private void WorkBuffer()
        {
            serialPort.setReadTimeout(200);
            while (workBuffer)
            {
                // Any exception from the reads, makeTelegram or the event handlers is swallowed.
                // The partly read frame is lost, and the loop tries again while workBuffer stays
                // true.
                try
                {
                    byte mylength;
                    byte[] telegram;
                    byte cr = serialPort.readByte();
                    byte etx;
                    int i;
                    switch (cr)
                    {
                        // Bytes other than 0x68 are dropped one at a time, so the reader resyncs
                        // on the next start byte.
                        case 0x68:
                            mylength = serialPort.readByte();
                            // telegram[0] keeps the length so makeTelegram can pass it on as the
                            // first header byte; the array holds at most 256 bytes.
                            telegram = new byte[mylength + 1];
                            telegram[0] = mylength;
                            for (i = 1; i < mylength + 1; i++)
                            {
                                telegram[i] = serialPort.readByte();
                            }
                            // If the closing byte is not 0x16, the whole frame is dropped and
                            // reading continues with the next byte.
                            etx = serialPort.readByte();
                            if (etx == 0x16)
                            {
                                makeTelegram(telegram);
                            }
                            break;
                        default:
                            break;
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The first 11 bytes, the length byte plus ten more, go to setHeaderData, and the rest is
        /// payload. For example, length 30 gives a 31-byte array with a 20-byte payload starting at
        /// telegram[11]. A length below 10 makes the payload size negative, so the allocation
        /// throws and WorkBuffer's catch drops the frame.
        /// </summary>
        private void makeTelegram(byte[] telegram)
        {
            WMBus_Telegramm t = new WMBus_Telegramm(mbushelpclass);
            byte[] newTelegram = new byte[telegram.Length - 11];
            Array.Copy(telegram, 11, newTelegram, 0, newTelegram.Length);
            t.setHeaderData(telegram[0], telegram[1], telegram[2], telegram[3], telegram[4], telegram[5], telegram[6], telegram[7], telegram[8],
                telegram[9], telegram[10], WMBus_Telegramm.calcRSSIINNOTAS);
            t.setTelegrammData(newTelegram, WMBus_Telegramm.calcRSSIINNOTAS, calcRSSIMeter);
            mTelegramReceived(this, t);
        }

        #endregion

        /// <summary>
        /// This only forwards the name to the serial object; openConnection opens whichever port it
        /// is given.
        /// </summary>
        public override void setComPort(String port)
        {
            serialPort.setCOMPort(port);
        }

        /// <summary>
        /// Returns true only when the handshake completes, and only then starts the reader thread.
        /// counter3 counts replies in a row that are not 0x3E and resets on each 0x3E; counter2
        /// counts sync resends after read exceptions in step 0.
        /// </summary>
        public override bool openConnection(String comport)
        {
            bool rv = false;
            int state = 0;
            int counter2 = 0;
            int counter3 = 0;
            try
            {
                serialPort.setBaudrate(baudrate);
                serialPort.openCOMPort(comport);
                serialPort.setDataReceviedEvent(false);

                serialPort.setReadTimeout(200);

                // The timer is restarted after each of the first three acknowledgements, so every
                // step gets its own 3 s window.
                ti_timeOut_OpenConnection.Start();
                state = 0;
                counter3 = 0;
                doConfig = true;
                byte[] send = new byte[1];
                send[0] = 0x00;             //sync
                serialPort.sendData(send);
                while (doConfig)
                {
                    try
                    {
                        byte cr = serialPort.readByte();
                        // Each 0x3E at step s sends that step's data and advances: step 0 sends
                        // 0x4D, step 1 the 11-byte block, step 2 0x47 plus the mode byte, and step
                        // 3 0x58. After the fourth 0x3E the state reaches 4 and the handshake
                        // succeeds.
                        if (state <= 3)
                        {
                            switch (cr)
                            {
                                case 0x3E:
                                    ti_timeOut_OpenConnection.Stop();
                                    if (state <= 2)
                                    {
                                        ti_timeOut_OpenConnection.Start();
                                    }
                                    counter3 = 0;
                                    sentConfigData(state);
                                    state++;
                                    if (state > 3)
                                    {
                                        doConfig = false;
                                        rv = true;
                                    }
                                    break;
                                // A third consecutive byte that is not 0x3E ends the handshake as
                                // failed. Before that, the current step is resent, or the sync
                                // byte if still in step 0.
                                default:
                                    counter3++;
                                    if (counter3 >= 3)
                                    {
                                        doConfig = false;
                                        rv = false;
                                    }
                                    else if (state == 0)
                                    {
                                        serialPort.sendData(send);      //send sync again
                                    }
                                    else
                                    {
                                        sentConfigData(state);
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            // The state can only be above 3 here after the catch block skipped
                            // ahead. Any byte read successfully then counts as success, and the
                            // break leaves the while loop.
                            ti_timeOut_OpenConnection.Stop();
                            rv = true;
                            break;
                        }
                    }
                    catch
                    {
                        // In step 0, the sync is resent while counter2 ≤ 3, at most four times,
                        // after which only the timer can end the loop. In later steps, a read
                        // exception moves to the next step without any reply; from step 4 on,
                        // sentConfigData sends nothing.
                        switch (state)
                        {
                            case 0:
                                if (counter2 <= 3)
                                {
                                    counter2++;
                                    send[0] = 0x00;
                                    serialPort.sendData(send);
                                }
                                break;
                            default:
                                if (state <= 3)
                                {
                                    state++;
                                    sentConfigData(state);
                                }
                                break;
                        }
                    }
                }
            }
            catch
            {
                // Any exception while opening or configuring the port makes the attempt fail.
                rv = false;
            }
            if (rv == true)
            {
                workBuffer = true;
                myListenThread = new Thread(this.WorkBuffer);
                myListenThread.Start();
            }
            return rv;
        }

        /// <summary>
        /// Clears the reader flag and closes the port without waiting for the reader thread to
        /// finish, unlike setMode.
        /// </summary>
        public override void closeConnection()
        {
            workBuffer = false;
            serialPort.setReadTimeout(-1);
            serialPort.closeCOMPort();
        }

        public override bool isConnectionOpen()
        {
            return serialPort.IsCOMPortOpen();
        }

        /// <summary>
        /// The value is kept so the next openConnection applies it again.
        /// </summary>
        public override void setBaudrate(int baudrate)
        {
            this.baudrate = baudrate;
            serialPort.setBaudrate(baudrate);
        }

        /// <summary>
        /// Returns at once when the mode is unchanged. Otherwise it stops the reader, polling every
        /// 10 ms until the thread ends, and stores the new mode before the handshake so step 2
        /// sends the new mode byte. It then repeats openConnection's handshake on the port that is
        /// already open. If that fails, the reader is not restarted and OMSMode still holds the new
        /// value.
        /// </summary>
        public override void setMode(int mode)
        {
            if (mode != OMSMode)
            {
                workBuffer = false;
                serialPort.setReadTimeout(-1);
                OMSMode = mode;
                while (myListenThread != null && myListenThread.IsAlive)
                {
                    Thread.Sleep(10);
                }
                bool rv = false;
                int state = 0;
                int counter2 = 0;
                int counter3 = 0;
                try
                {
                    serialPort.setReadTimeout(200);
                    ti_timeOut_OpenConnection.Start();
                    state = 0;
                    counter3 = 0;
                    doConfig = true;
                    byte[] send = new byte[1];
                    send[0] = 0x00;             //sync
                    serialPort.sendData(send);
                    while (doConfig)
                    {
                        try
                        {
                            byte cr = serialPort.readByte();
                            if (state <= 3)
                            {
                                switch (cr)
                                {
                                    case 0x3E:
                                        ti_timeOut_OpenConnection.Stop();
                                        if (state <= 2)
                                        {
                                            ti_timeOut_OpenConnection.Start();
                                        }
                                        counter3 = 0;
                                        sentConfigData(state);
                                        state++;
                                        if (state > 3)
                                        {
                                            doConfig = false;
                                            rv = true;
                                        }
                                        break;
                                    default:
                                        counter3++;
                                        if (counter3 >= 3)
                                        {
                                            doConfig = false;
                                            rv = false;
                                        }
                                        else if (state == 0)
                                        {
                                            serialPort.sendData(send);      //send sync again
                                        }
                                        else
                                        {
                                            sentConfigData(state);
                                        }
                                        break;
                                }
                            }
                            else
                            {
                                ti_timeOut_OpenConnection.Stop();
                                rv = true;
                                break;
                            }
                        }
                        catch
                        {
                            switch (state)
                            {
                                case 0:
                                    if (counter2 <= 3)
                                    {
                                        counter2++;
                                        send[0] = 0x00;
                                        serialPort.sendData(send);
                                    }
                                    break;
                                default:
                                    if (state <= 3)
                                    {
                                        state++;
                                        sentConfigData(state);
                                    }
                                    break;
                            }
                        }
                    }
                }
                catch
                {
                    rv = false;
                }
                if (rv == true)
                {
                    workBuffer = true;
                    myListenThread = new Thread(this.WorkBuffer);
                    myListenThread.Start();
                }
            }
        }

        /// <summary>
        /// Only step 2 depends on OMSMode; the other steps send fixed bytes, and any state outside
        /// 0 to 3 sends nothing.
        /// </summary>
        private void sentConfigData(int state)
        {
            byte[] send = new byte[1];
            byte mode = 0;

            if (OMSMode == T2_MODE)
            {
                mode = 2;
            }
            else if (OMSMode == S2_MODE)
            {
                mode = 0;
            }
            switch (state)
            {
                case 0:
                    send = new byte[1];
                    send[0] = 0x4D;
                    serialPort.sendData(send);
                    break;
                case 1:
                    send = new byte[11];
                    send[0] = 0x36;
                    send[1] = 0x04;
                    send[2] = 0x3F;
                    send[3] = 0x00;
                    send[4] = 0x05;
                    send[5] = 0x01;
                    send[6] = 0x3A;
                    send[7] = 0x01;
                    send[8] = 0x04;
                    send[9] = 0x00;
                    send[10] = 0xFF;
                    serialPort.sendData(send);
                    break;
                case 2:
                    send = new byte[2];
                    send[0] = 0x47;
                    send[1] = mode;
                    serialPort.sendData(send);
                    break;
                case 3:
                    send = new byte[1];
                    send[0] = 0x58;
                    serialPort.sendData(send);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The two names sit at positions 0 and 1, the same values as T2_MODE and S2_MODE that
        /// setMode accepts.
        /// </summary>
        public override string[] getModes()
        {
            string[] modes = new string[2];
            modes[0] = "T1 Mode";
            modes[1] = "S1 Mode";
            return modes;
        }

        /// <summary>
        /// This override and those below have empty bodies, so calling them has no effect.
        /// </summary>
        public override void enableRSSI()
        {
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

        public override void deleteDeviceBuffer()
        {
        }

    }
}
