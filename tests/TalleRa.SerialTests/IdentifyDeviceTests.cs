/*
 * Tests device detection with Identify_Device on a scripted bus. One test uses a Generation3 meter
 * that answers the readout and the device-info request; the other uses a bus where nothing
 * answers. The Identify helper records every detection's state and type, and copies state and data
 * into rig.Events so rig.EventOf can wait on them.
 */
using System.Collections.Generic;
using TalleRa.ES_Device_Communication;
using TalleRa.Functions;
using Xunit;

namespace TalleRa.Tests
{
    public class IdentifyDeviceTests
    {
        private static Identify_Device Identify(Rig rig, List<KeyValuePair<int, MBusHelpClass.deviceTypeAnswer>> found)
        {
            Identify_Device identify = new Identify_Device(rig.MBus);
            identify.eDeviceDetected += (sender, state, type, data) =>
            {
                // The event can fire while the test reads these lists, so both are changed only
                // under their locks.
                lock (found) found.Add(new KeyValuePair<int, MBusHelpClass.deviceTypeAnswer>(state, type));
                lock (rig.Events) rig.Events.Add(new KeyValuePair<int, object>(state, data));
            };
            return identify;
        }

        [Fact]
        public void DeviceInfoOfAGeneration3MeterGivesItsType()
        {
            // Geraeteinfo: Typ 0 (SensoStar2), Variante 6 (SENSOSTAR2_MID_2), Medium 04
            using (Rig rig = new Rig(
                "10 ?? 01 ?? 16 -> " + TestData.RspUd(1, TestData.Records),
                TestData.Frame("53 01 51 0F 00 00 00 52") + " -> " + TestData.RspUd(1, "00 00 06 00 04")))
            {
                var found = new List<KeyValuePair<int, MBusHelpClass.deviceTypeAnswer>>();
                // Detection reads the records first and then sends the 00 52 device-info request.
                // The test requires variant 6 to give deviceType 17 and expects two detections in
                // order: DETECEDDEVICE, then DETECEDDEVICE_IDENTIFY.
                Identify(rig, found).detectDevice(1, TestData.Texts());
                rig.EventOf(Identify_Device.DETECEDDEVICE_IDENTIFY);
                lock (found)
                {
                    Assert.Equal(Identify_Device.DETECEDDEVICE, found[0].Key);
                    Assert.Equal(Identify_Device.DETECEDDEVICE_IDENTIFY, found[1].Key);
                    Assert.Equal(17, found[1].Value.deviceType);
                }
            }
        }

        [Fact]
        public void NothingAnsweringIsReportedAsNotDetected()
        {
            using (Rig rig = new Rig())
            {
                var found = new List<KeyValuePair<int, MBusHelpClass.deviceTypeAnswer>>();
                Identify(rig, found).detectDevice(1, TestData.Texts());
                // With an empty script the wait is raised to 40000. The outcome must be TIMEOUT
                // after exactly six requests, with a single detection carrying deviceType 0.
                Assert.Equal("TIMEOUT", rig.EventOf(Identify_Device.DETECEDDEVICE, 40000));
                lock (found)
                {
                    Assert.Single(found);
                    Assert.Equal(0, found[0].Value.deviceType);
                }
                Assert.Equal(6, rig.Requests().Count);
            }
        }
    }
}
