/*
 * Holds the data layout and fixed selection tables for the SSC meter type, built on DD_Meter_V01.
 * The nested classes BootData, DeviceData1, DeviceData2, DevParData and OtherData group raw fields
 * by block, and SetupData gathers one instance of each on top of the base class's SetupData.
 * ADCAdjustParameters and ADCAdjustResults are value types that carry the inputs and outcomes of
 * an ADC adjustment step. SetupLists fills German display texts and numeric tables in its
 * constructor, and each table's row count matches its list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TalleRa.Ralbevel_Devices.DeviceDefinitions
{
	public class DD_SSC: DD_Meter_V01
	{
		/// <summary>
		/// VERR, VERRLength and VERRText belong together: the code -1, a length of zero and the
		/// German message that the version cannot be determined.
		/// </summary>
		public const int VERR = -1;
		/// <summary>
		/// Static and writable, so one array is shared by every user of the class, and a change to
		/// either of its two entries is seen everywhere.
		/// </summary>
		public static int[] deviceloopsSSC = new int[] { 3, 16 };
		public const int VERRLength = 0;

		public const string VERRText = "Version kann nicht ermittelt werden";
		/// <summary>
		/// Boot block values at fixed unsigned widths: one 32-bit field, three 64-bit fields, two
		/// 16-bit fields, one 32-bit field and a 16-bit checksum. Any conversion to or from bytes
		/// must keep these sizes.
		/// </summary>
		public class BootData
		{
			public UInt32 Sta_Secounds;
			public UInt64 Vol_VolSum;
			public UInt64 Waerme_EnergSum;
			public UInt64 Kaelte_EnergSum;
			public UInt16 DaysSinceCal;
			public UInt16 MBusOptoCount;
			public UInt32 Boot_LockDate;
			public UInt16 Boot_CheckSum;
		}

		public class DeviceData1
		{
			/// <summary>
			/// Six signed 8-bit exponents here and six 16-bit mantissas on the next line, numbered
			/// 0 to 5.
			/// </summary>
			public SByte tf_exp0, tf_exp1, tf_exp2, tf_exp3, tf_exp4, tf_exp5;
			public Int16 tf_man0, tf_man1, tf_man2, tf_man3, tf_man4, tf_man5;
			public Int32 n_ref_man_x_v_cal_man;
			public Int16 o_cal_man;
			public SByte o_cal_exp_minus_v_cal_exp;
			public Byte sif_offset;
			/// <summary>
			/// The kf_rl and kf_vl groups each hold six Int16 mantissas and six SByte exponents,
			/// twelve values in all. This is the same count as each row of kFactorMediumSettingsRL
			/// and kFactorMediumSettingsVL in SetupLists.
			/// </summary>
			public Int16 kf_rl_man0, kf_rl_man1, kf_rl_man2, kf_rl_man3, kf_rl_man4, kf_rl_man5;
			public SByte kf_rl_exp0, kf_rl_exp1, kf_rl_exp2, kf_rl_exp3, kf_rl_exp4, kf_rl_exp5;
			public Int16 kf_vl_man0, kf_vl_man1, kf_vl_man2, kf_vl_man3, kf_vl_man4, kf_vl_man5;
			public SByte kf_vl_exp0, kf_vl_exp1, kf_vl_exp2, kf_vl_exp3, kf_vl_exp4, kf_vl_exp5;
			/// <summary>
			/// Each group has one field per quantity in the order volume, energy, flow, power,
			/// which is the same order as the unit lists in SetupLists.
			/// </summary>
			public Byte NLCDVolume, NLCDEnergy, NLCDFlow, NLCDPower;
			public UInt16 DLCDVolume, DLCDEnergy, DLCDFlow, DLCDPower;
			public UInt16 VIFVolume, VIFEnergy, VIFFlow, VIFPower;
			public UInt16 IconsVolume, IconsEnergy, IconsFlow, IconsPower;
			public UInt16 IWRT_Man;
			public SByte IWRT_Exp;
			public Byte TWake;
		}

		public class DeviceData2
		{
			public UInt32 SerialNo;
			public Byte TWake_Calibration;
			public Byte LCD_Opto_Reset;
			public UInt16 PulseDevider, Config, MinimumDT, SIFStartLevel;
			public Byte OptoCredit;
		}

		public class DevParData
		{
			public UInt16 OptoPurse;
			public Byte MBu_Adress;
			public Byte Config_RAM;
			public Int16 NextBillingDate;
			/// <summary>
			/// No array size is set here, so both arrays stay null until a caller assigns them.
			/// </summary>
			public Byte[] IdentificationNumber;
			public Byte[] ManufacturerCode;
			public Byte MeterVersionNumber;
			public Byte MediumCode;
			public UInt16 DevPar_CheckSum;
		}

		public class OtherData
		{
			public UInt32 ArticleNo;
			public UInt16 SetupVersion;
		}


		/// <summary>
		/// Extends the base SetupData with one reference per block; these fields start as null and
		/// must be assigned before use.
		/// </summary>
		public class SetupData : DD_Meter_V01.SetupData
		{
			public BootData boot;
			public DeviceData1 cali1;
			public DeviceData2 cali2;
			public DevParData devParam;
			public OtherData other;
		}

		/// <summary>
		/// As a struct it is copied on assignment and when passed by value, so changes to a copy
		/// don't reach the original. cbMeasurementCount is a float, and the three tb_ values are
		/// kept as strings.
		/// </summary>
		public struct ADCAdjustParameters
		{
			public float cbMeasurementCount;
			public String tb_Abgleich_VL_Ohm, tb_Abgleich_RL_Ohm, tb_Abgleich_Off_Man;
			public UInt64 mlRef, mlVL, mlRL;
		}

		/// <summary>
		/// Value type that pairs a step counter with the base class's temperature and calibration
		/// value types.
		/// </summary>
		public struct ADCAdjustResults
		{
			public int step;
			public DD_Meter_V01.ReadTemperatur temperatureValues;
			public DD_Meter_V01.calibration_Values_old_ADC calibwerte;
		}

		/// <summary>
		/// Only the constructor fills these members. Each unit list has exactly as many entries as
		/// its table has rows: VolumeUnits 3, EnergyUnits 6, FlowUnits 6, PowerUnits 6 and
		/// kFactorMedium 9.
		/// </summary>
		public class SetupLists
		{

			//Display Auswahl Liste
			public List<string> Display_Options;

			//Fehlermeldungen  für das Protokoll
			public List<string> ErrorDescription;

			//Pulsauswertung usw
			public List< string>TariffSettings;

			public List<string> ImpulseValues;

			public List<string> ImpulseUnits;

			public List<string> VolumeUnits;
			public UInt16[,] VolumeSettings;

			public List<string> EnergyUnits ;
			public UInt16[,] EnergySettings;

			public List<string> FlowUnits ;
			public UInt16[,] FlowSettings;

			public List<string> PowerUnits ;
			public UInt16[,] PowerSettings;

			
			public List<string> kFactorMedium;
			public Int16[,] kFactorMediumSettingsRL;
			public Int16[,] kFactorMediumSettingsVL;

			public List<string> PCBSetup;
			
			

			


			public SetupLists()
			{
				


				// Index 0 holds a line of dashes instead of a display item, so the 43 named items
				// start at index 1.
				Display_Options = new List<string>() {
				"--------------------------------------"
				,"Wärme-Energie/(Kälte-Energie)"
				,"Segment-Test"
				,"Volumen"
				,"aktueller Durchfluss"
				,"aktuelle Leistung"
				,"Temperatur Vorlauf"
				,"Temperatur Rücklauf"
				,"Temperatur-Differenz"
				,"Wärme-Energie(hochauflösend)"
				,"Volumen(hochauflösend)"
				,"Seriennummer"
				,"Identifikations-Nummer"
				,"M-Bus-Adresse"
				,"Artikel-Nummer"
				,"Fühler-Art / Einbaulage"
				,"Software-Version"
				,"Impulswertigkeit"
				,"Betriebstage"
				,"Fehler-Code"
				,"Datum"
				,"Stichtag"
				,"Werte am letzten Stichtag"
				,"Werte am vorletzten Stichtag"
				,"Monatswert 1"
				,"Monatswert 2"
				,"Monatswert 3"
				,"Monatswert 4"
				,"Monatswert 5"
				,"Monatswert 6"
				,"Monatswert 7"
				,"Monatswert 8"
				,"Monatswert 9"
				,"Monatswert 10"
				,"Monatswert 11"
				,"Monatswert 12"
				,"Monatswert 13"
				,"Monatswert 14"
				,"Monatswert 15"
				,"Monatswert 16"
				,"Monatswert 17"
				,"Monatswert 18"
				,"maximaler Durchfluss"
				,"maximale Leistung"
			};

			// Eight texts, where the entry at index n names bit n of an error byte; for example,
			// index 3 names bit 3 (coil defect).
			ErrorDescription = new List<string>()
			{
				"Bit 0: VL-Fühler defekt",
				"Bit 1: RL-Fühler defekt",
				"Bit 2: REF-Fühler defekt",
				"Bit 3: Spule defekt",
				"Bit 4: Reset",
				"Bit 5: EEPROM defekt",
				"Bit 6: Checksummenfehler",
				"Bit 7: "
			};



			// Twelve tariff conditions. Index 0 is "nicht definiert" (not defined) and index 1 is
			// a time range. The rest come in greater-or-equal and less-or-equal pairs per
			// quantity.
			TariffSettings =new List<string>()
				{
					"nicht definiert"
					,"Zeitraum von / bis"
					,"Leistung größer gleich"
					,"Leistung kleiner gleich"
					,"Durchfluss größer gleich"
					,"Durchfluss kleiner gleich"
					,"Temp. VL größer gleich"
					,"Temp. VL kleiner gleich"
					,"Temp. RL größer gleich"
					,"Temp. RL kleiner gleich"
					,"Temp.diff. größer gleich"
					,"Temp.diff. kleiner gleich"
				};

			// Written with a German decimal comma ("2,5"), so converting these strings to numbers
			// depends on the culture used for parsing.
			ImpulseValues = new List<string>()
				{
					"1",
					"2,5",
					"10",
					"25",
					"100",
					"250",
					"1000"
				};

			ImpulseUnits =new List<string>()
				{
					"Liter",
					"kWh",
					"keine"
				};

			VolumeUnits =new List<string>()
				{
					"0.001m³",
					"0.01m³",
					"0.1m³"
				};


			// Three rows of four UInt16 columns, one row per VolumeUnits entry.
			VolumeSettings =new UInt16[,]
				{
				{1,	256,	19,	29200},
				{1,	2560,	20,	25616},
				{1,	25600,	21,	18448}

				};

			EnergyUnits =new List<string>()
				{
					"0.1kWh",
					"1kWh",
					"0.001MWh",
					"0.01MWh",
					"0.001GJ",
					"0.01GJ"
				};


			// Six rows, one per EnergyUnits entry. Fourth-column values such as 61952 need the
			// unsigned 16-bit range.
			EnergySettings =new UInt16[,]
				{
				{1,	50,	5,	18446},
				{1,	500,	6,	14},
				{1,	500,	6,	29197},
				{1,	5000,	7,	25613},
				{9,	1250,	14,	61952},
				{9,	12500,	15,	58368}
				};

			FlowUnits = new List<string>()
				{
					"0.01l/h",
					"0.1l/h",
					"1l/h",
					"0.001m³/h",
					"0.01m³/h",
					"0.1m³/h"
				};
			
			FlowSettings =new UInt16[,]
				{
				{1,	1,	57,	25704},
				{1,	10,	58,	18536},
				{1,	100,	59,	104},
				{1,	100,	59,	29272},
				{1,	1000,	60,	25688},
				{1,	10000,	61,	18520}
					};


			PowerUnits = new List<string>()
				{
					"0.1W",
					"1W",
					"0.001kW",
					"0.01kW",
					"0.1kW",
					"1kW"
				};
			
			PowerSettings =new UInt16[,]
				{
				{1,	1,	42,	18436},
				{1,	10,	43,	4},
				{1,	10,	43,	29190},
				{1,	100,	44,	25606},
				{1,	1000,	45,	18438},
				{1,	10000,	46,	6}
					};

			kFactorMedium = new List<string>()
				{
					"Wasser",
					"Antif. L16",
					"Antif. L25",
					"Antif. L38",
					"Antif. L47",
					"Antif. N20",
					"Antif. N34",
					"Antif. N44",
					"Antif. N52",
				};
			
			//ACHTUNG: die kontanten Parameterwerte basieren auf einer bestimmten Wasserqualität!! 
			kFactorMediumSettingsRL =new Int16[,]
				{
				{18666,	-4,	-21370,	-17,	-21028,	-23,	0,	-4,	-19443,	-17,	21937,	-24},
				{18384,	-4,	21572,	-15,	18641,	-27,	0,	-4,	16384,	-17,	23884,	-22},
				{17984,	-4,	-16384,	-17,	18641,	-25,	0,	-4,	-25631,	-24,	-18641,	-27},
				{17360,	-4,	-17476,	-21,	-24466,	-23,	0,	-4,	24576,	-16,	18641,	-27},
				{16640,	-4,	17476,	-20,	-25631,	-23,	0,	-4,	28945,	-16,	27962,	-26},
				{17824,	-4,	24029,	-18,	-18058,	-22,	0,	-4,	16384,	-16,	0,	-22},
				{16688,	-4,	19660,	-17,	-27962,	-23,	0,	-4,	29491,	-16,	0,	-23},
				{31552,	-5,	21845,	-16,	-20971,	-22,	0,	-4,	17476,	-15,	18641,	-26},
				{30400,	-5,	25122,	-17,	-26796,	-23,	0,	-4,	30037,	-16,	23301,	-25}
					};

			kFactorMediumSettingsVL =new Int16[,]
				{
				{18701,	-4,	19504,	-21,	29801,	-25,	0,	-4,	-24498,	-16,	-29926,	-24},
				{18384,	-4,	20753,	-15,	30292,	-22,	0,	-4,	26214,	-19,	-18641,	-25},
				{17984,	-4,	21845,	-17,	18641,	-25,	0,	-4,	-26214,	-19,	-18641,	-23},
				{17360,	-4,	19660,	-16,	18641,	-24,	0,	-4,	0,	-16,	-27962,	-23},
				{16640,	-4,	29491,	-16,	18641,	-26,	0,	-4,	-26214,	-20,	-22136,	-23},
				{17824,	-4,	24029,	-17,	27962,	-25,	0,	-4,	20753,	-17,	-21554,	-22},
				{16688,	-4,	26760,	-16,	18641,	-27,	0,	-4,	20753,	-17,	-26796,	-23},
				{31552,	-5,	19387,	-15,	-32622,	-25,	0,	-4,	18022,	-16,	-31457,	-23},
				{30400,	-5,	31675,	-16,	18641,	-25,	0,	-4,	21845,	-17,	-25631,	-23}
					};
			// Every entry starts with its own 1-based number, so index i holds number i+1. For
			// example, index 0 is "1 HM L0" and index 43 is "44 HCM MB-V 2IE L180"; the entries
			// alternate between L0 and L180.
			PCBSetup =new List<string>()
				{
					  "1 HM L0"
					, "2 HM L180"
					, "3 HM MB L0"
					, "4 HM MB L180"
					, "5 HM IA L0"
					, "6 HM IA L180"
					, "7 RC L0"
					, "8 RC L180"
					, "9 RC MB L0"
					, "10 RC MB L180"
					, "11 RC IA L0"
					, "12 RC IA L180"
					, "13 HM L0 GJ"
					, "14 HM L180 GJ"
					, "15 HM MB L0 GJ"
					, "16 HM MB L180 GJ"
					, "17 HM IA L0 GJ"
					, "18 HM IA L180 GJ"
					, "19 RC L0 GJ"
					, "20 RC L180 GJ"
					, "21 RC MB L0 GJ"
					, "22 RC MB L180 GJ"
					, "23 RC IA L0 GJ"
					, "24 RC IA L180 GJ"
					, "25 HM MiniBus L0"
					, "26 HM MiniBus L180"
					, "27 HM MB-V L0"
					, "28 HM MB-V L180"
					, "29 HM MB-V 2IE L0"
					, "30 HM MB-V 2IE L180"
					, "31 HM MB-V 2IE Funk L0"
					, "32 HM MB-V 2IE Funk L180"
					, "33 HCM L0"
					, "34 HCM L180"
					, "35 HCM MB L0"
					, "36 HCM MB L180"
					, "37 HCM IA L0"
					, "38 HCM IA L180"
					, "39 HCM MiniBus L0"
					, "40 HCM MiniBus L180"
					, "41 HCM MB-V L0"
					, "42 HCM MB-V L180"
					, "43 HCM MB-V 2IE L0"
					, "44 HCM MB-V 2IE L180"
				};
		}
	}
}
}
