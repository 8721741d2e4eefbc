/*
 * Base class for device objects that work with an MBusCommunicator. The constructor hooks the
 * communicator's data event to a virtual handler that subclasses can override.
 * On_eDeviceDataReceived passes a state and a data object on to the subscribers of
 * eDeviceDataReceived. Two helpers turn a count of seconds since the start of 1980 into either a
 * formatted string or a DateTime.
 */
using System;
using TalleRa.ES_Device_Communication;

namespace TalleRa.Ralbevel_Devices
{
    public abstract class Ralbevel_Device
    {
        public delegate void Device_ReceivedData(object sender, int communicationState, object data);
        public event Device_ReceivedData eDeviceDataReceived;

        public const int DEFAULT = 0;

        protected int communicationState = 0;
        protected int communicationState_Write = 0;
        protected bool internal_mode = false;
        public bool montageMode = false;

        protected MBusCommunicator mbus_Communicator = null;

        public MBusCommunicator Mbus_Communicator
        {
            get
            {
                return mbus_Communicator;
            }
            set
            {
                mbus_Communicator = value;
            }
        }

        public Ralbevel_Device(MBusCommunicator mbus_Communicator)
        {
            if (mbus_Communicator != null)
            {
                this.mbus_Communicator = mbus_Communicator;
                // Only this constructor subscribes the handler; the parameterless constructor and
                // the Mbus_Communicator setter store or replace the reference without touching the
                // event.
                this.mbus_Communicator.mDataReceived += this.RalbevelDevice_ReceivedData;
            }
        }
        public Ralbevel_Device()
        {
        }

        public void On_eDeviceDataReceived(object sender, int communicationState, object data)
        {
            // Nothing is raised when no handler is attached.
            if (eDeviceDataReceived != null)
                eDeviceDataReceived(sender, communicationState, data);
                        
        }

        public virtual void RalbevelDevice_ReceivedData(object sender, string e, byte[] data, byte length)
        {
        }

        /************************Funktion zur Datumkonvertierung**********/
        public string SecondsToDate(uint Seconds)
        {
            // Adds the seconds to the fixed start; for example 90061 seconds lands one day, one
            // hour, one minute and one second later, printed as the current culture's short date,
            // three spaces, then the long time. Any exception yields an empty string.
            DateTime  Date = new DateTime(1980, 1, 1, 0, 0, 0);
            DateTime Return;
            string Date_String;
            
            try {                                                                     
                Return = Date.AddSeconds(Seconds);
                Date_String = Return.ToShortDateString();
                Date_String = Date_String + "   " + Return.ToLongTimeString();
            } catch {
                Date_String = "";
            }
            return Date_String;
        }

        /************************Funktion zur Datumkonvertierung**********/
        public DateTime SecondsToDateTimeObject(uint Seconds)
        {
            DateTime Return;
            DateTime Date = new DateTime(1980, 1, 1, 0, 0, 0);
            // Preset to the start value, so that value and not default(DateTime) is returned if
            // AddSeconds throws.
            Return = new DateTime(1980, 1, 1, 0, 0, 0);
            try {
                Return = Date.AddSeconds(Seconds);
            }
            catch
            {
            }
            return Return;
        }

    }
}
