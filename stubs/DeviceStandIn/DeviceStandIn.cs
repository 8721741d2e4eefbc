// Stand-in: a scripted meter / radio stick / test bench at the far end of the serial cable.
// It computes nothing about meters. It reads each request (the bytes up to a short quiet gap) from its
// end of a socat pty pair and answers with the reply of the first script line whose pattern matches:
//   REQUEST-HEX -> REPLY-HEX      ?? = any byte, * = any bytes, reply may be empty or hold several frames,
//                                 | in a reply = pause before the next part (the reply arrives in chunks)
//   # comment
// The replies are test input written by hand from the device classes' *_handleanswer layouts.

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace DeviceStandIn
{
    public sealed class ScriptedDevice : IDisposable
    {
        private const int QuietGapMs = 20;
        private const int ChunkPauseMs = 100;

        private readonly List<KeyValuePair<string[], List<byte[]>>> script = new List<KeyValuePair<string[], List<byte[]>>>();
        private readonly FileStream line;
        private readonly Thread reader;
        private readonly List<byte> pending = new List<byte>();
        private DateTime lastByte = DateTime.MaxValue;
        private volatile bool running = true;

        /// <summary>Every request received, in order.</summary>
        public List<byte[]> Requests { get; } = new List<byte[]>();

        public ScriptedDevice(string linkPath, IEnumerable<string> scriptLines)
        {
            Load(scriptLines);
            line = new FileStream(linkPath, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            reader = new Thread(ReadLoop) { IsBackground = true };
            reader.Start();
            new Thread(AnswerLoop) { IsBackground = true }.Start();
        }

        /// <summary>Replaces the script (a device whose answers change, e.g. after a mode switch).</summary>
        public void Load(IEnumerable<string> scriptLines)
        {
            lock (script)
            {
                script.Clear();
                foreach (string raw in scriptLines)
                {
                    string l = raw.Split('#')[0].Trim();
                    if (l.Length == 0) continue;
                    string[] parts = l.Split(new[] { "->" }, StringSplitOptions.None);
                    string[] pattern = parts[0].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    List<byte[]> reply = (parts.Length > 1 ? parts[1] : "").Split('|').Select(Hex).ToList();
                    script.Add(new KeyValuePair<string[], List<byte[]>>(pattern, reply));
                }
            }
        }

        public static byte[] Hex(string hex)
        {
            return hex.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries).Select(h => Convert.ToByte(h, 16)).ToArray();
        }

        /// <summary>Writes bytes to the line unasked (e.g. a telegram a radio stick receives).</summary>
        public void Send(byte[] data)
        {
            lock (line)
            {
                if (!running) return; // disposed: the line is closed
                line.Write(data, 0, data.Length);
                line.Flush();
            }
        }

        private void ReadLoop()
        {
            byte[] buffer = new byte[4096];
            while (running)
            {
                int n;
                try { n = line.Read(buffer, 0, buffer.Length); }
                catch (IOException) { Thread.Sleep(10); continue; }
                catch (ObjectDisposedException) { return; }
                if (n <= 0) { Thread.Sleep(10); continue; }
                lock (pending)
                {
                    pending.AddRange(buffer.Take(n));
                    lastByte = DateTime.UtcNow;
                }
            }
        }

        private void AnswerLoop()
        {
            while (running)
            {
                Thread.Sleep(10);
                byte[] request;
                lock (pending)
                {
                    if (pending.Count == 0 || (DateTime.UtcNow - lastByte).TotalMilliseconds < QuietGapMs) continue;
                    request = pending.ToArray();
                    pending.Clear();
                }
                lock (Requests) Requests.Add(request);
                List<KeyValuePair<string[], List<byte[]>>> lines;
                lock (script) lines = script.ToList();
                foreach (var entry in lines)
                {
                    if (!Matches(entry.Key, 0, request, 0)) continue;
                    for (int i = 0; i < entry.Value.Count; i++)
                    {
                        if (i > 0) Thread.Sleep(ChunkPauseMs);
                        if (entry.Value[i].Length > 0) Send(entry.Value[i]);
                    }
                    break;
                }
            }
        }

        private static bool Matches(string[] pattern, int p, byte[] request, int r)
        {
            if (p == pattern.Length) return r == request.Length;
            if (pattern[p] == "*")
            {
                for (int skip = r; skip <= request.Length; skip++)
                    if (Matches(pattern, p + 1, request, skip)) return true;
                return false;
            }
            if (r == request.Length) return false;
            return (pattern[p] == "??" || Convert.ToByte(pattern[p], 16) == request[r]) && Matches(pattern, p + 1, request, r + 1);
        }

        public void Dispose()
        {
            running = false;
            lock (line) line.Dispose();
        }
    }
}
