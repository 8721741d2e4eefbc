/*
 * Tests the Landis+Gyr ultrasonic meter driver Ultraschall_lg and the bench sequence
 * Ultraschall_Steps_Volume_Flow over a cable rig. UltraschallLgTests checks single commands: the
 * state answer and how it sets the zero preamble of the next command, parsing of the data
 * telegram, and date and time writes. BenchSequenceTests runs whole sequences. Its Bench helper
 * loads the test-mode script when ACTIVATE_TESTMODE is reported, so one rig can answer first as a
 * meter in normal mode (Nb+) and then as one in test mode (Pb+). Answers and steps arrive through
 * driver events, are stored under locks and are polled with short sleeps.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using TalleRa.PeripheralCom.LandisGyr;
using Xunit;

namespace TalleRa.Tests
{
    // Landis+Gyr Ultraschallzaehler am Optokopf: ASCII-Kommandos mit CR LF hinter einem Nullvorspann, Antworten enden mit ! CR LF
    public class UltraschallLgTests
    {
        internal static string Ascii(string text)
        {
            // Renders text as space-separated two-digit hex bytes, the notation the rig scripts
            // use.
            return string.Join(" ", Encoding.ASCII.GetBytes(text).Select(b => b.ToString("X2")));
        }

        internal static string Command(string text)
        {
            // The leading * lets any zero preamble in front of the command match.
            return "* " + Ascii(text + "\r\n");
        }

        // Datentelegramm: Messbereich, Firmware mit Eichsiegel (Feld 6 = 1), Volumen, Durchfluss -2 (pseudohex ??><78 = FFEC78)
        internal const string Data = "/LUG\r\n0.0(1)6.27(2.5*m3ph)9.1(X&1&2&3&4&1&1.7)9.2(0)9.26(123.456*m3)9.27(??><78)9.28(0)!\r\n";

        internal static Ultraschall_lg Meter(Rig rig, List<KeyValuePair<int, string>> answers)
        {
            // Fixes the thread culture so number formatting in the parsed results does not follow
            // the machine's settings.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            Ultraschall_lg lg = new Ultraschall_lg();
            lg.setCOMPort(rig.Port);
            Assert.True(lg.OpenPort());
            // WORKING notifications are dropped; only final states are kept, each stored as
            // message|error.
            lg.mDataReceived += (message, state, error) => { if (state != Ultraschall_lg.WORKING) lock (answers) answers.Add(new KeyValuePair<int, string>(state, message + "|" + error)); };
            return lg;
        }

        internal static string Wait(List<KeyValuePair<int, string>> answers, int state)
        {
            // Polls up to 400 times at 20 ms, about 8 s. The matched answer is removed, so a later
            // wait for the same state needs a fresh answer.
            for (int i = 0; i < 400; i++)
            {
                lock (answers) foreach (var a in answers) if (a.Key == state) { answers.Remove(a); return a.Value; }
                Thread.Sleep(20);
            }
            throw new TimeoutException("no answer for state " + state);
        }

        private static int Preamble(string request)
        {
            // Counts the zero bytes before the first non-zero byte of a request.
            return TestData.Hex(request).TakeWhile(b => b == 0).Count();
        }

        [Fact]
        public void DeviceStateSelectsThePreambleOfTheNextCommand()
        {
            using (Rig rig = Rig.Cable(Command("?") + " -> " + Ascii("Nb+!\r\n"), Command("L1") + " -> " + Ascii(Data)))
            {
                var answers = new List<KeyValuePair<int, string>>();
                Ultraschall_lg lg = Meter(rig, answers);
                // After Nb+ the L1 command gets 40 zeros and after Pb+ it gets 130, while ? gets
                // 40 both times; the final check pins this as 40, 40, 40, 130.
                lg.getDeviceState(true);
                Assert.Equal("Nb+!\r\n|COMMAND_OK", Wait(answers, Ultraschall_lg.US_STATE));
                lg.readWholeData();
                Wait(answers, Ultraschall_lg.US_GET_WHOLE_DATA);

                // Loads a second script so the same meter now reports Pb+.
                rig.Device.Load(new[] { Command("?") + " -> " + Ascii("Pb+!\r\n"), Command("L1") + " -> " + Ascii(Data) });
                lg.getDeviceState(true);
                Assert.Equal("Pb+!\r\n|COMMAND_OK", Wait(answers, Ultraschall_lg.US_STATE));
                lg.readWholeData();
                Wait(answers, Ultraschall_lg.US_GET_WHOLE_DATA);
                lg.ClosePort();

                Assert.Equal(new[] { 40, 40, 40, 130 }, rig.Requests().Select(Preamble));
            }
        }

        [Fact]
        public void DataReadoutIsParsed()
        {
            using (Rig rig = Rig.Cable(Command("?") + " -> " + Ascii("Nb+!\r\n"), Command("L1") + " -> " + Ascii(Data)))
            {
                var answers = new List<KeyValuePair<int, string>>();
                Ultraschall_lg lg = Meter(rig, answers);
                lg.readWholeData();
                string data = Wait(answers, Ultraschall_lg.US_GET_WHOLE_DATA).Split('|')[0];
                lg.ClosePort();

                // Flow comes from 9.27, volume from 9.26, the calibration text from the sixth
                // field of 9.1 being 1, the firmware from its seventh field, and the range from
                // the 2.5 in 6.27. The volume is expected with a comma even under the invariant
                // culture.
                Assert.Equal("-2", lg.analysAnswerForFlowValue(data));
                Assert.Equal("123,456", lg.analysAnswerForVolumeValue(data));
                Assert.Equal("Eichsiegel gesetzt", lg.analysAnswerForCalibrationSign(data));
                Assert.Equal("1.7", lg.analysAnswerForFirmwareVersin(data));
                Assert.Equal(2.5, lg.getMeasurementRange(data));
                Assert.Equal("0.8", lg.analysAnswerForFlowValue(data.Replace("??><78", "0007=0")));
            }
        }

        [Fact]
        public void DateAndTimeAreWrittenAsPseudoHexDigits()
        {
            // The state is read first so the mode is known before the writes; the expected L80?67=
            // and L7?2>2 are the pseudo-hex forms the driver must send for 2025-06-15 and 10:30.
            using (Rig rig = Rig.Cable(Command("?") + " -> " + Ascii("Nb+!\r\n"), Command("L80?67=") + " -> " + Ascii("0!\r\n"), Command("L7?2>2") + " -> " + Ascii("0!\r\n")))
            {
                var answers = new List<KeyValuePair<int, string>>();
                Ultraschall_lg lg = Meter(rig, answers);
                lg.getDeviceState(true);
                Wait(answers, Ultraschall_lg.US_STATE);
                lg.setDate(new DateTime(2025, 6, 15));
                Assert.Equal("0!\r\n|COMMAND_OK", Wait(answers, Ultraschall_lg.US_SET_DATE));
                lg.setTime(new DateTime(2025, 6, 15, 10, 30, 0));
                Assert.Equal("0!\r\n|COMMAND_OK", Wait(answers, Ultraschall_lg.US_SET_TIME));
                lg.ClosePort();
            }
        }
    }

    public class BenchSequenceTests
    {
        /// <summary>
        /// Answers of a meter already in test mode: ? gives Pb+, P5 returns the data telegram, and
        /// the other commands answer 0!.
        /// </summary>
        private static readonly string[] TestMode =
        {
            UltraschallLgTests.Command("?") + " -> " + UltraschallLgTests.Ascii("Pb+!\r\n"),
            UltraschallLgTests.Command("L<0000001") + " -> " + UltraschallLgTests.Ascii("0!\r\n"),
            UltraschallLgTests.Command("P3") + " -> " + UltraschallLgTests.Ascii("0!\r\n"),
            UltraschallLgTests.Command("P1") + " -> " + UltraschallLgTests.Ascii("0!\r\n"),
            UltraschallLgTests.Command("P7") + " -> " + UltraschallLgTests.Ascii("0!\r\n"),
            UltraschallLgTests.Command("P5") + " -> " + UltraschallLgTests.Ascii(UltraschallLgTests.Data),
            UltraschallLgTests.Command("P0") + " -> " + UltraschallLgTests.Ascii("0!\r\n"),
        };

        private class Run
        {
            /// <summary>
            /// Written from the driver's event handler and read by the test thread, so every access
            /// locks it.
            /// </summary>
            public readonly List<KeyValuePair<States_US_Flowtest, int>> Steps = new List<KeyValuePair<States_US_Flowtest, int>>();
            public string Result;

            public bool Seen(States_US_Flowtest state, int error)
            {
                lock (Steps) return Steps.Any(s => s.Key == state && s.Value == error);
            }

            public void WaitFor(States_US_Flowtest state, int error)
            {
                // Polls up to 500 times at 20 ms, about 10 s, then asserts once more and lists all
                // recorded steps in the failure message.
                for (int i = 0; i < 500 && !Seen(state, error); i++) Thread.Sleep(20);
                lock (Steps) Assert.True(Seen(state, error), state + "/" + error + " not in " + string.Join(",", Steps.Select(s => s.Key + "/" + s.Value)));
            }
        }

        // Ablauf mit einem Zaehler im Normalbetrieb (Nb+), der sich per Telegramm in den Pruefbetrieb (Pb+) schalten laesst
        private static Run Bench(Rig rig, Action<Ultraschall_Steps_Volume_Flow> start, bool fromNormalMode)
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            Ultraschall_lg lg = new Ultraschall_lg();
            lg.setCOMPort(rig.Port);
            lg.OpenPort();
            Ultraschall_Steps_Volume_Flow bench = new Ultraschall_Steps_Volume_Flow(lg);
            Run run = new Run();
            bench.sendResult += result => run.Result = result;
            // Every step is recorded. On ACTIVATE_TESTMODE the rig switches to the test-mode
            // answers, and on PRUEFBETRIEB_BEREIT the test starts the real bench test itself.
            bench.mDataReceived += (state, message, error) =>
            {
                lock (run.Steps) run.Steps.Add(new KeyValuePair<States_US_Flowtest, int>(state, error));
                if (state == States_US_Flowtest.ACTIVATE_TESTMODE) rig.Device.Load(TestMode);
                if (state == States_US_Flowtest.PRUEFBETRIEB_BEREIT) bench.StartRealBenchtestIfRunning();
            };
            // A meter that starts in test mode gets the test-mode script before the sequence
            // begins.
            if (!fromNormalMode) rig.Device.Load(TestMode);
            start(bench);
            return run;
        }

        private static Rig NormalModeMeter()
        {
            return Rig.Cable(UltraschallLgTests.Command("?") + " -> " + UltraschallLgTests.Ascii("Nb+!\r\n"),
                UltraschallLgTests.Command("L<0000001") + " -> " + UltraschallLgTests.Ascii("0!\r\n"));
        }

        private static List<string> Commands(Rig rig)
        {
            // Strips the zero preamble and trailing CR LF so requests compare as plain command
            // text.
            return rig.Requests().Select(r => Encoding.ASCII.GetString(TestData.Hex(r).SkipWhile(b => b == 0).ToArray()).TrimEnd()).ToList();
        }

        [Fact]
        public void FlowTestRunsTheWholeSequence()
        {
            using (Rig rig = NormalModeMeter())
            {
                Ultraschall_Steps_Volume_Flow bench = null;
                // Starting from Nb+, the flow run must switch the meter with L<0000001, query
                // again, then send P3, P7, P5 and finally P0. The result -2 is the flow value
                // parsed from Data.
                Run run = Bench(rig, b => { bench = b; b.Start_Benchtest(US_LG_BENCH_TEST_MODE.FLOW_BENCHTEST, true); }, true);
                run.WaitFor(States_US_Flowtest.PRUEFBETRIEB_STARTEN, 0);
                Thread.Sleep(200);
                bench.StopRealBenchtestIfBenchTestIsRunning();
                run.WaitFor(States_US_Flowtest.BENCH_TEST_FINISH, 0);
                Assert.Equal("-2", run.Result);
                Assert.Equal(new[] { "?", "L<0000001", "?", "P3", "P7", "P5", "P0" }, Commands(rig));
            }
        }

        [Fact]
        public void VolumeTestReportsTheVolume()
        {
            using (Rig rig = Rig.Cable())
            {
                Ultraschall_Steps_Volume_Flow bench = null;
                // Started in test mode with false, the volume run sends P1 instead of P3, sends no
                // P0 and reports the volume 123,456.
                Run run = Bench(rig, b => { bench = b; b.Start_Benchtest(US_LG_BENCH_TEST_MODE.VOLUME_BENCHTEST, false); }, false);
                run.WaitFor(States_US_Flowtest.PRUEFBETRIEB_STARTEN, 0);
                Thread.Sleep(200);
                bench.StopRealBenchtestIfBenchTestIsRunning();
                run.WaitFor(States_US_Flowtest.BENCH_TEST_FINISH, 0);
                Assert.Equal("123,456", run.Result);
                Assert.Equal(new[] { "?", "P1", "P7", "P5" }, Commands(rig));
            }
        }

        [Fact]
        public void CheckModeAndBackToNormalMode()
        {
            using (Rig rig = Rig.Cable())
            {
                Run check = Bench(rig, b => b.Start_Benchtest(US_LG_BENCH_TEST_MODE.CHECK_MODE_READY, false), false);
                check.WaitFor(States_US_Flowtest.BENCH_TEST_FINISH, 0);
                // Check mode sends only the state query.
                Assert.Equal(new[] { "?" }, Commands(rig));
            }
            using (Rig rig = Rig.Cable())
            {
                Run normal = Bench(rig, b => b.setMeterToNormalMode(), false);
                normal.WaitFor(States_US_Flowtest.BENCH_TEST_FINISH, 0);
                // Returning to normal mode sends the state query and P0.
                Assert.Equal(new[] { "?", "P0" }, Commands(rig));
            }
        }

        [Fact]
        public void ARefusedCommandIsNotReportedAsStarted()
        {
            using (Rig rig = Rig.Cable())
            {
                Ultraschall_Steps_Volume_Flow bench = null;
                Run run = Bench(rig, b => { bench = b; b.Start_Benchtest(US_LG_BENCH_TEST_MODE.FLOW_BENCHTEST, true); }, false);
                // The new script makes P3 answer ?!, so the sequence keeps sending P3; the loop
                // waits until P3 has been sent twice before stopping.
                rig.Device.Load(new[] { TestMode[0], UltraschallLgTests.Command("P3") + " -> " + UltraschallLgTests.Ascii("?!\r\n") });
                for (int i = 0; i < 200 && Commands(rig).Count(c => c == "P3") < 2; i++) Thread.Sleep(20);
                bench.Stop_Benchtest();
                Assert.True(Commands(rig).Count(c => c == "P3") >= 2);
                // A refused P3 must never produce PRUEFBETRIEB_STARTEN with error 0.
                Assert.False(run.Seen(States_US_Flowtest.PRUEFBETRIEB_STARTEN, 0));
            }
        }
    }
}
