/*
 * Reads and writes a device's radio parameters through the M-Bus communicator, using the retry and
 * state handling it inherits from Generation3. A read or write call first sets communicationState
 * and communicationState_Write, then sends the request. RalbevelDevice_ReceivedData uses those two
 * states to decide how to handle the answer that comes back. Read answers are decoded into a
 * RadioParameterData record. Write answers are reported as either acknowledged or informational.
 */
using System;
using System.Linq;

namespace TalleRa.Ralbevel_Devices
{
    public class SensoStar2_Zenvoria_wmbus : Generation3
    {

        public const int READRADIOCONFIG = 0xD72;
        public const int WRITERADIOCONFIG = 0xD73;
        /// <summary>
        /// Event code for write answers other than "E5", so callers can tell them apart from the
        /// acknowledgement.
        /// </summary>
        public const int WRITERADIOCONFIGINFO = 34431;

        private System.Timers.Timer tiNextStep1Second;
        private System.Timers.Timer tiNextStepWriteSetup;

        byte adress = 0;

        public SensoStar2_Zenvoria_wmbus(TalleRa.ES_Device_Communication.MBusCommunicator mbus_Communicator)
            : base(mbus_Communicator)
        {
            tiNextStep1Second = new System.Timers.Timer();
            tiNextStep1Second.Interval = 1000;
            tiNextStepWriteSetup = new System.Timers.Timer();
            tiNextStepWriteSetup.Interval = 50;
        }

        /// <summary>
        /// The base class handles the data first. Then any answer whose text lacks "SOMETHING"
        /// stops the retry timer and is routed by both states independently. During a write,
        /// communicationState is RAMWRITE, so the read switch does not match.
        /// </summary>
        public override void RalbevelDevice_ReceivedData(object sender, string e, byte[] data, byte length)
        {
            base.RalbevelDevice_ReceivedData(sender, e, data, length);

            if (!e.Contains("SOMETHING"))
            {
                RetryCounter = 0;
                tiRetry.Enabled = false;
                #region Receive Answers
                switch (communicationState)
                {
                    case (READRADIOCONFIG):
                        // The decoder indexes nine bytes without a length check, so a shorter
                        // answer throws IndexOutOfRangeException.
                        On_eDeviceDataReceived(sender, communicationState, ReadRadioConfig_handleanswer(data));
                        break;
                    default:
                        break;
                }

                switch (communicationState_Write)
                {
                    case (WRITERADIOCONFIG):
                        // "E5" counts as the acknowledgement. Only then is the write state
                        // cleared, so later non-E5 answers keep being reported as info.
                        if (e.Equals("E5"))
                        {
                            On_eDeviceDataReceived(sender, communicationState_Write, e);
                            communicationState_Write = 0;
                        }
                        else
                            On_eDeviceDataReceived(sender, WRITERADIOCONFIGINFO, e);
                        break;
                    default:
                        break;
                }
                #endregion
            }
        }

        /// <summary>
        /// Writes the lowest P_bLength bytes of the value into the array, least significant byte
        /// first, starting at P_bPosition. For example, 0x1234 with length 2 at position 4 gives
        /// [4]=0x34 and [5]=0x12. The same array is filled in place and returned.
        /// </summary>
        private byte[] CopyToSendData(long P_lVariable, byte P_bLength, byte P_bPosition, byte[] mabDataToSend)
        {
            byte i;
            for (i = 0; P_bLength > 0; P_bPosition++)
            {
                mabDataToSend[P_bPosition] = (byte)(P_lVariable >> (8 * i++));
                P_bLength--;
            }
            return mabDataToSend;
        }

        public override void tiRetry_Tick(object sender, EventArgs e)
        {
            tiRetry.Enabled = false;
            // The comparison uses the value before the increment. With Retries = 3, ticks at
            // counts 0, 1 and 2 pass silently, and the fourth tick reports no answer.
            if (RetryCounter++ >= Retries)
            {
                On_eDeviceDataReceived(sender, communicationState, Ralbevel_Devices.DeviceDefinitions.DD_General.D_NOANSWER);
            }
        }

        public void ReadRadioConfig(byte Adress)
        {
            communicationState = READRADIOCONFIG;
            communicationState_Write = 0;
            Mbus_Communicator.ReadRadioConfig(Adress, 0);
        }

        TalleRa.Ralbevel_Devices.DeviceDefinitions.DD_SS2_Zenvoria_wmbus.RadioParameterData ReadRadioConfig_handleanswer(byte[] data)
        {
            TalleRa.Ralbevel_Devices.DeviceDefinitions.DD_SS2_Zenvoria_wmbus.RadioParameterData radioparam = new TalleRa.Ralbevel_Devices.DeviceDefinitions.DD_SS2_Zenvoria_wmbus.RadioParameterData();
            byte pointer = 0;
            radioparam.u8HfOnOffTime = data[pointer++];
            radioparam.u8HfOnIncrement = data[pointer++];
            radioparam.u8HfOffIncrement = data[pointer++];
            radioparam.u8HfWeekOnOff = data[pointer++];
            // The two bytes are little-endian. For example, 0x34 followed by 0x12 gives 0x1234,
            // which matches the order CopyToSendData writes.
            radioparam.u16HfRapidSlowWeeks = (ushort)(data[pointer++] + (data[pointer++] << 8));
            radioparam.u8HfSlowTime = data[pointer++];
            radioparam.u8HfRapidTime = data[pointer++];
            radioparam.u8Control = data[pointer++];
            return radioparam;
        }

        public void WriteRadioConfig(byte PbAdress,
            ushort u16Password,
            Ralbevel_Devices.DeviceDefinitions.DD_SS2_Zenvoria_wmbus.RadioParameterData radioparam,
            byte u8Option)
        {
            #region Zu übertragende Variablen vorbereiten
            // RAMWRITE keeps the read decoder from running on the reply. WRITERADIOCONFIG selects
            // the acknowledgement handling.
            communicationState = RAMWRITE;
            communicationState_Write = WRITERADIOCONFIG;
            adress = PbAdress;
            byte[] sendData = new byte[20];
            // The 10-byte payload holds the nine parameter bytes in the same layout the read
            // decoder expects, followed by u8Option at index 9.
            sendData = new byte[10];
            sendData = CopyToSendData(radioparam.u8HfOnOffTime, 1, 0, sendData);
            sendData = CopyToSendData(radioparam.u8HfOnIncrement, 1, 1, sendData);
            sendData = CopyToSendData(radioparam.u8HfOffIncrement, 1, 2, sendData);
            sendData = CopyToSendData(radioparam.u8HfWeekOnOff, 1, 3, sendData);
            sendData = CopyToSendData(radioparam.u16HfRapidSlowWeeks, 2, 4, sendData);
            sendData = CopyToSendData(radioparam.u8HfSlowTime, 1, 6, sendData);
            sendData = CopyToSendData(radioparam.u8HfRapidTime, 1, 7, sendData);
            sendData = CopyToSendData(radioparam.u8Control, 1, 8, sendData);
            sendData = CopyToSendData(u8Option, 1, 9, sendData);

            Mbus_Communicator.SetRadioConfig(PbAdress, u16Password, sendData);
            #endregion
        }
    }
}
