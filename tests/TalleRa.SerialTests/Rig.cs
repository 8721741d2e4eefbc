/*
 * Sets up a socat pseudo-terminal pair as a cable, with a ScriptedDevice on one end and, unless
 * built through Cable, the library's serial and M-Bus communicators on the other. Events from
 * watched devices go into one locked list. Event and EventOf poll that list without removing
 * entries, and Requests reads back what the device received. Dispose closes the port, the device,
 * socat and the temporary directory.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using DeviceStandIn;
using TalleRa.ES_Device_Communication;
using TalleRa.Ralbevel_Devices;

namespace TalleRa.Tests
{
    // Pruefaufbau: socat-Pty-Paar als Kabel, skriptgesteuertes Geraet am einen Ende, die Bibliothek am anderen
    public sealed class Rig : IDisposable
    {
        /// <summary>
        /// The socat process that owns both pseudo-terminals; it is killed in Dispose.
        /// </summary>
        private readonly Process socat;
        private readonly string dir;
        public readonly ScriptedDevice Device;
        public readonly string Port;
        public readonly SerialCommunicator Serial;
        public readonly MBusCommunicator MBus;
        public readonly List<KeyValuePair<int, object>> Events = new List<KeyValuePair<int, object>>();

        public Rig(params string[] script) : this(true, script)
        {
        }

        // nur Kabel und Geraet: die Bibliothek oeffnet den Port selbst (Funkempfaenger)
        public static Rig Cable(params string[] script)
        {
            return new Rig(false, script);
        }

        private Rig(bool openLibrary, string[] script)
        {
            // A unique directory per rig keeps parallel rigs from sharing link names.
            dir = Path.Combine(Path.GetTempPath(), "talleRa-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Port = Path.Combine(dir, "A");
            string devicePort = Path.Combine(dir, "B");
            // raw and echo=0 make the terminals pass bytes unchanged without echoing them back.
            socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + Port + " pty,raw,echo=0,link=" + devicePort) { UseShellExecute = false });
            // Polls at most 100 × 20 ms = 2 s for both links, then goes on even if they are
            // missing.
            for (int i = 0; i < 100 && !(File.Exists(Port) && File.Exists(devicePort)); i++) Thread.Sleep(20);
            Device = new ScriptedDevice(devicePort, script);
            // For Cable, Serial and MBus stay null.
            if (!openLibrary) return;
            Serial = new SerialCommunicator();
            Serial.openCOMPort(Port);
            MBus = new MBusCommunicator(Serial);
        }

        // meldet die Ereignisse eines Geraets in Events
        public T Watch<T>(T device) where T : Ralbevel_Device
        {
            device.eDeviceDataReceived += (sender, state, data) => { lock (Events) Events.Add(new KeyValuePair<int, object>(state, data)); };
            return device;
        }

        // wartet auf das n-te Ereignis (ab 1)
        public KeyValuePair<int, object> Event(int n = 1, int timeoutMs = 8000)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < timeoutMs)
            {
                // n is 1-based and nothing is removed, so repeated calls return the same event.
                lock (Events) if (Events.Count >= n) return Events[n - 1];
                Thread.Sleep(20);
            }
            throw new TimeoutException("no event " + n + " after " + timeoutMs + " ms; requests: " + Trail());
        }

        // wartet auf das erste Ereignis mit dem Zustand state
        public object EventOf(int state, int timeoutMs = 8000)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < timeoutMs)
            {
                // Returns the earliest event with this state, so later events of the same state
                // are only seen by reading Events directly.
                lock (Events) foreach (var ev in Events) if (ev.Key == state) return ev.Value;
                Thread.Sleep(20);
            }
            throw new TimeoutException("no event " + state + " after " + timeoutMs + " ms; requests: " + Trail());
        }

        public List<string> Requests()
        {
            // BitConverter gives "10-7B-01-7C-16"; replacing the dashes gives the script's
            // space-separated form.
            lock (Device.Requests) return Device.Requests.Select(r => BitConverter.ToString(r).Replace("-", " ")).ToList();
        }

        // Anfragen ohne Weckbytes, fuer Fehlermeldungen
        private string Trail()
        {
            // Keeps the last 120 characters of long requests so the exception message stays short.
            return string.Join(" | ", Requests().Select(r => r.Length > 120 ? "..." + r.Substring(r.Length - 120) : r));
        }

        public void Dispose()
        {
            // Serial is null for a Cable rig.
            if (Serial != null) Serial.closeCOMPort();
            Device.Dispose();
            // Failures while killing socat or deleting the directory are ignored so cleanup always
            // finishes.
            try { socat.Kill(); socat.WaitForExit(2000); } catch { }
            try { Directory.Delete(dir, true); } catch { }
        }
    }
}
