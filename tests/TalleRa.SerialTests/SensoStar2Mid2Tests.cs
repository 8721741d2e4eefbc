using System.Linq;
using TalleRa.Ralbevel_Devices;
using TalleRa.Ralbevel_Devices.DeviceDefinitions;
using Xunit;
using static TalleRa.Tests.TestData;

namespace TalleRa.Tests
{
    public class SensoStar2Mid2Tests
    {
        [Fact]
        public void ErrorLogAndSerialNumber()
        {
            using (Rig rig = new Rig(Eeprom(138, 4) + " -> " + RspUd(1, Le(12345678, 4)), Eeprom(801, 50) + " -> " + RspUd(1, Generation2Tests.ErrorLog())))
            {
                SENSOSTAR2_MID_2 meter = rig.Watch(new SENSOSTAR2_MID_2(rig.MBus));
                meter.ReadSerialNo(1);
                Assert.Equal("12345678", rig.EventOf(SENSOSTAR2_MID_2.READSERIALNO));
                meter.ReadErrorLog(1);
                Generation2Tests.AssertErrorLog(rig.EventOf(SENSOSTAR2_MID_2.READERRORLOG));
            }
        }

        [Fact]
        public void MonthValuesOverEepromStartWithTheTariffTableAt1000()
        {
            using (Rig rig = new Rig(
                Eeprom(400, 140) + " -> " + RspUd(1, MidData.Stichtage() + MidData.Months(1, 9)),
                Eeprom(540, 141) + " -> " + RspUd(1, MidData.Months(9, 19)),
                Eeprom(1000, 144) + " -> " + RspUd(1, MidData.Tariffs(-2, 7)),
                Eeprom(1144, 144) + " -> " + RspUd(1, MidData.Tariffs(7, 16)),
                Eeprom(1288, 32) + " -> " + RspUd(1, MidData.Tariffs(16, 18)),
                Eeprom(114, 4) + " -> " + RspUd(1, "03 00 05 00"),
                Eeprom(170, 10) + " -> " + RspUd(1, "01 02 E8 03 D0 07 0A 0B 0C 0D")))
            {
                SENSOSTAR2_MID_2 meter = rig.Watch(new SENSOSTAR2_MID_2(rig.MBus));
                meter.ReadMonthValues(1);
                var mv = (DD_Meter_V01.MonthValues)rig.EventOf(SENSOSTAR2_MID_2.READMONTHVALUES);
                SensoStar2Tests.AssertMonths(mv);
                MidData.AssertTariffs(mv);
                Assert.Equal(2000, mv.TAR_Level2);
            }
        }

        [Fact]
        public void MonthValuesByTelegramInFiveParts()
        {
            string[] tariffs = MidData.Split(MidData.Tariffs(-2, 18), 140, 140, 40);
            using (Rig rig = new Rig(
                Cmd(0, 0, 0, 0x4F) + " -> " + RspUd(1, MidData.Stichtage() + MidData.Months(1, 9)),
                Cmd(0, 0, 1, 0x4F) + " -> " + RspUd(1, MidData.Months(9, 19)),
                Cmd(0, 0, 2, 0x4F) + " -> " + RspUd(1, tariffs[0]),
                Cmd(0, 0, 3, 0x4F) + " -> " + RspUd(1, tariffs[1]),
                Cmd(0, 0, 4, 0x4F) + " -> " + RspUd(1, tariffs[2])))
            {
                SENSOSTAR2_MID_2 meter = rig.Watch(new SENSOSTAR2_MID_2(rig.MBus));
                meter.ReadMonthValuesTelegram(1);
                var mv = (DD_Meter_V01.MonthValues)rig.EventOf(SENSOSTAR2_MID_2.READMONTHVALUESTELEGRAM);
                SensoStar2Tests.AssertMonths(mv);
                MidData.AssertTariffs(mv);
            }
        }

        [Fact]
        public void ImpulseInputAndTariffSettings()
        {
            using (Rig rig = new Rig(
                Eeprom(176, 4) + " -> " + RspUd(1, "0A 0B 0C 0D"),
                Cmd(0, 0, 7, 0x15) + " -> " + RspUd(1, Le(123456, 4)),
                Cmd(0, 0, 8, 0x15) + " -> " + RspUd(1, Le(654321, 4)),
                Eeprom(170, 6) + " -> " + RspUd(1, "01 02 E8 03 D0 07")))
            {
                SENSOSTAR2_MID_2 meter = rig.Watch(new SENSOSTAR2_MID_2(rig.MBus));
                meter.ReadImpulsInputSettings(1);
                var imp = (DD_Meter_V01.ImpulsInputSettings)rig.EventOf(SENSOSTAR2_MID_2.READIMPULSSETTINGS);
                Assert.Equal(0x0D, imp.IMP_Unit2);
                Assert.Equal(654321ul, imp.impulsregister2);
                meter.ReadReadtarifSettings(1);
                var tar = (DD_Meter_V01.TariffRegisterSettings)rig.EventOf(SENSOSTAR2_MID_2.READTARIFFSETTINGS);
                Assert.Equal(2000, tar.TAR_Level2);
            }
        }
    }

    public class SensoStar2CTests
    {
        // Monate 1..24: Volumen i, Tarife 100+i...
        private static void Assert24(DD_Meter_V01.MonthValues mv)
        {
            Assert.Equal(1000, mv.stichtagswerte[0].Volume);
            Assert.Equal(Enumerable.Range(1, 24).Select(i => (double)i), mv.values.Select(v => v.Volume));
            Assert.Equal(Enumerable.Range(0, 24).Select(i => 100.0 + i), mv.values.Select(v => v.Tariff1));
            Assert.Equal(Enumerable.Range(0, 24).Select(i => 400.0 + i), mv.values.Select(v => v.Impulscounter2));
            Assert.Equal(98, mv.stichtagswerte[0].Tariff1);
        }

        [Fact]
        public void ErrorLogAndSerialNumber()
        {
            using (Rig rig = new Rig(Eeprom(134, 4) + " -> " + RspUd(1, Le(12345678, 4)), Eeprom(801, 50) + " -> " + RspUd(1, Generation2Tests.ErrorLog())))
            {
                SensoStar2C meter = rig.Watch(new SensoStar2C(rig.MBus));
                meter.ReadSerialNo(1);
                Assert.Equal("12345678", rig.EventOf(SensoStar2C.READSERIALNO));
                meter.ReadErrorLog(1);
                Generation2Tests.AssertErrorLog(rig.EventOf(SensoStar2C.READERRORLOG));
            }
        }

        [Fact]
        public void MonthValuesOf24Months()
        {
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
            string[] tariffs = MidData.Split(MidData.Tariffs(-2, 24), 140, 140, 136);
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
            using (Rig rig = new Rig(
                Eeprom(169, 4) + " -> " + RspUd(1, "0A 0B 0C 0D"),
                Cmd(0, 0, 7, 0x15) + " -> " + RspUd(1, Le(123456, 4)),
                Cmd(0, 0, 8, 0x15) + " -> " + RspUd(1, Le(654321, 4)),
                Eeprom(163, 6) + " -> " + RspUd(1, "01 02 E8 03 D0 07"),
                Cmd(0, 0, 2, 0x1D) + " -> E5"))
            {
                SensoStar2C meter = rig.Watch(new SensoStar2C(rig.MBus));
                meter.ReadImpulsInputSettings(1);
                var imp = (DD_Meter_V01.ImpulsInputSettings)rig.EventOf(SensoStar2C.READIMPULSSETTINGS);
                Assert.Equal(123456ul, imp.impulsregister1);
                meter.ReadReadtarifSettings(1);
                Assert.Equal(1000, ((DD_Meter_V01.TariffRegisterSettings)rig.EventOf(SensoStar2C.READTARIFFSETTINGS)).TAR_Level1);
                meter.SetTelegramMode(1, 2);
                Assert.Equal("CONFIRMED", rig.EventOf(SensoStar2C.SETTELEGRAMMODE));
            }
        }
    }
}
