using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using TalleRa.Ralbevel_Devices;
using TalleRa.Ralbevel_Devices.DeviceDefinitions;
using Xunit;
using static TalleRa.Tests.TestData;

namespace TalleRa.Tests
{
    public class SensoStarCTests
    {
        // Datum (Typ G) + Volumen, Waerme, Kaelte
        internal static string Line(string date, int n)
        {
            // One 14-byte line holds 2 date bytes, then volume n, heat 2·n and cold 3·n as 4-byte
            // little-endian values; this is why values[17], with n = 18, has heat 36.
            return date + " " + Le(n, 4) + " " + Le(n * 2, 4) + " " + Le(n * 3, 4) + " ";
        }

        [Fact]
        public void MonthValuesFromThreeEepromReadsWithUnits()
        {
            // The first reply starts with two due-date lines, 1F 3C (31.12.2024) and 1E 36, before
            // the monthly lines.
            string first = Line("1F 3C", 1000) + Line("1E 36", 900) + string.Concat(Enumerable.Range(1, 9).Select(i => Line("3C 32", i)));
            string second = string.Concat(Enumerable.Range(9, 10).Select(i => Line("3C 32", i)));
            // The third script line answers the 4 bytes at EEPROM 114 with 03 00 05 00, which are
            // expected as volume unit 3 and energy unit 5.
            using (Rig rig = new Rig(
                Eeprom(400, 140) + " -> " + RspUd(1, first),
                Eeprom(540, 141) + " -> " + RspUd(1, second),
                Eeprom(114, 4) + " -> " + RspUd(1, "03 00 05 00")))
            {
                SensoStarC meter = rig.Watch(new SensoStarC(rig.MBus));
                meter.ReadMonthValues(1);
                var mv = (DD_Meter_V01.MonthValues)rig.EventOf(SensoStarC.READMONTHVALUES);
                Assert.Equal(new DateTime(2024, 12, 31), mv.stichtagswerte[0].Date);
                Assert.Equal(new[] { 1000.0, 2000.0, 3000.0 }, new[] { mv.stichtagswerte[0].Volume, mv.stichtagswerte[0].Heatenergy, mv.stichtagswerte[0].Coldenergy });
                Assert.Equal(Enumerable.Range(1, 18).Select(i => (double)i), mv.values.Select(v => v.Volume));
                Assert.Equal(36.0, mv.values[17].Heatenergy);
                Assert.Equal(3, mv.volume_unit);
                Assert.Equal(5, mv.energy_unit);
            }
        }

        [Fact]
        public void SerialNumberAndErrorLog()
        {
            // The serial number sits at EEPROM 134; the error-log expectations come from Checks.
            using (Rig rig = new Rig(Checks.SerialAndErrorLogScript(134)))
            {
                Checks.SerialAndErrorLog(rig, rig.Watch(new SensoStarC(rig.MBus)), SensoStarC.READSERIALNO, SensoStarC.READERRORLOG, "12345678");
            }
        }
    }

    public class FamModularisTests
    {
        [Fact]
        public void SerialNumber()
        {
            using (Rig rig = new Rig(Eeprom(43, 4) + " -> " + RspUd(1, "78 56 34 12")))
            {
                FAM_Modularis fam = rig.Watch(new FAM_Modularis(rig.MBus));
                fam.ReadSerialNo(1);
                Assert.Equal("12345678", rig.EventOf(FAM_Modularis.READSERIALNO));
            }
        }

        [Fact]
        public void ParametersWithAndWithoutManufacturerCode()
        {
            // The reply carries serial 12345678, volume 1000, medium 16 hex, IWRT mantissa 300 and
            // exponent FE (-2). Without the optional tail, the expected manufacturer bytes C5 14
            // equal those in the RspUd header, and the version is 0.
            string parameters = Le(12345678, 4) + " " + Le(1000, 4) + " 16 " + Le(300, 2) + " FE";
            foreach (string tail in new[] { " A7 32 05", "" })
            {
                using (Rig rig = new Rig(Cmd(0, 0, 0, 0x53) + " -> " + RspUd(1, parameters + tail)))
                {
                    FAM_Modularis fam = rig.Watch(new FAM_Modularis(rig.MBus));
                    fam.ReadParameters(1);
                    var p = (DD_FAMMod.Parameters)rig.EventOf(FAM_Modularis.READPARAMETERS);
                    Assert.Equal(12345678u, p.SerialNo);
                    Assert.Equal(1000ul, p.Volume);
                    Assert.Equal(0x16, p.Medium);
                    Assert.Equal(300, p.IWRT_Man);
                    Assert.Equal(-2, p.IWRT_Exp);
                    Assert.Equal(tail == "" ? new byte[] { 0xC5, 0x14, 0 } : new byte[] { 0xA7, 0x32, 5 },
                        new[] { p.ManufacturerCode_WZ[0], p.ManufacturerCode_WZ[1], p.MeterVersionNumber_WZ });
                }
            }
        }

        [Fact]
        public void PasswordCommandsAreConfirmed()
        {
            using (Rig rig = new Rig("* -> E5"))
            {
                FAM_Modularis fam = rig.Watch(new FAM_Modularis(rig.MBus));
                fam.ResetManufacturerSettings(1, 0x11223344);
                Assert.Equal("E5", rig.EventOf(FAM_Modularis.RESETMANUFACTURERSETTINGS));
                fam.ClearErrorLog(1, 0x11223344);
                Assert.Equal("E5", rig.EventOf(FAM_Modularis.CLEARERRORLOG));
                fam.GetRTCTime(1);
                Assert.Equal("E5", rig.EventOf(FAM_Modularis.GETRTCTIME));
                // The password 0x11223344 is sent little-endian as 44 33 22 11, after 00 00 02 53
                // and 00 00 03 53. The GetRTCTime request only has to contain 00 00 04 53.
                Assert.Contains("00 00 02 53 44 33 22 11", rig.Requests()[0]);
                Assert.Contains("00 00 03 53 44 33 22 11", rig.Requests()[1]);
                Assert.Contains("00 00 04 53", rig.Requests()[2]);
            }
        }

        [Fact]
        public void ParameterLogIsReadInTwoPartsAndReportedOnce()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            // Position, dann je Eintrag: Sekunden, Seriennummer, Volumen, IWRT (Mantisse, Exponent), Medium
            Func<int, string> entry = i => Le(86400 * i, 4) + " " + Le(1000 + i, 4) + " " + Le(i * 10, 4) + " " + Le(3, 2) + " 01 16 ";
            using (Rig rig = new Rig(
                Eeprom(851, 81) + " -> " + RspUd(1, "05 " + string.Concat(Enumerable.Range(1, 5).Select(entry))),
                Eeprom(932, 80) + " -> " + RspUd(1, string.Concat(Enumerable.Range(6, 5).Select(entry)))))
            {
                FAM_Modularis fam = rig.Watch(new FAM_Modularis(rig.MBus));
                fam.ReadParamLog(1);
                var log = (DD_Meter_V01.PARAMLOGLIST)rig.EventOf(FAM_Modularis.READPARAMLOG);
                Assert.Equal(Enumerable.Range(1, 10).Select(i => (1000 + i).ToString()), log.list.Select(l => l.SerialNo));
                // Entry 10, at 864000 seconds, is ten days after 01/01/1980. Medium 16 hex is
                // expected in decimal as 22.
                Assert.Equal("01/11/1980   00:00:00", log.list[9].DateTime);
                Assert.Equal("6.0", log.list[0].IWRT);
                Assert.Equal("22", log.list[0].Medium);

                // eine spaetere, nicht angeforderte Antwort ist kein zweites Parameterlog
                rig.Device.Send(Hex(RspUd(1, "00 00 00 00")));
                Thread.Sleep(500);
                lock (rig.Events) Assert.Single(rig.Events, e => e.Key == FAM_Modularis.READPARAMLOG);
            }
        }

        [Fact]
        public void PowerOnAndManipulationLogs()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            // One position byte and ten 5-byte entries (seconds, state) make 51 bytes. The
            // manipulation log starts right after, at 1012 + 51 = 1063, and the same data serves
            // both logs.
            string log = "00 " + string.Concat(Enumerable.Range(1, 10).Select(i => Le(86400 * i, 4) + " " + i.ToString("X2") + " "));
            using (Rig rig = new Rig(Eeprom(1012, 51) + " -> " + RspUd(1, log), Eeprom(1063, 51) + " -> " + RspUd(1, log)))
            {
                FAM_Modularis fam = rig.Watch(new FAM_Modularis(rig.MBus));
                fam.ReadPutOnLog(1);
                var powerOn = (DD_Meter_V01.PUTONLOGLIST)rig.EventOf(FAM_Modularis.READPUTONLOG);
                Assert.Equal(Enumerable.Range(1, 10).Select(i => i.ToString()), powerOn.list.Select(l => l.State));
                Assert.Equal("01/02/1980   00:00:00", powerOn.list[0].DateTime);
                fam.ReadManipulationLog(1);
                var manipulation = (DD_Meter_V01.PUTONLOGLIST)rig.EventOf(FAM_Modularis.READMANIPULATIONLOG);
                Assert.Equal("10", manipulation.list[9].State);
            }
        }

        [Fact]
        public void MonthValuesByTelegramInFourParts()
        {
            // lines(from, to) gives one 6-byte line (Typ G date 3C 32 and a 4-byte volume) for
            // each i from "from" to to-1. The four parts carry 22, 24, 24 and 2 lines, giving the
            // 72 expected volumes 0 to 71.
            Func<int, int, string> lines = (from, to) => string.Concat(Enumerable.Range(from, to - from).Select(i => "3C 32 " + Le(i, 4) + " "));
            using (Rig rig = new Rig(
                Cmd(0, 0, 0, 0x4F) + " -> " + RspUd(1, "1F 3C " + Le(1000, 4) + " 1E 36 " + Le(900, 4) + " " + lines(0, 22)),
                Cmd(0, 0, 1, 0x4F) + " -> " + RspUd(1, lines(22, 46)),
                Cmd(0, 0, 2, 0x4F) + " -> " + RspUd(1, lines(46, 70)),
                Cmd(0, 0, 3, 0x4F) + " -> " + RspUd(1, lines(70, 72) + "07")))
            {
                FAM_Modularis fam = rig.Watch(new FAM_Modularis(rig.MBus));
                fam.ReadMonthValuesTelegram(1);
                var mv = (DD_Meter_V01.MonthValues)rig.EventOf(FAM_Modularis.READMONTHVALUESTELEGRAM);
                Assert.Equal(1000, mv.stichtagswerte[0].Volume);
                // Due date 1E 36 is expected as 30.06.2024.
                Assert.Equal(new DateTime(2024, 6, 30), mv.stichtagswerte[1].Date);
                Assert.Equal(Enumerable.Range(0, 72).Select(i => (double)i), mv.values.Select(v => v.Volume));
                Assert.Equal(new DateTime(2025, 2, 28), mv.values[71].Date);
                var steps = rig.Events.Where(e => e.Key == Generation1.STEP).Select(e => string.Join("/", (byte[])e.Value));
                Assert.Equal(new[] { "1/4", "2/4", "3/4", "4/4" }, steps);
            }
        }

        [Fact]
        public void WriteParametersInThreeFrames()
        {
            // Serial 12345678 is expected as 4E 61 BC 00 and volume 1000 as E8 03 in the first
            // frame. Medium, mantissa 300 (2C 01) and exponent FE follow in the second frame, and
            // manufacturer code and version in the third. Each checked part starts with the
            // password 44 33 22 11.
            var p = new DD_FAMMod.Parameters { SerialNo = 12345678, Volume = 1000, Medium = 0x16, IWRT_Man = 300, IWRT_Exp = -2, ManufacturerCode_WZ = new byte[] { 0xA7, 0x32 }, MeterVersionNumber_WZ = 5 };
            using (Rig rig = new Rig("* -> E5"))
            {
                FAM_Modularis fam = rig.Watch(new FAM_Modularis(rig.MBus));
                fam.WriteParameters(1, 0x11223344, p);
                Assert.Equal("E5", rig.EventOf(FAM_Modularis.WRITEPARAMETERS));
                var steps = rig.Events.Where(e => e.Key == Generation1.STEP).Select(e => string.Join("/", (byte[])e.Value));
                Assert.Equal(new[] { "1/3", "2/3", "3/3" }, steps);
                Assert.Equal(3, rig.Requests().Count);
                Assert.Contains("44 33 22 11 4E 61 BC 00 E8 03 00 00 00", rig.Requests()[0]);
                Assert.Contains("44 33 22 11 16 2C 01 FE", rig.Requests()[1]);
                Assert.Contains("44 33 22 11 A7 32 05", rig.Requests()[2]);
            }
        }
    }
}
