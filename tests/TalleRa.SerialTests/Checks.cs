using System;
using TalleRa.Ralbevel_Devices;
using TalleRa.Ralbevel_Devices.DeviceDefinitions;
using Xunit;
using static TalleRa.Tests.TestData;

namespace TalleRa.Tests
{
    // Auftraege, die mehrere Geraete gleich, aber an eigenen EEPROM-Adressen anbieten
    public static class Checks
    {
        // Seriennummer 12345678 und Fehlerlog (EEPROM 801, 10 Eintraege)
        public static string[] SerialAndErrorLogScript(int serialAddress)
        {
            // Eeprom(801, 50) puts address 801 into the frame as 21 03 and the count as 32 hex.
            // The serial reply is 12345678 in little-endian order, 4E 61 BC 00.
            return new[] { Eeprom(serialAddress, 4) + " -> " + RspUd(1, Le(12345678, 4)), Eeprom(801, 50) + " -> " + RspUd(1, Generation2Tests.ErrorLog()) };
        }

        public static void SerialAndErrorLog(Rig rig, Generation2 meter, int serialState, int logState, object serial)
        {
            meter.ReadSerialNo(1);
            Assert.Equal(serial, rig.EventOf(serialState));
            meter.ReadErrorLog(1);
            Generation2Tests.AssertErrorLog(rig.EventOf(logState));
        }

        // Impulseingaenge: Einstellungen, dann beide Register per ReadCurrentValues 7 und 8
        public static string[] ImpulseScript(int address)
        {
            return new[] { Eeprom(address, 4) + " -> " + RspUd(1, "0A 0B 0C 0D"), Cmd(0, 0, 7, 0x15) + " -> " + RspUd(1, Le(123456, 4)), Cmd(0, 0, 8, 0x15) + " -> " + RspUd(1, Le(654321, 4)) };
        }

        public static void Impulses(Rig rig, Action read, int state)
        {
            read();
            var imp = (DD_Meter_V01.ImpulsInputSettings)rig.EventOf(state);
            // The four setting bytes are expected in reply order: IWRT1, Unit1, IWRT2, Unit2.
            Assert.Equal(new byte[] { 0x0A, 0x0B, 0x0C, 0x0D }, new[] { imp.IMP_IWRT1, imp.IMP_Unit1, imp.IMP_IWRT2, imp.IMP_Unit2 });
            Assert.Equal(123456ul, imp.impulsregister1);
            Assert.Equal(654321ul, imp.impulsregister2);
        }

        // Tarifregister: Optionen 1 und 2, Schwellen 1000 und 2000
        public static string TariffScript(int address)
        {
            // E8 03 and D0 07 are 1000 and 2000 in little-endian order, the two levels that Tariff
            // checks.
            return Eeprom(address, 6) + " -> " + RspUd(1, "01 02 E8 03 D0 07");
        }

        public static void Tariff(Rig rig, Action read, int state)
        {
            read();
            var tar = (DD_Meter_V01.TariffRegisterSettings)rig.EventOf(state);
            Assert.Equal(new[] { 1, 2, 1000, 2000 }, new int[] { tar.TAR_Option1, tar.TAR_Option2, tar.TAR_Level1, tar.TAR_Level2 });
        }
    }
}
