/*
 * Drives Generation2 and WaterStar meter classes against scripted serial replies and checks the
 * events they raise. Each test builds a Rig from request -> reply entries and wraps the meter with
 * rig.Watch. It calls one or more meter methods, then reads the results back from the rig, either
 * by event position or by result key. ErrorLog and MonthTable build reply payloads that
 * AssertErrorLog and AssertMonthValues decode back. Those helpers are static and non-private, so
 * other test classes can call them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using TalleRa.Ralbevel_Devices;
using TalleRa.Ralbevel_Devices.DeviceDefinitions;
using Xunit;
using static TalleRa.Tests.TestData;

namespace TalleRa.Tests
{
    public class Generation2Tests
    {
        // Fehlerlog: 10 Eintraege Fehlernummer + Sekunden seit 1980
        public static string ErrorLog()
        {
            // Entry i gets error number 0x10 + i and i days' worth of seconds. Entry 1 is
            // therefore "11" with 86400 s after 1980-01-01, which is 1980-01-02. Entry 10 lands on
            // 1980-01-11, matching AssertErrorLog.
            return string.Concat(Enumerable.Range(1, 10).Select(i => (0x10 + i).ToString("X2") + " " + Le(86400 * i, 4) + " "));
        }

        internal static void AssertErrorLog(object data)
        {
            // The cast throws if the event value is anything other than a list of ERRORLOG, so a
            // wrong result type fails the test here.
            var log = (List<DD_Meter_V01.ERRORLOG>)data;
            Assert.Equal(10, log.Count);
            Assert.Equal("11", log[0].errornumber);
            Assert.Equal(new DateTime(1980, 1, 2), log[0].DateTime);
            Assert.Equal(new DateTime(1980, 1, 11), log[9].DateTime);
        }

        [Fact]
        public void ReadCurrentValuesDecodesEachSelectCode()
        {
            // Fixes the thread culture so the formatted unit strings do not vary with the
            // machine's regional settings.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            using (Rig rig = new Rig(
                Cmd(0, 0, 0, 0x15) + " -> " + RspUd(1, Le(256, 8)),
                Cmd(0, 0, 1, 0x15) + " -> " + RspUd(1, Le(512, 8)),
                Cmd(0, 0, 2, 0x15) + " -> " + RspUd(1, "00 02 F4")))
            {
                Generation2 meter = rig.Watch(new Generation2(rig.MBus));
                string[] answers = new string[3];
                for (byte select = 0; select < 3; select++)
                {
                    // Every select code has its own scripted request and payload; events are
                    // numbered from 1, so the answer to select s is event s + 1.
                    meter.ReadCurrentValues(1, select);
                    answers[select] = (string)rig.Event(select + 1).Value;
                }
                Assert.Equal(new[] { "16 Wh", "2 l", "8 ppl" }, answers);
            }
        }

        [Fact]
        public void BackupUpdateCalculationsAndBaudRateAreConfirmed()
        {
            // The single wildcard entry answers every request with E5, so all three commands are
            // acknowledged without their bytes being pinned here; the request check at the end
            // pins them instead.
            using (Rig rig = new Rig("* -> E5"))
            {
                Generation2 meter = rig.Watch(new Generation2(rig.MBus));
                meter.Backup(1);
                Assert.Equal(new KeyValuePair<int, object>(Generation2.BACKUP, "CONFIRMED"), rig.Event(1));
                meter.UpdateCalculations(1);
                Assert.Equal(new KeyValuePair<int, object>(Generation2.UPDATECALC, "CONFIRMED"), rig.Event(2));
                meter.SetBaudRate(1, 9600);
                Assert.Equal(new KeyValuePair<int, object>(Generation2.SETBAUDRATE, "CONFIRMED"), rig.Event(3));
                // Backup and UpdateCalculations go out in the short Cmd form, while SetBaudRate(1,
                // 9600) is sent as a different frame with its own bytes.
                Assert.Equal(new[] { Cmd(0, 0, 0, 0x08), Cmd(0, 0, 0, 0x09), Frame("53 01 BD") }, rig.Requests());
            }
        }

        [Fact]
        public void ErrorLogByTelegram()
        {
            using (Rig rig = new Rig(Cmd(0, 0, 0, 0x40) + " -> " + RspUd(1, ErrorLog())))
            {
                Generation2 meter = rig.Watch(new Generation2(rig.MBus));
                meter.ReadErrorLogTelegramm(1);
                AssertErrorLog(rig.EventOf(Generation2.READERRORLOGTELEGRAM));
            }
        }

        [Fact]
        public void EepromReadHandsOnThePayload()
        {
            using (Rig rig = new Rig(Eeprom(0x0102, 4) + " -> " + RspUd(1, "DE AD BE EF")))
            {
                Generation2 meter = rig.Watch(new Generation2(rig.MBus));
                meter.EEPROMRead(1, 0x0102, 4);
                // The event value is the raw payload, compared byte for byte without decoding.
                Assert.Equal(Hex("DE AD BE EF"), rig.EventOf(Generation2.EEPROMREAD));
            }
        }

        [Fact]
        public void NowaMeasurementStartsReadsAndStops()
        {
            // T1, T2, Volumen, Energie, Volumen-Rest, Energie-Rest, k*dt, IWRT-Mantisse, IWRT-Exponent
            string nowa = Le(2500, 2) + " " + Le(2000, 2) + " " + Le(123456, 4) + " " + Le(654321, 4) + " " + Le(7, 2) + " " + Le(8, 2) + " " + Le(99999, 4) + " " + Le(300, 2) + " FE";
            // Start, read and stop are scripted as 0x0A, 0x13 and 0x0B. The test never calls a
            // read method, so StartNOWA must follow its own confirmation with the 0x13 read that
            // raises READNOWA.
            using (Rig rig = new Rig(
                Cmd(1, 0, 0, 0x0A) + " -> E5",
                Cmd(0, 0, 0, 0x13) + " -> " + RspUd(1, nowa),
                Cmd(0, 0, 0, 0x0B) + " -> E5"))
            {
                Generation2 meter = rig.Watch(new Generation2(rig.MBus));
                meter.StartNOWA(1, 1, 0);
                Assert.Equal("CONFIRMED", rig.EventOf(Generation2.STARTNOWA));
                var values = (DD_Meter_V01.NOWA)rig.EventOf(Generation2.READNOWA);
                Assert.Equal(2500, values.T1);
                Assert.Equal(2000, values.T2);
                Assert.Equal(123456u, values.Volume);
                Assert.Equal(654321u, values.Energy);
                // The volume rest of 7 is not checked; Energy_Rest must be 8, which pins the field
                // order after the two totals.
                Assert.Equal(8, values.Energy_Rest);
                Assert.Equal(99999u, values.k_mal_delta_t);
                Assert.Equal(300, values.IWRT_Man);
                // The trailing FE is taken as a signed byte, giving the exponent -2.
                Assert.Equal(-2, values.IWRT_Exp);
                meter.StopNOWA(1);
                Assert.Equal("CONFIRMED", rig.EventOf(Generation2.STOPNOWA));
            }
        }
    }

    public class WaterStarTests
    {
        // 2 Stichtage + 18 Monate: Datum (Typ G, Jahr ab 2000) und Volumen
        public static string MonthTable()
        {
            // With type G dates, 1F 3C gives day 0x1F = 31, month 0x3C & 0x0F = 12 and year bits 3
            // << 3 | 0 = 24, so 2024-12-31. Likewise 1E 36 gives 2024-06-30, and 3C 32 gives
            // 2025-02-28 for every monthly entry.
            return "1F 3C " + Le(1000, 4) + " 1E 36 " + Le(900, 4) + " " + string.Concat(Enumerable.Range(1, 18).Select(i => "3C 32 " + Le(i * 10, 4) + " "));
        }

        internal static void AssertMonthValues(DD_Meter_V01.MonthValues mv)
        {
            Assert.Equal(new DateTime(2024, 12, 31), mv.stichtagswerte[0].Date);
            Assert.Equal(1000, mv.stichtagswerte[0].Volume);
            Assert.Equal(new DateTime(2024, 6, 30), mv.stichtagswerte[1].Date);
            Assert.Equal(Enumerable.Range(1, 18).Select(i => i * 10.0), mv.values.Select(v => v.Volume));
            Assert.Equal(new DateTime(2025, 2, 28), mv.values[17].Date);
            Assert.Equal(new[] { 1, 2 }, mv.stichtagswerte.Select(v => v.Line));
            Assert.Equal(Enumerable.Range(1, 18), mv.values.Select(v => v.Line));
        }

        [Fact]
        public void MonthValuesFromEeprom()
        {
            // Two EEPROM reads are scripted: the table block at 400 (the reply has an extra 00
            // after the table) and a two-byte read at 32 whose 05 00 must become volume_unit 5.
            using (Rig rig = new Rig(Eeprom(400, 121) + " -> " + RspUd(1, MonthTable() + "00"), Eeprom(32, 2) + " -> " + RspUd(1, "05 00")))
            {
                WaterStar meter = rig.Watch(new WaterStar(rig.MBus));
                meter.ReadMonthValues(1);
                var mv = (DD_Meter_V01.MonthValues)rig.EventOf(WaterStar.READMONTHVALUES);
                AssertMonthValues(mv);
                Assert.Equal(5, mv.volume_unit);
            }
        }

        [Fact]
        public void MonthValuesByTelegram()
        {
            using (Rig rig = new Rig(Cmd(0, 0, 0, 0x4F) + " -> " + RspUd(1, MonthTable())))
            {
                WaterStar meter = rig.Watch(new WaterStar(rig.MBus));
                meter.ReadMonthValuesTelegram(1);
                AssertMonthValues((DD_Meter_V01.MonthValues)rig.EventOf(WaterStar.READMONTHVALUESTELEGRAM));
            }
        }

        [Fact]
        public void SerialNumberAndErrorLog()
        {
            using (Rig rig = new Rig(Checks.SerialAndErrorLogScript(46)))
            {
                Checks.SerialAndErrorLog(rig, rig.Watch(new WaterStar(rig.MBus)), WaterStar.READSERIALNO, WaterStar.READERRORLOG, 12345678);
            }
        }
    }
}
