/*
 * Feeds one format frame through OMS_Telegramm twice, first with a wrong CRC and then with the
 * right one. Format_Signature keeps the signature only in the second case, keyed by manufacturer
 * and the CRC written in decimal.
 */
using System;
using System.IO;
using TalleRa.ES_Device_Communication;
using TalleRa.WMBus;
using Xunit;

namespace TalleRa.Tests
{
    public class FormatFrameTests
    {
        // Formatsignatur 04 03 02 5A, wireless M-Bus CRC-16 (invertiert) = 0xD43F
        private static OMS_Telegramm Receive(string crc, Format_Signature signatures)
        {
            MBusHelpClass help = new MBusHelpClass(TestData.Texts());
            WMBus_Telegramm t = new WMBus_Telegramm(help);
            t.setHeaderData(0x16, 0x44, 0x43, 0x04, 0x78, 0x56, 0x34, 0x12, 0x01, 0x07, 0x6A, WMBus_Telegramm.calcRSSIAMBER);
            // The CRC bytes sit low byte first: "3F D4" is 0xD43F, and "3E D4" is 0xD43E, one
            // less.
            t.setTelegrammData(TestData.Hex("01 00 00 00 2F 2F 04 " + crc + " 04 03 02 5A 40"), WMBus_Telegramm.calcRSSIAMBER, false);
            OMS_Telegramm oms = new OMS_Telegramm(help, t, signatures);
            oms.startDecryptPacket("NO_KEY");
            return oms;
        }

        [Fact]
        public void FormatFrameWithCorrectCrcIsStoredAndWrongCrcIsRejected()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            Format_Signature signatures = new Format_Signature(dir);

            OMS_Telegramm bad = Receive("3E D4", signatures);
            Assert.Null(bad.getDatensaetze());
            // 0xD43E is 54334; the rejected frame stored nothing under that key, and a miss gives
            // an empty signature, not null.
            Assert.Empty(signatures.getFormatData("ABC", "54334").formatSignature);

            OMS_Telegramm good = Receive("3F D4", signatures);
            // 0xD43F = 212 × 256 + 63 = 54335, the key under which the accepted signature is
            // stored.
            Assert.Equal("54335", good.Nutzdaten_CRC);
            Assert.Equal(2, good.getDatensaetze().Length);
            Assert.Equal(new byte[] { 0x04, 0x03, 0x02, 0x5A }, signatures.getFormatData("ABC", "54335").formatSignature);
        }
    }
}
