// ReadMeter: liest einen M-Bus-Zaehler ueber die TalleRa-Bibliothek aus und gibt seine Datensaetze aus.
// usage: ReadMeter <port> [primary address]
using System;
using System.Threading;
using TalleRa.ES_Device_Communication;
using TalleRa.Ralbevel_Devices;

/// <summary>
/// Opens the serial port and chains serial, M-Bus and Generation1 communicators. It then requests
/// one readout and prints whatever the device-data event delivers.
/// </summary>
public static class Program
{
    // M-Bus-Texttabelle, wie sie ein Aufrufer uebergibt (MBusHelpClass liest die Eintraege 0..29)
    private static readonly string[] Texts =
    {
        "Energie", "Volumen", "Masse", "Einschaltdauer", "Betriebsdauer", "Leistung", "Volumendurchfluss",
        "Vorlauftemperatur", "Ruecklauftemperatur", "Temperaturdifferenz", "Datum", "Datum/Zeit", "Fabrikationsnummer",
        "Mittelungsdauer", "Fehlerflags", "", "", "Momentanwert", "Maximumwert", "Minimumwert", "Fehlerwert",
        "Identnummer", "M-Bus-Adresse", "Hersteller", "Version", "Medium", "Zugriffsnummer", "Status", "Signatur", "Kopfdaten"
    };

    public static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.Error.WriteLine("usage: ReadMeter <port> [primary address]");
            // Exit code 2 marks a usage error.
            return 2;
        }
        // Defaults to primary address 1; byte.Parse throws on non-numeric text or values above
        // 255.
        byte address = args.Length > 1 ? byte.Parse(args[1]) : (byte)1;

        SerialCommunicator serial = new SerialCommunicator();
        serial.openCOMPort(args[0]);
        MBusCommunicator mbus = new MBusCommunicator(serial);
        Generation1 meter = new Generation1(mbus);

        // The readout result arrives through an event, so Main blocks on this handle until the
        // handler sets it.
        ManualResetEvent done = new ManualResetEvent(false);
        // Subscribing before ReadOutDevice means a result raised during that call still reaches
        // the handler.
        meter.eDeviceDataReceived += (sender, state, data) =>
        {
            // Record lists print as aligned name, value and unit columns; any other payload prints
            // through its ToString.
            if (data is Datensatz_Objects records)
            {
                foreach (Datensatz_obj line in records.DataLines)
                {
                    Console.WriteLine("{0,-22} {1,-16} {2}", line.Name, line.Value, line.Unit);
                }
            }
            else
            {
                Console.WriteLine(data);
            }
            done.Set();
        };

        meter.ReadOutDevice(address, Texts);
        // After 15 seconds without an event, Main still closes the port and returns 0.
        done.WaitOne(15000);
        serial.closeCOMPort();
        return 0;
    }
}
