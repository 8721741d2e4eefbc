/*
 * Turns one received wireless M-Bus telegram into display-ready OMS fields and decoded data
 * records. The constructor copies header values and a private copy of the payload from a
 * WMBus_Telegramm, then reads the configuration word to get the encryption mode. A caller then
 * runs startDecryptPacket, with or without a key: it decrypts mode-5 payloads in place, decodes
 * the header bytes and, by CI value, picks a plain, compact, format or application-error analyser.
 * Each analyser fills a 512-byte buffer, hands it to the shared MBusHelpClass and reads the
 * records back. Format telegrams store their signature in the Format_Signature object, and compact
 * telegrams later fetch it from there to decode and CRC-check their data.
 */
namespace TalleRa.WMBus
{
    using TalleRa.ES_Device_Communication;
    using TalleRa.Functions;
    using static TalleRa.Ralbevel_Devices.DeviceDefinitions.DD_Meter_V01;
    using System;
    using System.Globalization;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography;
    using System.Windows.Forms;

    /// <summary>
    /// Klasse für alle benötigten Funktionen zur Analyse des WMbus Telegramms
    /// bezüglich des OMS-Standards
    /// </summary>
    public class OMS_Telegramm : ICloneable
    {
        /// <summary>
        /// Header variant returned by get_CI_TelegramHeaderLength. long_header shifts every payload
        /// header read by 8 bytes (index 8 in updateDataContentData and updateSignatureHeaderData)
        /// and moves the start of the ciphertext from 4 to 12.
        /// </summary>
        public enum telegram_header_length
        {
            short_header = 0,
            long_header = 1
        }

        /// <summary>
        /// Default texts for EncryptionState. EncryptionStateInt holds the matching 0, 1 or 2, and
        /// setAESTextState can later replace the text with caller-supplied strings chosen by that
        /// number.
        /// </summary>
        private const string open = "open";
        private const string encrypted = "encrypted";
        private const string decrypted = "decrypted";

        /// <summary>
        /// Records of the last successful analysis. They are replaced only when an analyser returns
        /// a non-empty array, so an empty result keeps the previous records; the field is null
        /// until the first success.
        /// </summary>
        private Datensatz_obj[] datensaetze;
        /// <summary>
        /// Shared parser. Each analyser fills it through one of its Auswerten methods and then
        /// reads the result with getDatensaetze_obj, so a parse and its read-back have to stay
        /// together with no other parse between them.
        /// </summary>
        private MBusHelpClass mbushelpClass;
        /// <summary>
        /// Manufacturer bytes from the radio header, copied in updateData. For a short header they
        /// form the first two IV bytes, and analyseData_FormatTelegramm compares them with 0xC5 and
        /// 0x14.
        /// </summary>
        public byte M_FIELD_1;
        public byte M_FIELD_2;
        /// <summary>
        /// Address bytes from the radio header, copied in updateData. For short-header telegrams
        /// decryptPacket places them into IV bytes 2 to 7 in the order 4, 3, 2, 1, 5, 6.
        /// </summary>
        private byte A_FIELD_1;
        private byte A_FIELD_2;
        private byte A_FIELD_3;
        private byte A_FIELD_4;
        private byte A_FIELD_5;
        private byte A_FIELD_6;
        /// <summary>
        /// CRC helper whose UpdateCRC advances a running 16-bit value one byte at a time. Both CRC
        /// checks in this class start it from 0 and invert the result at the end.
        /// </summary>
        private Help_Functions hlpFunctions;
        /// <summary>
        /// Store of format signatures keyed by manufacturer text and signature CRC text.
        /// analyseData_FormatTelegramm adds entries and analyseData_KompaktTelegramm reads them
        /// back.
        /// </summary>
        private Format_Signature fSignature;
        /// <summary>
        /// Source telegram. decryptPacket reads the ciphertext from it, and Clone rebuilds a new
        /// instance from it.
        /// </summary>
        private WMBus_Telegramm telegram;

        /// <summary>
        /// Eigenschaft speichert die RSSI
        /// </summary>
        public string RSSI { get; set; }

        /// <summary>
        /// Eigenschaft speichert die RSSI des angesprochenen Zählers
        /// </summary>
        public string RSSI_Meter { get; set; }

        /// <summary>
        /// Eigenschaft speichert den Verschlüsselungszustand des WMbusTelegramms als Text
        /// </summary>
        public string EncryptionState { get; set; }

        /// <summary>
        /// Eigenschaft speichert den Verschlüsselungszustand des WMbusTelegramms als Integer
        /// </summary>
        public int EncryptionStateInt { get; set; }

        /// <summary>
        /// Eigenschaft speichert den Zeitstempel
        /// </summary>
        public DateTime timeStamp { get; set; }

        /// <summary>
        /// Eigenschaft speichert den formatierten Zeitstempel
        /// </summary>
        public string timeStampFull { get; set; }

        /// <summary>
        /// Eigenschaft speichert die Telegramlänge
        /// </summary>
        public int telegrammLength { get; set; }

        /// <summary>
        /// Eigenschaft speichert das C-Fd in dezimaler HEX Schreibweise
        /// </summary>
        public string C { get; set; }

        /// <summary>
        /// Eigenschaft speichert die Herstellerkennung in dezimaler HEX Schreibweise
        /// </summary>
        public string ManufacturerShort { get; set; }

        /// <summary>
        /// Eigenschaft speichert den Herstellers
        /// </summary>
        public string Manufacturer { get; set; }

        /// <summary>
        /// Eigenschaft speichert die Address in dezimaler HEX Schreibweise
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// Eigenschaft speichert die Version in dezimaler HEX Schreibweise
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Eigenschaft speichert den Gerätetyp in HEX Schreibweise
        /// </summary>
        public string DeviceType { get; set; }

        /// <summary>
        /// Eigenschaft speichert den Gerätetyp als String
        /// </summary>
        public string DeviceTypeString { get; set; }

        /// <summary>
        /// Eigenschaft speichert das CI-Fd in dezimaler HEX Schreibweise
        /// </summary>
        public string CI { get; set; }

        /// <summary>
        /// Eigenschaft speichert die Address im langen Header
        /// </summary>
        public string adress_long_header { get; set; }

        /// <summary>
        /// Eigenschaft speichert den Hersteller im langen Header
        /// </summary>
        public string manufacturer_long_header { get; set; }

        /// <summary>
        /// Eigenschaft speichert die Version im langen Header
        /// </summary>
        public string version_long_header { get; set; }

        /// <summary>
        /// Eigenschaft speichert den Medientyp im langen Header
        /// </summary>
        public string medium_long_header { get; set; }

        /// <summary>
        /// Eigenschaft speichert den Zugangszähler
        /// </summary>
        public string AccessCounter { get; set; }

        /// <summary>
        /// Eigenschaft speichert das Status Byte
        /// </summary>
        public byte Status { get; set; }

        /// <summary>
        /// Eigenschaft speichert Status Byte Bit 0 und Bit 1
        /// </summary>
        public string status_1 { get; set; }

        /// <summary>
        /// Eigenschaft speichert Status Byte Bit 2
        /// </summary>
        public string status_2 { get; set; }

        /// <summary>
        /// Eigenschaft speichert Status Byte Bit 3
        /// </summary>
        public string status_3 { get; set; }

        /// <summary>
        /// Eigenschaft speichert Status Byte Bit 4
        /// </summary>
        public string status_4 { get; set; }

        /// <summary>
        /// Eigenschaft speichert Status Byte Bit 5 - Bit 7
        /// </summary>
        public string status_5 { get; set; }

        /// <summary>
        /// Eigenschaft speichert das Signaturfeld
        /// </summary>
        public byte Signature1 { get; set; }

        /// <summary>
        /// Eigenschaft speichert das Signaturfeld
        /// </summary>
        public byte Signature2 { get; set; }

        /// <summary>
        /// Eigenschaft speichert den Kommunikationsmodus
        /// </summary>
        public string CommunicationMode { get; set; }

        /// <summary>
        /// Eigenschaft speichert das Accessability Bit
        /// </summary>
        public string Accessibilty { get; set; }

        /// <summary>
        /// Eigenschaft speichert das Synchronous Bit
        /// </summary>
        public string Synchronous { get; set; }

        /// <summary>
        /// Eigenschaft speichert das Reserved Feld
        /// </summary>
        public string Reserved { get; set; }

        /// <summary>
        /// Eigenschaft speichert das Encryptionsmode
        /// </summary>
        public string Encryptionmode { get; set; }

        /// <summary>
        /// Eigenschaft speichert die Number of Encryption blocks
        /// </summary>
        public string NumberOfEncryptionBlocks { get; set; }

        /// <summary>
        /// Eigenschaft speichert den Content of Data Telegramm
        /// </summary>
        public string ContentOfTelegramm { get; set; }

        /// <summary>
        /// Eigenschaft speichert den Hopcounter
        /// </summary>
        public string HopCounter { get; set; }

        /// <summary>
        /// Eigenschaft speichert Verify1 des AES-Schlüssels
        /// </summary>
        public string AES_Verify1 { get; set; }

        /// <summary>
        /// Eigenschaft speichert Verify2 des AES-Schlüssels
        /// </summary>
        public string AES_Verify2 { get; set; }

        /// <summary>
        /// Eigenschaft speichert das LF-Field
        /// </summary>
        public byte LF_Field { get; set; }

        /// <summary>
        /// Eigenschaft speichert den Wert der extern ermittelten CRC der Kopfdaten in HEX-Darstellung
        /// </summary>
        public string Format_CRC { get; set; }

        /// <summary>
        /// Eigenschaft speichert den Wert der extern ermittelten CRC der Nutzdaten in HEX-Darstellung
        /// </summary>
        public string Nutzdaten_CRC { get; set; }

        /// <summary>
        /// Eigenschaft speichert das Ergebnis der CRC Prüfung der Kopfdaten in HEX-Darstellung
        /// </summary>
        public string Nutzdaten_CRC_OK { get; set; }

        /// <summary>
        /// Eigenschaft speichert die bei einem Zugangszähler empfangenen OMS-Telegrammen
        /// </summary>
        public string telegramsReceived { get; set; }

        /// <summary>
        /// Eigenschaft speichert die Werteinformation des Datensatzes ca. Verbrauchswert
        /// </summary>
        public string ValueDescription { get; set; }

        /// <summary>
        /// Eigenschaft speichert den Wert des Datensatzes
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Eigenschaft speichert die Nutzdaten des WMbus Telegramms
        /// </summary>
        private byte[] telegrammData { get; set; }

        /// <summary>
        /// Methode stellt KONSTRUKTOR der Klasse dar.
        /// </summary>
        public OMS_Telegramm() { }

        /// <summary>
        /// Methode stellt KONSTRUKTOR der Klasse dar. Füllt die korrespondierenden Klassenmember mit
        /// Werten aus dem WMBus-Telegramm.
        /// </summary>
        /// <param name="mbushelpClass">Ein Objekt der Klasse MBusHelpClass wird benötigt.</param>
        /// <param name="telegram">WMBus_Telegramm Daten</param>
        /// <param name="fSignature">Client-Class</param>
        public OMS_Telegramm(MBusHelpClass mbushelpClass, WMBus_Telegramm telegram, Format_Signature fSignature)
        {
            // Order matters here. The fixed defaults come first, updateData then copies CI and the
            // payload, and only after that can updateSignatureHeaderData locate the configuration
            // bytes and overwrite the defaults.
            this.hlpFunctions = new Help_Functions();
            this.fSignature = fSignature;
            // setzt alle relevanten Eigenschaften
            this.telegram = telegram;
            // The header fields start as "0" so that int.Parse(Encryptionmode) below and
            // int.Parse(NumberOfEncryptionBlocks) in decryptPacket still succeed when the payload
            // is too short for updateSignatureHeaderData to set them.
            this.Encryptionmode = "0";
            this.CommunicationMode = "0";
            this.Accessibilty = "0";
            this.Reserved = "0";
            this.Encryptionmode = "0";
            this.NumberOfEncryptionBlocks = "0";
            this.ContentOfTelegramm = "0";
            this.HopCounter = "0";

            // mbusHelpClass speichern
            this.mbushelpClass = mbushelpClass;

            // Telegramm in Eigenschaften überführen
            this.updateData(telegram);

            // Signature und Header
            this.updateSignatureHeaderData();

            // setzt den Verschlüsselungszustand des WMbus Telegramms
            if (int.Parse(this.Encryptionmode) > 0)
            {
                // wenn Encryptionmode ungleich 0 ist, gilt Telegramm als "encrypted"
                // gilt nur bei Hersteller TCH, der das Telegramm mit FORMAT "5" nicht verschlüsselt, kommt laut
                // TCH am WMbus im Klartext an!
                if (this.ManufacturerShort.Equals("TCH"))
                {
                    // A nonzero mode from manufacturer TCH gets the same state as mode 0, open
                    // with number 0.
                    this.EncryptionState = OMS_Telegramm.open;
                    this.EncryptionStateInt = 0;
                }
                else
                {
                    // Any other manufacturer with a mode from 1 to 15 is marked encrypted (1)
                    // until startDecryptPacket finds the two verify bytes. For example, mode 5
                    // from EFE starts as encrypted.
                    this.EncryptionState = OMS_Telegramm.encrypted;
                    this.EncryptionStateInt = 1;
                }
            }
            else
            {
                // Mode 0 means a plaintext payload, state 0.
                this.EncryptionState = OMS_Telegramm.open;
                this.EncryptionStateInt = 0;
            }
        }

        /// <summary>
        /// Methode startet Decryption. Füllt die korrespondierenden Klassenmember mit
        /// Werten aus dem WMBus-Telegramm.
        /// </summary>
        /// <param name="aeskey_string">Decryptionkey als HEX-String.</param>
        public void startDecryptPacket(string aeskey_string)
        {
            // Any exception on this path ends in a message box instead of reaching the caller.
            // Examples are a key string shorter than 32 characters, which makes Substring throw,
            // or a non-hex pair, which makes byte.Parse throw.
            try
            {
                // Decryption runs only for mode 5 and only when the caller did not pass the NO_KEY
                // marker. In every other case the payload is analysed as it stands.
                if (this.Encryptionmode.Equals("5") && !aeskey_string.Equals("NO_KEY"))
                {
                    // es handelt sich um ein verschlüsseltes Telegramm
                    this.EncryptionState = OMS_Telegramm.encrypted;
                    this.EncryptionStateInt = 1;
                    // The key is 16 bytes, taken from the first 32 hex characters two at a time;
                    // characters after the 32nd are ignored. Example: "A1B2..." gives aeskey[0] =
                    // 0xA1 and aeskey[1] = 0xB2.
                    byte[] aeskey = new byte[16];
                    // umwandeln von AES-Key string zu Byte Array
                    string s_macSecret;
                    int strPos = 0;
                    for (int c = 0; c < 16; c++)
                    {
                        s_macSecret = aeskey_string.Substring(strPos, 2);
                        aeskey[c] = byte.Parse(s_macSecret, NumberStyles.HexNumber);
                        strPos += 2;
                    }

                    // Replaces the ciphertext in telegrammData with plaintext when the transform
                    // succeeds, and leaves it unchanged when it fails.
                    this.decryptPacket(aeskey);
                }

                // Decodes access counter, status and the two verify bytes and builds the records.
                // This runs even when no decryption took place.
                this.updateDataContentData();

                // kontrolliert ob Telegramm richtig decrypted wurde und gibt im Textfeld "EncryptionState" eine Meldung aus
                if (!(this.AES_Verify1 == null))
                {
                    // A correctly decrypted mode-5 payload starts with two 0x2F bytes, which
                    // updateDataContentData stored as AES_Verify1 and AES_Verify2. Both must be
                    // non-null and equal to "2F" to raise the state to decrypted (2); otherwise
                    // the state set above stays.
                    if (!(this.AES_Verify2 == null))
                    {
                        if (this.AES_Verify1.Equals("2F") && this.AES_Verify2.Equals("2F") && this.Encryptionmode.Equals("5"))
                        {
                            this.EncryptionState = OMS_Telegramm.decrypted;
                            this.EncryptionStateInt = 2;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The exception text is shown in a dialog, and the instance keeps whatever fields
                // were set before the failure.
                MessageBox.Show("Fehler: " + e);
            }
        }

        /// <summary>
        /// Methode analysiert Telegramm und speichert Werte in Datensätze.
        /// </summary>
        public bool startAnalyseKompaktPacket()
        {
            // Returns true only when the compact analysis yields at least one record. CI values
            // other than 73 and 7B leave the array empty, so the result is false.
            bool telegramm_ok = false;

            Datensatz_obj[] datensaetze = new Datensatz_obj[0];
            switch (this.CI)
            {
                case "73":
                    // Offsets as in updateDataContentData: 14 for the long-header CI 73, which is
                    // 8 bytes more than the 6 for CI 7B.
                    datensaetze = this.analyseData_KompaktTelegramm(this.telegrammData, 14);
                    break;
                case "7B":
                    datensaetze = this.analyseData_KompaktTelegramm(this.telegrammData, 6);
                    break;
            }
            if (datensaetze.Length > 0)
            {
                // Picks the headline value the same way updateDataContentData does. EFE type 07
                // uses the third record, EFE types 04 and 0A to 0D on the listed CIs use the
                // second, and other manufacturers on those CIs get "unbekannt".
                if (this.ManufacturerShort.Equals("EFE") && this.DeviceType.Equals("07"))
                {
                    // aus Datensätzen den gewünschten Datensatz heraussuchen und in Klassenvariablen überführen
                    if (datensaetze.Length >= 3)
                    {
                        this.ValueDescription = datensaetze[2].Name;
                        this.Value = datensaetze[2].Value + " " + datensaetze[2].Unit;
                    }
                }
                else if (this.CI.Equals("7A") || this.CI.Equals("7B") || this.CI.Equals("6A") || this.CI.Equals("8A"))
                {
                    if (this.ManufacturerShort.Equals("EFE") && (this.DeviceType.Equals("04") || this.DeviceType.Equals("0A") || this.DeviceType.Equals("0B") || this.DeviceType.Equals("0C") || this.DeviceType.Equals("0D")))
                    {
                        // aus Datensätzen den gewünschten Datensatz heraussuchen und in Klassenvariablen überführen
                        if (datensaetze.Length >= 2)
                        {
                            this.ValueDescription = datensaetze[1].Name;
                            this.Value = datensaetze[1].Value + " " + datensaetze[1].Unit;
                        }
                    }
                    else
                    {
                        this.ValueDescription = "unbekannt";
                        this.Value = "unbekannt";
                    }
                }

                // The records are stored only on success, so a failed re-analysis keeps the
                // earlier ones.
                this.datensaetze = datensaetze;
                telegramm_ok = true;
            }
            return telegramm_ok;
        }

        /// <summary>
        /// Methode startet Decryption. Füllt die korrespondierenden Klassenmember mit
        /// Werten aus dem WMBus-Telegramm.
        /// </summary>
        /// <param name="aeskey">Decryptionkey als Byte-Array.</param>
        public void startDecryptPacket(byte[] aeskey)
        {
            // In this byte-array variant a null key plays the role of the string variant's NO_KEY
            // marker. There is no try/catch here, so exceptions from decryption or parsing go to
            // the caller.
            if (this.Encryptionmode.Equals("5") && !(aeskey == null))
            {
                // es handelt sich um ein verschlüsseltes Telegramm
                this.EncryptionState = OMS_Telegramm.encrypted;
                this.EncryptionStateInt = 1;

                // Telegramm entschlüsseln
                this.decryptPacket(aeskey);
            }

            // Runs whether or not decryption happened, as in the string variant.
            this.updateDataContentData();

            // kontrolliert ob Telegramm richtig decrypted wurde und gibt im Textfeld "EncryptionState" eine Meldung aus
            if ("2F".Equals(this.AES_Verify1) && "2F".Equals(this.AES_Verify2) && this.Encryptionmode.Equals("5"))
            {
                // Because the literal is on the left of Equals, a null AES_Verify1 or AES_Verify2
                // simply gives false and needs no separate null check.
                this.EncryptionState = OMS_Telegramm.decrypted;
                this.EncryptionStateInt = 2;
            }
        }

        /// <summary>
        /// Methode gibt Datensätze zurück die aus den Telegramm extrahiert wurden
        /// </summary>
        /// <returns>Datensätze</returns>
        public Datensatz_obj[] getDatensaetze()
        {
            // Null until an analysis has stored a non-empty result. Later the value is the array
            // from the most recent successful analysis.
            return this.datensaetze;
        }
        /// <summary>
        /// Methode setzt die Strings für "open", "encrypted" und "decrypted"
        /// </summary>
        public void setAESTextState(string open, string encrypted, string decrypted)
        {
            // Only the text changes; EncryptionStateInt stays the same. The parameters hide the
            // class constants of the same names, so the caller's strings are used. A number
            // outside 0 to 2 gives "undefined".
            switch (this.EncryptionStateInt)
            {
                case 0:
                    this.EncryptionState = open;
                    break;
                case 1:
                    this.EncryptionState = encrypted;
                    break;
                case 2:
                    this.EncryptionState = decrypted;
                    break;
                default:
                    this.EncryptionState = "undefined";
                    break;
            }
        }

        /// <summary>
        /// Methode enschlüsselt Werte des Telegramms.
        /// </summary>
        /// <param name="aeskey">Aeskey</param>
        private void decryptPacket(byte[] aeskey)
        {
            // AES-128 in CBC mode without padding. The IV is built from header bytes plus the
            // access counter, and the length comes from NumberOfEncryptionBlocks, so it is always
            // a multiple of 16.
            AesManaged tdes = new AesManaged();
            ICryptoTransform decrypt;

            // startPosCipher is where the ciphertext begins in the payload. For a short header
            // that is after access counter, status and the two configuration bytes (4). For CI 6B,
            // 72 and 73 the 8 long-header bytes come first (12).
            int startPosCipher = 4;
            byte[] iv_Bytes = new byte[16];
            bool decryptionFailed = false;
            int telegramHeaderDataLength = 0;
            // feste IV-Bytes kodieren
            switch (this.get_CI_TelegramHeaderLength())
            {
                // Short header: IV bytes 0 to 7 come from the radio header's manufacturer and
                // address fields.
                case OMS_Telegramm.telegram_header_length.short_header:
                    startPosCipher = 4;
                    telegramHeaderDataLength = 0;
                    iv_Bytes[0] = this.M_FIELD_1;
                    iv_Bytes[1] = this.M_FIELD_2;
                    iv_Bytes[2] = this.A_FIELD_4;
                    iv_Bytes[3] = this.A_FIELD_3;
                    iv_Bytes[4] = this.A_FIELD_2;
                    iv_Bytes[5] = this.A_FIELD_1;
                    iv_Bytes[6] = this.A_FIELD_5;
                    iv_Bytes[7] = this.A_FIELD_6;
                    break;
                // Long header: IV bytes 0 to 7 come from the first 8 payload bytes, reordered as
                // 4, 5, 0, 1, 2, 3, 6, 7.
                case OMS_Telegramm.telegram_header_length.long_header:
                    startPosCipher = 12;
                    telegramHeaderDataLength = 8;
                    // The access counter is read at position 8, so a long-header payload of 8
                    // bytes or fewer is left untouched.
                    if (this.telegrammData.Length <= telegramHeaderDataLength)
                    {
                        return;
                    }
                    iv_Bytes[0] = this.telegrammData[4];
                    iv_Bytes[1] = this.telegrammData[5];
                    iv_Bytes[2] = this.telegrammData[0];
                    iv_Bytes[3] = this.telegrammData[1];
                    iv_Bytes[4] = this.telegrammData[2];
                    iv_Bytes[5] = this.telegrammData[3];
                    iv_Bytes[6] = this.telegrammData[6];
                    iv_Bytes[7] = this.telegrammData[7];
                    break;
            }
            // For a short header this check needs a non-empty payload, since the access counter is
            // byte 0. For a long header it repeats the test above.
            if (this.telegrammData.Length <= telegramHeaderDataLength)
            {
                return;
            }
            // restliche IV-Bytes mit dem Zugangszähler füllen
            for (int c = 8; c < 16; c++)
            {
                // IV bytes 8 to 15 all repeat the access counter, the first byte after the header.
                // Example: access counter 0x3C gives 0x3C in each of iv_Bytes[8] to iv_Bytes[15].
                iv_Bytes[c] = this.telegrammData[telegramHeaderDataLength];
            }

            // No padding mode, because the decrypted range is exactly whole 16-byte blocks; a
            // padding mode would try to remove bytes from the last block.
            tdes.Padding = PaddingMode.None;
            tdes.Mode = CipherMode.CBC;
            tdes.BlockSize = 128;
            tdes.Key = aeskey;
            tdes.IV = iv_Bytes;
            decrypt = tdes.CreateDecryptor(aeskey, iv_Bytes);
            byte[] nutzdaten_decrypt = new byte[this.telegrammData.Length];

            // Example: NumberOfEncryptionBlocks "3" gives 48 bytes, decrypted from offset 4 for a
            // short header or from offset 12 for a long one.
            int decryptDataLength = int.Parse(this.NumberOfEncryptionBlocks) * 16;

            // Input is read from the WMBus_Telegramm's data, not from the local copy that receives
            // the plaintext. If the range runs past the end of that data, TransformFinalBlock
            // throws, and this is recorded as a failed decryption.
            try
            {
                // Nutzdaten entschlüsseln
                nutzdaten_decrypt = decrypt.TransformFinalBlock(this.telegram.getTelegrammData(), startPosCipher, decryptDataLength);
            }
            catch
            {
                // The exception is dropped; the flag just prevents the copy below.
                decryptionFailed = true;
            }

            // On failure telegrammData keeps its ciphertext, so the verify bytes will not read 2F
            // and the state stays encrypted.
            if (!decryptionFailed)
            {
                // kopiert decryptes Telegramm in das Ursprungstelegramm
                System.Array.Copy(nutzdaten_decrypt, 0, this.telegrammData, startPosCipher, decryptDataLength);
            }
        }

        /// <summary>
        /// Methode überführt die WMBus_Telegramm Daten (öffentliche WMBus_Telegramm Klasse) in die Datenmelder der Klasse 
        /// OMS_Telegramm. Sie ist maßgebend für die Ausgabe im Client
        /// </summary>
        /// <param name="telegram">WMBus_Telegramm</param>
        private void updateData(WMBus_Telegramm telegram)
        {
            // Copies the display fields one by one. A telegram length that is not an integer
            // becomes 0.
            int output_int = 0;
            this.RSSI = telegram.RSSI;
            this.RSSI_Meter = telegram.RSSI_Meter;
            this.timeStamp = telegram.timeStamp;
            this.timeStampFull = telegram.timeStampFull;
            if (int.TryParse(telegram.telegrammLength, out output_int))
            {
                this.telegrammLength = output_int;
            }
            else
            {
                this.telegrammLength = 0;
            }
            this.C = telegram.C;
            this.ManufacturerShort = telegram.ManufacturerShort;
            this.Manufacturer = telegram.Manufacturer;
            this.Address = telegram.Address;
            this.Version = telegram.Version;
            this.DeviceType = telegram.DeviceType;
            this.adress_long_header = telegram.adress_long_header;
            this.manufacturer_long_header = telegram.manufacturer_long_header;
            this.version_long_header = telegram.version_long_header;
            this.medium_long_header = telegram.medium_long_header;

            // DeviceType als String aus den Gerätelisten bestimmen
            SetupLists lists = new SetupLists();
            // The device type is stored as hex text, but MediumAll's second column is compared as
            // decimal text, so it is converted first. Example: "1B" becomes "27" and "07" becomes
            // "7". A non-hex value makes int.Parse throw, and the exception leaves the
            // constructor.
            string DeviceType = int.Parse(this.DeviceType, NumberStyles.HexNumber).ToString();
            // Falls back to the hex text when no list row matches. If several rows match, the last
            // one wins because the loop does not stop early.
            this.DeviceTypeString = this.DeviceType;
            for (int c = 0; c < lists.MediumAll.GetLength(0); c++)
            {
                if (DeviceType.Equals(lists.MediumAll[c, 1]))
                {
                    this.DeviceTypeString = lists.MediumAll[c, 0];
                }
            }

            this.CI = telegram.CI;
            // A private copy, because decryptPacket overwrites the ciphertext in telegrammData and
            // must not change the buffer of the WMBus_Telegramm it reads from.
            this.telegrammData = (byte[])telegram.getTelegrammData().Clone();

            // Expects getMField to return at least 2 bytes and getAField at least 6; shorter
            // arrays throw here, inside the constructor.
            this.M_FIELD_1 = telegram.getMField()[0];
            this.M_FIELD_2 = telegram.getMField()[1];

            this.A_FIELD_1 = telegram.getAField()[0];
            this.A_FIELD_2 = telegram.getAField()[1];
            this.A_FIELD_3 = telegram.getAField()[2];
            this.A_FIELD_4 = telegram.getAField()[3];
            this.A_FIELD_5 = telegram.getAField()[4];
            this.A_FIELD_6 = telegram.getAField()[5];

        }
        /// <summary>
        /// Methode analysiert Data Content in HEX. Die Leseoffsets werden bestimmt.Die Datensätze werden bestimmt
        /// Bei "schmalen" Meldungen wird ein Leeres Datensatz-Obj geliefert.
        /// </summary>
        private void updateDataContentData()
        {
            // An empty payload leaves every derived field and the stored records as they were.
            if (this.telegrammData.Length > 0)
            {
                Datensatz_obj[] datensaetze = new Datensatz_obj[0];
                int index = 0;
                // index skips the 8 long-header bytes, so the same offsets work for both header
                // types.
                switch (this.get_CI_TelegramHeaderLength())
                {
                    case OMS_Telegramm.telegram_header_length.short_header:
                        index = 0;
                        break;
                    case OMS_Telegramm.telegram_header_length.long_header:
                        index = 8;
                        break;
                }

                try
                {
                    // Needs access counter, status, the two configuration bytes and the verify
                    // bytes. Any exception while reading them is swallowed by the empty catch, so
                    // the record analysis below still runs.
                    if (this.telegrammData.Length >= 5 + index)
                    {
                        this.AccessCounter = Convert.ToInt32(this.telegrammData[0 + index]).ToString();
                        this.Status = this.telegrammData[1 + index];
                        // Status bits 0 and 1 pick one of four texts. Example: Status 0x25 has
                        // bits 01, giving "Application busy"; bit 2 is set, giving "Low Power";
                        // bits 3 and 4 are clear, giving "0"; and status_5 is (0x25 & 0xE0) >> 5 =
                        // 1.
                        int status_part1 = this.Status & 0x03;
                        switch (status_part1)
                        {
                            case 0x00:
                                this.status_1 = "No Error";
                                break;
                            case 0x01:
                                this.status_1 = "Application busy";
                                break;
                            case 0x02:
                                this.status_1 = "Any application error";
                                break;
                            case 0x03:
                                this.status_1 = "Abnormal condition / alarm";
                                break;
                        }

                        this.status_2 = "0";
                        if ((this.Status & 0x04) > 0)
                        {
                            this.status_2 = "Low Power";
                        }

                        this.status_3 = "0";
                        if ((this.Status & 0x08) > 0)
                        {
                            this.status_3 = "Permanent error";
                        }

                        this.status_4 = "0";
                        if ((this.Status & 0x10) > 0)
                        {
                            this.status_4 = "Temporary error";
                        }

                        // The top three bits as a number from 0 to 7. analyseData_FormatTelegramm
                        // reads the same bits as accState.
                        this.status_5 = ((this.Status & 0xE0) >> 5).ToString();
                        // The two configuration bytes that updateSignatureHeaderData decodes into
                        // mode, blocks and flags.
                        this.Signature1 = this.telegrammData[2 + index];
                        this.Signature2 = this.telegrammData[3 + index];
                        // The two bytes after the configuration word, kept as two-digit hex text.
                        // After a successful mode-5 decryption both read "2F".
                        this.AES_Verify1 = this.telegrammData[4 + index].ToString("X2");
                        this.AES_Verify2 = this.telegrammData[5 + index].ToString("X2");
                    }
                }
                catch
                {
                }
                
                // CI chooses the analyser and the data offset: plain for 72/7A, compact for 73/7B,
                // format for 6B/6A. The long-header variant is always 8 bytes further on. An
                // unknown CI leaves the array empty.
                switch (this.CI)
                {
                    case "72":
                        // analysiert ein "langes" WMBUS-Telegramm
                        datensaetze = this.analyseData(this.telegrammData, 12);
                        break;
                    case "7A":
                        // analysiert ein "kurzes" WMBUS-Telegramm
                        datensaetze = this.analyseData(this.telegrammData, 4);
                        break;
                    case "73":
                        // analysiert ein "langes" WMBUS-Telegramm im Kompaktmodus
                        datensaetze = this.analyseData_KompaktTelegramm(this.telegrammData, 14);
                        break;
                    case "7B":
                        // analysiert ein "kurzes" WMBUS-Telegramm im Kompaktmodus
                        datensaetze = this.analyseData_KompaktTelegramm(this.telegrammData, 6);
                        break;
                    case "6B":
                        // analysiert ein "langes" WMBUS-Telegramm im Formatmodus
                        datensaetze = this.analyseData_FormatTelegramm(this.telegrammData, 14);
                        break;
                    case "6A":
                        // analysiert ein "kurzes" WMBUS-Telegramm im Formatmodus
                        datensaetze = this.analyseData_FormatTelegramm(this.telegrammData, 6);
                        break;
                    case "70":
                    case "6E":
                    case "6F":
                        // Antwort vom WM-Bus Slave (Kompatibilität zu Wired M-Bus Kommandoformat)
                        if (this.C.Equals("8"))
                        {
                            // Application error responses are decoded only when the C value text
                            // equals "8"; otherwise the array stays empty.
                            datensaetze = this.analyseAPPL_Telegramm(this.telegrammData, this.CI);
                        }
                        break;
                }

                // Headline value: EFE type 07 takes record 3, and EFE types 04 and 0A to 0D on CI
                // 7A, 7B, 6A or 8A take record 2. Other manufacturers on those CIs get
                // "unbekannt". On other CIs, or with too few records, Value and ValueDescription
                // keep their earlier contents.
                if (datensaetze.Length > 0)
                {
                    if (this.ManufacturerShort.Equals("EFE") && this.DeviceType.Equals("07"))
                    {
                        // aus Datensätzen den gewünschten Datensatz heraussuchen und in Klassenvariablen überführen
                        if (datensaetze.Length >= 3)
                        {
                            this.ValueDescription = datensaetze[2].Name;
                            this.Value = datensaetze[2].Value + " " + datensaetze[2].Unit;
                        }
                    }
                    else if (this.CI.Equals("7A") || this.CI.Equals("7B") || this.CI.Equals("6A") || this.CI.Equals("8A"))
                    {
                        if (this.ManufacturerShort.Equals("EFE") && (this.DeviceType.Equals("04") || this.DeviceType.Equals("0A") || this.DeviceType.Equals("0B") || this.DeviceType.Equals("0C") || this.DeviceType.Equals("0D")))
                        {
                            // aus Datensätzen den gewünschten Datensatz heraussuchen und in Klassenvariablen überführen
                            if (datensaetze.Length >= 2)
                            {
                                this.ValueDescription = datensaetze[1].Name;
                                this.Value = datensaetze[1].Value + " " + datensaetze[1].Unit;
                            }
                        }
                        else
                        {
                            this.ValueDescription = "unbekannt";
                            this.Value = "unbekannt";
                        }
                    }

                    // Stored only when at least one record came back, so getDatensaetze keeps
                    // returning earlier records after a failed parse.
                    this.datensaetze = datensaetze;
                }
            }
        }
        /// <summary>
        /// Methode analysiert Data Content in HEX
        /// </summary>
        private void updateDataContentData_CV()
        {
            // Walk-in variant: the whole payload, header bytes included, goes to the parser, and
            // the records are kept only if the result is non-empty.
            if (this.telegrammData.Length > 0)
            {
                // Calls analyseData_CV, which copies from offset 0, unlike the other analysers,
                // which skip the header bytes.
                Datensatz_obj[] datensaetze = this.analyseData_CV(this.telegrammData);
                if (datensaetze.Length > 0)
                {
                    this.datensaetze = datensaetze;
                }
            }
        }

        /// <summary>
        /// Methode analysiert die Singatur im Nutzdatenheader und den Header der Nutzdaten
        /// </summary>
        private void updateSignatureHeaderData()
        {
            // Decodes the two configuration bytes at 2+index and 3+index. Shorter payloads keep
            // the "0" defaults set by the constructor.
            int index = 0;
            switch (this.get_CI_TelegramHeaderLength())
            {
                case OMS_Telegramm.telegram_header_length.short_header:
                    index = 0;
                    break;
                case OMS_Telegramm.telegram_header_length.long_header:
                    index = 8;
                    break;
            }
            if (this.telegrammData.Length >= 4 + index)
            {
                #region analysiert Signatur im Nutzdatenheader
                // Bits 7 and 6 of the high byte drive both CommunicationMode and Accessibilty.
                // Either bit set gives bidirectional; both clear gives unidirectional.
                if ((this.telegrammData[3 + index] & 0x80) == 0)
                {
                    this.CommunicationMode = "unidirectional";
                    if ((this.telegrammData[3 + index] & 0x40) > 0)
                    {
                        this.CommunicationMode = "bidirectional";
                    }
                }
                else
                {
                    this.CommunicationMode = "bidirectional";
                }

                // Each of the four combinations of bits 7 and 6 maps to its own access text.
                // Example: 0x85 has bit 7 set and bit 6 clear, which gives "access window
                // temporary available".
                if ((this.telegrammData[3 + index] & 0x80) == 0)
                {
                    if ((this.telegrammData[3 + index] & 0x40) == 0)
                    {
                        this.Accessibilty = "no access window";
                    }
                    else
                    {
                        this.Accessibilty = "access window temporary not available";
                    }
                }
                else
                {
                    if ((this.telegrammData[3 + index] & 0x40) == 0)
                    {
                        this.Accessibilty = "access window temporary available";
                    }
                    else
                    {
                        this.Accessibilty = "access window";
                    }
                }

                // Bit 5 alone picks synchronous or asynchronous. 0x85 has it clear, so the result
                // is "asynchronous".
                if ((this.telegrammData[3 + index] & 0x20) == 0)
                {
                    this.Synchronous = "asynchronous";
                }
                else
                {
                    this.Synchronous = "synchronous";
                }

                // Reserved holds the masked value itself, so a set bit 4 shows as "16", not "1".
                this.Reserved = (this.telegrammData[3 + index] & 0x10).ToString();

                // The sum of bits 0 to 3 equals the low nibble, from 0 to 15. Example: 0x85 gives
                // mode 5, the only mode the decrypt methods act on.
                this.Encryptionmode = ((this.telegrammData[3 + index] & 0x01) + (this.telegrammData[3 + index] & 0x02) + (this.telegrammData[3 + index] & 0x04) + (this.telegrammData[3 + index] & 0x08)).ToString();

                // The high nibble of the low byte, each bit shifted down by 4. Example: 0x30 gives
                // 3 blocks, which decryptPacket turns into 48 bytes.
                this.NumberOfEncryptionBlocks = (((this.telegrammData[2 + index] & 0x10) >> 4) + ((this.telegrammData[2 + index] & 0x20) >> 4) + ((this.telegrammData[2 + index] & 0x40) >> 4) + ((this.telegrammData[2 + index] & 0x80) >> 4)).ToString();

                // Bits 3 and 2 of the low byte choose one of four content texts. 0x30 has both
                // clear and gives the standard-data text.
                int parameter1 = (this.telegrammData[2 + index] & 0x08) >> 3;
                int parameter2 = (this.telegrammData[2 + index] & 0x04) >> 2;
                if (parameter1 == 0 && parameter2 == 0)
                {
                    this.ContentOfTelegramm = "Standard data telegram with unsigned variable meter data (conform to OMS-Vol2 V1.02).";
                }
                else if (parameter1 == 0 && parameter2 == 1)
                {
                    this.ContentOfTelegramm = "Signed data telegram (consists of meter data with a signature approved for billing).";
                }
                else if (parameter1 == 1 && parameter2 == 0)
                {
                    this.ContentOfTelegramm = "Static telegram (consists of parameter, OBIS-definitions and other data points which are not frequently changed). Static telegrams shall be transmitted at least twice a day.";
                }
                else if (parameter1 == 1 && parameter2 == 1)
                {
                    this.ContentOfTelegramm = "Reserved for future extensions.";
                }

                // Bits 1 and 0 as two characters joined together, not added. Example: low byte
                // 0x03 gives "11" and 0x02 gives "10".
                this.HopCounter = ((this.telegrammData[2 + index] & 0x02) >> 1).ToString() + (this.telegrammData[2 + index] & 0x01).ToString();

                #endregion
            }
        }

        /// <summary>
        /// Methode analysiert einen Datensatz im Telegrammdatenbereich.
        /// </summary>
        /// <param name="data">Nullterminierter Datensatz</param>
        /// <returns>Liefert die extrahierten Daten als Array von Datensatzobjekten</returns>
        private Datensatz_obj[] analyseData(byte[] data, int length)
        {
            // length is the header offset passed by the caller, 4 or 12. The records start 2 bytes
            // later, after the two verify bytes; any other value falls back to 6.
            Datensatz_obj[] datensaetze = new Datensatz_obj[0];
            EingangsPuffer eingangsPuffer = new EingangsPuffer();
            byte[] puffer = new byte[512];
            int dataStartPosition = 6;

            switch (length)
            {
                case 4:
                    dataStartPosition = 6;
                    break;
                case 12:
                    dataStartPosition = 14;
                    break;
            }

            // Only 1 to 512 bytes after the start position fit the parser buffer; outside that
            // range the result is empty. Example: a 40-byte short-header payload copies 34 bytes
            // and sets the buffer position to 34.
            if (data.Length - dataStartPosition > 0 && data.Length - dataStartPosition <= puffer.Length)
            {
                System.Array.Copy(data, dataStartPosition, puffer, 0, data.Length - dataStartPosition);
                eingangsPuffer.mabEingangspuffer = puffer;
                eingangsPuffer.msnPufferPosition = (ushort)(data.Length - dataStartPosition);
                try
                {
                    // A parser exception returns an empty array, so no stale records from an
                    // earlier parse are read back.
                    this.mbushelpClass.Protokoll_REQ_UD2_Auswerten(eingangsPuffer);
                }
                catch
                {
                    return new Datensatz_obj[0];
                }
                datensaetze = this.mbushelpClass.getDatensaetze_obj();
            }

            return datensaetze;
        }

        /// <summary>
        /// Methode analysiert einen Datensatz im Telegrammdatenbereich,
        /// welcher im Kompaktmodus gesendet wurde
        /// </summary>
        /// <param name="data">Nullterminierter Datensatz</param>
        /// <param name="dataStartPosition">Startposition des Datensatzes</param>
        /// <returns>Liefert die extrahierten Daten als Array von Datensatzobjekten</returns>
        private Datensatz_obj[] analyseData_KompaktTelegramm(byte[] data, int dataStartPosition)
        {
            Datensatz_obj[] datensaetze = new Datensatz_obj[0];
            EingangsPuffer eingangsPuffer = new EingangsPuffer();
            EingangsPuffer formatPuffer = new EingangsPuffer();

            Format_Signature_Result format;

            byte[] puffer = new byte[512];
            // Needs at least 10 bytes and room for the two 16-bit values after dataStartPosition.
            // More than 512 bytes after them are rejected.
            if (data.Length < 10 || data.Length < dataStartPosition + 4 || data.Length - (dataStartPosition + 4) > puffer.Length)
            {
                return new Datensatz_obj[0];
            }

            // Two little-endian 16-bit values follow dataStartPosition. The first is the format
            // signature's CRC, which keys the stored signature; the second is the data CRC.
            // Example: bytes 0x34, 0x12 give 0x1234 = 4660, stored as "4660".
            UInt16 Signature_CRCWert = (UInt16)((UInt16)data[dataStartPosition] + (UInt16)data[dataStartPosition + 1] * 256);
            this.Format_CRC = Signature_CRCWert.ToString();

            this.Nutzdaten_CRC = ((UInt16)((UInt16)data[dataStartPosition + 2] + (UInt16)data[dataStartPosition + 3] * 256)).ToString();

            // Looks up the signature by manufacturer and that CRC text. This is the key under
            // which analyseData_FormatTelegramm saves a signature with addFormatData.
            format = this.fSignature.getFormatData(this.ManufacturerShort, Signature_CRCWert.ToString());
            formatPuffer.mabEingangspuffer = format.formatSignature;
            formatPuffer.msnPufferPosition = (UInt16)format.formatSignature.Length;

            // The compact data after the two CRC values is parsed together with the signature
            // buffer.
            System.Array.Copy(data, dataStartPosition + 4, puffer, 0, data.Length - (dataStartPosition + 4));
            eingangsPuffer.mabEingangspuffer = puffer;
            eingangsPuffer.msnPufferPosition = (UInt16)(data.Length - (dataStartPosition + 4));

            try
            {
                // Parser exceptions return an empty array before any CRC check.
                this.mbushelpClass.Kompakt_Auswerten(eingangsPuffer, formatPuffer);
            }
            catch
            {
                return new Datensatz_obj[0];
            }
            datensaetze = this.mbushelpClass.getDatensaetze_obj();

            // Fetched again for the CRC check, which also needs the signature's version.
            format = this.fSignature.getFormatData(this.ManufacturerShort, Signature_CRCWert.ToString());
            // prüfen der CRC Werte
            this.Nutzdaten_CRC_OK = "true";
            // A CRC mismatch throws away all records. Nutzdaten_CRC_OK records the outcome as
            // "true" or "false".
            if (!this.Kompakt_AuswertenCRC(data, format.formatSignature, datensaetze.Length, dataStartPosition, format.version))
            {
                this.Nutzdaten_CRC_OK = "false";
                return new Datensatz_obj[0];
            }
            return datensaetze;
        }

        /// <summary>
        /// Methode prüft ob die CRC-Prüfsumme eines kompakten Pakete mit der CRC stimmt
        /// von der Gegenstelle übertragen wurde
        /// </summary>
        /// <param name="daten">kompaktes telegramm</param>
        /// <param name="format">Format Signature des Telegramms</param>
        /// <param name="packetFieldLength">Länge des Formatssatzes</param>
        /// <param name="dataStartPosition">Startposition der Daten</param>
        /// <param name="signature_Version">signature Version</param>
        /// <returns>true = korrekt, false not korrekt</returns>
        private bool Kompakt_AuswertenCRC(byte[] daten, byte[] format, int packetFieldLength, int dataStartPosition, int signature_Version)
        {
            // Rebuilds the byte sequence that an uncompressed telegram would carry: first the
            // header bytes, then for each record its signature bytes followed by its data bytes.
            // The inverted CRC over that sequence is compared with the data CRC at
            // dataStartPosition+2. Every write checks the buffer bound.
            Byte[] pufferCRCPruef = new byte[daten.Length - 5 + format.Length];
            UInt16 crcWertExt = 0;
            // The transmitted data CRC, little-endian, the same value the caller stored as
            // Nutzdaten_CRC.
            UInt16 crcWertInt = (UInt16)((UInt16)daten[dataStartPosition + 2] + (UInt16)daten[dataStartPosition + 3] * 256);
            int pos_1;
            int pos_PufferPruef = 0;
            int pos_Daten = dataStartPosition + 4;
            int incFormatsignature = 0;
            bool crc_OK = false;
            // Bytes für die interne CRC Berechnung zusammenfügen
            for (pos_1 = 0; pos_1 < dataStartPosition && pos_PufferPruef < pufferCRCPruef.Length; pos_1++)
            {
                // The header bytes up to dataStartPosition are copied first, so the CRC start
                // offsets below line up with the telegram layout.
                pufferCRCPruef[pos_PufferPruef++] = daten[pos_1];
            }

            int pos1 = 0;
            int pos2 = 0;
            // One outer pass per record. It stops after packetFieldLength passes, the number of
            // records the parser returned, or at the end of the signature.
            while (pos1 < format.Length)
            {
                if (pos2 >= packetFieldLength)
                {
                    break;
                }
                incFormatsignature = 0;
                // The low nibble of the entry's first byte gives the record's data length: 1 or 9
                // give 1, 2 or A give 2, 3 or B give 3, 4, C or 5 give 4, 6 or E give 6, and 7
                // gives 8. The nibbles 0, 8, D and F copy no data bytes.
                if ((format[pos1] & 0x0F) == 0x01 || (format[pos1] & 0x0F) == 0x09)
                {
                    incFormatsignature = 1;
                }
                else if ((format[pos1] & 0x0F) == 0x02 || (format[pos1] & 0x0F) == 0x0A)
                {
                    incFormatsignature = 2;
                }
                else if ((format[pos1] & 0x0F) == 0x03 || (format[pos1] & 0x0F) == 0x0B)
                {
                    incFormatsignature = 3;
                }
                else if ((format[pos1] & 0x0F) == 0x04 || (format[pos1] & 0x0F) == 0x0C || (format[pos1] & 0x0F) == 0x05)
                {
                    incFormatsignature = 4;
                }
                else if ((format[pos1] & 0x0F) == 0x06 || (format[pos1] & 0x0F) == 0x0E)
                {
                    incFormatsignature = 6;
                }
                else if ((format[pos1] & 0x0F) == 0x07)
                {
                    incFormatsignature = 8;
                }

                int c_end = 0;
                // Copies signature bytes until two bytes without bit 7 have been seen, which ends
                // the entry. Example: 0x04, 0x13 ends after both bytes; 0x84, 0x10, 0x13 copies
                // three bytes because 0x84 has bit 7 set.
                while (c_end < 2 && pos1 < format.Length)
                {
                    if ((format[pos1] & 0x80) == 0)
                    {
                        c_end++;
                    }

                    if (pos_PufferPruef < pufferCRCPruef.Length)
                    {
                        pufferCRCPruef[pos_PufferPruef++] = format[pos1];
                    }
                    pos1++;
                }


                // Then the record's data bytes follow from the compact payload, and pos_Daten
                // moves past them. Example: entry 0x04, 0x13 appends 4 data bytes.
                for (int c = 0; c < incFormatsignature; c++)
                {
                    if (pos_PufferPruef < pufferCRCPruef.Length && pos_Daten < daten.Length)
                    {
                        pufferCRCPruef[pos_PufferPruef++] = daten[pos_Daten++];
                    }
                }
                pos2++;
            }
            // Trimmed to the bytes actually written, because the unwritten zero bytes at the end
            // of the oversized buffer would change the CRC.
            byte[] outpufferCRCPruef = new byte[pos_PufferPruef];
            // Puffer muss begradigt werden, da es sonst zu falscher CRC-Berechnung kommen kann
            System.Array.Copy(pufferCRCPruef, outpufferCRCPruef, pos_PufferPruef);

            // hat die Signatur die Version == 1 von OMS, dann darf der erste BYTE nicht CRCCalc werden!
            if (signature_Version == 1)
            {
                // Version 1 starts the CRC at dataStartPosition and skips the two bytes before it.
                // Other versions include those two bytes, which for CI 7B are the verify bytes at
                // 4 and 5. Both cases invert the result.
                crcWertExt = 0;
                for (int c = dataStartPosition; c < outpufferCRCPruef.Length; c++)
                {
                    this.hlpFunctions.UpdateCRC(outpufferCRCPruef[c], ref crcWertExt);
                }
                crcWertExt = (UInt16)~crcWertExt;
            }
            else
            {
                crcWertExt = 0;
                for (int c = dataStartPosition - 2; c < outpufferCRCPruef.Length; c++)
                {
                    this.hlpFunctions.UpdateCRC(outpufferCRCPruef[c], ref crcWertExt);
                }
                crcWertExt = (UInt16)~crcWertExt;
            }

            // vergleich int. mit externen CRC Wert
            if (crcWertExt != crcWertInt)
            {
                // The check succeeds only on an exact match with the transmitted data CRC.
                crc_OK = false;
            }
            else
            {
                crc_OK = true;
            }

            return crc_OK;
        }

        /// <summary>
        /// Methode analysiert einen Datensatz im Telegrammdatenbereich,
        /// welcher im Formatmodus gesendet wurde
        /// </summary>
        /// <param name="data">Nullterminierter Datensatz</param>
        /// <param name="dataStartPosition">Startposition des Datensatzes</param>
        /// <returns>Liefert die extrahierten Daten als Array von Datensatzobjekten</returns>
        private Datensatz_obj[] analyseData_FormatTelegramm(byte[] data, int dataStartPosition)
        {
            // Finds the format signature CRC and checks it against a CRC computed over the
            // following bytes. If they match, the signature is stored in fSignature and the bytes
            // are parsed as records. Default layout: LF byte at dataStartPosition, CRC at +1 and
            // +2, signature from +3.
            Datensatz_obj[] datensaetze = new Datensatz_obj[0];
            EingangsPuffer eingangsPuffer = new EingangsPuffer();
            byte[] eingangspuffer_data = new byte[512];
            byte[] signaturePuffer = new byte[0];
            UInt16 calcCRC = 0;
            // Byte patterns compared below, for manufacturer bytes 0xC5 and 0x14 only, to choose
            // the CRC position and to decide whether a signature follows.
            byte CRC_state_analyze_menu = 4;
            byte CRC_state_analyze_field = 109;
            byte CRC_state_end = 4;
            byte CRC_state_end1 = 4;
            byte CRC_state_end2 = 0x44;
            byte CRC_state_menu2 = 0x84;
            byte CRC_state_menu3 = 0xFB;
            byte CRC_state_menu4 = 0;
            byte CRC_state_menu5 = 0xFB;
            byte CRC_state_menu6 = 0x08;
            byte CRC_state_menu7 = 0xFD;
            byte CRC_state_menu8 = 0x3A;

            // Default positions of the CRC's low and high byte. They are used unchanged for every
            // other manufacturer.
            byte startCRCRead = (byte)(dataStartPosition + 1);
            byte startDataRead = (byte)(dataStartPosition + 2);
            bool formatsignature_available = true;
            bool CRC_state_module_available = false;

            #region prüft bei Herstellerkennung 0x14C5, ob eine Formatsignatur im Telegramm enthalten ist
            // Only for this manufacturer can the layout switch to a variant without a signature,
            // with the CRC at dataStartPosition and +1 and the records from +2.
            if (this.M_FIELD_1 == 0xC5 && this.M_FIELD_2 == 0x14)
            {
                // The pattern tests below read up to dataStartPosition+7, so shorter payloads end
                // the analysis here.
                if (data.Length <= dataStartPosition + 7)
                {
                    return datensaetze;
                }
                // Status bits 5 to 7 and bits 0 to 1, the same split that updateDataContentData
                // shows as status_5 and status_1.
                byte accState = (byte)((this.Status & 0xE0) >> 5);
                byte statusState = (byte)(this.Status & 0x03);

                if (this.DeviceType.Equals("06") || this.DeviceType.Equals("07") || this.DeviceType.Equals("16"))
                {
                    if (accState == 0)
                    {
                        // For device types 06, 07 and 16 with accState 0, the first pattern
                        // becomes 0x02, 108, 4, and the flag enables a second, different pattern
                        // below.
                        CRC_state_analyze_menu = 0x02;
                        CRC_state_analyze_field = 108;
                        CRC_state_end = 4;
                        CRC_state_module_available = true;
                    }
                }

                // If the first pattern is found at +2 to +4, there is no signature and the CRC
                // moves one byte earlier.
                if (data[dataStartPosition + 2] == CRC_state_analyze_menu && data[dataStartPosition + 3] == CRC_state_analyze_field && data[dataStartPosition + 4] == CRC_state_end)
                {
                    startCRCRead = (byte)dataStartPosition;
                    startDataRead = (byte)(dataStartPosition + 1);
                    formatsignature_available = false;
                }
                else
                {
                    if (CRC_state_module_available == true)
                    {
                        CRC_state_analyze_menu = 0x42;
                        CRC_state_analyze_field = 108;
                        CRC_state_end = 0x44;
                    }

                    // Otherwise the second pattern at +3 to +5 confirms the default layout with a
                    // signature. Without the flag, the first pattern is tested again, one byte
                    // later.
                    if (data[dataStartPosition + 3] == CRC_state_analyze_menu && data[dataStartPosition + 4] == CRC_state_analyze_field && data[dataStartPosition + 5] == CRC_state_end)
                    {
                        startCRCRead = (byte)(dataStartPosition + 1);
                        startDataRead = (byte)(dataStartPosition + 2);
                        formatsignature_available = true;
                    }
                }

                // With accState 0, statusState 1 and no flag, four alternative patterns are tried
                // at +2 (meaning no signature). If none matches, the same four are tried one byte
                // later (meaning a signature is present).
                if (accState == 0 && statusState == 1 && CRC_state_module_available == false)
                {
                    // STATE 1 Block
                    if ((data[dataStartPosition + 2] == CRC_state_end1 && data[dataStartPosition + 4] == CRC_state_end2 && data[dataStartPosition + 6] == CRC_state_menu2) ||
                        (data[dataStartPosition + 2] == CRC_state_end1 && data[dataStartPosition + 3] == CRC_state_menu3 && data[dataStartPosition + 4] == CRC_state_menu4)
                        || (data[dataStartPosition + 2] == CRC_state_end1 && data[dataStartPosition + 3] == CRC_state_menu5 && data[dataStartPosition + 4] == CRC_state_menu6)
                        || (data[dataStartPosition + 2] == CRC_state_end1 && data[dataStartPosition + 3] == CRC_state_menu7 && data[dataStartPosition + 4] == CRC_state_menu8))
                    {
                        startCRCRead = (byte)dataStartPosition;
                        startDataRead = (byte)(dataStartPosition + 1);
                        formatsignature_available = false;
                    }
                    else if ((data[dataStartPosition + 3] == CRC_state_end1 && data[dataStartPosition + 5] == CRC_state_end2 && data[dataStartPosition + 7] == CRC_state_menu2) ||
                        (data[dataStartPosition + 3] == CRC_state_end1 && data[dataStartPosition + 4] == CRC_state_menu3 && data[dataStartPosition + 5] == CRC_state_menu4)
                        || (data[dataStartPosition + 3] == CRC_state_end1 && data[dataStartPosition + 4] == CRC_state_menu5 && data[dataStartPosition + 5] == CRC_state_menu6)
                        || (data[dataStartPosition + 3] == CRC_state_end1 && data[dataStartPosition + 4] == CRC_state_menu7 && data[dataStartPosition + 5] == CRC_state_menu8))
                    {
                        startCRCRead = (byte)(dataStartPosition + 1);
                        startDataRead = (byte)(dataStartPosition + 2);
                        formatsignature_available = true;
                    }

                }
            }
            #endregion

            // Both CRC bytes must lie inside the payload, otherwise the result is empty.
            if (startCRCRead >= data.Length || startDataRead >= data.Length)
            {
                return datensaetze;
            }

            // Little-endian, with data[startCRCRead] as the low byte. Example: 0xCD, 0xAB give
            // 0xABCD = 43981, stored as Format_CRC "43981".
            UInt16 signature_CRCWert = (UInt16)((UInt16)data[startCRCRead] + (UInt16)data[startDataRead] * 256);
            this.Format_CRC = signature_CRCWert.ToString();
            byte analyse_package = 0;
            byte startRead = 0;
            int beginRead = 0;

            if (formatsignature_available)
            {
                // ab hier beginnt die Nutzdatenkodierung
                beginRead = dataStartPosition + 3;
                // With a signature, the data begins at +3, and the LF byte at dataStartPosition
                // bounds where it ends.
                startRead = (byte)(data.Length - 1);
                this.LF_Field = data[dataStartPosition];

                // Unencrypted: the range runs up to, but not including, the last byte. Encrypted:
                // it ends at beginRead + LF - 2, capped at 0xFF and at the last index. Example:
                // dataStartPosition 6 and LF 10 give beginRead 9 and startRead 17, so bytes 9 to
                // 16 form the signature.
                if (this.Encryptionmode.Equals("0"))
                {
                    startRead = (byte)(data.Length - 1);
                }
                else
                {
                    if ((beginRead + this.LF_Field) <= 0xFF)
                    {
                        startRead = (byte)(beginRead + this.LF_Field - 2);
                    }
                    else
                    {
                        startRead = (byte)0xFF;
                    }
                }
                if (startRead > data.Length - 1)
                {
                    startRead = (byte)(data.Length - 1);
                }
            }
            else
            {
                // Without a signature the data starts at +2, and the CRC is pre-seeded with two
                // 0x2F bytes before the data bytes are added.
                beginRead = dataStartPosition + 2;
                this.hlpFunctions.UpdateCRC(0x2F, ref calcCRC);
                this.hlpFunctions.UpdateCRC(0x2F, ref calcCRC);
            }

            // berechnet den externen CRC-Wert
            #region berechnet den externen CRC-Wert
            if (formatsignature_available)
            {
                // States over extension bits: 0 is the first byte of a record, 1 covers further
                // bytes while bit 7 is set, 2 is the byte after that first chain ends, and 3
                // covers its extensions. A byte without bit 7 in state 2 or 3 returns to 0. Every
                // byte in the range enters the CRC.
                for (byte c = (byte)beginRead; c < startRead; c++)
                {
                    // Format von vorherigen Datensatz übernehmen
                    switch (analyse_package)
                    {
                        case 0:
                            if ((data[c] & 0x80) > 0)
                            {
                                analyse_package = 1;
                            }
                            else
                            {
                                analyse_package = 2;
                            }
                            break;
                        case 1:
                            if ((data[c] & 0x80) > 0)
                            {
                                analyse_package = 1;
                            }
                            else
                            {
                                analyse_package = 2;
                            }
                            break;
                        case 2:
                            if ((data[c] & 0x80) > 0)
                            {
                                analyse_package = 3;
                            }
                            else
                            {
                                analyse_package = 0;
                            }
                            break;
                        case 3:
                            if ((data[c] & 0x80) > 0)
                            {
                                analyse_package = 3;
                            }
                            else
                            {
                                analyse_package = 0;
                            }
                            break;
                    }
                    // CRC intern mit Registerwerten berechnen
                    this.hlpFunctions.UpdateCRC(data[c], ref calcCRC);
                }
            }
            else
            {
                // The same states over the rest of the payload, without the last byte. A 0x2F at
                // the start of a record ends the computation before that byte is added.
                for (int c = beginRead; c < data.Length - 1; c++)
                {
                    // Format von vorherigen Datensatz übernehmen
                    switch (analyse_package)
                    {
                        case 0:
                            if (data[c] == 0x2F)
                            {
                                analyse_package = 0xFF;
                            }
                            else if ((data[c] & 0x80) > 0)
                            {
                                analyse_package = 1;
                            }
                            else
                            {
                                analyse_package = 2;
                            }
                            break;
                        case 1:
                            if ((data[c] & 0x80) > 0)
                            {
                                analyse_package = 1;
                            }
                            else
                            {
                                analyse_package = 2;
                            }
                            break;
                        case 2:
                            if ((data[c] & 0x80) > 0)
                            {
                                analyse_package = 3;
                            }
                            else
                            {
                                analyse_package = 0;
                            }
                            break;
                        case 3:
                            if ((data[c] & 0x80) > 0)
                            {
                                analyse_package = 3;
                            }
                            else
                            {
                                analyse_package = 0;
                            }
                            break;
                    }
                    // muss eingefügt werden, damit ein nicht benötigtes Packet nicht berechnet wird
                    if (analyse_package == 0xFF)
                    {
                        break;
                    }
                    // CRC intern mit Registerwerten berechnen
                    this.hlpFunctions.UpdateCRC(data[c], ref calcCRC);
                }
            }
            #endregion

            // The inverted CRC is stored in Nutzdaten_CRC even when it does not match.
            calcCRC = (UInt16)~calcCRC;
            this.Nutzdaten_CRC = calcCRC.ToString();
            // A mismatch returns the empty array and stores nothing in fSignature.
            if (calcCRC != signature_CRCWert)
            {
                return datensaetze;
            }
            // Length of the bytes passed on: startRead - beginRead with a signature, or everything
            // from beginRead up to but not including the last byte without one. It must fit the
            // 512-byte buffer.
            int payloadLength = formatsignature_available ? startRead - beginRead : data.Length - beginRead - 1;
            if (payloadLength < 0 || payloadLength > eingangspuffer_data.Length)
            {
                return datensaetze;
            }
            // The same bytes serve as the stored signature and as the parser input. The last
            // argument to addFormatData says whether a signature was present.
            if (formatsignature_available)
            {
                // Signatur in Puffer kopieren falls CRC-Prüfung stimmt
                signaturePuffer = new byte[startRead - beginRead];
                System.Array.Copy(data, beginRead, signaturePuffer, 0, startRead - beginRead);
                // speichert die Format Signature im ClienData
                this.fSignature.addFormatData(this.ManufacturerShort, signature_CRCWert.ToString(), signaturePuffer, true);
                System.Array.Copy(data, beginRead, eingangspuffer_data, 0, startRead - beginRead);
                eingangsPuffer.mabEingangspuffer = eingangspuffer_data;
                eingangsPuffer.msnPufferPosition = (UInt16)(startRead - beginRead);
            }
            else
            {
                // Same copy for the variant without a signature, ending before the last payload
                // byte.
                signaturePuffer = new byte[data.Length - beginRead - 1];
                System.Array.Copy(data, beginRead, signaturePuffer, 0, data.Length - beginRead - 1);
                // speichert die Format Signature im ClienData
                this.fSignature.addFormatData(this.ManufacturerShort, signature_CRCWert.ToString(), signaturePuffer, false);
                System.Array.Copy(data, beginRead, eingangspuffer_data, 0, data.Length - beginRead - 1);
                eingangsPuffer.mabEingangspuffer = eingangspuffer_data;
                eingangsPuffer.msnPufferPosition = (UInt16)(data.Length - beginRead - 1);
            }

            try
            {
                // Parser exceptions return an empty array, but the signature has already been
                // stored by then.
                this.mbushelpClass.Format_Auswerten(eingangsPuffer);
            }
            catch
            {
                return new Datensatz_obj[0];
            }

            datensaetze = this.mbushelpClass.getDatensaetze_obj();

            return datensaetze;
        }

        /// <summary>
        /// Methode analysiert einen Applikation Error
        /// </summary>
        /// <param name="data">Nullterminierter Datensatz</param>
        /// <param name="ci_Field">CI-Feld</param>
        /// <returns>Liefert die extrahierten Daten als Array von Datensatzobjekten</returns>
        private Datensatz_obj[] analyseAPPL_Telegramm(byte[] data, string ci_Field)
        {
            // Returns exactly one record holding the application error code and its text, or an
            // empty array on input that is too short or too long.
            Datensatz_obj[] datensaetze = new Datensatz_obj[1];
            EingangsPuffer eingangsPuffer = new EingangsPuffer();
            byte[] puffer = new byte[512];
            // A payload shorter than 6 bytes or longer than 518 (512 after the first 6) is
            // rejected.
            if (data.Length < 6 || data.Length - 6 > puffer.Length)
            {
                return new Datensatz_obj[0];
            }
            System.Array.Copy(data, 6, puffer, 0, data.Length - 6);
            eingangsPuffer.mabEingangspuffer = puffer;
            eingangsPuffer.msnPufferPosition = (UInt16)(data.Length - 6);
            string sn_appl_error = "";
            int offset = 0;

            #region bestimmt den Offset anhand des CI-Felds
            // The error code byte sits at 0 for CI 70, at 6 for 6E and at 12 for 6F, and it must
            // lie inside the payload.
            switch (ci_Field)
            {
                case "70":
                    offset = 0;
                    break;
                case "6E":
                    offset = 6;
                    break;
                case "6F":
                    offset = 12;
                    break;
            }
            #endregion
            if (offset >= data.Length)
            {
                return new Datensatz_obj[0];
            }
            // Codes listed here get a fixed text; any other code gets the reserved or
            // manufacturer-specific text.
            switch (data[offset])
            {
                case 0x00:
                    sn_appl_error = "nicht spezifizierter Fehler: auch, wenn Datenfeld fehlt";
                    break;
                case 0x01:
                    sn_appl_error = "nicht implementiertes CI-Feld";
                    break;
                case 0x02:
                    sn_appl_error = "Puffer zu lang, abgeschnitten";
                    break;
                case 0x03:
                    sn_appl_error = "zu viele Datensätze";
                    break;
                case 0x04:
                    sn_appl_error = "vorzeitiges Ende des Datensatzes";
                    break;
                case 0x05:
                    sn_appl_error = "mehr als 10 DIFEs";
                    break;
                case 0x06:
                    sn_appl_error = "mehr als 10 VIFEs";
                    break;
                case 0x08:
                    sn_appl_error = "Anwendung zu beschäftigt, um Ausleseanforderungen zu handhaben";
                    break;
                case 0x09:
                    sn_appl_error = "zu viele Auslesungen (für Slaves mit begrenzten Auslesungen je Zeiteinheit)";
                    break;
                case 0x10:
                    sn_appl_error = "Zugriff verweigert (Anmeldung, Passwort oder Autorisierungslevel falsch)";
                    break;
                case 0x11:
                    sn_appl_error = "Anwendung/Befehl unbekannt oder nicht unterstützt";
                    break;
                case 0x12:
                    sn_appl_error = "Parameter fehlt oder ist falsch";
                    break;
                case 0x13:
                    sn_appl_error = "unbekannte Empfängeradresse";
                    break;
                case 0x14:
                    sn_appl_error = "Entschlüsselungsschlüssel versagt";
                    break;
                case 0x15:
                    sn_appl_error = "Verschlüsselungsverfahren nicht unterstützt";
                    break;
                case 0x16:
                    sn_appl_error = "Signaturverfahren nicht unterstützt";
                    break;
                case 0xF0:
                    sn_appl_error = "dynamischer Applikationsfehler";
                    break;
                default:
                    sn_appl_error = "Reserviert / herstellerspezifischer Applikationsfehler";
                    break;
            }
            // The code is written in decimal. Example: data[offset] = 0x14 gives "20 =
            // Entschlüsselungsschlüssel versagt".
            datensaetze[0].Name = "Applikationsfehler";
            datensaetze[0].Value = data[offset].ToString() + " = " + sn_appl_error;
            return datensaetze;
        }

        /// <summary>
        /// Methode analysiert einen CV_Walk-In Datensatz.
        /// </summary>
        /// <param name="data">Nullterminierter Datensatz</param>
        /// <returns>Liefert die extrahierten Daten als Array von Datensatzobjekten</returns>
        private Datensatz_obj[] analyseData_CV(byte[] data)
        {
            Datensatz_obj[] datensaetze = new Datensatz_obj[0];
            EingangsPuffer eingangsPuffer = new EingangsPuffer();
            byte[] puffer = new byte[512];
            // The whole payload from offset 0 must fit in 512 bytes, otherwise the result is
            // empty.
            if (data.Length > puffer.Length)
            {
                return new Datensatz_obj[0];
            }
            System.Array.Copy(data, 0, puffer, 0, data.Length);
            eingangsPuffer.mabEingangspuffer = puffer;
            eingangsPuffer.msnPufferPosition = (UInt16)data.Length;

            try
            {
                // A parser exception returns an empty array.
                this.mbushelpClass.Protokoll_CV_WalkIn_Auswerten(eingangsPuffer);
            }
            catch
            {
                return new Datensatz_obj[0];
            }
            datensaetze = this.mbushelpClass.getDatensaetze_obj();

            return datensaetze;
        }
        /// <summary>
        /// Methode clont das OMS_Telegramm
        /// </summary>
        /// <returns>klon</returns>
        public Object Clone()
        {
            // Builds a fresh instance from the same helper, source telegram and signature store,
            // so the constructor's parsing runs again. Decryption, records and EncryptionState
            // texts of this instance are not carried over, and the helper and store are shared,
            // not copied.
            OMS_Telegramm klon = new OMS_Telegramm(this.mbushelpClass, this.telegram, this.fSignature);
            return klon;
        }

        /// <summary>
        /// Methode bestimmt den Länge des Telegrammheaders (ist wichtig um
        /// die Möglichkeiten von Long und Short-Telegrammen zu verwalten
        /// </summary>
        public OMS_Telegramm.telegram_header_length get_CI_TelegramHeaderLength()
        {
            // CI values not listed here, such as 70, 6E, 6F or 8A, count as a short header with no
            // offset.
            telegram_header_length ret = telegram_header_length.short_header;
            switch (this.CI)
            {
                case "6A":
                case "7A":
                case "7B":
                    ret = telegram_header_length.short_header;
                    break;
                case "6B":
                case "72":
                case "73":
                    ret = telegram_header_length.long_header;
                    break;
            }

            return ret;
        }
    }
}
