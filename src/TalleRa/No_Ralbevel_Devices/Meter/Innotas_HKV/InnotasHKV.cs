using System;
using System.IO;
using System.Timers;
using System.Xml.Serialization;

using TalleRa.Ralbevel_Devices.DeviceDefinitions;
using static TalleRa.No_Ralbevel_Devices.DeviceDefinitions.DD_Innotas_HKV;
using TalleRa.ES_Device_Communication;

namespace TalleRa.No_Ralbevel_Devices.Meter.Innotas_HKV
{
	/// <summary>
	/// Each request records a state and arms the no-answer timer. No_RalbevelDevice_ReceivedData
	/// then uses that state to decide how the reply is decoded and reported.
	/// </summary>
	public class Innotas_HKV : No_Ralbevel_Device
	{
		#region Variables

		/// <summary>
		/// Set by resetTimeOutTimer. A reply arriving in this state is not decoded as a read
		/// answer.
		/// </summary>
		public const int NOTHING = 1000;

		public const int WRITERADIOCONFIG = 4001;
		public const int READRADIOCONFIG = 4002;
		public const int WRITEPARAMETERS = 4003;
		public const int READPARAMETERS = 4004;
		public const int RESETBILLINGDATA = 4005;
		public const int RESETBILLINGDATA2 = 40052;
		public const int RESETBILLINGDATA3 = 40053;
		public const int READBILLINGDATA = 4006;
        public const int READPARAMETERS_BYTE = 4007;

		// Anzahl Bytes, die eine Parameterantwort einschließlich des ersten Bytes mindestens enthält
		private const int PARAMETER_ANSWER_LENGTH = 166;
		/// <summary>
		/// This is the leading byte plus the 161 bytes copied by ReadParameters_Byte_handleanswer.
		/// It stops before the four u8LPnr bytes that the full answer carries.
		/// </summary>
		private const int PARAMETER_BYTE_ANSWER_LENGTH = 162;

		public System.Timers.Timer tiNoDevice;
		public System.Timers.Timer tiRetry;

		/* initialize serializer object */
		XmlSerializer SerializerObj;
		#endregion

		#region Konstruktor
		public Innotas_HKV(MBusCommunicator mbus_Communicator)
			: base(mbus_Communicator)
		{
            // These are the 2400-baud defaults. At 300 baud, Innotas_HKV_eDeviceDataReceived
            // raises them to 11 s and 10 s.
            tiNoDevice = new Timer(6000);
            tiNoDevice.Elapsed += new ElapsedEventHandler(tiNoDevice_Tick);

            tiRetry = new Timer(5000);
            tiRetry.Elapsed += new ElapsedEventHandler(tiRetry_Tick);

            /* new serializer object */
			SerializerObj = new XmlSerializer(typeof(RadioSetups));

            // Without a communicator, no baud-rate handler is attached and both timers keep their
            // 2400-baud intervals.
            if (mbus_Communicator != null)
            {
                this.mbus_Communicator.eMBusCOMBaudrateChanged += new MBusCommunicator.MBusCOMBaudrateChanged(Innotas_HKV_eDeviceDataReceived);   
            }
        }

		#endregion
		#region Events

		public virtual void tiRetry_Tick(object sender, EventArgs e)
		{
		}

		private void tiNoDevice_Tick(object sender, EventArgs e)
		{
			// AutoReset is left at its default, so the timer is stopped here to report the timeout
			// only once.
			tiNoDevice.Enabled = false;

			mbus_Communicator.setIgnoreCommandTelegramm(true);

			// Write requests clear communicationState, so a zero there means a write is pending
			// and its state is reported instead.
			On_eDeviceDataReceived(this, communicationState != 0 ? communicationState : communicationState_Write, DD_General.D_NOANSWER);

			//Timeout
			communicationState = 0;
			communicationState_Write = 0;
			internal_mode = false;
		}

		#endregion

		#region Funktionen

        /// <summary>
        /// Stops the timeout and parks the read state at NOTHING. communicationState_Write is left
        /// as it is, so a late E5 still completes a pending write.
        /// </summary>
        public void resetTimeOutTimer()
        {
            tiNoDevice.Stop();
            communicationState = NOTHING;
        }

        public void Innotas_HKV_eDeviceDataReceived(Object sender, int baudrate)
        {
            // Only 300 and 2400 baud are handled, and any other rate leaves both intervals
            // unchanged. The retry interval stays one second below the no-answer timeout.
            switch (baudrate)
            {
                case 300:

                    tiNoDevice.Interval = 11000;
                    tiRetry.Interval = 10000;
                    break;

                case 2400:

                    tiNoDevice.Interval = 6000;
                    tiRetry.Interval = 5000;
                    break;
            }
        }

        #region Anforderungen

        #region reading

		/// <summary>
		/// Die Parameter im Gerät auslesen.
		/// </summary>
		/// <returns>Funktionserfolg ( true / false )</returns>
        public bool ReadParameters()
        {
			// The timer is armed before sending, so a request that never gets a reply is reported
			// as D_NOANSWER.
			tiNoDevice.Enabled = true;

			communicationState = READPARAMETERS;
            return mbus_Communicator.ReadHKVData();
        }

        /// <summary>
        /// Liest die Parameter im Gerät aus. Der Rückgabewert ist vom Typ Byte-Array.
        /// </summary>
        /// <returns>Funktionserfolg ( true / false )</returns>
        public bool ReadParameters_Byte()
        {
            tiNoDevice.Enabled = true;

            communicationState = READPARAMETERS_BYTE;
            return mbus_Communicator.ReadHKVData();
        }
        
        /// <summary>
        /// Die Konfiguration für den Funk wird aus dem Device gelesen.
        /// </summary>
        /// <returns>Funktionserfolg ( true / false )</returns>
        public bool ReadRadioConfig()
        {
			// Radio config, billing data and parameters all use the same read request. Only the
			// recorded state decides under which state the parsed reply is reported.
			tiNoDevice.Enabled = true;

			communicationState = READRADIOCONFIG;
            return mbus_Communicator.ReadHKVData();
        }

		/// <summary>
		/// Abrechungsdaten des aktuellen Abrechnungsintervalls von Heizkostenverteiler auslesen.
		/// </summary>
		/// <returns></returns>
		public bool ReadBillingData()
		{
			tiNoDevice.Enabled = true;

			communicationState = READBILLINGDATA;
			return mbus_Communicator.ReadHKVData();
		}

        #endregion

        #region writing

		/// <summary>
		/// Die Abrechungsdaten des aktuellen Abrechnungsintervalls im Heizkostenverteiler zurücksetzen (Zähler auf 0 setzen, Max. Temperatur zurücksetzen und Min. Temperatur auf Messbereichsendwert setzen)
		/// </summary>
		/// <returns></returns>
		public bool ResetBillingData()
		{
			tiNoDevice.Enabled = true;

			// Cleared so that the read switch in the receive handler ignores the acknowledgement
			// and only the write switch handles it. The timeout also falls back to the write
			// state.
			communicationState = 0;
			communicationState_Write = RESETBILLINGDATA;
			return mbus_Communicator.ResetHKVBillingData1();
		}
		/// <summary>
		/// Die Abrechungsdaten des aktuellen Abrechnungsintervalls im Heizkostenverteiler zurücksetzen (Zähler auf Endwert setzen, danach die Max. Temperatur zurücksetzen und die Min. Temperatur auf Messbereichsendwert setzen)
		/// </summary>
		/// <returns></returns>
		public bool ResetBillingData2()
		{
			tiNoDevice.Enabled = true;

			communicationState = 0;
			communicationState_Write = RESETBILLINGDATA2;
			return mbus_Communicator.ResetHKVBillingData2();
		}
		/// <summary>
		/// Die Abrechungsdaten des aktuellen Abrechnungsintervalls im Heizkostenverteiler zurücksetzen (Zähler auf Endwert setzen, danach die Max. Temperatur zurücksetzen und die Min. Temperatur auf Messbereichsendwert setzen)
		/// </summary>
		/// <param name="u8Month">Monat des Abrechnungsintervalls BCD codiert</param>
		/// <param name="u8Year">Jar des Abrechnungsintervalls BCD codiert</param>
		/// <returns></returns>
		public bool ResetBillingData3(byte u8Month, byte u8Year)
		{
			tiNoDevice.Enabled = true;

			communicationState = 0;
			communicationState_Write = RESETBILLINGDATA3;
			return mbus_Communicator.ResetHKVBillingData3( u8Month, u8Year);
		}

        /// <summary>
        /// Die Konfiguration für den Funk im Device setzen.
        /// </summary>
        /// <param name="radioparam">Die aus dem Device gelesene stFunk-Struktur.</param>
        /// <returns>Funktionserfolg ( true / false )</returns>
        public bool WriteRadioConfig(stFunk radioparam)
		{
			tiNoDevice.Enabled = true;

			communicationState = 0;
			communicationState_Write = WRITERADIOCONFIG;

			// Arguments follow the field order of stFunk. The parser fills the mask, key and MC
			// arrays with 3, 16 and 2 bytes.
			return mbus_Communicator.WriteHKVRadioConfig(
				radioparam.u16Variance,
				radioparam.u16ZyklusZeit,
				radioparam.u8ZyklusStop,
				radioparam.u8ZyklusStart,
				radioparam.u8ZyklusMaske,
				radioparam.u8ZyklusNr,
				radioparam.u8AESkey,
				radioparam.u8MC
				);
		}

        /// <summary>
        /// Die Parameter im Device setzen.
        /// </summary>
        /// <param name="param">Parameterobjekt parameter</param>
        /// <returns>Funktionserfolg ( true / false )</returns>
        public bool WriteParameters(byte[] param)
		{
			tiNoDevice.Enabled = true;

			communicationState = 0;
			communicationState_Write = WRITEPARAMETERS;

			return mbus_Communicator.WriteHKVParameters(param);
		}

		#endregion

		#region events

        public override void No_RalbevelDevice_ReceivedData(object sender, string e, byte[] data, byte length)
        {
            // Stopped first so that the no-answer timeout cannot report this request while its
            // reply is being handled.
            tiNoDevice.Enabled = false;

            base.No_RalbevelDevice_ReceivedData(sender, e, data, length);

            switch (communicationState)
            {
				// The checked length is the one passed in, not data.Length. A shorter answer is
				// reported as D_NOANSWER, and the state is cleared either way, so nothing is
				// repeated.
				case READRADIOCONFIG:
					if (data != null && length >= PARAMETER_ANSWER_LENGTH)
						On_eDeviceDataReceived(sender, communicationState, (object)ReadParameters_handleanswer(data));
					else
						On_eDeviceDataReceived(sender, communicationState, DD_General.D_NOANSWER);
					//Successful received
					communicationState = 0;
					
					break;

				case READBILLINGDATA:
					if (data != null && length >= PARAMETER_ANSWER_LENGTH)
						On_eDeviceDataReceived(sender, communicationState, (object)ReadParameters_handleanswer(data));
					else
						On_eDeviceDataReceived(sender, communicationState, DD_General.D_NOANSWER);
					//Successful received
					communicationState = 0;

					break;

				case READPARAMETERS:
					if (data != null && length >= PARAMETER_ANSWER_LENGTH)
						On_eDeviceDataReceived(sender, communicationState, (object)ReadParameters_handleanswer(data));
					else
						On_eDeviceDataReceived(sender, communicationState, DD_General.D_NOANSWER);
					//Successful received
					communicationState = 0;
					
					break;

                case READPARAMETERS_BYTE:
                    // Only 162 bytes are needed because the byte variant omits the trailing
                    // four-byte u8LPnr.
                    if (data != null && length >= PARAMETER_BYTE_ANSWER_LENGTH)
                        On_eDeviceDataReceived(sender, communicationState, (object)ReadParameters_Byte_handleanswer(data));
                    else
                        On_eDeviceDataReceived(sender, communicationState, DD_General.D_NOANSWER);
                    // Erfolgreich empfangen
                    communicationState = 0;

                    break;

                // Set by resetTimeOutTimer, so the reply is dropped here.
                case NOTHING:
                    
                    break;
                
                
                case WRITEPARAMETERS:
					break;

				case RESETBILLINGDATA:
					break;
            }

            switch (communicationState_Write)
            {
                case WRITEPARAMETERS:
                case WRITERADIOCONFIG:
                case RESETBILLINGDATA:
                case RESETBILLINGDATA2:
                case RESETBILLINGDATA3:
                    // E5 is the M-Bus single-character acknowledgement. Any other reply leaves the
                    // write state set, so a later E5 still completes it.
                    if (e.Equals("E5"))
                    {
                        On_eDeviceDataReceived(sender, communicationState_Write, e);
                        //Successful received
                        communicationState = 0;
                        communicationState_Write = 0;
                    }

                    break;

                case READPARAMETERS:
                    break;
            }
        }

		//Load the radio config from specific file
		public RadioSetups loadSetupFile(String pathfilename)
		{
			// Returned as is, with rSetups null, when the file is missing or cannot be
			// deserialized, because the exception is swallowed.
			RadioSetups radiosettings = new RadioSetups();

			/* Load setup config file */
			try
			{
				FileStream tmpsettings = new FileStream(pathfilename, FileMode.Open, FileAccess.Read, FileShare.Read);
				radiosettings = (RadioSetups)SerializerObj.Deserialize(tmpsettings);
				tmpsettings.Close();
			}
			catch
			{
			}

			return radiosettings;
		}

		//Save config to specific file
		public void saveSetup(RadioSetups radiosettings, String pathfilename)
		{
			/* Save config into file */
			using (System.IO.TextWriter w = new System.IO.StreamWriter(pathfilename))
			{
				// StreamWriter creates or overwrites the file. Unlike loading, errors here reach
				// the caller.
				SerializerObj.Serialize(w, radiosettings);
				w.Close();
			}
		}

		#endregion

		#region handle received values

        private stParameter ReadParameters_handleanswer(byte[] data)
		{
			byte[] tmp = new byte[4];
			// Index 0 is skipped, so fields start at data[1]. A byte index is enough because the
			// last read is data[165].
			byte i = 1;
			stParameter tmp1;
			tmp1 = new stParameter();
			tmp1.u8SerienNr = new byte[4];
			tmp1.u8FunkID = new byte[4];
			tmp1.stVormonate = new stVorMonate[18];
			tmp1.stFunk.u8AESkey = new byte[16];
			tmp1.stFunk.u8ZyklusMaske = new byte[3];
			tmp1.stFunk.u8MC = new byte[2];
			tmp1.u8LPnr = new byte[4];

			tmp1.u8SerienNr[0] = data[i++]; //Byte für Seriennummer der Funk-Einrichtung
			tmp1.u8SerienNr[1] = data[i++];
			tmp1.u8SerienNr[2] = data[i++];
			tmp1.u8SerienNr[3] = data[i++];
			tmp1.u8StartMonat = data[i++]; //Erster Monat des Abrechnungsintervalles
			tmp1.u8StichtagMonat = data[i++]; //Monat Stichtag

			tmp1.u8FunkID[0] = data[i++]; //Byte für Funk-ID des Einrichtung
			tmp1.u8FunkID[1] = data[i++];
			tmp1.u8FunkID[2] = data[i++];
			tmp1.u8FunkID[3] = data[i++];


			tmp1.stBattDate.u8Monat = data[i++]; //Monat Batterieende
			tmp1.stBattDate.u8Jahr = data[i++]; //Jahr Batterieende
			// Operands are evaluated left to right, so the first byte is the high byte: 0x01 0x2C
			// gives 300.
			tmp1.u16K1 = (UInt16)((data[i++] << 8) + data[i++]); //Kenzahl 1
			tmp1.u16K2 = (UInt16)((data[i++] << 8) + data[i++]); //Kenzahl 2
			tmp1.u16KQ = (UInt16)((data[i++] << 8) + data[i++]); //Kenzahl Raum
			tmp1.u16StichVerbr = (UInt16)((data[i++] << 8) + data[i++]); //Kenzahl Stichtagsverbrauch
			tmp1.u16StichVerbrVor = (UInt16)((data[i++] << 8) + data[i++]); //Kenzahl Vorstichtagsverbrauch
			tmp1.u16Modus0 = (UInt16)((data[i++] << 8) + data[i++]); //Modus 0
			tmp1.u16Modus1 = (UInt16)((data[i++] << 8) + data[i++]); //Modus 1
			tmp1.u16Modus2 = (UInt16)((data[i++] << 8) + data[i++]); //Modus 2

			tmp1.stDate.u8Sekunde = data[i++];
			tmp1.stDate.u8Minute = data[i++];
			tmp1.stDate.u8Stunde = data[i++];
			tmp1.stDate.u8Tag = data[i++];
			tmp1.stDate.u8Monat = data[i++];
			tmp1.stDate.u8Jahr = data[i++];
			tmp1.stDate.u8Wochentag = data[i++];
			tmp1.stDate.u8FunkENMaske = data[i++];
			tmp1.u8PZzumStichVerbr = data[i++]; //Pulszahl zum Stichtag
			tmp1.u8DeltaT = data[i++];
			tmp1.s8Tkorrekt = (SByte)data[i++]; //Temperaturkorrekturwert
			tmp1.u8StichtagTag = data[i++]; //Tag vom Stichtag

			// The bytes are stored reversed so that BitConverter on a little-endian host decodes a
			// float sent high byte first.
			tmp[3] = data[i++];
			tmp[2] = data[i++];
			tmp[1] = data[i++];
			tmp[0] = data[i++];

			tmp1.fZaehlerstand = BitConverter.ToSingle(tmp, 0); //Zählerstand

			tmp[3] = data[i++];
			tmp[2] = data[i++];
			tmp[1] = data[i++];
			tmp[0] = data[i++];

			tmp1.fZaehlZumStichtag = BitConverter.ToSingle(tmp, 0); //Zählerstand zum letzen Stichtag

			// 18 entries of 4 bytes each, from data[49] to data[120].
			for (byte j = 0; j < 18; j++)
			{
				tmp1.stVormonate[j].u16Wert = (UInt16)((data[i++] << 8) + data[i++]);
				tmp1.stVormonate[j].u8Monat = data[i++];
				tmp1.stVormonate[j].u8Jahr = data[i++];
			}
			
			// The radio block takes 28 bytes, data[121] to data[148].
			tmp1.stFunk.u16Variance = (UInt16)((data[i++] << 8) + data[i++]); //Frequenzstreuung
			tmp1.stFunk.u16ZyklusZeit = (UInt16)((data[i++] << 8) + data[i++]); //Zyklusdauer
			tmp1.stFunk.u8ZyklusStop = data[i++]; //Zyklus Stop Zeitmarke
			tmp1.stFunk.u8ZyklusStart = data[i++]; //Zyklus Start Zeitmarke
			tmp1.stFunk.u8ZyklusMaske[0] = data[i++];
			tmp1.stFunk.u8ZyklusMaske[1] = data[i++];
			tmp1.stFunk.u8ZyklusMaske[2] = data[i++];
			tmp1.stFunk.u8ZyklusNr = data[i++]; //Zyklusnummer
			tmp1.stFunk.u8AESkey[0] = data[i++]; //AES-Schlüssel
			tmp1.stFunk.u8AESkey[1] = data[i++];
			tmp1.stFunk.u8AESkey[2] = data[i++];
			tmp1.stFunk.u8AESkey[3] = data[i++];
			tmp1.stFunk.u8AESkey[4] = data[i++];
			tmp1.stFunk.u8AESkey[5] = data[i++];
			tmp1.stFunk.u8AESkey[6] = data[i++];
			tmp1.stFunk.u8AESkey[7] = data[i++];
			tmp1.stFunk.u8AESkey[8] = data[i++];
			tmp1.stFunk.u8AESkey[9] = data[i++];
			tmp1.stFunk.u8AESkey[10] = data[i++];
			tmp1.stFunk.u8AESkey[11] = data[i++];
			tmp1.stFunk.u8AESkey[12] = data[i++];
			tmp1.stFunk.u8AESkey[13] = data[i++];
			tmp1.stFunk.u8AESkey[14] = data[i++];
			tmp1.stFunk.u8AESkey[15] = data[i++];
			tmp1.stFunk.u8MC[0] = data[i++]; //Herstellerkennung
			tmp1.stFunk.u8MC[1] = data[i++];		
			tmp1.u16TempRaum = (UInt16)((data[i++] << 8) + data[i++]); //Temperatur Raum
			tmp1.u16Tempmomentan = (UInt16)((data[i++] << 8) + data[i++]);; //aktuelle Temperatur
			tmp1.u8MessfreiStart = data[i++];
			tmp1.u8MessfreiStop = data[i++];
			tmp1.u16FehlerDate = (UInt16)((data[i++] << 8) + data[i++]);
			tmp1.u8MaxTemp = data[i++]; //maximale Temperatur seit dem letzten Zurücksetzen

			tmp1.stStichdatum.u8Tag = data[i++];
			tmp1.stStichdatum.u8Monat = data[i++];
			tmp1.stStichdatum.u8Jahr = data[i++];
			// u8CS is data[161], the last byte the byte variant copies. u8LPnr follows at
			// data[162] to data[165], which is why the full answer needs 166 bytes.
			tmp1.u8CS = data[i++];
			tmp1.u8LPnr[0] = data[i++]; //Ableseperiode - Nummer
			tmp1.u8LPnr[1] = data[i++];
			tmp1.u8LPnr[2] = data[i++];
			tmp1.u8LPnr[3] = data[i++];

			return tmp1;
		}

        /// <summary>
        /// Kopiert die Parameter aus den empfangenen Daten in ein Byte-Array.
        /// </summary>
        /// <param name="data">Byte-Array aus Daten aus dem Heizkostenverteiler.</param>
        /// <returns>Byte-Array der Parameter</returns>
        private byte[] ReadParameters_Byte_handleanswer(byte[] data)
        {
            // Copies 161 bytes, data[1] to data[161], dropping the leading byte. The caller has
            // already checked length >= 162.
            byte[] param = new byte[161];
            
            for(byte i=0;i<161;i++)
            {
                param[i] = data[i + 1];
            }

            return param;
        }

		#endregion

        #endregion

        #endregion
	}
}
