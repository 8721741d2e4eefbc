/*
 * Covers three helpers. LanguageReader lists the language files of a folder by their name
 * attribute and serves texts from the language loaded last. PictureBuilder converts a bitmap to
 * bytes in a named format and back. Two state machine subclasses show how steps are entered,
 * retried, failed and finished. Run turns the asynchronous TestFinished event into a result that
 * can be asserted.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using TalleRa.Functions;
using TalleRa.StateMachine;
using TalleRa.Translation;
using Xunit;

namespace TalleRa.Tests
{
    public class LanguageReaderTests
    {
        [Fact]
        public void LanguagesAreListedLoadedAndTranslated()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "de.xml"), "<Language name=\"Deutsch\" font=\"Arial\"><texts><text name=\"ok\">Gut</text></texts></Language>");
            // The quote text holds XML escapes and a literal backslash-n; getText must turn these
            // into "<a> & b", a newline and "c".
            File.WriteAllText(Path.Combine(dir, "en.xml"), "<Language name=\"English\" font=\"Tahoma\"><texts><text name=\"ok\">Good</text><text name=\"quote\">&lt;a&gt; &amp; b\\nc</text></texts></Language>");

            LanguageReader reader = new LanguageReader("/nowhere/app", dir);
            // Directory order is not fixed, so the names are sorted before comparing.
            Assert.Equal(new[] { "Deutsch", "English" }, reader.getInfo().LanguageFileList.Select(f => f.language).OrderBy(l => l));

            LanguageTexts english = reader.loadLanguage("English");
            Assert.Equal("Tahoma", english.font);
            Assert.Equal("Good", reader.getText("ok"));
            Assert.Equal("<a> & b" + Environment.NewLine + "c", reader.getText("quote"));
            // A name missing from the loaded language yields "undefined" rather than null.
            Assert.Equal("undefined", reader.getText("missing"));
            reader.loadLanguage("Deutsch");
            Assert.Equal("Gut", reader.getText("ok"));
        }
    }

    public class PictureBuilderTests
    {
        [Fact]
        public void EachFormatRoundTripsAndAnUnknownOneGivesNull()
        {
            PictureBuilder builder = new PictureBuilder();
            using (Bitmap bitmap = new Bitmap(4, 3))
            {
                bitmap.SetPixel(1, 1, Color.Red);
                // Both jpg/jpeg and tif/tiff spellings are accepted, and so is upper-case "PNG".
                foreach (string format in new[] { "jpg", "jpeg", "bmp", "gif", "tiff", "tif", "png", "PNG" })
                {
                    byte[] bytes = builder.imageToByteArray(bitmap, format);
                    Image image = builder.byteArrayToImage(bytes);
                    Assert.Equal(new Size(4, 3), image.Size);
                }
                // Only PNG is checked pixel by pixel, since JPEG is lossy and may change the red
                // pixel.
                Assert.Equal(Color.Red.ToArgb(), ((Bitmap)builder.byteArrayToImage(builder.imageToByteArray(bitmap, "png"))).GetPixel(1, 1).ToArgb());
                // An unknown format name and bytes that are not an image both give null instead of
                // throwing.
                Assert.Null(builder.imageToByteArray(bitmap, "svg"));
                Assert.Null(builder.byteArrayToImage(new byte[] { 1, 2, 3 }));
            }
        }
    }

    public class StateMachineTests
    {
        // Ablauf eines Aufrufers: jeder Schritt meldet sich, "Messen" braucht beim ersten Mal eine Wiederholung
        private class Procedure : StateMachine_v2
        {
            /// <summary>
            /// Steps can be entered off the test thread, so Entered is written under a lock.
            /// </summary>
            public readonly List<string> Entered = new List<string>();
            public bool Retried;
            /// <summary>
            /// Empty accessors discard any handler; these tests only listen to TestFinished.
            /// </summary>
            public override event dataReceived DataReceived { add { } remove { } }

            public override void performStep(object o)
            {
                base.performStep(o);
                // The argument is the key of the current step, such as 10, 20 or 30, and the
                // indexer looks up its name.
                string name = testSteps[Convert.ToInt32(o)];
                lock (Entered) Entered.Add(name);
                // retryStep repeats the current step, so "Messen" is entered twice. "Fehler" ends
                // the run with that error text, and any other step starts the timer that moves to
                // the next key.
                if (name == "Messen" && !Retried) { Retried = true; retryStep(); }
                else if (name == "Fehler") finishTestFail("kaputt");
                else startStateTimer();
            }
        }

        private static KeyValuePair<bool, string> Run(Action<testFinished> subscribe, Action start)
        {
            // The handler is attached before start runs, so a run that finishes at once is not
            // missed; the wait gives up after 5 s.
            var done = new ManualResetEvent(false);
            var result = new KeyValuePair<bool, string>();
            subscribe((sender, error, number, success) => { result = new KeyValuePair<bool, string>(success, error); done.Set(); });
            start();
            Assert.True(done.WaitOne(5000));
            return result;
        }

        [Fact]
        public void StepsRunInOrderWithARetryUntilSuccess()
        {
            Procedure p = new Procedure { testSteps = new SortedList<int, string> { { 10, "Start" }, { 20, "Messen" }, { 30, "Ende" } } };
            Assert.Equal(new KeyValuePair<bool, string>(true, "OK"), Run(h => p.TestFinished += h, () => p.startTest(false)));
            Assert.Equal(new[] { "Start", "Messen", "Messen", "Ende" }, p.Entered);
        }

        [Fact]
        public void AFailingStepEndsTheProcedureInTestMode()
        {
            Procedure p = new Procedure();
            // Start is called before testSteps is assigned. In test mode the run stops at the
            // failing step, so "Ende" is never entered.
            p.Start();
            p.testSteps = new SortedList<int, string> { { 1, "Start" }, { 5, "Fehler" }, { 9, "Ende" } };
            Assert.Equal(new KeyValuePair<bool, string>(false, "kaputt"), Run(h => p.TestFinished += h, () => p.startTest(true)));
            Assert.Equal(new[] { "Start", "Fehler" }, p.Entered);
        }

        private enum Steps { Start, Messen, Kalibrieren, Ende }

        // Ablauf ueber die Aufzaehlung der Zustaende; im Testmodus nur die ausgewaehlten Schritte
        private class EnumProcedure : StateMachine<Steps>
        {
            public readonly List<string> Entered = new List<string>();
            public override event dataReceived DataReceived { add { } remove { } }
            protected override IEnumerable<Steps> ConfigureStates() { return (Steps[])Enum.GetValues(typeof(Steps)); }
            public override bool writeErrorToDatabase(string errorText, int errorNumber, int pruefpunkt) { return true; }

            public override void performStep(object o)
            {
                base.performStep(o);
                lock (Entered) Entered.Add(CurrentState.ToString());
                // In test mode, reaching Ende does not finish the run; the selected-steps test
                // shows the run ending after the last selected step instead.
                if (CurrentState == Steps.Ende && !testMode) finishTestSuccess();
                else startStateTimer();
            }
        }

        [Fact]
        public void EnumStatesRunAllStepsOrOnlyTheSelectedOnesInTestMode()
        {
            EnumProcedure all = new EnumProcedure();
            Assert.True(Run(h => all.TestFinished += h, () => all.startTest(false)).Key);
            Assert.Equal(new[] { "Start", "Messen", "Kalibrieren", "Ende" }, all.Entered);

            EnumProcedure selected = new EnumProcedure { testMode = true };
            selected.Start();
            // Only the keys choose the states: 0 and 2 select Start and Kalibrieren. Entered
            // records enum names, not "Anfang" or "Kalibrierung".
            selected.testSteps = new SortedList<int, string> { { (int)Steps.Start, "Anfang" }, { (int)Steps.Kalibrieren, "Kalibrierung" } };
            Assert.True(Run(h => selected.TestFinished += h, () => selected.startTest(true)).Key);
            Assert.Equal(new[] { "Start", "Kalibrieren" }, selected.Entered);
        }
    }
}
