/*
 * Runs one shared set of facts against three meter classes that read the same kinds of data at
 * different addresses. Ss2uFamilyTests holds the facts and asks each concrete subclass for a meter
 * instance, the script addresses and the state constants its events carry. xUnit runs every
 * inherited fact once per concrete subclass, so the base class needs no facts of its own per
 * device. The month checks reuse MidData and the SensoStar2Tests tables, and only the impulse-list
 * assertion is replaced per device. Impulse-input reading is tested only in the subclasses that
 * add it.
 */
using System.Collections.Generic;
using System.Linq;
using TalleRa.Ralbevel_Devices;
using TalleRa.Ralbevel_Devices.DeviceDefinitions;
using Xunit;
using static TalleRa.Tests.TestData;

namespace TalleRa.Tests
{
    // SensoStar2U, SensoStar2U_MID und SensoStar2wmbus: gleiche Auftraege an eigenen Adressen
    public abstract class Ss2uFamilyTests
    {
        /// <summary>
        /// Each fact needs a new meter bound to its own rig's bus, so the subclass builds it on
        /// request.
        /// </summary>
        protected abstract Generation3 Create(Rig rig);
        protected abstract int Serial { get; }
        protected abstract int Units { get; }
        protected abstract int Settings { get; }
        protected abstract int Tariff { get; }
        /// <summary>
        /// Facts index this array directly, so a subclass must keep all five entries in this order.
        /// </summary>
        protected abstract int[] States { get; }   // Seriennummer, Fehlerlog, Monatswerte, Telegramm, Tarif

        /// <summary>
        /// The tariff read is called through the concrete type, so each subclass supplies its own
        /// cast.
        /// </summary>
        protected abstract void ReadTariff(Generation3 meter);

        [Fact]
        public void SerialNumberAndErrorLog()
        {
            using (Rig rig = new Rig(Checks.SerialAndErrorLogScript(Serial)))
            {
                Checks.SerialAndErrorLog(rig, rig.Watch(Create(rig)), States[0], States[1], "12345678");
            }
        }

        [Fact]
        public void TariffSettings()
        {
            using (Rig rig = new Rig(Checks.TariffScript(Tariff)))
            {
                Generation3 meter = rig.Watch(Create(rig));
                Checks.Tariff(rig, () => ReadTariff(meter), States[4]);
            }
        }

        [Fact]
        public void MonthValuesOverSevenEepromReads()
        {
            // A settings address of 148, the SensoStar2U value, is the only one that selects a
            // 6-byte settings read; 150 and 170 read 10 bytes.
            using (Rig rig = new Rig(MidData.SevenEepromReads(SensoStar2Tests.FirstTable(), SensoStar2Tests.SecondTable(), Units, Settings, Settings == 148 ? 6 : 10)))
            {
                Generation3 meter = rig.Watch(Create(rig));
                meter.ReadMonthValues(1);
                var mv = (DD_Meter_V01.MonthValues)rig.EventOf(States[2]);
                SensoStar2Tests.AssertMonths(mv);
                MidData.AssertTariffs(mv);
                Assert.Equal(5, mv.energy_unit);
                Assert.Equal(1000, mv.TAR_Level1);
                Assert.Equal(2000, mv.TAR_Level2);
                AssertImpulseSettings(mv);
            }
        }

        /// <summary>
        /// This method is virtual so SensoStar2U can replace it. The default expects 0x0A and 0x0C
        /// from the shared settings reply.
        /// </summary>
        protected virtual void AssertImpulseSettings(DD_Meter_V01.MonthValues mv)
        {
            Assert.Equal(new[] { 0x0A, 0x0C }, new int[] { mv.impuls_input_IWRT_List_Value1, mv.impuls_input_IWRT_List_Value2 });
        }

        [Fact]
        public void MonthValuesByTelegramInFiveParts()
        {
            using (Rig rig = new Rig(MidData.FivePartTelegram()))
            {
                Generation3 meter = rig.Watch(Create(rig));
                meter.ReadMonthValuesTelegram(1);
                var mv = (DD_Meter_V01.MonthValues)rig.EventOf(States[3]);
                SensoStar2Tests.AssertMonths(mv);
                MidData.AssertTariffs(mv);
            }
        }
    }

    public class SensoStar2UTests : Ss2uFamilyTests
    {
        /// <summary>
        /// SensoStar2U and SensoStar2U_MID share the serial and units addresses 124 and 106 but
        /// differ in settings: 148 against 150.
        /// </summary>
        protected override Generation3 Create(Rig rig) { return new SensoStar2U(rig.MBus); }
        protected override int Serial { get { return 124; } }
        protected override int Units { get { return 106; } }
        protected override int Settings { get { return 148; } }
        protected override int Tariff { get { return 148; } }
        protected override int[] States { get { return new[] { SensoStar2U.READSERIALNO, SensoStar2U.READERRORLOG, SensoStar2U.READMONTHVALUES, SensoStar2U.READMONTHVALUESTELEGRAM, SensoStar2U.READTARIFFSETTINGS }; } }
        protected override void ReadTariff(Generation3 meter) { ((SensoStar2U)meter).ReadReadtarifSettings(1); }

        // der SensoStar2U hat keine Impulseingaenge: beide Listenwerte stehen auf "keine"
        protected override void AssertImpulseSettings(DD_Meter_V01.MonthValues mv)
        {
            // Both values are 0xFF even though the settings reply is the same one the other
            // subclasses decode as 0x0A and 0x0C.
            Assert.Equal(new[] { 0xFF, 0xFF }, new int[] { mv.impuls_input_IWRT_List_Value1, mv.impuls_input_IWRT_List_Value2 });
        }
    }

    public class SensoStar2UMidTests : Ss2uFamilyTests
    {
        protected override Generation3 Create(Rig rig) { return new SensoStar2U_MID(rig.MBus); }
        protected override int Serial { get { return 124; } }
        protected override int Units { get { return 106; } }
        protected override int Settings { get { return 150; } }
        protected override int Tariff { get { return 150; } }
        protected override int[] States { get { return new[] { SensoStar2U_MID.READSERIALNO, SensoStar2U_MID.READERRORLOG, SensoStar2U_MID.READMONTHVALUES, SensoStar2U_MID.READMONTHVALUESTELEGRAM, SensoStar2U_MID.READTARIFFSETTINGS }; } }
        // ueber eine SensoStar2U-Referenz, wie ein Aufrufer die Geraete gemeinsam behandelt
        protected override void ReadTariff(Generation3 meter) { ((SensoStar2U)meter).ReadReadtarifSettings(1); }

        [Fact]
        public void ImpulseInputSettings()
        {
            // Impulse settings of SensoStar2U_MID are scripted at 156.
            using (Rig rig = new Rig(Checks.ImpulseScript(156)))
            {
                var meter = rig.Watch(new SensoStar2U_MID(rig.MBus));
                Checks.Impulses(rig, () => meter.ReadImpulsInputSettings(1), SensoStar2U_MID.READIMPULSSETTINGS);
            }
        }
    }

    public class SensoStar2WmbusTests : Ss2uFamilyTests
    {
        protected override Generation3 Create(Rig rig) { return new SensoStar2wmbus(rig.MBus); }
        /// <summary>
        /// SensoStar2wmbus uses 138, 114 and 170, the same addresses as SENSOSTAR2_MID_2.
        /// </summary>
        protected override int Serial { get { return 138; } }
        protected override int Units { get { return 114; } }
        protected override int Settings { get { return 170; } }
        protected override int Tariff { get { return 170; } }
        protected override int[] States { get { return new[] { SensoStar2wmbus.READSERIALNO, SensoStar2wmbus.READERRORLOG, SensoStar2wmbus.READMONTHVALUES, SensoStar2wmbus.READMONTHVALUESTELEGRAM, SensoStar2wmbus.READTARIFFSETTINGS }; } }
        protected override void ReadTariff(Generation3 meter) { ((SensoStar2wmbus)meter).ReadReadtarifSettings(1); }

        [Fact]
        public void ImpulseInputSettings()
        {
            // Impulse settings at 176, again as for SENSOSTAR2_MID_2.
            using (Rig rig = new Rig(Checks.ImpulseScript(176)))
            {
                var meter = rig.Watch(new SensoStar2wmbus(rig.MBus));
                Checks.Impulses(rig, () => meter.ReadImpulsInputSettings(1), SensoStar2wmbus.READIMPULSSETTINGS);
            }
        }
    }
}
