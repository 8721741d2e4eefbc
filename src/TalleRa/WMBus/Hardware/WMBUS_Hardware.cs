
/*
 * Defines the abstract contract each wireless M-Bus radio backend implements: port and baud-rate
 * setup, opening and closing, mode and readout settings, and clearing the device buffer, plus
 * integer codes for radio kinds and two delegate types for received data.
 */
namespace TalleRa.WMBus.Hardware
{
    public abstract class WMBUS_Hardware
    {
        /// <summary>
        /// Distinct integer codes 0 to 4, one per radio device kind.
        /// </summary>
        public const int RADIO_DEVICE_AMBER = 0;
        public const int RADIO_DEVICE_MBT1BLUE = 1;
        public const int RADIO_DEVICE_MUC = 2;
        public const int RADIO_DEVICE_MADDALENA = 3;
        public const int RADIO_DEVICE_INNOTAS = 4;
        public abstract void setComPort(string port);
        /// <summary>
        /// Takes the port name directly; setComPort is a separate way to set it.
        /// </summary>
        public abstract bool openConnection(string comport);
        
        public abstract void closeConnection();
        public abstract bool isConnectionOpen();
        public abstract void setBaudrate(int baudrate);
        public abstract void setMode(int mode);
        public abstract string[] getModes();
        public abstract void enableRSSI();
        public abstract void setReadoutMode(byte u8Mode, byte[] u32SerialNo, byte[] u32AESKey, byte[] time, byte u8Option, byte[] u16ManCode, byte u8Version, byte u8Medium);
        public abstract void setErrorMode(byte u8Mode);
        public abstract void setSendPower(byte u8Mode);
        /// <summary>
        /// MADDALENA_RADIO restarts its polling thread inside this call.
        /// </summary>
        public abstract void deleteDeviceBuffer();

        //events
        public delegate void DataReceived(object sender, byte[] e, int calcRSSIType);
        /// <summary>
        /// MADDALENA_RADIO declares its own nested delegate with this same signature for its event.
        /// </summary>
        public delegate void TelegramReceived(object sender, WMBus_Telegramm telegram);

    }
}
