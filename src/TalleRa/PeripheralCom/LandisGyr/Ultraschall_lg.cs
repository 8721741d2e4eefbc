/*
 * Drives an ultrasonic meter over a serial line with an ASCII question-and-answer protocol. Each
 * public command method stores what it waits for in state, sets the port to currentBaudrate,
 * clears buffer and builds a telegram of zero preamble bytes, a short command text and CR LF; it
 * then starts the timeout timer and sends. Replies come in chunks through OnReceiveData, which
 * collects them until a '!' CR LF ending appears, maps the text to a LandisGyr_ERROR, reports it
 * with state to mDataReceived subscribers and resets state to standard. getDeviceState(true)
 * learns the mode: the timer handler retries other rate and preamble pairs on silence, and the
 * reply sets currentBaudrate, currentPreambel and intLG_State, which later commands read to choose
 * their rate and command text.
 */
using TalleRa.ES_Device_Communication;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Text;
using System.Timers;

namespace TalleRa.PeripheralCom.LandisGyr
{
    /// <summary>
    /// An instance serves one request at a time: state, buffer and the timer are shared by every
    /// command. A new command sent before the last reply arrives overwrites state and clears
    /// buffer, so any late reply is handled under the new state.
    /// </summary>
    public class Ultraschall_lg
    {
        #region Constant


        // Baudrates of device
        private const int BAUDRATE2400 = 2400;
        /// <summary>
        /// currentBaudrate only ever holds one of these two rates. 300 is used for the first probe
        /// of getDeviceState(true) and when the device reports Nb+; every other case uses 2400.
        /// </summary>
        private const int BAUDRATE300 = 300;

        // Preambels of telegramms
        public const int VP_NB_ME = 1;
        /// <summary>
        /// These are preamble ids, not lengths. getVorspann maps 1, 2 and 3 to zero-filled arrays
        /// of 40, 210 and 130 bytes, and any other id falls back to the 40-byte array.
        /// </summary>
        public const int VP_NB_OE = 2;
        public const int VP_Rb_Eb = 3;

        // Workstates of the devices
        public const int standard = 0;
        /// <summary>
        /// TIMEOUT and WORKING are never stored in state; they are only passed as the state
        /// argument of the timeout and per-chunk notifications.
        /// </summary>
        public const int TIMEOUT = 1;
        public const int WORKING = 2;
        /// <summary>
        /// The US_* values are held in state while a reply is outstanding. OnReceiveData handles
        /// US_STATE and US_GET_WHOLE_DATA each in its own way and treats all other values alike.
        /// </summary>
        public const int US_STATE = 3;
        public const int US_GET_EICH_MODE = 4;
        public const int US_SIMULATEFLOW = 5;
        public const int US_SETDEVICETONORMALFLOW = 6;
        public const int US_SETDEVICETOCLARBIRATEMODE = 7;
        public const int US_ENDQSIMULATION = 8;
        public const int US_SETCALIBRATIONSIGN = 9;
        /// <summary>
        /// US_GET_WHOLE_DATA (10) and US_READ_BENCHTEST_RESULTS (13) also serve as raw bytes. Every
        /// telegram ends with 13 then 10, ASCII carriage return and line feed, and OnReceiveData
        /// looks for that pair after '!' to detect a finished reply.
        /// </summary>
        public const int US_GET_WHOLE_DATA = 10;
        public const int US_SET_DATE = 11;
        public const int US_START_FLOWBENCHTEST = 12;
        public const int US_READ_BENCHTEST_RESULTS = 13;
        public const int US_START_VOLUMEBENCHTEST = 14;
        public const int US_STOP_BENCHTEST = 15;
        /// <summary>
        /// Besides naming a state, this value (16) is passed as the number base when
        /// analysAnswerForFlowValue converts a hex digit.
        /// </summary>
        public const int US_READ_PB_EB_DATA = 16;
        public const int US_SET_TIME = 17;
        public const int US_READ_DUTY_TELEGRAM = 18;
        public const int US_START_TEST_MODE_AUTOMATIC = 19;
        public const int US_MASTER_RESET = 20;
        public const int US_SEND_WAKE_UP_SEQUENZ = 21;

        // Possible error returns of the devices
        public const string COMMAND_OK = "0!";
        /// <summary>
        /// Replies are tested with string.Contains, so a code counts wherever it appears in the
        /// reply text. OnReceiveData checks 1! through ?! in the order declared here, and the first
        /// match wins.
        /// </summary>
        public const string SYNTAXFEHLER = "1!";
        public const string TELEGRAMM_NOT_DEFINED = "2!";
        public const string PSEUDOHEX_ZIFFER_ERWARTET = "3!";
        public const string CHAR_ZEICHEN_ERWARTET = "4!";
        public const string ENDEERKENNUNG_ERWARTET = "5!";
        public const string LF_ERWARTET = "6!";
        public const string CR_ERWARTET = "7!";
        public const string CR_LF_ERWARTET = "8!";
        public const string WEITERE_PARAMETER_ERWARTET = "9!";
        public const string STRING_ERWARTET = "A!";
        public const string IN_IN_Pb_NICHT_ZULAESSIG = "B!";
        public const string NOT_DEFINED = "C!";
        public const string PAUSE_ZWISCHEN_DEN_ZEICHEN_ZU_LANG = "D!";
        public const string VORSPANN_ZU_LANG = "E!";
        public const string IN_Nb_NICHT_ZULAESSIG = "F!";
        public const string COMMAND_NOT_WORKED = "?!";

        // Possible device workstates
        public const string US_LG_WORKING = "working";
        /// <summary>
        /// Message texts for the working and timeout notifications. The mode strings below are
        /// searched for in the reply to the '?' query, and the one found is kept in intLG_State.
        /// </summary>
        public const string US_LG_TIMEOUT = "TIMEOUT";
        public const string PB_PLUS = "Pb+";
        public const string Eb_MINUS = "Eb-";
        public const string Nb_PLUS = "Nb+";
        public const string Nb_MINUS = "Nb-";

        #endregion

        #region Variables

        // The serial port of this class
        private SerialCommunicator serialPort;

        // The delegate for any outside class, to receive the answers of the device
        public delegate void DataReceived(string message, int state, LandisGyr_ERROR error);
        /// <summary>
        /// Backing delegate for mDataReceived. It is null while nobody is subscribed, and the class
        /// invokes it directly.
        /// </summary>
        private DataReceived ah;

        /// <summary>
        /// The accessors swap in a combined delegate with a compare-and-swap loop, so two threads
        /// subscribing or unsubscribing at once do not drop each other's handler.
        /// </summary>
        public event DataReceived mDataReceived
        {
            add
            {
                DataReceived handler = this.ah;
                DataReceived comparand;
                do
                {
                    comparand = handler;
                    DataReceived value2 = (DataReceived)Delegate.Combine(comparand, value);
                    // CompareExchange returns the value it found in ah. If that equals comparand
                    // the swap took place and the loop ends; otherwise it retries with the newer
                    // list.
                    handler = System.Threading.Interlocked.CompareExchange<DataReceived>(ref this.ah, value2, comparand);
                }
                while (handler != comparand);
            }
            remove
            {
                DataReceived handler = this.ah;
                DataReceived comparand;
                do
                {
                    comparand = handler;
                    // Same retry loop as add. Removing a handler that was never added returns the
                    // list unchanged.
                    DataReceived value2 = (DataReceived)Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<DataReceived>(ref this.ah, value2, comparand);
                }
                while (handler != comparand);
            }
        }


        // A timeout which waits for an answer
        System.Timers.Timer timeout;

        // The bollean if it is the first try to write to device or not
        // Based on the bollean the system decides to toggle the baudrate between 300 or 2400 Baud
        bool timeoutFirstTime = true;

        // Preambels
        byte[] vorspan_VP_NB_ME;
        byte[] vorspan_VP_NB_OE;
        byte[] vorspan_VP_Rb_Eb;

        // Array of received bytes
        List<byte> buffer;

        // The state of the current work computation
        int state;

        // The baudrate the device is operating with at default
        int currentBaudrate = BAUDRATE300; 

        // The Preamble the device is using at default
        int currentPreambel = 1;

        // The state of the device
        string intLG_State = "";
        #endregion

        #region Communication Functions

        // Constructor
        public Ultraschall_lg()
        {
            // buffer collects reply bytes across OnReceiveData calls. Every command clears it, and
            // it is cleared again when a full reply is taken out or the timer fires.
            this.buffer = new List<byte>();

            //Creates preambels for serial communication
            this.createPreambels();

            // The port starts at 2400 baud while currentBaudrate starts at 300. Each command sets
            // the port to currentBaudrate before sending, so this first rate only lasts until the
            // first command. Frames use 7 data bits, even parity and two stop bits.
            this.serialPort = new SerialCommunicator();
            this.serialPort.setBaudrate(BAUDRATE2400);
            this.serialPort.setParity(Parity.Even);
            this.serialPort.setStopBits(StopBits.Two);
            this.serialPort.setDataBits(7);
            this.serialPort.mDataReceived += new SerialCommunicator.DataReceived(this.OnReceiveData);

            this.timeoutFirstTime = true;

            // 10 s is only the first interval. Each command sets its own before starting the
            // timer, except sendWakeUPSequenz, which keeps the last one. Elapsed runs on a
            // thread-pool thread because no SynchronizingObject is set.
            this.timeout = new System.Timers.Timer(10000);
            this.timeout.Elapsed += new ElapsedEventHandler(this.ti_timeout_tick);
        }

        // The preamles for serial communication
        private void createPreambels()
        {
            // The preambles are runs of 40, 210 and 130 zero bytes. getVorspann hands out these
            // same arrays, and the command builders only copy from them.
            this.vorspan_VP_NB_ME = new byte[40];
            for (int i = 0; i < this.vorspan_VP_NB_ME.Length; i++)
            {
                this.vorspan_VP_NB_ME[i] = 0;
            }

            this.vorspan_VP_NB_OE = new byte[210];
            for (int i = 0; i < this.vorspan_VP_NB_OE.Length; i++)
            {
                this.vorspan_VP_NB_OE[i] = 0;
            }

            this.vorspan_VP_Rb_Eb = new byte[130];
            for (int i = 0; i < this.vorspan_VP_Rb_Eb.Length; i++)
            {
                this.vorspan_VP_Rb_Eb[i] = 0;
            }
        }

        // Timeout method of the serial port, used to adapt to baudrate and preamble for serial communication (Timeout after 4 seconds)
        private void ti_timeout_tick(object sender, ElapsedEventArgs e)
        {
            // Any partial reply is dropped before a retry or a report, so a retry starts with an
            // empty buffer.
            this.buffer.Clear();
            this.timeout.Stop();
            switch (this.state)
            {
                case US_STATE:
                    // Only the state query retries. getDeviceState(true) sends at 300 baud with
                    // the 40-byte preamble. The first silence retries at 2400 with the 130-byte
                    // preamble; the second retries at 2400 with the 210-byte preamble and clears
                    // timeoutFirstTime; the third is reported as TIMEOUT. If a probe starts at
                    // 2400 with timeoutFirstTime still true, the first silence goes straight to
                    // the 210-byte step.
                    if (this.timeoutFirstTime)
                    {
                        if (this.currentBaudrate == BAUDRATE300)
                        {
                            // The 4 s interval applies to each retry, because
                            // getDeviceState(false) leaves the interval unchanged.
                            this.timeout.Interval = 4000;
                            this.currentBaudrate = BAUDRATE2400;
                            this.currentPreambel = Ultraschall_lg.VP_Rb_Eb;
                            // getDeviceState starts the timer again, so the next silence comes
                            // back to this handler.
                            this.getDeviceState(false);
                        }
                        else
                        {
                            // Cleared here so that this retry is the last one before TIMEOUT is
                            // reported.
                            this.timeoutFirstTime = false;
                            this.timeout.Interval = 4000;
                            this.currentBaudrate = BAUDRATE2400;
                            this.currentPreambel = Ultraschall_lg.VP_NB_OE;
                            this.getDeviceState(false);
                        }
                    }
                    else
                    {
                        // Gives up: subscribers receive the TIMEOUT text and code, and the
                        // instance returns to idle.
                        ah.Invoke(Ultraschall_lg.US_LG_TIMEOUT, Ultraschall_lg.TIMEOUT, LandisGyr_ERROR.TIMEOUT);
                        state = Ultraschall_lg.standard;
                    }
                    break;
                default:
                    // All other commands get no retry; a single silence is reported as a timeout.
                    ah.Invoke(Ultraschall_lg.US_LG_TIMEOUT, Ultraschall_lg.TIMEOUT, LandisGyr_ERROR.TIMEOUT);
                    state = Ultraschall_lg.standard;
                    break;
            }
        }

        // EventHandler, if new data is received by the serial port
        public void OnReceiveData(object sender, byte[] data)
        {
            // The timer is stopped for every chunk and restarted at the end while the reply is
            // incomplete. The interval therefore measures silence between chunks, not the time for
            // the whole reply.
            this.timeout.Stop();
            string answer = "";
            try
            {
                this.buffer.AddRange(data);

                // A reply is complete when the buffer ends in '!' (33), 13, 10, that is '!' CR LF.
                // For example, "0!" CR LF from a set command.
                if (this.buffer.Count >= 3 && (this.buffer[this.buffer.Count - 1] == Ultraschall_lg.US_GET_WHOLE_DATA) && (this.buffer[this.buffer.Count - 2] == Ultraschall_lg.US_READ_BENCHTEST_RESULTS) 
                    && (this.buffer[this.buffer.Count - 3] == 33))
                {
                    answer = new string(Encoding.ASCII.GetChars(this.buffer.ToArray(), 0, this.buffer.Count));
                    this.buffer.Clear();
                }

                // A reply also counts as complete when '!' CR LF is followed by exactly three more
                // bytes. Both checks look only at the end of the buffer. If the first check
                // already emptied the buffer, Count is 0 and this check is skipped.
                if (this.buffer.Count >= 6 && (this.buffer[this.buffer.Count - 4] == Ultraschall_lg.US_GET_WHOLE_DATA) && (this.buffer[this.buffer.Count - 5] == Ultraschall_lg.US_READ_BENCHTEST_RESULTS)
                    && (this.buffer[this.buffer.Count - 6] == 33))
                {
                    answer = new string(Encoding.ASCII.GetChars(this.buffer.ToArray(), 0, this.buffer.Count));
                    this.buffer.Clear();
                }

                // Once a whole-data reply starts arriving, the allowed silence rises to 60 s, up
                // from the 5 s that readWholeData set.
                if (this.state == Ultraschall_lg.US_GET_WHOLE_DATA)
                {
                    this.timeout.Interval = 60000;
                }
                // Sent for every chunk, complete or not, before any final result is reported.
                ah.Invoke(Ultraschall_lg.US_LG_WORKING, Ultraschall_lg.WORKING, LandisGyr_ERROR.WORKING);
            }
            catch
            {
                // Any exception in the block above, including one thrown from a handler of the
                // working notification, drops the chunk and the partial reply. The empty answer
                // then restarts the timer below.
                answer = "";
                this.buffer.Clear();
            }

            // Dispatch needs a full reply taken out in this call (answer set and buffer emptied)
            // and at least one subscriber. Otherwise the timer restarts and more bytes are
            // awaited.
            if ((buffer.Count == 0) && ah != null && !answer.Equals(""))
            {
                // state still names the command that was sent. It is reset to standard after the
                // switch, once the result has been reported.
                switch (this.state)
                {
                    case Ultraschall_lg.US_STATE:
                        intLG_State = "";
                        // The first of Pb+, Eb-, Nb+ and Nb- found in the reply wins. It sets the
                        // rate and preamble that every later command uses; Nb+ is the only mode
                        // that runs at 300 baud.
                        if (answer.Contains(Ultraschall_lg.PB_PLUS))
                        {
                            this.currentBaudrate = BAUDRATE2400;
                            this.currentPreambel = Ultraschall_lg.VP_Rb_Eb;
                            intLG_State = PB_PLUS;
                        }
                        else if (answer.Contains(Ultraschall_lg.Eb_MINUS))
                        {
                            this.currentBaudrate = BAUDRATE2400;
                            this.currentPreambel = Ultraschall_lg.VP_Rb_Eb;
                            intLG_State = Eb_MINUS;
                        }
                        else if (answer.Contains(Ultraschall_lg.Nb_PLUS))
                        {
                            this.currentBaudrate = BAUDRATE300;
                            this.currentPreambel = Ultraschall_lg.VP_NB_ME;
                            intLG_State = Nb_PLUS;
                        }
                        else if (answer.Contains(Ultraschall_lg.Nb_MINUS))
                        {
                            this.currentBaudrate = BAUDRATE2400;
                            this.currentPreambel = Ultraschall_lg.VP_NB_OE;
                            intLG_State = Nb_MINUS;
                        }
                        else
                        {
                            // No known mode found: intLG_State stays empty, and the rate and
                            // preamble from the last probe step stay in place.
                            ah.Invoke(answer, this.state, LandisGyr_ERROR.COMMAND_NOT_WORKED);
                            break;
                        }
                        ah.Invoke(answer, this.state, LandisGyr_ERROR.COMMAND_OK);
                        break;

                    case Ultraschall_lg.US_GET_WHOLE_DATA:
                        // '0!' is not tested here. A data reply with none of the error codes below
                        // is reported as COMMAND_OK. Because Contains searches the whole text, an
                        // error code appearing anywhere in the data counts as that error.
                        if (answer.Contains(Ultraschall_lg.SYNTAXFEHLER))
                        {
                            ah.Invoke(answer, this.state, LandisGyr_ERROR.SYNTAXFEHLER);
                        }
                        else if (answer.Contains(Ultraschall_lg.TELEGRAMM_NOT_DEFINED))
                        {
                            ah.Invoke(answer, this.state, LandisGyr_ERROR.TELEGRAMM_NOT_DEFINED);
                        }
                        else if (answer.Contains(Ultraschall_lg.PSEUDOHEX_ZIFFER_ERWARTET))
                        {
                            ah.Invoke(answer, this.state, LandisGyr_ERROR.PSEUDOHEX_ZIFFER_ERWARTET);
                        }
                        else if (answer.Contains(Ultraschall_lg.CHAR_ZEICHEN_ERWARTET))
                        {
                            ah.Invoke(answer, this.state, LandisGyr_ERROR.CHAR_ZEICHEN_ERWARTET);
                        }
                        else if (answer.Contains(Ultraschall_lg.ENDEERKENNUNG_ERWARTET))
                        {
                            ah.Invoke(answer, this.state, LandisGyr_ERROR.ENDEERKENNUNG_ERWARTET);
                        }
                        else if (answer.Contains(Ultraschall_lg.LF_ERWARTET))
                        {
                            ah.Invoke(answer, this.state, LandisGyr_ERROR.LF_ERWARTET);
                        }
                        else if (answer.Contains(Ultraschall_lg.CR_ERWARTET))
                        {
                            ah.Invoke(answer, this.state, LandisGyr_ERROR.CR_ERWARTET);
                        }
                        else if (answer.Contains(Ultraschall_lg.CR_LF_ERWARTET))
                        {
                            ah.Invoke(answer, this.state, LandisGyr_ERROR.CR_LF_ERWARTET);
                        }
                        else if (answer.Contains(Ultraschall_lg.WEITERE_PARAMETER_ERWARTET))
                        {
                            ah.Invoke(answer, this.state, LandisGyr_ERROR.WEITERE_PARAMETER_ERWARTET);
                        }
                        else if (answer.Contains(Ultraschall_lg.STRING_ERWARTET))
                        {
                            ah.Invoke(answer, this.state, LandisGyr_ERROR.STRING_ERWARTET);
                        }
                        else if (answer.Contains(Ultraschall_lg.IN_IN_Pb_NICHT_ZULAESSIG))
                        {
                            ah.Invoke(answer, this.state, LandisGyr_ERROR.IN_IN_Pb_NICHT_ZULAESSIG);
                        }
                        else if (answer.Contains(Ultraschall_lg.NOT_DEFINED))
                        {
                            ah.Invoke(answer, this.state, LandisGyr_ERROR.NOT_DEFINED);
                        }
                        else if (answer.Contains(Ultraschall_lg.PAUSE_ZWISCHEN_DEN_ZEICHEN_ZU_LANG))
                        {
                            ah.Invoke(answer, this.state, LandisGyr_ERROR.PAUSE_ZWISCHEN_DEN_ZEICHEN_ZU_LANG);
                        }
                        else if (answer.Contains(Ultraschall_lg.VORSPANN_ZU_LANG))
                        {
                            ah.Invoke(answer, this.state, LandisGyr_ERROR.VORSPANN_ZU_LANG);
                        }
                        else if (answer.Contains(Ultraschall_lg.IN_Nb_NICHT_ZULAESSIG))
                        {
                            ah.Invoke(answer, this.state, LandisGyr_ERROR.IN_Nb_NICHT_ZULAESSIG);
                        }
                        else if (answer.Contains(Ultraschall_lg.COMMAND_NOT_WORKED))
                        {
                            ah.Invoke(answer, this.state, LandisGyr_ERROR.COMMAND_NOT_WORKED);
                        }
                        else
                        {
                            ah.Invoke(answer, this.state, LandisGyr_ERROR.COMMAND_OK);
                        }
                        break;

                    default:
                        #region default swith, for all other answers

                        // For every other command '0!' is tested first, so a reply that contains
                        // it is reported OK even if it also contains another code.
                        if (answer.Contains(Ultraschall_lg.COMMAND_OK))
                        {
                            ah.Invoke(answer, this.state, LandisGyr_ERROR.COMMAND_OK);
                            switch (this.state)
                            {
                                // After a mode switch only the remembered mode changes.
                                // currentBaudrate and currentPreambel keep their old values until
                                // the next state query. Leaving Eb- records Nb-; leaving any other
                                // mode records Nb+.
                                case Ultraschall_lg.US_SETDEVICETONORMALFLOW:
                                    if (intLG_State.Contains(Eb_MINUS))
                                    {
                                        this.intLG_State = Nb_MINUS;
                                    }
                                    else
                                    {
                                        this.intLG_State = Nb_PLUS;
                                    }
                                    break;

                                case Ultraschall_lg.US_SETDEVICETOCLARBIRATEMODE:
                                    this.intLG_State = Ultraschall_lg.Eb_MINUS;
                                    break;
                            }

                            // This break leaves the outer switch and skips the error tests below;
                            // state is still reset after the switch.
                            break;
                        }

                        // Without '0!' the reply goes through the same ordered error-code search
                        // as the whole-data reply. A reply that matches none of the codes is still
                        // reported as COMMAND_OK.
                        if (answer.Contains(Ultraschall_lg.SYNTAXFEHLER))
                        {
                            ah.Invoke(answer, this.state, LandisGyr_ERROR.SYNTAXFEHLER);
                        }
                        else if (answer.Contains(Ultraschall_lg.TELEGRAMM_NOT_DEFINED))
                        {
                            ah.Invoke(answer, this.state, LandisGyr_ERROR.TELEGRAMM_NOT_DEFINED);
                        }
                        else if (answer.Contains(Ultraschall_lg.PSEUDOHEX_ZIFFER_ERWARTET))
                        {
                            ah.Invoke(answer, this.state, LandisGyr_ERROR.PSEUDOHEX_ZIFFER_ERWARTET);
                        }
                        else if (answer.Contains(Ultraschall_lg.CHAR_ZEICHEN_ERWARTET))
                        {
                            ah.Invoke(answer, this.state, LandisGyr_ERROR.CHAR_ZEICHEN_ERWARTET);
                        }
                        else if (answer.Contains(Ultraschall_lg.ENDEERKENNUNG_ERWARTET))
                        {
                            ah.Invoke(answer, this.state, LandisGyr_ERROR.ENDEERKENNUNG_ERWARTET);
                        }
                        else if (answer.Contains(Ultraschall_lg.LF_ERWARTET))
                        {
                            ah.Invoke(answer, this.state, LandisGyr_ERROR.LF_ERWARTET);
                        }
                        else if (answer.Contains(Ultraschall_lg.CR_ERWARTET))
                        {
                            ah.Invoke(answer, this.state, LandisGyr_ERROR.CR_ERWARTET);
                        }
                        else if (answer.Contains(Ultraschall_lg.CR_LF_ERWARTET))
                        {
                            ah.Invoke(answer, this.state, LandisGyr_ERROR.CR_LF_ERWARTET);
                        }
                        else if (answer.Contains(Ultraschall_lg.WEITERE_PARAMETER_ERWARTET))
                        {
                            ah.Invoke(answer, this.state, LandisGyr_ERROR.WEITERE_PARAMETER_ERWARTET);
                        }
                        else if (answer.Contains(Ultraschall_lg.STRING_ERWARTET))
                        {
                            ah.Invoke(answer, this.state, LandisGyr_ERROR.STRING_ERWARTET);
                        }
                        else if (answer.Contains(Ultraschall_lg.IN_IN_Pb_NICHT_ZULAESSIG))
                        {
                            ah.Invoke(answer, this.state, LandisGyr_ERROR.IN_IN_Pb_NICHT_ZULAESSIG);
                        }
                        else if (answer.Contains(Ultraschall_lg.NOT_DEFINED))
                        {
                            ah.Invoke(answer, this.state, LandisGyr_ERROR.NOT_DEFINED);
                        }
                        else if (answer.Contains(Ultraschall_lg.PAUSE_ZWISCHEN_DEN_ZEICHEN_ZU_LANG))
                        {
                            ah.Invoke(answer, this.state, LandisGyr_ERROR.PAUSE_ZWISCHEN_DEN_ZEICHEN_ZU_LANG);
                        }
                        else if (answer.Contains(Ultraschall_lg.VORSPANN_ZU_LANG))
                        {
                            ah.Invoke(answer, this.state, LandisGyr_ERROR.VORSPANN_ZU_LANG);
                        }
                        else if (answer.Contains(Ultraschall_lg.IN_Nb_NICHT_ZULAESSIG))
                        {
                            ah.Invoke(answer, this.state, LandisGyr_ERROR.IN_Nb_NICHT_ZULAESSIG);
                        }
                        else if (answer.Contains(Ultraschall_lg.COMMAND_NOT_WORKED))
                        {
                            ah.Invoke(answer, this.state, LandisGyr_ERROR.COMMAND_NOT_WORKED);
                        }
                        else
                        {
                            ah.Invoke(answer, this.state, LandisGyr_ERROR.COMMAND_OK);
                        }

                        #endregion
                        break;
                }
                // Back to idle. The timer stays stopped until the next command starts it.
                this.state = Ultraschall_lg.standard;
            }
            else
            {
                // The timer resumes with whatever interval is set, waiting for the next chunk.
                this.timeout.Start();
            }
        }

        #endregion

        #region Device Commands

        //Methods for the devices different commands 

        #region Commands in normal mode
        public void getDeviceState(bool initial)
        {
            // initial=true starts the probe at its first step. The timer handler calls this method
            // with false for the retries, which keeps the rate, preamble and 4 s interval it
            // chose.
            if (initial)
            {
                this.timeout.Interval = 5000;
                this.currentBaudrate = BAUDRATE300;
                this.currentPreambel = Ultraschall_lg.VP_NB_ME;
                this.timeoutFirstTime = true;
            }

            // Sets the work state of this class
            this.state = Ultraschall_lg.US_STATE;
            // Sets the baudrate for the serial port used in this class
            this.serialPort.setBaudrate(this.currentBaudrate);
            this.buffer.Clear();

            #region VIEW

            byte[] command;
            // With the 40-byte preamble the telegram is 43 bytes: 40 zeros, '?' (63), 13 and 10.
            byte[] preamble = this.getVorspann(this.currentPreambel);

            // Copies preamble array to command array
            command = new byte[preamble.Length + 3];
            // One byte fewer than the preamble is copied. That byte stays zero from allocation, so
            // the first preamble.Length bytes are zeros either way.
            Array.Copy(preamble, command, preamble.Length - 1);

            // Appends end telegram to command array
            command[command.Length - 3] = 63;

            // Appends end byte to command array
            command[command.Length - 2] = US_READ_BENCHTEST_RESULTS;
            command[command.Length - 1] = US_GET_WHOLE_DATA;

            #endregion

            timeout.Start();
            this.serialPort.sendData(command);
        }  

        public void getCalibrateState()
        {
            this.state = Ultraschall_lg.US_GET_EICH_MODE;
            this.serialPort.setBaudrate(this.currentBaudrate);
            this.buffer.Clear();

            #region VIEW

            byte[] command;
            byte[] preamble = this.getVorspann(this.currentPreambel);

            // Copies preamble array to command array
            command = new byte[preamble.Length + 4];
            Array.Copy(preamble, command, preamble.Length - 1);

            // Appends "P5" to command array
            command[command.Length - 4] = (byte)'P';
            command[command.Length - 3] = (byte)'5';

            // Appends end byte to command array
            command[command.Length - 2] = Ultraschall_lg.US_READ_BENCHTEST_RESULTS;
            command[command.Length - 1] = Ultraschall_lg.US_GET_WHOLE_DATA;

            // In Nb+ the query text is L0 instead of P5.
            if (this.intLG_State.Contains(Ultraschall_lg.Nb_PLUS))
            {
                // Appends "L0" to command array
                command[command.Length - 4] = (byte)'L';
                command[command.Length - 3] = (byte)'0';
            }

            #endregion

            // This query allows 10 s of silence, twice the usual 5 s.
            this.timeout.Interval = 10000;
            this.timeoutFirstTime = false;
            this.timeout.Start();
            this.serialPort.sendData(command);

            // Changes baudrate to get right answer if in Nb+
            if (intLG_State.Contains(Ultraschall_lg.Nb_PLUS))
            {
                this.serialPort.setBaudrate(BAUDRATE2400);
            }
        }

        public void readWholeData()
        {
            this.state = Ultraschall_lg.US_GET_WHOLE_DATA;
            this.serialPort.setBaudrate(this.currentBaudrate);
            this.buffer.Clear();

            #region VIEW

            byte[] command;
            byte[] preamble = this.getVorspann(this.currentPreambel);

            // Copies preamble array to command array
            command = new byte[preamble.Length + 4];
            Array.Copy(preamble, command, preamble.Length - 1);

            // Appends "L1" to command array
            command[command.Length - 4] = (byte)'L';
            command[command.Length - 3] = (byte)'1';

            // Appends end byte to command array
            command[command.Length - 2] = Ultraschall_lg.US_READ_BENCHTEST_RESULTS;
            command[command.Length - 1] = Ultraschall_lg.US_GET_WHOLE_DATA;

            #endregion

            this.timeout.Interval = 5000;
            this.timeoutFirstTime = false;
            this.timeout.Start();
            this.serialPort.sendData(command);

            // Changes baudrate to get right answer if in Nb+
            if ((intLG_State == Ultraschall_lg.Nb_PLUS) || (intLG_State == string.Empty))
            {
                this.serialPort.setBaudrate(BAUDRATE2400);
            }
        }

        // Functions run in NB+
        public void simulateFlow()
        {
            // Like every command here, no mode check is made; the telegram uses the rate and
            // preamble left by the last state query.
            this.state = Ultraschall_lg.US_SIMULATEFLOW;
            this.serialPort.setBaudrate(this.currentBaudrate);
            this.buffer.Clear();

            #region VIEW

            byte[] command;
            byte[] preamble = this.getVorspann(this.currentPreambel);

            // Copies preamble array to command array
            command = new byte[preamble.Length + 9];
            Array.Copy(preamble, command, preamble.Length - 1);

            // Appends "A703>80" to command array
            command[command.Length - 9] = (byte)'A';
            command[command.Length - 8] = (byte)'7';
            command[command.Length - 7] = (byte)'0';
            command[command.Length - 6] = (byte)'3';
            command[command.Length - 5] = (byte)'>';
            command[command.Length - 4] = (byte)'8';
            command[command.Length - 3] = (byte)'0';

            // Appends end byte to command array
            command[command.Length - 2] = Ultraschall_lg.US_READ_BENCHTEST_RESULTS;
            command[command.Length - 1] = Ultraschall_lg.US_GET_WHOLE_DATA;

            #endregion

            this.timeout.Interval = 5000;
            this.timeoutFirstTime = false;
            this.timeout.Start();
            this.serialPort.sendData(command);
        }

        // Setting device to normal flow mode
        public void setDeviceToNormalMode()
        {
            this.state = Ultraschall_lg.US_SETDEVICETONORMALFLOW;
            this.serialPort.setBaudrate(this.currentBaudrate);
            this.buffer.Clear();

            #region VIEW

            byte[] command;
            byte[] preamble = this.getVorspann(this.currentPreambel);

            // Copies preamble array to command array
            command = new byte[preamble.Length + 4];
            Array.Copy(preamble, command, preamble.Length - 1);

            // Appends "P0" to command array
            command[command.Length - 4] = (byte)'P';
            command[command.Length - 3] = (byte)'0';

            // Appends end byte to command array
            command[command.Length - 2] = Ultraschall_lg.US_READ_BENCHTEST_RESULTS;
            command[command.Length - 1] = Ultraschall_lg.US_GET_WHOLE_DATA;

            #endregion

            this.timeout.Interval = 5000;
            // timeoutFirstTime is read only in the state-query branch of the timer handler.
            // Setting it true here does not make this command retry; it lets a later
            // getDeviceState(false) probe again.
            this.timeoutFirstTime = true;
            this.timeout.Start();
            this.serialPort.sendData(command);
        }

        // Setting device to calibrate mode
        public void setDeviceToCalibrateMode()
        {
            // A '0!' reply makes OnReceiveData record Eb- as the mode, which setCalibrationSign,
            // setDate and setTime then read.
            this.state = Ultraschall_lg.US_SETDEVICETOCLARBIRATEMODE;
            this.serialPort.setBaudrate(this.currentBaudrate);
            this.buffer.Clear();

            #region VIEW

            byte[] command;
            byte[] preamble = this.getVorspann(this.currentPreambel);

            // Copies preamble array to command array
            command = new byte[preamble.Length + 4];
            Array.Copy(preamble, command, preamble.Length - 1);

            // Appends "K6" to command array
            command[command.Length - 4] = (byte)'K';
            command[command.Length - 3] = (byte)'6';

            // Appends end byte to command array
            command[command.Length - 2] = Ultraschall_lg.US_READ_BENCHTEST_RESULTS;
            command[command.Length - 1] = Ultraschall_lg.US_GET_WHOLE_DATA;

            #endregion

            this.timeout.Interval = 5000;
            this.timeoutFirstTime = false;
            this.timeout.Start();
            this.serialPort.sendData(command);
        }

        // Ending the simulation and going back to normal flow mode
        // Just runs in NB+
        public void endQSimulation()
        {
            this.state = Ultraschall_lg.US_ENDQSIMULATION;
            this.serialPort.setBaudrate(this.currentBaudrate);
            this.buffer.Clear();

            #region VIEW

            byte[] command;
            byte[] preamble = this.getVorspann(this.currentPreambel);

            // Copies preamble array to command array
            command = new byte[preamble.Length + 4];
            Array.Copy(preamble, command, preamble.Length - 1);

            // Appends "A8" to command array
            command[command.Length - 4] = (byte)'A';
            command[command.Length - 3] = (byte)'8';

            // Appends end byte to command array
            command[command.Length - 2] = Ultraschall_lg.US_READ_BENCHTEST_RESULTS;
            command[command.Length - 1] = Ultraschall_lg.US_GET_WHOLE_DATA;

            #endregion

            this.timeout.Interval = 5000;
            this.timeoutFirstTime = false;
            this.timeout.Start();
            this.serialPort.sendData(command);
        }

        // Setting the calibration seal to YES
        public void setCalibrationSign()
        {
            this.state = Ultraschall_lg.US_SETCALIBRATIONSIGN;
            this.serialPort.setBaudrate(this.currentBaudrate);
            this.buffer.Clear();

            #region VIEW

            byte[] command;
            byte[] preamble = this.getVorspann(this.currentPreambel);

            // Copies preamble array to command array
            command = new byte[preamble.Length + 4];
            Array.Copy(preamble, command, preamble.Length - 1);

            // Appends "K0" or "I3" to command array
            command[command.Length - 4] = (byte)'K';
            command[command.Length - 3] = (byte)'0';

            // Eb- and Pb+ send I3. Nb-, Nb+ and an unknown mode keep the K0 default, so the Nb-
            // branch writes the same two bytes again.
            if (this.intLG_State.Contains(Ultraschall_lg.Eb_MINUS))
            {
                command[command.Length - 4] = (byte)'I';
                command[command.Length - 3] = (byte)'3';
            }
            else if (this.intLG_State.Contains(Ultraschall_lg.PB_PLUS))
            {
                command[command.Length - 4] = (byte)'I';
                command[command.Length - 3] = (byte)'3';
            }
            else if (this.intLG_State.Contains(Ultraschall_lg.Nb_MINUS))
            {
                command[command.Length - 4] = (byte)'K';
                command[command.Length - 3] = (byte)'0';
            }

            // Appends end byte to command array
            command[command.Length - 2] = Ultraschall_lg.US_READ_BENCHTEST_RESULTS;
            command[command.Length - 1] = Ultraschall_lg.US_GET_WHOLE_DATA;

            #endregion

            this.timeout.Interval = 5000;
            this.timeoutFirstTime = false;
            this.timeout.Start();
            this.serialPort.sendData(command);
        }

        #endregion

        #region Commands in Path B
        /// <summary>
        ///  Invoked a flow simulation, after the device had been switched to path B.
        /// </summary>
        public void startFlowBenchtest()
        {
            this.state = Ultraschall_lg.US_START_FLOWBENCHTEST;
            this.serialPort.setBaudrate(this.currentBaudrate);
            this.buffer.Clear();

            #region VIEW

            byte[] command;
            byte[] preamble = this.getVorspann(this.currentPreambel);

            // Copies preamble array to command array
            command = new byte[preamble.Length + 4];
            Array.Copy(preamble, command, preamble.Length - 1);

            // Appends "P3" to command array
            command[command.Length - 4] = (byte)'P';
            command[command.Length - 3] = (byte)'3';

            // Appends end byte to command array
            command[command.Length - 2] = Ultraschall_lg.US_READ_BENCHTEST_RESULTS;
            command[command.Length - 1] = Ultraschall_lg.US_GET_WHOLE_DATA;

            #endregion

            this.timeout.Interval = 5000;
            this.timeoutFirstTime = false;
            this.timeout.Start();
            this.serialPort.sendData(command);
        }

        /// <summary>
        ///  Invoked after starting a flow simulation and the time when you are supposed to start the stopwatch is due.
        /// </summary>
        public void startVolumeBenchtest()
        {
            this.state = Ultraschall_lg.US_START_VOLUMEBENCHTEST;
            this.serialPort.setBaudrate(this.currentBaudrate);
            this.buffer.Clear();

            #region VIEW

            byte[] command;
            byte[] preamble = this.getVorspann(this.currentPreambel);

            // Copies preamble array to command array
            command = new byte[preamble.Length + 4];
            Array.Copy(preamble, command, preamble.Length - 1);

            // Appends "P1" to command array
            command[command.Length - 4] = (byte)'P';
            command[command.Length - 3] = (byte)'1';

            // Appends end byte to command array
            command[command.Length - 2] = Ultraschall_lg.US_READ_BENCHTEST_RESULTS;
            command[command.Length - 1] = Ultraschall_lg.US_GET_WHOLE_DATA;

            #endregion

            this.timeout.Interval = 5000;
            this.timeoutFirstTime = false;
            this.timeout.Start();
            this.serialPort.sendData(command);
        }

        /// <summary>
        ///  Forces the device to stop a benchtest.
        /// </summary>
        public void StopBenchTest()
        {
            this.state = Ultraschall_lg.US_STOP_BENCHTEST;
            this.serialPort.setBaudrate(this.currentBaudrate);
            this.buffer.Clear();

            #region VIEW

            byte[] command;
            byte[] preamble = this.getVorspann(this.currentPreambel);

            // Copies preamble array to command array
            command = new byte[preamble.Length + 4];
            Array.Copy(preamble, command, preamble.Length - 1);

            // Appends "P7" to command array
            command[command.Length - 4] = (byte)'P';
            command[command.Length - 3] = (byte)'7';

            // Appends end byte to command array
            command[command.Length - 2] = Ultraschall_lg.US_READ_BENCHTEST_RESULTS;
            command[command.Length - 1] = Ultraschall_lg.US_GET_WHOLE_DATA;

            #endregion

            this.timeout.Interval = 5000;
            this.timeoutFirstTime = false;
            this.timeout.Start();
            this.serialPort.sendData(command);
        }

        #endregion

        #region Telegram commands
        public void readDataTelegramm()
        {
            // Sends the same P5 text as getCalibrateState but leaves the port at currentBaudrate
            // for the reply. The reply is handled by the generic branch of OnReceiveData.
            this.state = Ultraschall_lg.US_READ_PB_EB_DATA;
            this.serialPort.setBaudrate(this.currentBaudrate);
            this.buffer.Clear();

            #region VIEW

            byte[] command;
            byte[] preamble = this.getVorspann(this.currentPreambel);

            // Copies preamble array to command array
            command = new byte[preamble.Length + 4];
            Array.Copy(preamble, command, preamble.Length - 1);

            // Appends "P5" to command array
            command[command.Length - 4] = (byte)'P';
            command[command.Length - 3] = (byte)'5';

            // Appends end byte to command array
            command[command.Length - 2] = Ultraschall_lg.US_READ_BENCHTEST_RESULTS;
            command[command.Length - 1] = Ultraschall_lg.US_GET_WHOLE_DATA;

            #endregion

            this.timeout.Interval = 10000;
            this.timeoutFirstTime = false;
            this.timeout.Start();
            this.serialPort.sendData(command);
        }

        /// <summary>
        ///  Reads the telegramm of all read-outable registers and informations of the dialog.
        /// </summary>
        public void readDutyTelegramm()
        {
            this.state = Ultraschall_lg.US_READ_DUTY_TELEGRAM;
            this.serialPort.setBaudrate(this.currentBaudrate);
            this.buffer.Clear();

            #region VIEW

            byte[] command;
            byte[] preamble = this.getVorspann(this.currentPreambel);

            // Copies preamble array to command array
            command = new byte[preamble.Length + 4];
            Array.Copy(preamble, command, preamble.Length - 1);

            // Appends L0 to command array
            command[command.Length - 4] = (byte)'L';
            command[command.Length - 3] = (byte)'0';

            // Appends end byte to command array
            command[command.Length - 2] = Ultraschall_lg.US_READ_BENCHTEST_RESULTS;
            command[command.Length - 1] = Ultraschall_lg.US_GET_WHOLE_DATA;

            #endregion

            this.timeout.Interval = 5000;
            this.timeoutFirstTime = false;
            this.timeout.Start();
            this.serialPort.sendData(command);

            // Sets the serial port back to 2400 baud if in Nb+, Nb- or unknown state
            if ((intLG_State == Ultraschall_lg.Nb_MINUS) || (intLG_State == Ultraschall_lg.Nb_PLUS) || (intLG_State == string.Empty))
            {
                this.serialPort.setBaudrate(BAUDRATE2400);
            }
        }

        /// <summary>
        ///  Writes a new date to the device.
        /// </summary>
        /// <param name="currentTime"></param>
        public void setDate(DateTime currentTime)
        {
            this.state = Ultraschall_lg.US_SET_DATE;
            this.serialPort.setBaudrate(this.currentBaudrate);
            this.buffer.Clear();

            // store Time and seperate components
            #region VIEW

            byte[] command;
            byte[] preamble = this.getVorspann(this.currentPreambel);

            // Copies preamble array to command array
            command = new byte[preamble.Length + 9];
            Array.Copy(preamble, command, preamble.Length - 1);

            // Appends date to command array
            string day = currentTime.Day.ToString("X2");
            string month = currentTime.Month.ToString("X2");
            string year = (currentTime.Year - 1900).ToString("X2");

            // Fallback bytes, used for any field whose parse throws. Fields parsed before a throw
            // keep their parsed bytes.
            byte tagHigh = (byte)'1', tagLow = (byte)'?', monatHigh = (byte)'8', jahrHigh = (byte)'7', jahrLow = (byte)'0';

            try
            {
                // Each hex digit d becomes the byte 0x30 + d, so 0-9 give '0'-'9' and A-F give ':'
                // ';' '<' '=' '>' '?'. Example: day 19 gives '1' '9'; year 7C gives '7' '<'.
                tagHigh = byte.Parse("3"+day.Substring(0,1), NumberStyles.HexNumber);
                tagLow = byte.Parse("3"+day.Substring(1,1), NumberStyles.HexNumber);
                // Only the low digit of the month is sent. Months 1 to 12 fit in one hex digit, so
                // March becomes '3'.
                monatHigh = byte.Parse("3"+month.Substring(1,1), NumberStyles.HexNumber);
                jahrHigh = byte.Parse("3"+year.Substring(0,1), NumberStyles.HexNumber);
                jahrLow = byte.Parse("3"+year.Substring(1,1), NumberStyles.HexNumber);
            }
            catch
            {
            }

            // If Nb+ or Nb-
            if ((intLG_State == Nb_MINUS) || (intLG_State == Nb_PLUS))
            {
                command[command.Length - 9] = (byte)'L';
                command[command.Length - 8] = (byte)'8';
                command[command.Length - 7] = tagHigh;
                command[command.Length - 6] = tagLow;
                command[command.Length - 5] = monatHigh;
                command[command.Length - 4] = jahrHigh;
                command[command.Length - 3] = jahrLow;

                // Appends end byte to command array
                command[command.Length - 2] = Ultraschall_lg.US_READ_BENCHTEST_RESULTS;
                command[command.Length - 1] = Ultraschall_lg.US_GET_WHOLE_DATA;
            }
            else if (intLG_State == Ultraschall_lg.Eb_MINUS) // If Eb-
            {
                command[command.Length - 9] = (byte)'A';
                command[command.Length - 8] = (byte)'>';
                command[command.Length - 7] = tagHigh;
                command[command.Length - 6] = tagLow;
                command[command.Length - 5] = monatHigh;
                command[command.Length - 4] = jahrHigh;
                command[command.Length - 3] = jahrLow;

                command[command.Length - 2] = Ultraschall_lg.US_READ_BENCHTEST_RESULTS;
                command[command.Length - 1] = Ultraschall_lg.US_GET_WHOLE_DATA;
            }

            #endregion

            this.timeout.Interval = 5000;
            this.timeoutFirstTime = false;
            this.timeout.Start();
            this.serialPort.sendData(command);
        }

        /// <summary>
        ///  Writes a new time to the device.
        /// </summary>
        /// <param name="currentTime"></param>
        public void setTime(DateTime currentTime)
        {
            this.state = Ultraschall_lg.US_SET_TIME;
            this.serialPort.setBaudrate(this.currentBaudrate);
            this.buffer.Clear();

            // store Time and seperate components
            #region VIEW

            byte[] command;
            byte[] preamble = this.getVorspann(this.currentPreambel);

            // Copies preamble array to command array
            command = new byte[preamble.Length + 8];
            Array.Copy(preamble, command, preamble.Length - 1);

            // Appends time to command array
            string std = (currentTime.Hour + 232).ToString("X2");
            string min = (currentTime.Minute + 196).ToString("X2");

            byte sHigh = (byte)'?', sLow = (byte)'4', mHigh = (byte)'<', mLow = (byte)'4';

            try
            {
                // Uses the same 0x30 + digit mapping as setDate: F6 becomes '?' '6' and E2 becomes
                // '>' '2'.
                sHigh = byte.Parse("3" + std.Substring(0, 1), NumberStyles.HexNumber);
                sLow = byte.Parse("3" + std.Substring(1, 1), NumberStyles.HexNumber);
                mHigh = byte.Parse("3" + min.Substring(0, 1), NumberStyles.HexNumber);
                mLow = byte.Parse("3" + min.Substring(1, 1), NumberStyles.HexNumber);
            }
            catch
            {
            }

            // IF Nb+ or Nb-
            if ((intLG_State == Nb_MINUS) || (intLG_State == Nb_PLUS))
            {
                command[command.Length - 8] = (byte)'L';
                command[command.Length - 7] = (byte)'7';
                command[command.Length - 6] = sHigh;
                command[command.Length - 5] = sLow;
                command[command.Length - 4] = mHigh;
                command[command.Length - 3] = mLow;

                command[command.Length - 2] = Ultraschall_lg.US_READ_BENCHTEST_RESULTS;
                command[command.Length - 1] = Ultraschall_lg.US_GET_WHOLE_DATA;
            }
            else if (intLG_State == Ultraschall_lg.Eb_MINUS) // If Eb-
            {
                command[command.Length - 8] = (byte)'A';
                command[command.Length - 7] = (byte)'=';
                command[command.Length - 6] = sHigh;
                command[command.Length - 5] = sLow;
                command[command.Length - 4] = mHigh;
                command[command.Length - 3] = mLow;

                command[command.Length - 2] = Ultraschall_lg.US_READ_BENCHTEST_RESULTS;
                command[command.Length - 1] = Ultraschall_lg.US_GET_WHOLE_DATA;
            }

            #endregion

            this.timeout.Interval = 5000;
            this.timeoutFirstTime = false;
            this.timeout.Start();
            this.serialPort.sendData(command);
        }
        #endregion

        #region Hidden Commands
        // Starts one shot testmode in Pb+ or Pb-
        // With command telegram                                                   
        public void startTestMode_withTelegram()
        {
            // The reply goes through the generic branch of OnReceiveData; this state value gets no
            // handling of its own.
            this.state = Ultraschall_lg.US_START_TEST_MODE_AUTOMATIC;
            this.serialPort.setBaudrate(this.currentBaudrate);
            this.buffer.Clear();

            #region VIEW

            byte[] command;
            byte[] preamble = this.getVorspann(this.currentPreambel);

            // Copies preamble array to command array
            command = new byte[preamble.Length + 11];
            Array.Copy(preamble, command, preamble.Length - 1);

            // Appends L<0000001 to command array
            command[command.Length - 11] = (byte)'L';
            command[command.Length - 10] = (byte)'<';
            command[command.Length - 9] = (byte)'0';
            command[command.Length - 8] = (byte)'0';
            command[command.Length - 7] = (byte)'0';
            command[command.Length - 6] = (byte)'0';
            command[command.Length - 5] = (byte)'0';
            command[command.Length - 4] = (byte)'0';
            command[command.Length - 3] = (byte)'1';

            // Appends end byte to command array
            command[command.Length - 2] = Ultraschall_lg.US_READ_BENCHTEST_RESULTS;
            command[command.Length - 1] = Ultraschall_lg.US_GET_WHOLE_DATA;

            #endregion

            this.timeout.Interval = 5000;
            this.timeoutFirstTime = false;
            this.timeout.Start();
            this.serialPort.sendData(command);
        }

        // Forcing reset of device from user
        public void MasterReset()
        {
            // A '0!' reply is reported as COMMAND_OK, and intLG_State is left unchanged.
            this.state = Ultraschall_lg.US_MASTER_RESET;
            this.serialPort.setBaudrate(this.currentBaudrate);
            this.buffer.Clear();

            #region VIEW

            byte[] command;
            byte[] preamble = this.getVorspann(this.currentPreambel);

            // Copies preamble array to command array
            command = new byte[preamble.Length + 4];
            Array.Copy(preamble, command, preamble.Length - 1);

            // Appends "A;" to command array
            command[command.Length - 4] = (byte)'A';
            command[command.Length - 3] = (byte)';';

            // Appends end byte to command array
            command[command.Length - 2] = Ultraschall_lg.US_READ_BENCHTEST_RESULTS;
            command[command.Length - 1] = Ultraschall_lg.US_GET_WHOLE_DATA;

            #endregion

            this.timeout.Interval = 5000;
            this.timeoutFirstTime = false;
            this.timeout.Start();
            this.serialPort.sendData(command);
        }

        // Sending wakeUp sequenz to device after wake up signal in Nb+
        public void sendWakeUPSequenz()
        {
            this.state = Ultraschall_lg.US_SEND_WAKE_UP_SEQUENZ;
            this.serialPort.setBaudrate(this.currentBaudrate);
            this.buffer.Clear();

            #region VIEW

            byte[] command;
            byte[] preamble = this.getVorspann(this.currentPreambel);

            // Copies preamble array to command array
            command = new byte[preamble.Length + 4];
            Array.Copy(preamble, command, preamble.Length - 1);

            // Appends wake up sequenz to command array
            command[command.Length - 4] = (byte)'L';
            command[command.Length - 3] = (byte)'5';

            // Appends end byte to command array
            command[command.Length - 2] = Ultraschall_lg.US_READ_BENCHTEST_RESULTS;
            command[command.Length - 1] = Ultraschall_lg.US_GET_WHOLE_DATA;

            #endregion

            // No interval is set here, so the timer runs with the previous one. For example, that
            // is 60 s if the last command was a whole-data read that got a reply.
            this.timeoutFirstTime = false;
            this.timeout.Start();
            this.serialPort.sendData(command);
        }
        #endregion

        #endregion

        #region Serial Communication Functions

        // Laying the Preamble into a byte array
        private byte[] getVorspann(int type)
        {
            // The returned array is the shared field itself. Callers only copy from it, so it
            // stays zero. The initial one-byte array is replaced on every path, and unknown ids
            // get the 40-byte preamble.
            byte[] preamble = new byte[1];

            switch (type)
            {
                case Ultraschall_lg.VP_NB_ME:
                    preamble = this.vorspan_VP_NB_ME;
                    break;

                case Ultraschall_lg.VP_NB_OE:
                    preamble = this.vorspan_VP_NB_OE;
                    break;

                case Ultraschall_lg.VP_Rb_Eb:
                    preamble = this.vorspan_VP_Rb_Eb;
                    break;

                default:
                    preamble = this.vorspan_VP_NB_ME;
                    break;
            }
            return preamble;
        }
        #endregion

        #region Analys Device Data

        // Method to analyse the answer for the Calibration Seal
        public string analysAnswerForCalibrationSign(string message)
        {
            string answer = string.Empty;
            string[] answerPars;
            string stringAnswer = string.Empty;

            int beginn = message.IndexOf("9.1(");
            int end = message.IndexOf(")9.2(");

            // The slice starts at the marker itself, so field 0 still holds "9.1(", and the status
            // value is field 5 after splitting on '&'.
            answer = message.Substring(beginn, end - beginn);

            answerPars = answer.Split('&');
            // No try block here: a missing marker, fewer than six fields, non-numeric text or a
            // value above 255 throws to the caller.
            Byte b = Convert.ToByte(int.Parse(answerPars[5]));
            // Only bit 0 is read. For example, 3 means the seal is set and 2 means it is not.
            if ((b & 0x01) > 0)
            {
                stringAnswer = "Eichsiegel gesetzt";
            }
            else if ((b & 0x01) == 0)
            {
                stringAnswer = "Eichsiegel nicht gesetzt";
            }

            return stringAnswer;
        }

        // Method to analyse the answer for the current flow volume
        public string analysAnswerForFlowValue(string message)
        {
            string answer;
            string flow = "-1";
            bool negativ = false;

            // +6 skips the six-character marker ")9.27(". A negative slice length makes Substring
            // throw; the catch then leaves "-1".
            int beginn = message.IndexOf(")9.27(") + 6;
            int end = message.IndexOf(")9.28");

            try
            {
                // Filter Answer
                // If answer has wrong lenght
                if ((end - beginn) > 20)
                {
                    flow = "-1";
                }
                else
                {
                    answer = message.Substring(beginn, end - beginn);

                    string[] bytes = new string[answer.Length];

                    int i = 0;

                    foreach (char c in answer)
                    {
                        // Each character's code is written as lowercase hex, for example ':'
                        // (0x3A) as "3a" and '7' as "37".
                        bytes[i] = (Convert.ToInt32(c)).ToString("x");
                        i++;
                    }

                    negativ = false;
                    // Sets answer by changing array into string
                    StringBuilder str = new StringBuilder();
                    for (int j = 0; j < answer.Length; j++)
                    {
                        // Keeping only the second hex digit reverses the 0x30 + d mapping used in
                        // setDate: "3a" gives 'a'. A character below 0x10 gives a one-digit
                        // string, Substring throws and the result stays "-1".
                        bytes[j] = bytes[j].Substring(1, 1);
                        str.Append(bytes[j]);

                        // Bit 3 of the first digit (digits 8 to f) marks the value as negative in
                        // two's complement.
                        if (j == 0)
                        {
                            ASCIIEncoding convert = new ASCIIEncoding();
                            Byte b = Convert.ToByte(bytes[j], Ultraschall_lg.US_READ_PB_EB_DATA);

                            if ((b & 0x08) > 0)
                            {
                                negativ = true;
                            }
                        }
                    }

                    // Example: "???>" gives fffe = 65534. The first digit f marks it negative, so
                    // 65534 - (1 << 16) = -2, giving -2 / 2500 = -0.0008. "0:;<" gives 0abc =
                    // 2748, or 1.0992. The result uses the current culture's decimal separator.
                    int value = Int32.Parse(str.ToString(), System.Globalization.NumberStyles.HexNumber);
                    if(negativ){
                        value -= 1 << (4 * str.Length);
                    }
                    // Sets differents sensit
                    flow = (value / 2500.00).ToString();
                }
            }
            catch
            {
            }
            return flow;
        }

        //Method to analyse the current volume
        public string analysAnswerForVolumeValue(string message)
        {
            string flow = "";
            // Takes the text between ")9.26(" and "*m3)9.27". More than 20 characters returns
            // "-1", while an exception (such as a negative length) returns the empty string.
            int beginn = message.IndexOf(")9.26(") + 6;
            int end = message.IndexOf("*m3)9.27");

            try
            {
                // Filter Answer
                // If answer has wrong lenght
                if ((end - beginn) > 20)
                {
                    flow = "-1";
                }
                else
                {
                    flow = message.Substring(beginn, end - beginn);
                    // The dot is replaced with a comma; getMeasurementRange instead parses
                    // dot-decimal text with en-US.
                    flow = flow.Replace('.', ',');
                }
            }
            catch
            {
            }
            return flow;
        }

        //Method to analyse the current firmware version
        public string analysAnswerForFirmwareVersin(string message)
        {
            string vorsortierung = "";
            string[] vorsortierung2;
            string fV = "-1.0";

            // +6 counts from the start of the five-character marker ")9.1(", so the slice begins
            // on the second character after '('.
            int beginn = message.IndexOf(")9.1(") + 6;
            int end = message.IndexOf(")9.2");

            try
            {
                // Filter Answer
                // If answer has wrong lenght
                if ((end - beginn) > 20)
                {
                    fV = "-1.0";
                }
                else
                {
                    // Any exception, or a slice longer than 20 characters, returns "-1.0";
                    // otherwise the value is the field at index 6 after splitting on '&'.
                    vorsortierung = message.Substring(beginn, end - beginn);
                    //  Firmwareversion & 340 Version & 1.7 & 000 & 04.05.2010
                    vorsortierung2 = (vorsortierung).Split('&');

                    if (vorsortierung2.Length >= 6)
                    {
                        fV = vorsortierung2[6];
                    }
                }
            }
            catch
            {
            }
            return fV;
        }

        //Method to analyse the current measurement range
        public double getMeasurementRange(string message)
        {
            double range = -1;

            // Reads the number between ")6.27(" and "*m3ph)".
            int beginn = message.IndexOf(")6.27(") + 6;
            int end = message.IndexOf("*m3ph)");

            try
            {
                // Filter Answer
                // If answer has wrong lenght
                if ((end - beginn) > 20)
                {
                    range = -1;
                }
                else
                {
                    // The en-US culture makes the dot the decimal separator whatever the machine
                    // culture; for example, "2.5" parses to 2.5. More than 20 characters or any
                    // exception returns -1.
                    range = Double.Parse(message.Substring(beginn, end - beginn), new CultureInfo("en-US"));
                }
            }
            catch
            {
                range = -1;
            }
            return range;
        }

        #endregion

        #region Port Functions

        // Opens Port of this serial device
        public bool OpenPort()
        {
            return this.serialPort.openCOMPort();
        }

        // Closes Port of this serial device
        public bool ClosePort()
        {
            return this.serialPort.closeCOMPort();
        }

        //Sets the baudrate of the used serial port of this class
        public void setBaudrate(int baudrate)
        {
            // Changes only the port. currentBaudrate is untouched, so the next command sets the
            // port back to it.
            this.serialPort.setBaudrate(baudrate);
        }

        // Sets the com port for this serial communication class
        public void setCOMPort(string port)
        {
            // If a port is open, close it
            if (this.serialPort.IsCOMPortOpen())
            {
                // An open port is closed before switching; this method does not reopen it, so
                // OpenPort is the call that opens the new port.
                this.serialPort.closeCOMPort();
            }
            this.serialPort.setCOMPort(port);
        }
        #endregion
    }
}
