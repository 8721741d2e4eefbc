/*
 * Drives the SENSOSTAR2_MID_2 and SensoStar2C meter classes against scripted request-and-reply
 * pairs and checks what each read delivers. Each test builds a Rig from "request -> reply"
 * strings, wraps a new meter on rig.MBus with rig.Watch, starts one read and fetches the resulting
 * object with rig.EventOf for that read's state constant. Month lines and tariff rows come from
 * MidData. The month checks are shared through SensoStar2Tests.AssertMonths, so both devices are
 * held to the same expected values. The two classes differ in script addresses and in how many
 * months and parts they read.
 */
using System.Linq;
using TalleRa.Ralbevel_Devices;
using TalleRa.Ralbevel_Devices.DeviceDefinitions;
using Xunit;
using static TalleRa.Tests.TestData;

namespace TalleRa.Tests
{
    /// <summary>
    /// SENSOSTAR2_MID_2 gets 18 months, either over the seven EEPROM reads of MidData or over five
    /// telegram parts.
    /// </summary>
    public class SensoStar2Mid2Tests
    {
        [Fact]
        public void ErrorLogAndSerialNumber()
        {
            // The script argument 138 is the same value the SensoStar2wmbus family test uses,
            // while SensoStar2C passes 134.
            using (Rig rig = new Rig(Checks.SerialAndErrorLogScript(138)))
            {
                Checks.SerialAndErrorLog(rig, rig.Watch(new SENSOSTAR2_MID_2(rig.MBus)), SENSOSTAR2_MID_2.READSERIALNO, SENSOSTAR2_MID_2.READERRORLOG, "12345678");
            }
        }

        [Fact]
        public void MonthValuesOverEepromStartWithTheTariffTableAt1000()
        {
            // Table 1 holds the two reference-date lines and months 1 to 8, and table 2 holds
            // months 9 to 18. 114 and 170 are this meter's units and settings addresses, and the
            // tariff rows come from the reads at 1000 that SevenEepromReads fixes.
            using (Rig rig = new Rig(MidData.SevenEepromReads(MidData.Stichtage() + MidData.Months(1, 9), MidData.Months(9, 19), 114, 170, 10)))
            {
                SENSOSTAR2_MID_2 meter = rig.Watch(new SENSOSTAR2_MID_2(rig.MBus));
                meter.ReadMonthValues(1);
                var mv = (DD_Meter_V01.MonthValues)rig.EventOf(SENSOSTAR2_MID_2.READMONTHVALUES);
                SensoStar2Tests.AssertMonths(mv);
                MidData.AssertTariffs(mv);
                // Beyond the shared month and tariff checks, only TAR_Level2 is checked here, and
                // it comes from the settings read at 170.
                Assert.Equal(2000, mv.TAR_Level2);
            }
        }

        [Fact]
        public void MonthValuesByTelegramInFiveParts()
        {
            using (Rig rig = new Rig(MidData.FivePartTelegram()))
            {
                SENSOSTAR2_MID_2 meter = rig.Watch(new SENSOSTAR2_MID_2(rig.MBus));
                meter.ReadMonthValuesTelegram(1);
                var mv = (DD_Meter_V01.MonthValues)rig.EventOf(SENSOSTAR2_MID_2.READMONTHVALUESTELEGRAM);
                SensoStar2Tests.AssertMonths(mv);
                MidData.AssertTariffs(mv);
            }
            // die Antwort auf Teil 2 geht verloren: der Wiederholungstimer fragt ihn erneut
            string[] parts = MidData.FivePartTelegram();
            // Dropping index 1 leaves no reply for the second part's request, so the meter has to
            // time out on it and ask again.
            using (Rig rig = new Rig(parts.Where((part, i) => i != 1).ToArray()))
            {
                SENSOSTAR2_MID_2 meter = rig.Watch(new SENSOSTAR2_MID_2(rig.MBus));
                meter.ReadMonthValuesTelegram(1);
                // Polls up to 200 times at 20 ms, about 4 s, until two requests are recorded: part
                // 1 answered and part 2 sent without an answer.
                for (int i = 0; i < 200 && rig.Requests().Count < 2; i++) System.Threading.Thread.Sleep(20);
                // Loading the full five-part script now lets the repeated part-2 request find its
                // reply, so the read can go on to the tariff parts.
                rig.Device.Load(parts);
                // The longer 15000 wait leaves room for the retry timer to fire before the part is
                // asked again.
                var mv = (DD_Meter_V01.MonthValues)rig.EventOf(SENSOSTAR2_MID_2.READMONTHVALUESTELEGRAM, 15000);
                SensoStar2Tests.AssertMonths(mv);
                // Six requests are the five parts plus exactly one repeat of part 2. A second
                // repeat, or a restart from part 1, would change this count.
                Assert.Equal(6, rig.Requests().Count);
            }
        }

        [Fact]
        public void ImpulseInputAndTariffSettings()
        {
            // Impulse settings are scripted at 176 and tariff settings at 170, the same settings
            // address the month-value read uses.
            using (Rig rig = new Rig(Checks.ImpulseScript(176).Concat(new[] { Checks.TariffScript(170) }).ToArray()))
            {
                SENSOSTAR2_MID_2 meter = rig.Watch(new SENSOSTAR2_MID_2(rig.MBus));
                Checks.Impulses(rig, () => meter.ReadImpulsInputSettings(1), SENSOSTAR2_MID_2.READIMPULSSETTINGS);
                Checks.Tariff(rig, () => meter.ReadReadtarifSettings(1), SENSOSTAR2_MID_2.READTARIFFSETTINGS);
            }
        }
    }

    /// <summary>
    /// SensoStar2C keeps 24 months, so it needs three month reads and three tariff reads instead of
    /// two and three.
    /// </summary>
    public class SensoStar2CTests
    {
        // Monate 1..24: Volumen i, Tarife 100+i...
        private static void Assert24(DD_Meter_V01.MonthValues mv)
        {
            // The first reference-date line built by MidData.Stichtage carries volume 1000. Month
            // i carries volume i, and tariff row i carries 100+i and 400+i.
            Assert.Equal(1000, mv.stichtagswerte[0].Volume);
            // Assert.Equal on sequences also compares length, so exactly 24 month entries must be
            // decoded.
            Assert.Equal(Enumerable.Range(1, 24).Select(i => (double)i), mv.values.Select(v => v.Volume));
            Assert.Equal(Enumerable.Range(0, 24).Select(i => 100.0 + i), mv.values.Select(v => v.Tariff1));
            Assert.Equal(Enumerable.Range(0, 24).Select(i => 400.0 + i), mv.values.Select(v => v.Impulscounter2));
            // 98 is tariff row −2, the first row of the tariff data.
            Assert.Equal(98, mv.stichtagswerte[0].Tariff1);
        }

        [Fact]
        public void ErrorLogAndSerialNumber()
        {
            using (Rig rig = new Rig(Checks.SerialAndErrorLogScript(134)))
            {
                Checks.SerialAndErrorLog(rig, rig.Watch(new SensoStar2C(rig.MBus)), SensoStar2C.READSERIALNO, SensoStar2C.READERRORLOG, "12345678");
            }
        }

        [Fact]
        public void MonthValuesOf24Months()
        {
            // The starts 400, 540 and 680 follow on from each other by the previous length: 140
            // bytes for the reference lines and months 1 to 8, 140 for months 9 to 18, and 85 for
            // months 19 to 24. The tariff reads at 1000, 1144 and 1288 carry 9, 9 and 8 rows of 16
            // bytes, which are rows −2 to 23.
            using (Rig rig = new Rig(
                Eeprom(400, 140) + " -> " + RspUd(1, MidData.Stichtage() + MidData.Months(1, 9)),
                Eeprom(540, 140) + " -> " + RspUd(1, MidData.Months(9, 19)),
                Eeprom(680, 85) + " -> " + RspUd(1, MidData.Months(19, 25)),
                Eeprom(1000, 144) + " -> " + RspUd(1, MidData.Tariffs(-2, 7)),
                Eeprom(1144, 144) + " -> " + RspUd(1, MidData.Tariffs(7, 16)),
                Eeprom(1288, 128) + " -> " + RspUd(1, MidData.Tariffs(16, 24)),
                Eeprom(114, 4) + " -> " + RspUd(1, "03 00 05 00"),
                Eeprom(163, 10) + " -> " + RspUd(1, "01 02 E8 03 D0 07 0A 0B 0C 0D")))
            {
                SensoStar2C meter = rig.Watch(new SensoStar2C(rig.MBus));
                meter.ReadMonthValues(1);
                Assert24((DD_Meter_V01.MonthValues)rig.EventOf(SensoStar2C.READMONTHVALUES));
            }
        }

        [Fact]
        public void MonthValuesByTelegramInSixParts()
        {
            // Rows −2 to 23 are 26 rows of 16 bytes, 416 bytes, split as 140 + 140 + 136. 140 is
            // not a multiple of 16, so rows straddle the parts and the decoder has to join them.
            string[] tariffs = MidData.Split(MidData.Tariffs(-2, 24), 140, 140, 136);
            // The third argument runs from 0 to 5 over the six requests: three month parts, then
            // three tariff parts.
            using (Rig rig = new Rig(
                Cmd(0, 0, 0, 0x4F) + " -> " + RspUd(1, MidData.Stichtage() + MidData.Months(1, 9)),
                Cmd(0, 0, 1, 0x4F) + " -> " + RspUd(1, MidData.Months(9, 19)),
                Cmd(0, 0, 2, 0x4F) + " -> " + RspUd(1, MidData.Months(19, 25)),
                Cmd(0, 0, 3, 0x4F) + " -> " + RspUd(1, tariffs[0]),
                Cmd(0, 0, 4, 0x4F) + " -> " + RspUd(1, tariffs[1]),
                Cmd(0, 0, 5, 0x4F) + " -> " + RspUd(1, tariffs[2])))
            {
                SensoStar2C meter = rig.Watch(new SensoStar2C(rig.MBus));
                meter.ReadMonthValuesTelegram(1);
                Assert24((DD_Meter_V01.MonthValues)rig.EventOf(SensoStar2C.READMONTHVALUESTELEGRAM));
            }
        }

        [Fact]
        public void ImpulseInputTariffSettingsAndTelegramMode()
        {
            // A third step answers, with E5, a request built with 2, which is the mode passed to
            // SetTelegramMode below.
            using (Rig rig = new Rig(Checks.ImpulseScript(169).Concat(new[] { Checks.TariffScript(163), Cmd(0, 0, 2, 0x1D) + " -> E5" }).ToArray()))
            {
                SensoStar2C meter = rig.Watch(new SensoStar2C(rig.MBus));
                Checks.Impulses(rig, () => meter.ReadImpulsInputSettings(1), SensoStar2C.READIMPULSSETTINGS);
                Checks.Tariff(rig, () => meter.ReadReadtarifSettings(1), SensoStar2C.READTARIFFSETTINGS);
                meter.SetTelegramMode(1, 2);
                // The single E5 reply is reported as the string CONFIRMED under SETTELEGRAMMODE.
                Assert.Equal("CONFIRMED", rig.EventOf(SensoStar2C.SETTELEGRAMMODE));
            }
        }
    }
}
