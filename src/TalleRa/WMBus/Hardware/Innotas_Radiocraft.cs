/*
 * Drives a radio module over a serial port and forwards the bytes it receives to subscribers.
 * openConnection runs a blocking handshake. It sends a zero byte, reads synchronously, and answers
 * each 0x3E acknowledgement with the next of the four commands built by sentConfigData. It then
 * restores event-driven reception. setMode runs the same commands asynchronously, with ti_timeOut
 * and ti_nextStep advancing setModeSteps as acknowledgements arrive in dataReceived or fail to
 * arrive. The fields communicationState, setModeSteps and doConfig are shared between the timer
 * callbacks, the serial handler and the calling thread.
 */
using System;
using TalleRa.ES_Device_Communication;
using System.Threading;
using System.Windows.Forms;

namespace TalleRa.WMBus.Hardware
{
    /// <summary>
    /// Implements the WMBUS_Hardware operations for this module; the last five overrides have empty
    /// bodies.
    /// </summary>
    public class Innotas_Radiocraft: WMBUS_Hardware
    {
        #region constants
        private const int DEFAULT = 0;
        /// <summary>
        /// Accepted values for OMSMode; sentConfigData turns T2_MODE into 0x02 and S2_MODE into
        /// 0x00 as the second byte of step 2.
        /// </summary>
        public const int T2_MODE = 0;
        public const int S2_MODE = 1;

        private const int SET_MODE_START = 1;
        private const int SET_MODE_NEXT = 2;

        /// <summary>
        /// Highest step index sentConfigData handles, so a mode change consists of steps 0 through
        /// 3; once setModeSteps exceeds it no more commands are sent.
        /// </summary>
        private const int maxModeSteps = 3;

        /// <summary>
        /// Only the constructor reads this; setComPort changes the serial port directly and leaves
        /// this field as it is.
        /// </summary>
        private string comPort = "COM1";
       
        #endregion

        //Variablen
        private int baudrate;
        /// <summary>
        /// 0: not configured
        /// 1: config with switch OMS Mode
        /// 2: configure COM-Port
        /// </summary>
        private int communicationState;
        /// <summary>
        /// Starts at 0, which equals T2_MODE, so setMode(T2_MODE) on a new instance changes nothing
        /// and sends nothing.
        /// </summary>
        private int OMSMode;
        private System.Timers.Timer ti_nextStep;
        private System.Timers.Timer ti_timeOut;
        private System.Timers.Timer ti_timeOut_OpenConncetion;
        /// <summary>
        /// Index of the next step of the mode-change sequence; setMode resets it to 0.
        /// </summary>
        private int setModeSteps;
        /// <summary>
        /// Keeps the openConnection read loop running; it is cleared there, by the 3 s timer, and
        /// by ti_timeOut_Elapsed, so a timer thread can end the loop.
        /// </summary>
        private bool doConfig;
        private SerialCommunicator serialPort;

        #region eventhandling
        /// <summary>
        /// calcRSSIType is always WMBus_Telegramm.calcRSSIINNOTAS when raised from dataReceived.
        /// </summary>
        public delegate void DataReceived(object sender, byte[] e, int calcRSSIType);
        public event DataReceived mDataReceived;

        #endregion

        /// <summary>
        /// Configures 19200 baud on COM1 without parity; the timers are created stopped and only
        /// setMode, setOMSMode and openConnection start them.
        /// </summary>
        public Innotas_Radiocraft()
        {
            baudrate = 19200;
            serialPort = new SerialCommunicator();
            serialPort.setBaudrate(baudrate);
            serialPort.setCOMPort(comPort);
            //Parity auf None
            serialPort.setParity(System.IO.Ports.Parity.None);
            //Empfangen von Byte Arrays
            serialPort.mDataReceived += new SerialCommunicator.DataReceived(dataReceived);

            serialPort.setCOMPortAlwayOpen(true);
            communicationState = 0;

            //Timer für die Pausen zwischen den Befehlen
            ti_nextStep = new System.Timers.Timer(200);
            // System.Timers.Timer raises Elapsed on thread-pool threads, so these handlers can run
            // concurrently with dataReceived and openConnection.
            ti_nextStep.Elapsed += new System.Timers.ElapsedEventHandler(ti_nextStep_Elapsed);
            //Timeout-Timer, falls innerhalb einer gewissen Zeit kein '>' kommt (damit wird der jeweilige Befehl bestätigt)
            ti_timeOut = new System.Timers.Timer(400);
            ti_timeOut.Elapsed += new System.Timers.ElapsedEventHandler(ti_timeOut_Elapsed);

            //Timeout-Timer für die die gesamte Konfiguration des Innotas/Radiocrafts
            ti_timeOut_OpenConncetion = new System.Timers.Timer(3000);
            ti_timeOut_OpenConncetion.Elapsed += new System.Timers.ElapsedEventHandler(ti_timeOut_OpenConnection_Elapsed);
        }

        /// <summary>
        /// Without an acknowledgement within 400 ms the sequence skips to the next step instead of
        /// resending. Example: after setOMSMode's zero byte setModeSteps is 0; if nothing ever
        /// answers, steps 1, 2 and 3 go out 400 ms apart, then setModeSteps is 4 and the timer
        /// stays stopped. Step 0 is never sent on this path.
        /// </summary>
        private void ti_timeOut_Elapsed(object sender, EventArgs e)
        {
            ti_timeOut.Stop();
            setModeSteps++;
            doConfig = false;
            // Leaving state 1 lets later acknowledgements drive ti_nextStep.
            if (communicationState == 1)
            {
                communicationState = 2;
            }
            if (setModeSteps <= maxModeSteps)
            {
                sentConfigData(setModeSteps);
                ti_timeOut.Start();
            }
        }

        /// <summary>
        /// Gesamte Konnektivitätskonfiguration braucht über 3 Sekunden
        /// Der Timeout-Timer "ti_timeOut_OpenConncetion" wird hier gestoppt, falls ein Fehler (Timeout)
        /// während der Konfiguration passiert.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ti_timeOut_OpenConnection_Elapsed(object sender, EventArgs e)
        {
            // The openConnection loop only notices this after its current readByte returns or
            // times out.
            ti_timeOut_OpenConncetion.Stop();
            doConfig = false;
        }

        /// <summary>
        /// Runs 200 ms after an acknowledgement. Example: ack to the zero byte sends step 0 and
        /// sets setModeSteps to 1; each further ack sends the next step until step 3, after which
        /// setModeSteps is 4 and acknowledgements are forwarded to subscribers instead.
        /// </summary>
        private void ti_nextStep_Elapsed(object sender, EventArgs e)
        {
            // The timer auto-resets, so it is disabled to fire only once per Start.
            ti_nextStep.Enabled = false;
            if (communicationState == 2)
            {
                //send next step
                if (setModeSteps <= maxModeSteps)
                {
                    sentConfigData(setModeSteps);
                    setModeSteps++;
                }
            }
        }

        /// <summary>
        /// Event-driven receive path, subscribed again at the end of openConnection. A buffer
        /// starting with 0x3E during a mode change stops the pending timeout and schedules the next
        /// step; any other buffer, including an empty one, goes to mDataReceived.
        /// </summary>
        private void dataReceived(object sender, byte[] data)
        {
            // Any reply, even an empty buffer, moves state 1 to 2; nothing sets the state back to
            // 0.
            if (communicationState == 1)
            {
                communicationState = 2;
            }
            if (data.Length > 0)
            {
                byte firstPack = data[0];
                if (firstPack == 0x3e && communicationState != 0 && setModeSteps <= maxModeSteps)
                {
                    ti_timeOut.Stop();
                    ti_nextStep.Start();
                }
                else
                {
                    mDataReceived.Invoke(sender, data, WMBus_Telegramm.calcRSSIINNOTAS);
                }
            }
            else
            {
                mDataReceived.Invoke(sender, data, WMBus_Telegramm.calcRSSIINNOTAS);
            }
        }

        /// <summary>
        /// openConnection opens the port name it is given, so this setting can be overridden there.
        /// </summary>
        public override void setComPort(string port)
        {
            serialPort.setCOMPort(port);
        }

        /// <summary>
        /// Blocks until the handshake ends. Four 0x3E bytes are needed: they answer the zero byte
        /// and steps 0, 1, 2 with steps 0, 1, 2, 3, and step 3 returns true without waiting for its
        /// reply. Three consecutive other bytes return false; a success resets that count.
        /// </summary>
        public override bool openConnection(string comport)
        {
            bool done = false;
            int countConfig = 0;
            int countInit = 0;
            int errorCount = 0;
            try
            {

                serialPort.setBaudrate(baudrate);
                serialPort.openCOMPort(comport);
                // Synchronous reads need the event off, and removing the handler keeps handshake
                // bytes from reaching subscribers; a new delegate removes it because delegates
                // compare by target and method.
                serialPort.setDataReceviedEvent(false);
                serialPort.mDataReceived -= new SerialCommunicator.DataReceived(dataReceived);
                // With a 200 ms read timeout, silence makes readByte throw into the inner catch,
                // so the loop keeps rechecking doConfig.
                serialPort.setReadTimeout(200);
                ti_timeOut_OpenConncetion.Start();
                countConfig = 0;
                errorCount = 0;
                doConfig = true;
                byte[] init = new byte[1];
                init[0] = 0x00;
                serialPort.sendData(init);

                while (doConfig)
                {
                    try
                    {
                        byte read = serialPort.readByte();
                        if (countConfig <= 3)
                        {
                            switch (read)
                            {
                                case 0x3E: //config #1 -> OMS-Mode
                                    #region case 0x3E
                                    ti_timeOut_OpenConncetion.Stop();
                                    // After the third acknowledgement the 3 s timer stays stopped,
                                    // because the fourth one ends the loop.
                                    if (countConfig <= 2)
                                    {
                                        ti_timeOut_OpenConncetion.Start();
                                    }
                                    errorCount = 0;
                                    sentConfigData(countConfig);
                                    countConfig++;
                                    if (countConfig > 3)
                                    {
                                        doConfig = false;
                                        done = true;
                                    }
                                    #endregion
                                    break;
                                default:
                                    #region default
                                    errorCount++;
                                    if (errorCount >= 3)
                                    {
                                        doConfig = false;
                                        done = false;
                                    }
                                    else
                                    {
                                        // Before the first acknowledgement the zero byte is
                                        // resent; later the current step is repeated.
                                        if (countConfig == 0)
                                        {
                                            serialPort.sendData(init);
                                        }
                                        else
                                        {
                                            sentConfigData(countConfig);
                                        }
                                    }
                                    #endregion
                                    break;
                            }
                        }
                        else
                        {
                            //Connectivitätskonfiguration erfolgreich
                            ti_timeOut_OpenConncetion.Stop();
                            done = true;
                            break;
                        }
                    }
                    catch
                    {
                        // Before any acknowledgement, the zero byte is resent at most four times;
                        // after that, silent reads just loop until the 3 s timer clears doConfig.
                        if (countConfig == 0)
                        {
                            if (countInit <= 3)
                            {
                                countInit++;
                                init[0] = 0x00;
                                serialPort.sendData(init);
                            }
                        }
                        else if (countConfig <= 3)
                        {
                            // Silence skips ahead. Example: a timeout with countConfig 3 makes it
                            // 4, sentConfigData(4) sends nothing, and the next byte read reaches
                            // the success branch.
                            countConfig++;
                            sentConfigData(countConfig);
                        }
                    }
                }
            }
            catch
            {
                done = false;
            }
            // Also runs after the outer catch, so event reception is restored even when opening
            // fails.
            serialPort.setReadTimeout(-1);
            serialPort.setDataReceviedEvent(true);
            // Removing before adding leaves exactly one subscription, whether or not the handshake
            // removed it and however often this method runs.
            serialPort.mDataReceived -= new SerialCommunicator.DataReceived(dataReceived);
            serialPort.mDataReceived += new SerialCommunicator.DataReceived(dataReceived);
            return done;
        }

        /// <summary>
        /// Sends the command for step 0 to 3; any other value sends nothing. Only step 2 depends on
        /// OMSMode: T2_MODE gives 0x02, S2_MODE or any other value gives 0x00.
        /// </summary>
        private void sentConfigData(int state)
        {
            byte[] sentdata = new byte[1];
            byte OMS = 0x00;
            if (OMSMode == Innotas_Radiocraft.T2_MODE)
            {
                OMS = 0x02;
            }
            else if (OMSMode == Innotas_Radiocraft.S2_MODE)
            {
                OMS = 0x00;
            }
            switch (state)
            {
                case 0: //Restart INNOTAS + Timeout-Warten danach von 3 Sekunden
                    #region case 0
                    sentdata = new byte[1];
                    sentdata[0] = 0x4D;
                    serialPort.sendData(sentdata);
                    break;
                    #endregion
                case 1: //Filter muss einfach so eingestellt werden
                    #region case 1
                    sentdata = new byte[11];
                    sentdata[0] = 0x36;
                    sentdata[1] = 0x04;
                    sentdata[2] = 0x3F;
                    sentdata[3] = 0x00;
                    sentdata[4] = 0x05;
                    sentdata[5] = 0x01;
                    sentdata[6] = 0x3A;
                    sentdata[7] = 0x01;
                    sentdata[8] = 0x04;
                    sentdata[9] = 0x00;
                    sentdata[10] = 0xFF;
                    serialPort.sendData(sentdata);
                    break;
                #endregion
                case 2:
                    #region case 2
                    sentdata = new byte[2];
                    sentdata[0] = 0x47;
                    sentdata[1] = OMS;
                    serialPort.sendData(sentdata);
                    break;
                #endregion
                case 3: //COM-Port Einstellung oder zurück in normalen Modus
                    #region case 3
                    sentdata = new byte[1];
                    sentdata[0] = 0x58;
                    serialPort.sendData(sentdata);
                    break;
                    #endregion
                default:
                    break;
            }
        }

        public override void closeConnection()
        {
            serialPort.closeCOMPort();
        }

        public override bool isConnectionOpen()
        {
            return serialPort.IsCOMPortOpen();
        }

        /// <summary>
        /// Stored as well, because openConnection re-applies this value before opening.
        /// </summary>
        public override void setBaudrate(int baudrate)
        {
            this.baudrate = baudrate;
            serialPort.setBaudrate(baudrate);
        }

        /// <summary>
        /// Resets the state and step counter before sending. If the port is closed nothing is sent,
        /// but the new mode is kept and used for step 2 by the next openConnection.
        /// </summary>
        public override void setMode(int mode)
        {
            if (mode != this.OMSMode)
            {
                communicationState = 1;
                setModeSteps = 0;
                OMSMode = mode;

                setOMSMode();
            }         
        }

        /// <summary>
        /// Sends nothing when the port is closed or OMSMode is neither T2_MODE nor S2_MODE; in that
        /// case communicationState stays at 1.
        /// </summary>
        private void setOMSMode()
        {
            if (serialPort.IsCOMPortOpen())
            {
                switch (OMSMode)
                {
                    case T2_MODE:
                        break;
                    case S2_MODE:
                        break;
                    default:
                        return;
                }
                byte[] stop = new byte[1];
                stop[0] = 0x00;
                serialPort.sendData(stop);
                ti_timeOut.Start();
            }
        }

        /// <summary>
        /// Returns two labels; their positions 0 and 1 are the values of T2_MODE and S2_MODE.
        /// </summary>
        public override String[] getModes()
        {
            string[] modes = new string[2];
            modes[0] = "T1 Mode";
            modes[1] = "S1 Mode";
            return modes;


        }

        /// <summary>
        /// Has no effect for this module; the same holds for the four overrides below.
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
