/*
 * Tests the radio module commands of Generation1 devices against a device that replies either with
 * a fixed payload or with E5. Payloads are chosen so that each decoded field can be traced to its
 * byte offset. Write tests compare the reported progress steps and the bytes of the sent requests.
 * Every event comes from rig.Watch.
 */
using System.Linq;
using TalleRa.Ralbevel_Devices;
using TalleRa.Ralbevel_Devices.DeviceDefinitions;
using TalleRa.Ralbevel_Devices.Radio;
using Xunit;

namespace TalleRa.Tests
{
    public class RadioTests
    {
        private const string Key = "00 11 22 33 44 55 66 77 88 99 AA BB CC DD EE FF";

        [Fact]
        public void ReadParametersVersion1()
        {
            // Modi 0x0102, Mode 3, Kanal 4, Power 5, Intervalle 16777232 und 300 s, AES an, Schluessel
            using (Rig rig = new Rig("* -> " + TestData.RspUd(1, "02 01 03 04 05 10 00 00 01 2C 01 00 00 01 " + Key)))
            {
                Radio radio = rig.Watch(new Radio(rig.MBus));
                radio.ReadRadioParameter(1, Radio.RADIO_VERSION1);
                var p = (DD_RADIO.RadioParameterV1)rig.EventOf(Radio.READRADIOPARAMETER);
                Assert.Equal(0x0102, p.RalbevelModi);
                Assert.Equal(new byte[] { 3, 4, 5 }, new[] { p.RadioMode, p.RadioChannel, p.PowerMode });
                Assert.Equal(16777232u, p.IntervalSendRadioTelegram);
                Assert.Equal(300u, p.IntervalreadMbusTelegram);
                Assert.True(p.enableAES);
                Assert.Equal(TestData.Hex(Key), p.AESSchluessel);
            }
        }

        [Fact]
        public void ReadConfig1And2()
        {
            // Ten header bytes, the sixteen-byte key, then nine trailing bytes; both config reads
            // decode this one payload under different layouts.
            string payload = "07 08 09 0A 0B 0C 0D 0E 0F 10 " + Key + " 21 22 23 24 25 26 27 28 29";
            using (Rig rig = new Rig("* -> " + TestData.RspUd(1, payload)))
            {
                Radio radio = rig.Watch(new Radio(rig.MBus));
                radio.ReadRadioConfig1(1);
                var c1 = (DD_RADIO.RadioParameterData)rig.EventOf(Radio.READRADIOCONFIG1);
                radio.ReadRadioConfig2(1);
                var c2 = (DD_RADIO.RadioParameterData)rig.EventOf(Radio.READRADIOCONFIG2);

                Assert.Equal(7, c1.u8HfOnOffTime);
                // Config 1 takes bytes 2 and 3 (09 0A) for this field, giving 0x0A09.
                Assert.Equal(0x0A09, c1.u16HfRapidSlowWeeks);
                Assert.Equal(0x100F, c1.u16HfStartDate);
                Assert.Equal(TestData.Hex(Key), c1.u128HfAESKey);
                Assert.Equal(0x21, c1.u8HfPowerFrequency);

                Assert.Equal(7, c2.u8HfInfoConfigByte);
                // Config 2 reads the same field one byte later, 0A 0B, giving 0x0B0A.
                Assert.Equal(0x0B0A, c2.u16HfRapidSlowWeeks);
                Assert.Equal(0x23, c2.u8HfTelegramsPerDay);
                // The last four bytes 26 27 28 29, low byte first, give 0x29282726.
                Assert.Equal(0x29282726u, c2.u32HfStochastic);
            }
        }

        [Fact]
        public void ReadRadioFirmware()
        {
            using (Rig rig = new Rig(TestData.Frame("53 01 51 0F DA 05 01 00") + " -> " + TestData.RspUd(1, "17")))
            {
                Radio radio = rig.Watch(new Radio(rig.MBus));
                radio.ReadRadioFirmware_SS2WMBus(1);
                // The reply byte 0x17 must come back as an int equal to 23, since a boxed byte
                // would not compare equal.
                Assert.Equal(0x17, rig.EventOf(Radio.READ_RADIO_FIRMWARE_SS2WMBUS));
            }
        }

        [Fact]
        public void RadioCommandsAreConfirmed()
        {
            using (Rig rig = new Rig("* -> E5"))
            {
                Radio radio = rig.Watch(new Radio(rig.MBus));
                radio.sendRadioModuleCommand(1, DD_RADIO.RADIO_ON);
                // For commands the event data is the state constant itself.
                Assert.Equal(Radio.SENDRADIOCOMMAND, rig.EventOf(Radio.SENDRADIOCOMMAND));
                radio.sendRadioModuleCommand2(1, 0x0102);
                Assert.Equal(Radio.SENDRADIOCOMMAND2, rig.EventOf(Radio.SENDRADIOCOMMAND2));
                // One request per command, so neither command retried.
                Assert.Equal(2, rig.Requests().Count);
            }
        }

        [Fact]
        public void WriteConfigSendsThreeFramesThenConfirms()
        {
            DD_RADIO.RadioParameterData config = new DD_RADIO.RadioParameterData { u128HfAESKey = TestData.Hex(Key), u16HfInterval = 900, u8HfPowerFrequency = 3 };
            using (Rig rig = new Rig("* -> E5"))
            {
                Radio radio = rig.Watch(new Radio(rig.MBus));
                radio.WriteRadioConfig2(1, config);
                Assert.Equal("E5", rig.EventOf(Radio.WRITERADIOCONFIG2));
                radio.WriteRadioConfig1(1, 0x11223344, config, 1);
                Assert.Equal("E5", rig.EventOf(Radio.WRITERADIOCONFIG1));

                // STEP data is a byte array of current and total; config 2 sends three frames and
                // config 1 continues the count from 4 of 6.
                var steps = rig.Events.Where(e => e.Key == Generation1.STEP).Select(e => string.Join("/", (byte[])e.Value));
                Assert.Equal(new[] { "1/3", "2/3", "3/3", "4/6", "5/6", "6/6" }, steps);
                Assert.Equal(6, rig.Requests().Count);
                // The fourth request is the first frame of config 1 and carries 0x11223344 low
                // byte first.
                Assert.Contains("44 33 22 11", rig.Requests()[3]);
            }
        }

        [Fact]
        public void WriteParametersVersion1IsConfirmed()
        {
            using (Rig rig = new Rig("* -> E5"))
            {
                Radio radio = rig.Watch(new Radio(rig.MBus));
                radio.writeRadioModuleConfig(1, new DD_RADIO.RadioParameterV1 { RadioMode = 2, IntervalSendRadioTelegram = 16777232, AESSchluessel = TestData.Hex(Key) });
                Assert.Equal("E5", rig.EventOf(Radio.WRITERADIOPARAMETER));
                // The send interval 16777232 is 0x01000010, written low byte first.
                Assert.Contains("10 00 00 01", rig.Requests()[0]);
            }
        }
    }
}
