using System;
using TalleRa.ES_Device_Communication;

namespace TalleRa.No_Ralbevel_Devices
{
    public abstract class No_Ralbevel_Device
    {
        protected int communicationState = 0;
        protected int communicationState_Write = 0;
        public const int DEFAULT = 0x00;
        protected Boolean internal_mode = false;
        /**
         * Montage mode: the device is in montage mode. The montage mode is a 30 seconds mode directly after the powering up.
         * After 30 seconds the device is in operational mode.
         */
        public Boolean montageMode = false;

        protected MBusCommunicator mbus_Communicator;
        public MBusCommunicator Mbus_Communicator
        {
            get { return mbus_Communicator; }
            set { mbus_Communicator = value; }
        }
        // Define a new delegate type.
        public delegate void Device_ReceivedData(object sender, int communicationState, object data);
        // Define an instance of the delegate type.
        public event Device_ReceivedData eDeviceDataReceived;

        public No_Ralbevel_Device(MBusCommunicator mbus_Communicator)
        {
            // With a null communicator no handler is attached. Assigning Mbus_Communicator later
            // does not subscribe either, so received data never reaches this device.
            if (mbus_Communicator != null)
            {
                this.mbus_Communicator = mbus_Communicator;
                this.mbus_Communicator.mDataReceived += new MBusCommunicator.DataReceived(No_RalbevelDevice_ReceivedData);
            } 
        }

        public No_Ralbevel_Device()
        {
        }

        // This function will tell every listener that data is received.
        // "listeners" is just a generic term for "entities that are paying attention".
        public void On_eDeviceDataReceived(object sender, int communicationState, Object data)
        {
            // The event is null while nobody is subscribed.
            if (eDeviceDataReceived != null)
                eDeviceDataReceived(sender, communicationState, data);
        }

      
        /// <summary>
        /// The base class ignores received frames. Derived devices override this to parse them.
        /// </summary>
        public virtual void No_RalbevelDevice_ReceivedData(object sender, string e, byte[] data, byte length)
        {

        }


        

        /// <summary>
        /// Result format follows the current culture's short date and long time patterns, joined by
        /// three spaces. For example, 86400 seconds gives 2 Jan 1980 at midnight.
        /// </summary>
        public String SecondsToDate(UInt32 Seconds)
        {
            // Epoch = 1980-01-01

            String datetime;
            DateTime origin = new DateTime(1980, 1, 1, 0, 0, 0);
            try
            {
                DateTime calcTime = origin.AddSeconds(Seconds);
                datetime = calcTime.ToShortDateString();
                datetime = datetime + "   " + calcTime.ToLongTimeString();

            }
            catch
            {
                // Any exception from the conversion gives an empty string instead of reaching the
                // caller.
                datetime = "";
            }

            return datetime;
        }
    }
}
