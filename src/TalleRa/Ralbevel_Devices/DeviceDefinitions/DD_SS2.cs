/*
 * Describes the SS2 meter: version codes with their lengths and texts, containers for the meter's
 * calibration and parameter values grouped under SetupData, and fixed lookup tables in SetupLists.
 * These types only hold data; none of their code reads or writes a meter. SetupData derives from
 * the base class's SetupData and creates its five groups in its constructor, so a new instance has
 * no null group, though the byte arrays inside DevParData stay null. Most SetupLists tables come
 * in pairs whose rows line up by index: a German text list for display and a numeric table beside
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalleRa.Ralbevel_Devices.DeviceDefinitions
{
    /// <summary>
    /// Adds SS2-specific constants, types and tables to DD_Meter_V01; the constructor passes
    /// straight to the base constructor.
    /// </summary>
    public class DD_SS2 : DD_Meter_V01
    {
        //VERR is Version error, cant read VERR from meter
        public const int VERR = -1;
        /// <summary>
        /// The error code is paired with a length of zero.
        /// </summary>
        public const int VERRLength = 0;
        /// <summary>
        /// German text shown when the version can't be determined.
        /// </summary>
        public const String VERRText = "Version kann nicht ermittelt werden";
        //SS2 SW 1.5
        public const int V15 = 0;
        /// <summary>
        /// V16Length is 10 more than V15Length.
        /// </summary>
        public const int V15Length = 217;
        /// <summary>
        /// Same text as the static SS2_15 below.
        /// </summary>
        public const String V15Text = "SS2";
        //SS2 SW 1.6 MID
        public const int V16 = 1;
        public const int V16Length = 227;
        /// <summary>
        /// Differs from SS2_16 ("SS2_2E"), so the const texts and the static names can't stand in
        /// for each other.
        /// </summary>
        public const String V16Text = "SS2_MID";

        public DD_SS2() : base()
        {}

        /// <summary>
        /// Static and not readonly, so any code can change these names at run time, unlike the
        /// const texts above.
        /// </summary>
        public static string SS2_15 = "SS2";
        public static string SS2_16 = "SS2_2E";

        /// <summary>
        /// A public static array: all callers share one instance and can change its two elements.
        /// </summary>
        public static int[] deviceloopsSS2 = { 3, 16 };

        /// <summary>
        /// A plain container of public fields; every numeric field starts at zero.
        /// </summary>
        public class BootData
        {
            public UInt32   Sta_Secounds;
            /// <summary>
            /// The volume sum and the two energy sums are 64-bit unsigned, wider than the 16- and
            /// 32-bit counters beside them.
            /// </summary>
            public UInt64   Vol_VolSum;
            public UInt64   Waerme_EnergSum;
            public UInt64   Kaelte_EnergSum;
            public UInt16   DaysSinceCal;
            public UInt16   MBusOptoCount;
            public UInt32   Boot_LockDate;
            /// <summary>
            /// Only stored here; nothing in this class computes or checks it.
            /// </summary>
            public UInt16   Boot_CheckSum;
        };
        /// <summary>
        /// Numbered sets of six fields, 0 to 5, kept as separate fields rather than arrays, so each
        /// element is reached by its own name.
        /// </summary>
        public class DeviceData1
        {
            /// <summary>
            /// tf_exp0 to tf_exp5 are SByte, so each holds -128 to 127.
            /// </summary>
            public SByte    tf_exp0;
            public SByte    tf_exp1;
            public SByte    tf_exp2;
            public SByte    tf_exp3;
            public SByte    tf_exp4;
            public SByte    tf_exp5;
            /// <summary>
            /// tf_man0 to tf_man5 are Int16, so each holds -32768 to 32767.
            /// </summary>
            public Int16    tf_man0;
            public Int16    tf_man1;
            public Int16    tf_man2;
            public Int16    tf_man3;
            public Int16    tf_man4;
            public Int16    tf_man5;
            /// <summary>
            /// The only 32-bit field in this class.
            /// </summary>
            public Int32    n_ref_man_x_v_cal_man;
            public Int16    o_cal_man;
            public SByte    o_cal_exp_minus_v_cal_exp;
            public Byte     sif_offset;
            /// <summary>
            /// The kf_rl and kf_vl sets each hold six Int16 _man fields and six SByte _exp fields,
            /// twelve values per set, the same count as the columns of each kFactorMediumSettings
            /// row.
            /// </summary>
            public Int16    kf_rl_man0;
            public Int16    kf_rl_man1;
            public Int16    kf_rl_man2;
            public Int16    kf_rl_man3;
            public Int16    kf_rl_man4;
            public Int16    kf_rl_man5;
            public SByte    kf_rl_exp0;
            public SByte    kf_rl_exp1;
            public SByte    kf_rl_exp2;
            public SByte    kf_rl_exp3;
            public SByte    kf_rl_exp4;
            public SByte    kf_rl_exp5;
            public Int16    kf_vl_man0;
            public Int16    kf_vl_man1;
            public Int16    kf_vl_man2;
            public Int16    kf_vl_man3;
            public Int16    kf_vl_man4;
            public Int16    kf_vl_man5;
            public SByte    kf_vl_exp0;
            public SByte    kf_vl_exp1;
            public SByte    kf_vl_exp2;
            public SByte    kf_vl_exp3;
            public SByte    kf_vl_exp4;
            public SByte    kf_vl_exp5;
            /// <summary>
            /// NLCD fields are Byte, while DLCD, VIF and Icons fields are UInt16; each set has one
            /// field for each of Volume, Energy, Flow and Power.
            /// </summary>
            public Byte     NLCDVolume;
            public Byte     NLCDEnergy;
            public Byte     NLCDFlow;
            public Byte     NLCDPower;
            public UInt16   DLCDVolume;
            public UInt16   DLCDEnergy;
            public UInt16   DLCDFlow;
            public UInt16   DLCDPower;
            public UInt16   VIFVolume;
            public UInt16   VIFEnergy;
            public UInt16   VIFFlow;
            public UInt16   VIFPower;
            public UInt16   IconsVolume;
            public UInt16   IconsEnergy;
            public UInt16   IconsFlow;
            public UInt16   IconsPower;
            /// <summary>
            /// Unlike the signed _man fields above, IWRT_Man is unsigned, while IWRT_Exp is signed.
            /// </summary>
            public UInt16   IWRT_Man;
            public SByte    IWRT_Exp;
            /// <summary>
            /// A single Byte, so 0 to 255.
            /// </summary>
            public Byte     TWake;

        };
        /// <summary>
        /// Single values with no numbered sets.
        /// </summary>
        public class DeviceData2
        {
            /// <summary>
            /// Unsigned 32-bit, up to 4294967295.
            /// </summary>
            public UInt32   SerialNo;
            public Byte     TWake_Calibration;
            public Byte     LCD_Opto_Reset;
            public UInt16   PulseDevider;
            public UInt16   Config;
            public UInt16   MinimumDT;
            public UInt16   SIFStartLevel;
            /// <summary>
            /// Byte, like TWake_Calibration and LCD_Opto_Reset.
            /// </summary>
            public Byte     OptoCredit;
        };
        /// <summary>
        /// Mostly unsigned fields, plus one signed Int16 date value and two byte arrays.
        /// </summary>
        public class DevParData
        {
            public UInt16   OptoPurse;
            public Byte     MBu_Adress;
            public Byte     Config_RAM;
            public Int16    NextBillingDate;
            /// <summary>
            /// Byte arrays start as null and SetupData doesn't create them, so they must be
            /// assigned before they are indexed.
            /// </summary>
            public Byte[]   IdentificationNumber; // Byte 3..6
            public Byte[]   ManufacturerCode;     // Byte 0..1
            public Byte     MeterVersionNumber;
            public Byte     MediumCode;
            /// <summary>
            /// Only stored here; nothing in this class computes or checks it.
            /// </summary>
            public UInt16   DevPar_CheckSum;
            /// <summary>
            /// Two numbered pairs, each a Byte option and a UInt16 level.
            /// </summary>
            public Byte     TAR_Option1;
            public Byte     TAR_Option2;
            public UInt16   TAR_Level1;
            public UInt16   TAR_Level2;
            /// <summary>
            /// Two numbered pairs, each a Byte IWRT value and a Byte unit.
            /// </summary>
            public Byte     IMP_IWRT1;
            public Byte     IMP_Unit1;
            public Byte     IMP_IWRT2;
            public Byte     IMP_Unit2;
        };
        /// <summary>
        /// ArticleNo and SetupVersion start at zero and SetupChecked starts false.
        /// </summary>
        public class OtherData
        {
            public UInt32   ArticleNo;
            public UInt16   SetupVersion;
            public Boolean  SetupChecked;
        };
        
        /// <summary>
        /// Derives from the base SetupData, so an instance can be passed wherever the base type is
        /// expected.
        /// </summary>
        public class SetupData : DD_Meter_V01.SetupData
        {
            // All Calibration parameters
            public BootData         boot;
            public DeviceData1      cali1;
            public DeviceData2      cali2;
            public DevParData       devParam;
            public OtherData        other;


            /// <summary>
            /// Secondary Constructor
            /// </summary>
            public SetupData()
            {
                // Creating each group here lets callers set values such as cali1.tf_exp0 right
                // after construction; only the arrays inside devParam stay null.
                boot = new BootData();
                cali1 = new DeviceData1();
                cali2 = new DeviceData2();
                devParam = new DevParData();
                other = new OtherData();
            }
        };
        /// <summary>
        /// Every table is built in the constructor, so each instance has its own copies and a
        /// change to one doesn't reach another.
        /// </summary>
        public class SetupLists
        {
            public List<String>     Display_Options_15;
            public List<String>     Display_Options_16;
            public List<String>     ErrorDescription;
            public List<String>     TariffSettings;
            public List<String>     ImpulseValues;
            public List<String>     ImpulseUnits;
            public List<String>     VolumeUnits;
            /// <summary>
            /// Settings tables have four columns, and row i goes with entry i of the matching units
            /// list.
            /// </summary>
            public UInt16[,]        VolumeSettings;
            public List<String>     EnergyUnits;
            public UInt16[,]        EnergySettings;
            public List<String>     FlowUnits;
            public UInt16[,]        FlowSettings;
            public List<String>     PowerUnits;
            public UInt16[,]        PowerSettings;
            public List<String>     kFactorMedium;
            /// <summary>
            /// Two Int16 tables of twelve columns, with one row per kFactorMedium entry.
            /// </summary>
            public Int16[,]         kFactorMediumSettingsRL;
            public Int16[,]         kFactorMediumSettingsVL;
            public List<String>     PCBSetup;
            /// <summary>
            /// Two columns per row: text, and a number kept as a string.
            /// </summary>
            public string[,]        Medium;

            public SetupLists()
            {
                // 44 entries; index 0 is a dashed line, so the real options start at index 1.
                Display_Options_15 = new List<String> { "--------------------------------------",
                                                        "Wärme-Energie/(Kälte-Energie)",
                                                        "Segment-Test",
                                                        "Volumen",
                                                        "aktueller Durchfluss",
                                                        "aktuelle Leistung",
                                                        "Temperatur Vorlauf",
                                                        "Temperatur Rücklauf",
                                                        "Temperatur-Differenz",
                                                        "Wärme-Energie(hochauflösend)",
                                                        "Volumen(hochauflösend)",
                                                        "Seriennummer",
                                                        "Identifikations-Nummer",
                                                        "M-Bus-Adresse",
                                                        "Artikel-Nummer",
                                                        "Fühler-Art / Einbaulage",
                                                        "Software-Version",
                                                        "Impulswertigkeit",
                                                        "Betriebstage",
                                                        "Fehler-Code",
                                                        "Datum",
                                                        "Stichtag",
                                                        "Werte am letzten Stichtag",
                                                        "Werte am vorletzten Stichtag",
                                                        "Monatswert 1",
                                                        "Monatswert 2",
                                                        "Monatswert 3",
                                                        "Monatswert 4",
                                                        "Monatswert 5",
                                                        "Monatswert 6",
                                                        "Monatswert 7",
                                                        "Monatswert 8",
                                                        "Monatswert 9",
                                                        "Monatswert 10",
                                                        "Monatswert 11",
                                                        "Monatswert 12",
                                                        "Monatswert 13",
                                                        "Monatswert 14",
                                                        "Monatswert 15",
                                                        "Monatswert 16",
                                                        "Monatswert 17",
                                                        "Monatswert 18",
                                                        "maximaler Durchfluss",
                                                        "maximale Leistung"};

                // The first 44 entries match Display_Options_15 and four more follow, 48 in all,
                // so an index valid for 1.5 shows the same text here, but not the other way round.
                Display_Options_16 = new List<String> { "--------------------------------------",
                                                        "Wärme-Energie/(Kälte-Energie)",
                                                        "Segment-Test",
                                                        "Volumen",
                                                        "aktueller Durchfluss",
                                                        "aktuelle Leistung",
                                                        "Temperatur Vorlauf",
                                                        "Temperatur Rücklauf",
                                                        "Temperatur-Differenz",
                                                        "Wärme-Energie(hochauflösend)",
                                                        "Volumen(hochauflösend)",
                                                        "Seriennummer",
                                                        "Identifikations-Nummer",
                                                        "M-Bus-Adresse",
                                                        "Artikel-Nummer",
                                                        "Fühler-Art / Einbaulage",
                                                        "Software-Version",
                                                        "Impulswertigkeit",
                                                        "Betriebstage",
                                                        "Fehler-Code",
                                                        "Datum",
                                                        "Stichtag",
                                                        "Werte am letzten Stichtag",
                                                        "Werte am vorletzten Stichtag",
                                                        "Monatswert 1",
                                                        "Monatswert 2",
                                                        "Monatswert 3",
                                                        "Monatswert 4",
                                                        "Monatswert 5",
                                                        "Monatswert 6",
                                                        "Monatswert 7",
                                                        "Monatswert 8",
                                                        "Monatswert 9",
                                                        "Monatswert 10",
                                                        "Monatswert 11",
                                                        "Monatswert 12",
                                                        "Monatswert 13",
                                                        "Monatswert 14",
                                                        "Monatswert 15",
                                                        "Monatswert 16",
                                                        "Monatswert 17",
                                                        "Monatswert 18",
                                                        "maximaler Durchfluss",
                                                        "maximale Leistung",
                                                        "Tarifregister 1",
                                                        "Tarifregister 2",
                                                        "Impulszähler 1",
                                                        "Impulszähler 2" };

                // The index equals the bit number, 0 to 7, so the text for bit n is at index n;
                // bit 7 has only its label.
                ErrorDescription = new List<String> { "Bit 0: VL-Fühler defekt",
                                                      "Bit 1: RL-Fühler defekt",
                                                      "Bit 2: REF-Fühler defekt",
                                                      "Bit 3: Spule defekt",
                                                      "Bit 4: Reset",
                                                      "Bit 5: EEPROM defekt",
                                                      "Bit 6: Checksummenfehler",
                                                      "Bit 7:" }; 

                // Twelve entries; index 0 is the undefined choice.
                TariffSettings = new List<string> { "nicht definiert",
                                                    "Zeitraum von / bis", 
                                                    "Leistung größer gleich",
                                                    "Leistung kleiner gleich",
                                                    "Durchfluss größer gleich",
                                                    "Durchfluss kleiner gleich",
                                                    "Temp. VL größer gleich",
                                                    "Temp. VL kleiner gleich",
                                                    "Temp. RL größer gleich",
                                                    "Temp. RL kleiner gleich",
                                                    "Temp.diff. größer gleich",
                                                    "Temp.diff. kleiner gleich" };

                // Seven values kept as text with a comma decimal separator; parsing "2,5" as a
                // double under the invariant culture gives 25, not 2.5.
                ImpulseValues = new List<string> { "1", "2,5", "10", "25", "100", "250", "1000" };

                // Three entries, the last meaning none.
                ImpulseUnits = new List<string> { "Liter", "kWh", "keine"};

                VolumeUnits = new List<string> { "0.001m³", "0.01m³", "0.1m³" };

                // The explicit size [3, 4] makes the compiler require exactly three rows, one per
                // VolumeUnits entry; unit 1, "0.01m³", uses row {1, 2560, 20, 0x6410}.
                VolumeSettings = new ushort[3, 4] { {1, 256, 19, 0x7210}, 
                                                {1, 2560, 20, 0x6410}, 
                                                {1, 25600, 21, 0x4810} };

                // Six units, one per EnergySettings row.
                EnergyUnits = new List<string> { "0.1kWh", "1kWh", "0.001MWh", "0.01MWh", "0.001GJ", "0.01GJ" };

                // Rows 1 and 2 (1kWh and 0.001MWh) share their first three values and differ only
                // in the last, so only the index tells them apart; only the two GJ rows have 9 in
                // the first column.
                EnergySettings = new ushort[,] { {1, 50, 5, 0x480E}, 
                                                 {1, 500, 6, 0x000E}, 
                                                 {1, 500, 6, 0x720D},
                                                 {1, 5000, 7, 0x640D},
                                                 {9, 1250, 14, 0xF200},
                                                 {9, 12500, 15, 0xE400} };

                // Six units, one per FlowSettings row.
                FlowUnits = new List<string> { "0.01l/h", "0.1l/h", "1l/h", "0.001m³/h", "0.01m³/h", "0.1m³/h" };

                // Rows 2 and 3 (1l/h and 0.001m³/h) share {1, 100, 59} and differ only in the last
                // column.
                FlowSettings = new ushort[,] { {1, 1, 57, 0x6468},
                                               {1, 10, 58, 0x4868},
                                               {1, 100, 59, 0x0068},
                                               {1, 100, 59, 0x7258},
                                               {1, 1000, 60, 0x6458},
                                               {1, 10000, 61, 0x4858} };

               // Six units, one per PowerSettings row.
               PowerUnits = new List<string> { "0.1W", "1W", "0.001kW", "0.01kW", "0.1kW", "1kW" };

               // Rows 1 and 2 (1W and 0.001kW) share {1, 10, 43} and differ only in the last
               // column.
               PowerSettings = new ushort[,] { {1, 1, 42, 0x4804},
                                               {1, 10, 43, 0x0004},
                                               {1, 10, 43, 0x7206},
                                               {1, 100, 44, 0x6406},
                                               {1, 1000, 45, 0x4806},
                                               {1, 10000, 46, 0x0006 } };
	           
                // Nine media: index 0 is water, and the other eight share the "Antif." prefix.
                kFactorMedium = new List<string> { "Wasser",
                                                   "Antif. L16",
                                                   "Antif. L25",
                                                   "Antif. L38",
                                                   "Antif. L47",
                                                   "Antif. N20",
                                                   "Antif. N34",
                                                   "Antif. N44",
                                                   "Antif. N52"}; 

                // Nine rows of twelve values, row i for kFactorMedium[i]; columns 6 and 7 hold 0
                // and -4 in every row. As Int16 literals, positive hex values may go up to 0x7FFF.
                kFactorMediumSettingsRL = new Int16[,] { {0x48ea, -4, -0x537a, -17, -0x5224, -23, 0, -4,
                                                           -0x4bf3, -17, +0x55b1, -24},
                                                         {0x47d0, -4, +0x5444, -15, +0x48d1, -27, 0, -4,
                                                           0x4000, -17, 0x5d4c, -22},
                                                         {0x4640, -4, -0x4000, -17, +0x48d1, -25, 0, -4,
                                                           -0x641f, -24, -0x48d1, -27},
                                                         {0x43d0, -4, -0x4444, -21, -0x5f92, -23, 0, -4,
                                                            0x6000, -16, +0x48d1, -27},
                                                         {0x4100, -4, 0x4444, -20, -0x641f, -23, 0, -4,
                                                           0x7111, -16, 0x6d3a, -26},
                                                         {0x45a0, -4, 0x5DDD, -18, -0x468A, -22, 0, -4,
                                                           0x4000, -16, 0x0000, -22},
                                                         {0x4130, -4, +0x4ccc, -17, -0x6d3a, -23, 0, -4,
                                                           0x7333, -16, 0x0000, -23},
                                                         {0x7B40, -5, +0x5555, -16, -0x51eb, -22, 0, -4,
                                                           0x4444, -15, +0x48d1, -26},
                                                         {0x76C0, -5, 0x6222, -17, -0x68ac, -23, 0, -4,
                                                          0x7555, -16, 0x5b05, -25} };

                // Same shape as the RL table; its first two columns equal the RL values in every
                // row except row 0.
                kFactorMediumSettingsVL = new Int16[,] { {0x490d, -4, +0x4c30, -21, +0x7469, -25, 0, -4,
                                                           -0x5fb2, -16, -0x74e6, -24},
                                                         {0x47d0, -4, +0x5111, -15, +0x7654, -22, 0, -4,
                                                           0x6666, -19, -0x48D1, -25},
                                                         {0x4640, -4, +0x5555, -17, +0x48d1, -25, 0, -4,
                                                          -0x6666, -19, -0x48D1, -23},
                                                         {0x43D0, -4, +0x4CCC, -16, +0x48D1, -24, 0, -4,
                                                           0x0000, -16, -0x6D3A, -23},
                                                         {0x4100, -4, +0x7333, -16, +0x48D1, -26, 0, -4,
                                                         -0x6666, -20, -0x5678, -23},
                                                         {0x45a0, -4, +0x5DDD, -17, +0x6D3A, -25, 0, -4,
                                                           0x5111, -17, -0x5432, -22},
                                                         {0x4130, -4, +0x6888, -16, +0x48d1, -27, 0, -4,
                                                          +0x5111, -17, -0x68AC, -23},
                                                         {0x7b40, -5, +0x4bbb, -15, -0x7f6e, -25, 0, -4,
                                                           0x4666, -16, -0x7ae1, -23},
                                                         {0x76c0, -5, +0x7BBB, -16, +0x48D1, -25, 0, -4,
                                                         +0x5555, -17, -0x641F, -23} };

                // 28 entries, each starting with its own number, so entry n sits at index n - 1.
                PCBSetup = new List<string> {   "1 HM L0",
							                    "2 HM L180",
                                                "3 HM MB L0",
                                                "4 HM MB L180",
                                                "5 HM IA L0",
                                                "6 HM IA L180",
                                                "7 RC L0",
                                                "8 RC L180",
                                                "9 RC MB L0",
                                                "10 RC MB L180",
                                                "11 RC IA L0",
                                                "12 RC IA L180",
                                                "13 HM L0 GJ",
                                                "14 HM L180 GJ",
                                                "15 HM MB L0 GJ",
                                                "16 HM MB L180 GJ",
                                                "17 HM IA L0 GJ",
                                                "18 HM IA L180 GJ",
                                                "19 RC L0 GJ",
                                                "20 RC L180 GJ",
                                                "21 RC MB L0 GJ",
                                                "22 RC MB L180 GJ",
                                                "23 RC IA L0 GJ",
                                                "24 RC IA L180 GJ",
                                                "25 HM MiniBus L0",
                                                "26 HM MiniBus L180",
                                                "27 HM MB-V L0",
                                                "28 HM MB-V L180" };

                // Five media; the code in column 1 is text and has to be parsed before it can be
                // used as a number.
                Medium = new string[,] { {"Wärme (Rücklauf)", "4"},
                                         {"Wärme (Vorlauf)", "12" },
                                         {"Kühlung (Rücklauf)", "10" },
                                         {"Kühlung (Vorlauf)", "11" },
                                         {"Wärme/Kühlung", "13" } };
            }
        }
        /// <summary>
        /// A struct, so assigning or passing it copies every field, and changes to a copy don't
        /// reach the original.
        /// </summary>
        public struct ADCAdjustParameters
	    {
            /// <summary>
            /// A count held as a float.
            /// </summary>
            public	float	cbMeasurementCount;
		    /// <summary>
		    /// The ohm and offset values are kept as text.
		    /// </summary>
		    public	String	tb_Abgleich_VL_Ohm;
		    public	String	tb_Abgleich_RL_Ohm;
		    public	String	tb_Abgleich_Off_Man;
		    /// <summary>
		    /// Three unsigned 64-bit values: mlRef, mlVL and mlRL.
		    /// </summary>
		    public	UInt64	mlRef;
		    public	UInt64	mlVL;
		    public	UInt64	mlRL;				        
	    };
        /// <summary>
        /// A struct holding a step number and two values whose types come from DD_Meter_V01; a new
        /// instance has step 0.
        /// </summary>
        public struct ADCAdjustResults
	    {
		    public	Int32						step;
            public DD_Meter_V01.ReadTemperatur temperatureValues;
		    public	DD_Meter_V01.calibration_Values_old_ADC	calibwerte;
	    };
    }
}
