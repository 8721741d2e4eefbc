/*
 * A Generation3 device that clears its retry state when received data lacks a marker text, and
 * reports no answer once its retry timer has ticked more than Retries times.
 */
using TalleRa.ES_Device_Communication;
using TalleRa.Ralbevel_Devices.DeviceDefinitions;
using System;

namespace TalleRa.Ralbevel_Devices
{
    public class VMT : Generation3
    {
        public VMT(MBusCommunicator mbus_Communicator) : base(mbus_Communicator) { }

        public override void RalbevelDevice_ReceivedData(object sender, string e, byte[] data, byte length)
        {
            base.RalbevelDevice_ReceivedData(sender, e, data, length);

            if (!e.Contains("SOMETHING"))
            {
                RetryCounter = 0;

                tiRetry.Enabled = false;
            }
        }

        public override void tiRetry_Tick(object sender, EventArgs e)
        {
            tiRetry.Enabled = false;

            // Compares the value before incrementing, so with Retries at 3 the fourth tick reports
            // no answer.
            if (RetryCounter++ >= Retries)
            {
                On_eDeviceDataReceived(sender, communicationState, DD_General.D_NOANSWER);
            }
        }
    }
}
