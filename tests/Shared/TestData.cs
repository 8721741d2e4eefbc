using System;
using System.Linq;

namespace TalleRa.Tests
{
    // Gemeinsame Testdaten der Mono- und der seriellen Tests
    public static class TestData
    {
        public static string[] Texts()
        {
            return Enumerable.Range(0, 40).Select(i => "L" + i).ToArray();
        }

        public static byte[] Hex(string hex)
        {
            return hex.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(h => Convert.ToByte(h, 16)).ToArray();
        }

        // M-Bus Langtelegramm 68 L L 68 C A CI ... CS 16
        public static string Frame(string body)
        {
            byte[] b = Hex(body);
            int cs = b.Sum(x => (int)x) & 0xFF;
            return string.Format("68 {0:X2} {0:X2} 68 {1} {2:X2} 16", b.Length, body, cs);
        }

        // Kommando 68 08 08 68 53 01 51 0F p1 p2 p3 CMD CS 16 (EEPROM lesen: p1 p2 = Adresse LE, p3 = Anzahl, CMD 00)
        public static string Cmd(int p1, int p2, int p3, int cmd)
        {
            return Frame(string.Format("53 01 51 0F {0:X2} {1:X2} {2:X2} {3:X2}", p1, p2, p3, cmd));
        }

        public static string Eeprom(int address, int count)
        {
            return Cmd(address & 0xFF, address >> 8, count, 0);
        }

        // Little-Endian-Bytes eines Werts
        public static string Le(long value, int bytes)
        {
            return string.Join(" ", Enumerable.Range(0, bytes).Select(i => ((value >> (8 * i)) & 0xFF).ToString("X2")));
        }

        // RSP_UD: C=08, CI=72, Kopf ID 12345678, Hersteller EFE, Version 01, Medium 04, ACC 01, ST 00, SIG 0000
        public static string RspUd(byte address, string records)
        {
            return Frame(string.Format("08 {0:X2} 72 78 56 34 12 C5 14 01 04 01 00 00 00 {1}", address, records));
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
            "0D 78 03 43 42 41 " +          // variable Laenge: "ABC"
            "02 23 05 00 ";                 // Einschaltdauer 5 d
    }
}
