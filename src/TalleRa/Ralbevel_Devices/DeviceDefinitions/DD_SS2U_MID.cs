/*
 * Defines the SS2 US MID variant on top of DD_SS2_MID: version-error constants, a device label,
 * and SetupLists, whose constructor fills German display texts alongside numeric tables for units,
 * media and board setups. The other nested classes are plain field holders grouped by area: boot,
 * calibration, device parameters, ACAM ultrasonic configuration and readings, LCD, and other data.
 * SetupData derives from DD_SS2U.SetupData, groups six of these holders and creates all of them in
 * its constructor, so none of those six members is null afterwards. Apart from construction, no
 * class here contains logic.
 */
using System;
using System.Collections.Generic;

namespace TalleRa.Ralbevel_Devices.DeviceDefinitions
{
    public class DD_SS2U_MID : DD_SS2_MID
    {
        /// <summary>
        /// Together with VERRLength and VERRText this describes a version that cannot be
        /// determined: value -1, length 0, and a German message saying the version cannot be
        /// determined.
        /// </summary>
        public const int VERR = -1;
        public const int VERRLength = 0;
        public const string VERRText = "Version kann nicht ermittelt werden";
        /// <summary>
        /// Static and writable rather than const, so assigning it changes the label for every user
        /// of the class.
        /// </summary>
        public static string SS2U_MID = "SS2 US MID";
        /// <summary>
        /// Static mutable array. This class does not interpret its two values, and any change is
        /// seen everywhere.
        /// </summary>
        public static int[] deviceloopsSS2U_MID = { 3, 16 };

        /// <summary>
        /// Each constructor call builds new lists of German display strings along with numeric
        /// tables whose row counts match the lists they accompany.
        /// </summary>
        public class SetupLists
        {
            // Description der Anzeigen im Display
            public List<string> Display_Options;
            // Error description list
            public List<string> ErrorDescription;
            public List<string> TariffSettings;
            public List<string> ImpulseValues;
            public List<string> ImpulseUnits;
            public List<string> VolumeUnits;
            public ushort[,] VolumeSettings;
            public List<string> EnergyUnits;
            public ushort[,] EnergySettings;
            public List<string> FlowUnits;
            public ushort[,] FlowSettings;
            public List<string> PowerUnits;
            public ushort[,] PowerSettings;
            public List<string> kFactorMedium;
            public short[,] kFactorMediumSettingsRL;
            public short[,] kFactorMediumSettingsVL;
            public List<string> PCBSetup;

            public SetupLists()
            {
                // 47 entries in display order. Index 0 is a dash line rather than a displayed
                // quantity, and indices 23 to 38 are the sixteen monthly values.
                Display_Options = new List<string>();
                Display_Options.Add("--------------------------------------");
                Display_Options.Add("Wärme-Energie/(Kälte-Energie)");
                Display_Options.Add("Segment-Test");
                Display_Options.Add("Volumen");
                Display_Options.Add("aktueller Durchfluss");
                Display_Options.Add("aktuelle Leistung");
                Display_Options.Add("Temperatur Vorlauf");
                Display_Options.Add("Temperatur Rücklauf");
                Display_Options.Add("Temperatur-Differenz");
                Display_Options.Add("Wärme-Energie(hochauflösend)");
                Display_Options.Add("Volumen(hochauflösend)");
                Display_Options.Add("Seriennummer");
                Display_Options.Add("Identifikations-Nummer");
                Display_Options.Add("M-Bus-Adresse");
                Display_Options.Add("Artikel-Nummer");
                Display_Options.Add("Fühler-Art / Einbaulage");
                Display_Options.Add("Software-Version");
                Display_Options.Add("Betriebstage");
                Display_Options.Add("Fehler-Code");
                Display_Options.Add("Datum");
                Display_Options.Add("Stichtag");
                Display_Options.Add("Werte am letzten Stichtag");
                Display_Options.Add("Werte am vorletzten Stichtag");
                Display_Options.Add("Monatswert 1");
                Display_Options.Add("Monatswert 2");
                Display_Options.Add("Monatswert 3");
                Display_Options.Add("Monatswert 4");
                Display_Options.Add("Monatswert 5");
                Display_Options.Add("Monatswert 6");
                Display_Options.Add("Monatswert 7");
                Display_Options.Add("Monatswert 8");
                Display_Options.Add("Monatswert 9");
                Display_Options.Add("Monatswert 10");
                Display_Options.Add("Monatswert 11");
                Display_Options.Add("Monatswert 12");
                Display_Options.Add("Monatswert 13");
                Display_Options.Add("Monatswert 14");
                Display_Options.Add("Monatswert 15");
                Display_Options.Add("Monatswert 16");
                Display_Options.Add("maximaler Durchfluss");
                Display_Options.Add("maximale Leistung");
                Display_Options.Add("Tarifregister 1");
                Display_Options.Add("Tarifregister 2");
                Display_Options.Add("Impulszähler 1");
                Display_Options.Add("Impulszähler 2");
                Display_Options.Add("Prüfzahl");
                Display_Options.Add("Kälte-Energie(hochauflösend)");

                // Eight texts; the entry at index n labels bit n of an error value, from bit 0
                // (sensor short) to bit 7 (eight days of sensor error).
                ErrorDescription = new List<string> { 
                                                "Bit 0: Error Short Fühler",
                                                "Bit 1: Error Open Fühler",
                                                "Bit 2: Timeout TDC (z.B. kein Wasser), Timeout Precounter",
                                                "Bit 3: fehler Kommunikation ACAM",
                                                "Bit 4: Reset",
                                                "Bit 5: EEPROM defekt",
                                                "Bit 6: Checksummenfehler",
                                                "Bit 7: 8 Tage Fühlerfehler"
                                                };

                // Twelve tariff conditions. Index 0 is "not defined"; the rest are a date range or
                // greater-or-equal and less-or-equal thresholds on power, flow, VL temperature, RL
                // temperature or temperature difference.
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
													"Temp.diff. kleiner gleich"
													};

                // Written with a decimal comma ("2,5"), so parsing them as numbers needs a culture
                // that uses a comma separator.
                ImpulseValues = new List<string> { "1", "2,5", "10", "25", "100", "250", "1000" };

                // Three choices, the last meaning no unit.
                ImpulseUnits = new List<string> { "Liter", "kWh", "keine" };

                VolumeUnits = new List<string> { "0.001m³", "0.01m³", "0.1m³" };

                // Three rows, one for each VolumeUnits entry, with four ushort values each. This
                // class neither derives nor checks them.
                VolumeSettings = new ushort[3, 4] { 
													{ 1, 256, 19, 29200 },
													{ 1, 2560, 20, 25616 },
													{ 1, 25600, 21, 18448 }
													};

                EnergyUnits = new List<string> { "0.1kWh", "1kWh", "0.001MWh", "0.01MWh", "0.001GJ", "0.01GJ" };

                // Six rows of four, one for each EnergyUnits entry. Rows 1 and 2 share their first
                // three values and differ only in the fourth; the two GJ rows carry 9 in the first
                // column where the others carry 1.
                EnergySettings = new ushort[6, 4] { { 1, 50, 5, 18446 },
												    { 1, 500, 6, 14 },
													{ 1, 500, 6, 29197 },
													{ 1, 5000, 7, 25613 },
													{ 9, 1250, 14, 61952},
													{ 9, 12500, 15,58368}
													};

                FlowUnits = new List<string> { "0.01l/h", "0.1l/h", "1l/h", "0.001m³/h", "0.01m³/h", "0.1m³/h" };

                // Six rows of four, one for each FlowUnits entry. Rows 2 and 3 share their first
                // three values and differ only in the fourth.
                FlowSettings = new ushort[6, 4] { { 1, 1, 57, 25704 },
													{ 1, 10, 58, 18536 },
													{ 1, 100, 59, 104 },
													{ 1, 100, 59, 29272},
													{ 1, 1000, 60,25688 },
													{ 1, 10000, 61,18520}
													};

                PowerUnits = new List<string> { "0.1W", "1W", "0.001kW", "0.01kW", "0.1kW", "1kW" };

                // Six rows of four, one for each PowerUnits entry. Rows 1 and 2 likewise share
                // their first three values.
                PowerSettings = new ushort[6, 4] { {1, 1, 42, 18436},
													{ 1, 10, 43, 4 },
													{ 1, 10, 43, 29190},
													{ 1, 100,44, 25606},
													{ 1, 1000,45,18438},
													{ 1, 10000,46,6}
													};

                // Nine media, water followed by eight antifreeze mixtures. Both kFactorMedium
                // tables have one row per entry.
                kFactorMedium = new List<string> { "Wasser",
													"Antif. L16",
													"Antif. L25",
													"Antif. L38",
													"Antif. L47",
													"Antif. N20",
													"Antif. N34",
													"Antif. N44",
													"Antif. N52"
													};

                // Nine rows of twelve shorts, the same number of values as the six kf_rl_man and
                // six kf_rl_exp fields of DeviceData1 combined. Column 6 holds 0 and column 7
                // holds -4 in every row.
                kFactorMediumSettingsRL = new short[9, 12] { { 18743, -4, -28247, -17, -31604, -24, 0, -4, -30863, -17, 29023, -24 },
															 { 18384, -4, 21173, -16,  21437, -23, 0, -4, -20132, -16,  21657, -21 },
															 { 17984, -4, -25568, -18,  -18710, -24, 0, -4, 26495, -17,  29942, -27 },
															 { 17360, -4, -28885, -22,  -21959, -23, 0, -4, 18859, -16,  16779, -24 },
															 { 16640, -4, 22229, -16,  -18578, -22, 0, -4, 23782, -18,  30728, -24 },
															 { 17824, -4, 22656, -17,  -21945, -22, 0, -4, 17437, -17,  18698, -24 },
															 { 16688, -4, 22930, -17,  -29842, -23, 0, -4, 28904, -16,  20331, -29 },
															 { 31552, -5, 26004, -16,  -27775, -22, 0, -4, 20608, -15,  -23201, -25 },
															 { 30400, -5, 30540, -17,  -16664, -22, 0, -4, 28832, -16,  30678, -25 }
															 };

                // Same 9 by 12 shape as the RL table, one row per medium. Columns 6 and 7 again
                // hold 0 and -4 in every row.
                kFactorMediumSettingsVL = new short[9, 12] { { 18733, -4, -19076, -18, 24320, -24, 0, -4, -26111, -16, -25235, -24 },
														   { 18384, -4, 31392, -17, 22064, -21, 0, -4, -29310, -17, 19807, -23 },
														   { 17984, -4, 23143, -17, 19257, -24, 0, -4, -18863, -18, -17112, -23 },
														   { 17360, -4, 18910, -16, 27357, -24, 0, -4, -32110, -22, -27248, -23 },
														   { 16640, -4, 29468,-16, 19544, -27, 0, -4, -20696, -20, -23015, -23 },
														   { 17824, -4, 17020,-18, 29687, -24, 0, -4, 31583, -17, -24692, -22 },
														   { 16688, -4,  27062 ,-16, 25363, -28, 0, -4, 26614, -17, -30317, -23 },
														   { 31552, -5,  19992 ,-15, -18474, -23, 0, -4, 27236, -16, -21438, -22 },
														   {30400, -5,  28629, -16, 22670, -25, 0, -4, 30946, -17, -31326, -23 }
														   };

                // Four board setups, each text starting with its own number 1 to 4.
                PCBSetup = new List<string> { "1 HM L180", "2 HM L180 MBus 2IE", "3 HM L180 IA", "4 HM L180 Funk 2IE" };
            }
        }

        /// <summary>
        /// Adds no state and leaves construction to DD_SS2_MID.
        /// </summary>
        public DD_SS2U_MID() : base() { }

        /// <summary>
        /// Plain field holder with zero defaults: a uint counter, three 64-bit sums, day and opto
        /// counters, a lock date and a checksum field that nothing here computes.
        /// </summary>
        public class BootData
        {
            public uint Sta_Secounds;
            public ulong Vol_VolSum;
            public ulong Waerme_EnergSum;
            public ulong Kaelte_EnergSum;
            public ushort DaysSinceCal;
            public ushort MBusOptoCount;
            public uint Boot_LockDate;
            public ushort Boot_CheckSum;
        }

        /// <summary>
        /// Fields come as six mantissa and exponent pairs each for tf, kf_rl and kf_vl, then
        /// per-quantity NLCD, DLCD, VIF and icon values for volume, energy, flow and power.
        /// Exponents are sbyte while the kFactor tables in SetupLists hold short, so moving a table
        /// value into an exponent field needs an explicit cast.
        /// </summary>
        public class DeviceData1
        {
            public sbyte tf_exp0;
            public sbyte tf_exp1;
            public sbyte tf_exp2;
            public sbyte tf_exp3;
            public sbyte tf_exp4;
            public sbyte tf_exp5;
            public short tf_man0;
            public short tf_man1;
            public short tf_man2;
            public short tf_man3;
            public short tf_man4;
            public short tf_man5;
            public short kf_rl_man0;
            public short kf_rl_man1;
            public short kf_rl_man2;
            public short kf_rl_man3;
            public short kf_rl_man4;
            public short kf_rl_man5;
            public sbyte kf_rl_exp0;
            public sbyte kf_rl_exp1;
            public sbyte kf_rl_exp2;
            public sbyte kf_rl_exp3;
            public sbyte kf_rl_exp4;
            public sbyte kf_rl_exp5;
            public short kf_vl_man0;
            public short kf_vl_man1;
            public short kf_vl_man2;
            public short kf_vl_man3;
            public short kf_vl_man4;
            public short kf_vl_man5;
            public sbyte kf_vl_exp0;
            public sbyte kf_vl_exp1;
            public sbyte kf_vl_exp2;
            public sbyte kf_vl_exp3;
            public sbyte kf_vl_exp4;
            public sbyte kf_vl_exp5;
            public byte NLCDVolume;
            public byte NLCDEnergy;
            public byte NLCDFlow;
            public byte NLCDPower;
            public ushort DLCDVolume;
            public ushort DLCDEnergy;
            public ushort DLCDFlow;
            public ushort DLCDPower;
            public ushort VIFVolume;
            public ushort VIFEnergy;
            public ushort VIFFlow;
            public ushort VIFPower;
            public ushort IconsVolume;
            public ushort IconsEnergy;
            public ushort IconsFlow;
            public ushort IconsPower;
            public byte TWake;
            public byte TFlow;
            public ushort IWRT_Man;
            public sbyte IWRT_Exp;
        }

        /// <summary>
        /// Plain values that default to zero until filled.
        /// </summary>
        public class DeviceData2
        {
            public uint SerialNo;
            public byte LCD_Opto_Reset;
            public byte OptoCredit;
            public ushort Config;
            public ushort MinimumDT;
            public ushort PulseDevider;
        }

        /// <summary>
        /// IdentificationNumber and ManufacturerCode start as null because nothing here allocates
        /// them, so code filling this object must assign arrays before indexing into them.
        /// </summary>
        public class DevParData
        {
            public ushort OptoPurse;
            public byte MBu_Adress;
            public byte Config_RAM;
            public short NextBillingDate;
            public byte[] IdentificationNumber;
            public byte[] ManufacturerCode;
            public byte MeterVersionNumber;
            public byte MediumCode;
            public ushort DevPar_CheckSum;
            public byte TAR_Option1;
            public byte TAR_Option2;
            public ushort TAR_Level1;
            public ushort TAR_Level2;
            public byte IMP_IWRT1;
            public byte IMP_Unit1;
            public byte IMP_IWRT2;
            public byte IMP_Unit2;
        }

        /// <summary>
        /// Seven raw 32-bit configuration words, followed by signed coefficients for a regression
        /// line, a flow parabola, the Schall_C1 terms and a temperature correction, plus lower and
        /// upper flow cut-off thresholds and K2.
        /// </summary>
        public class ACAM_US_Config
        {
            public uint config0;
            public uint config1;
            public uint config2;
            public uint config3;
            public uint config4;
            public uint config5;
            public uint config6;
            public short Regressionsgerade_Steigung_m;
            public short Regressionsgerade_Offset_b;
            public short Flussparabel_x;
            public short Flussparabel_x2;
            public short Flussparabel_a;
            public byte Schwelle_Flussparabel;
            public byte Schwelle_unterer_Fluss_abschneiden;
            public ushort Schwelle_oberer_Fluss_abschneiden;
            public short Schall_C1_x2;
            public short Schall_C1_x;
            public short Schall_C1_a;
            public short Temperaturkorrektur_x2;
            public short Temperaturkorrektur_x;
            public short Temperaturkorrektur_a;
            public ushort K2;
        }

        /// <summary>
        /// Holds the regression-line and flow-parabola fields of ACAM_US_Config under the same
        /// names and types. Flussparabel_x2 comes before Flussparabel_x here but after it in
        /// ACAM_US_Config.
        /// </summary>
        public class ACAM_US_ABGLEICH_MESSROHR
        {
            public short Regressionsgerade_Steigung_m;
            public short Regressionsgerade_Offset_b;
            public short Flussparabel_x2;
            public short Flussparabel_x;
            public short Flussparabel_a;
            public byte Schwelle_Flussparabel;
        }

        /// <summary>
        /// Four raw 32-bit temperature values, not converted here.
        /// </summary>
        public class ACAM_US_TEMPERATURE_VALUES
        {
            public uint TEMPERATUR1;
            public uint TEMPERATUR2;
            public uint TEMPERATUR3;
            public uint TEMPERATUR4;
        }

        /// <summary>
        /// Raw up and down sums, a correction factor, the PW1ST pair that ACAM_US_PW1ST also holds
        /// on its own, and a 32-bit acam_config4 value.
        /// </summary>
        public class ACAM_US_TDC_UPDOWN_VALUES
        {
            public uint UP_SUM;
            public uint DOWN_SUM;
            public uint correction_factor;
            public uint PW1ST_UP;
            public uint PW1ST_DOWN;
            public uint acam_config4;
        }

        public class ACAM_US_PW1ST
        {
            public uint PW1ST_UP;
            public uint PW1ST_DOWN;
        }

        /// <summary>
        /// Current and previous error value of register 6, as 16-bit words.
        /// </summary>
        public class ACAM_REGISTER_6
        {
            public ushort register_6_current;
            public ushort register_6_old_error;
        }

        /// <summary>
        /// deviceLoops stays null until assigned. It is two-dimensional, unlike the one-dimensional
        /// static deviceloopsSS2U_MID.
        /// </summary>
        public class LCDData
        {
            public int[,] deviceLoops;
        }

        /// <summary>
        /// SetupChecked defaults to false and Qp to 0 until filled.
        /// </summary>
        public class OtherData
        {
            public uint ArticleNo;
            public ushort SetupVersion;
            public bool SetupChecked;
            public ushort Qp;
        }

        /// <summary>
        /// Adds this variant's holders on top of DD_SS2U.SetupData. The ACAM readings, the
        /// ACAM_US_ABGLEICH_MESSROHR block and LCDData are not members and are handled outside this
        /// object.
        /// </summary>
        public class SetupData : DD_SS2U.SetupData
        {
            public BootData boot;
            public DeviceData1 cali1;
            public DeviceData2 cali2;
            public DevParData devParam;
            public OtherData other;
            public ACAM_US_Config acam_us_config;

            /// <summary>
            /// Runs the base constructor first, then allocates each of the six holders so callers
            /// can set their fields without null checks. Array fields inside the holders, such as
            /// devParam.IdentificationNumber, are still null.
            /// </summary>
            public SetupData() : base()
            {
                boot = new BootData();
                cali1 = new DeviceData1();
                cali2 = new DeviceData2();
                devParam = new DevParData();
                other = new OtherData();
                acam_us_config = new ACAM_US_Config();
            }
        }
    }
}
