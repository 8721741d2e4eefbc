/*
 * Runs the updater end to end against a local FTP server. FtpServer builds a temporary tree with a
 * version list, an update script and a product folder, starts pyftpdlib on a free loopback port,
 * and kills it on Dispose. The test then drives Updates through its event states in order. First
 * the server version is read and the revision log arrives. Then the files are downloaded and
 * compared byte for byte. Finally installUpdate runs the script, which records its arguments in a
 * file that the test reads back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;
using Updates = TalleRa.Automatic_Updates.Automatic_Updates;

namespace TalleRa.Tests
{
    // FTP-Server auf 127.0.0.1 (Debians python3-pyftpdlib) mit Versionsliste, Updater, Revisionslog und Dateien.
    // Wie der Update-Server beantwortet er SIZE auch im ASCII-Modus: FtpWebRequest fragt die Groesse ohne TYPE I ab.
    public sealed class FtpServer : IDisposable
    {
        private readonly Process server;
        public readonly string Address;
        public readonly string Root;

        public FtpServer()
        {
            Root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(Root, "prog"));
            File.WriteAllText(Path.Combine(Root, "versions_info.txt"), "Anderes=1.0.0.0\nTalleRaTest=9.9.9.9\n");
            // The script writes each of its arguments on its own line into updater_args.txt beside
            // itself, which is how the test sees what installUpdate passed.
            File.WriteAllText(Path.Combine(Root, "updater.sh"), "#!/bin/sh\nprintf '%s\\n' \"$@\" > \"$(dirname \"$0\")/updater_args.txt\"\n");
            File.WriteAllText(Path.Combine(Root, "prog", "revisions.txt"), "9.9.9.9: neue Geraete\n9.9.9.8: Fehler behoben\n");
            File.WriteAllText(Path.Combine(Root, "prog", "readme.txt"), "Hinweise");
            // 5000 bytes cycling through 0..255, so a truncated or altered download fails the
            // comparison at the end.
            File.WriteAllBytes(Path.Combine(Root, "prog", "setup.bin"), Enumerable.Range(0, 5000).Select(i => (byte)i).ToArray());

            // Binding to port 0 lets the OS pick a free port; the listener is stopped at once so
            // the Python server can bind that number.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string script = Root + ".py";
            File.WriteAllText(script, string.Join("\n",
                "import sys",
                "from pyftpdlib.authorizers import DummyAuthorizer",
                "from pyftpdlib.handlers import FTPHandler",
                "from pyftpdlib.servers import FTPServer",
                "class Handler(FTPHandler):",
                "    def ftp_SIZE(self, path):",
                "        self._current_type = 'i'",
                "        return FTPHandler.ftp_SIZE(self, path)",
                "Handler.authorizer = DummyAuthorizer()",
                "Handler.authorizer.add_anonymous(sys.argv[2])",
                "FTPServer(('127.0.0.1', int(sys.argv[1])), Handler).serve_forever()", ""));
            // The script receives the port and the root, and serves the root to anonymous users.
            // Standard error is read asynchronously with an empty handler so the server's log
            // output is drained instead of filling the pipe.
            server = Process.Start(new ProcessStartInfo("/usr/bin/python3", script + " " + port + " " + Root) { UseShellExecute = false, RedirectStandardError = true });
            server.ErrorDataReceived += (s, e) => { };
            server.BeginErrorReadLine();
            // Waits up to 100 × 100 ms = 10 s for the port to accept a connection; the constructor
            // finishes either way.
            for (int i = 0; i < 100; i++)
            {
                try { using (new TcpClient("127.0.0.1", port)) break; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            Address = "ftp://127.0.0.1:" + port + "/";
        }

        public void Dispose()
        {
            // Kill throws if the process has already exited; that is ignored so disposal does not
            // hide the test's own result.
            try { server.Kill(); } catch { }
        }
    }

    public class AutomaticUpdatesTests
    {
        [Fact]
        public void NewerServerVersionIsDownloadedAndInstalled()
        {
            using (FtpServer ftp = new FtpServer())
            {
                // Mono uebersetzt den FTP-Client beim ersten Zugriff; der Updater gibt jedem Download nur 2 s
                FtpWebRequest size = (FtpWebRequest)WebRequest.Create(ftp.Address + "versions_info.txt");
                size.Method = WebRequestMethods.Ftp.GetFileSize;
                size.Proxy = null;
                size.GetResponse().Close();
                using (WebClient warmup = new WebClient { Proxy = null })
                    warmup.DownloadFileTaskAsync(new Uri(ftp.Address + "versions_info.txt"), Path.Combine(ftp.Root, "warmup.txt")).Wait();
                // Events arrive from the updater's threads, so the list is only touched under its
                // lock; each entry keeps the state and the first data argument.
                var events = new List<KeyValuePair<int, object>>();
                Updates updates = new Updates("TalleRa", "Zeitueberschreitung", "kein Log", "Lade", "Fertig", "keine Verbindung",
                    "revisions.txt", "updater.sh", "TalleRaTest", "prog", ftp.Address, new[] { "readme.txt", "setup.bin" }, "{PRODUKT}", "unbekannt");
                updates.eUpdateEvent += (sender, state, data1, data2) => { lock (events) events.Add(new KeyValuePair<int, object>(state, data1)); };
                Func<int, bool> seen = state => { lock (events) return events.Any(e => e.Key == state); };
                // Polls up to 50 × 100 ms = 5 s, then reports whether the state has been seen.
                Func<int, bool> wait = state => { for (int i = 0; i < 50 && !seen(state); i++) Thread.Sleep(100); return seen(state); };

                // wie die regelmaessige Pruefung des Updaters: nach einer Zeitueberschreitung erneut nachsehen
                for (int i = 0; i < 3 && !wait(Updates.VERSION_READED); i++) updates.startSchedulerCheckUpdates();
                Assert.True(seen(Updates.VERSION_READED), string.Join(" | ", events.Select(e => e.Key + ":" + e.Value)));
                Assert.Equal("9.9.9.9", updates.getServerVersion());
                Assert.True(updates.checkifUpdateIsAvailable());
                Assert.True(wait(Updates.REVISIONS_LOG_DOWNLOADED));
                Assert.Equal(new[] { "9.9.9.9: neue Geraete", "9.9.9.8: Fehler behoben" }, updates.getRevisionsLog());

                Assert.True(updates.startUpdate());
                Assert.True(wait(Updates.DOWNLOAD_COMPLETE));
                string path = updates.getPath();
                Assert.Equal(File.ReadAllBytes(Path.Combine(ftp.Root, "prog", "setup.bin")), File.ReadAllBytes(path + "setup.bin"));

                // The downloaded script has no execute permission. The old argument file is
                // removed so only a file written by this run can end the wait.
                Process.Start("chmod", "+x \"" + path + "updater.sh\"").WaitForExit();
                File.Delete(path + "updater_args.txt");
                updates.installUpdate("TalleRa.exe");
                // Waits up to 5 s for the file, then 200 ms more, because the file can exist
                // before printf has written every line.
                for (int i = 0; i < 50 && !File.Exists(path + "updater_args.txt"); i++) Thread.Sleep(100);
                Thread.Sleep(200);
                Assert.Equal(new[] { "TalleRa.exe", "TalleRa", "{PRODUKT}", "9.9.9.9", path + "setup.bin" }, File.ReadAllLines(path + "updater_args.txt"));
            }
        }
    }
}
