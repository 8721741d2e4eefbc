/*
 * Builds hex reply data for the MID-type SensoStar2 meters and tests SensoStar2_MID against it.
 * MidData composes reference-date lines, month lines and tariff rows into space-separated hex
 * strings, cuts them into telegram parts or EEPROM reads, and checks decoded tariff registers. The
 * other device test classes reuse it. Its builders take half-open ranges, so (from, to) yields
 * rows from through to−1. The tests script each read as a "request -> reply" pair, start one meter
 * call, and compare the object from rig.EventOf, plus the recorded requests where their count or
 * content matters.
 */
using System;
using System.Linq;
using TalleRa.Ralbevel_Devices;
using TalleRa.Ralbevel_Devices.DeviceDefinitions;
using Xunit;
using static TalleRa.Tests.TestData;

namespace TalleRa.Tests
{
    // Monatswerte mit Tarif- und Impulsregistern (SensoStar2_MID, SENSOSTAR2_MID_2, SensoStar2U ...)
    public static class MidData
    {
        // Tarif 1, Tarif 2, Impuls 1, Impuls 2 einer Zeile
        public static string Tariffs(int from, int to)
        {
            // Row i holds 100+i, 200+i, 300+i and 400+i. Each row is 16 bytes, as the 144-byte
            // reads of nine rows show, and the trailing space lets rows and builders be
            // concatenated directly.
            return string.Concat(Enumerable.Range(from, to - from).Select(i => Le(100 + i, 4) + " " + Le(200 + i, 4) + " " + Le(300 + i, 4) + " " + Le(400 + i, 4) + " "));
        }

        // Monatszeilen (Datum 28.02.2025, Volumen i, Waerme 2i, Kaelte 3i)
        public static string Months(int from, int to)
        {
            // Months(1, 9) gives months 1 to 8. Each line is 14 bytes, as the split of month 9
            // into 4 + 10 bytes between TelegramPart1 and TelegramPart2 shows.
            return string.Concat(Enumerable.Range(from, to - from).Select(i => SensoStarCTests.Line("3C 32", i)));
        }

        public static string Stichtage()
        {
            // The two reference lines carry volume 1000, then 900, and Assert24 expects the first
            // of them in stichtagswerte[0].
            return SensoStarCTests.Line("1F 3C", 1000) + SensoStarCTests.Line("1E 36", 900);
        }

        // teilt eine Bytefolge in Telegrammteile der angegebenen Laengen
        public static string[] Split(string hex, params int[] counts)
        {
            // Empty entries are dropped, so the builders' trailing spaces and any doubled spaces
            // do not count as bytes.
            string[] bytes = hex.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            int pos = 0;
            // pos is captured by the lambda and advances as ToArray walks counts in order. If the
            // counts sum to less than the bytes, the rest is dropped; counts past the end give
            // short or empty parts. For example, Tariffs(−2, 18) is 320 bytes, cut into 140, 140
            // and 40.
            return counts.Select(n => { string part = string.Join(" ", bytes.Skip(pos).Take(n)); pos += n; return part; }).ToArray();
        }

        // Teil 1 und 2 der Monatswerte per Telegramm (wie SensoStar2): Stichtage, Monate 1-8, Datum und unteres Volumenwort von Monat 9; Rest von Monat 9, Monate 10-18
        public static string TelegramPart1()
        {
            // Ten full lines are 140 bytes, and 4 more bytes of month 9 bring part 1 to 144, so
            // month 9 is cut inside its line.
            return SensoStarCTests.Line("1F 3C", 1000) + SensoStarCTests.Line("1E 36", 900) + string.Concat(Enumerable.Range(1, 8).Select(i => SensoStarCTests.Line("3C 32", i))) + "3C 32 09 00";
        }

        public static string TelegramPart2()
        {
            // The 10 leading bytes complete month 9. Here 18 and 27 are 2·9 and 3·9, the heat and
            // cold values every month-9 line carries.
            return "00 00 " + Le(18, 4) + " " + Le(27, 4) + " " + string.Concat(Enumerable.Range(10, 9).Select(i => SensoStarCTests.Line("3C 32", i)));
        }

        // Monatswerte ueber sieben EEPROM-Lesungen: zwei Monatstabellen, Tariftabelle ab 1000, Einheiten, Einstellungen
        public static string[] SevenEepromReads(string table1, string table2, int units, int settings, int settingsLength)
        {
            // The three tariff reads carry rows −2 to 17 split at row boundaries (9, 9 and 2
            // rows). The units and settings addresses and the settings length vary by device, for
            // example 114, 170 and 10 for SENSOSTAR2_MID_2.
            return new[] {
                Eeprom(400, 140) + " -> " + RspUd(1, table1),
                Eeprom(540, 141) + " -> " + RspUd(1, table2),
                Eeprom(1000, 144) + " -> " + RspUd(1, Tariffs(-2, 7)),
                Eeprom(1144, 144) + " -> " + RspUd(1, Tariffs(7, 16)),
                Eeprom(1288, 32) + " -> " + RspUd(1, Tariffs(16, 18)),
                Eeprom(units, 4) + " -> " + RspUd(1, "03 00 05 00"),
                Eeprom(settings, settingsLength) + " -> " + RspUd(1, "01 02 E8 03 D0 07 0A 0B 0C 0D") };
        }

        // Monatswerte per Telegramm in fuenf Teilen (Monate, dann die Tariftabelle)
        public static string[] FivePartTelegram()
        {
            // Rows −2 to 17 are 320 bytes cut into 140, 140 and 40, so unlike the SensoStar2_MID
            // telegram test, these parts end inside rows.
            string[] tariffs = Split(Tariffs(-2, 18), 140, 140, 40);
            return new[] {
                Cmd(0, 0, 0, 0x4F) + " -> " + RspUd(1, Stichtage() + Months(1, 9)),
                Cmd(0, 0, 1, 0x4F) + " -> " + RspUd(1, Months(9, 19)),
                Cmd(0, 0, 2, 0x4F) + " -> " + RspUd(1, tariffs[0]),
                Cmd(0, 0, 3, 0x4F) + " -> " + RspUd(1, tariffs[1]),
                Cmd(0, 0, 4, 0x4F) + " -> " + RspUd(1, tariffs[2]) };
        }

        // Stichtage -1 und -2, Monate 0..17
        public static void AssertTariffs(DD_Meter_V01.MonthValues mv)
        {
            // Row −2 supplies the reference-date registers 98, 198, 298 and 398.
            Assert.Equal(new[] { 98.0, 198.0, 298.0, 398.0 }, new[] { mv.stichtagswerte[0].Tariff1, mv.stichtagswerte[0].Tariff2, mv.stichtagswerte[0].Impulscounter1, mv.stichtagswerte[0].Impulscounter2 });
            // Months 0 to 17 must give exactly 18 values, since the sequence comparison also
            // checks length.
            Assert.Equal(Enumerable.Range(0, 18).Select(i => 100.0 + i), mv.values.Select(v => v.Tariff1));
            Assert.Equal(Enumerable.Range(0, 18).Select(i => 400.0 + i), mv.values.Select(v => v.Impulscounter2));
        }
    }

    public class SensoStar2MidTests
    {
        [Fact]
        public void MonthValuesOverSevenEepromReads()
        {
            // Units at 114 and settings at 163 with 10 bytes are the SensoStar2_MID addresses, and
            // the month tables come from SensoStar2Tests.
            using (Rig rig = new Rig(MidData.SevenEepromReads(SensoStar2Tests.FirstTable(), SensoStar2Tests.SecondTable(), 114, 163, 10)))
            {
                SensoStar2_MID meter = rig.Watch(new SensoStar2_MID(rig.MBus));
                meter.ReadMonthValues(1);
                var mv = (DD_Meter_V01.MonthValues)rig.EventOf(SensoStar2_MID.READMONTHVALUES);
                SensoStar2Tests.AssertMonths(mv);
                MidData.AssertTariffs(mv);
                Assert.Equal(5, mv.energy_unit);
                // E8 03 and D0 07 in the settings reply, read low byte first, are the 1000 and
                // 2000 asserted here.
                Assert.Equal(1000, mv.TAR_Level1);
                Assert.Equal(2000, mv.TAR_Level2);
                Assert.Equal(0x0B, mv.impuls_input_Unit_setting_1);
                // Seven requests mean one per scripted read, with no repeats and no extra reads.
                Assert.Equal(7, rig.Requests().Count);
            }
        }

        [Fact]
        public void MonthValuesByTelegramInFiveParts()
        {
            // Month 9 is split across the first two parts, while the three tariff parts end on row
            // boundaries with 9, 9 and 2 rows.
            using (Rig rig = new Rig(
                Cmd(0, 0, 0, 0x4F) + " -> " + RspUd(1, MidData.TelegramPart1()),
                Cmd(0, 0, 1, 0x4F) + " -> " + RspUd(1, MidData.TelegramPart2()),
                Cmd(0, 0, 2, 0x4F) + " -> " + RspUd(1, MidData.Tariffs(-2, 7)),
                Cmd(0, 0, 3, 0x4F) + " -> " + RspUd(1, MidData.Tariffs(7, 16)),
                Cmd(0, 0, 4, 0x4F) + " -> " + RspUd(1, MidData.Tariffs(16, 18))))
            {
                SensoStar2_MID meter = rig.Watch(new SensoStar2_MID(rig.MBus));
                meter.ReadMonthValuesTelegram(1);
                var mv = (DD_Meter_V01.MonthValues)rig.EventOf(SensoStar2_MID.READMONTHVALUESTELEGRAM);
                SensoStar2Tests.AssertMonths(mv);
                MidData.AssertTariffs(mv);
            }
        }

        [Fact]
        public void ImpulseInputAndTariffSettings()
        {
            // SensoStar2_MID reads impulse settings at 169 and tariff settings at 163, the address
            // its month-value settings read also uses.
            using (Rig rig = new Rig(Checks.ImpulseScript(169).Concat(new[] { Checks.TariffScript(163) }).ToArray()))
            {
                SensoStar2_MID meter = rig.Watch(new SensoStar2_MID(rig.MBus));
                Checks.Impulses(rig, () => meter.ReadImpulsInputSettings(1), SensoStar2_MID.READIMPULSSETTINGS);
                Checks.Tariff(rig, () => meter.ReadReadtarifSettings(1), SensoStar2_MID.READTARIFFSETTINGS);
            }
        }

        [Fact]
        public void DeviceParametersAreDelivered()
        {
            // These 24 bytes match the length of the single EEPROM read at 149.
            string par = "34 12 05 00 1F 0C 78 56 34 12 C5 14 01 04 01 02 E8 03 D0 07 0A 0B 0C 0D";
            using (Rig rig = new Rig(Eeprom(149, 24) + " -> " + RspUd(1, par)))
            {
                SensoStar2_MID meter = rig.Watch(new SensoStar2_MID(rig.MBus));
                meter.ReadDeviceParameter(1);
                var p = (DD_SS2.DevParData)rig.EventOf(SensoStar2_MID.READDEVPAR);
                // The leading 34 12 yields 0x1234, so this two-byte field is read low byte first.
                Assert.Equal(0x1234, p.OptoPurse);
                Assert.Equal(5, p.MBu_Adress);
                // IdentificationNumber and ManufacturerCode stay raw bytes in reply order rather
                // than being turned into numbers.
                Assert.Equal(Hex("78 56 34 12"), p.IdentificationNumber);
                Assert.Equal(Hex("C5 14"), p.ManufacturerCode);
                Assert.Equal(1000, p.TAR_Level1);
                Assert.Equal(0x0D, p.IMP_Unit2);
            }
        }

        [Fact]
        public void UserSpecificFrameIsSent()
        {
            byte[] user = Enumerable.Range(1, 16).Select(i => (byte)i).ToArray();
            // The wildcard script answers any request with E5.
            using (Rig rig = new Rig("* -> E5"))
            {
                SensoStar2_MID meter = rig.Watch(new SensoStar2_MID(rig.MBus));
                meter.sendUserspecificFrame(1, user);
                // No event is awaited, so a fixed 600 ms pause gives the frame time to go out
                // before the requests are read.
                System.Threading.Thread.Sleep(600);
                // Single requires exactly one request, and the 16 user bytes must appear in order
                // inside it.
                Assert.Contains("01 02 03 04 05 06 07 08 09 0A 0B 0C 0D 0E 0F 10", rig.Requests().Single());
            }
        }
    }
}
