// Stand-in: the COM interop type of the MBT1 BLUE 868 receiver driver (MBT1ReceiverLib).
// The real object is created from its CLSID by the driver installed on Windows and cannot be
// created on Linux; this interface declares only the members MBT1BLUE_868 uses, so the library builds.

namespace MBT1ReceiverLibLib
{
    public interface MBT1Receiver
    {
        int LanguageSetting { get; set; }
        int DecimalSetting { get; set; }
        int AddressInterpretationSetting { get; set; }
        int RADTestReadingFormat2 { get; set; }
        int CurrentCOMPort { get; set; }
        int CommunicationThreadBreak { get; set; }
        int CommunicationThreadRuns { get; }
        string FirmwareVersion { get; }
        string SerialNumber { get; }
        string NextRadioTelegram { get; }
        bool BlueBatteryLowWarn { get; }

        void ReadParameter();
        void StartRadioReading();
        string get_RADExtractSignalStrength(string telegram);
        string this[string telegram] { get; }
    }
}
