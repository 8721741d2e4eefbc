using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;

namespace TalleRa.StateMachine
{
    /// <summary>
    /// States here are plain int keys of testSteps, taken in ascending key order. StateEntered
    /// receives the string stored under the key, while stepName is only the key number.
    /// </summary>
    public abstract class StateMachine_v2
    {
        #region Konstruktor/Destructor

        protected StateMachine_v2()
        {

        }

        #endregion

        #region JobHandling

        /// <summary>
        /// to stop testprocceding
        /// </summary>
        bool goOn;
        #endregion

        #region Property's

        /// <summary>
        /// Text für Fehlermeldung
        /// </summary>
        public string errorText { get; set; }
        /// <summary>
        /// steptimer stop in testmode
        /// </summary>
        public bool testMode { get; set; }
        /// <summary>
        /// Counter für mögliche Wiederholung vom aktuell Step bei Timeout
        /// </summary>
        public int mbRetry { get; set; }

        #endregion

        #region thrownHandles

        /// <summary>
        /// Event für Testabschluss
        /// </summary>
        public event testFinished TestFinished;

        /// <summary>
        /// Event für Nachricht das Schritt zur Testdurchführung erreicht wurde
        /// </summary>
        public event stepAdvance StepAdvance;

        /// <summary>
        /// Event für Statuswechsel der StateMachine
        /// </summary>
        public event stateEntered StateEntered;

        /// <summary>
        /// Event wenn MBus-Telegramm empfangen wurde
        /// </summary>
        public abstract event dataReceived DataReceived;

        #endregion

        #region Timerhandling

        /// <summary>
        /// Timer für die Statemachine
        /// </summary>
        protected System.Timers.Timer stateTimer;
        /// <summary>
        /// timer to retry a step
        /// </summary>
        protected System.Timers.Timer retryTimer;

        /// <summary>
        /// Kommunikations-Timeout-Timer
        /// </summary>
        protected System.Timers.Timer timeoutTimer;

        #endregion

        #region protected Property§System.Collections.Generic.

        /// <summary>
        /// Buffer für Testschritte
        /// </summary>
        public SortedList<int, string> testSteps { get; set; }

        /// <summary>
        /// aktueller Test
        /// </summary>
        public int CurrentState { get; set; }

        #endregion

        #region portected functions

        /// <summary>
        /// Steuern über Statemachine
        /// </summary>
        public void Start()
        {
            // An existing step list survives Start; only a missing one is replaced by an empty
            // list.
            if (testSteps == null) testSteps = new SortedList<int, string>();
            CurrentState = 0;

            // One-shot timers are created fresh on each Start: state 100 ms, retry 50 ms,
            // communication timeout 5 s.
            stateTimer = new Timer(100);
            stateTimer.AutoReset = false;
            stateTimer.Elapsed += new ElapsedEventHandler(this.stateTimer_Elapsed);

            retryTimer = new Timer(50);
            retryTimer.AutoReset = false;
            retryTimer.Elapsed += new ElapsedEventHandler(this.retryTimer_Elapsed);

            timeoutTimer = new System.Timers.Timer(5000);
            timeoutTimer.AutoReset = false;
            timeoutTimer.Elapsed += new ElapsedEventHandler(this.timeoutTimer_Elapsed);
        }

        /// <summary>
        /// Starten eines Testablauf ohne Timer starten
        /// </summary>
        public void startTest(bool testModus)
        {
            if (!testModus)
            {
                testMode = false;
                Start();
            }

            goOn = true;
            mbRetry = 0;

            // The test starts at the lowest key. An empty testSteps makes First throw, and with
            // testModus true, testSteps must already be set.
            CurrentState = testSteps.First().Key;
            performStep(CurrentState);
        }

        /// <summary>
        /// Aktiviert den stateTimer
        /// </summary>
        public void startStateTimer()
        {
            stateTimer.Start();
        }

        /// <summary>
        /// Stoppen eines Tests
        /// </summary>
        public void stopTest()
        {
            goOn = false;
            timeoutTimer.Stop();
            stateTimer.Stop();
            mbRetry = 0;
        }

        /// <summary>
        /// next state zur Ausführung
        /// </summary>
        public virtual void performStep(object o)
        {
            // o must be a key of testSteps; otherwise the indexer throws KeyNotFoundException.
            if (this.StateEntered != null)
                this.StateEntered(testSteps[Convert.ToInt32(o)].ToString());
        }

        /// <summary>
        /// next state zur Ausführung
        /// </summary>
        public void performStep()
        {
            performStep(CurrentState);
        }

        /// <summary>
        /// einen Step im Test vor
        /// </summary>
        public virtual void advanceStep(int num)
        {
            // The timeout is stopped even when no test is running.
            if (timeoutTimer.Enabled)
            {
                timeoutTimer.Stop();
            }

            // Only a real advance resets the retry count; num 0 repeats the current key.
            if (num > 0)
                mbRetry = 0;

            if (goOn)
            {
                if (testSteps != null)
                {
                    // Example: with keys {10, 20, 30} and current 20 at index 1, num 1 moves to
                    // 30, and num 0 stays on 20 and performs it again.
                    if (testSteps.IndexOfKey(CurrentState) != -1)
                    {
                        if (testSteps.Count > (num + testSteps.IndexOfKey(CurrentState)))
                        {
                            setState(testSteps.Keys[testSteps.IndexOfKey(CurrentState) + num]);
                            if (StepAdvance != null) StepAdvance(num);
                            performStep(CurrentState);
                            return;
                        }
                    }
                }

                if (testSteps != null)
                {//.final step
                    // In the example, 30 is index 2, and num 1 gives 3 == Count, which finishes
                    // the test successfully.
                    if (testSteps.Count == num + testSteps.IndexOfKey(CurrentState))
                    {
                        finishTestSuccess();
                        return;
                    }
                }
                if (testSteps == null)
                    finishTestSuccess();//.Testprocess-Finished without any steps
            }
        }

        /// <summary>
        /// Current step
        /// </summary>
        public bool setState(object o)
        {
            // There is no check that the value is a key; this always succeeds.
            CurrentState = Convert.ToInt32(o);
            return true;
        }

        /// <summary>
        /// Current state Name
        /// </summary>
        public string stepName { get { return CurrentState.ToString(); } }

        /// <summary>
        /// Wiederholung vom aktuell Step
        /// </summary>
        public void retryStep()
        {
            retryTimer.Start();
        }

        /// <summary>
        /// Finish test with success
        /// </summary>
        public void finishTestSuccess()
        {
            timeoutTimer.Stop();
            stateTimer.Stop();

            mbRetry = 0;
            // After a finish, CurrentState is 0, which need not be a key; startTest sets the first
            // key again.
            CurrentState = 0;

            if (TestFinished != null)
                TestFinished(this, "OK", 0, true);
        }

        /// <summary>
        /// Finish test with error
        /// </summary>
        public void finishTestFail(string error)
        {
            timeoutTimer.Stop();
            stateTimer.Stop();

            mbRetry = 0;
            CurrentState = 0;

            if (TestFinished != null)
                TestFinished(this, error, -1, false);
        }

        /// <summary>
        /// Finish test with error
        /// </summary>
        public void finishTestFail(string errorText, int errorNumber, int pruefpunkt)
        {
            timeoutTimer.Stop();
            stateTimer.Stop();

            mbRetry = 0;
            CurrentState = 0;

            if (TestFinished != null)
                TestFinished(this, errorText, errorNumber, false);
        }

        /// <summary>
        /// setze StateTimer-Inervall
        /// </summary>
        public void setStateTimerInterval(double timeInMs)
        {
            stateTimer.Stop();
            // Changing Interval keeps the same timer and its handler. The timer is left stopped,
            // so startStateTimer must follow, and the interval must be greater than zero.
            stateTimer.Interval = timeInMs;
        }

        #endregion

        #region portected Eventhandles

        /// <summary>
        /// Listentry der StateMachine durchführen
        /// </summary>
        void timeoutTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // One timeout retries the current step, and the next one fails the test. mbRetry also
            // counts retryTimer retries.
            if (mbRetry < 1)
            {
                mbRetry++;
                advanceStep(0);
            }
            else
                finishTestFail("Timeout-Timer ausgelöst!");
        }

        /// <summary>
        /// retry step
        /// </summary>
        void retryTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            mbRetry++;
            advanceStep(0);
        }

        /// <summary>
        /// BG-Worker für Abarbeitung der States auf dem MSP
        /// </summary>
        void stateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // There is no goOn check here; advanceStep itself ignores the tick after stopTest.
            advanceStep(1);
        }

        #endregion

        #region IDisposable Members

        public virtual void removeHandles()
        {
            // Field-like events can be nulled from inside the class, which drops every subscriber
            // at once.
            StateEntered = null;
            StepAdvance = null;
            TestFinished = null;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        //wird von GC aufgerufen
        ~StateMachine_v2()
        {
            Dispose(false);
        }

        /// <summary>
        /// The finalizer path releases nothing; only Dispose() disposes the timers.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (retryTimer != null)
                    retryTimer.Dispose();
                if (stateTimer != null)
                    stateTimer.Dispose();
            }
        }

        #endregion

    }
}
