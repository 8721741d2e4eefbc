/*
 * Checks Generation3-family meter classes (VMT, Generation3, SensoStar2) against scripted replies.
 * The tests cover device-info decoding and configuration writes that are each followed by a backup
 * command. They also cover an energy test that fetches its own result, and SensoStar2 month tables
 * read over EEPROM or by a two-part telegram. Table rows come from SensoStarCTests.Line, and the
 * serial/error-log and telegram data come from the Checks and MidData helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TalleRa.Ralbevel_Devices;
using TalleRa.Ralbevel_Devices.DeviceDefinitions;
using Xunit;
using static TalleRa.Tests.TestData;

namespace TalleRa.Tests
{
    public class Generation3Tests
    {
        [Fact]
        public void DeviceInfoGivesTypeVariantAndMedium()
        {
            // Compared with the identify test, where the variant byte 6 names SENSOSTAR2_MID_2,
            // the third byte 01 here selects SensoStar2_MID; the last byte 04 selects the heat
            // medium text.
            using (Rig rig = new Rig(Cmd(0, 0, 0, 0x52) + " -> " + RspUd(1, "00 00 01 00 04")))
            {
                VMT meter = rig.Watch(new VMT(rig.MBus));
                meter.ReadDeviceInfo(1);
                // The VMT instance reports its result under the Generation3 key.
                var info = (DD_Meter_V01.DeviceInfo)rig.EventOf(Generation3.READDEVICEINFO);
                Assert.Equal("SensoStar2", info.DeviceType);
                Assert.Equal("SensoStar2_MID", info.DeviceVersion);
                Assert.Equal("Heat (Volume measured at return temperature: outlet)", info.MediumCode);
            }
        }

        [Fact]
        public void ImpulseInputsAndTariffAreFollowedByTheBackup()
        {
            using (Rig rig = new Rig("* -> E5"))
            {
                Generation3 meter = rig.Watch(new Generation3(rig.MBus));
                // The key 0x1234 is sent low byte first as 34 12, and 100 and 200 become 64 00 and
                // C8 00. The trailing 1, 0, 0 arguments are not pinned by the Contains check.
                meter.SetImpulseInputs(0x1234, 1, 2, 100, 3, 4, 200, 1, 0, 0);
                // Event 1 is already the backup confirmation, so the write raises no event of its
                // own before the Cmd 0x08 backup that follows it.
                Assert.Equal(new KeyValuePair<int, object>(Generation2.BACKUP, "CONFIRMED"), rig.Event(1));
                meter.SetTariff(0x1234, 1, 500, 2, 1);
                Assert.Equal(new KeyValuePair<int, object>(Generation2.BACKUP, "CONFIRMED"), rig.Event(2));
                List<string> requests = rig.Requests();
                Assert.Contains("34 12 01 1A 01 02 64 00 03 04 C8 00", requests[0]);
                Assert.Equal(Cmd(0, 0, 0, 0x08), requests[1]);
                // 500 appears as F4 01, low byte first.
                Assert.Contains("34 12 02 1B 01 F4 01", requests[2]);
                Assert.Equal(Cmd(0, 0, 0, 0x08), requests[3]);
            }
        }

        [Fact]
        public void ClearOptionRegisterIsConfirmed()
        {
            using (Rig rig = new Rig(Cmd(0x34, 0x12, 3, 0x1C) + " -> E5"))
            {
                Generation3 meter = rig.Watch(new Generation3(rig.MBus));
                meter.ClearOptionRegister(0x1234, 3, 1);
                Assert.Equal("CONFIRMED", rig.EventOf(Generation3.CLEAROUTPUTREGISTER));
            }
        }

        [Fact]
        public void EnergyTestStopsItselfAndDeliversTheResult()
        {
            // The start frame is matched at address FE with command 47; the meter then sends the
            // 0x48 read on its own, which is why only StartEnergyTest is called.
            using (Rig rig = new Rig("68 0C 0C 68 53 FE 51 0F 00 00 00 47 * -> E5", Cmd(0, 0, 0, 0x48) + " -> " + RspUd(1, "11 22 33 44")))
            {
                Generation3 meter = rig.Watch(new Generation3(rig.MBus));
                meter.StartEnergyTest(1, 1000);
                var result = (byte[])rig.EventOf(Generation3.ENERGYTEST);
                // Only the first four bytes of the result are compared.
                Assert.Equal(Hex("11 22 33 44"), result.Take(4));
                // 1000 is sent as the four bytes E8 03 00 00.
                Assert.Contains("47 E8 03 00 00", rig.Requests()[0]);
            }
        }
    }

    public class SensoStar2Tests
    {
        public static string FirstTable()
        {
            // Two billing-date rows followed by months 1 to 9; SecondTable holds the rows for the
            // second EEPROM block.
            return SensoStarCTests.Line("1F 3C", 1000) + SensoStarCTests.Line("1E 36", 900) + string.Concat(Enumerable.Range(1, 9).Select(i => SensoStarCTests.Line("3C 32", i)));
        }

        public static string SecondTable()
        {
            return string.Concat(Enumerable.Range(9, 10).Select(i => SensoStarCTests.Line("3C 32", i)));
        }

        internal static void AssertMonths(DD_Meter_V01.MonthValues mv)
        {
            Assert.Equal(new DateTime(2024, 12, 31), mv.stichtagswerte[0].Date);
            // These expectations require Line to yield the given value as volume, twice it as heat
            // energy and three times it as cold energy.
            Assert.Equal(new[] { 1000.0, 2000.0, 3000.0 }, new[] { mv.stichtagswerte[0].Volume, mv.stichtagswerte[0].Heatenergy, mv.stichtagswerte[0].Coldenergy });
            Assert.Equal(Enumerable.Range(1, 18).Select(i => (double)i), mv.values.Select(v => v.Volume));
            Assert.Equal(Enumerable.Range(1, 18).Select(i => i * 3.0), mv.values.Select(v => v.Coldenergy));
            Assert.Equal(new DateTime(2025, 2, 28), mv.values[17].Date);
        }

        [Fact]
        public void ErrorLogAndSerialNumber()
        {
            using (Rig rig = new Rig(Checks.SerialAndErrorLogScript(134)))
            {
                Checks.SerialAndErrorLog(rig, rig.Watch(new SensoStar2(rig.MBus)), SensoStar2.READSERIALNO, SensoStar2.READERRORLOG, "12345678");
            }
        }

        [Fact]
        public void MonthValuesOverEeprom()
        {
            // Three EEPROM reads: blocks at 400 and 540, and four bytes at 114 whose second pair
            // 05 00 must become energy_unit 5.
            using (Rig rig = new Rig(
                Eeprom(400, 140) + " -> " + RspUd(1, FirstTable()),
                Eeprom(540, 141) + " -> " + RspUd(1, SecondTable()),
                Eeprom(114, 4) + " -> " + RspUd(1, "03 00 05 00")))
            {
                SensoStar2 meter = rig.Watch(new SensoStar2(rig.MBus));
                meter.ReadMonthValues(1);
                var mv = (DD_Meter_V01.MonthValues)rig.EventOf(SensoStar2.READMONTHVALUES);
                AssertMonths(mv);
                Assert.Equal(5, mv.energy_unit);
            }
        }

        [Fact]
        public void MonthValuesByTelegramInTwoPartsThroughAGeneration2Reference()
        {
            using (Rig rig = new Rig(Cmd(0, 0, 0, 0x4F) + " -> " + RspUd(1, MidData.TelegramPart1()), Cmd(0, 0, 1, 0x4F) + " -> " + RspUd(1, MidData.TelegramPart2())))
            {
                // Because the meter is held as Generation2, the two-part SensoStar2 telegram read
                // must be reached through the base type. The parts are requested with 0 and 1 in
                // Cmd's third argument.
                Generation2 meter = rig.Watch(new SensoStar2(rig.MBus));
                meter.ReadMonthValuesTelegram(1);
                AssertMonths((DD_Meter_V01.MonthValues)rig.EventOf(SensoStar2.READMONTHVALUESTELEGRAM));

                // eine spaetere Antwort eines anderen Auftrags loest kein zweites Ergebnis aus
                rig.Device.Send(Hex(RspUd(1, "00 00 00 00")));
                Thread.Sleep(500);
                lock (rig.Events) Assert.Single(rig.Events, e => e.Key == SensoStar2.READMONTHVALUESTELEGRAM);
            }
        }
    }
}
