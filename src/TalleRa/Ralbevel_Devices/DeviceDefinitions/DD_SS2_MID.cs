/*
 * Supplies the SS2_MID device definition on top of DD_SS2 as data only: version-error constants, a
 * static two-value loop array, an empty SetupData subclass and SetupLists. SetupLists fills every
 * table in its constructor: display items, error bits, tariff modes, impulse values, unit lists
 * with their ushort settings arrays, k-factor arrays per medium and PCB variants. Each list is
 * read by position. Every settings array has as many rows as its unit or medium list has entries.
 * A new SetupLists builds its own lists and arrays, so editing one instance leaves other instances
 * unchanged.
 */
using System;
using System.Collections.Generic;

namespace TalleRa.Ralbevel_Devices.DeviceDefinitions
{
    /// <summary>
    /// Adds no instance fields of its own, only constants, a static array and nested types.
    /// </summary>
    public class DD_SS2_MID : DD_SS2
    {
        /// <summary>
        /// VERR, VERRLength and VERRText are constants, so their values are fixed at build time;
        /// VERRText says in German that the version cannot be determined. DD_SS2wmbus redeclares
        /// all three with the same values.
        /// </summary>
        public const int VERR = -1;
        public const int VERRLength = 0;
        public const string VERRText = "Version kann nicht ermittelt werden";
        /// <summary>
        /// Adds no steps; only the implicit base constructor call runs.
        /// </summary>
        public DD_SS2_MID()
        {
        }

        /// <summary>
        /// device loops SS2_MID
        /// </summary>
        public static int[] deviceloopsSS2_MID = { 3, 16 };
        #region "Klassen"
        /// <summary>
        /// Struct Setup Data device SS2_MID
        /// </summary>
        public class SetupData : DD_SS2.SetupData
        {
            
        }

        /// <summary>
        /// The constructor assigns every public field, so none is null on a new instance. Inside
        /// DD_SS2wmbus this name is hidden by that class's own nested SetupLists, which has the
        /// same fields and partly different contents.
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
                        /*47*/"Impulszähler 2"
                    };
                this.ErrorDescription = new List<string>
                    {
                        /*1*/"Bit 0: VL-Fühler defekt",
                        /*2*/"Bit 1: RL-Fühler defekt",
                        /*3*/"Bit 2: REF-Fühler defekt",
                        /*4*/"Bit 3: Spule defekt",
                        /*5*/"Bit 4: Reset",
                        /*6*/"Bit 5: EEPROM defekt",
                        /*7*/"Bit 6: Checksummenfehler",
                        /*8*/"Bit 7: 8 Tage Fühlerfehler"
                    };

                // Twelve entries whose markers equal their indices; index 0 reads "nicht
                // definiert".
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

                // The values are held as display text. "2,5" uses a comma as the decimal
                // separator, so turning these into numbers needs a culture that reads the comma
                // that way.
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
                    {/*0*/"0.001m³",
                        /*1*/"0.01m³",
                        /*2*/"0.1m³"
                    };
                // Three rows of four ushorts, the same count as VolumeUnits. Column 1 rises
                // tenfold per row: 256, 2560, 25600.
                this.VolumeSettings = new ushort[3, 4] { { 1, 256, 19, 29200 }, { 1, 2560, 20, 25616 }, { 1, 25600, 21, 18448 } };

                this.EnergyUnits = new List<string>
                    {/*0*/"0.1kWh",
                        /*1*/"1kWh",
                        /*2*/"0.001MWh",
                        /*3*/"0.01MWh",
                        /*4*/"0.001GJ",
                        /*5*/"0.01GJ"
                    };
                // Six rows, the same count as EnergyUnits. Rows 1 and 2 share their first three
                // values {1, 500, 6} and differ only in the last (14 vs 29197), so a row must be
                // picked by index; matching on the leading columns cannot tell them apart. Rows 4
                // and 5 are the only ones with 9 in column 0.
                this.EnergySettings = new ushort[6, 4] { { 1, 50, 5, 18446 }, { 1, 500, 6, 14 }, { 1, 500, 6, 29197 }, { 1, 5000, 7, 25613 }, { 9, 1250, 14, 61952 }, { 9, 12500, 15, 58368 } };


                this.FlowUnits = new List<string>
                    {/*0*/"0.01l/h",
                        /*1*/"0.1l/h",
                        /*2*/"1l/h",
                        /*3*/"0.001m³/h",
                        /*4*/"0.01m³/h",
                        /*5*/"0.1m³/h"
                    };
                // Six rows, one per FlowUnits entry by count. As in EnergySettings, rows 2 and 3
                // both begin {1, 100, 59} and differ only in column 3 (104 vs 29272).
                this.FlowSettings = new ushort[6, 4] { { 1, 1, 57, 25704 }, { 1, 10, 58, 18536 }, { 1, 100, 59, 104 }, { 1, 100, 59, 29272 }, { 1, 1000, 60, 25688 }, { 1, 10000, 61, 18520 } };


                this.PowerUnits = new List<string>
                    {/*0*/"0.1W",
                        /*1*/"1W",
                        /*2*/"0.001kW",
                        /*3*/"0.01kW",
                        /*4*/"0.1kW",
                        /*5*/"1kW"
                    };
                // Rows 1 and 2 share {1, 10, 43} and differ only in column 3 (4 vs 29190). Apart
                // from that repeat, column 2 climbs from 42 to 46 over the six rows.
                this.PowerSettings = new ushort[6, 4] { { 1, 1, 42, 18436 }, { 1, 10, 43, 4 }, { 1, 10, 43, 29190 }, { 1, 100, 44, 25606 }, { 1, 1000, 45, 18438 }, { 1, 10000, 46, 6 } };


                // Nine media with water at index 0. The two k-factor arrays below have nine rows
                // each, one per entry by count.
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

                // Twelve shorts per medium row. In every row the odd columns hold small negative
                // numbers (-27 to -4 here), column 6 is always 0 and column 7 always -4. Rows 1–8
                // start with the same column-0 value as kFactorMediumSettingsVL; only row 0
                // differs (18666 vs 18701).
                this.kFactorMediumSettingsRL = new short[9, 12] {
                        {18666, -4, -21370, -17, -21028, -23, 0, -4, -19443, -17, 21937, -24 },
                        {18384, -4, 21572, -15, 18641, -27, 0, -4, 16384, -17, 23884, -22 },
                        {17984, -4, -16384, -17, 18641, -25, 0, -4, -25631, -24, -18641, -27 },
                        {17360, -4, -17476, -21, -24466, -23, 0, -4, 24576, -16, 18641, -27 },
                        {16640, -4, 17476, -20, -25631, -23, 0, -4, 28945, -16, 27962, -26 },
                        {17824, -4, 24029, -18, -18058, -22, 0, -4, 16384, -16, 0, -22 },
                        {16688, -4, 19660, -17, -27962, -23, 0, -4, 29491, -16, 0, -23 },
                        {31552, -5, 21845, -16, -20971, -22, 0, -4, 17476, -15, 18641, -26 },
                        {30400, -5, 25122, -17, -26796, -23, 0, -4, 30037, -16, 23301, -25 }
                    };

                // Has the same 9 × 12 shape and the same fixed columns 6 and 7 as the RL array,
                // but different values in most other columns; its odd columns range from -27 to
                // -4.
                this.kFactorMediumSettingsVL = new short[9, 12] {
                        {18701, -4, 19504, -21, 29801, -25, 0, -4, -24498, -16, -29926, -24 },
                        {18384, -4, 20753, -15, 30292, -22, 0, -4, 26214, -19, -18641, -25 },
                        {17984, -4, 21845, -17, 18641, -25, 0, -4, -26214, -19, -18641, -23 },
                        {17360, -4, 19660, -16, 18641, -24, 0, -4, 0, -16, -27962, -23 },
                        {16640, -4, 29491, -16, 18641, -26, 0, -4, -26214, -20, -22136, -23 },
                        {17824, -4, 24029, -17, 27962, -25, 0, -4, 20753, -17, -21554, -22 },
                        {16688, -4, 26760, -16, 18641, -27, 0, -4, 20753, -17, -26796, -23 },
                        {31552, -5, 19387, -15, -32622, -25, 0, -4, 18022, -16, -31457, -23 },
                        {30400, -5, 31675, -16, 18641, -25, 0, -4, 21845, -17, -25631, -23 }
                    };


                // 59 entries, and each label begins with its index plus one, so index 12 is "13 HM
                // L0 GJ". The same index means a different label in DD_SS2wmbus.SetupLists: there
                // index 2 is "3 HM L0 2IE" rather than "3 HM MB L0".
                this.PCBSetup = new List<string>
                    {/*0*/"1 HM L0",/*1*/"2 HM L180",/*2*/"3 HM MB L0",/*3*/"4 HM MB L180",/*4*/"5 HM IA L0",/*5*/"6 HM IA L180",/*6*/"7 RC L0",/*7*/"8 RC L180",
                     /*8*/"9 RC MB L0",/*9*/"10 RC MB L180",/*10*/"11 RC IA L0",/*11*/"12 RC IA L180",/*12*/"13 HM L0 GJ",/*13*/"14 HM L180 GJ",/*14*/"15 HM MB L0 GJ",/*15*/"16 HM MB L180 GJ",
                     /*16*/"17 HM IA L0 GJ",/*17*/"18 HM IA L180 GJ",/*18*/"19 RC L0 GJ",/*19*/"20 RC L180 GJ",/*20*/"21 RC MB L0 GJ",/*21*/"22 RC MB L180 GJ",/*22*/"23 RC IA L0 GJ",/*23*/"24 RC IA L180 GJ",
                     /*24*/"25 HM MiniBus L0",/*25*/"26 HM MiniBus L180",/*26*/"27 HM MB-V L0",/*27*/"28 HM MB-V L180",/*28*/"29 HM MB-V 2IE L0",/*29*/"30 HM MB-V 2IE L180",/*30*/"31 HM MB-V 2IE Funk L0",/*31*/"32 HM MB-V 2IE Funk L180",
                     /*32*/"33 HCM L0",/*33*/"34 HCM L180",/*34*/"35 HCM MB L0",/*35*/"36 HCM MB L180",/*36*/"37 HCM IA L0",/*37*/"38 HCM IA L180",/*38*/"39 HCM MiniBus L0",/*39*/"40 HCM MiniBus L180",
                     /*40*/"41 HCM MB-V L0",/*41*/"42 HCM MB-V L180",/*42*/"43 HCM MB-V 2IE L0",/*43*/"44 HCM MB-V 2IE L180",/*44*/"45 CM L0",/*45*/"46 CM L180",/*46*/"47 CM MB L0",/*47*/"48 CM MB L180",
                     /*48*/"49 CM IA L0",/*49*/"50 CM IA L180",/*50*/"51 CM MiniBus L0",/*51*/"52 CM MiniBus L180",/*52*/"53 CM MB-V L0",/*53*/"54 CM MB-V L180",/*54*/"55 CM MB-V 2IE L0",/*55*/"56 CM MB-V 2IE L180",
                     /*56*/"57 HM 2IE Funk L180",/*57*/"58 HCM 2IE Funk L180",/*58*/"59 CM 2IE Funk L180"
                    };


            }
        }
        #endregion
    }
}
