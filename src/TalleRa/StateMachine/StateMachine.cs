namespace TalleRa.StateMachine
{
    /// <summary>
    /// Basisklasse der Statemachine, von diese LoadProfile,RemoteSwitching,Security, SetupDevice usw. erben.
    /// Benötigt als Template-Type eine Enum mit den einzelnen States, die die Statemachine annehmen kann.
    /// In der Child-Klasse, wird erst eine Enum erstellt, wo die einzelnen Stufen drinstecken. Die anzunehmenden Stufen müssen dabei in die korrekte Reihenfolge definiert werden.
    /// Danach wird von StateMachine mit der Child-Enum geerbt. 
    /// Innerhalb der Child muss die abstrakte Methode ConfigureStates() überschrieben werden. Dabei muss ein Enumerator zurückgegeben werden, der die einzelnen States des Enumerables enthält.
    /// Bei den Eigenschaften wird der Name des Events DataReceived festgelegt. Mit diesem muss in der Child auch arbeiten. In performStep() wird das Event Data Received aufgerufen. Hier kann, je nach CurrentState, die Abarbeitung der States begonnen werden.
    /// </summary>
    /// <typeparam name="States"></typeparam>
    public abstract class StateMachine<States> : IStateMachine, System.IDisposable
    {
        #region Private Fields
        /// <summary>
        /// Letzter Schritt? Dann goOn =false, sonst true
        /// </summary>
        private bool goOn = false;
        /// <summary> 
        /// Aktuelles Enum
        /// </summary>
        private System.Collections.Generic.IEnumerator<States> _enumerator;
        /// <summary>
        /// Timer, wird aufgerufen, wenn alle Klassen angehängt sind, und der Step abgearbeitet werden soll. Welche Duration der Timer hat, hängt vom zu erledigenden Schritt ab.
        /// </summary>
        protected System.Timers.Timer stateTimer;
        /// <summary>
        /// Timer, wird aufgerufen, wenn nicht alle Events angehängt sind. 50 ms. Sobald alle events angehängt sind, wird der timer wieder deaktiviert.
        /// </summary>
        protected System.Timers.Timer retryTimer;
        /// <summary>
        /// Timeouttimer
        /// </summary>
        protected System.Timers.Timer timeoutTimer;

        #endregion Private Fields

        #region Public Events

        /// <summary>
        /// DataReceived, muss in der Child-Klasse definiert werden. Name des Events frei wählbar. In jeder Child sind andere Parameter in den DataReceivedEvents.
        /// </summary>
        public abstract event dataReceived DataReceived;

        /// <summary>
        /// Backing delegates for the three events below. They are changed only by the
        /// compare-and-swap loops in the accessors or cleared in removeHandles, and are invoked
        /// directly after a null check.
        /// </summary>
        private testFinished testFinishedHandler;
        private stepAdvance stepAdvanceHandler;
        private stateEntered stateEnteredHandler;
        #endregion Public Events

        #region Protected Methods

        /// <summary>
        /// Abstract, um in den Childern zu konfigurieren
        /// <example>           
        /// <code>
        /// enum Pruefpunkt{a,b,c,d,e,f,g}
        /// yield return Pruefpunkt.a;
        /// </code>
        /// </example>
        /// </summary>
        /// <returns></returns>
        protected abstract System.Collections.Generic.IEnumerable<States> ConfigureStates();

        #endregion Protected Methods

        #region Public Properties

        /// <summary>
        /// Versuche, bevor Test fehlschlägt, falls keine Antwort vom Gerät kommt.
        /// </summary>
        public int mbRetry { get; set; }
        /// <summary>
        /// Testmodus
        /// </summary>
        public bool testMode { get; set; }
        /// <summary>
        /// Wie ist der Test fehlgeschlagen?
        /// </summary>
        public string errorText { get; set; }
        /// <summary>
        /// Return StepName
        /// </summary>
        public string stepName
        {
            get { return CurrentState.ToString(); }
        }
        #endregion Public Properties



        /// <summary>
        /// description
        /// </summary>
        public event testFinished TestFinished
        {
            // Lock-free subscribe: the combined delegate is stored only if the field still holds
            // the value it was built from. If another thread changed it in between, the loop
            // rebuilds from the new value, so no subscription is lost.
            add
            {
                testFinished num;
                var tmp = testFinishedHandler;
                do
                {
                    num = tmp;
                    var tmp2 = (testFinished)System.Delegate.Combine(num, value);
                    tmp = System.Threading.Interlocked.CompareExchange(ref testFinishedHandler, tmp2, num);
                }
                while (tmp != num);
            }
            // Same loop for unsubscribing. Removing a handler that was never added leaves the
            // field unchanged.
            remove
            {
                testFinished num;
                var tmp = testFinishedHandler;
                do
                {
                    num = tmp;
                    var tmp2 = (testFinished)System.Delegate.Remove(num, value);
                    tmp = System.Threading.Interlocked.CompareExchange(ref testFinishedHandler, tmp2, num);
                }
                while (tmp != num);
            }
        }

        /// <summary>
        /// description
        /// </summary>
        public event stepAdvance StepAdvance
        {
            // Same compare-and-swap pattern as TestFinished.
            add
            {
                stepAdvance num;
                var tmp = stepAdvanceHandler;
                do
                {
                    num = tmp;
                    var tmp2 = (stepAdvance)System.Delegate.Combine(num, value);
                    tmp = System.Threading.Interlocked.CompareExchange(ref stepAdvanceHandler, tmp2, num);
                }
                while (tmp != num);
            }
            remove
            {
                stepAdvance num;
                var tmp = stepAdvanceHandler;
                do
                {
                    num = tmp;
                    var tmp2 = (stepAdvance)System.Delegate.Remove(num, value);
                    tmp = System.Threading.Interlocked.CompareExchange(ref stepAdvanceHandler, tmp2, num);
                }
                while (tmp != num);
            }
        }

        /// <summary>
        /// description
        /// </summary>
        public event stateEntered StateEntered
        {
            // Same compare-and-swap pattern as TestFinished.
            add
            {
                stateEntered num;
                var tmp = stateEnteredHandler;
                do
                {
                    num = tmp;
                    var tmp2 = (stateEntered)System.Delegate.Combine(num, value);
                    tmp = System.Threading.Interlocked.CompareExchange(ref stateEnteredHandler, tmp2, num);
                }
                while (tmp != num);
            }
            remove
            {
                stateEntered num;
                var tmp = stateEnteredHandler;
                do
                {
                    num = tmp;
                    var tmp2 = (stateEntered)System.Delegate.Remove(num, value);
                    tmp = System.Threading.Interlocked.CompareExchange(ref stateEnteredHandler, tmp2, num);
                }
                while (tmp != num);
            }
        }
        /// <summary>
        /// index Teststeps
        /// </summary>
        public System.Collections.Generic.SortedList<int, string> testSteps { get; set; }

        #region Public Constructors

        /// <summary>
        /// Konstruktor
        /// </summary>
        public StateMachine()
        {
            // ConfigureStates is virtual and runs here before the derived constructor body, so
            // members the child sets there are still unset. A NullReferenceException from that is
            // swallowed, and the enumerator stays null until initStateMachine or Start builds it.
            try
            {
                _enumerator = ConfigureStates().GetEnumerator();
            }
            catch (System.NullReferenceException)
            {

            }
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// init
        /// </summary>
        public void initStateMachine()
        {
            _enumerator = ConfigureStates().GetEnumerator();
        }

        /// <summary>
        /// Start der State-Machine
        /// </summary>
        public void Start()
        {
            // Every Start restarts from the first state. A fresh enumerator is taken and moved
            // once, so Current is the first yielded state.
            _enumerator = ConfigureStates().GetEnumerator();
            _enumerator.MoveNext();
            // All three timers are one-shot (AutoReset false) and are created fresh on each Start:
            // state 100 ms, retry 50 ms, timeout 15 s. None is started here.
            stateTimer = new System.Timers.Timer(100);
            stateTimer.AutoReset = false;
            stateTimer.Elapsed += new System.Timers.ElapsedEventHandler(stateTimer_Elapsed);
            retryTimer = new System.Timers.Timer(50);
            retryTimer.AutoReset = false;
            retryTimer.Elapsed += new System.Timers.ElapsedEventHandler(retryTimer_Elapsed);
            timeoutTimer = new System.Timers.Timer(15000);
            timeoutTimer.AutoReset = false;
            timeoutTimer.Elapsed += new System.Timers.ElapsedEventHandler(timeoutTimer_Elapsed);
        }

        private void timeoutTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // A timeout retries the current step once via advanceStep(0), and a second timeout
            // without a step advance fails the test. mbRetry is shared with retryTimer, so a retry
            // from there uses up the same allowance.
            if (mbRetry < 1)
            {
                mbRetry++;
                advanceStep(0);
            }
            else
            {
                // Test auf failed setzen
                finishTestFail("Timeout-Timer ausgelöst!");
            }

        }

        /// <summary>
        /// Retrytimer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void retryTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Retry
            mbRetry++;
            // num 0 re-performs the current state without moving and without resetting mbRetry.
            advanceStep(0);
        }
        /// <summary>
        /// StateTimer wird durch retryStep im State gestartet. Box timed Out Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void stateTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (!ignoreEvent)
            {
                // Each state-timer tick moves exactly one state on.
                advanceStep(1);
            }
        }
        bool ignoreEvent = false;
        /// <summary>
        /// Start des Tests
        /// </summary>
        public void startTest(bool testModus)
        {
            // With testModus true, Start is skipped. Timers and enumerator must already exist from
            // an earlier Start, and testMode keeps whatever the caller set.
            if (!testModus)
            {
                testMode = false;
                Start();
            }
            // goOn must be set before the first performStep, because a step that calls advanceStep
            // synchronously is ignored while goOn is false.
            goOn = true;
            mbRetry = 0;
            performStep(CurrentState);
        }
        /// <summary>
        /// Stoppe den Test
        /// </summary>
        public void stopTest()
        {
            // Clearing goOn makes any pending timer callback end in an advanceStep that does
            // nothing. This includes the retry timer, which is not stopped here.
            goOn = false;
            timeoutTimer.Stop();
            stateTimer.Stop();
            mbRetry = 0;
        }
        /// <summary>
        /// Fail
        /// </summary>
        /// <param name="error"></param>
        public void finishTestFail(string error)
        {
            // The timers are null if the test ends before Start ever ran, which the catch
            // tolerates.
            try { timeoutTimer.Stop(); }
            catch (System.NullReferenceException) { }
            try { stateTimer.Stop(); }
            catch (System.NullReferenceException) { }
            mbRetry = 0;
            // The enumerator is not reused after a finish; Start or initStateMachine takes a new
            // one.
            _enumerator.Dispose();
            if (testFinishedHandler != null)
            {
                // Error number -1 marks a failure without a specific number; success reports 0 and
                // true.
                testFinishedHandler(this, error, -1, false);
            }
        }
        /// <summary>
        /// FinishFail
        /// </summary>
        /// <param name="errorText"></param>
        /// <param name="errorNumber"></param>
        /// <param name="pruefpunkt"></param>
        public void finishTestFail(string errorText, int errorNumber, int pruefpunkt)
        {
            try { timeoutTimer.Stop(); }
            catch (System.NullReferenceException) { }
            try { stateTimer.Stop(); }
            catch (System.NullReferenceException) { }
            mbRetry = 0;
            _enumerator.Dispose();
            if (testFinishedHandler != null)
            {
                testFinishedHandler(this, errorText, errorNumber, false);
            }
            // Handlers are notified before the database write, and the write is skipped in test
            // mode.
            if (!testMode) writeErrorToDatabase(errorText, errorNumber, pruefpunkt);
        }
        /// <summary>
        /// write to Database
        /// </summary>
        /// <param name="errorText"></param>
        /// <param name="errorNumber"></param>
        /// <param name="pruefpunkt"></param>
        /// <returns></returns>
        public abstract bool writeErrorToDatabase(string errorText, int errorNumber, int pruefpunkt);

        /// <summary>
        /// Finish the test successfully
        /// </summary>
        public void finishTestSuccess()
        {
            try { timeoutTimer.Stop(); }
            catch (System.NullReferenceException) { }
            try { stateTimer.Stop(); }
            catch (System.NullReferenceException) { }
            mbRetry = 0;
            _enumerator.Dispose();
            if (testFinishedHandler != null)
            {
                testFinishedHandler(this, "OK", 0, true);
            }
        }
        /// <summary>
        /// Retry
        /// </summary>
        public void retryStep()
        {
            // Re-runs the current state after 50 ms. Start must have created the retry timer.
            retryTimer.Start();
        }
        /// <summary>
        /// Start StateTimer
        /// </summary>
        public void startStateTimer()
        {
            stateTimer.Start();
        }

        /// <summary>
        /// Reading returns the enumerator position. Assigning walks the enumerator via setState and
        /// drops its result.
        /// </summary>
        public States CurrentState
        {
            get
            {
                return _enumerator.Current;
            }
            set
            {
                setState(value);
            }
        }
        /// <summary>
        /// Schreite einen Schritt weiter
        /// </summary>
        public virtual void advanceStep(int num)
        {
            // Nothing happens here unless a test is running. Any step movement or retry first
            // stops the communication timeout.
            if (goOn)
            {
                if (timeoutTimer.Enabled)
                {
                    timeoutTimer.Stop();
                }
                // Only a real advance (num > 0) clears the retry count; num 0 is a retry of the
                // same state.
                if(num>0) mbRetry = 0;
                if (!testMode)
                {
                    // Normal mode walks the full sequence from ConfigureStates, num states at a
                    // time. The MoveNext results are not checked.
                    for (int i = 0; i < num; i++)
                    {
                        Advance();
                    }
                    if (stepAdvanceHandler != null)
                    {
                        stepAdvanceHandler(num);
                    }
                    performStep(CurrentState);
                }
                else
                {
                    /*
                     * Schritt *num* im SetupSTevice?
                     */
                    if (testSteps != null)
                    {
                        // Test mode runs only the states listed in testSteps, keyed by the enum's
                        // integer value and ordered by key. Example: with keys {2, 5, 9} and
                        // current state 5 (index 1), num 1 moves to state 9 and num 0 repeats
                        // state 5.
                        if (testSteps.IndexOfKey(System.Convert.ToInt32(CurrentState)) != -1)
                        {
                            if (testSteps.Count > (num + testSteps.IndexOfKey(System.Convert.ToInt32(CurrentState))))
                            {

                                // The key is turned back into a States value, and setState moves
                                // the enumerator to it, wrapping to the start if it lies behind.
                                setState(System.Enum.ToObject(typeof(States), testSteps.Keys[testSteps.IndexOfKey(System.Convert.ToInt32(CurrentState)) + num]));
                                if (stepAdvanceHandler != null)
                                {
                                    stepAdvanceHandler(num);
                                }
                                performStep(CurrentState);
                                return;
                            }
                        }
                    }
                    if (testSteps != null)
                    {
                        // The end is reached when index plus num equals Count. In the example,
                        // state 9 is index 2, and num 1 gives 3, which finishes the test
                        // successfully.
                        if (testSteps.Count == (num + testSteps.IndexOfKey(System.Convert.ToInt32(CurrentState))))
                        {
                            finishTestSuccess();
                            return;
                        }
                    }

                    // Wenn alle Steps auf Nein, dann Test durchgeirttelt, failed auf success
                    if (testSteps == null)
                    {
                        // In test mode without a step list, any advance ends the test as
                        // successful.
                        finishTestSuccess();
                    }
                }
            }
        }
        /// <summary>
        /// Step für Step weiter
        /// </summary>
        public void Advance()
        {
            _enumerator.MoveNext();
        }
        
        /// <summary>
        /// Abstrakte Methode für die Child-Klasse, innerhalb werden DataReceived-Only wrapper
        /// ausgeführt, um KeyValue, oder State, oder ähnliches in der Statemaschine zu setzen.
        /// </summary>
        /// <param name="o"></param>
        public virtual void performStep(object o)
        {
            // Overrides raise StateEntered only if they call this base method.
            if (stateEnteredHandler != null)
            {
                stateEnteredHandler(CurrentState.ToString());
            }
        }
        /// <summary>
        /// Fürhrt aktuellen Schritt aus
        /// </summary>
        public void performStep()
        {
            performStep(CurrentState);
        }
        /// <summary>
        /// Setze einen Statte
        /// </summary>
        /// <param name="o"></param>
        public bool setState(object o)
        {
            string tmp = "";
            // States are matched by ToString. The search runs forward and wraps to a fresh
            // enumerator at the end. tmp keeps the first state passed, and meeting it again means
            // a full cycle without a match, so false is returned. Example: in the sequence a, b,
            // c, starting at b and looking for x, the search passes c, wraps, and stops on c
            // again.
            while (_enumerator.Current.ToString() != o.ToString())
            {
                if (!_enumerator.MoveNext())
                {                    
                    _enumerator = ConfigureStates().GetEnumerator();;
                }
                if (_enumerator.Current.ToString() == tmp)
                {
                    return false;
                }
                if (tmp == "")
                {
                    tmp = _enumerator.Current.ToString();
                }
            }
            return true;
        }
        /// <summary>
        /// RemoveHandles
        /// </summary>
        public virtual void removeHandles()
        {
            // DataReceived is abstract and is not cleared here.
            stateEnteredHandler = null;
            stepAdvanceHandler = null;
            testFinishedHandler = null;
        }
        /// <summary>
        /// Setzt das Intervall des StateTimers neu
        /// </summary>
        /// 
        public void setStateTimerInterval(double timeInMs)
        {
            // Set interval to timeInMS
            stateTimer.Stop();
            // The interval is applied by replacing the timer. The new one is stopped, so
            // startStateTimer must follow, and Start must have run before this.
            stateTimer = new System.Timers.Timer(timeInMs);
            stateTimer.AutoReset = false;
            stateTimer.Elapsed += new System.Timers.ElapsedEventHandler(stateTimer_Elapsed);
        }
        #endregion Public Methods

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
        ~StateMachine()
        {
            // The finalizer passes false, so only the disposing path releases the enumerator,
            // timers and handlers.
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _enumerator.Dispose();
                if (retryTimer != null) retryTimer.Dispose();
                if (stateTimer != null) stateTimer.Dispose();
                removeHandles();
            }
        }
    } // EOc
}
