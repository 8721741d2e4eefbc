/*
 * Builds wireless M-Bus telegrams from a fixed header and a hex payload, then decodes them with
 * OMS_Telegramm, with an optional key and Format_Signature store. The tests cover an open short
 * header, AES mode 5 after a wrong key and on a clone, and a long header. They also cover compact
 * frames that rely on a stored format frame, and an application error. FormatSignatureStoreTests
 * checks that entries persist in formatsignature.xml and can be cleared.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using TalleRa.ES_Device_Communication;
using TalleRa.WMBus;
using Xunit;

namespace TalleRa.Tests
{
    // Hersteller ABC (43 04), ID 12345678, Version 01, Medium 07 (Wasser)
    public class OmsTelegramTests
    {
        /// <summary>
        /// Changing the first byte of this key gives the wrong key used below.
        /// </summary>
        public const string Key = "000102030405060708090A0B0C0D0E0F";

        internal static WMBus_Telegramm Telegram(byte c, byte ci, string data)
        {
            MBusHelpClass help = new MBusHelpClass(TestData.Texts());
            WMBus_Telegramm t = new WMBus_Telegramm(help);
            byte[] bytes = TestData.Hex(data);
            // The length byte is the payload length plus the ten header bytes passed here: C
            // field, two manufacturer bytes, four ID bytes, version, medium and CI.
            t.setHeaderData((byte)(bytes.Length + 10), c, 0x43, 0x04, 0x78, 0x56, 0x34, 0x12, 0x01, 0x07, ci, WMBus_Telegramm.calcRSSIAMBER);
            t.setTelegrammData(bytes, WMBus_Telegramm.calcRSSIAMBER, false);
            return t;
        }

        internal static OMS_Telegramm Decode(byte ci, string data, string key = "NO_KEY", Format_Signature signatures = null, byte c = 0x44)
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            OMS_Telegramm oms = new OMS_Telegramm(new MBusHelpClass(TestData.Texts()), Telegram(c, ci, data), signatures);
            oms.startDecryptPacket(key);
            return oms;
        }

        private static string[] Values(OMS_Telegramm oms)
        {
            return oms.getDatensaetze().Select(d => d.Value).ToArray();
        }

        [Fact]
        public void UnencryptedShortHeader()
        {
            OMS_Telegramm oms = Decode(0x7A, "2A 00 00 00 2F 2F 04 03 87 D6 12 00 02 5A 0B 03 40");
            Assert.Equal("ABC", oms.ManufacturerShort);
            Assert.Equal("12345678", oms.Address);
            Assert.Equal("01", oms.Version);
            Assert.Equal("07", oms.DeviceType);
            // The access counter is the first payload byte, 0x2A, shown in decimal as 42.
            Assert.Equal("42", oms.AccessCounter);
            Assert.Equal("open", oms.EncryptionState);
            Assert.Equal(new[] { "1234.567", "77.9" }, Values(oms));
            Assert.Equal("L0", oms.getDatensaetze()[0].Name);
            Assert.True(DateTime.Now - oms.timeStamp < TimeSpan.FromMinutes(1));
        }

        // AES-128 CBC, Modus 5, ein Block: 2F 2F 04 03 87 D6 12 00 02 5A 0B 03 2F 2F 2F 2F
        private const string Encrypted = "2A 00 10 05 9E 82 8A 31 BD 41 98 A7 3E B0 28 54 AB 89 14 DF 40";

        [Fact]
        public void AesMode5DecryptsWithTheRightKeyAlsoAfterAWrongOne()
        {
            OMS_Telegramm oms = Decode(0x7A, Encrypted, Key);
            Assert.Equal("decrypted", oms.EncryptionState);
            Assert.Equal(new[] { "1234.567", "77.9" }, Values(oms));

            // A wrong key leaves the state "encrypted". Calling startDecryptPacket again on the
            // same object with the right key still decrypts it.
            OMS_Telegramm retried = Decode(0x7A, Encrypted, "FF0102030405060708090A0B0C0D0E0F");
            Assert.Equal("encrypted", retried.EncryptionState);
            retried.startDecryptPacket(Key);
            Assert.Equal("decrypted", retried.EncryptionState);
            Assert.Equal(new[] { "1234.567", "77.9" }, Values(retried));

            OMS_Telegramm clone = (OMS_Telegramm)oms.Clone();
            clone.startDecryptPacket(Key);
            Assert.Equal("decrypted", clone.EncryptionState);
        }

        [Fact]
        public void LongHeader()
        {
            // eigene Adresse des Zaehlers hinter dem CI-Feld: ID 87654321, Hersteller ABC, Version 02, Medium 04
            OMS_Telegramm oms = Decode(0x72, "21 43 65 87 43 04 02 04 2A 00 00 00 2F 2F 04 03 87 D6 12 00 40");
            // These come from the eight bytes after CI and are separate from the link-layer ID
            // 12345678 set in Telegram.
            Assert.Equal("87654321", oms.adress_long_header);
            Assert.Equal("ABC", oms.manufacturer_long_header);
            Assert.Equal("04", oms.medium_long_header);
            Assert.Equal("42", oms.AccessCounter);
            Assert.Equal(new[] { "1234.567" }, Values(oms));
        }

        [Fact]
        public void CompactFrameIsDecodedThroughTheStoredFormat()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            Format_Signature signatures = new Format_Signature(dir);
            // Formattelegramm 04 03 02 5A (Signatur D43F), dann Kompakttelegramm mit Daten-CRC A3D4 ueber die vollstaendigen Datensaetze
            Decode(0x6A, "2A 00 00 00 2F 2F 04 3F D4 04 03 02 5A 40", signatures: signatures);
            // Decoding this frame relies on the format frame above having been stored first in the
            // same signatures object.
            OMS_Telegramm compact = Decode(0x7B, "2B 00 00 00 2F 2F 3F D4 D4 A3 87 D6 12 00 0B 03 40", signatures: signatures);
            Assert.Equal("true", compact.Nutzdaten_CRC_OK);
            Assert.Equal(new[] { "1234.567", "77.9" }, Values(compact));

            // One data byte is changed from 87 to 88, so the data CRC no longer matches and the
            // check reports "false".
            OMS_Telegramm corrupted = Decode(0x7B, "2B 00 00 00 2F 2F 3F D4 D4 A3 88 D6 12 00 0B 03 40", signatures: signatures);
            Assert.Equal("false", corrupted.Nutzdaten_CRC_OK);
        }

        [Fact]
        public void ApplicationError()
        {
            // The first payload byte 0x10 = 16 is the error code that opens the value text.
            OMS_Telegramm oms = Decode(0x70, "10 00 00 00 2F 2F 40", c: 0x08);
            Assert.StartsWith("16 = Zugriff verweigert", oms.getDatensaetze()[0].Value);
        }
    }
}

namespace TalleRa.Tests
{
    public class FormatSignatureStoreTests
    {
        [Fact]
        public void SignaturesAreWrittenToTheFileAndReadBack()
        {
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid().ToString("N")) + System.IO.Path.DirectorySeparatorChar;
            System.IO.Directory.CreateDirectory(dir);
            Format_Signature store = new Format_Signature(dir);
            // The last argument sets the stored version: true gives 1 and false gives 0, as read
            // back below.
            store.addFormatData("ABC", "54335", TestData.Hex("04 03 02 5A"), true);
            store.addFormatData("EFE", "4711", TestData.Hex("02 FD 17"), false);
            Assert.True(System.IO.File.Exists(dir + "formatsignature.xml"));

            // A new instance on the same folder reads the entries back from the file written by
            // addFormatData.
            Format_Signature reloaded = new Format_Signature(dir);
            Format_Signature_Result withLength = reloaded.getFormatData("ABC", "54335");
            Assert.Equal(TestData.Hex("04 03 02 5A"), withLength.formatSignature);
            Assert.Equal(1, withLength.version);
            Format_Signature_Result withoutLength = reloaded.getFormatData("EFE", "4711");
            Assert.Equal(TestData.Hex("02 FD 17"), withoutLength.formatSignature);
            Assert.Equal(0, withoutLength.version);
            // A CRC stored only for another manufacturer is not found, and the miss gives an empty
            // signature.
            Assert.Empty(reloaded.getFormatData("ABC", "4711").formatSignature);

            reloaded.resetSignatureData();
            // resetSignatureData also clears the file, since a fresh instance finds nothing.
            Assert.Empty(new Format_Signature(dir).getFormatData("ABC", "54335").formatSignature);
        }
    }
}
