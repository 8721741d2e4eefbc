/*
 * Defines plain data holders for values read from a meter: error, parameter and put-on log
 * entries, monthly and due-date readings with their unit settings, pulse input and tariff register
 * settings, medium lookup tables, and fixed-layout structs for temperatures, NOWA readings, scan
 * interface registers and calibration inputs. No type here holds logic beyond SetupLists filling
 * its tables in its constructor. Lists and arrays stay null until the reading code assigns them.
 * Several values are split into mantissa and exponent, and the calibration structs keep those
 * parts as strings.
 */
using System;
using System.Collections.Generic;

namespace TalleRa.Ralbevel_Devices.DeviceDefinitions
{
    public partial class DD_Meter_V01 : DD_General
    {
        #region Klasse für die Funktion BootMode
        /// <summary>
        /// Pairs an error number, kept as text, with a DateTime value.
        /// </summary>
        public class ERRORLOG
        {
            public string errornumber;
            public DateTime DateTime;
        }
        /// <summary>
        /// Wraps PARAMLOG entries in a single list field that starts as null, so the list must be
        /// created before any entry is added.
        /// </summary>
        public class PARAMLOGLIST
        {
            public List<DD_Meter_V01.PARAMLOG> list; 
        }
        /// <summary>
        /// Every field, including DateTime, is kept as text, so no parsing or unit conversion
        /// happens in this type.
        /// </summary>
        public class PARAMLOG
        {
            public string DateTime { get; set; }
            public string SerialNo { get; set; }
            public string Volume { get; set; }
            public string IWRT { get; set; }
            public string Medium { get; set; }
        }
        /// <summary>
        /// Same wrapper pattern as PARAMLOGLIST; the list starts as null.
        /// </summary>
        public class PUTONLOGLIST
        {
            public List<PUTONLOG> list;
        }
        public class PUTONLOG
        {
            public string DateTime { get; set; }
            public string State { get; set; }
        }
        #endregion
        #region Klasse für Monatswert-Auslesen
        public class MonthValues
        {
            /// <summary>
            /// Both lists start as null and hold MonthValueLine rows; since both use the same line
            /// type, a line does not record which of the two lists it came from.
            /// </summary>
            public List<MonthValueLine> stichtagswerte;
            public List<MonthValueLine> values;

            /// <summary>
            /// Each unit is held three ways, as an int code, a display string and a double divider;
            /// nothing here derives one from another, so all three must be set together.
            /// </summary>
            public int volume_unit { get; set; }
            public int energy_unit { get; set; }

            public string string_volume_unit { get; set; }
            public string string_energy_unit { get; set; }

            public double volume_unit_divider { get; set; }
            public double energy_unit_divider { get; set; }

            /// <summary>
            /// Fields ending in 1 and 2 come in pairs, one per pulse input and, for the TAR fields,
            /// one per tariff register; the TAR fields use the same byte and ushort widths as
            /// TariffRegisterSettings, so values copy across without casts.
            /// </summary>
            public int impuls_input_Unit_setting_1 { get; set; }
            public int impuls_input_Unit_setting_2 { get; set; }

            public byte impuls_input_IWRT_List_Value1 { get; set; }
            public byte impuls_input_IWRT_List_Value2 { get; set; }

            public string impuls_input_IWRT_setting_1 { get; set; }
            public string impuls_input_IWRT_setting_2 { get; set; }

            public int impuls_input_VIF_setting_1 { get; set; }
            public int impuls_input_VIF_setting_2 { get; set; }

            public double impuls_input_divider_setting_1 { get; set; }
            public double impuls_input_divider_setting_2 { get; set; }

            public byte TAR_Option1 { get; set; }
            public byte TAR_Option2 { get; set; }

            public ushort TAR_Level1 { get; set; }
            public ushort TAR_Level2 { get; set; }

            public string TAR_Unit_Option1 { get; set; }
            public string TAR_Unit_Option2 { get; set; }

            public string Heatenergy_Unit_SS { get; set; }
        }
        public class MonthValueLine
        {
            /// <summary>
            /// Line carries the row number apart from the list position, so sorting or filtering
            /// the list does not renumber rows; tariff times are TimeSpan durations while the
            /// counters are doubles.
            /// </summary>
            public int Line { get; set; }
            public DateTime Date { get; set; }
            public double Volume { get; set; }
            public double Heatenergy { get; set; }
            public double Coldenergy { get; set; }
            public double Tariff1 { get; set; }
            public double Tariff2 { get; set; }
            public TimeSpan Tariff1_Time { get; set; }
            public TimeSpan Tariff2_Time { get; set; }
            public double Impulscounter1 { get; set; }
            public double Impulscounter2 { get; set; }
        }
        public class ImpulsInputSettings
        {
            /// <summary>
            /// IWRT and unit codes are single bytes per input, while the two pulse registers are
            /// 64-bit unsigned counters.
            /// </summary>
            public byte IMP_IWRT1;
            public byte IMP_Unit1;
            public byte IMP_IWRT2;
            public byte IMP_Unit2;
            public ulong impulsregister1;
            public ulong impulsregister2;
        }
        public class TariffRegisterSettings
        {
            public byte TAR_Option1;
            public byte TAR_Option2;
            public ushort TAR_Level1;
            public ushort TAR_Level2;
        }
        #endregion
        #region SetupLists
        public class SetupLists
        {
            //Medium Wasser
            public string[,] MediumAll; // Alle Mediumcodes
            public string[,] MediumWater;   // Wasser: Wasser, Warmwasser, Kaltwasser
            public string[,] MediumHeatmeter; // Wärmemenge: Rücklauf, Vorlauf, Kühlung Rücklauf, Kühlung Vorlauf, Kühlung Vorlauf und Rücklauf

            public SetupLists()
            {
                // Each row is {display name, code} with the code stored as a string, so comparing
                // it with a numeric code requires parsing it first.
                MediumAll = new string[,] { {"Wasser","7"}, {"Warmwasser","6"},{"Kaltwasser","22"},
                                            {"Wärme (Rücklauf)","4"}, {"Wärme (Vorlauf)","12"},{"Kühlung (Rücklauf)","10"}, {"Kühlung (Vorlauf)","11"}, {"Wärme/Kühlung","13"},
                                            {"Heizkostenverteiler","8"},
                                            {"Mischwasser","23"} };
                // MediumWater repeats the first three rows of MediumAll and MediumHeatmeter
                // repeats rows four to eight as separate literals, so a changed name or code must
                // be edited in both places; GetLength(0) gives 10, 3 and 5 rows.
                MediumWater = new string[,] { {"Wasser","7"}, {"Warmwasser","6"},{"Kaltwasser","22"}};
                MediumHeatmeter = new string[,] { {"Wärme (Rücklauf)","4"}, {"Wärme (Vorlauf)","12"},{"Kühlung (Rücklauf)","10"}, {"Kühlung (Vorlauf)","11"}, {"Wärme/Kühlung","13"} };

            }
        }
        #endregion
        #region Strukturen

        #region VolumenImpulsMessung
        /// <summary>
        /// Gibt die gemessene Temperatur (Referenz,Vorlauf, Rücklauf) an.
        /// </summary>
        public struct ReadTemperatur
        {
            /// <summary>
            /// Ref, VL and RL are unsigned 16-bit values, unlike the signed fields of
            /// ReadMaxTemperatur; increment is a plain int kept alongside them.
            /// </summary>
            public int increment;
            public UInt16 Ref;
            public UInt16 VL;
            public UInt16 RL;
        }
        /// <summary>
        /// Gibt die gemessenen Temperaturen (Vorlauf und Rücklauf) die Delta_T Werte an.
        /// </summary>
        public struct ReadMaxTemperatur
        {
            /// <summary>
            /// Signed 16-bit fields, so negative temperatures and a negative Diff can be
            /// represented.
            /// </summary>
            public Int16 VL;
            public Int16 RL;
            public Int16 Diff;
        }
        /// <summary>
        /// Struktur zur Verwendung für NOWA-Kommando
        /// </summary>
        public struct NOWA
        {
            public UInt16 T1;
            public UInt16 T2;
            /// <summary>
            /// Volume and Energy are 32-bit values, each paired with a 16-bit rest field; the IWRT
            /// value is split into an unsigned 16-bit mantissa and a signed 8-bit exponent, the
            /// same split used by man_exp and DD_WS.DeviceData1.
            /// </summary>
            public UInt32 Volume;
            public UInt32 Energy;
            public UInt16 Volume_Rest;
            public UInt16 Energy_Rest;
            public UInt32 k_mal_delta_t;
            public UInt16 IWRT_Man;
            public sbyte IWRT_Exp;
        }
        public struct SIFData
        {
            /// <summary>
            /// Holds two separate 16-bit words; no combined value is stored.
            /// </summary>
            public UInt16 SIFH;
            public UInt16 SIFL;
        }
        #endregion
        #region Device Info
        /// <summary>
        /// Enthält die Produktdaten.
        /// </summary>
        public struct DeviceInfo
        {
            /// <summary>
            /// The raw numeric fields and the display strings are independent, and nothing here
            /// keeps them in step, so whoever fills one set must fill the other.
            /// </summary>
            public UInt16 u16DeviceType;
            public UInt16 u16DeviceVersion;
            public byte u8MediumCode;
            // For display purposes
            public string DeviceType;
            public string DeviceVersion;
            public string MediumCode;
        }
        #endregion
        #region Messwerke
        /// <summary>
        /// Struktur zur Beinhaltung der Scan Interface Register
        /// </summary>
        public struct SCANIFREGISTER
        {
            /// <summary>
            /// Eight DACR registers numbered 0 to 7, each held as int.
            /// </summary>
            public int SIFDACR0;
            public int SIFDACR1;
            public int SIFDACR2;
            public int SIFDACR3;
            public int SIFDACR4;
            public int SIFDACR5;
            public int SIFDACR6;
            public int SIFDACR7;
        }
        /// <summary>
        /// Struktur zur Beinhaltung der Scan Interface Register
        /// </summary>
        public struct SCANIFCTLREGISTER
        {
            /// <summary>
            /// The CTL registers are numbered 1 to 5, not from 0 like DACR and TSM.
            /// </summary>
            public int SIFCTL1;
            public int SIFCTL2;
            public int SIFCTL3;
            public int SIFCTL4;
            public int SIFCTL5;
        }
        /// <summary>
        /// Struktur zur Beinhaltung der Scan Interface Register
        /// </summary>
        public struct SCANIFTSMREGISTER
        {
            /// <summary>
            /// Twenty-four TSM registers, numbered 0 to 23.
            /// </summary>
            public int SIFTSM0;
            public int SIFTSM1;
            public int SIFTSM2;
            public int SIFTSM3;
            public int SIFTSM4;
            public int SIFTSM5;
            public int SIFTSM6;
            public int SIFTSM7;
            public int SIFTSM8;
            public int SIFTSM9;
            public int SIFTSM10;
            public int SIFTSM11;
            public int SIFTSM12;
            public int SIFTSM13;
            public int SIFTSM14;
            public int SIFTSM15;
            public int SIFTSM16;
            public int SIFTSM17;
            public int SIFTSM18;
            public int SIFTSM19;
            public int SIFTSM20;
            public int SIFTSM21;
            public int SIFTSM22;
            public int SIFTSM23;
        }
        /// <summary>
        /// Struktur zur Beinhaltung der Scan Interface Register
        /// </summary>
        public struct SCANIFALLREGISTER
        {
            /// <summary>
            /// The three groups are structs embedded by value, so copying a SCANIFALLREGISTER
            /// copies all 37 register values and changes to the copy do not reach the original.
            /// </summary>
            public SCANIFREGISTER DACR;
            public SCANIFCTLREGISTER CTLR;
            public SCANIFTSMREGISTER TSMR;
        }
        #endregion
        #region Abgleich 2013
        /// <summary>
        /// Beinhaltet Mantisse und Exponent eines Wertes
        /// Vektor = (Vektor + Offset) * Referenz
        /// </summary>
        public struct man_exp
        {
            /// <summary>
            /// The mantissa ranges from 0 to 65535 and the exponent from -128 to 127.
            /// </summary>
            public UInt16 mantisse;
            public sbyte exponent;
        }
        /// <summary>
        /// Text zum Berechnen der Werte Vekotr-Voltage; Referenz; Offset
        /// </summary>
        public struct calibration_Values_new_ADC
        {
            /// <summary>
            /// Holds mantissa and exponent pairs for Ver, V_Ref and O_Ref plus one field for the
            /// exponent difference, all as strings that must be parsed before any calculation.
            /// </summary>
            public string tb_Abgleich_Ver_Man;
            public string tb_Abgleich_Ver_Exp;
            public string tb_Abgleich_V_Ref_Man;
            public string tb_Abgleich_V_Ref_Exp;
            public string tb_Abgleich_O_Ref_Man;
            public string tb_Abgleich_O_Ref_Exp;
            public string tb_Abgleich_O_Ref_Exp_minus_V_Ref_Exp;
        }
        #endregion
        #region Abgleich Magnetfeld
        /// <summary>
        /// Struktur für die Texte zum Messwerke Abgleich
        /// </summary>
        public struct SIFCalValues
        {
            /// <summary>
            /// Four strings, two per coil.
            /// </summary>
            public string tbCoil1H;     // V_MaxL1
            public string tbCoil1L;     // V_ZerL1
            public string tbCoil2H;     // V_MaxH1
            public string tbCoil2L;     // V_ZerH1
        }
        #endregion
        #region KB08 Abgleich
        /// <summary>
        /// Struktur für die Textboxen CALIBRATION_VALUES
        /// </summary>
        public struct CON_VALUES
        {
            /// <summary>
            /// Six exponent and six mantissa strings named P0 to P5 rather than held in an array,
            /// so code handling all six has to name each field.
            /// </summary>
            public string tbCon_P0Exp;
            public string tbCon_P1Exp;
            public string tbCon_P2Exp;
            public string tbCon_P3Exp;
            public string tbCon_P4Exp;
            public string tbCon_P5Exp;
            public string tbCon_P0Man;
            public string tbCon_P1Man;
            public string tbCon_P2Man;
            public string tbCon_P3Man;
            public string tbCon_P4Man;
            public string tbCon_P5Man;
        }
        #endregion
        #endregion
    }
}
