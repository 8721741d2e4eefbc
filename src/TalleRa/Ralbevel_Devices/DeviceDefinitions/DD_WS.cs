/*
 * Defines the WS device family on top of DD_Meter_V01. It holds version identifiers with their
 * flash lengths and display texts, and concrete setup data blocks that hide the base's abstract
 * placeholders. A SetupLists class fills the drop-down texts and unit tables in its constructor.
 * The WS, WS2 and PS variants share most list entries and differ in added display options, error
 * bits and board types. Nested types declared with new replace the base ones inside DD_WS without
 * inheriting from them.
 */
using System;
using System.Collections.Generic;
using TalleRa.Ralbevel_Devices.DeviceDefinitions;

namespace TalleRa.Ralbevel_Devices.DeviceDefinitions
{
    public class DD_WS : DD_Meter_V01
    {
        /// <summary>
        /// Each version has a numeric id, a length and a display text; VERR is -1, which keeps it
        /// apart from the real ids 0, 1 and 2.
        /// </summary>
        public const int VERR = -1;
        public const int VERRLength = 0;    // VERR hat keine bekannte Flash-Länge
        public const string VERRText = "Version kann nicht ermittelt werden";

        public const int WS = 0;
        public const int WSLength = 126;
        public const string WSText = "WS";

        public const int WS2 = 1;
        public const int WS2Length = 126;
        public const string WS2Text = "WS2";

        /// <summary>
        /// PaniStar uses 134 where WS and WS2 both use 126.
        /// </summary>
        public const int PaniStar = 2;
        public const int PaniStarLength = 134;
        public const string PaniStarText = "PS";

        /// <summary>
        /// Static and mutable, so one array is shared by every DD_WS instance and any change to it
        /// is seen by all of them.
        /// </summary>
        public static int[] deviceloopsWS = { 3, 16 };

        /// <summary>
        /// Hides DD_Meter_V01.BootData rather than deriving from it, so an instance cannot be
        /// stored in a field typed as the base BootData.
        /// </summary>
        public new class BootData
        {
            /// <summary>
            /// Sta_Secounds is a uint, the same type SecondsToDate and SecondsToDateTimeObject
            /// accept.
            /// </summary>
            public uint Sta_Secounds;
            public ulong Vol_VolSum;
            public ulong Vol_ReturnFlow;
            public ushort DaysSinceCal;
            public ushort MBusOptoCount;
            public uint Boot_LockDate;
            public ushort Boot_CheckSum;
        }

        public new class DeviceData1
        {
            public byte sif_offset;
            public byte TWake;
            public byte NLCDVolume;
            public byte NLCDFlow;
            public ushort DLCDVolume;
            public ushort DLCDFlow;
            public ushort VIFVolume;
            public ushort VIFFlow;
            public ushort IconsVolume;
            public ushort IconsFlow;
            /// <summary>
            /// IWRT is split into an unsigned 16-bit mantissa and a signed 8-bit exponent, as in
            /// NOWA and man_exp.
            /// </summary>
            public ushort IWRT_Man;
            public sbyte IWRT_Exp;
            public sbyte Dummy1;
        }

        public new class DeviceData2
        {
            public byte OptoCredit;
            public byte LCD_Level_Switch_Time;
            public uint SerialNo;
            public byte TWake_Calibration;
            public byte LCD_Opto_Reset;
            public ushort PulseDevider;
            public ushort Config;
            public ushort SIFStartLevel;
        }

        public new class DevParData
        {
            public ushort OptoPurse;
            public byte MBu_Adress;
            public byte Config_RAM;
            public short NextBillingDate;
            /// <summary>
            /// Both byte arrays are null on a new instance and have no fixed length here, so they
            /// must be created before bytes are written into them.
            /// </summary>
            public byte[] IdentificationNumber;
            public byte[] ManufacturerCode;
            public byte MeterVersionNumber;
            public byte MediumCode;
            public ushort DevPar_CheckSum;
        }

        public new class OtherData
        {
            public uint ArticleNo;
            public ushort SetupVersion;
            /// <summary>
            /// SetupChecked starts as true, while the other fields take their type defaults.
            /// </summary>
            public bool SetupChecked = true;
        }

        /// <summary>
        /// Derives from the base SetupData, so it inherits fileVersion and the base constructor
        /// that creates deviceLoops.
        /// </summary>
        public new class SetupData : DD_Meter_V01.SetupData
        {
            /// <summary>
            /// Each new field hides the inherited field of the same name; the base fields still
            /// exist and stay null, so code that reads a DD_WS.SetupData through a
            /// DD_Meter_V01.SetupData reference sees those null fields instead of these.
            /// </summary>
            public new BootData boot;
            public new DeviceData1 cali1;
            public new DeviceData2 cali2;
            public new DevParData devParam;
            public new OtherData other;
        }

        // Kapselt die Textelemente der Drop-Down-Menues in einer besser handhabbaren Klasse
        public new class SetupLists
        {
            // Anzeigeoptionen
            public List<string> Display_Options_WS;
            /// <summary>
            /// The three variants get separate lists even where texts match, so a shared text has
            /// to be edited in each list.
            /// </summary>
            public List<string> Display_Options_WS2;
            public List<string> Display_Options_PS;

            // Fehlercodes
            public List<string> ErrorDescribtion_WS;
            public List<string> ErrorDescribtion_WS2;
            public List<string> ErrorDescribtion_PS;

            // Radiografik Board
            public List<string> PCBSetup_WS;
            public List<string> PCBSetup_WS2;
            public List<string> PCBSetup_PS;

            // Volumen-Zählwerk
            public List<string> VolumeUnits;
            /// <summary>
            /// Holds two rows of four ushort values, as many rows as VolumeUnits has entries.
            /// </summary>
            public ushort[,] VolumeSettings;

            // Flow-Zählwerk
            public List<string> FlowUnits;
            /// <summary>
            /// Holds four rows of four values, as many rows as FlowUnits has entries.
            /// </summary>
            public ushort[,] FlowSettings;

            public SetupLists()
            {
                Display_Options_WS = new List<string>();
                // Index 0 is a dashes placeholder, so real options start at index 1 in all three
                // lists.
                Display_Options_WS.Add("--------------------------------------");
                Display_Options_WS.Add("Volumen");
                Display_Options_WS.Add("Segment-Test");
                Display_Options_WS.Add("aktueller Durchfluss");
                Display_Options_WS.Add("Volumen(hochauflösend)");
                Display_Options_WS.Add("Seriennummer");
                Display_Options_WS.Add("Identifikations-Nummer");
                Display_Options_WS.Add("M-Bus-Adresse");
                Display_Options_WS.Add("Artikel-Nummer");
                Display_Options_WS.Add("Software-Version");
                Display_Options_WS.Add("Impulswertigkeit");
                Display_Options_WS.Add("Betriebstage");
                Display_Options_WS.Add("Fehler-Code");
                Display_Options_WS.Add("Datum");
                Display_Options_WS.Add("Stichtag");
                Display_Options_WS.Add("Werte am letzten Stichtag");
                Display_Options_WS.Add("Werte am vorletzten Stichtag");
                Display_Options_WS.Add("Monatswert 1");
                Display_Options_WS.Add("Monatswert 2");
                Display_Options_WS.Add("Monatswert 3");
                Display_Options_WS.Add("Monatswert 4");
                Display_Options_WS.Add("Monatswert 5");
                Display_Options_WS.Add("Monatswert 6");
                Display_Options_WS.Add("Monatswert 7");
                Display_Options_WS.Add("Monatswert 8");
                Display_Options_WS.Add("Monatswert 9");
                Display_Options_WS.Add("Monatswert 10");
                Display_Options_WS.Add("Monatswert 11");
                Display_Options_WS.Add("Monatswert 12");
                Display_Options_WS.Add("Monatswert 13");
                Display_Options_WS.Add("Monatswert 14");
                Display_Options_WS.Add("Monatswert 15");
                Display_Options_WS.Add("Monatswert 16");
                Display_Options_WS.Add("Monatswert 17");
                Display_Options_WS.Add("Monatswert 18");
                // Indexes 0 to 34 read the same in all three lists; index 35 is the maximum flow
                // entry, which the PS list words slightly differently.
                Display_Options_WS.Add("maximale Durchfluss");

                Display_Options_WS2 = new List<string>();
                Display_Options_WS2.Add("--------------------------------------");
                Display_Options_WS2.Add("Volumen");
                Display_Options_WS2.Add("Segment-Test");
                Display_Options_WS2.Add("aktueller Durchfluss");
                Display_Options_WS2.Add("Volumen(hochauflösend)");
                Display_Options_WS2.Add("Seriennummer");
                Display_Options_WS2.Add("Identifikations-Nummer");
                Display_Options_WS2.Add("M-Bus-Adresse");
                Display_Options_WS2.Add("Artikel-Nummer");
                Display_Options_WS2.Add("Software-Version");
                Display_Options_WS2.Add("Impulswertigkeit");
                Display_Options_WS2.Add("Betriebstage");
                Display_Options_WS2.Add("Fehler-Code");
                Display_Options_WS2.Add("Datum");
                Display_Options_WS2.Add("Stichtag");
                Display_Options_WS2.Add("Werte am letzten Stichtag");
                Display_Options_WS2.Add("Werte am vorletzten Stichtag");
                Display_Options_WS2.Add("Monatswert 1");
                Display_Options_WS2.Add("Monatswert 2");
                Display_Options_WS2.Add("Monatswert 3");
                Display_Options_WS2.Add("Monatswert 4");
                Display_Options_WS2.Add("Monatswert 5");
                Display_Options_WS2.Add("Monatswert 6");
                Display_Options_WS2.Add("Monatswert 7");
                Display_Options_WS2.Add("Monatswert 8");
                Display_Options_WS2.Add("Monatswert 9");
                Display_Options_WS2.Add("Monatswert 10");
                Display_Options_WS2.Add("Monatswert 11");
                Display_Options_WS2.Add("Monatswert 12");
                Display_Options_WS2.Add("Monatswert 13");
                Display_Options_WS2.Add("Monatswert 14");
                Display_Options_WS2.Add("Monatswert 15");
                Display_Options_WS2.Add("Monatswert 16");
                Display_Options_WS2.Add("Monatswert 17");
                Display_Options_WS2.Add("Monatswert 18");
                Display_Options_WS2.Add("maximale Durchfluss");
                // WS2 adds one entry at index 36, giving it 37 entries against 36 for WS.
                Display_Options_WS2.Add("Funk Status");

                Display_Options_PS = new List<string>();
                Display_Options_PS.Add("--------------------------------------");
                Display_Options_PS.Add("Volumen");
                Display_Options_PS.Add("Segment-Test");
                Display_Options_PS.Add("aktueller Durchfluss");
                Display_Options_PS.Add("Volumen(hochauflösend)");
                Display_Options_PS.Add("Seriennummer");
                Display_Options_PS.Add("Identifikations-Nummer");
                Display_Options_PS.Add("M-Bus-Adresse");
                Display_Options_PS.Add("Artikel-Nummer");
                Display_Options_PS.Add("Software-Version");
                Display_Options_PS.Add("Impulswertigkeit");
                Display_Options_PS.Add("Betriebstage");
                Display_Options_PS.Add("Fehler-Code");
                Display_Options_PS.Add("Datum");
                Display_Options_PS.Add("Stichtag");
                Display_Options_PS.Add("Werte am letzten Stichtag");
                Display_Options_PS.Add("Werte am vorletzten Stichtag");
                Display_Options_PS.Add("Monatswert 1");
                Display_Options_PS.Add("Monatswert 2");
                Display_Options_PS.Add("Monatswert 3");
                Display_Options_PS.Add("Monatswert 4");
                Display_Options_PS.Add("Monatswert 5");
                Display_Options_PS.Add("Monatswert 6");
                Display_Options_PS.Add("Monatswert 7");
                Display_Options_PS.Add("Monatswert 8");
                Display_Options_PS.Add("Monatswert 9");
                Display_Options_PS.Add("Monatswert 10");
                Display_Options_PS.Add("Monatswert 11");
                Display_Options_PS.Add("Monatswert 12");
                Display_Options_PS.Add("Monatswert 13");
                Display_Options_PS.Add("Monatswert 14");
                Display_Options_PS.Add("Monatswert 15");
                Display_Options_PS.Add("Monatswert 16");
                Display_Options_PS.Add("Monatswert 17");
                Display_Options_PS.Add("Monatswert 18");
                Display_Options_PS.Add("maximaler Durchfluss");
                // PS inserts the return flow volume at index 36, so radio status sits at 37 here
                // but at 36 in WS2, and the same index stands for different options across
                // variants.
                Display_Options_PS.Add("Volumen Rückfluss");
                Display_Options_PS.Add("Funk Status");

                // Liste der möglichen Fehler im WS
                ErrorDescribtion_WS = new List<string>();
                // Entry i describes bit i, for bits 0 to 7; unused bits keep an empty text after
                // the colon, so every list stays at eight entries.
                ErrorDescribtion_WS.Add("Bit 0: Spule defekt");
                ErrorDescribtion_WS.Add("Bit 1: Reset");
                ErrorDescribtion_WS.Add("Bit 2: EEPROM defekt");
                ErrorDescribtion_WS.Add("Bit 3: Checksummenfehler");
                ErrorDescribtion_WS.Add("Bit 4: ");
                ErrorDescribtion_WS.Add("Bit 5: ");
                ErrorDescribtion_WS.Add("Bit 6: ");
                ErrorDescribtion_WS.Add("Bit 7: ");

                ErrorDescribtion_WS2 = new List<string>();
                ErrorDescribtion_WS2.Add("Bit 0: Spule defekt");
                ErrorDescribtion_WS2.Add("Bit 1: Reset");
                ErrorDescribtion_WS2.Add("Bit 2: EEPROM defekt");
                ErrorDescribtion_WS2.Add("Bit 3: Checksummenfehler");
                // WS2 names bits 4 and 5, which WS leaves empty.
                ErrorDescribtion_WS2.Add("Bit 4: Leckage Alarm");
                ErrorDescribtion_WS2.Add("Bit 5: Rückfluss");
                ErrorDescribtion_WS2.Add("Bit 6: ");
                ErrorDescribtion_WS2.Add("Bit 7: ");

                // Liste der möglichen Fehler im PS
                ErrorDescribtion_PS = new List<string>();
                ErrorDescribtion_PS.Add("Bit 0: Spule defekt");
                ErrorDescribtion_PS.Add("Bit 1: Reset");
                ErrorDescribtion_PS.Add("Bit 2: EEPROM defekt");
                ErrorDescribtion_PS.Add("Bit 3: Checksummenfehler");
                // PS names only bit 4 beyond the common bits 0 to 3.
                ErrorDescribtion_PS.Add("Bit 4: Tamper Alarm");
                ErrorDescribtion_PS.Add("Bit 5: ");
                ErrorDescribtion_PS.Add("Bit 6: ");
                ErrorDescribtion_PS.Add("Bit 7: ");

                PCBSetup_WS = new List<string>();
                // Each text starts with its number, which is one more than its list index: "1 WM"
                // sits at index 0.
                PCBSetup_WS.Add("1 WM");
                PCBSetup_WS.Add("2 WM MB");
                PCBSetup_WS.Add("3 WM MB VS");
                PCBSetup_WS.Add("4 WM IA");

                PCBSetup_WS2 = new List<string>();
                PCBSetup_WS2.Add("1 WM");
                PCBSetup_WS2.Add("2 WM MB");
                PCBSetup_WS2.Add("3 WM MB VS");
                PCBSetup_WS2.Add("4 WM IA");
                // WS2 and PS add a fifth board type that WS does not offer.
                PCBSetup_WS2.Add("5 WM RADIO");

                PCBSetup_PS = new List<string>();
                PCBSetup_PS.Add("1 WM");
                PCBSetup_PS.Add("2 WM MB");
                PCBSetup_PS.Add("3 WM MB VS");
                PCBSetup_PS.Add("4 WM IA");
                PCBSetup_PS.Add("5 WM RADIO");

                // Einheiten Volumenzählwerk
                VolumeUnits = new List<string>();
                VolumeUnits.Add("0.001m³/h");
                VolumeUnits.Add("0.01m³/h");

                VolumeSettings = new ushort[,] { { 1, 256, 19, 16 }, { 1, 2560, 20, 8 } };

                // Einheiten Flow-Zählwerk
                FlowUnits = new List<string>();
                FlowUnits.Add("0.01l/h");
                FlowUnits.Add("1l/h");
                FlowUnits.Add("0.001m³/h");
                FlowUnits.Add("0.01m³/h");

                FlowSettings = new ushort[,] { { 1, 1, 57, 8 }, { 1, 100, 59, 0 }, { 1, 100, 59, 16 }, { 1, 1000, 60, 8 } };
            }
        }

        // Struktur zur Verwendung für NOWA-Kommando
        public new struct NOWA
        {
            /// <summary>
            /// A smaller NOWA than the base one, with no Energy, Energy_Rest or k_mal_delta_t
            /// fields, and Volume_Rest directly after Volume, so the base NOWA field order does not
            /// apply here.
            /// </summary>
            public ushort T1;
            public ushort T2;
            public uint Volume;
            public ushort Volume_Rest;
            public ushort IWRT_Man;
            public sbyte IWRT_Exp;
        }

        public struct Other
        {
            /// <summary>
            /// Unlike OtherData, which is a class with SetupChecked, this struct adds Fernum_RW and
            /// two firmware version fields and is copied on assignment.
            /// </summary>
            public uint ArticleNo;
            public ushort SetupVersion;
            public uint Fernum_RW;
            public ushort FirmwareVersion;
            public ushort FirmwareVersionI;
        }
    }
}
