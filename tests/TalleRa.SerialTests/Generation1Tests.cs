using System;
using System.Linq;
using TalleRa.ES_Device_Communication;
using TalleRa.Ralbevel_Devices;
using Xunit;

namespace TalleRa.Tests
{
    public class Generation1Tests
    {
        [Fact]
        public void SettingsSendTheirFramesAndE5Confirms()
        {
            using (Rig rig = new Rig("* -> E5"))
            {
                Generation1 meter = rig.Watch(new Generation1(rig.MBus));
                // In the expected frames, ID 12345678 goes out as 78 56 34 12 and billing date
                // 31.12 as 1F 0C. The time 15.06.2025 10:30 uses the Typ F bytes also found in
                // TestData.Records, and SND_NKE is the short frame whose checksum 41 is 40 + 01.
                var jobs = new Tuple<Func<bool>, int, string>[]
                {
                    Tuple.Create<Func<bool>, int, string>(() => meter.setMBusAdress(1, 5), Generation1.SETMBUSDADRESS, TestData.Frame("53 01 51 01 7A 05")),
                    Tuple.Create<Func<bool>, int, string>(() => meter.setZaehlerID(1, 12345678), Generation1.SETZAEHLERID, TestData.Frame("53 01 51 0C 79 78 56 34 12")),
                    Tuple.Create<Func<bool>, int, string>(() => meter.setBillingDate(1, 31, 12), Generation1.SETBILLINGDATE, TestData.Frame("53 01 51 02 EC 00 1F 0C")),
                    Tuple.Create<Func<bool>, int, string>(() => meter.SetDateAndTime(1, new DateTime(2025, 6, 15, 10, 30, 0), 0), Generation1.SETDATETIME, TestData.Frame("53 01 51 04 ED 00 1E 0A 2F 36")),
                    Tuple.Create<Func<bool>, int, string>(() => meter.clearMaxValues(1), Generation1.CLEARMAXVALUES, TestData.Frame("53 01 51 0F 00 00 00 07")),
                    Tuple.Create<Func<bool>, int, string>(() => meter.send_nke(1), Generation1.SEND_NKE, "10 40 01 41 16"),
                };
                for (int i = 0; i < jobs.Length; i++)
                {
                    Assert.True(jobs[i].Item1());
                    var ev = rig.Event(i + 1);
                    Assert.Equal(jobs[i].Item2, ev.Key);
                    Assert.Equal("CONFIRMED", ev.Value);
                    Assert.Equal(jobs[i].Item3, rig.Requests()[i]);
                }
            }
        }

        [Fact]
        public void SecondaryAddressingSelectsThenRunsTheStoredCall()
        {
            // The SND_NKE to address FF gets an empty reply, and the selection frame with any
            // checksum gets E5. The REQ_UD2 to FD (checksum 7B + FD → 78) gets the full record
            // set, whose first data line is expected to be the header ID 12345678.
            using (Rig rig = new Rig(
                "10 40 FF 3F 16 ->",
                "68 0B 0B 68 53 FD 52 78 56 34 12 FF FF FF FF ?? 16 -> E5",
                "10 ?? FD ?? 16 -> " + TestData.RspUd(0xFD, TestData.Records)))
            {
                Generation1 meter = rig.Watch(new Generation1(rig.MBus));
                rig.MBus.setSlaveSelect(true, "12345678");
                meter.ReadOutDevice(0xFD, TestData.Texts());

                var ev = rig.Event();
                Assert.Equal(Generation1.READOUTDEVICE, ev.Key);
                Assert.Equal("12345678", ((Datensatz_Objects)ev.Value).DataLines[0].Value);
                Assert.Equal(new[] { "10 40 FF 3F 16", TestData.Frame("53 FD 52 78 56 34 12 FF FF FF FF"), "10 7B FD 78 16" }, rig.Requests());

                // gespeicherter Aufruf mit 18 Argumenten: sie werden in der Reihenfolge der Parameter uebergeben
                rig.MBus.setSlaveSelect(true, "12345678");
                rig.MBus.SetImpulseInputs4(0x1234, 1, 2, 100, 3, 4, 200, 5, 6, 300, 7, 8, 400, 0xFD, 0, 0, 0, 0);
                // Polls up to 200 × 20 ms for the sixth request. The expected bytes hold 0x1234 as
                // 34 12, and the values 100, 200, 300 and 400 as 64 00, C8 00, 2C 01 and 90 01.
                for (int i = 0; i < 200 && rig.Requests().Count < 6; i++) System.Threading.Thread.Sleep(20);
                Assert.Contains("53 FD 51 0F 34 12 01 1A 01 02 64 00 03 04 C8 00 00 00 00 00 05 06 2C 01 07 08 90 01", rig.Requests().Last());
            }
        }
    }
}
