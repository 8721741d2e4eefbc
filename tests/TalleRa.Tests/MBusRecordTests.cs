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
        public static string[] Texts()
        {
            return Enumerable.Range(0, 40).Select(i => "L" + i).ToArray();
        }

        public static byte[] Hex(string hex)
        {
            return hex.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(h => Convert.ToByte(h, 16)).ToArray();
        }

        // Datensaetze jeder Datencodierung, wie sie nach dem 12-Byte-Kopf eines RSP_UD stehen
        public const string Records =
            "04 03 87 D6 12 00 " +          // 32 Bit: Energie 1234567 Wh -> 1234.567 kWh
            "0C 14 78 56 34 12 " +          // 8 BCD: Volumen 12345678 * 0.01 m³
            "02 5A 0B 03 " +                // 16 Bit: Vorlauf 779 * 0.1 °C
            "01 5F FB " +                   // 8 Bit: Ruecklauf -5 °C
            "03 3B 40 E2 01 " +             // 24 Bit: Durchfluss 123456 * 0.001 m³/h
            "05 2B 00 00 48 42 " +          // Real: Leistung 50 W -> 0.05 kW
            "06 22 01 00 00 00 00 01 " +    // 48 Bit: 0x010000000001 h
            "07 22 FE FF FF FF FF FF FF FF " + // 64 Bit: -2 h
            "09 5B 25 " +                   // 2 BCD
            "0A 5F 34 12 " +                // 4 BCD
            "0B 22 56 34 12 " +             // 6 BCD
            "0E 78 90 78 56 34 12 00 " +    // 12 BCD: Fabrikationsnummer
            "42 6C 1F 3C " +                // Speicher 1, Typ G: 31.12.2024
            "04 6D 1E 0A 2F 36 " +          // Typ F: 15.06.2025 10:30
            "84 10 03 10 27 00 00 " +       // DIFE Tarif 1: 10 kWh
            "C4 01 03 E8 03 00 00 " +       // DIFE Speicher 3: 1 kWh
            "02 FD 17 05 00 " +             // Fehlerflags
            "0D 78 03 43 42 41 ";           // variable Laenge: "ABC"

        [Fact]
        public void RecordsOfEachDataCodingGiveValuesAndUnits()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            byte[] records = Hex(Records + "00 16");
            MBusHelpClass help = new MBusHelpClass(Texts());
            EingangsPuffer buffer = new EingangsPuffer { mabEingangspuffer = new byte[512], msnPufferPosition = (ushort)records.Length };
            Array.Copy(records, buffer.mabEingangspuffer, records.Length);

            help.Protokoll_REQ_UD2_Auswerten(buffer);
            Datensatz_obj[] d = help.getDatensaetze_obj();

            string[] values = d.Select(x => x.Value).ToArray();
            Assert.Equal(new[] { "1234.567", "123456.78", "77.9", "-5", "123.456", "0.05", "1099511627777", "-2",
                "25", "1234", "123456", "1234567890", "31.12.2024", "15.06.2025 10:30", "10", "1", "00000101", "ABC" }, values);
            Assert.Equal(new[] { "kWh", "m³", "°C", "°C", "m³/h", "kW" }, d.Take(6).Select(x => x.Unit));
            Assert.Equal(new[] { "L0", "L1", "L7", "L8" }, d.Take(4).Select(x => x.Name));
            Assert.Equal("L10", d[12].Name);
            Assert.Equal("1", d[12].Storage);
            Assert.Equal("1", d[14].Tariff);
            Assert.Equal("3", d[15].Storage);
            Assert.Equal("L14", d[16].Name);
        }
    }
}
