/*
 * Drives a meter through a bench test as a state machine over the States_US_Flowtest values, with
 * every command going through the Ultraschall_lg device. Control runs in a loop: the tiNextStep
 * timer fires doStep, which sends the command for currentState. The device's reply comes back
 * through device_mDataReceived, which picks the next state. setNextStep then skips states the mode
 * doesn't use and either re-arms the timer or ends the run. Progress and errors go out through
 * mDataReceived as translated texts with a numeric code, and values read from the meter go out
 * through sendResult.
 */
using System;

namespace TalleRa.PeripheralCom.LandisGyr
{

    /// <summary>
    /// The run's progress lives in currentState and in flags that Start_Benchtest and
    /// setMeterToNormalMode reset, so an instance can be reused for several runs on the same
    /// device.
    /// </summary>
    public class Ultraschall_Steps_Volume_Flow
    {
        /// <summary>
        /// Raised with the current state, a translated text and a code; the code passed here is -1,
        /// 0, 1 or 2, and 1 comes with the timeout, abort and "not in test mode" texts.
        /// </summary>
        public delegate void DataReceived(States_US_Flowtest state, String message, int error);
        public event DataReceived mDataReceived;
        /// <summary>
        /// Receives the string from the device's flow or volume analysis, including "-1" when that
        /// analysis gives no value.
        /// </summary>
        public delegate void SendResult(String ergebnis);
        public event SendResult sendResult;

        private Ultraschall_lg landis_gyr;
        private System.Timers.Timer tiTimeoutTimer;
        private System.Timers.Timer tiNextStep;
        /// <summary>
        /// Compared with &lt; and moved with ++ and += in setNextStep and device_mDataReceived, so
        /// the declaration order of the enum values is part of the flow.
        /// </summary>
        private States_US_Flowtest currentState;
        /// <summary>
        /// When false, setNextStep skips GERAET_NACH_NORMALBETRIEB, so the meter is left in test
        /// mode at the end.
        /// </summary>
        private Boolean DeviceToNormalFlow;
        /// <summary>
        /// Counts consecutive "TIMEOUT" replies; any answer that gets past the early filters resets
        /// it to 0.
        /// </summary>
        private int timeoutCounter;
        private Boolean stopclicked;
        /// <summary>
        /// Set only after the date reply in CHECK_MODE_READY, so the time and date are set once
        /// before test mode is tried.
        /// </summary>
        private Boolean bDateTimeSet;
        /// <summary>
        /// Once true, a status reply without "Pb+" reports text 7 instead of trying
        /// ACTIVATE_TESTMODE again.
        /// </summary>
        private Boolean TrySetInTestMode;
        /// <summary>
        /// Failed activation attempts; the fourth failure (count above 3) sets TrySetInTestMode and
        /// stops further attempts.
        /// </summary>
        private int tryCounterForTestMode;
        private Boolean doDeviceSupportTelegramForTestMode;
        private US_LG_BENCH_TEST_MODE benchtestmode;
        /// <summary>
        /// Indexed directly by text number 1 to 32; index 0 is never filled.
        /// </summary>
        private String[] translations;

        /// <summary>
        /// Subscribes to the device's replies, so every answer from the meter reaches
        /// device_mDataReceived while this instance exists.
        /// </summary>
        public Ultraschall_Steps_Volume_Flow(Ultraschall_lg landis_gyr)
        {
            makeDefaultTranslation();
            // tiNextStep waits 300 ms before each step and is stopped in its own handler, so each
            // Start gives one doStep call.
            tiTimeoutTimer = new System.Timers.Timer(1000);
            tiTimeoutTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.tiTimeoutTimer_Elapsed);
            tiNextStep = new System.Timers.Timer(300);
            tiNextStep.Elapsed += new System.Timers.ElapsedEventHandler(this.tiNextStep_Elapsed);

            this.landis_gyr = landis_gyr;
            this.landis_gyr.mDataReceived += new Ultraschall_lg.DataReceived(device_mDataReceived);
            this.benchtestmode = US_LG_BENCH_TEST_MODE.UNDEFINED;
        }

        /// <summary>
        /// Resets every per-run flag and counter, then always starts by querying the device state;
        /// the first command goes out 300 ms later on a timer thread.
        /// </summary>
        public void Start_Benchtest(US_LG_BENCH_TEST_MODE benchtestmode, Boolean DeviceToNormalFlow)
        {
            this.timeoutCounter = 0;
            this.bDateTimeSet = false;
            this.TrySetInTestMode = false;
            this.tryCounterForTestMode = 0;
            this.doDeviceSupportTelegramForTestMode = false;
            this.benchtestmode = benchtestmode;
            this.DeviceToNormalFlow = DeviceToNormalFlow;
            this.stopclicked = false;
            this.currentState = States_US_Flowtest.STATUS_ERMITTELN;
            this.tiNextStep.Start();
        }

        /// <summary>
        /// Sets BENCH_TEST_FINISH directly, so setNextStep takes its end branch; because
        /// stopclicked is set, that branch reports the abort text (16, code 1) and not finishText.
        /// </summary>
        public void Stop_Benchtest()
        {
            this.stopclicked = true;
            this.landis_gyr.ClosePort();
            this.currentState = States_US_Flowtest.BENCH_TEST_FINISH;
            setNextStep();
        }

        /// <summary>
        /// Only acts while the run is waiting in PRUEFBETRIEB_BEREIT, where doStep sends no command
        /// and so no reply moves the machine on by itself.
        /// </summary>
        public void StartRealBenchtestIfRunning()
        {
            if (this.currentState == States_US_Flowtest.PRUEFBETRIEB_BEREIT)
            {
                this.currentState = States_US_Flowtest.PRUEFBETRIEB_STARTEN;
                setNextStep();
            }
        }

        /// <summary>
        /// Only acts in PRUEFBETRIEB_LAEUFT; the reply to the start command leaves the loop there
        /// without scheduling a step, so this call resumes it.
        /// </summary>
        public void StopRealBenchtestIfBenchTestIsRunning()
        {
            if (this.currentState == States_US_Flowtest.PRUEFBETRIEB_LAEUFT)
            {
                this.currentState = States_US_Flowtest.PRUEFBETRIEB_BEENDEN;
                setNextStep();
            }
        }

        /// <summary>
        /// Same reset as Start_Benchtest, but it forces DEVICE_TO_NORMAL_MODE and
        /// DeviceToNormalFlow so the status reply leads to GERAET_NACH_NORMALBETRIEB or straight to
        /// the end.
        /// </summary>
        public void setMeterToNormalMode()
        {
            this.stopclicked = false;
            this.timeoutCounter = 0;
            this.bDateTimeSet = false;
            this.doDeviceSupportTelegramForTestMode = false;
            this.TrySetInTestMode = false;
            this.tryCounterForTestMode = 0;
            this.DeviceToNormalFlow = true;
            this.benchtestmode = US_LG_BENCH_TEST_MODE.DEVICE_TO_NORMAL_MODE;
            this.currentState = States_US_Flowtest.STATUS_ERMITTELN;
            this.tiNextStep.Start();
        }


        private void tiTimeoutTimer_Elapsed(Object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Stopping first turns the auto-reset timer into a one-shot, so a slow doStep is not
        /// called again before the reply arrives.
        /// </summary>
        private void tiNextStep_Elapsed(Object sender, System.EventArgs e)
        {
            tiNextStep.Stop();
            doStep();
        }

        /// <summary>
        /// Only sends a command and a progress text; the state is moved on in device_mDataReceived
        /// once the device answers, not here.
        /// </summary>
        private void doStep()
        {
            switch (currentState)
            {
                case States_US_Flowtest.DATUM_SETZEN:
                    this.landis_gyr.setDate(DateTime.Now);
                    break;
                case States_US_Flowtest.UHRZEIT_SETZEN:
                    this.landis_gyr.setTime(DateTime.Now);
                    break;
                // The status reply is read in device_mDataReceived, where "Pb+", "Eb-" or "Nb-" in
                // the text decides the next state.
                case States_US_Flowtest.STATUS_ERMITTELN:
                    this.landis_gyr.getDeviceState(true);
                    sendmDataReceived(currentState, getTranslationText(18), 2);
                    break;
                case States_US_Flowtest.EICHSIEGEL_SETZEN:
                    this.landis_gyr.setCalibrationSign();
                    sendmDataReceived(currentState, getTranslationText(28), 2);
                    break;
                case States_US_Flowtest.ACTIVATE_TESTMODE:
                    this.landis_gyr.startTestMode_withTelegram();
                    sendmDataReceived(currentState, getTranslationText(31), 2);
                    break;
                // No device command is sent here, so no reply arrives and the run waits until
                // StartRealBenchtestIfRunning is called.
                case States_US_Flowtest.PRUEFBETRIEB_BEREIT:
                    sendmDataReceived(currentState, getTranslationText(17), -1);
                    break;
                // The progress text goes out before the command; in any mode other than
                // FLOW_BENCHTEST or VOLUME_BENCHTEST nothing is sent and no reply follows.
                case States_US_Flowtest.PRUEFBETRIEB_STARTEN:
                    if (this.benchtestmode == US_LG_BENCH_TEST_MODE.FLOW_BENCHTEST)
                    {
                        sendmDataReceived(currentState, getTranslationText(20), 2);
                        this.landis_gyr.startFlowBenchtest();
                    }
                    else if (this.benchtestmode == US_LG_BENCH_TEST_MODE.VOLUME_BENCHTEST)
                    {
                        sendmDataReceived(currentState, getTranslationText(21), 2);
                        this.landis_gyr.startVolumeBenchtest();
                    }
                    break;
                // StopBenchTest is sent in every mode; only the progress text depends on flow or
                // volume.
                case States_US_Flowtest.PRUEFBETRIEB_BEENDEN:
                    if (this.benchtestmode == US_LG_BENCH_TEST_MODE.FLOW_BENCHTEST)
                    {
                        sendmDataReceived(currentState, getTranslationText(22), 2);
                    }
                    else if (this.benchtestmode == US_LG_BENCH_TEST_MODE.VOLUME_BENCHTEST)
                    {
                        sendmDataReceived(currentState, getTranslationText(23), 2);
                    }
                    this.landis_gyr.StopBenchTest();
                    break;
                case States_US_Flowtest.ERGEBNISSE_AUSLESEN:
                    sendmDataReceived(currentState, getTranslationText(24), 2);
                    this.landis_gyr.readDataTelegramm();
                    break;
                case States_US_Flowtest.GERAET_NACH_NORMALBETRIEB: 
                    sendmDataReceived(currentState, getTranslationText(25), 2);
                    this.landis_gyr.setDeviceToNormalMode();
                    break;
                // Reached through device_mDataReceived after a CHECK_MODE_READY status reply; the
                // port is closed before the text is reported.
                case States_US_Flowtest.BENCH_TEST_FINISH:
                    this.landis_gyr.ClosePort();
                    sendmDataReceived(currentState, getTranslationText(26), 2);
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Called after each handled reply: it skips states the mode doesn't use, then either
        /// schedules the next doStep or ends the run and reports the result.
        /// </summary>
        private void setNextStep()
        {
            // Outside CHECK_MODE_READY, the time and date steps are skipped: UHRZEIT_SETZEN jumps
            // two enum positions and DATUM_SETZEN one. The order of these checks lets a jump land
            // on a later check.
            if (currentState == States_US_Flowtest.UHRZEIT_SETZEN && this.benchtestmode != US_LG_BENCH_TEST_MODE.CHECK_MODE_READY)
            {
                currentState += 2;
            }
            if (currentState == States_US_Flowtest.DATUM_SETZEN && this.benchtestmode != US_LG_BENCH_TEST_MODE.CHECK_MODE_READY)
            {
                currentState++;
            }
            // Checked after the skips above, so a jump that lands here is also skipped when the
            // meter should stay in test mode.
            if (currentState == States_US_Flowtest.GERAET_NACH_NORMALBETRIEB && !this.DeviceToNormalFlow)
            {
                currentState++;
            }
            // States before BENCH_TEST_FINISH re-arm the 300 ms timer. When the state is
            // unchanged, for example after "?!" or a timeout, this repeats the same command.
            if (currentState < States_US_Flowtest.BENCH_TEST_FINISH)
            {
                this.tiNextStep.Start();
            }
            else
            {
                landis_gyr.ClosePort();
                // A run ended by Stop_Benchtest reports the abort; any other end reports the
                // mode's own finish text.
                if (this.stopclicked)
                {
                    sendmDataReceived(currentState, getTranslationText(16), 1);
                }
                else
                {
                    finishText();
                }
            }

        }

        /// <summary>
        /// The text depends on the mode, and every finish is reported with code 0: ready for check,
        /// back in normal mode, or test finished.
        /// </summary>
        private void finishText()
        {
            if (this.benchtestmode == US_LG_BENCH_TEST_MODE.CHECK_MODE_READY)
            {
                sendmDataReceived(currentState, getTranslationText(17), 0);
            }
            else if (this.benchtestmode == US_LG_BENCH_TEST_MODE.DEVICE_TO_NORMAL_MODE)
            {
                sendmDataReceived(currentState, getTranslationText(27), 0);
            }
            else
            {
                sendmDataReceived(currentState, getTranslationText(3), 0);
            }
        }

        /// <summary>
        /// Filters first: null and "working" are ignored; "TIMEOUT" and "?!" repeat the current
        /// step; "0!" is handled like any other answer. Every answer that gets past these is
        /// handled for currentState and ends in setNextStep, except the reply to
        /// PRUEFBETRIEB_STARTEN.
        /// </summary>
        private void device_mDataReceived(String message, int state, LandisGyr_ERROR error)
        {
            if (message == null)
            {
                return;
            }
            if (message != null && message.TrimEnd().Equals("0!"))
            {
                //gut, noch versuchen auszulesen
            }
            else
            {
                if (message != null && message.Equals("working"))
                {
                    return;
                }
                // Outside PRUEFBETRIEB_BEENDEN every timeout is reported. While stopping, the
                // first two in a row are silent and the third reports text 5; after every timeout
                // the same step is re-sent.
                if (message != null && message.Equals("TIMEOUT"))
                {
                    this.timeoutCounter++;
                    if (this.currentState == States_US_Flowtest.PRUEFBETRIEB_BEENDEN)
                    {

                        if (this.timeoutCounter > 2)
                        {
                            sendmDataReceived(currentState, getTranslationText(5), 1);
                        }
                    }
                    else
                    {
                        sendmDataReceived(currentState, getTranslationText(5), 1);
                    }
                    setNextStep();
                    return;
                }
                // A "?!" reply leaves the state unchanged and re-sends the same command after 300
                // ms.
                if (message != null && message.TrimEnd().Equals("?!"))
                {
                    setNextStep();
                    return;
                }
            }
            // Reached only by an answer that is not a timeout, so the next timeout count starts at
            // 1 again.
            this.timeoutCounter = 0;
            // "Pb+" means the meter is ready for the test. The mode then picks the next state:
            // ready-and-wait for flow or volume, normal mode, or finish for CHECK_MODE_READY. In
            // any other mode the state stays and the status is polled again.
            if (this.currentState == States_US_Flowtest.STATUS_ERMITTELN)
            {
                if (message.Contains("Pb+"))
                {
                    sendmDataReceived(currentState, getTranslationText(2), 0);
                    if (this.benchtestmode == US_LG_BENCH_TEST_MODE.FLOW_BENCHTEST || this.benchtestmode == US_LG_BENCH_TEST_MODE.VOLUME_BENCHTEST)
                    {
                        currentState = States_US_Flowtest.PRUEFBETRIEB_BEREIT;
                    }
                    else
                    {
                        if (this.benchtestmode == US_LG_BENCH_TEST_MODE.DEVICE_TO_NORMAL_MODE)
                        {
                            currentState = States_US_Flowtest.GERAET_NACH_NORMALBETRIEB;
                        }
                        else
                        {
                            if (this.benchtestmode == US_LG_BENCH_TEST_MODE.CHECK_MODE_READY)
                            {
                                sendmDataReceived(currentState, getTranslationText(10), 0);
                                currentState = States_US_Flowtest.BENCH_TEST_FINISH;
                            }
                        }
                    }
                }
                else
                {
                    // "Eb-" or "Nb-" sends the run to EICHSIEGEL_SETZEN; its reply returns here to
                    // query the status again.
                    if (message.Contains("Eb-") || message.Contains("Nb-"))
                    {
                        currentState = States_US_Flowtest.EICHSIEGEL_SETZEN;
                    }
                    else
                    {
                        // In CHECK_MODE_READY the order is time and date first, then test mode
                        // activation, then repeated reports that the button must be held. The
                        // state stays STATUS_ERMITTELN, so polling goes on until "Pb+" appears.
                        if (this.benchtestmode == US_LG_BENCH_TEST_MODE.CHECK_MODE_READY)
                        {
                            if (!this.bDateTimeSet)
                            {
                                currentState = States_US_Flowtest.UHRZEIT_SETZEN;
                            }
                            else
                            {
                                if (!this.TrySetInTestMode)
                                {
                                    currentState = States_US_Flowtest.ACTIVATE_TESTMODE;
                                }
                                else
                                {
                                    // Text 32 is added only when the activation telegram was
                                    // rejected, since doDeviceSupportTelegramForTestMode is set
                                    // only on a COMMAND_OK answer.
                                    if (this.doDeviceSupportTelegramForTestMode)
                                    {
                                        sendmDataReceived(currentState, getTranslationText(7), 1);
                                    }
                                    else
                                    {
                                        sendmDataReceived(currentState, getTranslationText(7) + " "+getTranslationText(32), 1);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // In DEVICE_TO_NORMAL_MODE a meter without "Pb+" needs no reset, so
                            // the run ends right away.
                            if (this.benchtestmode == US_LG_BENCH_TEST_MODE.DEVICE_TO_NORMAL_MODE)
                            {
                                currentState = States_US_Flowtest.BENCH_TEST_FINISH;
                            }
                            else
                            {
                                if (!this.TrySetInTestMode)
                                {
                                    currentState = States_US_Flowtest.ACTIVATE_TESTMODE;
                                }
                                else
                                {
                                    sendmDataReceived(currentState, getTranslationText(7), 1);
                                }
                            }

                        }
                    }
                }
            }
            else if (this.currentState == States_US_Flowtest.EICHSIEGEL_SETZEN)
            {
                currentState = States_US_Flowtest.STATUS_ERMITTELN;
            }
            else if (this.currentState == States_US_Flowtest.UHRZEIT_SETZEN)
            {
                sendmDataReceived(currentState, getTranslationText(8), -1);
                // One enum position on from UHRZEIT_SETZEN; this is reached only in
                // CHECK_MODE_READY, because setNextStep skips the time step in the other modes.
                currentState += 1;
            }
            else if (this.currentState == States_US_Flowtest.DATUM_SETZEN)
            {
                sendmDataReceived(currentState, getTranslationText(9), -1);
                // In CHECK_MODE_READY the date step marks time and date as done and goes back to
                // the status query, so the next status reply moves on to test mode activation.
                if (this.benchtestmode != US_LG_BENCH_TEST_MODE.CHECK_MODE_READY)
                {
                    currentState++;
                }
                else
                {
                    this.bDateTimeSet = true;
                    currentState = States_US_Flowtest.STATUS_ERMITTELN;
                }
            }
            else if (this.currentState == States_US_Flowtest.ACTIVATE_TESTMODE)
            {
                // Each answer is followed by a new status query, which is where "Pb+" shows
                // whether activation worked. Example: four non-OK answers raise
                // tryCounterForTestMode to 4, above 3, so TrySetInTestMode stops any fifth try.
                if (this.benchtestmode == US_LG_BENCH_TEST_MODE.CHECK_MODE_READY || this.benchtestmode == US_LG_BENCH_TEST_MODE.FLOW_BENCHTEST || this.benchtestmode == US_LG_BENCH_TEST_MODE.VOLUME_BENCHTEST)
                {
                    if (error == LandisGyr_ERROR.COMMAND_OK)
                    {
                        sendmDataReceived(currentState, getTranslationText(29), -1);
                        this.doDeviceSupportTelegramForTestMode = true;
                        this.TrySetInTestMode = true;
                    }
                    else
                    {
 
                        sendmDataReceived(currentState, getTranslationText(30), -1);
                        this.doDeviceSupportTelegramForTestMode = false;
                        this.tryCounterForTestMode++;
                    }
                    if (this.tryCounterForTestMode > 3)
                    {
                        this.TrySetInTestMode = true;
                    }
                    currentState = States_US_Flowtest.STATUS_ERMITTELN;
                }
                else
                {
                    // Other modes just move one enum position on without a new status query.
                    currentState++;
                }
            }
            else
            {
                if (this.currentState == States_US_Flowtest.PRUEFBETRIEB_STARTEN)
                {
                    if (this.benchtestmode == US_LG_BENCH_TEST_MODE.FLOW_BENCHTEST)
                    {
                        sendmDataReceived(currentState, getTranslationText(11), 0);
                    }
                    else if (this.benchtestmode == US_LG_BENCH_TEST_MODE.VOLUME_BENCHTEST)
                    {
                        sendmDataReceived(currentState, getTranslationText(12), 0);
                    }
                    // Returns before setNextStep, so no step is scheduled; the loop waits in the
                    // next state until StopRealBenchtestIfBenchTestIsRunning or Stop_Benchtest.
                    currentState += 1;
                    return;
                }
                else
                {
                    // Replies while the test runs only give text 13 and fall through to
                    // setNextStep, which re-arms the timer for the current state.
                    if (this.currentState == States_US_Flowtest.PRUEFBETRIEB_LAEUFT)
                    {
                            sendmDataReceived(currentState, getTranslationText(13), 2);
                    }
                    else
                    {
                        if (this.currentState == States_US_Flowtest.PRUEFBETRIEB_BEENDEN)
                        {
                            if (this.benchtestmode == US_LG_BENCH_TEST_MODE.FLOW_BENCHTEST)
                            {
                                sendmDataReceived(currentState, getTranslationText(14), 0);
                            }
                            else if (this.benchtestmode == US_LG_BENCH_TEST_MODE.VOLUME_BENCHTEST)
                            {
                                sendmDataReceived(currentState, getTranslationText(15), 0);
                            }
                            currentState++;
                        }
                        else
                        {
                            // "-1" from the analysis leaves the state unchanged, so setNextStep
                            // asks for the data telegram again. The state is advanced before text
                            // 4 is sent, so the event carries the next state.
                            if (this.currentState == States_US_Flowtest.ERGEBNISSE_AUSLESEN)
                            {
                                String ret ="";
                                if (this.benchtestmode == US_LG_BENCH_TEST_MODE.FLOW_BENCHTEST)
                                {
                                    ret = this.landis_gyr.analysAnswerForFlowValue(message);
                                    if (!ret.Equals("-1"))
                                    {
                                        currentState++;
                                        sendmDataReceived(currentState, getTranslationText(4), 0);
                                    }
                                }
                                else if (this.benchtestmode == US_LG_BENCH_TEST_MODE.VOLUME_BENCHTEST)
                                {
                                    ret = this.landis_gyr.analysAnswerForVolumeValue(message);
                                    if (!ret.Equals("-1"))
                                    {
                                        currentState++;
                                        sendmDataReceived(currentState, getTranslationText(4), 0);
                                    }
                                }
                                // Raised on every reply in this state, also for "-1", and with an
                                // empty string when the mode is neither flow nor volume.
                                if (this.sendResult != null)
                                {
                                    this.sendResult(ret.ToString());
                                }
                            }
                            else
                            {
                                if (this.currentState == States_US_Flowtest.GERAET_NACH_NORMALBETRIEB)
                                {
                                    sendmDataReceived(currentState, getTranslationText(1), 0);
                                    // Text 1 is reported on any reply, but the state moves on only
                                    // for COMMAND_OK or SYNTAXFEHLER; any other error code
                                    // re-sends the normal-mode command.
                                    if(error.Equals(LandisGyr_ERROR.COMMAND_OK) || error.Equals(LandisGyr_ERROR.SYNTAXFEHLER))
                                    {
                                        currentState++;
                                    }
                                }
                                else
                                {
                                    if (this.currentState == States_US_Flowtest.BENCH_TEST_FINISH)
                                    {
                                        finishText();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Every state handled above ends here, so even a reply that changes nothing
            // re-schedules the current step.
            setNextStep();
        }

        /// <summary>
        /// Does nothing when no handler is subscribed; handlers run on the timer or device thread
        /// that raised the reply.
        /// </summary>
        private void sendmDataReceived(States_US_Flowtest currentState, String message, int error)
        {
            if (this.mDataReceived != null)
            {
                this.mDataReceived(currentState, message, error);
            }
        }

        /// <summary>
        /// Builds the default German texts at indexes 1 to 32; getTranslationText and setLanguage
        /// use the same numbering.
        /// </summary>
        private void makeDefaultTranslation()
        {
            translations = new string[33];

            translations[1] = "Gerät nach Normalbetrieb gesetzt";
            translations[2] =  "Gerät bereit zur Prüfung";
            translations[3] =  "Prüfung beendet";
            translations[4] =  "Ergebnis ausgelesen";
            translations[5] =  "Gerät Antwortet nicht! COM Port kontrollieren, Optokopf kontrollieren, gegebenenfalls drehen, Taste drücken";
            translations[6] =  "Gerät im Prüfbetrieb";
            translations[7] =  "Gerät nicht im Prüfbetrieb, bitte Taste 5 Sekunden gedrückt halten";
            translations[8] =  "aktuelle Uhrzeit gesetzt";
            translations[9] =  "aktuelles Datum gesetzt";
            translations[10] =  "Gerät bereit zur Prüfung";
            translations[11] =  "Prüfbetrieb für Durchfluss gestartet";
            translations[12] =  "Prüfbetrieb für Volumen gestartet";
            translations[13] =  "Prüfbetrieb läuft....";
            translations[14] =  "Prüfbetrieb Durchfluss beendet";
            translations[15] =  "Prüfbetrieb Volumen beendet";
            translations[16] =  "Prüfung abgebrochen!";
            translations[17] =  "Gerät bereit zur Prüfung";
            translations[18] =  "Ermittle Gerätezustand...";
            translations[19] =  "Prüfbetrieb bereit... warte bis alle bereit sind";
            translations[20] =  "Prüfbetrieb Durchluss starten...";
            translations[21] =  "Prüfbetrieb Volumen starten...";
            translations[22] =  "Prüfbetrieb Durchfluss beenden...";
            translations[23] =  "Prüfbetrieb Volumen beenden...";
            translations[24] =  "lese Ergebnisse....";
            translations[25] =  "Gerät nach Normalbetrieb setzen...";
            translations[26] =  "beende Durchflusstest...";
            translations[27] =  "Gerät im Normalbetrieb";
            translations[28] =  "Eichsiegel setzen...";
            translations[29] =  "Testmodus über Telegram aktiviert";
            translations[30] =  "Automatische aktvierung des Testmoduses nicht möglich bei diesem Gerät. Bitte manuell aktivieren";
            translations[31] =  "sende Telegram um in Testmodus zu gehen";
            translations[32] =  "Gerät unterstützt automatischen Testmodus nicht!";
        }

        /// <summary>
        /// An index outside the array, or a null array after setLanguage(null), is caught and
        /// returns "undefined". Index 0 or an unset entry returns null.
        /// </summary>
        private String getTranslationText(int text)
        {
            try
            {
                return this.translations[text];
            }
            catch 
            {
                return "undefined";
            }
        }

        /// <summary>
        /// Replaces the whole table by reference, so the array must use the same index numbers; a
        /// shorter array gives "undefined" for the missing indexes.
        /// </summary>
        public void setLanguage(String[] translations)
        {
            this.translations = translations;
        }


    }
}
