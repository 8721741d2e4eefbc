/*
 * Talks to M-Bus devices over a shared SerialCommunicator. The public command methods build frames
 * (long 0x68 frames, short 0x10 frames, and variants preceded by 873 bytes of 0xE0) and pass them
 * to SendData, which trims the input buffer, writes the frame and raises mDataSend. Replies come
 * back through OnComm, which collects bytes in a 512-byte buffer, recognises 0xE5 acknowledgements
 * and checksummed long frames, stores the header in the public fields and raises mDataReceived and
 * mDataReceivedWithHeader. In slave-select mode doSlaveSelect first sends SND_NKE and a
 * select-slave frame and parks the call, and CallMethod replays it by reflection when 0xE5
 * arrives.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO.Ports;
using System.Threading;
using System.Reflection;

namespace TalleRa.ES_Device_Communication
{
    /// <summary>
    /// Mit der Klasse MBusCommunicator können die MBus-Telegramme von M-Bus Geräten verschickt bzw.
    /// empfangen werden. Es werden sowohl Mehrfachtelegramme als auch Einfachtelegramme in beide
    /// Richtungen unterstützt. Verwenden Sie für AquaSTAR MBus-Geräte diese Klasse als Kommunikationstreiber.
    /// </summary>
    public class MBusCommunicator
    {
        //Attribute
        private const int NORMAL = 0;
        private const int SLAVE_SELECT = 1;
        /// <summary>
        /// Byte counts of the last long reply. mbDataReceivedCount is the payload length left after
        /// the 15 header bytes that L also counts; mbDataReceivedCountFull is the whole frame
        /// length L + 6, capped at 255 so it fits in a byte.
        /// </summary>
        private byte                                            mbDataReceivedCount, mbDataReceivedCountFull;
        /// <summary>
        /// Receive buffer of 0x200 bytes. OnComm always parses from index 0, and msnPufferPosition
        /// gives how many bytes are held; a write at index 0x1FF makes the next write go to index
        /// 0.
        /// </summary>
        private byte[]                                          mabEingangspuffer = new byte[0x200];
        /// <summary>
        /// Payload of the last long frame as handed to mDataReceived. Its count is a byte, so 0x100
        /// bytes always hold it.
        /// </summary>
        private byte[]                                          mabDataReceived = new byte[0x100];
        /// <summary>
        /// Copy of the whole input buffer taken when a valid long frame was recognised;
        /// mDataReceivedWithHeader gets it together with mbDataReceivedCountFull.
        /// </summary>
        private byte[]                                          mabDataReceivedFull = new byte[0x200];
        /// <summary>
        /// Fill count of mabEingangspuffer and the index the next received byte is written to; it
        /// only changes together with the array through setCurrentPufferData or in the append loop
        /// of OnComm.
        /// </summary>
        private ushort		                                    msnPufferPosition;
        /// <summary>
        /// Header fields of the most recent checksum-valid long frame. OnComm fills them before it
        /// raises its events, so handlers of mDataReceived can read them for the frame being
        /// reported.
        /// </summary>
        public	byte			                                mbAdress;
        public	string			                                msIdentification_No;
        public 	uint			                                mnManufacturer_ID;
        public 	byte			                                mbGeneration;
        public 	byte			                                mbMedium;
        /// <summary>
        /// Also seeds the CRC in SensoStar_SwitchToPruefbetrieb, so that command uses the access
        /// number from the last long reply parsed by OnComm.
        /// </summary>
        public 	byte			                                mbAccess_No;
        public 	byte			                                mbStatus;
        public 	uint			                                mnSignature;
        /// <summary>
        /// Gate for SendVorspann2400Baud; while it is false that method sends nothing and returns
        /// false.
        /// </summary>
        public  bool bsentVorspann
        {
            get;
            set;
        }
        /// <summary>
        /// When true, OnComm drops long frames whose C field is 0x53 ('S', SND_UD), so command
        /// frames seen on the line are not reported as replies.
        /// </summary>
        private bool ignoreCommandTelegramm = true;
        /// <summary>
        /// Mirrors whether setSecondaryScanMode last switched OnComm_something on.
        /// </summary>
        private bool SecondaryScanMode;
        /// <summary>
        /// True from the start of the select sequence until the 0xE5 that triggers CallMethod;
        /// while set, an 0xE5 replays the parked command instead of being reported.
        /// </summary>
        private bool slaveSelectRequest;
        /// <summary>
        /// Eight-digit decimal string built by setSlaveSelect and read by sendSlaveSelect as four
        /// two-character pairs.
        /// </summary>
        private string secondaryAdress = "";
        private int state;
        /// <summary>
        /// Set by CallMethod so the replayed call passes doSlaveSelect. It stays true until
        /// setSlaveSelect(true, ...) clears it, so later commands go out directly without a new
        /// select.
        /// </summary>
        private bool doCallMethod;
        /// <summary>
        /// The command parked by doSlaveSelect and the boxed arguments it will be invoked with on
        /// this instance by CallMethod.
        /// </summary>
        private System.Reflection.MethodBase method;
        private object[] param;
        /// <summary>
        /// Raised with a kind string ("E5", "REQ_UD2" for any valid long frame, or "SOMETHING" in
        /// scan mode), a buffer and the count of valid bytes at its start.
        /// </summary>
        public delegate void DataReceived(object sender, string e, byte[] mabDataReceived, byte length);
        public event DataReceived mDataReceived;
        /// <summary>
        /// Raised with the same kind strings, but for long frames the buffer holds the whole
        /// received frame including start, length, header, checksum and stop bytes.
        /// </summary>
        public delegate void DataReceivedWithHeader(object sender, string e, byte[] mabDataReceived, byte length);
        public event DataReceivedWithHeader mDataReceivedWithHeader;
        /// <summary>
        /// Raised by SendData only after a successful write, with the name of the command method
        /// that built the frame and the exact bytes written.
        /// </summary>
        public delegate void DataSend(object sender, string e, string command, byte[] data);
        public event DataSend mDataSend;
        /// <summary>
        /// Re-raises baud-rate changes reported by SerialCommunicator with this instance as sender.
        /// </summary>
        public delegate void MBusCOMBaudrateChanged(object sender, int baudrate);
        public event MBusCOMBaudrateChanged eMBusCOMBaudrateChanged;
        private SerialCommunicator SerialCOM;
        public SerialCommunicator SERIALCOM
        {
            get { return SerialCOM; }
            set { SerialCOM = value; }
        }
        /// <summary>
        /// 500 ms timer used only by SendVorspann2400Baud; its Elapsed handler stops it and
        /// releases semaphore.
        /// </summary>
        private System.Timers.Timer waitTimer;
        /// <summary>
        /// Created with count 0 and maximum 1, so WaitOne blocks until waitTimer_Elapsed releases
        /// it.
        /// </summary>
        private System.Threading.Semaphore semaphore;

        /// <summary>
        /// Provides the buffer trimming (Speicheranpassung) and the language setting used by this
        /// class.
        /// </summary>
        private MBusHelpClass mbus_HelperClass;

        /// <summary>
        /// Konstruktor der MBusCommunicator Klasse.
        /// </summary>
        /// <param name="SerialCOM">Es muss eine Instanz der SerialCommunicator Klasse übergeben werden.</param>
        public MBusCommunicator(SerialCommunicator SerialCOM)
        {
            // OnComm is subscribed here, so parsing starts with the first bytes the port reports;
            // it runs on whatever thread SerialCommunicator raises its event on, and so do the
            // events OnComm raises.
            this.SerialCOM = SerialCOM;
            this.SerialCOM.mDataReceived += new SerialCommunicator.DataReceived(OnComm);
            this.SerialCOM.eSerialBaudRateChanged += new SerialCommunicator.SerialBaudrateChanged(SerialCOM_eSerialBaudRateChanged);
            // Interval 500 ms; nothing starts the timer except SendVorspann2400Baud.
            waitTimer = new System.Timers.Timer(500.0);
            waitTimer.Elapsed += new System.Timers.ElapsedEventHandler(waitTimer_Elapsed);
            // Initial count 0 means the first WaitOne always waits for a release.
            semaphore = new System.Threading.Semaphore(0, 1);

            mbus_HelperClass = new MBusHelpClass();
        }

        /// <summary>
        /// Runs on a timer thread. Stopping before releasing makes each Start produce one release,
        /// so the semaphore never exceeds its maximum of 1.
        /// </summary>
        private void waitTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            waitTimer.Stop();
            semaphore.Release();
        }
        /// <summary>
        /// Setze Secondary Mode von MBusCommunicator.
        /// </summary>
        public void setSecondaryScanMode(bool value)
        {
            // Subscribing adds OnComm_something next to OnComm, so in scan mode both handlers see
            // every receive event. Calling with true twice subscribes it twice, and each call with
            // false removes one of those subscriptions.
            if (value)
            {
                SerialCOM.mDataReceived += new SerialCommunicator.DataReceived(OnComm_something);
                SecondaryScanMode = true;
            }
            else
            {
                SerialCOM.mDataReceived -= new SerialCommunicator.DataReceived(OnComm_something);
                SecondaryScanMode = false;
            }
        }
        /// <summary>
        /// Ignorieren von Kommando Telegrammen AquaSTAR.
        /// </summary>
        /// <param name="flag">True/False</param>
        public void setIgnoreCommandTelegramm(bool flag)
        {
            ignoreCommandTelegramm = flag;
        }
        public bool getSecondaryScanMode()
        {
            return SecondaryScanMode;
        }

        public void SerialCOM_eSerialBaudRateChanged(object sender, int baudrate)
        {
            // The event is raised only when a listener is attached; otherwise the change is not
            // passed on.
            if (eMBusCOMBaudrateChanged != null)
            {
                eMBusCOMBaudrateChanged(this,baudrate);
            }
            
        }

        /// <summary>
        /// Prüft, ob der COM-Port für die Kommunikation mit MBus-Endgeräten geöffnet ist.
        /// </summary>
        /// <returns>Gibt true zurück, falls die COM-Port geöffnet ist,
        /// ansonsten wird false zurückgegeben.</returns>
        public bool IsComOpen()
        {
            
            return SerialCOM.IsCOMPortOpen();
        }
        /// <summary>
        /// Setze, ob Comport immer geöffnet bleiben soll, oder nur für jedes Kommando öffnen und schließen.
        /// </summary>
        /// <param name="mode">true/false.</param>
        public void setCOMPortAlwayOpen(bool mode)
        {
            SerialCOM.setCOMPortAlwayOpen(mode);
        }
        /// <summary>
        /// Packs the buffer array reference and fill position into an EingangsPuffer so both can be
        /// handed to MBusHelpClass.Speicheranpassung in one argument; the array is passed as a
        /// reference, not copied.
        /// </summary>
        private EingangsPuffer getCurrentPufferData()
        {
            EingangsPuffer newEingangpuffer = new EingangsPuffer();

            newEingangpuffer.mabEingangspuffer = mabEingangspuffer;
            newEingangpuffer.msnPufferPosition = msnPufferPosition;

            return newEingangpuffer;
        }
        /// <summary>
        /// Takes back the array and position returned by Speicheranpassung. Every trim in this
        /// class is written as setCurrentPufferData(Speicheranpassung(n, getCurrentPufferData())),
        /// so the two fields always change together.
        /// </summary>
        private void setCurrentPufferData(EingangsPuffer newPufferData)
        {
            mabEingangspuffer = newPufferData.mabEingangspuffer;
            msnPufferPosition = newPufferData.msnPufferPosition;
        }

        /// <summary>
        /// Setze Slave Select Funktion Aktiv (nur für HRI-Module).
        /// Ohne Slave-Select ist die Kommunikation mit mehr als einem HRI-Modul an einem Comport unmöglich (weil die
        /// Geräte über keine Primäradresse sondern immer nur über eine Secondäradresse angesprochen werden müssen).
        /// Mit Slave-Select sind auch Kommandos wie REQ_UD2 möglich, bei der das HRI-Modul nur angesprochen werden
        /// wenn die Secondäradresse passt.
        /// </summary>
        public void setSlaveSelect(bool state, string secondaryAdress)
        {
            // Switching on stores the mode and resets doCallMethod, so the next routed command
            // starts a fresh NKE and select sequence.
            if (state)
            {
                this.state = SLAVE_SELECT;
                // An empty address is treated as 0; the parameter, not the field, is overwritten
                // here.
                if (secondaryAdress.Equals(""))
                {
                    secondaryAdress = "0";
                }
                // int.Parse plus D8 zero-pads to eight digits, so "12345" becomes "00012345".
                // Non-numeric text throws FormatException; a value with more than eight digits
                // gives a longer string, of which sendSlaveSelect reads only the first eight
                // characters.
                this.secondaryAdress = string.Format("{0:D8}", int.Parse(secondaryAdress));
                doCallMethod = false;
            }
            else
            {
                // Returning to NORMAL also drops a pending select, so a later 0xE5 is reported
                // normally instead of replaying the parked command.
                this.state = NORMAL;
                slaveSelectRequest = false;
            }
        }

        /// <summary>
        /// Returns true when the caller should build and send its own frame now. In slave-select
        /// mode before the replay it starts the select sequence and returns false; the caller then
        /// returns true without sending, and its frame goes out later when CallMethod invokes it
        /// again.
        /// </summary>
        private bool doSlaveSelect(System.Reflection.MethodBase method, object[] param)
        {
            bool firstCall = true;
            // doCallMethod separates the replay started by CallMethod from a first call made by
            // user code.
            if (state == SLAVE_SELECT && !doCallMethod)
            {
                firstCall = false;
                // Set before anything is sent, so that an 0xE5 answering the select frame is
                // routed to CallMethod by OnComm.
                slaveSelectRequest = true;
                this.method = method;
                this.param = param;
                // Broadcast SND_NKE to 0xFF, then an 800 ms pause on the calling thread before the
                // select-slave frame; each of the two sends first trims the input buffer in
                // SendData.
                sendNKE(0xFF);
                Thread.Sleep(800);
                sendSlaveSelect(secondaryAdress);
            }
            return firstCall;
        }
        /// <summary>
        /// Runs from inside OnComm, on the thread that raised the serial receive event.
        /// doCallMethod is set before invoking so the replayed method passes doSlaveSelect, and
        /// slaveSelectRequest is cleared so later 0xE5 bytes are reported as usual. The replayed
        /// method's return value is discarded.
        /// </summary>
        private void CallMethod()
        {
            doCallMethod = true;
            slaveSelectRequest = false;
            // Reflection binds the stored param array to the method's parameters by position; an
            // exception thrown by the replayed method surfaces wrapped in a
            // TargetInvocationException.
            method.Invoke(this,param);
        }
       
        /// <summary>
        /// In secondary scan mode this reports only whether a receive event began with 0xE5 ("E5")
        /// or with anything else ("SOMETHING"), passing an empty array and length 0; the bytes
        /// themselves are still parsed by OnComm.
        /// </summary>
        private void OnComm_something(object sender, byte[] data)
        {            
            if (data.Length > 0)
            {
                if(data[0] == 0xE5)
                    mDataReceived(this, "E5", new byte[0], 0);
                else
                    mDataReceived(this, "SOMETHING", new byte[0], 0);
            }         
        }

        

        //Eventmethode, wird aufgerufen wenn im COM-Port Daten vorhanden sind. Der Sofwaretreiber fügt diese in de
        //Eingangspuffer ein und interpretiert diese.
        private void OnComm(object sender, byte[] data)
        {
            // mbTelegrammArt decides what follows the switch: 0 means one byte was dropped and
            // parsing continues, 1 means a complete long frame is present and is validated below,
            // 2 means the method returns and waits for more bytes or has handled an 0xE5.
            byte mbTelegrammArt, mbLaenge = 0;

            if (data.Length > 0)
            {
                
                //Daten in die Eingangspufferposition einfügen
                for (short i = 0; i < data.Length; i++)
                {
                    // Appends at msnPufferPosition; when the position reaches 0x200 it is set back
                    // to 0, so further bytes overwrite the start of the buffer.
                    mabEingangspuffer[msnPufferPosition++] = data[i];
                    if (msnPufferPosition >= 0x200)
                    {
                        msnPufferPosition = 0;

                    }

                }
                //Eingangspuffer prüfen
                while (msnPufferPosition > 0)
                {
                    //Telegrammart prüfen
                    switch (mabEingangspuffer[0])
                    {
                        // A long frame is 0x68 L L 0x68 C A CI data CS 0x16; at least six bytes
                        // are needed before both length bytes, the second start byte and the C
                        // field can be read.
                        case 0x68: //Langes Telegramm
                            //Telegrammlänge prüfen
                            if (msnPufferPosition > 5)
                            {
                                //Compare length
                                if ((mabEingangspuffer[1] != mabEingangspuffer[2]) ||
                                    (mabEingangspuffer[0] != mabEingangspuffer[3]) ||
                                     (mabEingangspuffer[4] == (int)'S' && ignoreCommandTelegramm))
                                {
                                    // Unequal length bytes, a missing second 0x68, or a C field of
                                    // 'S' (0x53) while ignoreCommandTelegramm is set mark the 0x68
                                    // as a false start: one byte is trimmed and the method
                                    // returns, so the rest is looked at on the next receive event.
                                    setCurrentPufferData(mbus_HelperClass.Speicheranpassung(1, getCurrentPufferData()));
                                    mbTelegrammArt = 2;
                                    break;
                                }
                                // L counts C through the last data byte, so the whole frame is L +
                                // 6 bytes. Example: L = 0x3C (60) needs 66 bytes in the buffer
                                // before the frame is checked.
                                mbLaenge = mabEingangspuffer[1];
                                // The partial frame stays at the front of the buffer, and the next
                                // receive event appends to it.
                                if (msnPufferPosition < mbLaenge + 6)
                                {
                                    mbTelegrammArt = 2;
                                    break;
                                }
                                mbTelegrammArt = 1;
                                break;
                            }
                            mbTelegrammArt = 2;
                            break;
                        // Single-character acknowledgement. One byte is trimmed first, then the
                        // event is reported with length 1 or, while a select is pending, the
                        // parked command is replayed. Both paths sit inside the null check of
                        // mDataReceived, so a replay needs a handler on that event.
                        case 0xE5: //Einfach-Zeichen
                            setCurrentPufferData(mbus_HelperClass.Speicheranpassung(1, getCurrentPufferData()));
                            if (mDataReceived != null)
                            {
                                if (!slaveSelectRequest)
                                {
                                    mDataReceived(this, "E5", mabEingangspuffer, 1);
                                    if (mDataReceivedWithHeader != null)
                                    {
                                        mDataReceivedWithHeader(this, "E5", mabEingangspuffer, 1);
                                    }
                                }
                                else if (slaveSelectRequest)
                                {
                                    // The replayed method's own SendData trims whatever is still
                                    // buffered before it sends, and afterwards this handler
                                    // returns because mbTelegrammArt is 2.
                                    CallMethod();                                  
                                }
                            }
                            mbTelegrammArt = 2;
                            break;
                        default:
                            // Any other leading byte is skipped one at a time and the loop goes on
                            // with the next byte.
                            setCurrentPufferData(mbus_HelperClass.Speicheranpassung(1, getCurrentPufferData()));
                            mbTelegrammArt = 0;
                            break;

                    }
                    if (mbTelegrammArt == 2)
                    {
                        return;
                    }
                    //Überprüfng von Langen-Telegramen
                    if (mbTelegrammArt == 1)
                    {
                        // The checksum is the byte-wrapped sum of C through the last data byte
                        // (indices 4 to L + 3), compared with the byte at L + 4; the trailing 0x16
                        // is not checked.
                        byte chk = 0;
                        // i is declared outside the loop because its final value, equal to L, is
                        // used below for the frame length.
                        ushort i;
                        for (i = 0; i < mbLaenge; i++)
                            chk += this.mabEingangspuffer[i + 4];
                        // On a checksum mismatch only the leading 0x68 is trimmed, and parsing
                        // resumes on the next receive event.
                        if (chk != this.mabEingangspuffer[mbLaenge + 4])
                        {
                            setCurrentPufferData(mbus_HelperClass.Speicheranpassung(1, getCurrentPufferData()));
                            return;
                        }
                        // Copies the entire 0x200-byte buffer, not only the frame;
                        // mbDataReceivedCountFull tells listeners how many leading bytes belong to
                        // it.
                        mabEingangspuffer.CopyTo(mabDataReceivedFull, 0);
                        // i equals L here, so this is L + 6; for L = 0x3C that is 66, and the cap
                        // of 255 keeps the value in byte range.
                        mbDataReceivedCountFull = (byte)Math.Min(i + 6, byte.MaxValue);

                        // Fixed header positions: A at 5, CI at 6 (not stored), identification
                        // number at 7 to 10, manufacturer at 11 and 12, then generation, medium,
                        // access number and status at 13 to 16 and a two-byte signature at 17 and
                        // 18.
                        mbAdress = this.mabEingangspuffer[5];
                        // The four identification bytes arrive least significant first and are
                        // printed in reverse, two hex digits each; bytes 78 56 34 12 give
                        // "12345678".
                        msIdentification_No = mabEingangspuffer[10].ToString("X2");
                        msIdentification_No += mabEingangspuffer[9].ToString("X2");
                        msIdentification_No += mabEingangspuffer[8].ToString("X2");
                        msIdentification_No += mabEingangspuffer[7].ToString("X2");

                        // Little-endian 16-bit values: 0x2C at index 11 and 0x2D at index 12 give
                        // 0x2D2C.
                        mnManufacturer_ID = mabEingangspuffer[12] * 0x100u + mabEingangspuffer[11];
                        mbGeneration = mabEingangspuffer[13];
                        mbMedium = mabEingangspuffer[14];
                        mbAccess_No = mabEingangspuffer[15];
                        mbStatus = mabEingangspuffer[16];
                        mnSignature = mabEingangspuffer[18] * 0x100u + mabEingangspuffer[17];
                        // Trims the 19 bytes from the first 0x68 through the signature (four start
                        // bytes, C, A, CI and twelve header bytes), so the payload now starts at
                        // index 0.
                        setCurrentPufferData(mbus_HelperClass.Speicheranpassung(19, getCurrentPufferData()));

                        // L also counts C, A, CI and the twelve header bytes, hence the 15; L =
                        // 0x3C leaves 45 payload bytes. The following Protokoll_GeneralMemoryRead
                        // copies and trims exactly that many.
                        mbDataReceivedCount = (byte)(mbLaenge - 15);
                        //Langes Telegramm erfolgreich empfangen
                        Protokoll_GeneralMemoryRead();
                        // After the payload trim the checksum and stop byte are at the front of
                        // the buffer; they are trimmed only after both events have been raised.
                        if (mDataReceived != null)
                        {
                            mDataReceived(this, "REQ_UD2", mabDataReceived, mbDataReceivedCount);
                        }
                        if (mDataReceivedWithHeader != null)
                        {
                            mDataReceivedWithHeader(this, "REQ_UD2", mabDataReceivedFull, mbDataReceivedCountFull);
                        }
                        // Trims checksum and stop byte; the loop then continues with whatever
                        // bytes followed the frame.
                        setCurrentPufferData(mbus_HelperClass.Speicheranpassung(2, getCurrentPufferData()));
                    }
                }
            }
        }
        /// <summary>
        /// Must run right after the header trim in OnComm: it copies the first mbDataReceivedCount
        /// buffer bytes, which at that moment are the payload, into mabDataReceived and then trims
        /// the same count.
        /// </summary>
        private void Protokoll_GeneralMemoryRead()
        {
            for (byte i = 0; i < mbDataReceivedCount; i++)
            {
                mabDataReceived[i] = mabEingangspuffer[i];
            }

            setCurrentPufferData(mbus_HelperClass.Speicheranpassung(mbDataReceivedCount, getCurrentPufferData()));
        }
        /// <summary>
        /// Sums from index 4, the C field, up to but not including the last two slots, so it fits
        /// long frames whose checksum and stop byte are the final two bytes; those two slots need
        /// not be filled yet. The byte-typed sum wraps modulo 256: C 0x53, A 0x01, CI 0x51 give
        /// 0xA5.
        /// </summary>
        private byte calcChecksum(byte[] data)
        {

            byte checksum = 0;
            for (int i = 4; i < (data.Length - 2); i++)
            {
                checksum += data[i];
            }
            Convert.ToByte(checksum & 0xFF);
            return checksum;
        }
        /// <summary>
        /// Schließe Kommunikationskanal.
        /// </summary>
        public void CloseCommunication()
        {
            // Delegates to SerialCommunicator.closeCOMPort; its success flag is not returned to
            // the caller.
            CloseComPort();
        }
        /// <summary>
        /// Öffne Kommunikationskanal.
        /// </summary>
        private bool OpenComPort()
        {
            return SerialCOM.openCOMPort();
        }
        /// <summary>
        /// Schließe Kommunikationskanal.
        /// </summary>
        private bool CloseComPort()
        {
            return SerialCOM.closeCOMPort();
        }
        /// <summary>
        /// Sendet ein Telegramm an das angeschlossene Gerät.
        /// </summary>
        /// <param name="P_bDaten">Zu verschickendes Telegramm</param>
        /// <returns>Gibt True zurück, falls der Befehl erfolgreich abgesetzt werden konnte,
        /// ansonsten wird False zurückgegeben.</returns>
        private bool SendData(byte[] P_bDaten, String command)
        {
            // The whole current fill count is handed to Speicheranpassung before sending, so
            // leftover bytes from earlier exchanges are not parsed together with the reply to this
            // frame.
            if (msnPufferPosition > 0)      //Eingangspuffer zurücksetzen
            {
                setCurrentPufferData(mbus_HelperClass.Speicheranpassung(msnPufferPosition, getCurrentPufferData()));
            }

            // mDataSend fires only when SerialCommunicator reports success; command carries the
            // name of the building method as taken from MethodBase.GetCurrentMethod.
            bool result =  SerialCOM.sendData(P_bDaten);
            if (result)
            {
                if (mDataSend != null)
                {
                    
                    mDataSend(this, "SendData", command, P_bDaten);
                }
            }
            return result;           
        }

        /// <summary>
        /// Hands the language list to MBusHelpClass unchanged; REQ_UD2 and REQ_UD2_HCAe2 call it on
        /// their sending path.
        /// </summary>
        private void SetLanguage(string[] languages)
        {
            mbus_HelperClass.setLanguage(languages);
        }
        
        /// <summary>
        /// Feeds the lowest PnAddanz nibbles of PnAddval into an 8-bit shift register, highest
        /// requested nibble first and each nibble's bits from 8 down to 1. Each bit enters at bit
        /// 0; when bit 8 becomes set the register is XORed with 0x115, which also clears bit 8.
        /// Accumulator 0x80 with one nibble 0 goes 0x15, 0x2A, 0x54, 0xA8.
        /// </summary>
        private void calcCrc(ref byte PbCrcaccu, int PnAddval, int PnAddanz)
        {
            byte bBit, bBinsel;
            int lWork = PbCrcaccu;

            // PnAddanz is decremented before it is used, so the shift selects nibble PnAddanz - 1
            // first and ends with nibble 0.
            while (PnAddanz-- > 0)
            {
                // do for each nibble
                bBinsel = (byte)((PnAddval >> (PnAddanz * 4)) & 15);
                for (bBit = 8; bBit > 0; bBit >>= 1)
                {
                    lWork <<= 1;
                    if ((bBit & bBinsel) > 0)
                        lWork |= 1;
                    if ((lWork & 0x0100) > 0)
                        lWork ^= 0x0115;
                }
            }
            // The result goes back through the ref parameter; the byte-returning calcCrc overload
            // below performs the same register update.
            PbCrcaccu = (byte)lWork;
        }
        /// <summary>
        /// Converts the eight lowest decimal digits of PlValue into packed BCD in PlBCD, one digit
        /// per nibble with the least significant digit lowest: 1234 gives 0x1234 and 12345678 gives
        /// 0x12345678. Returns -1 when digits remain beyond the eighth, in which case PlBCD holds
        /// only the low eight, and 0 otherwise.
        /// </summary>
        private int Long2BCD(int PlValue, ref int PlBCD)
        {
            int Long2BCD;
            int BCDSel;
            short ii;

            BCDSel = 1;
            PlBCD = 0;
            for (ii = 0; ii < 8; ii++)
            {
                short BCD = (short)(PlValue % 10);
                PlValue /= 10;
                PlBCD += BCD * BCDSel;
                // BCDSel steps 1, 16, 256 and so on, so each further digit lands one nibble
                // higher.
                BCDSel *= 16;
            }
            if (PlValue != 0)
                Long2BCD = -1;
            else
                Long2BCD = 0;

            return Long2BCD;
        }

        /// <summary>
        /// Sende das Kommando um den Auslesevorgang beim Endgerät zu starten (der Endgerätesendet daraufhin das
        /// entsprechende Antworttelegramm).
        /// </summary>
        /// <param name="u8Address">Primäradresse des MBus-Endgeräts.</param>
        /// <param name="Language">String-Array, das die unterstützten Sprachen des Endgeräts angibt. Kann Null sein.
        /// ACHTUNG: Ist ein String-Array angegeben, müssen zwei direkt hintereinander folgende
        /// Einträge immer eine Sprachennummer (1 Zeichen) und eine Sprachen-Abkürzung (2 Zeichen)
        /// bezeichnen. Beispiel: new string[]{"0","DE","1","GB"}</param>
        /// <returns>Gibt True zurück, wenn das Kommando an das Endgerät gesendet werden konnte. </returns>
        public bool SendVorspann_REQ_UD2(byte u8Address, string[] Language)
        {
            // Sends the 300 baud preamble first and then REQ_UD2; the preamble's result is not
            // looked at, so the return value reflects the REQ_UD2 step only.
            SendVorspann();
            return REQ_UD2(u8Address, Language);
        }
        /// <summary>
        /// Sendet die Monatswerte-Anfrage nach dem Vorspann.
        /// </summary>
        /// <param name="u8Address">Primäradresse des Zielgeräts.</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte,
        /// ansonsten wird False zurückgegeben.</returns>
        public bool SendVorspann_ReadMonthValues(byte u8Address)
        {
            // ReadMonthValues_SensoStar is private and does not go through doSlaveSelect, so this
            // pair is sent directly even in slave-select mode.
            SendVorspann();        
            return ReadMonthValues_SensoStar(u8Address);
        }

        /// <summary>
        /// Befehlt dem angeschlossenen COM-Port eine Parität (Even, Odd, None)
        /// zuzuweisen.
        /// </summary>
        /// <param name="u8Option">0 = None / 1 = Even / 2 = Odd</param>
        public void SetComParity(byte u8Option)
        {
            // Values other than 0, 1 and 2 leave the parity as it is.
            switch (u8Option)
            {
                case 0: SerialCOM.setParity(System.IO.Ports.Parity.None); break;
                case 1: SerialCOM.setParity(System.IO.Ports.Parity.Even); break;
                case 2: SerialCOM.setParity(System.IO.Ports.Parity.Odd); break;
            }
        }
        /// <summary>
        /// Sendet einen Vorspann (63 mal 0x55) bestehend aus 300 Baud, None Parität.
        /// Nach dem Vorspann wird der COM-Port auf die Baudrate zurückgesetzt, die vor dem Aufruf der Methode
        /// eingestellt war, und die Parität auf Even gesetzt.
        /// </summary>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte,
        /// ansonsten wird False zurückgegeben.</returns>
        public bool SendVorspann()
        {
            // 63 bytes of 0x55 are sent at 300 baud without parity; afterwards the previous baud
            // rate comes back, but parity is set to Even whatever it was before.
            byte[] bDaten = new byte[63];
            
            for (byte iVorspann = 0; iVorspann < 63; iVorspann++) 
            {
                bDaten[iVorspann] = 0x55;
            }

            // Order of steps: remember the rate, close the port, switch to 300 baud and no parity,
            // send, close again, restore the rate, set Even parity. Each group of settings changes
            // is made while the port is closed.
            int baudrate = SerialCOM.getBaudrate();
            SerialCOM.closeCOMPort();
            SerialCOM.setBaudrate(300);
            SerialCOM.setParity(System.IO.Ports.Parity.None);
            // SendData also trims the input buffer and raises mDataSend with the name
            // "SendVorspann".
            bool result = SendData(bDaten,System.Reflection.MethodBase.GetCurrentMethod().Name);
            SerialCOM.closeCOMPort();
            SerialCOM.setBaudrate(baudrate);
            SerialCOM.setParity(System.IO.Ports.Parity.Even);
            return result;

        }
        /// <summary>
        /// Follows the same close, reconfigure, send, close, restore order as SendVorspann, with
        /// 504 bytes of 0x55 at 2400 baud, but only when bsentVorspann is true; otherwise false is
        /// returned and nothing is sent.
        /// </summary>
        public bool SendVorspann2400Baud()
        {
            byte[] bDaten = new byte[504];
            ushort iVorspann;
            int baudrate;
            bool result = false;

            if (bsentVorspann)
            {
                for (iVorspann = 0; iVorspann < 504; iVorspann++)
                {
                    bDaten[iVorspann] = 0x55;
                }

                baudrate = SerialCOM.getBaudrate();
                SerialCOM.closeCOMPort();
                SerialCOM.setBaudrate(2400);
                SerialCOM.setParity(System.IO.Ports.Parity.None);
                result = SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name);
                SerialCOM.closeCOMPort(); 
                SerialCOM.setBaudrate(baudrate);
                SerialCOM.setParity(System.IO.Ports.Parity.Even);
                // Starts the 500 ms timer and blocks the calling thread on the semaphore until
                // waitTimer_Elapsed releases it from a timer thread, so the call takes at least
                // about half a second after the send.
                waitTimer.Start();
                semaphore.WaitOne();

            }
            return result;
        }
        /// <summary>
        /// Sendet die Monatswerte-Anfrage nach dem Vorspann.
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Zielgeräts.</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte,
        /// ansonsten wird False zurückgegeben.</returns>
        private bool ReadMonthValues_SensoStar(byte PbAdress)
        {            
            // Private and not routed through doSlaveSelect; reached from
            // SendVorspann_ReadMonthValues and from ReadMonthValues, which does the select itself.
            byte[] bDaten;

            // 13-byte long frame: C 0x53, the address, CI 0x51 and the four data bytes 0x0F 0x04
            // 0x54 0x05, then checksum and 0x16.
            bDaten = new byte[13];
            bDaten[0] = 0x68;
            // L counts C through the last data byte, 13 - 6 = 7; the same value is written twice
            // so the receiver can compare both length bytes.
            bDaten[1] = (byte)(bDaten.Length-6);
            bDaten[2] = (byte)(bDaten.Length-6);
            bDaten[3] = 0x68;
            bDaten[4] = 0x53; //SND_UD
            bDaten[5] = PbAdress; //Primäradresse
            bDaten[6] = 0x51;
            bDaten[7] = 0x0F;
            bDaten[8] = 0x04; //Monatswerte !!!
            bDaten[9] = 0x54;
            bDaten[10] = 0x05;
            // Checksum summed by hand over indices 4 to 10; + binds tighter than &, so the whole
            // int sum is masked to one byte.
            bDaten[11] = (byte)((bDaten[4] + bDaten[5] + bDaten[6] + bDaten[7] +bDaten[8] + bDaten[9] + bDaten[10]) & 0xFF);
            bDaten[12] = 0x16;

            if (SendData(bDaten,(System.Reflection.MethodBase.GetCurrentMethod()).Name))
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Sendet die Anfrage and das Endgerät.
        /// </summary>
        /// <param name="PbAddress">Primäradresse des MBus-Endgeräts.</param>
        /// <param name="language">String-Array, das die unterstützten Sprachen des Endgeräts angibt. Kann Null sein.
        /// ACHTUNG: Ist ein String-Array angegeben, müssen zwei direkt hintereinander folgende
        /// Einträge immer eine Sprachennummer (1 Zeichen) und eine Sprachen-Abkürzung (2 Zeichen)
        /// bezeichnen. Beispiel: new string[]{"0","DE","1","GB"}</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool REQ_UD2(byte PbAddress, string[] language)
        {
            byte[] bDaten;
            byte sec;

            // Packs the arguments so doSlaveSelect can park this exact call for a replay; the
            // element order must match the parameter list, since reflection binds them by
            // position. Every routed command below follows the same pattern.
            object[] param = new object[] { PbAddress, language };
            // false only in slave-select mode before the replay; the select sequence has then been
            // started and this call returns without sending REQ_UD2.
            if (doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                // Short frame 0x10 C A CS 0x16 with C = 0x7B; the checksum is C + A wrapped to a
                // byte, so address 5 gives 0x80 and address 0x90 gives 0x0B.
                sec = (byte)(0x7B + PbAddress);
                bDaten = new byte[] { 0x10, 0x7B, 0x00, 0x00, 0x16 };
                bDaten[2] = PbAddress;
                bDaten[3] = sec;
                // The language list is set only on the sending path; on a first call in
                // slave-select mode it is set later, during the replay.
                SetLanguage(language);

                if (SendData(bDaten, (System.Reflection.MethodBase.GetCurrentMethod()).Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                // true here means the select sequence was started, not that REQ_UD2 went out; the
                // real send happens in the replay and its result is discarded.
                return true;
            }
        }
        /// <summary>
        /// Sends the REQ_UD2 short frame behind 873 bytes of 0xE0; the frame fills indices 873 to
        /// 877 of the 878-byte array.
        /// </summary>
        public bool REQ_UD2_HCAe2(byte PbAddress, string[] language)
        {
            object[] param = new object[] { PbAddress, language };
            if (doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte sec;
                byte[] bDaten;
                ushort set;
                // Same checksum rule as REQ_UD2: 0x7B plus the address, wrapped to a byte.
                sec = (byte)(0x7B + PbAddress);

                bDaten = new byte[878];
                for (set = 0; set < 873; set++)
                {
                    bDaten[set] = 0xE0;
                }
                bDaten[873] = 0x10;
                bDaten[874] = 0x7B;
                bDaten[875] = PbAddress;
                bDaten[876] = sec;
                bDaten[877] = 0x16;

                SetLanguage(language);
                if (SendData(bDaten, (System.Reflection.MethodBase.GetCurrentMethod()).Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Primäradresse setzen.
        /// </summary>
        /// <param name="PbAdress">Alte Adresse</param>
        /// <param name="PbNewAdress">Neue Adresse</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte,
        /// ansonsten wird False zurückgegeben.</returns>
        public bool SetPrimaryMBusAdress(byte PbAdress, byte PbNewAdress)
        {
            // 12-byte long frame with L = 6: C 0x53, the current address, CI 0x51, then 0x01, 0x7A
            // and the new address.
            object[] param = new object[] { PbAdress, PbNewAdress };
            if (doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;

                bDaten = new byte[12];

                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51;
                bDaten[7] = 0x01;
                bDaten[8] = 0x7A;
                bDaten[9] = PbNewAdress;
                // calcChecksum covers indices 4 to 9, because the checksum and stop slots are the
                // last two bytes of this array.
                bDaten[10] = calcChecksum(bDaten);

                bDaten[11] = 0x16;

                if (SendData(bDaten, (System.Reflection.MethodBase.GetCurrentMethod()).Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Baudrate setzen.
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <param name="PnBaud">Baudrate (gültige Werte: 300, 2400, 4800, 9600)</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool SetBaudrate(byte PbAdress, ushort PnBaud)
        {
            // 9-byte frame with L = 3 and no data bytes: C 0x53, the address and a baud code in
            // the CI position at index 6.
            object[] param = new object[] { PbAdress, PnBaud };
            if (doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;
                bDaten = new byte[9];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                // 300, 2400, 4800 and 9600 map to 0xB8, 0xBB, 0xBC and 0xBD; any other rate, for
                // example 1200, sends the 2400 code 0xBB.
                switch (PnBaud)
                {
                    case 300:
                        bDaten[6] = 0xB8;
                        break;
                    case 2400:
                        bDaten[6] = 0xBB;
                        break;
                    case 4800:
                        bDaten[6] = 0xBC;
                        break;
                    case 9600:
                        bDaten[6] = 0xBD;
                        break;
                    default:
                        bDaten[6] = 0xBB;  //Default 2400
                        break;
                }
                bDaten[7] = calcChecksum(bDaten);
                bDaten[8] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Benutzer-ID setzen.
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <param name="PnUserID">Benutzer-ID (0 - 99999999)</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool SetUserID(byte PbAdress, int PnUserID)
        {
            object[] param = new object[] { PbAdress,PnUserID };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(),param))
            {
                byte[] bDaten;
                int Value = 0;
                // The ID is encoded as eight packed BCD digits; the return flag of Long2BCD is not
                // checked, so 123456789 is sent as 23456789.
                Long2BCD(PnUserID, ref Value);        //change byte to BCD

                // 15-byte frame with L = 9: C, A, CI 0x51, 0x0C, 0x79 and four BCD bytes.
                bDaten = new byte[15];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0C; //Länge Nutzdaten
                bDaten[8] = 0x79; //Change Userinformation
                // BCD bytes go least significant first: 12345678 becomes 0x12345678 and is sent as
                // 78 56 34 12 at indices 9 to 12.
                bDaten[9] = (byte)(Value & 0xFF);  //ID Byte 1
                bDaten[10] = (byte)((Value & 0x0000FF00) >> 8);  //ID Byte 2
                bDaten[11] = (byte)((Value & 0x00FF0000) >> 16);  //ID Byte 3
                bDaten[12] = (byte)((Value & 0xFF000000) >> 24);  //ID Byte 4
                // Hand-summed checksum over indices 4 to 12; the & applies to the whole sum.
                bDaten[13] = (byte)(bDaten[4] + bDaten[5] + bDaten[6] + bDaten[7] + bDaten[8] + bDaten[9] + bDaten[10] + bDaten[11] + bDaten[12] & 0xFF);
                bDaten[14] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Stichtag setzen.
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <param name="PbDay">Stichtag - Tag (gültige Werte: 1 - 31)</param>
        /// <param name="PbMonth">Stichtag - Monat (gültige Werte: 1 - 12)</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool SetBillingDate(byte PbAdress, byte PbDay, byte PbMonth)
        {
            object[] param = new object[] { PbAdress, PbDay, PbMonth };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;

                // 14-byte frame with L = 8: CI 0x51, 0x02, 0xEC 0x00, then day and month as plain
                // bytes; the documented ranges are not checked.
                bDaten = new byte[14];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x02; //Länge Nutzdaten
                bDaten[8] = 0xEC;//VIF
                bDaten[9] = 0x00;//VIFE
                bDaten[10] = PbDay;
                bDaten[11] = PbMonth;
                bDaten[12] = (byte)(bDaten[4] + bDaten[5] + bDaten[6] + bDaten[7] + bDaten[8] + bDaten[9] + bDaten[10] + bDaten[11] & 0xFF);
                bDaten[13] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Stichtag setzen.
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <param name="PbDay">Stichtag - Tag (gültige Werte: 1 - 31)</param>
        /// <param name="PbMonth">Stichtag - Monat (gültige Werte: 1 - 12)</param>
        /// <param name="PbYear">Stichtag - Jahr (gültige Werte: 0 - 99)</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool SetBillingDate_HCAe2(byte PbAdress, byte PbDay, byte PbMonth, byte PbYear)
        {
            object[] param = new object[] { PbAdress, PbDay, PbMonth, PbYear };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;
                ushort set;
                // 887 bytes: 873 bytes of 0xE0, then a 14-byte long frame starting at index 873
                // whose L of 8 is written as a constant.
                bDaten = new byte[887];
                for (set = 0; set < 873; set++)
                {
                    bDaten[set] = 0xE0;
                }

                bDaten[873] = 0x68;
                bDaten[874] = 0x08;
                bDaten[875] = 0x08;
                bDaten[876] = 0x68;
                bDaten[877] = 0x53; //SND_UD
                bDaten[878] = PbAdress; //Primäradresse
                bDaten[879] = 0x51; //Control
                bDaten[880] = 0x02; //Länge Nutzdaten
                bDaten[881] = 0xEC;//VIF
                bDaten[882] = 0x00;//VIFE
                // Day and month share their bytes with a year: year bits 0 to 2 go to bits 5 to 7
                // of the day byte, year bits 3 to 6 to bits 4 to 7 of the month byte. Day 31,
                // month 12, year 24 give 0x1F and 0x3C.
                bDaten[883] = (byte)(PbDay + ((PbYear & 0x07) << 5));
                bDaten[884] = (byte)(PbMonth + ((PbYear & 0x78) << 1));
                // The checksum covers only the frame part, indices 877 to 884, not the 0xE0 bytes
                // before it.
                bDaten[885] = (byte)(bDaten[877] + bDaten[878] + bDaten[879] + bDaten[880] + bDaten[881] + bDaten[882] + bDaten[883] + bDaten[884] & 0xFF);
                bDaten[886] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Sendet einen Slave-Select-Befehl für die angegebene Sekundäradresse.
        /// </summary>
        /// <param name="secondary">Sekundäradresse (8 Stellen)</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool sendSlaveSelect(string secondary)
        {
            // Not routed through doSlaveSelect, so doSlaveSelect can call it without recursion.
            byte[] bDaten;
            // 17-byte frame with L = 11: C 0x53 to address 0xFD, CI 0x52, four address bytes and
            // four 0xFF bytes.
            bDaten = new byte[17];
            bDaten[0] = 0x68;
            bDaten[1] = (byte)(bDaten.Length - 6);
            bDaten[2] = (byte)(bDaten.Length - 6);
            bDaten[3] = 0x68;
            bDaten[4] = 0x53;// = Send User Data to Device
            bDaten[5] = 0xFD;//Broadcast with answer
            bDaten[6] = 0x52;//Select Slave
            // The eight characters are read as hex pairs from the end: "00012345" gives 0x45,
            // 0x23, 0x01, 0x00, so decimal digits become BCD bytes, least significant first. A
            // string shorter than eight characters throws ArgumentOutOfRangeException, a non-hex
            // character FormatException.
            bDaten[7] = Convert.ToByte(secondary.Substring(6, 2), 16); //Secondary Adress Byte 1
            bDaten[8] = Convert.ToByte(secondary.Substring(4, 2), 16); //Secondary Adress Byte 2
            bDaten[9] = Convert.ToByte(secondary.Substring(2, 2), 16); //Secondary Adress Byte 3
            bDaten[10] = Convert.ToByte(secondary.Substring(0, 2), 16); //Secondary Adress Byte 4
            bDaten[11] = 0xFF;
            bDaten[12] = 0xFF;
            bDaten[13] = 0xFF;
            bDaten[14] = 0xFF;
            bDaten[15] = calcChecksum(bDaten);
            bDaten[16] = 0x16;
            if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sendet einen NKE-Befehl (SND_NKE).
        /// </summary>
        /// <param name="adress">Primäradresse. 255 = Broadcast</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool sendNKE(byte adress)
        {
            // Short frame with C 0x40; the checksum is C plus the address wrapped to a byte, so
            // 0x40 + 0xFF gives 0x3F. doSlaveSelect sends it to 0xFF before each select.
            byte[] bDaten;
            bDaten = new byte[5];
            bDaten[0] = 0x10;
            bDaten[1] = 0x40; //Control Byte
            bDaten[2] = adress; //Adresse
            bDaten[3] = Convert.ToByte((bDaten[1] + bDaten[2]) & 0xFF);
            bDaten[4] = 0x16;
            if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
            {
                return true;
            }
            return false;
        }

        public bool SetDateAndTime(byte PbAdress, DateTime PdtDateTime,int deviceType)
        {
            // On a replay the delegate SensoStar_SetDateAndTime passes its own doSlaveSelect,
            // because doCallMethod is already true.
            object[] param = new object[] { PbAdress,PdtDateTime,deviceType };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                bool ret = false;
                // deviceType 0 builds the default date frame, 1 delegates to
                // SensoStar_SetDateAndTime; any other value sends nothing and returns false.
                switch (deviceType)
                {
                    case 0: ret = SetDateAndTime_Default(PbAdress, PdtDateTime); break;
                    case 1: ret = SensoStar_SetDateAndTime(PbAdress, PdtDateTime); break;
                }
                return ret;
            }
            else
            {
                return true;
            }
        }

        public bool SetDateAndTime_HCAe2(byte PbAdress, DateTime PdtDateTime)
        {
            // Not routed through doSlaveSelect. 889 bytes: 873 bytes of 0xE0 and a 16-byte frame
            // with L = 10 carrying minute, hour and the packed day and month bytes.
            byte[] bDaten;
            ushort set;
            bDaten = new byte[889];
            for (set = 0; set < 873; set++)
            {
                bDaten[set] = 0xE0;
            }

            bDaten[873] = 0x68;
            bDaten[874] = 0x0A;
            bDaten[875] = 0x0A;
            bDaten[876] = 0x68;
            bDaten[877] = 0x53; //SND_UD
            bDaten[878] = PbAdress; //Primäradresse
            bDaten[879] = 0x51; //Control
            bDaten[880] = 0x04; //Länge Nutzdaten
            bDaten[881] = 0xED;//VIF
            bDaten[882] = 0x00;//VIFE
            bDaten[883] = Convert.ToByte(PdtDateTime.Minute);
            bDaten[884] = Convert.ToByte(PdtDateTime.Hour);
            // Same packing as SetBillingDate_HCAe2 with the year taken as Year - 2000; 15 March
            // 2024 gives day byte 0x0F and month byte 0x33. The masks keep both sums at most 255,
            // so Convert.ToByte does not overflow.
            bDaten[885] = Convert.ToByte(PdtDateTime.Day + (((PdtDateTime.Year - 2000) & 0x07) << 5));
            bDaten[886] = Convert.ToByte(PdtDateTime.Month + (((PdtDateTime.Year - 2000) & 0x78) << 1));
            // Checksum over indices 877 to 886 only.
            bDaten[887] = Convert.ToByte(bDaten[877] + bDaten[878] + bDaten[879] + bDaten[880] + bDaten[881] + bDaten[882] + bDaten[883] + bDaten[884] + bDaten[885] + bDaten[886] & 0xFF);
            bDaten[888] = 0x16;

            if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Stellt den Zeitstempel auf die übergebene Zeit.
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <param name="PdtDateTime">Zu setzende Zeit.</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        private bool SetDateAndTime_Default(byte PbAdress, DateTime PdtDateTime)
        {
            byte[] bDaten;
								
            // 16-byte frame with L = 10: CI 0x51, 0x04, 0xED 0x00 and four date and time bytes.
            // Reached only through SetDateAndTime, which did the slave select.
            bDaten = new byte[16];
            bDaten[0] = 0x68;
            bDaten[1] = (byte)(bDaten.Length - 6);
            bDaten[2] = (byte)(bDaten.Length - 6);
            bDaten[3] = 0x68;
            bDaten[4] = 0x53; //SND_UD
            bDaten[5] = PbAdress; //Primäradresse
            bDaten[6] = 0x51; //Control
            bDaten[7] = 0x04; //Länge Nutzdaten
            bDaten[8] = 0xED;//VIF
            bDaten[9] = 0x00;//VIFE
            // Minute and hour are plain bytes; day and month carry the year bits in the same way
            // as in SetDateAndTime_HCAe2.
            bDaten[10] = Convert.ToByte(PdtDateTime.Minute);
            bDaten[11] = Convert.ToByte(PdtDateTime.Hour);
            bDaten[12] = Convert.ToByte(PdtDateTime.Day + (((PdtDateTime.Year - 2000 )& 0x07) << 5));
            bDaten[13] = Convert.ToByte(PdtDateTime.Month + (((PdtDateTime.Year - 2000) & 0x78) << 1));
            // The int sum is masked before Convert.ToByte, so the value never exceeds 255.
            bDaten[14] = Convert.ToByte(bDaten[4] + bDaten[5] + bDaten[6] + bDaten[7] + bDaten[8] + bDaten[9] + bDaten[10] + bDaten[11] + bDaten[12] + bDaten[13] &0xFF);
            bDaten[15] = 0x16;
	
            if (SendData(bDaten,System.Reflection.MethodBase.GetCurrentMethod().Name))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Setze die Impulseingangseinheiten bzw. Impulsausgangseinheiten.
        /// </summary>
        /// <param name="PsnPassword">Passwort. Wird für das Ändern der Einstellungen benötigt.</param>
        /// <param name="PbIWRT1">[NULL;R;IWRT;-;-;MAG;T;$] 15D69EE9 --> Wert=15, Unit=D=Impuls, Typ=69=Wasser, Phys.=E=Volume, Per=9=MAG - Impulseingang 1 (Compact 5); Impulsausgang 1 (Sensocontrol)</param>
        /// <param name="PbUnit1">Einheit des Endwerts bzw. Impulses.</param>
        /// <param name="PsnValue1">Als Ladungsimpulswert einstellbarer Endwert der Zählergröße 1 in der vordefinierten Einheit.</param>
        /// <param name="PbIWRT2">[NULL;R;IWRT;-;-;E1;R;$] 15D69D59 --> Wert=15, Unit=D=Impuls, Typ=69=Wasser, Phys.=D=Volume, Per==5=1 - Impulseingang 2 (Compact 5);Impulsausgang 2 (Sensocontrol)</param>
        /// <param name="PbUnit2">Einheit des Endwerts bzw. Impulses.</param>
        /// <param name="PsnValue2">Als Ladungsimpulswert einstellbarer Endwert der Zählergröße 2 in der vordefinierten Einheit.</param>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <param name="PsnValue1_high">Als Ladungsimpulswert einstellbarer Endwert der Zählergröße 1 in der vordefinierten Einheit.</param>
        /// <param name="PsnValue2_high">Als Ladungsimpulswert einstellbarer Endwert der Zählergröße 2 in der vordefinierten Einheit.</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool SetImpulseInputs(ushort  PsnPassword, byte  PbIWRT1, byte  PbUnit1, ushort  PsnValue1, byte  PbIWRT2, byte  PbUnit2, ushort  PsnValue2, byte  PbAdress, ushort   PsnValue1_high, ushort   PsnValue2_high)
        {
            object[] param = new object[] { PsnPassword,PbIWRT1,PbUnit1,PsnValue1,PbIWRT2,PbUnit2,PsnValue2,PbAdress,PsnValue1_high,PsnValue2_high };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;
                // 26-byte frame with L = 20: two password bytes, 0x01, 0x1A, two channel blocks of
                // VIF, VIFE and the low value word, then the two high value words.
                bDaten = new byte[26];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53;//SND_UD
                bDaten[5] = PbAdress; // Primäradresse
                bDaten[6] = 0x51; // Control = Send User Data to Device
                bDaten[7] = 0x0F; //Länge
                // Multi-byte values are written low byte first throughout; a password of 0x1234
                // goes out as 34 12.
                bDaten[8] = (byte)PsnPassword; //Passwort byte1
                bDaten[9] = (byte)(PsnPassword >> 8); //Passwort byte2
                bDaten[10] = 0x01; //0x01 = Primäradresse
                bDaten[11] = 0x1A; //Impulseingängelevel setzen
                bDaten[12] = PbIWRT1;//VIF1
                bDaten[13] = PbUnit1;//VIFE1
                bDaten[14] = (byte)PsnValue1;//Wert byte1
                bDaten[15] = (byte)(PsnValue1 >> 8); //Wert byte2

                bDaten[16] = PbIWRT2;//VIF1
                bDaten[17] = PbUnit2;//VIFE1
                bDaten[18] = (byte)PsnValue2;//Wert byte1
                bDaten[19] = (byte)(PsnValue2 >> 8); //Wert byte2

                // The high words follow both low blocks, so each channel's 32-bit value is split:
                // channel 1 at indices 14 to 15 and 20 to 21, channel 2 at 18 to 19 and 22 to 23.
                bDaten[20] = (byte)(PsnValue1_high); //Wert byte3
                bDaten[21] = (byte)(PsnValue1_high >> 8); //Wert byte4
                bDaten[22] = (byte)(PsnValue2_high); //Wert byte3
                bDaten[23] = (byte)(PsnValue2_high >> 8); //Wert byte4

                // Checksum over indices 4 to 23.
                bDaten[24] = (byte)(bDaten[4] + bDaten[5] + bDaten[6] + bDaten[7] + bDaten[8] + bDaten[9] + bDaten[10] + bDaten[11] + bDaten[12] + bDaten[13] + bDaten[14] + bDaten[15] + bDaten[16] + bDaten[17] + bDaten[18] + bDaten[19] + bDaten[20] + bDaten[21] + bDaten[22] + bDaten[23] & 0xFF);
                bDaten[25] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        public bool SetImpulseInputs4(ushort  PsnPassword, byte  PbIWRT1, byte  PbUnit1, ushort  PsnValue1, byte  PbIWRT2, byte  PbUnit2, ushort  PsnValue2, byte  PbIWRT3, byte  PbUnit3, ushort  PsnValue3,  byte  PbIWRT4,  byte  PbUnit4,  ushort  PsnValue4,  byte  PbAdress, ushort  PsnValue1_high, ushort  PsnValue2_high, ushort  PsnValue3_high, ushort  PsnValue4_high)
        {
            object[] param = new object[] { PsnPassword, PbIWRT1, PbUnit1, PsnValue1, PbIWRT2, PbUnit2, PsnValue2, PbIWRT3, PbUnit3, PsnValue3, PbIWRT4, PbUnit4, PsnValue4, PbAdress, PsnValue1_high, PsnValue2_high, PsnValue3_high, PsnValue4_high };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;
                // 38-byte frame with L = 32: channels 1 and 2 laid out as in SetImpulseInputs at
                // indices 8 to 23, channels 3 and 4 in the same arrangement at 24 to 35; index 7
                // stays 0x0F.
                bDaten = new byte[38];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53;//SND_UD
                bDaten[5] = PbAdress; // Primäradresse
                bDaten[6] = 0x51; // Control = Send User Data to Device
                bDaten[7] = 0x0F; //Länge
                bDaten[8] = (byte)PsnPassword; //Passwort byte1
                bDaten[9] = (byte)(PsnPassword >> 8); //Passwort byte2
                bDaten[10] = 0x01; //0x01 = Primäradresse
                bDaten[11] = 0x1A; //Impulseingängelevel setzen
                bDaten[12] = PbIWRT1;//VIF1
                bDaten[13] = PbUnit1;//VIFE1
                bDaten[14] = (byte)PsnValue1;//Wert byte1
                bDaten[15] = (byte)(PsnValue1 >> 8); //Wert byte2

                bDaten[16] = PbIWRT2;//VIF1
                bDaten[17] = PbUnit2;//VIFE1
                bDaten[18] = (byte)PsnValue2;//Wert byte1
                bDaten[19] = (byte)(PsnValue2 >> 8); //Wert byte2

                bDaten[20] = (byte)(PsnValue1_high); //Wert byte3
                bDaten[21] = (byte)(PsnValue1_high >> 8); //Wert byte4
                bDaten[22] = (byte)(PsnValue2_high); //Wert byte3
                bDaten[23] = (byte)(PsnValue2_high >> 8); //Wert byte4

                bDaten[24] = PbIWRT3;//VIF1
                bDaten[25] = PbUnit3;//VIFE1
                bDaten[26] = (byte)PsnValue3;//Wert byte1
                bDaten[27] = (byte)(PsnValue3 >> 8); //Wert byte2
                bDaten[28] = PbIWRT4;//VIF1
                bDaten[29] = PbUnit4;//VIFE1
                bDaten[30] = (byte)PsnValue4;//Wert byte1
                bDaten[31] = (byte)(PsnValue4 >> 8); //Wert byte2

                bDaten[32] = (byte)(PsnValue3_high); //Wert byte3
                bDaten[33] = (byte)(PsnValue3_high >> 8); //Wert byte4
                bDaten[34] = (byte)(PsnValue4_high); //Wert byte3
                bDaten[35] = (byte)(PsnValue4_high >> 8); //Wert byte4


                // Checksum over indices 4 to 35.
                bDaten[36] = (byte)(bDaten[4] + bDaten[5] + bDaten[6] + bDaten[7] + bDaten[8] + bDaten[9] + bDaten[10] + bDaten[11] + bDaten[12] + bDaten[13] + bDaten[14] + bDaten[15] + bDaten[16] + bDaten[17] + bDaten[18] + bDaten[19] + bDaten[20] + bDaten[21] + bDaten[22] + bDaten[23] + bDaten[24] + bDaten[25] + bDaten[26] + bDaten[27] + bDaten[28] + bDaten[29] + bDaten[30] + bDaten[31] + bDaten[32] + bDaten[33] + bDaten[34] + bDaten[35] & 0xFF);
                bDaten[37] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Endwert beim Erreichen des höchsten Tarifs.
        /// </summary>
        /// <param name="PsnPassword">Passwort. Wird für das Ändern der Einstellungen benötigt.</param>
        /// <param name="PbOption">0x00 = Zähler / 0x01 = 1. Kommastelle / 0x02 = 2. Kommastelle / 0xFF = Zähler</param>
        /// <param name="PsnLevel">Manual tariff switch over</param>
        /// <param name="PbRegister">0x00 = Montagezähler /0x01 = Manual/ 0x80 = Zähler lesen</param>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool SetTariff(ushort  PsnPassword, byte  PbOption, ushort  PsnLevel, byte  PbRegister, byte  PbAdress)
        {
            object[] param = new object[] { PsnPassword, PbOption, PsnLevel, PbRegister, PbAdress };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;
                // 17-byte frame with L = 11: password, display register, 0x1B, the decimal-place
                // option and a 2-byte level, low byte first.
                bDaten = new byte[17];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53;//SND_UD
                bDaten[5] = PbAdress; // Primäradresse
                bDaten[6] = 0x51; // Control = Send User Data to Device
                bDaten[7] = 0x0F; //Länge
                bDaten[8] = (byte)PsnPassword; //Passwort byte1
                bDaten[9] = (byte)(PsnPassword >> 8); //Passwort byte2
                bDaten[10] = PbRegister; //Anzeigeregister
                bDaten[11] = 0x1B; //Tarif setzen
                bDaten[12] = PbOption; //Kommastelle
                bDaten[13] = (byte)PsnLevel;//Endwert byte1
                bDaten[14] = (byte)(PsnLevel >> 8); //Endwert byte2

                bDaten[15] = (byte)(bDaten[4] + bDaten[5] + bDaten[6] + bDaten[7] + bDaten[8] + bDaten[9] + bDaten[10] + bDaten[11] + bDaten[12] + bDaten[13] + bDaten[14] & 0xFF);
                bDaten[16] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Telegrammmodus setzen.
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <param name="PbMode">Telegrammmodus. (gültige Werte: 0x00 = MBus-Modus / 0x02 = AquaCOM-Modus)</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool SetTelegramMode(byte PbAdress, byte PbMode)  //set telegram mode (0 = MBus - Telegramm / 2 = ?)
        {
            object[] param = new object[] { PbAdress, PbMode };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;

                // 14-byte frame with L = 8: zero password, the mode byte and 0x1D.
                bDaten = new byte[14];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                bDaten[8] = 0x00;//Passwort byte1
                bDaten[9] = 0x00;//Passwort byte2
                bDaten[10] = PbMode;//Modi
                bDaten[11] = 0x1D;//Modi setzen
                bDaten[12] = (byte)(bDaten[4] + bDaten[5] + bDaten[6] + bDaten[7] + bDaten[8] + bDaten[9] + bDaten[10] + bDaten[11] & 0xFF);
                bDaten[13] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Lese Datalogger-Informationen aus.
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool ReadDataloggerInfo(byte PbAdress)
        {
            object[] param = new object[] { PbAdress };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;

                // 14-byte frame; L is written as the constant 0x08, which equals 14 - 6. Data
                // bytes are three zeros and 0x49.
                bDaten = new byte[14];
                bDaten[0] = 0x68;
                bDaten[1] = 0x08;
                bDaten[2] = 0x08;
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                bDaten[8] = 0x00;
                bDaten[9] = 0x00;
                bDaten[10] = 0x00;
                bDaten[11] = 0x49;
                // calcChecksum covers indices 4 to 11.
                bDaten[12] = calcChecksum(bDaten);
                bDaten[13] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Schreibe Einstellungen des Dataloggers.
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <param name="PbOption">Option</param>
        /// <param name="PsnInterval">Aufnahmeintervall (0 today - 735 last 2 years)</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool SetDataloggerOptions(byte PbAdress, byte PbOption, ushort PsnInterval)
        {
            object[] param = new object[] { PbAdress, PbOption, PsnInterval };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;

                bDaten = new byte[14];
                bDaten[0] = 0x68;
                bDaten[1] = 0x08;
                bDaten[2] = 0x08;
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                // Interval low byte first; 735 = 0x02DF goes out as DF 02, followed by the option
                // byte and 0x4A.
                bDaten[8] = (byte)PsnInterval;
                bDaten[9] = (byte)(PsnInterval >> 8);
                bDaten[10] = PbOption;
                bDaten[11] = 0x4A;
                bDaten[12] = calcChecksum(bDaten);
                bDaten[13] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Lese Datalogger-Einträge aus.
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <param name="startentry">0 = Dataset 1 ... 746 = Dataset 747</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool ReadDataloggerEntries(byte PbAdress, ushort startentry)
        {
            object[] param = new object[] { PbAdress, startentry };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;

                bDaten = new byte[14];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                // Start entry low byte first; 746 = 0x02EA goes out as EA 02, followed by 0x00 and
                // 0x51.
                bDaten[8] = (byte)startentry;//Load starting entry (addr&0xFF)
                bDaten[9] = (byte)(startentry >> 8);//Load starting entry (addr>>8)
                bDaten[10] = 0x00;
                bDaten[11] = 0x51;
                bDaten[12] = calcChecksum(bDaten);
                bDaten[13] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }

        }

        /// <summary>
        /// Lese Zustände des FunkverNetzers.
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool ReadRadioConfig(byte PbAdress, byte PbOption)
        {
            object[] param = new object[] { PbAdress, PbOption };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;

                // 14-byte frame with zero password, PbOption at index 10 and 0x4E at index 11.
                bDaten = new byte[14];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                bDaten[8] = 0x00;
                bDaten[9] = 0x00;
                bDaten[10] = PbOption;
                bDaten[11] = 0x4E;
                bDaten[12] = (byte)(bDaten[4] + bDaten[5] + bDaten[6] + bDaten[7] + bDaten[8] + bDaten[9] + bDaten[10] + bDaten[11] & 0xFF);
                bDaten[13] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Lese Zustände des FunkverNetzers (HCAe2).
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool ReadRadioConfig_HCAe2(byte PbAdress)
        {
            object[] param = new object[] { PbAdress };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;
                ushort set;
                // 887 bytes: 873 bytes of 0xE0, then a frame with L = 8 at index 873 whose data
                // bytes 881 to 884 are 0x00 0x00 0x01 0x55. ReadKValues_HCAe2, ReadSetup_HCAe2 and
                // ReadVersionNo_HCAe2 use this layout and differ only at index 883.
                bDaten = new byte[887];
                for (set = 0; set < 873; set++)
                {
                    bDaten[set] = 0xE0;
                }

                bDaten[873] = 0x68;
                bDaten[874] = 0x08;
                bDaten[875] = 0x08;
                bDaten[876] = 0x68;
                bDaten[877] = 0x53; //SND_UD
                bDaten[878] = PbAdress; //Primäradresse
                bDaten[879] = 0x51; //Control
                bDaten[880] = 0x0F; //Länge Nutzdaten
                bDaten[881] = 0x00;
                bDaten[882] = 0x00;
                bDaten[883] = 0x01;
                bDaten[884] = 0x55;
                // Checksum over indices 877 to 884 only.
                bDaten[885] = (byte)(bDaten[877] + bDaten[878] + bDaten[879] + bDaten[880] + bDaten[881] + bDaten[882] + bDaten[883] + bDaten[884] & 0xFF);
                bDaten[886] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Lese K-Werte von Heizkostenverteiler (HCAe2).
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool ReadKValues_HCAe2(byte PbAdress)
        {
            object[] param = new object[] { PbAdress };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;
                ushort set;
                // ReadRadioConfig_HCAe2 layout with 0x05 at index 883.
                bDaten = new byte[887];
                for (set = 0; set < 873; set++)
                {
                    bDaten[set] = 0xE0;
                }

                bDaten[873] = 0x68;
                bDaten[874] = 0x08;
                bDaten[875] = 0x08;
                bDaten[876] = 0x68;
                bDaten[877] = 0x53; //SND_UD
                bDaten[878] = PbAdress; //Primäradresse
                bDaten[879] = 0x51; //Control
                bDaten[880] = 0x0F; //Länge Nutzdaten
                bDaten[881] = 0x00;
                bDaten[882] = 0x00;
                bDaten[883] = 0x05;
                bDaten[884] = 0x55;
                bDaten[885] = (byte)(bDaten[877] + bDaten[878] + bDaten[879] + bDaten[880] + bDaten[881] + bDaten[882] + bDaten[883] + bDaten[884] & 0xFF);
                bDaten[886] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Lese Setup von Heizkostenverteiler (HCAe2).
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool ReadSetup_HCAe2(byte PbAdress)
        {
            object[] param = new object[] { PbAdress };
            if (doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;
                ushort set;
                // ReadRadioConfig_HCAe2 layout with 0x21 at index 883.
                bDaten = new byte[887];
                for (set = 0; set < 873; set++)
                {
                    bDaten[set] = 0xE0;
                }

                bDaten[873] = 0x68;
                bDaten[874] = 0x08;
                bDaten[875] = 0x08;
                bDaten[876] = 0x68;
                bDaten[877] = 0x53; //SND_UD
                bDaten[878] = PbAdress; //Primäradresse
                bDaten[879] = 0x51; //Control
                bDaten[880] = 0x0F; //Länge Nutzdaten
                bDaten[881] = 0x00;
                bDaten[882] = 0x00;
                bDaten[883] = 0x21;
                bDaten[884] = 0x55;
                bDaten[885] = (byte)(bDaten[877] + bDaten[878] + bDaten[879] + bDaten[880] + bDaten[881] + bDaten[882] + bDaten[883] + bDaten[884] & 0xFF);
                bDaten[886] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }

        }

        /// <summary>
        /// Lese Monatswerte-Teil von Heizkostenverteiler (HCAe2).
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <param name="PbIndex">0 = Month, 65 = Year</param>
        /// <param name="PbCount">12 = Month, 220 = Year</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool ReadMonthValuesPart_HCAe2(byte PbAdress, byte PbIndex, byte PbCount)
        {
            object[] param = new object[] { PbAdress, PbIndex, PbCount };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;
                ushort set;
                // 889 bytes, so the frame has L = 10: the ReadRadioConfig_HCAe2 layout with 0x25
                // at 883, followed by PbIndex and PbCount at 885 and 886.
                bDaten = new byte[889];
                for (set = 0; set < 873; set++)
                {
                    bDaten[set] = 0xE0;
                }

                bDaten[873] = 0x68;
                bDaten[874] = 0x0A;
                bDaten[875] = 0x0A;
                bDaten[876] = 0x68;
                bDaten[877] = 0x53; //SND_UD
                bDaten[878] = PbAdress; //Primäradresse
                bDaten[879] = 0x51; //Control
                bDaten[880] = 0x0F; //Länge Nutzdaten
                bDaten[881] = 0x00;
                bDaten[882] = 0x00;
                bDaten[883] = 0x25;
                bDaten[884] = 0x55;
                bDaten[885] = PbIndex;
                bDaten[886] = PbCount;
                // Checksum over indices 877 to 886.
                bDaten[887] = (byte)(bDaten[877] + bDaten[878] + bDaten[879] + bDaten[880] + bDaten[881] + bDaten[882] + bDaten[883] + bDaten[884] + bDaten[885] + bDaten[886] & 0xFF);
                bDaten[888] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Lese Versionsnummer von Heizkostenverteiler (HCAe2).
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool ReadVersionNo_HCAe2(byte PbAdress)
        {
            object[] param = new object[] { PbAdress };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;
                ushort set;
                // ReadRadioConfig_HCAe2 layout with 0x03 at index 883.
                bDaten = new byte[887];
                for (set = 0; set < 873; set++)
                {
                    bDaten[set] = 0xE0;
                }

                bDaten[873] = 0x68;
                bDaten[874] = 0x08;
                bDaten[875] = 0x08;
                bDaten[876] = 0x68;
                bDaten[877] = 0x53; //SND_UD
                bDaten[878] = PbAdress; //Primäradresse
                bDaten[879] = 0x51; //Control
                bDaten[880] = 0x0F; //Länge Nutzdaten
                bDaten[881] = 0x00;
                bDaten[882] = 0x00;
                bDaten[883] = 0x03;
                bDaten[884] = 0x55;
                bDaten[885] = (byte)(bDaten[877] + bDaten[878] + bDaten[879] + bDaten[880] + bDaten[881] + bDaten[882] + bDaten[883] + bDaten[884] & 0xFF);
                bDaten[886] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Schreibe Einstellungen des FunkverNetzers.
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <param name="PsnPassword">Passwort. Wird für das Ändern der Einstellungen benötigt.</param>
        /// <param name="mabDataToSend">Datenpaket als Byte-Array.</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool SetRadioConfig(byte PbAdress, ushort PsnPassword, byte[] mabDataToSend)
        {
            object[] param = new object[] { PbAdress, PsnPassword, mabDataToSend };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;

                // 24-byte frame with L = 18: password low byte first, 0x00, 0x4F and ten bytes
                // from mabDataToSend. The array needs at least ten elements or
                // IndexOutOfRangeException is thrown; elements past the tenth are not sent.
                bDaten = new byte[24];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                bDaten[8] = (byte)PsnPassword;//Passwort byte1
                bDaten[9] = (byte)(PsnPassword >> 8);//Passwort byte2
                bDaten[10] = 0x00;
                bDaten[11] = 0x4F;

                byte loop = 0;
                for (; loop < 10; loop++)
                {
                    bDaten[12 + loop] = mabDataToSend[loop];
                }
                loop = 0;
                // Accumulates indices 4 to 21 into index 22, which starts at zero in a new array;
                // the byte += wraps modulo 256.
                for (; loop < 18; loop++)
                {
                    bDaten[22] += bDaten[loop + 4];
                }
                bDaten[23] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Schreibe Einstellungen des FunkverNetzers (Teil 1).
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts</param>
        /// <param name="mabDataToSend">Datenpaket als Byte-Array</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool SetRadioConfig1a(byte PbAdress, byte[] mabDataToSend)
        {
            object[] param = new object[] { PbAdress, mabDataToSend };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;

                // 30-byte frame with L = 24: zero password, 0x01, 0x4E and 16 bytes from
                // mabDataToSend, which needs at least 16 elements.
                bDaten = new byte[30];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                bDaten[8] = 0x00;//Passwort byte1
                bDaten[9] = 0x00;//Passwort byte2
                bDaten[10] = 0x01;
                bDaten[11] = 0x4E;

                byte loop = 0;
                for (; loop < 16; loop++)
                {
                    bDaten[12 + loop] = mabDataToSend[loop];
                }
                loop = 0;
                // Checksum accumulates indices 4 to 27 into index 28.
                for (; loop < 24; loop++)
                {
                    bDaten[28] += bDaten[loop + 4];
                }
                bDaten[29] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Schreibe Einstellungen des FunkverNetzers (Teil 2)
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <param name="mabDataToSend">Datenpaket als Byte-Array.</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool SetSetup_HCAe2(byte PbAdress, byte[] mabDataToSend, UInt32 u32RadioID)
        {
            object[] param = new object[] { PbAdress, mabDataToSend, u32RadioID };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;
                ushort set;
                byte loop;
                int _radioIDBCD = 0;
                // The radio ID is encoded as eight BCD digits as in SetUserID and written low byte
                // first at indices 893 to 896.
                Long2BCD((int)u32RadioID, ref _radioIDBCD);

                // 899 bytes: 873 bytes of 0xE0, then a 26-byte frame with L = 20 holding 0x22 0x55
                // at 883 and 884, eight setup bytes at 885 to 892 and the four ID bytes.
                bDaten = new byte[899];
                for (set = 0; set < 873; set++)
                {
                    bDaten[set] = 0xE0;
                }

                bDaten[873] = 0x68;
                bDaten[874] = 0x14;
                bDaten[875] = 0x14;
                bDaten[876] = 0x68;
                bDaten[877] = 0x53; //SND_UD
                bDaten[878] = PbAdress; //Primäradresse
                bDaten[879] = 0x51; //Control
                bDaten[880] = 0x0F; //Länge Nutzdaten
                bDaten[881] = 0x00;
                bDaten[882] = 0x00;
                bDaten[883] = 0x22;
                bDaten[884] = 0x55;

                loop = 0;
                for (; loop < 8; loop++)
                {
                    bDaten[885 + loop] = mabDataToSend[loop];
                }

                bDaten[893] = (byte)(_radioIDBCD & 0xFF);  //ID Byte 1
                bDaten[894] = (byte)((_radioIDBCD & 0x0000FF00) >> 8);  //ID Byte 2
                bDaten[895] = (byte)((_radioIDBCD & 0x00FF0000) >> 16);  //ID Byte 3
                bDaten[896] = (byte)((_radioIDBCD & 0xFF000000) >> 24);  //ID Byte 4

                loop = 0;
                // Sums the 20 bytes from index 877 (C) through 896 into 897.
                for (; loop < 20; loop++)
                {
                    bDaten[897] += bDaten[loop + 873 + 4];
                }
                bDaten[898] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Schreibe K-Werte von Heizkostenverteilern.
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <param name="mabDataToSend">Datenpaket als Byte-Array</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool SetKValues_HCAe2(byte PbAdress, byte[] mabDataToSend)
        {
            object[] param = new object[] { PbAdress, mabDataToSend };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;

                // Same 899-byte layout as SetSetup_HCAe2 with 0x04 0x55 and twelve bytes from
                // mabDataToSend at 885 to 896; the array needs at least twelve elements.
                bDaten = new byte[899];
                for (ushort set = 0; set < 873; set++)
                {
                    bDaten[set] = 0xE0;
                }

                bDaten[873] = 0x68;
                bDaten[874] = 0x14;
                bDaten[875] = 0x14;
                bDaten[876] = 0x68;
                bDaten[877] = 0x53; //SND_UD
                bDaten[878] = PbAdress; //Primäradresse
                bDaten[879] = 0x51; //Control
                bDaten[880] = 0x0F; //Länge Nutzdaten
                bDaten[881] = 0x00;
                bDaten[882] = 0x00;
                bDaten[883] = 0x04;
                bDaten[884] = 0x55;

                byte loop = 0;
                for (; loop < 12; loop++)
                {
                    bDaten[885 + loop] = mabDataToSend[loop];
                }

                loop = 0;
                // Checksum over indices 877 to 896 into 897.
                for (; loop < 20; loop++)
                {
                    bDaten[897] += bDaten[loop + 873 + 4];
                }
                bDaten[898] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Schreibe Einstellungen des FunkverNetzers (HCAE2).
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <param name="mabDataToSend">Datenpaket als Byte-Array.</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool SetRadioConfig_HCAe2(byte PbAdress, byte[] mabDataToSend)
        {
            object[] param = new object[] { PbAdress, mabDataToSend };
            if (doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;

                // 918 bytes: 873 bytes of 0xE0, then a 45-byte frame with L = 0x27 (39), 0x01 0x4E
                // at 883 and 884 and 31 bytes from mabDataToSend at 885 to 915.
                bDaten = new byte[918];
                for (ushort set = 0; set < 873; set++)
                {
                    bDaten[set] = 0xE0;
                }

                bDaten[873] = 0x68;
                bDaten[874] = 0x27;
                bDaten[875] = 0x27;
                bDaten[876] = 0x68;
                bDaten[877] = 0x53; //SND_UD
                bDaten[878] = PbAdress; //Primäradresse
                bDaten[879] = 0x51; //Control
                bDaten[880] = 0x0F; //Länge Nutzdaten
                bDaten[881] = 0x00;
                bDaten[882] = 0x00;
                bDaten[883] = 0x01;
                bDaten[884] = 0x4E;

                byte loop = 0;
                for (; loop < 31; loop++)
                {
                    bDaten[885 + loop] = mabDataToSend[loop];
                }

                loop = 0;
                // Checksum accumulates indices 877 to 915 into 916.
                for (; loop < 39; loop++)
                {
                    bDaten[916] += bDaten[loop + 873 + 4];
                }
                bDaten[917] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Schreibe Einstellungen des FunkverNetzers (Teil 1).
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <param name="mabDataToSend">Datenpaket als Byte-Array.</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool SetRadioConfig1b(byte PbAdress, byte[] mabDataToSend)
        {
            object[] param = new object[] { PbAdress, mabDataToSend };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;

                // Same layout as SetRadioConfig1a except that password byte 1 at index 8 is 0x01.
                bDaten = new byte[30];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                bDaten[8] = 0x01;//Passwort byte1
                bDaten[9] = 0x00;//Passwort byte2
                bDaten[10] = 0x01;
                bDaten[11] = 0x4E;

                byte loop = 0;
                for (; loop < 16; loop++)
                {
                    bDaten[12 + loop] = mabDataToSend[loop];
                }
                loop = 0;
                for (; loop < 24; loop++)
                {
                    // Checksum accumulates indices 4 to 27 into index 28.
                    bDaten[28] += bDaten[loop + 4];
                }
                bDaten[29] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Schreibe Einstellungen des FunkverNetzers (Teil 1).
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts</param>
        /// <param name="mabDataToSend">Datenpaket als Byte-Array</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool SetRadioConfig1c(byte PbAdress, byte[] mabDataToSend)
        {
            object[] param = new object[] { PbAdress, mabDataToSend };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;

                // 22-byte frame with L = 16: password byte 0x02, 0x01 0x4E and eight bytes from
                // mabDataToSend.
                bDaten = new byte[22];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                bDaten[8] = 0x02;//Passwort byte1
                bDaten[9] = 0x00;//Passwort byte2
                bDaten[10] = 0x01;
                bDaten[11] = 0x4E;

                byte loop = 0;
                for (; loop < 8; loop++)
                {
                    bDaten[12 + loop] = mabDataToSend[loop];
                }
                loop = 0;
                // Checksum accumulates indices 4 to 19 into index 20.
                for (; loop < 16; loop++)
                {
                    bDaten[20] += bDaten[loop + 4];
                }
                bDaten[21] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Schreibe Einstellungen des FunkverNetzers (Teil 1).
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <param name="mabDataToSend">Datenpaket als Byte-Array.</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool SetRadioConfig2a(byte PbAdress, byte[] mabDataToSend)
        {
            object[] param = new object[] { PbAdress, mabDataToSend };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;

                // 25-byte frame with L = 19: zero password, 0x03 0x4E and eleven bytes from
                // mabDataToSend.
                bDaten = new byte[25];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                bDaten[8] = 0x00;//Passwort byte1
                bDaten[9] = 0x00;//Passwort byte2
                bDaten[10] = 0x03;
                bDaten[11] = 0x4E;

                byte loop = 0;
                for (; loop < 11; loop++)
                {
                    bDaten[12 + loop] = mabDataToSend[loop];
                }
                loop = 0;
                // Checksum accumulates indices 4 to 22 into index 23.
                for (; loop < 19; loop++)
                {
                    bDaten[23] += bDaten[loop + 4];
                }
                bDaten[24] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Schreibe PA-Wert (???)
        /// </summary>
        /// <param name="PbAddress">Primäradresse des Endgeräts.</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool SetPAValue(byte PbAddress, byte u8PA_CFG0, byte u8PA_CFG2)
        {
            object[] param = new object[] { PbAddress, u8PA_CFG0, u8PA_CFG2 };
            if (doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;
                byte loop;

                // 14-byte frame: the two configuration bytes occupy the password slots at 8 and 9,
                // followed by 0x05 0x4E.
                bDaten = new byte[14];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAddress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                bDaten[8] = u8PA_CFG0;//Wert
                bDaten[9] = u8PA_CFG2;
                bDaten[10] = 0x05;
                bDaten[11] = 0x4E;

                loop = 0;
                // Checksum accumulates indices 4 to 11 into index 12.
                for (; loop < 8; loop++)
                {
                    bDaten[12] += bDaten[loop + 4];
                }
                bDaten[13] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Schreibe Frequenz-Offset (???).
        /// </summary>
        /// <param name="PbAddress">Primäradresse des Endgeräts.</param>
        /// <param name="s16Offset">Wert</param>
        /// <param name="u8Option">Option</param>
        public bool SetFrequencyOffset(byte PbAddress, short s16Offset, byte u8Option)
        {
            object[] param = new object[] { PbAddress, s16Offset, u8Option };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;
                byte loop;

                bDaten = new byte[14];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAddress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                // The signed offset goes low byte first in two's complement; -2 is sent as FE FF,
                // then the option byte and 0x4E.
                bDaten[8] = (byte)s16Offset;//Wert
                bDaten[9] = (byte)(s16Offset >> 8);//Wert
                bDaten[10] = u8Option;
                bDaten[11] = 0x4E;

                loop = 0;
                for (; loop < 8; loop++)
                {
                    bDaten[12] += bDaten[loop + 4];
                }
                bDaten[13] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Lese Chip-Register (???).
        /// </summary>
        /// <param name="PbAddress">Primäradresse des Endgeräts.</param>
        /// <param name="u16Address">Adresse des Registers?</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool ReadChipRegister(byte PbAddress, ushort u16Address)
        {
            object[] param = new object[] { PbAddress, u16Address };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param)) 
            {
                byte[] bDaten;
                byte loop;

                bDaten = new byte[14];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAddress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                // Register address low byte first at indices 8 and 9, followed by 0x09 0x4E;
                // checksum over 4 to 11.
                bDaten[8] = (byte)u16Address;//Wert
                bDaten[9] = (byte)(u16Address >> 8);//Wert
                bDaten[10] = 0x09;
                bDaten[11] = 0x4E;

                loop = 0;
                for (; loop < 8; loop++)
                {
                    bDaten[12] += bDaten[loop + 4];
                }
                bDaten[13] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Schreibe ein Chip-Register (???).
        /// </summary>
        /// <param name="PbAddress">Primäradresse des Endgeräts.</param>
        /// <param name="u16Address">Adresse des Registers?</param>
        /// <param name="u8Value">Wert</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool WriteChipRegister(byte PbAddress, ushort u16Address, byte u8Value)
        {
            object[] param = new object[] { PbAddress, u16Address, u8Value };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;
                byte loop;

                // 15-byte frame with L = 9: the ReadChipRegister layout with 0x0A and the value at
                // index 12.
                bDaten = new byte[15];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAddress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                bDaten[8] = (byte)u16Address;//Wert
                bDaten[9] = (byte)(u16Address >> 8);//Wert
                bDaten[10] = 0x0A;
                bDaten[11] = 0x4E;
                bDaten[12] = u8Value;

                loop = 0;
                // Checksum accumulates indices 4 to 12 into index 13.
                for (; loop < 9; loop++)
                {
                    bDaten[13] += bDaten[loop + 4];
                }
                bDaten[14] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Schreibe Einstellungen des FunkverNetzers (Teil 1).
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <param name="mabDataToSend">Datenpaket als Byte-Array.</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool SetRadioConfig2b(byte PbAdress, byte[] mabDataToSend)
        {
            object[] param = new object[] { PbAdress, mabDataToSend };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;

                // Layout of SetRadioConfig1b with 0x03 instead of 0x01 at index 10; 16 data bytes,
                // checksum at 28.
                bDaten = new byte[30];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                bDaten[8] = 0x01;//Passwort byte1
                bDaten[9] = 0x00;//Passwort byte2
                bDaten[10] = 0x03;
                bDaten[11] = 0x4E;

                byte loop = 0;
                for (; loop < 16; loop++)
                {
                    bDaten[12 + loop] = mabDataToSend[loop];
                }
                loop = 0;
                for (; loop < 24; loop++)
                {
                    bDaten[28] += bDaten[loop + 4];
                }
                bDaten[29] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Schreibe Einstellungen des FunkverNetzers (Teil 1).
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts</param>
        /// <param name="mabDataToSend">Datenpaket als Byte-Array.</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool SetRadioConfig2c(byte PbAdress, byte[] mabDataToSend)
        {
            object[] param = new object[] { PbAdress, mabDataToSend };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;

                // Layout of SetRadioConfig1c with 0x03 at index 10; eight data bytes, checksum at
                // 20.
                bDaten = new byte[22];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                bDaten[8] = 0x02;//Passwort byte1
                bDaten[9] = 0x00;//Passwort byte2
                bDaten[10] = 0x03;
                bDaten[11] = 0x4E;

                byte loop = 0;
                for (; loop < 8; loop++)
                {
                    bDaten[12 + loop] = mabDataToSend[loop];
                }
                loop = 0;
                for (; loop < 16; loop++)
                {
                    bDaten[20] += bDaten[loop + 4];
                }
                bDaten[21] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Berechnungen im Endgerät aktualisieren.
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool UpdateCalculations(byte PbAdress)
        {
            object[] param = new object[] { PbAdress };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;

                // 14-byte frame with zero password and 0x00 0x09 as the bytes at 10 and 11.
                bDaten = new byte[14];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                bDaten[8] = 0x00;//Passwort byte1
                bDaten[9] = 0x00;//Passwort byte2
                bDaten[10] = 0x00;
                bDaten[11] = 0x09;
                bDaten[12] = (byte)(bDaten[4] + bDaten[5] + bDaten[6] + bDaten[7] + bDaten[8] + bDaten[9] + bDaten[10] + bDaten[11] & 0xFF);
                bDaten[13] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }

        }

        /// <summary>
        /// Benutzerspezifische Nachricht senden (Control field = 0x53).
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <param name="data">Daten</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool UserSpecificFrame(byte PbAdress, byte[] data)
        {
            object[] param = new object[] { PbAdress, data };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(),param))
            {
                byte[] bDaten;

                // Length is data.Length + 14: twelve fixed bytes, the data, checksum and stop
                // byte, so L = data.Length + 8. A 4-byte data array gives an 18-byte frame with L
                // = 12.
                bDaten = new byte[data.Length+1+13];
                int index = 0;
                bDaten[index++] = 0x68;
                bDaten[index++] = (byte)(bDaten.Length - 6);
                bDaten[index++] = (byte)(bDaten.Length - 6);
                bDaten[index++] = 0x68;
                bDaten[index++] = 0x53; //SND_UD
                bDaten[index++] = PbAdress; //Primäradresse
                bDaten[index++] = 0x51; //Control
                bDaten[index++] = 0x0F; //Länge Nutzdaten
                bDaten[index++] = 0x00;//Passwort byte1
                bDaten[index++] = 0x00;//Passwort byte2
                bDaten[index++] = 0x00;
                bDaten[index++] = 0x53;
                for (int i = 0; i < data.Length;i++ )
                {
                    bDaten[index++] = data[i];
                }
                // calcChecksum stops before the last two slots, which at this point are exactly
                // the checksum and stop positions.
                bDaten[index++] = calcChecksum(bDaten);
                bDaten[index++] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// SensoSTAR spezifische Monatswertanfrage.
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool SensoStar_ReadMonthValues(byte PbAdress)
        {
            object[] param = new object[] { PbAdress };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;

                // Same bytes as ReadMonthValues_SensoStar, with L written as the constant 0x07,
                // but routed through doSlaveSelect.
                bDaten = new byte[13];
                bDaten[0] = 0x68;
                bDaten[1] = 0x07;
                bDaten[2] = 0x07;
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                bDaten[8] = 0x04;
                bDaten[9] = 0x54;
                bDaten[10] = 0x05;
                bDaten[11] = (byte)(bDaten[4] + bDaten[5] + bDaten[6] + bDaten[7] + bDaten[8] + bDaten[9] + bDaten[10] & 0xFF);
                bDaten[12] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Anzahl der Kalibrierjahre beim SensoSTAR setzen.
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <param name="PbYears">Gewünschte Jahre</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool SensoStar_SetYearsOfCalibration(byte PbAdress, byte PbYears)
        {
            object[] param = new object[] { PbAdress, PbYears };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;

                // 14-byte frame with 0x04 0x02 0x00 and the year count as data; checksum over 4 to
                // 11.
                bDaten = new byte[14];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                bDaten[8] = 0x04;
                bDaten[9] = 0x02;
                bDaten[10] = 0x00;
                bDaten[11] = PbYears;

                bDaten[12] = calcChecksum(bDaten);
                bDaten[13] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Max.-Werte beim SensoSTAR löschen.
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool SensoStar_ClearMaxValues(byte PbAdress)
        {
            object[] param = new object[] { PbAdress };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;

                // 12-byte frame with L = 6 and the two data bytes 0x04 0x03.
                bDaten = new byte[12];
                bDaten[0] = 0x68;
                bDaten[1] = 0x06;
                bDaten[2] = 0x06;
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                bDaten[8] = 0x04;
                bDaten[9] = 0x03;
                bDaten[10] = (byte)(bDaten[4] + bDaten[5] + bDaten[6] + bDaten[7] + bDaten[8] + bDaten[9] & 0xFF);
                bDaten[11] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// SensoSTAR löschen.
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool SensoStar_ClearMemory(byte PbAdress)
        {
            object[] param = new object[] { PbAdress };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;

                // 12-byte frame with L = 6 and the two data bytes 0x04 0x0B.
                bDaten = new byte[12];
                bDaten[0] = 0x68;
                bDaten[1] = 0x06;
                bDaten[2] = 0x06;
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                bDaten[8] = 0x04;
                bDaten[9] = 0x0B;
                bDaten[10] = (byte)(bDaten[4] + bDaten[5] + bDaten[6] + bDaten[7] + bDaten[8] + bDaten[9] & 0xFF);
                bDaten[11] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }


        /// <summary>
        /// Messen mit SensoSTAR starten haben.
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool SensoStar_SwitchToPruefbetrieb(byte PbAdress, byte PbOption, byte PbDay, byte PbYear, UInt32 PnSerialNo)
        {
            object[] param = new object[] { PbAdress,PbOption,PbDay,PbYear,PnSerialNo };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;
                // The CRC seed is the access number of the last long reply parsed by OnComm plus
                // one; the byte cast wraps 255 to 0.
                byte crc = (byte)(mbAccess_No + 1);
                UInt32 lWork = PbYear;
                UInt32 lWork1 = PbDay;
                // Years of 92 and above, and year 27, are used as they are; other values get 100
                // added before 92 is subtracted, so year 24 becomes 32. Only bits 0 to 2 of that
                // offset survive the shift and mask, landing in bits 5 to 7 above the day; for
                // year 24 and day 15 the byte is 0x0F.
                if ((lWork < 92) && (lWork != 27)) lWork += 100;
                lWork -= 92;
                lWork1 |= (lWork << 5) & 0xE0;
                // Two nibbles of the packed date byte enter the CRC, then seven nibbles, the low
                // 28 bits, of the serial number; PbOption 0 inverts the result.
                crc = calcCrc(crc, lWork1, 2);
                lWork1 = PnSerialNo;
                crc = calcCrc(crc, lWork1, 7);
                if (PbOption == 0) crc = (byte)~crc;

                bDaten = new byte[13];
                bDaten[0] = 0x68;
                bDaten[1] = 0x07;
                bDaten[2] = 0x07;
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                bDaten[8] = 0x04;
                bDaten[9] = 0x08;
                // The CRC is the only variable data byte; the frame is 13 bytes with L = 7.
                bDaten[10] = crc;
                bDaten[11] = (byte)(bDaten[4] + bDaten[5] + bDaten[6] + bDaten[7] + bDaten[8] + bDaten[9] + bDaten[10] & 0xFF);
                bDaten[12] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Same register update as the ref overload, returning the result; the calls in
        /// SensoStar_SwitchToPruefbetrieb bind to this overload because they pass no ref argument.
        /// </summary>
        private byte calcCrc(byte crcaccu, UInt32 addval, int addanz)
        {
            byte bBit, bBinsel;
            UInt32	lWork = crcaccu;

            while (addanz-- > 0)
            {
                // do for each nibble
                bBinsel = (byte)((addval >> (addanz*4)) & 15);
                for (bBit=8; bBit>0; bBit >>= 1)
                {
                    lWork <<= 1;
                    if ((bBit & bBinsel) > 0) lWork |= 1;
                    if ((lWork & 0x0100)>0) lWork ^= 0x0115;
                }
            }
            return (byte)lWork;
        }
    
        public bool SensoStar_SetDateAndTime(byte PbAdress, DateTime PdtDateTime)
        {
            object[] param = new object[] { PbAdress, PdtDateTime };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;
                // 17-byte frame with L = 11: 0x0F 0x04 0x02 followed by five packed date and time
                // bytes.
                bDaten = new byte[17];
                bDaten[0] = 0x68;
                bDaten[1] = 0x0B;
                bDaten[2] = 0x0B;
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                bDaten[8] = 0x04;
                bDaten[9] = 0x02;
                // Seconds are doubled and offset by 0x88: 20 s gives 40 + 136 = 0xB0, 59 s gives
                // 0xFE.
                bDaten[10] = Convert.ToByte(PdtDateTime.Second * 2 + 0x88);//Sekunden
                bDaten[11] = Convert.ToByte(PdtDateTime.Minute);//Minuten
                // Hour low nibble in bits 0 to 3, day low nibble in bits 4 to 7; 14 o'clock on the
                // 15th gives 0xFE.
                bDaten[12] = Convert.ToByte((Convert.ToByte(PdtDateTime.Hour) & 0x0F) + ((Convert.ToByte(PdtDateTime.Day) & 0x0F) << 4));
                // Day bit 4 goes to bit 0, bits 0 to 2 of Year - 1992 to bits 1 to 3, the month to
                // bits 4 to 7; 15 March 2024 (offset 32) gives 0x30. Convert.ToByte(Year - 1992)
                // throws OverflowException for years before 1992.
                bDaten[13] = Convert.ToByte(((Convert.ToByte(PdtDateTime.Day) & 0x10) >> 4) + ((Convert.ToByte(PdtDateTime.Month) & 0x0F) << 4) + (((Convert.ToByte(PdtDateTime.Year - 1992) & 0x07) << 1)));
                // Hour bit 4 goes to bit 3 and bits 3 to 5 of the year offset to bits 0 to 2; 14
                // o'clock in 2024 gives 0x04.
                bDaten[14] = Convert.ToByte(((Convert.ToByte(PdtDateTime.Hour) & 0x10) >> 1) + ((Convert.ToByte(PdtDateTime.Year - 1992) & 0x38) >> 3));
                bDaten[15] = Convert.ToByte(bDaten[4] + bDaten[5] + bDaten[6] + bDaten[7] + bDaten[8] + bDaten[9] + bDaten[10] + bDaten[11] + bDaten[12] + bDaten[13] + bDaten[14] & 0xFF);
                bDaten[16] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        public bool ReadMonthValuesTelegram(byte PbAdress, byte PbPart)
        {
            object[] param = new object[] { PbAdress,PbPart };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;

                // 14-byte frame with zero password, the part number at index 10 and 0x4F at 11.
                bDaten = new byte[14];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                bDaten[8] = 0x00;//Passwort byte1
                bDaten[9] = 0x00;//Passwort byte2
                bDaten[10] = PbPart;//Telegramm Teil
                bDaten[11] = 0x4F;//Teil lesen
                bDaten[12] = calcChecksum(bDaten);
                bDaten[13] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        public bool ReadErrorLogTelegram(byte PbAdress)
        {
            object[] param = new object[] { PbAdress };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;

                // Same layout as ReadMonthValuesTelegram with part 0 and 0x40 at index 11.
                bDaten = new byte[14];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                bDaten[8] = 0x00;//Passwort byte1
                bDaten[9] = 0x00;//Passwort byte2
                bDaten[10] = 0x00;//Telegramm Teil
                bDaten[11] = 0x40;//Teil lesen
                bDaten[12] = calcChecksum(bDaten);
                bDaten[13] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// NOWA Werte abrufen.
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool ReadNOWAValues(byte PbAdress)  
        {
            object[] param = new object[] { PbAdress };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;
                // 14-byte frame with data bytes 0x00 0x00 0x00 0x13.
                bDaten = new byte[14];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                bDaten[8] = 0x00;
                bDaten[9] = 0x00;
                bDaten[10] = 0x00;
                bDaten[11] = 0x13;
                bDaten[12] = (byte)(bDaten[4] + bDaten[5] + bDaten[6] + bDaten[7] + bDaten[8] + bDaten[9] + bDaten[10] + bDaten[11] & 0xFF);
                bDaten[13] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
       }

        /// <summary>
        /// Lese Daten aus dem EEPROM.
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <param name="PsnAdress">Adresse.</param>
        /// <param name="PbCount">Anzahl zu lesende(s) Bytes.</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool EEPROMRead(byte PbAdress, ushort PsnAdress, byte PbCount)
        {
            object[] param = new object[] { PbAdress,PsnAdress,PbCount };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;

                bDaten = new byte[14];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                // Start address low byte first at indices 8 and 9, then the byte count; index 11
                // is 0x00.
                bDaten[8] = (byte)PsnAdress;//Adresse byte1
                bDaten[9] = (byte)(PsnAdress >> 8);//Adresse byte2
                bDaten[10] = PbCount;//Anzahl Bytes
                bDaten[11] = 0x00;
                bDaten[12] = (byte)(bDaten[4] + bDaten[5] + bDaten[6] + bDaten[7] + bDaten[8] + bDaten[9] + bDaten[10] + bDaten[11] & 0xFF);
                bDaten[13] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// HKV - Max.-Werte löschen.
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool ClearMaxValues(byte PbAdress)
        {
            object[] param = new object[] { PbAdress };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;

                // 14-byte frame with data bytes 0x00 0x00 0x00 0x07.
                bDaten = new byte[14];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                bDaten[8] = 0x00;
                bDaten[9] = 0x00;
                bDaten[10] = 0x00;
                bDaten[11] = 0x07;
                bDaten[12] = (byte)(bDaten[4] + bDaten[5] + bDaten[6] + bDaten[7] + bDaten[8] + bDaten[9] + bDaten[10] + bDaten[11] & 0xFF);
                bDaten[13] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// NOWA starten.
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <param name="PbMode">Modus(?)</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool StartNOWA(byte PbAdress, byte PbMode)
        {
            object[] param = new object[] { PbAdress,PbMode };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;

                bDaten = new byte[14];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                // The mode goes into the first password slot at index 8; 0x0A follows at index 11.
                bDaten[8] = PbMode;
                bDaten[9] = 0x00;
                bDaten[10] = 0x00;
                bDaten[11] = 0x0A;
                bDaten[12] = (byte)(bDaten[4] + bDaten[5] + bDaten[6] + bDaten[7] + bDaten[8] + bDaten[9] + bDaten[10] + bDaten[11] & 0xFF);
                bDaten[13] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// NOWA stoppen.
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool StopNOWA(byte PbAdress)
        {
            object[] param = new object[] { PbAdress };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;

                // 14-byte frame with data bytes 0x00 0x00 0x00 0x0B.
                bDaten = new byte[14];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                bDaten[8] = 0x00;
                bDaten[9] = 0x00;
                bDaten[10] = 0x00;
                bDaten[11] = 0x0B;
                bDaten[12] = (byte)(bDaten[4] + bDaten[5] + bDaten[6] + bDaten[7] + bDaten[8] + bDaten[9] + bDaten[10] + bDaten[11] & 0xFF);
                bDaten[13] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }

            
        }

        /// <summary>
        /// Monatswerte abrufen (Protocol-State-Machine).
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <param name="deviceType">Endgerätetyp</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool ReadMonthValues(byte PbAdress, int deviceType) //protocol state machine
        {
            object[] param = new object[] { PbAdress, deviceType };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                bool ret = false;
                // deviceType 0 sends the default request, 1 the SensoStar request; other values
                // send nothing and return false. Both helpers are private and skip doSlaveSelect,
                // so the select happens here.
                switch (deviceType)
                {
                    case 0: ret = ReadMonthValues_default(PbAdress); break;
                    case 1: ret = ReadMonthValues_SensoStar(PbAdress); break;
                }
                return ret;
            }
            else
            {
                return true;
            }
       }
        /// <summary>
        /// Monatswerte abrufen.
        /// </summary>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        private bool ReadMonthValues_default(byte PbAdress)
        {
            byte[] bDaten;

            // 14-byte frame with data bytes 0x00 0x00 0x00 0x18.
            bDaten = new byte[14];
            bDaten[0] = 0x68;
            bDaten[1] = (byte)(bDaten.Length - 6);
            bDaten[2] = (byte)(bDaten.Length - 6);
            bDaten[3] = 0x68;
            bDaten[4] = 0x53; //SND_UD
            bDaten[5] = PbAdress; //Primäradresse
            bDaten[6] = 0x51; //Control
            bDaten[7] = 0x0F; //Länge Nutzdaten
            bDaten[8] = 0x00;
            bDaten[9] = 0x00;
            bDaten[10] = 0x00;
            bDaten[11] = 0x18;
            bDaten[12] = (byte)(bDaten[4] + bDaten[5] + bDaten[6] + bDaten[7] + bDaten[8] + bDaten[9] + bDaten[10] + bDaten[11] & 0xFF);
            bDaten[13] = 0x16;

            if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Geräteinformationen abrufen.
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool ReadDeviceInfo(byte PbAdress)
        {
            object[] param = new object[] { PbAdress };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;

                // 14-byte frame with data bytes 0x00 0x00 0x00 0x52.
                bDaten = new byte[14];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                bDaten[8] = 0x00;
                bDaten[9] = 0x00;
                bDaten[10] = 0x00;
                bDaten[11] = 0x52;
                bDaten[12] = calcChecksum(bDaten);
                bDaten[13] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Geräteinformationen von Heizkostenverteilern abrufen.
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool ReadDeviceInfo_HCAe2(byte PbAdress)
        {
            object[] param = new object[] { PbAdress };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;
                ushort set;

                // ReadRadioConfig_HCAe2 layout with 0x00 0x52 at indices 883 and 884.
                bDaten = new byte[887];
                for (set = 0; set < 873; set++)
                {
                    bDaten[set] = 0xE0;
                }

                bDaten[873] = 0x68;
                bDaten[874] = 0x08;
                bDaten[875] = 0x08;
                bDaten[876] = 0x68;
                bDaten[877] = 0x53; //SND_UD
                bDaten[878] = PbAdress; //Primäradresse
                bDaten[879] = 0x51; //Control
                bDaten[880] = 0x0F; //Länge Nutzdaten
                bDaten[881] = 0x00;
                bDaten[882] = 0x00;
                bDaten[883] = 0x00;
                bDaten[884] = 0x52;
                bDaten[885] = (byte)(bDaten[877] + bDaten[878] + bDaten[879] + bDaten[880] + bDaten[881] + bDaten[882] + bDaten[883] + bDaten[884] & 0xFF);
                bDaten[886] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }
        
        /// <summary>
        /// Messwertübertragung (HKV - Erprobungsbetrieb) starten.
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <param name="u32Volume">Wärmeleistung</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool StartEnergyTest(byte PbAdress, UInt32 u32Volume)
        {
            object[] param = new object[] { PbAdress,u32Volume };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;
                // 18-byte frame with L = 12 addressed to 0xFE: 0x47 at index 11 and the 32-bit
                // value low byte first, so 1000 = 0x3E8 goes out as E8 03 00 00.
                bDaten = new byte[18];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = 0xFE; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                bDaten[8] = 0x00;
                bDaten[9] = 0x00;
                bDaten[10] = 0x00;
                bDaten[11] = 0x47;
                bDaten[12] = (byte)(u32Volume);
                bDaten[13] = (byte)(u32Volume >> 8);
                bDaten[14] = (byte)(u32Volume >> 16);
                bDaten[15] = (byte)(u32Volume >> 24);
                bDaten[16] = calcChecksum(bDaten);
                bDaten[17] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        
        }

        public bool StopEnergyTest(byte PbAdress)
        {
            object[] param = new object[] { PbAdress };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;

                // 14-byte frame to PbAdress with data bytes 0x00 0x00 0x00 0x48.
                bDaten = new byte[14];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                bDaten[8] = 0x00;
                bDaten[9] = 0x00;
                bDaten[10] = 0x00;
                bDaten[11] = 0x48;
                bDaten[12] = calcChecksum(bDaten);
                bDaten[13] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Löschen von Monatswerten.
        /// </summary>
        /// <param name="PsnPassword">Passwort. Wird für das Ändern der Einstellungen benötigt.</param>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        public bool ClearOptionRegister(ushort PsnPassword, byte PbOption, byte PbAdress)
        {
            object[] param = new object[] { PsnPassword, PbOption, PbAdress };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;

                // 14-byte frame: password low byte first, the option byte and 0x1C.
                bDaten = new byte[14];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                bDaten[8] = (byte)PsnPassword; //Passwort byte1
                bDaten[9] = (byte)(PsnPassword >> 8); //Passwort byte2
                bDaten[10] = PbOption;//Modi
                bDaten[11] = 0x1C;//Modi setzen
                bDaten[12] = (byte)(bDaten[4] + bDaten[5] + bDaten[6] + bDaten[7] + bDaten[8] + bDaten[9] + bDaten[10] + bDaten[11] & 0xFF);
                bDaten[13] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }   
        }

        /// <summary>
        /// Einstellungen von Funk-Modulen speichern.
        /// ACHTUNG: Diese Methode dient nur internen Zwecken.
        /// Setzen Sie die Einstellungen des Funkmoduls so, wie sie übertragen werden sollen,
        /// verwenden Sie, soweit vorhanden, die methode getModuleSolderlist bzw. verändern Sie die vorhandene
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool writeRadioModuleConfigV1(byte PbAdress, ushort ralbevelmode, byte radiomode, byte radiochannel, byte powermode, uint send_interval, uint readout_interval, bool enable_aes, byte[] aeskey) 
        {
            object[] param = new object[] { PbAdress,ralbevelmode,radiomode,radiochannel,powermode,send_interval,readout_interval, enable_aes,aeskey };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
            byte[] bDaten;

            // 44-byte frame with L = 38: 0x4C, a 16-bit mode low byte first, three single-byte
            // settings, two 32-bit intervals low byte first, the AES flag as 1 or 0 and 16 key
            // bytes. aeskey needs at least 16 elements or IndexOutOfRangeException is thrown.
            bDaten = new byte[44];
            bDaten[0] = 0x68;
            bDaten[1] = (byte)(bDaten.Length - 6);
            bDaten[2] = (byte)(bDaten.Length - 6);
            bDaten[3] = 0x68;
            bDaten[4] = 0x53; //SND_UD
            bDaten[5] = PbAdress; //Primäradresse
            bDaten[6] = 0x51; //Control
            bDaten[7] = 0x0F; //Länge Nutzdaten
            bDaten[8] = 0x00;
            bDaten[9] = 0x00;
            bDaten[10] = 0x00;
            bDaten[11] = 0x4C;

            bDaten[12] = (byte)ralbevelmode;
            bDaten[13] = (byte)(ralbevelmode >> 8);
            bDaten[14] = radiomode;
            bDaten[15] = radiochannel;
            bDaten[16] = powermode;

            bDaten[17] = (byte)send_interval;
            bDaten[18] = (byte)(send_interval >> 8);
            bDaten[19] = (byte)(send_interval >> 16);
            bDaten[20] = (byte)(send_interval >> 24);

            bDaten[21] = (byte)readout_interval;
            bDaten[22] = (byte)(readout_interval >> 8);
            bDaten[23] = (byte)(readout_interval >> 16);
            bDaten[24] = (byte)(readout_interval >> 24);

            bDaten[25] = Convert.ToByte(enable_aes);
            bDaten[26] = aeskey[0];
            bDaten[27] = aeskey[1];
            bDaten[28] = aeskey[2];
            bDaten[29] = aeskey[3];
            bDaten[30] = aeskey[4];
            bDaten[31] = aeskey[5];
            bDaten[32] = aeskey[6];
            bDaten[33] = aeskey[7];
            bDaten[34] = aeskey[8];
            bDaten[35] = aeskey[9];
            bDaten[36] = aeskey[10];
            bDaten[37] = aeskey[11];
            bDaten[38] = aeskey[12];
            bDaten[39] = aeskey[13];
            bDaten[40] = aeskey[14];
            bDaten[41] = aeskey[15];

            bDaten[42] = calcChecksum(bDaten);
            bDaten[43] = 0x16;

            if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
            {
                return true;
            }
            return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Einstellungen von Funk-Modulen speichern.
        /// ACHTUNG: Diese Methode dient nur internen Zwecken.
        /// Setzen Sie die Einstellungen des Funkmoduls so, wie sie übertragen werden sollen,
        /// verwenden Sie, soweit vorhanden, die methode getModuleSolderlist bzw. verändern Sie die vorhandene
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool writeRadioModuleConfigV2(byte PbAdress, ushort ralbevelmode, byte radiomode, byte radiochannel, byte powermode, uint send_interval, uint readout_interval, bool enable_aes, byte[] aeskey)
        {
            object[] param = new object[] { PbAdress, ralbevelmode, radiomode, radiochannel, powermode, send_interval, readout_interval, enable_aes, aeskey };
            if (doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;

                // Builds the same bytes as writeRadioModuleConfigV1; only the method name passed
                // to mDataSend and parked for a slave-select replay differs.
                bDaten = new byte[44];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                bDaten[8] = 0x00;
                bDaten[9] = 0x00;
                bDaten[10] = 0x00;
                bDaten[11] = 0x4C;

                bDaten[12] = (byte)ralbevelmode;
                bDaten[13] = (byte)(ralbevelmode >> 8);
                bDaten[14] = radiomode;
                bDaten[15] = radiochannel;
                bDaten[16] = powermode;

                bDaten[17] = (byte)send_interval;
                bDaten[18] = (byte)(send_interval >> 8);
                bDaten[19] = (byte)(send_interval >> 16);
                bDaten[20] = (byte)(send_interval >> 24);

                bDaten[21] = (byte)readout_interval;
                bDaten[22] = (byte)(readout_interval >> 8);
                bDaten[23] = (byte)(readout_interval >> 16);
                bDaten[24] = (byte)(readout_interval >> 24);

                bDaten[25] = Convert.ToByte(enable_aes);
                bDaten[26] = aeskey[0];
                bDaten[27] = aeskey[1];
                bDaten[28] = aeskey[2];
                bDaten[29] = aeskey[3];
                bDaten[30] = aeskey[4];
                bDaten[31] = aeskey[5];
                bDaten[32] = aeskey[6];
                bDaten[33] = aeskey[7];
                bDaten[34] = aeskey[8];
                bDaten[35] = aeskey[9];
                bDaten[36] = aeskey[10];
                bDaten[37] = aeskey[11];
                bDaten[38] = aeskey[12];
                bDaten[39] = aeskey[13];
                bDaten[40] = aeskey[14];
                bDaten[41] = aeskey[15];

                bDaten[42] = calcChecksum(bDaten);
                bDaten[43] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Funkmodul-Konfiguration auslesen.
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool readRadioModuleConfig(byte PbAdress)  //Returns the current saved application parameter
        {
            object[] param = new object[] { PbAdress };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;

                // 14-byte frame with data bytes 0x00 0x00 0x00 0x4D.
                bDaten = new byte[14];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                bDaten[8] = 0x00;
                bDaten[9] = 0x00;
                bDaten[10] = 0x00;
                bDaten[11] = 0x4D;//Applikationsparameter ausgeben
                bDaten[12] = calcChecksum(bDaten);
                bDaten[13] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
               
        }

        /// <summary>
        /// Sende ein Radio Module Command.
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <param name="command">Kommando.</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool sendRadioModuleCommand(byte PbAdress, byte command) 
        {
            object[] param = new object[] { PbAdress, command };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;

                // 16-byte frame with L = 10: three zero bytes, 0x4B, 0x00 and the command byte.
                bDaten = new byte[16];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                bDaten[8] = 0x00;
                bDaten[9] = 0x00;
                bDaten[10] = 0x00;
                bDaten[11] = 0x4B;
                bDaten[12] = 0x00;
                bDaten[13] = command;
                bDaten[14] = calcChecksum(bDaten);
                bDaten[15] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Sende ein Radio Module Command (2 Byte Kommandobeantwortung).
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <param name="command">Kommando.</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool sendRadioModuleCommand2(byte PbAdress, ushort command)
        {
            object[] param = new object[] { PbAdress,command };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;

                bDaten = new byte[14];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                // The 16-bit command takes the password slots low byte first, followed by 0x04
                // 0x4E.
                bDaten[8] = (byte)(command & 0xFF);
                bDaten[9] = (byte)(command >> 8);
                bDaten[10] = 0x04;
                bDaten[11] = 0x4E;
                bDaten[12] = calcChecksum(bDaten);
                bDaten[13] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Aktuelle Messwerte abrufen.
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <param name="PbSelect">Auswahl</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool ReadCurrentValues(byte PbAdress, byte PbSelect)
        {
            object[] param = new object[] { PbAdress, PbSelect };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;
                // 14-byte frame with the selection byte at index 10 and 0x15 at 11.
                bDaten = new byte[14];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                bDaten[8] = 0x00;
                bDaten[9] = 0x00;
                bDaten[10] = PbSelect;
                bDaten[11] = 0x15;//Konfig lesen
                bDaten[12] = (byte)(bDaten[4] + bDaten[5] + bDaten[6] + bDaten[7] + bDaten[8] + bDaten[9] + bDaten[10] + bDaten[11] & 0xFF);
                bDaten[13] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

       /// <summary>
       /// Paramter abrufen.
       /// </summary>
       /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
       /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool ReadParameters(byte PbAdress)
        {
                object[] param = new object[] { PbAdress};
                if (doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
                {
                    byte[] bDaten;

                    // 14-byte frame with data bytes 0x00 0x00 0x00 0x53.
                    bDaten = new byte[14];
                    bDaten[0] = 0x68;
                    bDaten[1] = (byte)(bDaten.Length - 6);
                    bDaten[2] = (byte)(bDaten.Length - 6);
                    bDaten[3] = 0x68;
                    bDaten[4] = 0x53; //SND_UD
                    bDaten[5] = PbAdress; //Primäradresse
                    bDaten[6] = 0x51; //Control
                    bDaten[7] = 0x0F; //Länge Nutzdaten
                    bDaten[8] = 0x00;
                    bDaten[9] = 0x00;
                    bDaten[10] = 0x00;
                    bDaten[11] = 0x53;
                    bDaten[12] = calcChecksum(bDaten);
                    bDaten[13] = 0x16;

                    if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    return true;
                }

        }

        /// <summary>
        /// Manufacturer-Settings löschen.
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <param name="u32Password">Passwort</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool ResetManufacturerSettings(byte PbAdress, UInt32 u32Password)
        {
            object[] param = new object[] { PbAdress,u32Password };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;
                // 18-byte frame: 0x02 0x53 at 10 and 11, then the 32-bit password low byte first.
                bDaten = new byte[18];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                bDaten[8] = 0x00;
                bDaten[9] = 0x00;
                bDaten[10] = 0x02;
                bDaten[11] = 0x53;
                bDaten[12] = (byte)(u32Password);
                bDaten[13] = (byte)(u32Password >> 8);
                bDaten[14] = (byte)(u32Password >> 16);
                bDaten[15] = (byte)(u32Password >> 24);
                bDaten[16] = calcChecksum(bDaten);
                bDaten[17] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Fehlerspeicher löschen.
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts</param>
        /// <param name="u32Password">Passwort</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool ClearErrorLog(byte PbAdress, UInt32 u32Password)
        {
            object[] param = new object[] { PbAdress,u32Password };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {

                byte[] bDaten;
                // 18-byte frame: 0x03 0x53 at 10 and 11, then the 32-bit password low byte first.
                bDaten = new byte[18];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                bDaten[8] = 0x00;
                bDaten[9] = 0x00;
                bDaten[10] = 0x03;
                bDaten[11] = 0x53;
                bDaten[12] = (byte)(u32Password);
                bDaten[13] = (byte)(u32Password >> 8);
                bDaten[14] = (byte)(u32Password >> 16);
                bDaten[15] = (byte)(u32Password >> 24);
                bDaten[16] = calcChecksum(bDaten);
                bDaten[17] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Holt die aktuelle RTC-Zeit vom Endgerät ab.
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool GetRTCTime(byte PbAdress)
        {
            object[] param = new object[] { PbAdress };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;

                // 14-byte frame with 0x04 0x53 at indices 10 and 11.
                bDaten = new byte[14];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                bDaten[8] = 0x00;
                bDaten[9] = 0x00;
                bDaten[10] = 0x04;
                bDaten[11] = 0x53;
                bDaten[12] = calcChecksum(bDaten);
                bDaten[13] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Parameter A schreiben.
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <param name="mabDataToSend">Datenpaket als Byte-Array</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool WriteParametersA(byte PbAdress, byte[] mabDataToSend)
        {
            object[] param = new object[] { PbAdress, mabDataToSend };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;

                // 27-byte frame with L = 21: zero password, 0x01 0x53 and 13 bytes from
                // mabDataToSend.
                bDaten = new byte[27];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                bDaten[8] = 0x00;//Passwort byte1
                bDaten[9] = 0x00;//Passwort byte2
                bDaten[10] = 0x01;
                bDaten[11] = 0x53;

                byte loop = 0;
                for (; loop < 13; loop++)
                {
                    bDaten[12 + loop] = mabDataToSend[loop];
                }
                loop = 0;
                // Checksum accumulates indices 4 to 24 into index 25.
                for (; loop < 21; loop++)
                {
                    bDaten[25] += bDaten[loop + 4];
                }
                bDaten[26] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Parameter B schreiben.
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <param name="mabDataToSend">Datenpaket als Byte-Array</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool WriteParametersB(byte PbAdress, byte[] mabDataToSend)
        {
            object[] param = new object[] { PbAdress, mabDataToSend };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;

                // 22-byte frame with L = 16: password byte 0x01, 0x01 0x53 and eight bytes from
                // mabDataToSend; checksum at 20.
                bDaten = new byte[22];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                bDaten[8] = 0x01;//Passwort byte1
                bDaten[9] = 0x00;//Passwort byte2
                bDaten[10] = 0x01;
                bDaten[11] = 0x53;

                byte loop = 0;
                for (; loop < 8; loop++)
                {
                    bDaten[12 + loop] = mabDataToSend[loop];
                }
                loop = 0;
                for (; loop < 16; loop++)
                {
                    bDaten[20] += bDaten[loop + 4];
                }
                bDaten[21] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Parameter C schreiben.
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <param name="mabDataToSend">Datenpaket als Byte-Array</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool WriteParametersC(byte PbAdress, byte[] mabDataToSend)
        {
            object[] param = new object[] { PbAdress, mabDataToSend };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;

                // 21-byte frame with L = 15: password byte 0x02, 0x01 0x53 and seven bytes from
                // mabDataToSend; checksum at 19.
                bDaten = new byte[21];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                bDaten[8] = 0x02;//Passwort byte1
                bDaten[9] = 0x00;//Passwort byte2
                bDaten[10] = 0x01;
                bDaten[11] = 0x53;

                byte loop = 0;
                for (; loop < 7; loop++)
                {
                    bDaten[12 + loop] = mabDataToSend[loop];
                }
                loop = 0;
                for (; loop < 15; loop++)
                {
                    bDaten[19] += bDaten[loop + 4];
                }
                bDaten[20] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }

        }

        /// <summary>
        /// Messwértübertragung (HKV - Erprobungsbetrieb) noch ? eigene ID... ID um 1 erhöhen.
        /// </summary>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool ReadHKVData()
        {
            byte[] bDaten;

            // Not routed through doSlaveSelect and always addressed to 0xFE; 0xA1 0x08 at indices
            // 10 and 11.
            bDaten = new byte[14];
            bDaten[0] = 0x68;
            bDaten[1] = (byte)(bDaten.Length - 6);
            bDaten[2] = (byte)(bDaten.Length - 6);
            bDaten[3] = 0x68;
            bDaten[4] = 0x53; //SND_UD
            bDaten[5] = 0xFE; //Primäradresse
            bDaten[6] = 0x51; //Control
            bDaten[7] = 0x0F; //Länge Nutzdaten
            bDaten[8] = 0x00;
            bDaten[9] = 0x00;
            bDaten[10] = 0xA1;//0xA1 = Zählerwerte vor Abrechnung anfordern 
            bDaten[11] = 0x08;
            bDaten[12] = (byte)(bDaten[4] + bDaten[5] + bDaten[6] + bDaten[7] + bDaten[8] + bDaten[9] + bDaten[10] + bDaten[11] & 0xFF);
            bDaten[13] = 0x16;

            if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// HKV - Standardabrechnungsdaten löschen.
        /// </summary>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool ResetHKVBillingData1()
        {
            byte[] bDaten;

            // 18-byte frame to 0xFE with 0x12 0x12 in the password slots, 0x04 0x09 and four zero
            // bytes; checksum over 4 to 15.
            bDaten = new byte[18];
            bDaten[0] = 0x68;
            bDaten[1] = (byte)(bDaten.Length - 6);
            bDaten[2] = (byte)(bDaten.Length - 6);
            bDaten[3] = 0x68;
            bDaten[4] = 0x53; //SND_UD
            bDaten[5] = 0xFE; //Primäradresse
            bDaten[6] = 0x51; //Control
            bDaten[7] = 0x0F; //Länge Nutzdaten
            bDaten[8] = 0x12;
            bDaten[9] = 0x12;
            bDaten[10] = 0x04;//Funktionstyp: VIT => Average Rating Indicators 
            bDaten[11] = 0x09;
            bDaten[12] = 0x00;
            bDaten[13] = 0x00;
            bDaten[14] = 0x00;
            bDaten[15] = 0x00;
            bDaten[16] = (byte)(bDaten[4] + bDaten[5] + bDaten[6] + bDaten[7] + bDaten[8] + bDaten[9] + bDaten[10] + bDaten[11] + bDaten[12] + bDaten[13] + bDaten[14] + bDaten[15] & 0xFF);
            bDaten[17] = 0x16;

            if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// HKV - Standardabrechnungsdaten (Array ab Oktober) löschen.
        /// </summary>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool ResetHKVBillingData2()
        {
            byte[] bDaten;

            // 15-byte frame with L = 9 to 0xFE: 0x24 0x24, 0x01 0x09 and one zero byte.
            bDaten = new byte[15];
            bDaten[0] = 0x68;
            bDaten[1] = (byte)(bDaten.Length - 6);
            bDaten[2] = (byte)(bDaten.Length - 6);
            bDaten[3] = 0x68;
            bDaten[4] = 0x53; //SND_UD
            bDaten[5] = 0xFE; //Primäradresse
            bDaten[6] = 0x51; //Control
            bDaten[7] = 0x0F; //Länge Nutzdaten
            bDaten[8] = 0x24;
            bDaten[9] = 0x24;
            bDaten[10] = 0x01;//Funktionstyp: Billing Array erase data
            bDaten[11] = 0x09;
            bDaten[12] = 0x00;
            bDaten[13] = (byte)(bDaten[4] + bDaten[5] + bDaten[6] + bDaten[7] + bDaten[8] + bDaten[9] + bDaten[10] + bDaten[11] + bDaten[12] & 0xFF);
            bDaten[14] = 0x16;

            if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// HKV - Standardabrechnungsdaten (Array ab Zyklusmonat) löschen.
        /// </summary>
        /// <param name="u8Month">Monat</param>
        /// <param name="u8Year">Jahr</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool ResetHKVBillingData3(byte u8Month, byte u8Year)
        {
            byte[] bDaten;
            byte loop;

            // 94-byte frame with L = 88 to 0xFE: 0x28 0x28, 0x50 0x09, eight zero bytes, then 18
            // four-byte entries from index 20.
            bDaten = new byte[94];
            bDaten[0] = 0x68;
            bDaten[1] = (byte)(bDaten.Length - 6);
            bDaten[2] = (byte)(bDaten.Length - 6);
            bDaten[3] = 0x68;
            bDaten[4] = 0x53; //SND_UD
            bDaten[5] = 0xFE; //Primäradresse
            bDaten[6] = 0x51; //Control
            bDaten[7] = 0x0F; //Länge Nutzdaten
            bDaten[8] = 0x28;
            bDaten[9] = 0x28;
            bDaten[10] = 0x50;//Funktionstyp: Billing Array erase data from Cycle-Month
            bDaten[11] = 0x09;

            bDaten[12] = 0x00;
            bDaten[13] = 0x00;
            bDaten[14] = 0x00;
            bDaten[15] = 0x00;
            bDaten[16] = 0x00;
            bDaten[17] = 0x00;
            bDaten[18] = 0x00;
            bDaten[19] = 0x00;

            // Each entry is 00 00 month year, and the month steps back before it is written, so
            // the first entry is the month before the one given. Starting at month 3, year 24 the
            // entries run 2/24, 1/24, 12/23 and onward; month 1 wraps to 12 with the year
            // decremented, and year 0 wraps to 99.
            for (loop = 0; loop < 18; loop++)
            {
                if (u8Month == 1)
                {
                    u8Month = 12;
                    if (u8Year == 0)
                        u8Year = 99;
                    else
                        u8Year--;
                }
                else
                {
                    u8Month--;
                }
                bDaten[20 + loop * 4] = 0x00;
                bDaten[21 + loop * 4] = 0x00;
                bDaten[22 + loop * 4] = u8Month;
                bDaten[23 + loop * 4] = u8Year;
            }

            // Checksum accumulates indices 4 to 91 into index 92.
            for (loop = 0; loop < 88; loop++)
            {
                bDaten[92] += bDaten[loop + 4];
            }
            bDaten[93] = 0x16;



            if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
            {
                return true;
            }
            return false;
        }

        public bool WriteHKVRadioConfig(ushort u16Varianz, ushort u16ZyklusZeit, byte u8ZyklusStop, byte u8ZyklusStart, byte[] u8ZyklusMaske, byte u8ZyklusNr, byte[] u8AESKey, byte[] u8MC)
        {
            byte[] bDaten;

            // 42-byte frame with L = 36 to 0xFE: 0x77 0x77, 0x1C 0x09, two 16-bit values low byte
            // first, stop and start bytes, three mask bytes, the cycle number, 16 key bytes and
            // two bytes from u8MC. The arrays need at least 3, 16 and 2 elements.
            bDaten = new byte[42];
            bDaten[0] = 0x68;
            bDaten[1] = (byte)(bDaten.Length - 6);
            bDaten[2] = (byte)(bDaten.Length - 6);
            bDaten[3] = 0x68;
            bDaten[4] = 0x53; //SND_UD
            bDaten[5] = 0xFE; //Primäradresse
            bDaten[6] = 0x51; //Control
            bDaten[7] = 0x0F; //Länge Nutzdaten
            bDaten[8] = 0x77;
            bDaten[9] = 0x77;
            bDaten[10] = 0x1C;
            bDaten[11] = 0x09;
            bDaten[12] = (byte)(u16Varianz);
            bDaten[13] = (byte)(u16Varianz >> 8);
            bDaten[14] = (byte)(u16ZyklusZeit);
            bDaten[15] = (byte)(u16ZyklusZeit >> 8);
            bDaten[16] = u8ZyklusStop;
            bDaten[17] = u8ZyklusStart;
            bDaten[18] = u8ZyklusMaske[0];
            bDaten[19] = u8ZyklusMaske[1];
            bDaten[20] = u8ZyklusMaske[2];
            bDaten[21] = u8ZyklusNr;
            bDaten[22] = u8AESKey[0];
            bDaten[23] = u8AESKey[1];
            bDaten[24] = u8AESKey[2];
            bDaten[25] = u8AESKey[3];
            bDaten[26] = u8AESKey[4];
            bDaten[27] = u8AESKey[5];
            bDaten[28] = u8AESKey[6];
            bDaten[29] = u8AESKey[7];
            bDaten[30] = u8AESKey[8];
            bDaten[31] = u8AESKey[9];
            bDaten[32] = u8AESKey[10];
            bDaten[33] = u8AESKey[11];
            bDaten[34] = u8AESKey[12];
            bDaten[35] = u8AESKey[13];
            bDaten[36] = u8AESKey[14];
            bDaten[37] = u8AESKey[15];
            bDaten[38] = u8MC[0];
            bDaten[39] = u8MC[1];
            // Checksum accumulates indices 4 to 39 into index 40.
            for (byte loop = 0; loop < 36; loop++)
            {
                bDaten[40] += bDaten[loop + 4];
            }
            bDaten[41] = 0x16;

            if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// HKV - Parameter sichern.
        /// <remarks>Welche Parameter gesichert werden, hängt vom angeschlossenen 
        /// Rauchwarnmelder oder vom konfigurierten Verbundsystem ab.</remarks>
        /// </summary>
        /// <param name="u8Data">Gesicherte Daten ab Position 12.</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool WriteHKVParameters(byte[] u8Data)
        {
            byte[] bDaten;

            // Frame length is u8Data.Length + 14 with the data from index 12, so L = u8Data.Length
            // + 8; ten data bytes give a 24-byte frame with L = 18.
            bDaten = new byte[u8Data.Length + 14];
            bDaten[0] = 0x68;
            bDaten[1] = (byte)(bDaten.Length - 6);
            bDaten[2] = (byte)(bDaten.Length - 6);
            bDaten[3] = 0x68;
            bDaten[4] = 0x53; //SND_UD
            bDaten[5] = 0xFE; //Primäradresse
            bDaten[6] = 0x51; //Control
            bDaten[7] = 0x0F; //Länge Nutzdaten
            bDaten[8] = 0x00;
            bDaten[9] = 0x00;
            bDaten[10] = 0xA1;
            bDaten[11] = 0x09;
            // += onto the zero-filled new array stores each data byte as it is.
            byte loop = 0;
            for (; loop < u8Data.Length; loop++)
            {
                bDaten[12 + loop] += u8Data[loop];
            }
            loop = 0;
            // Checksum over indices 4 to Length - 3, written to Length - 2.
            for (; loop < (8 + u8Data.Length); loop++)
            {
                bDaten[bDaten.Length - 2] += bDaten[loop + 4];
            }
            bDaten[bDaten.Length - 1] = 0x16;

            if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Backup-Befehl (nur AquaSTAR).
        /// </summary>
        /// <param name="PbAdress">Primäradresse des Endgeräts.</param>
        /// <returns>Gibt True zurück, wenn der Befehl erfolgreich abgesetzt werden konnte.</returns>
        public bool Backup(byte PbAdress)  //backup special meter  
        {
            object[] param = new object[] { PbAdress };
            if(doSlaveSelect(System.Reflection.MethodBase.GetCurrentMethod(), param))
            {
                byte[] bDaten;

                // 14-byte frame with data bytes 0x00 0x00 0x00 0x08.
                bDaten = new byte[14];
                bDaten[0] = 0x68;
                bDaten[1] = (byte)(bDaten.Length - 6);
                bDaten[2] = (byte)(bDaten.Length - 6);
                bDaten[3] = 0x68;
                bDaten[4] = 0x53; //SND_UD
                bDaten[5] = PbAdress; //Primäradresse
                bDaten[6] = 0x51; //Control
                bDaten[7] = 0x0F; //Länge Nutzdaten
                bDaten[8] = 0x00;
                bDaten[9] = 0x00;
                bDaten[10] = 0x00;
                bDaten[11] = 0x08;//Backup ausführen
                bDaten[12] = (byte)(bDaten[4] + bDaten[5] + bDaten[6] + bDaten[7] + bDaten[8] + bDaten[9] + bDaten[10] + bDaten[11] & 0xFF);
                bDaten[13] = 0x16;

                if (SendData(bDaten, System.Reflection.MethodBase.GetCurrentMethod().Name))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
