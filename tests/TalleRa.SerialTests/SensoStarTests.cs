/*
 * Tests the SensoStar meter class, where the scripts expect a preamble request ahead of every
 * command frame. Each test scripts the replies, calls one meter method, and reads the delivered
 * event as a key-value pair. The key is the state constant, and the value is the decoded result or
 * CONFIRMED. Requests are recorded as hex strings, so the preamble shows up as a separate request
 * before each frame. Le4 lets the month test build readings from plain integers.
 */
using System;
using System.Linq;
using TalleRa.ES_Device_Communication;
using TalleRa.Ralbevel_Devices;
using TalleRa.Ralbevel_Devices.DeviceDefinitions;
using Xunit;

namespace TalleRa.Tests
{
    // SensoStar: jedem Kommando geht der 300-Baud-Vorspann (63 x 55) voraus, auf den das Geraet nicht antwortet
    public class SensoStarTests
    {
        /// <summary>
        /// These are 63 bytes of 0x55, kept as the exact string the preamble request must match.
        /// </summary>
        private static readonly string Preamble = string.Join(" ", Enumerable.Repeat("55", 63));

        private static string Le4(int v)
        {
            // BitConverter uses machine byte order, which is low byte first on little-endian
            // hosts, so Le4(12345) gives 39 30 00 00.
            return string.Join(" ", BitConverter.GetBytes(v).Select(b => b.ToString("X2")));
        }

        [Fact]
        public void ReadoutAfterThePreamble()
        {
            // Only the start byte, the 01 and the end byte are fixed; the other two bytes are not
            // checked.
            using (Rig rig = new Rig("10 ?? 01 ?? 16 -> " + TestData.RspUd(1, TestData.Records)))
            {
                SensoStar meter = rig.Watch(new SensoStar(rig.MBus));
                meter.ReadOutDevice(1, TestData.Texts());
                var ev = rig.Event();
                Assert.Equal(Generation1.READOUTDEVICE, ev.Key);
                Assert.Equal("1234.567", ((Datensatz_Objects)ev.Value).DataLines[8].Value);
                // The first recorded request is the preamble, sent before the readout frame.
                Assert.Equal(Preamble, rig.Requests()[0]);
            }
        }

        [Fact]
        public void YearsOfCalibrationClearMemoryAndBillingDateAreConfirmed()
        {
            using (Rig rig = new Rig("68 ?? ?? 68 53 01 * -> E5"))
            {
                SensoStar meter = rig.Watch(new SensoStar(rig.MBus));
                meter.setYearsOfCalibration(1, 5);
                // The single E5 reply confirms each of the three commands in turn, each under its
                // own state.
                Assert.Equal(new System.Collections.Generic.KeyValuePair<int, object>(SensoStar.SETYEARSOFCALIBRATION, "CONFIRMED"), rig.Event(1));
                meter.clearMemory(1);
                Assert.Equal(new System.Collections.Generic.KeyValuePair<int, object>(SensoStar.CLEARMEMORY, "CONFIRMED"), rig.Event(2));
                // 31 and 12 appear as 1F 0C at the end of the billing-date frame checked below.
                meter.setBillingDate(1, 31, 12);
                Assert.Equal(new System.Collections.Generic.KeyValuePair<int, object>(Generation1.SETBILLINGDATE, "CONFIRMED"), rig.Event(3));

                // Six requests alternate preamble and frame, so every command sends its own
                // preamble.
                Assert.Equal(new[] { Preamble, TestData.Frame("53 01 51 0F 04 02 00 05"), Preamble, TestData.Frame("53 01 51 0F 04 0B"),
                    Preamble, TestData.Frame("53 01 51 02 EC 00 1F 0C") }, rig.Requests());
            }
        }

        [Fact]
        public void MonthValuesAreDecoded()
        {
            // 12 Bytes, Stichtagswert 1234.5 kWh am 31.12.2024, dann 11 Monatswerte (i+1)*10 kWh am 28.02.2025
            string payload = "00 00 00 00 00 00 00 00 00 00 00 00 05 " + Le4(12345) + " 00 00 00 1F 3C 00 00";
            // Each record is 12 bytes, and the raw counts are tenths: Le4(12345) becomes 1234.5,
            // and Le4((i+1)*100) for i = 0 becomes 10.0.
            for (int i = 0; i < 11; i++) payload += " 05 " + Le4((i + 1) * 100) + " 00 00 00 3C 32 00 00";
            // The month values come from one request answered with the whole table.
            using (Rig rig = new Rig(TestData.Frame("53 01 51 0F 04 54 05") + " -> " + TestData.RspUd(1, payload)))
            {
                SensoStar meter = rig.Watch(new SensoStar(rig.MBus));
                meter.ReadMonthValues(1);
                var ev = rig.Event();
                Assert.Equal(SensoStar.READMONTHVALUES, ev.Key);
                var mv = (DD_Meter_V01.MonthValues)ev.Value;
                Assert.Equal(1234.5, mv.stichtagswerte[0].Heatenergy);
                Assert.Equal(new DateTime(2024, 12, 31), mv.stichtagswerte[0].Date);
                Assert.Equal("kWh", mv.Heatenergy_Unit_SS);
                Assert.Equal(Enumerable.Range(1, 11).Select(i => i * 10.0), mv.values.Select(v => v.Heatenergy));
                // values[10] is the eleventh and last record.
                Assert.Equal(new DateTime(2025, 2, 28), mv.values[10].Date);
            }
        }

        [Fact]
        public void SwitchToTestModeReadsTheDeviceThenSendsTheSwitch()
        {
            // 180 zero bytes serve as the readout reply that the switch reads before sending.
            string zeros = string.Join(" ", Enumerable.Repeat("00", 180));
            // The switch frame has length 07: six fixed bytes plus one unchecked byte after 08,
            // then an unchecked checksum.
            using (Rig rig = new Rig(
                "10 ?? 01 ?? 16 -> " + TestData.RspUd(1, zeros),
                "68 07 07 68 53 01 51 0F 04 08 ?? ?? 16 -> E5"))
            {
                SensoStar meter = rig.Watch(new SensoStar(rig.MBus));
                meter.SwitchToPruefbetrieb(1, 0);
                var ev = rig.Event();
                Assert.Equal(SensoStar.SWITCHTOPRUEFBETRIEB1, ev.Key);
                Assert.Equal("CONFIRMED", ev.Value);
            }
        }

        [Fact]
        public void ErrorLogIsRequestedAndDelivered()
        {
            // The error log is one request, and its 10-byte reply is handed on unchanged as
            // byte[].
            using (Rig rig = new Rig(TestData.Frame("53 01 51 0F 00 00 00 40") + " -> " + TestData.RspUd(1, "07 10 20 30 40 08 11 21 31 41")))
            {
                SensoStar meter = rig.Watch(new SensoStar(rig.MBus));
                meter.ReadErrorLog(1);
                var ev = rig.Event();
                Assert.Equal(SensoStar.READERRORLOG, ev.Key);
                Assert.Equal(TestData.Hex("07 10 20 30 40 08 11 21 31 41"), (byte[])ev.Value);
            }
        }
    }
}
