/*
 * Checks the M-Bus scanner against a scripted device on the far end of a pseudo-terminal cable.
 * Each test builds a Rig whose script pairs request frames with replies and starts a scan or list
 * readout. It then blocks until the matching stop or finish state arrives. Every scanner event is
 * added under a lock to the rig's shared event list, which is then filtered by state. Finally the
 * device records and the exact request sequence are compared, and the class runs unparallelized.
 */
using System.Collections.Generic;
using System.Linq;
using TalleRa.Functions;
using Xunit;

namespace TalleRa.Tests
{
    // Der Scan wartet auf das E5 zur Selektion; parallel laufende Testklassen verzoegern es, daher allein und mit Reserve
    [CollectionDefinition(nameof(MBusScanTests), DisableParallelization = true)]
    [Collection(nameof(MBusScanTests))]
    public class MBusScanTests
    {
        /// <summary>
        /// Passed to the scanner as its local texts; the entry "nicht gefunden" comes back
        /// unchanged as the comment of a device that did not answer during a list readout.
        /// </summary>
        private static readonly string[] Local = { "M-Bus", "nicht gefunden", "Adresse", "Sekundaeradresse", "Auslesen" };

        private static MBus_Scan Scan(Rig rig)
        {
            MBus_Scan scan = new MBus_Scan(rig.MBus, TestData.Texts(), Local);
            // The scanner raises events on its own thread while the test thread polls the same
            // list, so both sides take the lock on rig.Events.
            scan.eDataLoggerDataReceived += (sender, state, data) => { lock (rig.Events) rig.Events.Add(new KeyValuePair<int, object>(state, data)); };
            return scan;
        }

        private static List<object> All(Rig rig, int state)
        {
            // ToList runs inside the lock, so callers get a snapshot that later events cannot
            // change while it is enumerated.
            lock (rig.Events) return rig.Events.Where(e => e.Key == state).Select(e => e.Value).ToList();
        }

        [Fact]
        public void PrimaryScanFindsTheAnsweringAddress()
        {
            // Only address 1 is scripted to answer, so the scan over 1 to 2 must yield exactly one
            // DEVICE_FOUND; address 2 gets no reply.
            using (Rig rig = new Rig("10 7B 01 7C 16 -> " + TestData.RspUd(1, TestData.Records), "10 5B 01 5C 16 -> " + TestData.RspUd(1, TestData.Records)))
            {
                MBus_Scan scan = Scan(rig);
                scan.StartPrimaryAdressScan(1, 2);
                rig.EventOf(MBus_Scan.PRIM_SCAN_STOPPED, 15000);

                var found = All(rig, MBus_Scan.DEVICE_FOUND).Cast<MBus_Scan.DeviceData>().ToList();
                Assert.Single(found);
                Assert.Equal(1, found[0].MBusAdress);
                Assert.Equal("12345678", found[0].SecondaryAdress);
                Assert.Equal("EFE", found[0].Manufacturer);
                // Short-frame checksum is C plus A modulo 256: 0x7B + 0x01 = 0x7C and 0x7B + 0x02
                // = 0x7D, so both addresses were polled once and in order.
                Assert.Equal(new[] { "10 7B 01 7C 16", "10 7B 02 7D 16" }, rig.Requests());
            }
        }

        [Fact]
        public void SecondaryWildcardScanSelectsAndReadsTheDevice()
        {
            // The device confirms only this one selection frame with E5; the second line replies
            // with data to any short frame addressed to 0xFD.
            using (Rig rig = new Rig(
                TestData.Frame("53 FD 52 7F 56 34 12 FF FF FF FF") + " -> E5",
                "10 ?? FD ?? 16 -> " + TestData.RspUd(1, TestData.Records)))
            {
                MBus_Scan scan = Scan(rig);
                scan.StartSecondaryAdressScan("123456FF", "123457FF", 1000);
                rig.EventOf(MBus_Scan.SECOND_SCAN_STOPPED, 40000);

                var found = All(rig, MBus_Scan.DEVICE_FOUND).Cast<MBus_Scan.DeviceData>().ToList();
                Assert.Single(found);
                Assert.Equal("12345678", found[0].SecondaryAdress);
                List<string> requests = rig.Requests();
                // The broadcast to 0xFF comes first; its checksum is 0x40 + 0xFF = 0x13F,
                // truncated to 0x3F.
                Assert.Equal("10 40 FF 3F 16", requests[0]);
                // The next request is the same selection but with 0F instead of 7F after 52; the
                // scripted 7F frame only has to appear somewhere later in the trail.
                Assert.Equal(TestData.Frame("53 FD 52 0F 56 34 12 FF FF FF FF"), requests[1]);
                Assert.Contains(TestData.Frame("53 FD 52 7F 56 34 12 FF FF FF FF"), requests);
            }
        }

        [Fact]
        public void ReadoutOfAFoundList()
        {
            using (Rig rig = new Rig("10 ?? 01 ?? 16 -> " + TestData.RspUd(1, TestData.Records)))
            {
                MBus_Scan scan = Scan(rig);
                // Entries carry only a primary address; the script answers address 01 alone, so
                // entry 2 must end as DEVICE_READED_NOT_FOUND.
                var list = new List<MBus_Scan.DeviceData> { new MBus_Scan.DeviceData { MBusAdress = 1 }, new MBus_Scan.DeviceData { MBusAdress = 2 } };
                scan.startReadOutPrimary(list);
                rig.EventOf(MBus_Scan.LIST_READOUTFINISH, 20000);

                var read = (MBus_Scan.DeviceData)rig.EventOf(MBus_Scan.DEVICE_READED);
                Assert.Equal(1, read.MBusAdress);
                // Index 8 is the first record value, because the first eight lines hold the header
                // fields, as in the readout tests.
                Assert.Equal("1234.567", read.deviceData.DataLines[8].Value);
                var missing = (MBus_Scan.DeviceData)rig.EventOf(MBus_Scan.DEVICE_READED_NOT_FOUND);
                Assert.Equal(2, missing.MBusAdress);
                Assert.Equal("nicht gefunden", missing.comment);
            }
        }
    }
}
