/*
 * Checks a full Generation1 readout against a scripted RSP_UD reply. A shared helper compares the
 * decoded header and record values. The same records are checked in one piece and in delayed
 * chunks after an echo. The remaining tests cover a silent device and a frame long enough to need
 * a length above 250.
 */
using System.Globalization;
using System.Linq;
using System.Threading;
using TalleRa.ES_Device_Communication;
using TalleRa.Ralbevel_Devices;
using Xunit;

namespace TalleRa.Tests
{
    public class ReadoutTests
    {
        private static string[] Values(object data)
        {
            return ((Datensatz_Objects)data).DataLines.Select(d => d.Value).ToArray();
        }

        private static void AssertReadout(string reply)
        {
            // Fixes the decimal point to "." so formatted values match strings like "1234.567";
            // the thread keeps this culture afterwards.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            using (Rig rig = new Rig("10 ?? 01 ?? 16 -> " + reply))
            {
                Generation1 meter = rig.Watch(new Generation1(rig.MBus));
                Assert.True(meter.ReadOutDevice(1, TestData.Texts()));

                var ev = rig.Event();
                Assert.Equal(Generation1.READOUTDEVICE, ev.Key);
                string[] values = Values(ev.Value);
                // The first five header lines; values from index 8 on are the records.
                Assert.Equal(new[] { "12345678", "1", "EFE", "1", "4" }, values.Take(5));
                Assert.Equal(new[] { "1234.567", "123456.78", "77.9", "-5" }, values.Skip(8).Take(4));
                // Index 20 is the thirteenth record, a date.
                Assert.Equal("31.12.2024", values[8 + 12]);
                // Eight header lines plus nineteen records from TestData.Records.
                Assert.Equal(8 + 19, values.Length);
            }
        }

        [Fact]
        public void StandardReadoutDeliversTheRecords()
        {
            AssertReadout(TestData.RspUd(1, TestData.Records));
        }

        [Fact]
        public void ReadoutInChunksAfterTheEchoGivesTheSameRecords()
        {
            string frame = TestData.RspUd(1, TestData.Records);
            // The request echo arrives first, then the frame in three parts; the cuts at 60 and
            // 150 characters are multiples of three, so each falls between bytes of the
            // space-separated hex.
            AssertReadout("10 7B 01 7C 16 | " + frame.Substring(0, 60) + " | " + frame.Substring(60, 90) + " | " + frame.Substring(150));
        }

        [Fact]
        public void NoAnswerGivesTimeout()
        {
            using (Rig rig = new Rig())
            {
                Generation1 meter = rig.Watch(new Generation1(rig.MBus));
                meter.ReadOutDevice(1, TestData.Texts());
                // Without a script the device stays silent; the one event must be READOUTDEVICE
                // with TIMEOUT.
                var ev = rig.Event(1, 9000);
                Assert.Equal(Generation1.READOUTDEVICE, ev.Key);
                Assert.Equal("TIMEOUT", ev.Value);
            }
        }

        [Fact]
        public void LongFrameWithLengthOver250IsRead()
        {
            // Forty six-byte records give 240 record bytes, which with the rest of the frame
            // pushes the length past 250.
            string records = string.Concat(Enumerable.Repeat("04 03 87 D6 12 00 ", 40));
            using (Rig rig = new Rig("10 ?? 01 ?? 16 -> " + TestData.RspUd(1, records)))
            {
                Generation1 meter = rig.Watch(new Generation1(rig.MBus));
                meter.ReadOutDevice(1, TestData.Texts());
                var ev = rig.Event();
                Assert.Equal(Generation1.READOUTDEVICE, ev.Key);
                Assert.Equal(8 + 40, Values(ev.Value).Length);
            }
        }
    }
}
