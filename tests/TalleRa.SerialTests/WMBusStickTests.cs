/*
 * Tests for wireless M-Bus receiver sticks, where the library opens a serial port and a scripted
 * device on the other end plays the stick. Each Rig is built from "request -> reply" pairs and
 * records every request the library writes, so the tests check both decoded telegrams and the
 * exact bytes sent. The Function helper picks the stick protocol by receiver number and collects
 * the telegrams raised by eWMBusDataReceived into a locked list. WaitFor then polls that list, and
 * Values decrypts and reads each telegram afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using TalleRa.WMBus;
using TalleRa.WMBus.Hardware;
using Xunit;
using static TalleRa.Tests.TestData;

namespace TalleRa.Tests
{
    // Funkempfaenger: die Bibliothek oeffnet den Port, das Stand-in-Geraet spielt den Stick
    public class WMBusStickTests
    {
        // Hersteller ABC, ID 12345678, Version 01, Medium 07; unverschluesselt bzw. AES Modus 5 (Schluessel 00 01 .. 0F)
        private const string Header = "44 43 04 78 56 34 12 01 07 7A";
        /// <summary>
        /// Same records as Encrypted but readable without the key; the tests expect both to yield
        /// "1234.567" and "77.9".
        /// </summary>
        private const string Plain = "2A 00 00 00 2F 2F 04 03 87 D6 12 00 02 5A 0B 03";
        private const string Encrypted = "2A 00 10 05 9E 82 8A 31 BD 41 98 A7 3E B0 28 54 AB 89 14 DF";
        private static readonly byte[] Key = Hex("00 01 02 03 04 05 06 07 08 09 0A 0B 0C 0D 0E 0F");

        // Telegramm mit Laengenfeld vorn und RSSI hinten
        private static string Telegram(string data, string rssi = "40")
        {
            // The length counts header, data and RSSI but not the length byte itself: 10 + 16 + 1
            // = 27 bytes for Plain.
            int length = Hex(Header + " " + data + " " + rssi).Length;
            return Le(length, 1) + " " + Header + " " + data + " " + rssi;
        }

        private static WMBus_Function Function(Rig rig, int receiver, List<OMS_Telegramm> received)
        {
            // Invariant culture makes decoded values use a decimal point, so the string
            // comparisons against "1234.567" hold on any machine.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            // A fresh temporary directory per call keeps files the library writes from leaking
            // between tests.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            WMBus_Function wm = new WMBus_Function(Texts(), dir);
            wm.setWMBusReceiver(receiver);
            // The event is raised off the test thread, so every access to the list is locked.
            wm.eWMBusDataReceived += (sender, oms) => { lock (received) received.Add(oms); };
            return wm;
        }

        private static void WaitFor(Rig rig, List<OMS_Telegramm> received, int count, int timeoutMs = 8000)
        {
            // With the default 8000 ms this is 400 polls of 20 ms each.
            for (int i = 0; i < timeoutMs / 20; i++)
            {
                lock (received) if (received.Count >= count) return;
                Thread.Sleep(20);
            }
            // On timeout the message lists the count and the first six requests, to show how far
            // the handshake got.
            lock (received) Assert.True(received.Count >= count, "telegrams: " + received.Count + ", requests: " + string.Join(" | ", rig.Requests().Take(6)));
        }

        // der Aufrufer entschluesselt bzw. wertet jedes Telegramm selbst aus
        private static string[] Values(OMS_Telegramm oms)
        {
            // Decryption uses the Key field on every telegram; the Plain telegram must decode with
            // it too.
            oms.startDecryptPacket(Key);
            return oms.getDatensaetze().Select(d => d.Value).ToArray();
        }

        [Fact]
        public void AmberStickDeliversEachTelegramAfterItsHandshake()
        {
            using (Rig rig = Rig.Cable("FF 09 03 45 01 01 B0 -> FF 89 01 00 77"))
            {
                var received = new List<OMS_Telegramm>();
                WMBus_Function wm = Function(rig, 0, received);
                Assert.True(wm.openConnection(rig.Port));
                Thread.Sleep(300);

                // zwei Telegramme in einem Block, dann eine verspaetete Quittung vor dem dritten, dann das vierte
                rig.Device.Send(Hex(Telegram(Plain) + " " + Telegram(Encrypted)));
                // Both telegrams arrive in one read, so the receiver must split the block by the
                // length bytes.
                WaitFor(rig, received, 2);
                // The quittance bytes placed before the telegram must be skipped, not parsed as a
                // telegram.
                rig.Device.Send(Hex("FF 89 01 00 77 " + Telegram(Plain, "30")));
                WaitFor(rig, received, 3);
                rig.Device.Send(Hex(Telegram(Plain, "20")));
                WaitFor(rig, received, 4);
                wm.closeConnection();

                Assert.Equal(new[] { "1234.567", "77.9" }, Values(received[0]));
                Assert.Equal("12345678", received[0].Address);
                OMS_Telegramm encrypted = received[1];
                Assert.Equal("encrypted", encrypted.EncryptionState);
                Assert.Equal(new[] { "1234.567", "77.9" }, Values(encrypted));
                Assert.Equal("decrypted", encrypted.EncryptionState);
                // Each step of 0x10 in the raw RSSI byte lowers the expected value by 8 dBm on
                // this stick: 40, 30, 20 give -42, -50, -58.
                Assert.Equal(new[] { "-42 dbm", "-50 dbm", "-58 dbm" }, new[] { received[0].RSSI, received[2].RSSI, received[3].RSSI });
                // Opening writes exactly these four requests; nothing further is written while
                // receiving.
                Assert.Equal(new[] { "FF 09 03 45 01 01 B0", "FF 09 03 0A 01 FF 01", "FF 09 03 05 01 00 F1", "FF 09 03 46 01 08 BA" }, rig.Requests());
            }
        }

        [Fact]
        public void AmberStickSendsToAMeter()
        {
            using (Rig rig = Rig.Cable("FF 09 03 45 01 01 B0 -> FF 89 01 00 77"))
            {
                WMBus_Function wm = Function(rig, 0, new List<OMS_Telegramm>());
                Assert.True(wm.openConnection(rig.Port));
                byte[] abc = Hex("43 04");
                wm.sendSND_UD("12345678", abc, "01", "07", 5);
                wm.sendREQ_UD2("12345678", abc, "01", "07", 6);
                wm.sendNKE("12345678", abc, "01", "07", 7);
                Thread.Sleep(300);
                wm.closeConnection();

                // The first four requests are the ones written by openConnection, as in the
                // previous test.
                List<string> sent = rig.Requests().Skip(4).ToList();
                Assert.Equal("16 53 C5 14 11 12 13 14 14 14 5B 78 56 34 12 43 04 01 07 05 AB 01 10", sent[0]);
                Assert.StartsWith("16 5B C5 14", sent[1]);
                // The REQ_UD2 frame is checked only for its start and its 23-byte length.
                Assert.Equal(23, Hex(sent[1]).Length);
                Assert.Equal("16 40 C5 14 11 12 13 14 14 14 80 78 56 34 12 43 04 01 07 07 AB 01 10", sent[2]);
            }
        }

        [Fact]
        public void MucDeliversTheTelegramStream()
        {
            using (Rig rig = Rig.Cable())
            {
                var received = new List<OMS_Telegramm>();
                WMBus_Function wm = Function(rig, 2, received);
                Assert.True(wm.openConnection(rig.Port));
                // setMode writes to the MUC and leaves it needing a new openConnection before it
                // delivers telegrams.
                wm.setMode(MUC.T2_MODE);
                Assert.True(wm.openConnection(rig.Port)); // erneut verbinden, der Port ist nach dem Senden offen
                Thread.Sleep(300);
                rig.Device.Send(Hex(Telegram(Plain) + " " + Telegram(Plain, "30")));
                WaitFor(rig, received, 2);
                wm.closeConnection();
                Assert.Equal(new[] { "1234.567", "77.9" }, Values(received[1]));
                // Only the first request, written by setMode, is checked.
                Assert.Equal("FF 00 01 00 FE", rig.Requests()[0]);
            }
        }

        [Fact]
        public void MaddalenaReadsTheTickThenPollsStuffedFrames()
        {
            // Tick 1 s; Telegramm 3 s: 02 80 01, 4 Bytes, L (ohne das letzte Byte), Telegramm mit RSSI des Zaehlers (22) und
            // des Empfaengers (50), Tick, Pruefsumme, 03; 0x87 ist gestopft (10 07)
            string frame = "02 80 01 00 00 00 00 1B " + Header + " " + Plain.Replace("87", "10 07") + " 22 50 00 06 00 00 00 03";
            // Each pair is one scripted request and reply: the first reads the tick, the second
            // polls and gets the stuffed frame.
            using (Rig rig = Rig.Cable("02 E4 00 1C 03 -> 02 E4 01 00 02 00 00 00 03", "02 80 00 00 00 00 00 10 83 01 01 01 7A 03 -> " + frame))
            {
                var received = new List<OMS_Telegramm>();
                WMBus_Function wm = Function(rig, 3, received);
                // With this set, the meter's own RSSI byte (22) is converted and exposed as
                // RSSI_Meter.
                wm.setCalcRSSIMeter(true);
                Assert.True(wm.openConnection(rig.Port));
                WaitFor(rig, received, 1);
                wm.closeConnection();
                // The pause lets the polling loop finish after closing before the asserts run.
                Thread.Sleep(500);

                OMS_Telegramm oms = received[0];
                Assert.Equal(new[] { "1234.567", "77.9" }, Values(oms));
                // The timestamp is checked only to lie within ten seconds of now.
                Assert.InRange(oms.timeStamp, DateTime.Now.AddSeconds(-10), DateTime.Now.AddSeconds(10));
                Assert.Equal("-57 dbm", oms.RSSI_Meter);
            }
        }

        [Fact]
        public void InnotasRadiocraftNewConfiguresThenDeliversFrames()
        {
            // The configuration request is matched by its first three bytes; the full bytes it
            // sends are checked at the end of the test.
            using (Rig rig = Rig.Cable("00 -> 3E", "4D -> 3E", "36 04 3F * -> 3E", "47 ?? -> 3E"))
            {
                var received = new List<OMS_Telegramm>();
                WMBus_Function wm = Function(rig, 4, received);
                Assert.True(wm.openConnection(rig.Port));
                Thread.Sleep(300);
                string telegram = Telegram(Plain);
                // On this stick a telegram is framed by 68 in front and 16 behind.
                rig.Device.Send(Hex("68 " + telegram + " 16"));
                WaitFor(rig, received, 1);
                wm.closeConnection();
                Assert.Equal(new[] { "1234.567", "77.9" }, Values(received[0]));
                // The same raw RSSI byte 40 that gives -42 dBm on the Amber stick gives -32 dBm
                // here.
                Assert.Equal("-32 dbm", received[0].RSSI);
                // Opening sends these five requests in this order; later requests are ignored.
                Assert.Equal(new[] { "00", "4D", "36 04 3F 00 05 01 3A 01 04 00 FF", "47 02", "58" }, rig.Requests().Take(5));
            }
        }

        [Fact]
        public void InnotasRadiocraftHandsOnRawChunks()
        {
            using (Rig rig = Rig.Cable("00 -> 3E", "4D -> 3E", "36 04 3F * -> 3E", "47 ?? -> 3E"))
            {
                var chunks = new List<byte[]>();
                // Used directly, the stick class raises mDataReceived with the raw bytes instead
                // of parsed telegrams.
                Innotas_Radiocraft stick = new Innotas_Radiocraft();
                stick.mDataReceived += (sender, data, rssiType) => { lock (chunks) chunks.Add(data); };
                Assert.True(stick.openConnection(rig.Port));
                Thread.Sleep(300);
                rig.Device.Send(Hex("11 22 33"));
                Thread.Sleep(300);
                // Laengenbyte 0x3E ausserhalb von setMode: ein Telegramm, keine Bestaetigung
                rig.Device.Send(Hex("3E 44 55"));
                // Chunks may be split or merged by the port, so only the total of six bytes is
                // awaited.
                for (int i = 0; i < 200; i++) { lock (chunks) if (chunks.SelectMany(c => c).Count() >= 6) break; Thread.Sleep(20); }
                stick.closeConnection();
                // Concatenated, the chunks must match the sent bytes exactly, including the
                // leading 3E.
                lock (chunks) Assert.Equal(Hex("11 22 33 3E 44 55"), chunks.SelectMany(c => c).ToArray());
            }
        }
    }
}
