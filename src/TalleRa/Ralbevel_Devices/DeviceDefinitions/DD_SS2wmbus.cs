/*
 * Describes SS2wmbus data on top of DD_SS2_MID through holder classes whose only code is
 * constructors. SetupData extends the MID setup with five parts: boot values, two calibration
 * blocks, device parameters and other data. Its constructor runs the base constructors first and
 * then allocates each part, so none of the five is null on a new instance. The byte arrays in
 * DevParData and the array in LCDData are not allocated here and stay null until assigned.
 * SetupLists carries the MID tables with identical unit settings but its own display, k-factor and
 * PCB lists, rebuilt per instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalleRa.Ralbevel_Devices.DeviceDefinitions
{
    /// <summary>
    /// Adds no instance fields. Its nested SetupData and SetupLists hide the same-named classes of
    /// DD_SS2_MID, so inside DD_SS2wmbus those names refer to the classes declared here.
    /// </summary>
    public class DD_SS2wmbus : DD_SS2_MID
    {
        /// <summary>
        /// These hold the same values as the constants in DD_SS2_MID and hide them, so changing
        /// only one set would make DD_SS2wmbus.VERR and DD_SS2_MID.VERR disagree.
        /// </summary>
        public const int VERR = -1;
        public const int VERRLength = 0;
        public const string VERRText = "Version kann nicht ermittelt werden";
        /// <summary>
        /// Only calls the DD_SS2_MID constructor; construction adds nothing for this class.
        /// </summary>
        public DD_SS2wmbus()
            : base()
        {
        }

        /// <summary>
        /// A static field rather than a const, so its value is read at run time and can be
        /// reassigned.
        /// </summary>
        public static string SS2wmbus = "SS2wmbus";
        /// <summary>
        /// Holds the same two values as deviceloopsSS2_MID but is a separate array, so changing an
        /// element of one leaves the other unchanged.
        /// </summary>
        public static int[] deviceloopsSS2wmbus = { 3, 16 };

        /// <summary>
        /// Unsigned counters and sums that are zero on a new instance; nothing here sets them.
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
            /// <summary>
            /// Only stored; no code here computes it or checks it against the other fields.
            /// </summary>
            public ushort Boot_CheckSum;
        }

        /// <summary>
        /// Most fields come in numbered sets of six (0–5): tf_exp/tf_man, and kf_*_man/kf_*_exp for
        /// RL and VL. Fields named exp are sbyte (-128 to 127). Fields named man are short, except
        /// V_adc_man, O_Rref_man and the two IWRT_Man fields, which are ushort.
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

            public short V_Rref_man;

            public ushort V_adc_man;

            public sbyte O_Rref_exp_minus_V_Rref_exp;
            public sbyte V_adc_exp;

            public ushort O_Rref_man;

            /// <summary>
            /// Messkonstanten für die Messung je 6 die für RL und VL
            /// </summary>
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

            /// <summary>
            /// Each of the four quantities (volume, energy, flow, power) has one byte NLCD field
            /// and ushort DLCD, VIF and Icons fields.
            /// </summary>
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

            public ushort IWRT_Man;

            public sbyte IWRT_Exp;

            public byte TWake;

            public byte sif_offset;

            public ushort IWRT_Man2;
            public sbyte IWRT_Exp2;
        }

        /// <summary>
        /// Only fixed-width value fields, all zero on a new instance. SerialNo is a uint, so it
        /// spans 0 to 4294967295.
        /// </summary>
        public class DeviceData2
        {
            public uint SerialNo;
            public byte TWake_Calibration;
            public byte LCD_Opto_Reset;

            public ushort PulseDevider;
            public ushort Config;
            

            public ushort MinimumDT;

            public ushort SIFStartLevel;

            public byte OptoCredit;

            public byte SensorChangedLevel;


            public ushort FlowWrongDirectionLevel;
        }

        /// <summary>
        /// deviceLoops is a two-dimensional int array left null here. LCDData is not a member of
        /// SetupData, so creating a SetupData does not create it.
        /// </summary>
        public class LCDData
        {
            public int[,] deviceLoops;
        }

        /// <summary>
        /// some other device variables
        /// </summary>
        public class OtherData
        {
            /// <summary>
            /// Artikelnummer
            /// </summary>
            public uint ArticleNo;

            public ushort SetupVersion;


            /// <summary>
            /// False on a new instance; nothing here sets it.
            /// </summary>
            public bool SetupChecked;
        }

        /// <summary>
        /// Struct for device data SS2wmbus
        /// </summary>
        public class SetupData : DD_SS2_MID.SetupData
        {
            /// <summary>
            /// Struct for device SS2wmbus - additional Bootdata from wmbus
            /// </summary>
            public BootData boot;

            /// <summary>
            /// zusätzlich wmbus-Kalibrationsdaten 1
            /// </summary>
            public DeviceData1 cali1;

            /// <summary>
            /// zusätzlich wmbus-Kalibrationsdaten 2
            /// </summary>
            public DeviceData2 cali2;

            /// <summary>
            /// zusätzlich wmbus-Parameterdaten
            /// </summary>
            public DevParData devParam;

            /// <summary>
            /// zusätzlich wmbus-weitere Daten
            /// </summary>
            public OtherData other;

            /// <summary>
            /// base() runs the DD_SS2_MID.SetupData and DD_SS2.SetupData constructors before these
            /// lines. Each of the five parts is then created fresh, so every SetupData gets its own
            /// instances rather than shared ones.
            /// </summary>
            public SetupData() : base()
            { 
                this.boot = new BootData();
                this.cali1 = new DeviceData1();
                this.cali2 = new DeviceData2();
                // IdentificationNumber and ManufacturerCode inside the new DevParData are still
                // null after this line, so they must be assigned before use.
                this.devParam = new DevParData();
                this.other = new OtherData();
            }
        }

        /// <summary>
        /// The two byte arrays have no length fixed here, so their size is whatever the assigning
        /// code gives them.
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
            public byte TAR_Option1;      //T1
            public byte TAR_Option2;      //T2
            public ushort TAR_Level1;      //T1 Limit
            public ushort TAR_Level2;      //T2 Limit
 
            public byte IMP_IWRT1;
            public byte IMP_Unit1;

            public byte IMP_IWRT2;
            public byte IMP_Unit2;
        }
        

        /// <summary>
        /// Declared on its own rather than derived from DD_SS2_MID.SetupLists, so an instance of
        /// one cannot be used where the other type is expected.
        /// </summary>
        public class SetupLists
        {
            public List<string> Display_Options;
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
                // Entries 0–47 equal those of DD_SS2_MID.SetupLists, so those indices mean the
                // same in both. This list adds index 48 ("Prüfzahl") and 49 for high-resolution
                // cooling energy, 50 entries in all.
                this.Display_Options = new List<string>
                    {   /*00*/"--------------------------------------",
                        /*01*/"Wärme-Energie/(Kälte-Energie)",
                        /*02*/"Segment-Test",
                        /*03*/"Volumen",
                        /*04*/"aktueller Durchfluss",
                        /*05*/	"aktuelle Leistung",
                        /*06*/"Temperatur Vorlauf",
                        /*07*/"Temperatur Rücklauf",
                        /*08*/"Temperatur-Differenz",
                        /*09*/"Wärme-Energie(hochauflösend)",
                        /*10*/"Volumen(hochauflösend)",
                        /*11*/"Seriennummer",
                        /*12*/"Identifikations-Nummer",
                        /*13*/"M-Bus-Adresse",
                        /*14*/"Artikel-Nummer",
                        /*15*/"Fühler-Art / Einbaulage",
                        /*16*/"Software-Version",
                        /*17*/"Impulswertigkeit",
                        /*18*/"Betriebstage",
                        /*19*/"Fehler-Code",
                        /*20*/"Datum",
                        /*21*/"Stichtag",
                        /*22*/"Werte am letzten Stichtag",
                        /*23*/"Werte am vorletzten Stichtag",
                        /*24*/"Monatswert 1",
                        /*25*/"Monatswert 2",
                        /*26*/"Monatswert 3",
                        /*27*/"Monatswert 4",
                        /*28*/"Monatswert 5",
                        /*29*/"Monatswert 6",
                        /*30*/"Monatswert 7",
                        /*31*/"Monatswert 8",
                        /*32*/"Monatswert 9",
                        /*33*/"Monatswert 10",
                        /*34*/"Monatswert 11",
                        /*35*/"Monatswert 12",
                        /*36*/"Monatswert 13",
                        /*37*/"Monatswert 14",
                        /*38*/"Monatswert 15",
                        /*39*/"Monatswert 16",
                        /*40*/"Monatswert 17",
                        /*41*/"Monatswert 18",
                        /*42*/"maximaler Durchfluss",
                        /*43*/"maximale Leistung",
                        /*44*/"Tarifregister 1",
                        /*45*/"Tarifregister 2",
                        /*46*/"Impulszähler 1",
                        /*47*/"Impulszähler 2",
                        /*48*/"Prüfzahl",
                        /*49*/"Kälte-Energie(hochauflösend)"
                    };
                
                // Same eight texts as the MID list; index i again names bit i, while the markers
                // start at 1.
                this.ErrorDescription = new List<string>
                    {
                        /*1*/"Bit 0: VL-Fühler defekt"	,
                        /*2*/"Bit 1: RL-Fühler defekt"	,
                        /*3*/"Bit 2: REF-Fühler defekt"	,
                        /*4*/"Bit 3: Spule defekt"	,
                        /*5*/"Bit 4: Reset"	,
                        /*6*/"Bit 5: EEPROM defekt"	,
                        /*7*/"Bit 6: Checksummenfehler"	,
                        /*8*/"Bit 7: 8 Tage Fühlerfehler"	
                    };

                // Identical to the MID tariff list, indices 0–11.
                this.TariffSettings = new List<string>
                    { /*0*/"nicht definiert",
                        /*1*/"Zeitraum von / bis",
                        /*2*/"Leistung größer gleich",
                        /*3*/"Leistung kleiner gleich",
                        /*4*/"Durchfluss größer gleich",
                        /*5*/"Durchfluss kleiner gleich",
                        /*6*/"Temp. VL größer gleich",
                        /*7*/"Temp. VL kleiner gleich",
                        /*8*/"Temp. RL größer gleich",
                        /*9*/"Temp. RL kleiner gleich",
                        /*10*/"Temp.diff. größer gleich",
                        /*11*/"Temp.diff. kleiner gleich"
                    };

                // Identical to the MID list, including the comma in "2,5".
                this.ImpulseValues = new List<string>
                    { /*0*/"1",
                        /*1*/"2,5",
                        /*2*/"10",
                        /*3*/"25",
                        /*4*/"100",
                        /*5*/"250",
                        /*6*/"1000"
                    };

                this.ImpulseUnits = new List<string>
                    { /*0*/"Liter",
                        /*1*/"kWh",
                        /*2*/"keine"
                    };

                this.VolumeUnits = new List<string>
                    {/*0*/	"0.001m³",
                        /*1*/"0.01m³",
                        /*2*/"0.1m³"
                    };
                // VolumeSettings, EnergySettings, FlowSettings and PowerSettings repeat the
                // numbers of DD_SS2_MID exactly, but as separate arrays; editing one class's copy
                // does not change the other.
                this.VolumeSettings = new ushort[3,4] { { 1, 256, 19, 29200 }, { 1, 2560, 20, 25616 }, { 1, 25600, 21, 18448 } };

                this.EnergyUnits = new List<string>
                    {/*0*/"0.1kWh",
                        /*1*/"1kWh",
                        /*2*/"0.001MWh",
                        /*3*/"0.01MWh",
                        /*4*/"0.001GJ",
                        /*5*/"0.01GJ"
                    };
                // As in the MID array, rows 1 and 2 both read {1, 500, 6, ...}, and only the last
                // column (14 vs 29197) separates them.
                this.EnergySettings = new ushort[6, 4] { { 1, 50, 5, 18446 }, { 1, 500, 6, 14 }, { 1, 500, 6, 29197 }, { 1, 5000, 7, 25613 }, { 9, 1250, 14, 61952 }, { 9, 12500, 15, 58368 } };


                this.FlowUnits = new List<string>
                    {/*0*/"0.01l/h",
                        /*1*/"0.1l/h",
                        /*2*/"1l/h",
                        /*3*/"0.001m³/h",
                        /*4*/"0.01m³/h",
                        /*5*/"0.1m³/h"
                    };
                // Written over two lines but still six rows of four, matching the six FlowUnits
                // entries.
                this.FlowSettings = new ushort[6,4] {{1, 1, 57,25704}, {1, 10, 58, 18536}, {1, 100, 59,  104}, 
                        {1, 100, 59, 29272}, {1, 1000, 60, 25688}, {1, 10000, 61, 18520}};


                this.PowerUnits = new List<string>
                    {/*0*/"0.1W",
                        /*1*/"1W",
                        /*2*/"0.001kW",
                        /*3*/"0.01kW",
                        /*4*/"0.1kW",
                        /*5*/"1kW"
                    };
                this.PowerSettings = new ushort[6,4] { { 1, 1, 42, 18436 }, { 1, 10, 43, 4 }, { 1, 10, 43, 29190 }, { 1, 100, 44, 25606 }, { 1, 1000, 45, 18438 }, { 1, 10000, 46, 6 } };


                this.kFactorMedium = new List<string>
                    {/*0*/"Wasser",
                        /*1*/"Antif. L16",
                        /*2*/"Antif. L25",
                        /*3*/"Antif. L38",
                        /*4*/"Antif. L47",
                        /*5*/"Antif. N20",
                        /*6*/"Antif. N34",
                        /*7*/"Antif. N44",
                        /*8*/"Antif. N52"
                    };

                // Has the same 9 × 12 shape as DD_SS2_MID's RL array, with columns 6 and 7 fixed
                // at 0 and -4, but different values elsewhere. The same medium index therefore
                // yields different rows in the two classes. Here the odd columns reach -29 (row 6,
                // last column).
                this.kFactorMediumSettingsRL = new short [9, 12] {
                        {18743, -4, -28247, -17, -31604, -24, 0, -4, -30863, -17, 29023, -24 },
                        {18384, -4, 21173, -16, 21437, -23, 0, -4, -20132, -16, 21657, -21 },
                        {17984, -4, -25568, -18, -18710, -24, 0, -4, 26495, -17, 29942, -27 },
                        {17360, -4, -28885, -22, -21959, -23, 0, -4, 18859, -16, 16779, -24 },
                        {16640, -4, 22229, -16, -18578, -22, 0, -4, 23782, -18, 30728, -24 },
                        {17824, -4, 22656, -17, -21945, -22, 0, -4, 17437, -17, 18698, -24 },
                        {16688, -4, 22930, -17, -29842, -23, 0, -4, 28904, -16, 20331, -29 },
                        {31552, -5, 26004, -16, -27775, -22, 0, -4, 20608, -15, -23201, -25 },
                        {30400, -5, 30540, -17, -16664, -22, 0, -4, 28832, -16, 30678, -25 }
                    };
                // Rows 1–8 share column 0 with the RL array above; row 0 differs (18733 vs 18743).
                // The odd columns here go down to -28 (row 6, column 5).
                this.kFactorMediumSettingsVL = new short [9, 12] {
                        {18733, -4, -19076, -18, 24320, -24, 0, -4, -26111, -16, -25235, -24 },
                        {18384, -4, 31392, -17, 22064, -21, 0, -4, -29310, -17, 19807, -23 },
                        {17984, -4, 23143, -17, 19257, -24, 0, -4, -18863, -18, -17112, -23 },
                        {17360, -4, 18910, -16, 27357, -24, 0, -4, -32110, -22, -27248, -23 },
                        {16640, -4, 29468, -16, 19544, -27, 0, -4, -20696, -20, -23015, -23 },
                        {17824, -4, 17020, -18, 29687, -24, 0, -4, 31583, -17, -24692, -22 },
                        {16688, -4, 27062, -16, 25363, -28, 0, -4, 26614, -17, -30317, -23 },
                        {31552, -5, 19992, -15,-18474, -23, 0, -4, 27236, -16, -21438, -22 },
                        {30400, -5, 28629, -16, 22670, -25, 0, -4, 30946, -17, -31326, -23}
                    };


                // 48 entries in groups of eight: HM, CM and HCM, then the same three with GJ from
                // index 24. Even indices are L0 and odd ones L180. Each label starts with its
                // index plus one, so index 29 reads "30 HM L180 Funk GJ".
                this.PCBSetup = new List<string>
                    {/*0*/"1 HM L0",/*1*/"2 HM L180",/*2*/"3 HM L0 2IE",/*3*/"4 HM L180 2IE",/*4*/"5 HM L0 Funk",/*5*/"6 HM L180 Funk",/*6*/"7 HM L0 2IE Funk",/*7*/"8 HM L180 2IE Funk",
                     /*8*/"9 CM L0",/*9*/"10 CM L180",/*10*/"11 CM L0 2IE",/*11*/"12 CM L180 2IE",/*12*/"13 CM L0 Funk",/*13*/"14 CM L180 Funk",/*14*/"15 CM L0 2IE Funk",/*15*/"16 CM L180 2IE Funk",
                     /*16*/"17 HCM L0",/*17*/"18 HCM L180",/*18*/"19 HCM L0 2IE",/*19*/"20 HCM L180 2IE",/*20*/"21 HCM L0 Funk",/*21*/"22 HCM L180 Funk",/*22*/"23 HCM L0 2IE Funk",/*23*/"24 HCM L180 2IE Funk",
                     /*24*/"25 HM L0 GJ",/*25*/"26 HM L180 GJ",/*26*/"27 HM L0 2IE GJ",/*27*/"28 HM L180 2IE GJ",/*28*/"29 HM L0 Funk GJ",/*29*/"30 HM L180 Funk GJ",/*30*/"31 HM L0 2IE Funk GJ",/*31*/"32 HM L180 2IE Funk GJ",
                     /*32*/"33 CM L0 GJ",/*33*/"34 CM L180 GJ",/*34*/"35 CM L0 2IE GJ",/*35*/"36 CM L180 2IE GJ",/*36*/"37 CM L0 Funk GJ",/*37*/"38 CM L180 Funk GJ",/*38*/"39 CM L0 2IE Funk GJ",/*39*/"40 CM L180 2IE Funk GJ",
                     /*40*/"41 HCM L0 GJ",/*41*/"42 HCM L180 GJ",/*42*/"43 HCM L0 2IE GJ",/*43*/"44 HCM L180 2IE GJ",/*44*/"45 HCM L0 Funk GJ",/*45*/"46 HCM L180 Funk GJ",/*46*/"47 HCM L0 2IE Funk GJ",/*47*/"48 HCM L180 2IE Funk GJ"
                    };
                

            }
        }
    }
}
