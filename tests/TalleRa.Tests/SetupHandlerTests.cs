/*
 * A subclass of SetupHandler_V01 records the article number passed to setSetupChecked. The test
 * checks that generateLCDFunctionsData carries a 3 × 16 loop array into deviceLoops, with a set
 * entry unchanged.
 */
using TalleRa.Ralbevel_Devices.Meter.SetupHandler;
using Xunit;

namespace TalleRa.Tests
{
    public class SetupHandlerTests
    {
        // Setup-Handler eines Aufrufers
        private class MeterSetup : SetupHandler_V01
        {
            public string Checked;
            public override void setSetupChecked(string artikelNr) { Checked = artikelNr; }
        }

        [Fact]
        public void CallerSetupBuildsTheDisplayLoops()
        {
            int[,] loops = new int[3, 16];
            loops[1, 2] = 0x2A;
            MeterSetup setup = new MeterSetup();
            setup.setSetupChecked("4711");

            var lcd = setup.generateLCDFunctionsData(loops);
            Assert.Equal(0x2A, lcd.deviceLoops[1, 2]);
            Assert.Equal("4711", setup.Checked);
        }
    }
}
