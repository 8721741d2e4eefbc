/*
 * Exercises the HCAe2 heat cost allocator class against scripted replies. The tests cover device
 * info and version number, and read-then-write round trips for radio config, K values and setup.
 * They also cover date and billing-date writes, a readout, and half-month values fetched in blocks
 * of up to 30. Each scripted request begins with *, so the wake-up bytes before the frame are
 * accepted. Each write test feeds the structure just read back into the write call and checks its
 * bytes after the key 44 33 22 11.
 */
using System;
using System.Linq;
using TalleRa.ES_Device_Communication;
using TalleRa.Ralbevel_Devices;
using TalleRa.Ralbevel_Devices.DeviceDefinitions;
using Xunit;
using static TalleRa.Tests.TestData;

namespace TalleRa.Tests
{
    // Jede Anfrage an den HCAe2 steht hinter 873 Weckbytes E0
    public class HCAe2Tests
    {
        private static string Wake(string command)
        {
            // Every command frame here starts 53 01 51 0F 00 00 and ends with the caller's two
            // command bytes.
            return "* " + Frame("53 01 51 0F 00 00 " + command);
        }

        private static Heizkostenverteiler_HCAe2 Hca(Rig rig)
        {
            return rig.Watch(new Heizkostenverteiler_HCAe2(rig.MBus));
        }

        [Fact]
        public void DeviceInfoAndVersionNumber()
        {
            using (Rig rig = new Rig(Wake("00 52") + " -> " + RspUd(1, "04 00 00 00 08"), Wake("03 55") + " -> " + RspUd(1, "05 01")))
            {
                var hca = Hca(rig);
                hca.ReadDeviceInfo(1);
                var info = (DD_Meter_V01.DeviceInfo)rig.EventOf(Generation3.READDEVICEINFO);
                Assert.Equal("HCAe2", info.DeviceVersion);
                Assert.Equal("Heat Cost Allocator", info.MediumCode);
                hca.ReadVersionNo(1);
                // The reply 05 01, read low byte first, is 0x0105 = 261.
                Assert.Equal("261", rig.EventOf(Heizkostenverteiler_HCAe2.READVERSIONNO));
                // Every request is checked, so each one, not just the first, must start with
                // exactly 873 E0 bytes.
                Assert.All(rig.Requests(), r => Assert.StartsWith(string.Join(" ", Enumerable.Repeat("E0", 873)), r));
            }
        }

        [Fact]
        public void RadioConfigReadAndWrite()
        {
            string key = "00 11 22 33 44 55 66 77 88 99 AA BB CC DD EE FF";
            // The write entry leaves the frame length as ?? and matches on 01 4E, so it answers
            // only the write.
            using (Rig rig = new Rig(Wake("01 55") + " -> " + RspUd(1, "07 08 09 0A 0B 0C 0D 0E 0F 10 " + key + " 21"), "* 68 ?? ?? 68 53 01 51 0F 00 00 01 4E * -> E5"))
            {
                var hca = Hca(rig);
                hca.ReadRadioConfig_HCAe2(1);
                var config = (DD_RADIO.RadioParameterData)rig.EventOf(4006);
                // Reply bytes 3 and 4 (09 0A) give 0x0A09 low byte first, the 16-byte key follows
                // the first ten bytes, and 0x21 is the last byte.
                Assert.Equal(0x0A09, config.u16HfRapidSlowWeeks);
                Assert.Equal(Hex(key), config.u128HfAESKey);
                Assert.Equal(0x21, config.u8HfPowerFrequency);
                // Writing the decoded struct back with key 0x11223344 must reproduce the reply
                // bytes unchanged after 44 33 22 11.
                hca.WriteRadioConfig_HCAe2(1, 0x11223344, config);
                Assert.Equal("E5", rig.EventOf(Heizkostenverteiler_HCAe2.WRITERADIOCONFIG));
                Assert.Contains("44 33 22 11 07 08 09 0A 0B 0C 0D 0E 0F 10 " + key + " 21", rig.Requests()[1]);
            }
        }

        [Fact]
        public void KValuesReadAndWrite()
        {
            using (Rig rig = new Rig(Wake("05 55") + " -> " + RspUd(1, "01 02 03 04 05 06 07 08"), "* 68 ?? ?? 68 53 01 51 0F 00 00 04 55 * -> E5"))
            {
                var hca = Hca(rig);
                hca.ReadKValues(1);
                var k = (DD_HCAe2.stK_Values)rig.EventOf(Heizkostenverteiler_HCAe2.READKVALUES);
                // The eight reply bytes map onto these fields in order, one byte each.
                Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, new[] { k.Kc1_N, k.Kc1_frac, k.Kc2_N, k.Kc2_frac, k.Kq_N, k.Kq_frac0, k.Kq_frac1, k.Scale });
                hca.WriteKValues_HCAe2(1, 0x11223344, k);
                Assert.Equal("E5", rig.EventOf(Heizkostenverteiler_HCAe2.WRITEKVALUES));
                Assert.Contains("44 33 22 11 01 02 03 04 05 06 07 08", rig.Requests()[1]);
            }
        }

        [Fact]
        public void SetupReadAndWrite()
        {
            using (Rig rig = new Rig(Wake("21 55") + " -> " + RspUd(1, "01 02 06 19 78 56 34 12"), "* 68 ?? ?? 68 53 01 51 0F 00 00 22 55 * -> E5"))
            {
                var hca = Hca(rig);
                hca.ReadSetup(1);
                var setup = (DD_HCAe2.stSetup)rig.EventOf(Heizkostenverteiler_HCAe2.READSETUP);
                // The start month is the third byte, and the radio id is the last four bytes 78 56
                // 34 12 read as 0x12345678.
                Assert.Equal(6, setup.u8StartMonth);
                Assert.Equal(0x12345678u, setup.u32RadioID);
                hca.WriteSetup_HCAe2(1, 0x11223344, setup);
                Assert.Equal("E5", rig.EventOf(Heizkostenverteiler_HCAe2.WRITESETUP));
                Assert.Contains("44 33 22 11 01 02 06 19", rig.Requests()[1]);
            }
        }

        [Fact]
        public void DateTimeAndBillingDateAreConfirmed()
        {
            using (Rig rig = new Rig("* 68 0A 0A 68 53 01 51 04 ED 00 * -> E5", "* 68 08 08 68 53 01 51 02 EC 00 * -> E5"))
            {
                var hca = Hca(rig);
                // The expected ED 00 1E 0A 2F 36 carries the 30 minutes as 1E and the 10 hours as
                // 0A, followed by two bytes holding day, month and year.
                hca.SetDateAndTime(1, new DateTime(2025, 6, 15, 10, 30, 0), 0);
                Assert.Equal("CONFIRMED", rig.EventOf(Generation1.SETDATETIME));
                // Day 31, month 12, year 24 are expected as 1F 3C, the same two bytes that decode
                // to 2024-12-31 in the WaterStar month table.
                hca.setBillingDate(1, 31, 12, 24);
                Assert.Equal("CONFIRMED", rig.EventOf(Generation1.SETBILLINGDATE));
                Assert.Contains("ED 00 1E 0A 2F 36", rig.Requests()[0]);
                Assert.Contains("EC 00 1F 3C", rig.Requests()[1]);
            }
        }

        [Fact]
        public void Readout()
        {
            using (Rig rig = new Rig("* 10 ?? 01 ?? 16 -> " + RspUd(1, Records)))
            {
                var hca = Hca(rig);
                hca.ReadOutDevice(1, Texts());
                Assert.Equal("1234.567", ((Datensatz_Objects)rig.EventOf(Generation1.READOUTDEVICE)).DataLines[8].Value);
            }
        }

        [Theory]
        [InlineData(12, 1)]
        [InlineData(40, 1)]
        [InlineData(60, 1)]
        [InlineData(37, 0)]
        public void HalfMonthValuesArePlacedAtTheirPositions(int total, byte all)
        {
            // Teile von oben: jeweils die 30 neuesten noch fehlenden Werte; ohne "alle" nur die 30 neuesten
            int lines = all == 1 ? total : Math.Min(30, total);
            // REQ_UD2: heutiges Datum 20.06.2025 an Byte 4, Anzahl Werte an Byte 32; Wert an Position p = 1000 + p
            string header = "00 00 00 00 34 36 " + string.Join(" ", Enumerable.Repeat("00", 26)) + " " + Le(total, 2);
            // The header reply opens the script; six bytes plus 26 zeros put the two-byte value
            // count at offset 32.
            var script = new System.Collections.Generic.List<string> { "* 10 ?? 01 ?? 16 -> " + RspUd(1, header) };
            // Blocks are requested from the newest value downwards, 30 at a time. Total 40 with
            // all=1 gives index 10 count 30 (values 11-40), then index 0 count 10. Total 37 with
            // all=0 stops after one block, 8-37, because lines is 30.
            for (int top = total; top > total - lines; top -= 30)
            {
                int count = Math.Min(30, top), index = top - count;
                string values = string.Join(" ", Enumerable.Range(index + 1, count).Select(p => Le(1000 + p, 3)));
                // Each block request carries its start index and count, and the byte before 16 is
                // left open.
                script.Add("* 68 0A 0A 68 53 01 51 0F 00 00 25 55 " + Le(index, 1) + " " + Le(count, 1) + " ?? 16 -> " + RspUd(1, values));
            }
            using (Rig rig = new Rig(script.ToArray()))
            {
                var hca = Hca(rig);
                hca.ReadMonthValues(1, all);
                var mv = (DD_HCAe2.MonthValues)rig.EventOf(Heizkostenverteiler_HCAe2.READMONTHVALUES);
                // Position p must hold 1000 + p, so a block placed at the wrong offset fails here.
                Assert.Equal(Enumerable.Range(total - lines + 1, lines).Select(p => (uint)(1000 + p)), mv.values.Select(v => v.Units));
                // With the header date 20.06.2025, the newest value must be dated 2025-06-14 and
                // the one before it 2025-05-31.
                Assert.Equal(new DateTime(2025, 6, 14), mv.values[lines - 1].Date);
                Assert.Equal(new DateTime(2025, 5, 31), mv.values[lines - 2].Date);
                // One header read plus one request per block of up to 30, e.g. 1 + (40 + 29) / 30
                // = 3 for total 40.
                Assert.Equal(1 + (lines + 29) / 30, rig.Requests().Count);
            }
        }
    }
}
