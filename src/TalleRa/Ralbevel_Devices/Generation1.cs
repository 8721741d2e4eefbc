/*
 * Sends commands to first-generation devices through an MBusCommunicator and turns the device's
 * replies, or the lack of a reply, into result events. Each command method arms the tiNoDevice
 * timeout, stores the command code in communicationState and hands the telegram to the
 * communicator. RalbevelDevice_ReceivedData then stops the timeout and matches the reply kind
 * against the pending code. It raises an event with the result and sets the state back to 0. If no
 * reply arrives in time, tiNoDevice_Tick reports D_NOANSWER, and a baud-rate change event rescales
 * both timer intervals.
 */
using System;

using System.Timers;
using TalleRa.Ralbevel_Devices.DeviceDefinitions;
using TalleRa.ES_Device_Communication;

namespace TalleRa.Ralbevel_Devices
{
    public class Generation1 : Ralbevel_Device
    {
       
        #region Befehle
        /// <summary>
        /// Command codes stored in communicationState; the idle value used after a reply is 0, not
        /// NOTHING, and STEP is not set anywhere in this class.
        /// </summary>
        public const int NOTHING = 1000;
        public const int SETMBUSDADRESS = 1001;
        public const int SETZAEHLERID = 1002;
        public const int SETBILLINGDATE = 1003;
        public const int SETDATETIME = 1004;
        public const int CLEARMAXVALUES = 1005;
        public const int READOUTDEVICE = 1006;
        public const int SEND_NKE = 1007;
        public const int STEP = 1099;
        #endregion

        #region Variables
        /// <summary>
        /// Anzahl der Wiederholungen für ein Kommando
        /// </summary>
        public Byte Retries = 2;
        /// <summary>
        /// Aktuelle Anzahl der noch verbliebenen Versuche ein Kommando zu senden
        /// </summary>
        public Byte RetryCounter;

        /// <summary>
        /// Zeitgeber für den SECONDARY-Scan-Mode bzw. für das keine Antwort vom Gerät erfolgt
        /// </summary>
        public System.Timers.Timer tiNoDevice;

        /// <summary>
        /// Zeitgeber für die Durchführung einer Wiederholung
        /// </summary>
        public System.Timers.Timer tiRetry;

        /// <summary>
        /// Instanz der MBusHelpClass
        /// </summary>
        private MBusHelpClass mbus_HelperClass;

        /// <summary>
        /// Aktuell verwendete Sprachtexte
        /// </summary>
        public string[] ActualLanguage;

        #endregion
         
        /// <summary>
        /// Konstruktor
        /// </summary>
        public Generation1(MBusCommunicator mbus_Communicator) : base(mbus_Communicator)
        {
            // The default intervals of 6000 ms and 5000 ms are the same values the baud-rate
            // handler sets for 2400 baud.
            tiNoDevice = new System.Timers.Timer(6000);
            tiNoDevice.Elapsed += new ElapsedEventHandler(tiNoDevice_Tick);

            // The retry timer is created and wired here, but its handler in this class does
            // nothing.
            tiRetry = new System.Timers.Timer(5000);
            tiRetry.Elapsed += new System.Timers.ElapsedEventHandler(tiRetry_Tick);

            #region Ereignisse eMBusCOMBaudrateChanged abonnieren
            // Timers and the subscription exist only when this constructor runs, so an instance
            // made with the parameterless constructor has no timers.
            if (mbus_Communicator != null)
            {
                // The handler receives the new baud rate, despite its name.
                this.mbus_Communicator.eMBusCOMBaudrateChanged += new MBusCommunicator.MBusCOMBaudrateChanged(Generation1_eDeviceDataReceived);
            }
            #endregion
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public Generation1()
        {
        }

        #region Ereignisbehandler
        /// <summary>
        /// Empty here; derived classes can override it to act when the retry interval elapses.
        /// </summary>
        public virtual void tiRetry_Tick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Sets NOTHING rather than 0, which the receive switch handles as a no-op case.
        /// </summary>
        public void resetTimeOutTimer()
        {
            this.tiNoDevice.Stop();
            this.communicationState = NOTHING;
        }
        public void Generation1_eDeviceDataReceived(object sender, int baudrate)
        {
            // At 300 baud, for example, the timeout becomes 11000 ms and the retry 10000 ms, each
            // 1 s longer than its matching retry time. Any rate other than 300 or 2400 keeps the
            // current intervals.
            switch (baudrate) 
            {
                case 300: this.tiNoDevice.Interval = 11000;
                    this.tiRetry.Interval = 10000;
                    break;
                case 2400: this.tiNoDevice.Interval = 6000;
                    this.tiRetry.Interval = 5000;
                    break;
                default:
                    break;
            
            }
        }
        #endregion

        #region Methoden

        /// <summary>
        /// Gives both timers the same value, unlike the baud-rate handler, which keeps the timeout
        /// longer than the retry.
        /// </summary>
        public void SetRetryTimerInterval(double Interval)
        {
            this.tiRetry.Interval = Interval;
            this.tiNoDevice.Interval = Interval;
        }

        #region Kommunikationsmethoden
        public void SendVorspann2400()
        {
            this.Mbus_Communicator.SendVorspann2400Baud();
        }

        /// <summary>
        /// The timeout is enabled before sending so a lost reply still ends in a D_NOANSWER event.
        /// The language texts are kept because ReadOutDevice_handleanswer needs them when the reply
        /// arrives later.
        /// </summary>
        public virtual bool ReadOutDevice(Byte PbAddress, string[] language)
        {
            this.tiNoDevice.Enabled = true;
            this.communicationState = READOUTDEVICE;
            this.ActualLanguage = language;
            return this.mbus_Communicator.REQ_UD2(PbAddress, language);
        }

        public void setReadOutDeviceState_ToDefault()
        {
            // Only clears a pending readout while the communicator is in secondary scan mode;
            // every other state is left untouched.
            if (this.mbus_Communicator.getSecondaryScanMode() && (this.communicationState == READOUTDEVICE))
            {
                this.communicationState = 0;
            }
        }

        /// <summary>
        /// This and the following set and clear commands share one pattern: arm the timeout, record
        /// the command code, then return the communicator's send result.
        /// </summary>
        public Boolean setMBusAdress(Byte PbAdress, Byte PbNewAdress)
        {
            this.tiNoDevice.Enabled = true;
            this.communicationState = SETMBUSDADRESS;
            return this.mbus_Communicator.SetPrimaryMBusAdress(PbAdress, PbNewAdress);
        }

        public Boolean setZaehlerID(Byte PbAdress, int PnUserID)
        {
            this.tiNoDevice.Enabled = true;
            this.communicationState = SETZAEHLERID;
            return this.mbus_Communicator.SetUserID(PbAdress, PnUserID);
        }

        public virtual Boolean setBillingDate(Byte PbAdress, Byte PbDay, Byte PbMonth)
        {
            this.tiNoDevice.Enabled = true;
            this.communicationState = SETBILLINGDATE;
            return this.mbus_Communicator.SetBillingDate(PbAdress, PbDay, PbMonth);
        }

        public virtual Boolean SetDateAndTime(Byte PbAdress, DateTime PdtDateTime,int deviceType)
        {
            this.tiNoDevice.Enabled = true;
            this.communicationState = SETDATETIME;
            return this.mbus_Communicator.SetDateAndTime(PbAdress, PdtDateTime, deviceType);
        }

        public Boolean clearMaxValues(Byte PbAdress)
        {
            this.tiNoDevice.Enabled = true;
            this.communicationState = CLEARMAXVALUES;
            return this.mbus_Communicator.ClearMaxValues(PbAdress);
        }

        public Boolean send_nke(Byte PbAdress)
        {
            this.tiNoDevice.Enabled = true;
            this.communicationState = SEND_NKE;
            return this.mbus_Communicator.sendNKE(PbAdress);
        }
        #endregion

        /// <summary>
        /// Nachgelagerte Behandlung von Antwortinformationen eines Gerätes der ersten Generation
        /// </summary>
        /// <param name="sender">Sender der Daten</param>
        /// <param name="e">    verwendetes Kommando</param>
        /// <param name="data">Anteworttelegramm</param>
        /// <param name="length">Anzahl der Bytes im Antworttelegramm</param>
        public override void RalbevelDevice_ReceivedData(Object sender, String e, byte[] data, byte length)
        {

            // Stopping the timeout first keeps tiNoDevice_Tick from also reporting D_NOANSWER for
            // a reply that is handled here.
            this.tiNoDevice.Enabled = false;
            
            //Funktion der Basisklasse
            base.RalbevelDevice_ReceivedData(sender,e,data,length);

            switch (this.communicationState)
            {

                #region Telegramme mit E5 / SOMETHING als Antwort
                case SETMBUSDADRESS:
                case SETZAEHLERID:
                case SETBILLINGDATE:
                case SETDATETIME:         
                case CLEARMAXVALUES:
                case SEND_NKE:
                    {
                        // E5 means the device confirmed the command. A reply string other than E5
                        // or SOMETHING leaves the state pending while the timeout stays stopped.
                        if (e.Equals("E5"))    //gut
                        {
                            On_eDeviceDataReceived(this, this.communicationState, DD_General.D_CONFIRMED);
                            this.communicationState = 0;
                        }
                        else if (e.Equals("SOMETHING"))//schief
                        {
                            On_eDeviceDataReceived(this, this.communicationState, DD_General.D_SOMETHING);
                            this.communicationState = 0;
                        }
                        break;
                    }
                #endregion 
                   
                #region Telegramm mit Antworttelegramm
                // A readout only completes on a REQ_UD2 reply; the sender is cast to
                // MBusCommunicator because the parser reads identification fields from it.
                case READOUTDEVICE:
                    {
                        if (e.Equals("REQ_UD2"))
                        {
                            On_eDeviceDataReceived(sender, this.communicationState, ReadOutDevice_handleanswer((MBusCommunicator)sender, data, length));
                            this.communicationState = 0;
                        }
                        break;
                    }
                #endregion                
                 
                case NOTHING:
                    {
                        break;
                    }
            }

            //im SECONDARY-Mode muss das Telegramm weitergeleitet werden (Antwort vom Gerät bei SET-Kommando, CLEAR MAX-Kommando)
            if (mbus_Communicator.getSecondaryScanMode())
            {
                // This check runs after the switch, so for a pending set command the first event
                // carries its code and this second event carries 0. For example, SETZAEHLERID
                // answered with E5 in secondary scan mode gives one event with 1002, then one with
                // 0.
                if (e.Equals("E5"))    //gut
                {
                    On_eDeviceDataReceived(this, this.communicationState, DD_General.D_CONFIRMED);
                    return;
                }
                else if (e.Equals("SOMETHING")) //schief
                {
                    On_eDeviceDataReceived(this, this.communicationState, DD_General.D_SOMETHING);
                }
            }
        }




        /// <summary>
        /// Nachverarbeitung der Rückgabe des Telegramms
        /// </summary>
        /// <param name="sender">Auslöser des Ereignisses</param>
        /// <param name="data">empfangene Bytefolge</param>
        /// <param name="length">Anzahl der empfangenen Bytes</param>
        private Datensatz_Objects ReadOutDevice_handleanswer(MBusCommunicator sender, byte[] data, byte length)
        {
            // Builds the data lines shown for a readout from the raw reply telegram plus the
            // communicator's parsed header fields.
            Datensatz_Objects Gd_Js_Object = new Datensatz_Objects();

            EingangsPuffer EingangsFifo = new EingangsPuffer();
            // A new helper is created per reply so it uses the language texts stored by the last
            // ReadOutDevice call.
            this.mbus_HelperClass = new MBusHelpClass(this.ActualLanguage);
            string[] PaIDParameter = new string[8];
            string[] PaParameterHeadline = new string[8];
            String PsSystemLanguage;

            // Array.Copy copies data.Length bytes, so a data array longer than 512 bytes throws an
            // ArgumentException here.
            Byte[] inputFifo_t = new Byte[512];

            // Telegrammzerlegung
            Array.Copy(data, 0, inputFifo_t, 0, data.Length);
            EingangsFifo.mabEingangspuffer = inputFifo_t;
            // The buffer position is set to the received length, so the parser treats the whole
            // telegram as filled input.
            EingangsFifo.msnPufferPosition = length;   //komplettes Telegramm


            // Parses the telegram into the helper's own state, which getREQ_UD2 reads back at the
            // end.
            this.mbus_HelperClass.Protokoll_REQ_UD2_Auswerten(EingangsFifo);

            PaIDParameter[0] = sender.msIdentification_No;                 // Identnummer 
            PaIDParameter[1] = sender.mbAdress.ToString();                     // M-Bus-Adress 
            // The 16-bit manufacturer ID is passed low byte first. For example, 0x1234 gives 0x34
            // and then 0x12.
            PaIDParameter[2] = this.mbus_HelperClass.getManufactureCode((byte)((sender.mnManufacturer_ID) & 0xff), (byte)((sender.mnManufacturer_ID) >> 8));  //Hersteller über getManufactureCode
            PaIDParameter[3] = sender.mbGeneration.ToString();               // Version
            PaIDParameter[4] = sender.mbMedium.ToString();                     // Medium 
            PaIDParameter[5] = sender.mbAccess_No.ToString();               // Zugriffsnummer
            PaIDParameter[6] = sender.mbStatus.ToString();                  //  Status 
            PaIDParameter[7] = sender.mnSignature.ToString();                   // Signatur

            // Entries 21 to 28 of the language table are the headings for the eight ID fields, and
            // entry 29 is the system language. The table therefore needs at least 30 entries.
            Array.Copy(this.ActualLanguage, 21, PaParameterHeadline, 0, 8);
            PsSystemLanguage = this.ActualLanguage[29];

            Gd_Js_Object.DataLines = this.mbus_HelperClass.getREQ_UD2(PaIDParameter, PaParameterHeadline, PsSystemLanguage);

            return Gd_Js_Object;
        }

        /// <summary>
        /// tiNoDevice_Tick
        /// TimerEventhandler von "tiNoDevice"
        /// </summary>
        private void tiNoDevice_Tick(object sender, EventArgs e)
        {
            // Disabled first so an AutoReset timer does not raise the no-answer event again.
            this.tiNoDevice.Enabled = false;
            // Makes the communicator ignore a command telegram that arrives after the timeout.
            this.mbus_Communicator.setIgnoreCommandTelegramm(true);
            // Reports the pending command, or communicationState_Write when no command is pending.
            // For example, a state of 0 with a write state of 5 reports 5.
            On_eDeviceDataReceived(this, this.communicationState != 0 ? this.communicationState : this.communicationState_Write, DD_General.D_NOANSWER);        //Objekt: kein Telegramm zurückerhalten
            this.communicationState = 0;
            this.communicationState_Write = 0;
            // All pending state is cleared so the next command starts from idle.
            this.internal_mode = false;
        }
        #endregion
    }
}
