/*
 * Parses a REQ_UD2 response buffer made of the shared test records plus one error-flags record.
 * The test checks the value text, unit, name, storage and tariff that MBusHelpClass produces for
 * each record.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using TalleRa.ES_Device_Communication;
using Xunit;

namespace TalleRa.Tests
{
    public class MBusRecordTests
    {
        [Fact]
        public void RecordsOfEachDataCodingGiveValuesAndUnits()
        {
            // Values are formatted with the current culture; the invariant one makes the decimal
            // separator a dot.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            byte[] records = TestData.Hex(TestData.Records + "01 FD 17 85 02 23 06 00 00 16"); // Fehlerflags mit oberstem Bit: Bits, kein Vorzeichen
            MBusHelpClass help = new MBusHelpClass(TestData.Texts());
            // The position is set to the records' length, marking how much of the 512-byte buffer
            // is filled.
            EingangsPuffer buffer = new EingangsPuffer { mabEingangspuffer = new byte[512], msnPufferPosition = (ushort)records.Length };
            Array.Copy(records, buffer.mabEingangspuffer, records.Length);

            help.Protokoll_REQ_UD2_Auswerten(buffer);
            Datensatz_obj[] d = help.getDatensaetze_obj();

            string[] values = d.Select(x => x.Value).ToArray();
            Assert.Equal(new[] { "1234.567", "123456.78", "77.9", "-5", "123.456", "0.05", "1099511627777", "-2",
                "25", "1234", "123456", "1234567890", "31.12.2024", "15.06.2025 10:30", "10", "1", "00000101", "ABC", "5", "10000101", "6" }, values);
            Assert.Equal(new[] { "kWh", "m³", "°C", "°C", "m³/h", "kW" }, d.Take(6).Select(x => x.Unit));
            Assert.Equal(new[] { "L0", "L1", "L7", "L8" }, d.Take(4).Select(x => x.Name));
            Assert.Equal("L10", d[12].Name);
            Assert.Equal("1", d[12].Storage);
            Assert.Equal("1", d[14].Tariff);
            Assert.Equal("3", d[15].Storage);
            Assert.Equal("L14", d[16].Name);
            Assert.Equal("L3", d[18].Name);
            // The first value, 1234.567, is the raw integer 1234567 multiplied by this factor.
            Assert.Equal(0.001, d[0].Unit_Factor);
        }
    }
}
