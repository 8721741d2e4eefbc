/*
 * Exercises the Zenvoria and Innotas radio configuration commands over the scripted cable. Hex
 * payloads are written so that every decoded field can be traced to a byte position. The Zenvoria
 * test reads and writes one configuration, then checks that a later tariff confirmation does not
 * count as a second write. The Innotas tests build one 166-byte parameter image. They decode it
 * through three read commands and return its raw bytes, then confirm that a short reply and a
 * silent device both end in TIMEOUT.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TalleRa.No_Ralbevel_Devices.Meter.Innotas_HKV;
using TalleRa.Ralbevel_Devices;
using TalleRa.Ralbevel_Devices.DeviceDefinitions;
using Xunit;
using static TalleRa.No_Ralbevel_Devices.DeviceDefinitions.DD_Innotas_HKV;
using static TalleRa.Tests.TestData;

namespace TalleRa.Tests
{
    public class ZenvoriaTests
    {
        [Fact]
        public void RadioConfigReadAndWriteThenAnUnrelatedE5()
        {
            // The wildcard request makes the device answer whatever frame the meter sends with
            // this nine-byte payload.
            using (Rig rig = new Rig("* -> " + RspUd(1, "01 02 03 04 05 06 07 08 09")))
            {
                var meter = rig.Watch(new SensoStar2_Zenvoria_wmbus(rig.MBus));
                meter.ReadRadioConfig(1);
                var config = (DD_SS2_Zenvoria_wmbus.RadioParameterData)rig.EventOf(SensoStar2_Zenvoria_wmbus.READRADIOCONFIG);
                // 0x0605 comes from payload bytes 05 06, low byte first; u8Control is the last
                // byte, 09.
                Assert.Equal(0x0605, config.u16HfRapidSlowWeeks);
                Assert.Equal(9, config.u8Control);
            }
            using (Rig rig = new Rig("* -> E5"))
            {
                var meter = rig.Watch(new SensoStar2_Zenvoria_wmbus(rig.MBus));
                meter.WriteRadioConfig(1, 0x1234, new DD_SS2_Zenvoria_wmbus.RadioParameterData { u8HfOnOffTime = 1, u16HfRapidSlowWeeks = 0x0605, u8Control = 9 }, 2);
                Assert.Equal("E5", rig.EventOf(SensoStar2_Zenvoria_wmbus.WRITERADIOCONFIG));
                // 0x1234 appears as 34 12 and u16HfRapidSlowWeeks 0x0605 as 05 06, both low byte
                // first; the trailing 02 is the last argument.
                Assert.Contains("34 12 00 4F 01 00 00 00 05 06 00 00 09 02", rig.Requests()[0]);

                // The tariff write also gets E5 and reports CONFIRMED under BACKUP.
                meter.SetTariff(0x1234, 1, 500, 2, 1);
                Assert.Equal("CONFIRMED", rig.EventOf(Generation2.BACKUP));
                // The config-write event must stay single: the E5 for the tariff must not be
                // reported as a second WRITERADIOCONFIG.
                lock (rig.Events) Assert.Single(rig.Events, e => e.Key == SensoStar2_Zenvoria_wmbus.WRITERADIOCONFIG);
            }
        }
    }

    public class InnotasHkvTests
    {
        /// <summary>
        /// Sixteen bytes, placed at offset 131 of the parameter image and expected back as the AES
        /// key.
        /// </summary>
        private const string Key = "00 11 22 33 44 55 66 77 88 99 AA BB CC DD EE FF";

        // Parameterantwort (166 Bytes, das erste Byte wird uebersprungen), Mehrbytewerte hoechstwertiges Byte zuerst
        public static string Parameters()
        {
            // Zero-filled, so every field not written by put decodes as zero.
            byte[] p = new byte[166];
            Action<int, string> put = (pos, hex) => Array.Copy(Hex(hex), 0, p, pos, Hex(hex).Length);
            put(1, "12 34 56 78");       // Seriennummer
            put(7, "87 65 43 21");       // Funk-ID
            put(13, "01 02");            // K1
            // Big-endian 0x42F70000 is the single-precision bit pattern of 123.5 (exponent 133,
            // mantissa 1.9296875).
            put(41, "42 F7 00 00");      // Zaehlerstand 123.5
            put(49, "03 04 05 18");      // Vormonat 1: 0x0304, 05/24
            // Previous months are four bytes each: 49 + 17 × 4 = 117, so this is stVormonate[17]
            // with year byte 0x18.
            put(117, "0A 0B 0C 18");     // Vormonat 18
            // 11 22 gives u16Variance 0x1122 and 00 3C gives a cycle of 60, both high byte first.
            put(121, "11 22 00 3C 17 05 FF FF FF 07");   // Funk: Varianz, Zyklus, Stop, Start, Maske, Nr
            put(131, Key);
            put(147, "A7 32");           // Herstellerkennung
            put(162, "01 02 03 04");     // Ableseperiode
            // Rendered as space-separated uppercase hex, the format the script and Hex use.
            return string.Join(" ", p.Select(b => b.ToString("X2")));
        }

        private static Innotas_HKV Hkv(Rig rig)
        {
            Innotas_HKV hkv = new Innotas_HKV(rig.MBus);
            // Same lock-and-append pattern as Rig.Watch, attached directly to this device's event.
            hkv.eDeviceDataReceived += (sender, state, data) => { lock (rig.Events) rig.Events.Add(new KeyValuePair<int, object>(state, data)); };
            return hkv;
        }

        [Fact]
        public void TheThreeParameterReadsDecodeTheParameters()
        {
            using (Rig rig = new Rig(Frame("53 FE 51 0F 00 00 A1 08") + " -> " + RspUd(0xFE, Parameters())))
            {
                Innotas_HKV hkv = Hkv(rig);
                hkv.ReadParameters();
                var p = (stParameter)rig.EventOf(Innotas_HKV.READPARAMETERS);
                Assert.Equal(Hex("12 34 56 78"), p.u8SerienNr);
                Assert.Equal(0x0102, p.u16K1);
                Assert.Equal(123.5f, p.fZaehlerstand);
                Assert.Equal(0x0304, p.stVormonate[0].u16Wert);
                Assert.Equal(0x18, p.stVormonate[17].u8Jahr);
                Assert.Equal(0x1122, p.stFunk.u16Variance);
                Assert.Equal(Hex(Key), p.stFunk.u8AESkey);
                Assert.Equal(Hex("A7 32"), p.stFunk.u8MC);
                Assert.Equal(Hex("01 02 03 04"), p.u8LPnr);

                // The same scripted frame answers all three read commands, so each decodes the
                // same image under its own state.
                hkv.ReadRadioConfig();
                Assert.Equal(0x1122, ((stParameter)rig.EventOf(Innotas_HKV.READRADIOCONFIG)).stFunk.u16Variance);
                hkv.ReadBillingData();
                Assert.Equal(123.5f, ((stParameter)rig.EventOf(Innotas_HKV.READBILLINGDATA)).fZaehlerstand);
            }
        }

        [Fact]
        public void RawParameterReadAndAShortReply()
        {
            using (Rig rig = new Rig(Frame("53 FE 51 0F 00 00 A1 08") + " -> " + RspUd(0xFE, Parameters())))
            {
                Innotas_HKV hkv = Hkv(rig);
                hkv.ReadParameters_Byte();
                byte[] raw = (byte[])rig.EventOf(Innotas_HKV.READPARAMETERS_BYTE);
                // Skip(1).Take(161) covers image bytes 1 to 161, so the four bytes of the reading
                // period at 162 are outside the raw result.
                Assert.Equal(161, raw.Length);
                Assert.Equal(Hex(Parameters()).Skip(1).Take(161), raw);
            }
            // A five-byte reply is too short for the parameter image and is reported as TIMEOUT,
            // not as partial data.
            using (Rig rig = new Rig(Frame("53 FE 51 0F 00 00 A1 08") + " -> " + RspUd(0xFE, "00 12 34 56 78")))
            {
                Innotas_HKV hkv = Hkv(rig);
                hkv.ReadParameters();
                Assert.Equal("TIMEOUT", rig.EventOf(Innotas_HKV.READPARAMETERS));
            }
        }

        [Fact]
        public void BillingResetsParametersAndRadioConfigAreConfirmed()
        {
            // Any long frame addressed to 0xFE is confirmed with E5, whatever its length bytes.
            using (Rig rig = new Rig("68 ?? ?? 68 53 FE * -> E5"))
            {
                Innotas_HKV hkv = Hkv(rig);
                hkv.ResetBillingData();
                Assert.Equal("E5", rig.EventOf(Innotas_HKV.RESETBILLINGDATA));
                hkv.ResetBillingData2();
                Assert.Equal("E5", rig.EventOf(Innotas_HKV.RESETBILLINGDATA2));
                hkv.ResetBillingData3(0x10, 0x24);
                Assert.Equal("E5", rig.EventOf(Innotas_HKV.RESETBILLINGDATA3));
                // Writes back exactly the 161 bytes the raw read returns.
                hkv.WriteParameters(Hex(Parameters()).Skip(1).Take(161).ToArray());
                Assert.Equal("E5", rig.EventOf(Innotas_HKV.WRITEPARAMETERS));
                stFunk funk = new stFunk { u16Variance = 0x1122, u16ZyklusZeit = 60, u8ZyklusMaske = Hex("FF FF FF"), u8ZyklusNr = 7, u8AESkey = Hex(Key), u8MC = Hex("A7 32") };
                hkv.WriteRadioConfig(funk);
                Assert.Equal("E5", rig.EventOf(Innotas_HKV.WRITERADIOCONFIG));
                // The fifth request is the radio write; here variance 0x1122 appears as 22 11 and
                // cycle time 60 as 3C 00, low byte first, unlike the parameter image.
                Assert.Contains("77 77 1C 09 22 11 3C 00", rig.Requests()[4]);
            }
            // No script lines, so nothing answers and the reset must time out within nine seconds.
            using (Rig rig = new Rig())
            {
                Hkv(rig).ResetBillingData();
                Assert.Equal("TIMEOUT", rig.EventOf(Innotas_HKV.RESETBILLINGDATA, 9000));
            }
        }
    }
}
