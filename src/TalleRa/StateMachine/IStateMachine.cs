/*
 * Declares the delegates and the interface for a test state machine. Its events report received
 * data, test end with error text, number and success flag, step advance, and state entry. Its
 * properties cover error text, test mode, a retry count and a sorted list of numbered step
 * messages. Its methods start, advance, retry, stop and finish a test, and log failures.
 */
using System;
using System.Collections.Generic;
namespace TalleRa.StateMachine
{
    public delegate void dataReceived(object sended, object received);
    
    public delegate void testFinished(object sender, string errorMessage, int errorNumber, bool success);
    public delegate void stateEntered(string state);
    public delegate void stepAdvance(int num);
    

    public interface IStateMachine
    {
        event dataReceived DataReceived;
        event testFinished TestFinished;
        event stepAdvance StepAdvance;
        event stateEntered StateEntered;

        string errorText
        {
            get;
            set;
        }
        bool testMode
        {
                get;
                set;
        }
        string stepName { get; }
        int mbRetry { get; set; }

        //step and message
        System.Collections.Generic.SortedList<int, string> testSteps
        {
            get;
            set;
        }

        //Methoden
        void Start();
        void startTest(bool testModus);
        void stopTest();
        void finishTestSuccess();
        void finishTestFail(string error);
        /// <summary>
        /// This overload also carries an error number and a check point, matching the arguments of
        /// writeErrorToDatabase.
        /// </summary>
        void finishTestFail(string error, int errorNumber, int pruefpunkt);
        bool writeErrorToDatabase(string errorMessage, int errorNumber, int pruefpunkt);
        void startStateTimer();
        void advanceStep(int num);
        void Advance();
        void retryStep();
        bool setState(Object o);
        void performStep(object o);
        void performStep();
        void removeHandles();
        void Dispose();
        void setStateTimerInterval(double timeInMs);

    }
}
