/*
 * Saves one stFunk setup through Innotas_HKV.saveSetup to a temporary XML file and loads it back
 * with loadSetupFile. The test checks that the scalar and byte-array fields survive the round
 * trip.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TalleRa.No_Ralbevel_Devices.Meter.Innotas_HKV;
using Xunit;
using static TalleRa.No_Ralbevel_Devices.DeviceDefinitions.DD_Innotas_HKV;

namespace TalleRa.Tests
{
    public class InnotasSetupTests
    {
        [Fact]
        public void RadioSetupsRoundTripThroughXml()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            Innotas_HKV hkv = new Innotas_HKV(null);
            stFunk funk = new stFunk { u16Variance = 0x1122, u16ZyklusZeit = 60, u8ZyklusMaske = TestData.Hex("FF 0F 01"), u8ZyklusNr = 7, u8AESkey = new byte[16], u8MC = TestData.Hex("A7 32") };
            // The byte arrays differ in length, so padding or truncating them on the round trip
            // would fail the checks.
            hkv.saveSetup(new RadioSetups { rSetups = new List<stFunk> { funk } }, file);

            RadioSetups loaded = hkv.loadSetupFile(file);
            File.Delete(file);
            Assert.Equal(0x1122, loaded.rSetups[0].u16Variance);
            Assert.Equal(TestData.Hex("FF 0F 01"), loaded.rSetups[0].u8ZyklusMaske);
            Assert.Equal(TestData.Hex("A7 32"), loaded.rSetups[0].u8MC);
            // Once the file is gone, loading still returns a setup object, only with rSetups null.
            Assert.Null(hkv.loadSetupFile(file).rSetups);
        }
    }
}
