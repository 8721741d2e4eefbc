/*
 * Plain data holders for an Innotas heat cost allocator: nested structs with public fields for
 * dates, previous-month values, radio configuration and the full parameter set, plus a class
 * wrapping a list of radio configurations. There is no logic here. stParameter nests stMonatJahr,
 * stDatumZeit, stDatum, an array of stVorMonate and an stFunk, so filling or reading one means
 * filling or reading those parts too.
 */
using System;
using System.Collections.Generic;

namespace TalleRa.No_Ralbevel_Devices.DeviceDefinitions
{
    /// <summary>
    /// Datenstrukturen des Innotas Heizkostenverteilers (Parameterantwort, Funkkonfiguration)
    /// </summary>
    public class DD_Innotas_HKV
    {
        // Monat und Jahr (Batterieende)
        public struct stMonatJahr
        {
            public byte u8Monat;
            public byte u8Jahr;
        }

        // Datum und Uhrzeit des Geraetes
        public struct stDatumZeit
        {
            public byte u8Sekunde;
            public byte u8Minute;
            public byte u8Stunde;
            public byte u8Tag;
            public byte u8Monat;
            public byte u8Jahr;
            public byte u8Wochentag;
            public byte u8FunkENMaske;
        }

        // Datum (Stichtag)
        public struct stDatum
        {
            public byte u8Tag;
            public byte u8Monat;
            public byte u8Jahr;
        }

        // Verbrauchswert eines Vormonats
        public struct stVorMonate
        {
            public UInt16 u16Wert;
            public byte u8Monat;
            public byte u8Jahr;
        }

        // Funkkonfiguration
        public struct stFunk
        {
            public UInt16 u16Variance;      // Frequenzstreuung
            public UInt16 u16ZyklusZeit;    // Zyklusdauer
            public byte u8ZyklusStop;       // Zyklus Stop Zeitmarke
            public byte u8ZyklusStart;      // Zyklus Start Zeitmarke
            /// <summary>
            /// The array fields are null in a default stFunk, and the sizes named in the comments
            /// are not enforced here. Copying the struct copies only the array references, so two
            /// copies share and can change the same bytes.
            /// </summary>
            public byte[] u8ZyklusMaske;    // 3 Bytes
            public byte u8ZyklusNr;         // Zyklusnummer
            public byte[] u8AESkey;         // 16 Bytes AES-Schluessel
            public byte[] u8MC;             // 2 Bytes Herstellerkennung
        }

        // Parameter des Heizkostenverteilers
        public struct stParameter
        {
            public byte[] u8SerienNr;
            public byte u8StartMonat;
            public byte u8StichtagMonat;
            public byte[] u8FunkID;
            public stMonatJahr stBattDate;
            public UInt16 u16K1;
            public UInt16 u16K2;
            public UInt16 u16KQ;
            public UInt16 u16StichVerbr;
            public UInt16 u16StichVerbrVor;
            public UInt16 u16Modus0;
            public UInt16 u16Modus1;
            public UInt16 u16Modus2;
            public stDatumZeit stDate;
            public byte u8PZzumStichVerbr;
            public byte u8DeltaT;
            public SByte s8Tkorrekt;
            public byte u8StichtagTag;
            public float fZaehlerstand;
            public float fZaehlZumStichtag;
            /// <summary>
            /// Because this is an array, a new stParameter carries null here until a caller
            /// allocates the entries; the count of 18 named in the comment is not checked in this
            /// file.
            /// </summary>
            public stVorMonate[] stVormonate;   // 18 Vormonate
            public stFunk stFunk;
            public UInt16 u16TempRaum;
            public UInt16 u16Tempmomentan;
            public byte u8MessfreiStart;
            public byte u8MessfreiStop;
            public UInt16 u16FehlerDate;
            public byte u8MaxTemp;
            public stDatum stStichdatum;
            public byte u8CS;
            public byte[] u8LPnr;
        }

        // gespeicherte Funkkonfigurationen (XML-Datei)
        public class RadioSetups
        {
            /// <summary>
            /// A List of a struct type returns copies, so changing an element read from the list
            /// does not change the stored one until it is written back. The array fields inside
            /// those copies are still shared.
            /// </summary>
            public List<stFunk> rSetups;
        }
    }
}
