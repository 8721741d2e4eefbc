/*
 * Drives a second wireless M-Bus receiver over a serial port at 9600 baud and forwards every
 * received chunk to mDataReceived with the calcRSSIAMBER type. Settings go out as checksummed
 * frames. Byte 0 is 0xFF, and byte 1 picks the group: 0x00 in setMode, 0x01 in setReadoutMode,
 * 0x02 in setErrorMode and 0x03 in setSendPower. Byte 2 counts the bytes from index 3 up to the
 * checksum, and the last byte is the XOR of every earlier byte. Each setter sends its frame, then
 * closes the port and reopens it under the wrapper's port name through openConnection.
 */
using System;
using TalleRa.ES_Device_Communication;

namespace TalleRa.WMBus.Hardware
{
    public class MUC : WMBUS_Hardware
    {
        /// <summary>
        /// The int tells listeners which RSSI calculation fits the data; dataReceived passes
        /// WMBus_Telegramm.calcRSSIAMBER.
        /// </summary>
        public delegate void DataReceived(object sender, byte[] e, int calcRSSIType);

        public event DataReceived mDataReceived;
        private const int DEFAULT = 0;
        public const int T2_MODE = 0;
        public const int S2_MODE = 1;
        private SerialCommunicator serialPort;
        private string comPort = "COM1";
        /// <summary>
        /// Read only by the constructor; setBaudrate passes its value to the serial wrapper without
        /// updating this field.
        /// </summary>
        private int baudrate = 9600;

        public MUC()
            : base()
        {
            // The handler is subscribed once here; opening and closing the port do not touch the
            // subscription.
            serialPort = new SerialCommunicator();
            serialPort.setBaudrate(baudrate);
            serialPort.setCOMPort(comPort);
            //Parity auf None
            serialPort.setParity(System.IO.Ports.Parity.None);
            //Empfangen von Byte Arrays
            serialPort.mDataReceived += new SerialCommunicator.DataReceived(dataReceived);
        }

        /// <summary>
        /// Every chunk is forwarded as it is, with no acknowledgement handling.
        /// </summary>
        private void dataReceived(object sender, byte[] data)
        {
            mDataReceived.Invoke(sender, data, WMBus_Telegramm.calcRSSIAMBER);
        }

        /// <summary>
        /// Only opens the port, with no handshake, so the result is what openCOMPort reports.
        /// </summary>
        public override bool openConnection(string comport)
        {
            bool done = serialPort.openCOMPort(comport);
            return done;
        }

        public override void closeConnection()
        {
            serialPort.closeCOMPort();
        }

        public override bool isConnectionOpen()
        {
            return serialPort.IsCOMPortOpen();
        }

        /// <summary>
        /// Entries sit at positions 0 and 1, the values of T2_MODE and S2_MODE.
        /// </summary>
        public override string[] getModes()
        {
            string[] modes = new string[2];
            modes[0] = "T2 Mode";
            modes[1] = "S2 Mode";
            return modes;
        }

        /// <summary>
        /// The fourth byte equals the mode value. Worked checksums: T2 gives 0xFF^0x00^0x01^0x00 =
        /// 0xFE, and S2 gives 0xFF^0x00^0x01^0x01 = 0xFF. Any other value sends nothing, yet the
        /// port is still closed and reopened.
        /// </summary>
        public override void setMode(int mode)
        {
            switch (mode)
            {
                case T2_MODE:
                    byte[] t2Mode = new byte[5];
                    t2Mode[0] = 0xff;
                    t2Mode[1] = 0x00;
                    t2Mode[2] = 0x01;
                    t2Mode[3] = 0x00;
                    t2Mode[4] = (byte)(t2Mode[0] ^ t2Mode[1] ^ t2Mode[2] ^ t2Mode[3]);
                    serialPort.sendData(t2Mode);
                    break;
                case S2_MODE:
                    byte[] s2Mode = new byte[5];
                    s2Mode[0] = 0xff;
                    s2Mode[1] = 0x00;
                    s2Mode[2] = 0x01;
                    s2Mode[3] = 0x01;
                    s2Mode[4] = (byte)(s2Mode[0] ^ s2Mode[1] ^ s2Mode[2] ^ s2Mode[3]);
                    serialPort.sendData(s2Mode);
                    break;
                default:
                    break;
            }
            // Reopens the name returned by getCOMPort; the bool from openConnection is not used.
            serialPort.closeCOMPort();
            this.openConnection(serialPort.getCOMPort());
        }

        /// <summary>
        /// The fourth byte equals u8Mode, so modes 0 to 11 become sub-codes 0x00 to 0x0B. Only the
        /// arrays a mode copies are read. Mode 2 needs 4 serial bytes. Mode 5 needs serial 4, key
        /// 16, time 6 and u16ManCode 2. Modes 9 and 11 need serial 4 and u16ManCode 2. A shorter
        /// array throws IndexOutOfRangeException before anything is sent, and arrays a mode does
        /// not read may be null.
        /// </summary>
        public override void setReadoutMode(byte u8Mode, byte[] u32SerialNo, byte[] u32AESKey, byte[] time, byte u8Option, byte[] u16ManCode, byte u8Version, byte u8Medium)
        {
            switch (u8Mode)
            {
                case 0:
                    byte[] noReadOut = new byte[5];
                    noReadOut[0] = 0xff;
                    noReadOut[1] = 0x01;
                    noReadOut[2] = 0x01;
                    noReadOut[3] = 0x00;
                    // Checksum example: 0xFF^0x01^0x01^0x00 = 0xFF; mode 1 gives 0xFE.
                    noReadOut[4] = (byte)(noReadOut[0] ^ noReadOut[1] ^ noReadOut[2] ^ noReadOut[3]);
                    serialPort.sendData(noReadOut);
                    break;
                case 1:
                    byte[] generalReadOut = new byte[5];
                    generalReadOut[0] = 0xff;
                    generalReadOut[1] = 0x01;
                    generalReadOut[2] = 0x01;
                    generalReadOut[3] = 0x01;
                    generalReadOut[4] = (byte)(generalReadOut[0] ^ generalReadOut[1] ^ generalReadOut[2] ^ generalReadOut[3]);
                    serialPort.sendData(generalReadOut);
                    break;
                case 2:
                    // The length byte 0x05 counts the sub-code plus four serial bytes, indexes 3
                    // to 7.
                    byte[] selective = new byte[9];
                    selective[0] = 0xff;
                    selective[1] = 0x01;
                    selective[2] = 0x05;
                    selective[3] = 0x02;
                    selective[4] = u32SerialNo[0];
                    selective[5] = u32SerialNo[1];
                    selective[6] = u32SerialNo[2];
                    selective[7] = u32SerialNo[3];
                    selective[8] = (byte)(selective[0] ^ selective[1] ^ selective[2] ^ selective[3] ^ selective[4] ^ selective[5] ^ selective[6] ^ selective[7]);
                    serialPort.sendData(selective);
                    break;
                case 3:
                    byte[] wmbusAbort = new byte[5];
                    wmbusAbort[0] = 0xff;
                    wmbusAbort[1] = 0x01;
                    wmbusAbort[2] = 0x01;
                    wmbusAbort[3] = 0x03;
                    wmbusAbort[4] = (byte)(wmbusAbort[0] ^ wmbusAbort[1] ^ wmbusAbort[2] ^ wmbusAbort[3]);
                    serialPort.sendData(wmbusAbort);
                    break;
                case 4:
                    byte[] siAbort = new byte[5];
                    siAbort[0] = 0xff;
                    siAbort[1] = 0x01;
                    siAbort[2] = 0x01;
                    siAbort[3] = 0x04;
                    siAbort[4] = (byte)(siAbort[0] ^ siAbort[1] ^ siAbort[2] ^ siAbort[3]);
                    serialPort.sendData(siAbort);
                    break;
                case 5:
                    // Length 0x20 is 32 bytes, indexes 3 to 34: sub-code 1, serial 4, key 16,
                    // option 1, time 6, manufacturer code 2, version 1 and medium 1.
                    byte[] aesDecrypt = new byte[36];
                    aesDecrypt[0] = 0xff;
                    aesDecrypt[1] = 0x01;
                    aesDecrypt[2] = 0x20;
                    aesDecrypt[3] = 0x05;
                    aesDecrypt[4] = u32SerialNo[0];
                    aesDecrypt[5] = u32SerialNo[1];
                    aesDecrypt[6] = u32SerialNo[2];
                    aesDecrypt[7] = u32SerialNo[3];
                    aesDecrypt[8] = u32AESKey[0];
                    aesDecrypt[9] = u32AESKey[1];
                    aesDecrypt[10] = u32AESKey[2];
                    aesDecrypt[11] = u32AESKey[3];
                    aesDecrypt[12] = u32AESKey[4];
                    aesDecrypt[13] = u32AESKey[5];
                    aesDecrypt[14] = u32AESKey[6];
                    aesDecrypt[15] = u32AESKey[7];
                    aesDecrypt[16] = u32AESKey[8];
                    aesDecrypt[17] = u32AESKey[9];
                    aesDecrypt[18] = u32AESKey[10];
                    aesDecrypt[19] = u32AESKey[11];
                    aesDecrypt[20] = u32AESKey[12];
                    aesDecrypt[21] = u32AESKey[13];
                    aesDecrypt[22] = u32AESKey[14];
                    aesDecrypt[23] = u32AESKey[15];
                    aesDecrypt[24] = u8Option;
                    aesDecrypt[25] = time[0];
                    aesDecrypt[26] = time[1];
                    aesDecrypt[27] = time[2];
                    aesDecrypt[28] = time[3];
                    aesDecrypt[29] = time[4];
                    aesDecrypt[30] = time[5];
                    aesDecrypt[31] = u16ManCode[0];
                    aesDecrypt[32] = u16ManCode[1];
                    aesDecrypt[33] = u8Version;
                    aesDecrypt[34] = u8Medium;
                    // The XOR covers all 35 preceding bytes, indexes 0 to 34.
                    aesDecrypt[35] = (byte)(aesDecrypt[0] ^ aesDecrypt[1] ^ aesDecrypt[2] ^ aesDecrypt[3] ^ aesDecrypt[4] ^ aesDecrypt[5] ^ aesDecrypt[6] ^ aesDecrypt[7] ^ aesDecrypt[8] ^ aesDecrypt[9] ^ aesDecrypt[10] ^ aesDecrypt[11] ^ aesDecrypt[12] ^ aesDecrypt[13] ^ aesDecrypt[14] ^ aesDecrypt[15] ^ aesDecrypt[16] ^ aesDecrypt[17] ^ aesDecrypt[18] ^ aesDecrypt[19] ^ aesDecrypt[20] ^ aesDecrypt[21] ^ aesDecrypt[22] ^ aesDecrypt[23] ^ aesDecrypt[24] ^ aesDecrypt[25] ^ aesDecrypt[26] ^ aesDecrypt[27] ^ aesDecrypt[28] ^ aesDecrypt[29] ^ aesDecrypt[30] ^ aesDecrypt[31] ^ aesDecrypt[32] ^ aesDecrypt[33] ^ aesDecrypt[34]);
                    serialPort.sendData(aesDecrypt);
                    break;
                case 6:
                    byte[] standardDecryptAbort = new byte[5];
                    standardDecryptAbort[0] = 0xff;
                    standardDecryptAbort[1] = 0x01;
                    standardDecryptAbort[2] = 0x01;
                    standardDecryptAbort[3] = 0x06;
                    standardDecryptAbort[4] = (byte)(standardDecryptAbort[0] ^ standardDecryptAbort[1] ^ standardDecryptAbort[2] ^ standardDecryptAbort[3]);
                    serialPort.sendData(standardDecryptAbort);
                    break;
                case 7:
                    byte[] counterAbort = new byte[5];
                    counterAbort[0] = 0xff;
                    counterAbort[1] = 0x01;
                    counterAbort[2] = 0x01;
                    counterAbort[3] = 0x07;
                    counterAbort[4] = (byte)(counterAbort[0] ^ counterAbort[1] ^ counterAbort[2] ^ counterAbort[3]);
                    serialPort.sendData(counterAbort);
                    break;
                case 8:
                    byte[] sessionMode = new byte[5];
                    sessionMode[0] = 0xff;
                    sessionMode[1] = 0x01;
                    sessionMode[2] = 0x01;
                    sessionMode[3] = 0x08;
                    sessionMode[4] = (byte)(sessionMode[0] ^ sessionMode[1] ^ sessionMode[2] ^ sessionMode[3]);
                    serialPort.sendData(sessionMode);
                    break;
                case 9:
                    // Length 0x09 covers the sub-code, serial 4, manufacturer code 2, version and
                    // medium; mode 11 uses the same layout with sub-code 0x0B.
                    byte[] readoutSiErklerText = new byte[13];
                    readoutSiErklerText[0] = 0xff;
                    readoutSiErklerText[1] = 0x01;
                    readoutSiErklerText[2] = 0x09;
                    readoutSiErklerText[3] = 0x09;
                    readoutSiErklerText[4] = u32SerialNo[0];
                    readoutSiErklerText[5] = u32SerialNo[1];
                    readoutSiErklerText[6] = u32SerialNo[2];
                    readoutSiErklerText[7] = u32SerialNo[3];
                    readoutSiErklerText[8] = u16ManCode[0];
                    readoutSiErklerText[9] = u16ManCode[1];
                    readoutSiErklerText[10] = u8Version;
                    readoutSiErklerText[11] = u8Medium;
                    readoutSiErklerText[12] = (byte)(readoutSiErklerText[0] ^ readoutSiErklerText[1] ^ readoutSiErklerText[2] ^ readoutSiErklerText[3] ^ readoutSiErklerText[4] ^ readoutSiErklerText[5] ^ readoutSiErklerText[6] ^ readoutSiErklerText[7] ^ readoutSiErklerText[8] ^ readoutSiErklerText[9] ^ readoutSiErklerText[10] ^ readoutSiErklerText[11]);
                    serialPort.sendData(readoutSiErklerText);
                    break;
                case 10:
                    byte[] readoutSiErklerTextAbort = new byte[5];
                    readoutSiErklerTextAbort[0] = 0xff;
                    readoutSiErklerTextAbort[1] = 0x01;
                    readoutSiErklerTextAbort[2] = 0x01;
                    readoutSiErklerTextAbort[3] = 0x0A;
                    readoutSiErklerTextAbort[4] = (byte)(readoutSiErklerTextAbort[0] ^ readoutSiErklerTextAbort[1] ^ readoutSiErklerTextAbort[2] ^ readoutSiErklerTextAbort[3]);
                    serialPort.sendData(readoutSiErklerTextAbort);
                    break;
                case 11:
                    byte[] readoutExtraInfo = new byte[13];
                    readoutExtraInfo[0] = 0xff;
                    readoutExtraInfo[1] = 0x01;
                    readoutExtraInfo[2] = 0x09;
                    readoutExtraInfo[3] = 0x0B;
                    readoutExtraInfo[4] = u32SerialNo[0];
                    readoutExtraInfo[5] = u32SerialNo[1];
                    readoutExtraInfo[6] = u32SerialNo[2];
                    readoutExtraInfo[7] = u32SerialNo[3];
                    readoutExtraInfo[8] = u16ManCode[0];
                    readoutExtraInfo[9] = u16ManCode[1];
                    readoutExtraInfo[10] = u8Version;
                    readoutExtraInfo[11] = u8Medium;
                    readoutExtraInfo[12] = (byte)(readoutExtraInfo[0] ^ readoutExtraInfo[1] ^ readoutExtraInfo[2] ^ readoutExtraInfo[3] ^ readoutExtraInfo[4] ^ readoutExtraInfo[5] ^ readoutExtraInfo[6] ^ readoutExtraInfo[7] ^ readoutExtraInfo[8] ^ readoutExtraInfo[9] ^ readoutExtraInfo[10] ^ readoutExtraInfo[11]);
                    serialPort.sendData(readoutExtraInfo);
                    break;
                // Unknown modes send nothing but still reach the close and reopen below.
                default:
                    break;
            }
            // The device is cycled after every readout command; any reply that arrives while the
            // port is closed is not delivered through dataReceived.
            serialPort.closeCOMPort();
            this.openConnection(serialPort.getCOMPort());
        }

        /// <summary>
        /// Group 0x02 with u8Mode as the single payload byte, passed on unchecked. Example: u8Mode
        /// 0x01 gives the checksum 0xFF^0x02^0x01^0x01 = 0xFD.
        /// </summary>
        public override void setErrorMode(byte u8Mode)
        {
            byte[] error = new byte[5];
            error[0] = 0xff;
            error[1] = 0x02;
            error[2] = 0x01;
            error[3] = u8Mode;
            error[4] = (byte)(error[0] ^ error[1] ^ error[2] ^ error[3]);
            serialPort.sendData(error);
            serialPort.closeCOMPort();
            this.openConnection(serialPort.getCOMPort());
        }

        /// <summary>
        /// Same layout as setErrorMode, but with group 0x03. Example: u8Mode 0x00 gives
        /// 0xFF^0x03^0x01^0x00 = 0xFD.
        /// </summary>
        public override void setSendPower(byte u8Mode)
        {
            byte[] power = new byte[5];
            power[0] = 0xff;
            power[1] = 0x03;
            power[2] = 0x01;
            power[3] = u8Mode;
            power[4] = (byte)(power[0] ^ power[1] ^ power[2] ^ power[3]);
            serialPort.sendData(power);
            serialPort.closeCOMPort();
            this.openConnection(serialPort.getCOMPort());
        }

        /// <summary>
        /// enableRSSI and deleteDeviceBuffer have empty bodies, so calls to them have no effect on
        /// this receiver.
        /// </summary>
        public override void enableRSSI()
        {
        }

        public override void deleteDeviceBuffer()
        {
        }

        /// <summary>
        /// Raw pass-through: no header, length or checksum is added, and the port is not reopened
        /// afterwards.
        /// </summary>
        public bool sendData(byte[] data)
        {
            return serialPort.sendData(data);
        }

        /// <summary>
        /// Changes the port name held by the serial wrapper; openConnection opens whatever name it
        /// is passed instead.
        /// </summary>
        public override void setComPort(string port)
        {
            serialPort.setCOMPort(port);
        }

        public override void setBaudrate(int baudrate)
        {
            serialPort.setBaudrate(baudrate);
        }
    }
}
