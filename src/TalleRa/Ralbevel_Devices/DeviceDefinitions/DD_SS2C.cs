/*
 * Describes the SS2C device type as plain data: type constants, field containers for blocks
 * exchanged with the device, and text and number tables for option lists. SetupData bundles one
 * BootData, DeviceData1, DeviceData2, DevParData and OtherData, all allocated in its constructor,
 * and sets the inherited deviceLoops to a new LCDData. SetupLists builds every list and table in
 * its constructor, so each instance owns separate copies that can be changed without touching
 * other instances. Apart from constructors there are no methods here; other code has to fill and
 * read the fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalleRa.Ralbevel_Devices;
using TalleRa.Ralbevel_Devices.DeviceDefinitions;

namespace TalleRa.Ralbevel_Devices.DeviceDefinitions
{
	/// <summary>
	/// Adds only nested types and static members to DD_Meter_V01; the empty constructor does no
	/// more than the implicit base construction.
	/// </summary>
	public class DD_SS2C : DD_Meter_V01
	{
		public DD_SS2C() {}

		#region const

		// *** Define Constants ***
		// *** use substitute if data can not be read from the device ***
		public const int VERR = -1;
		/// <summary>
		/// VERR, VERRLength and VERRText together form the substitute used when the version cannot
		/// be read: number -1, length 0 and a German message saying the version cannot be
		/// determined.
		/// </summary>
		public const int VERRLength = 0;
		public const string VERRText = "Version kann nicht ermittelt werden";

		// *** Define Device Type ***
				public static  string SS2C = "SS2C";

		// *** Define routine loop Cycle ***
		public static int[] deviceloopsSS2C =  { 3, 16 };

		// *** globaly used device Data
		// First there is the support for boot Data,
		// independed from CALI1 and CALI2
		#endregion
		public class BootData
		{
			/// <summary>
			/// The sums below are 64-bit unsigned, while DaysSinceCal and MBusOptoCount are 16-bit
			/// and can hold at most 65535.
			/// </summary>
			public uint  Sta_Secounds;
			public ulong Vol_VolSum;
			public ulong Waerme_EnergSum;
			public ulong Kaelte_EnergSum;
			public ushort DaysSinceCal;
			public ushort MBusOptoCount;
			public uint Boot_LockDate;
			/// <summary>
			/// Only a storage slot; nothing in this file computes or checks the checksum against
			/// the other fields.
			/// </summary>
			public ushort Boot_CheckSum;

		}
		// We need two classes for the two different Api-commands
		public class DeviceData1
		{
			/// <summary>
			/// Fields come in groups with a shared prefix numbered 0 to 5; every _exp member is a
			/// signed byte (-128..127), and the _man members are signed 16-bit (-32768..32767)
			/// except V_adc_man, O_Rref_man and IWRT_Man, which are unsigned 16-bit (0..65535).
			/// </summary>
			public sbyte  tf_exp0;
			public sbyte  tf_exp1;
			public sbyte  tf_exp2;
			public sbyte  tf_exp3;
			public sbyte  tf_exp4;
			public sbyte  tf_exp5;
			public short tf_man0;
			public short tf_man1;
			public short tf_man2;
			public short tf_man3;
			public short tf_man4;
			public short tf_man5;
			public short V_Rref_man;
			public ushort V_adc_man;
			/// <summary>
			/// One signed byte; its name describes a difference of two _exp values, so it is not a
			/// copy of either one.
			/// </summary>
			public sbyte O_Rref_exp_minus_V_Rref_exp;
			public sbyte V_adc_exp;
			public ushort O_Rref_man;
			/// <summary>
			/// Six _man plus six _exp fields give twelve values, the same count as each row of
			/// SetupLists.kFactorMediumSettingsRL.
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
			/// <summary>
			/// Twelve values again, matching the row width of SetupLists.kFactorMediumSettingsVL.
			/// </summary>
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
			/// NLCD, DLCD, VIF and Icons each have one field for Volume, Energy, Flow and Power,
			/// the four quantities SetupLists also has unit lists for; NLCD is a byte, the other
			/// three are 16-bit.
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
			/// <summary>
			/// A _Man/_Exp pair with the same widths as the other pairs here: unsigned 16-bit and
			/// signed byte.
			/// </summary>
			public ushort IWRT_Man;
			public sbyte IWRT_Exp;
			public byte TWake;
		}
		public class DeviceData2
		{
			/// <summary>
			/// SerialNo is 32-bit unsigned, so it holds values from 0 to 4294967295.
			/// </summary>
			public uint SerialNo;
			public byte TWake_Calibration;
			public byte LCD_Opto_Reset;
			public ushort PulseDevider;
			public ushort Config;
			public ushort MinimumDT;
			public ushort SIFStartLevel;
			public byte OptoCredit;
		}
		public class DevParData
		{
			/// <summary>
			/// Fields have mixed widths, and the two arrays below have no fixed length declared.
			/// </summary>
			public ushort OptoPurse;
			public byte   MBu_Adress;
			public byte   Config_RAM;
			/// <summary>
			/// Signed 16-bit, unlike the unsigned 16-bit fields around it.
			/// </summary>
			public short  NextBillingDate;
			/// <summary>
			/// Reference fields start as null, and SetupData's constructor does not allocate either
			/// array, so code must assign or null-check them before use.
			/// </summary>
			public byte[] IdentificationNumber;
			public byte[] ManufacturerCode;
			public byte   MeterVersionNumber;
			public byte   MediumCode;
			public ushort DevPar_CheckSum;
			/// <summary>
			/// Option and level fields come in pairs for registers 1 and 2, as do IMP_IWRT and
			/// IMP_Unit below.
			/// </summary>
			public byte   TAR_Option1;
			public byte   TAR_Option2;
			public ushort TAR_Level1;
			public ushort TAR_Level2;
			public byte   IMP_IWRT1;
			public byte   IMP_Unit1;
			public byte   IMP_IWRT2;
			public byte   IMP_Unit2;
		}
		public class OtherData
		{
			public uint ArticleNo;
			public ushort SetupVersion; // higher 8 Bit 32 = +-5 K; lower 8 Bit Version
			public bool SetupChecked; // Setup-Check erfolgreich
		}

		// We need a own SetupData Class, because we have a different Sructure
		public class SetupData : Ralbevel_Devices.DeviceDefinitions.DD_Meter_V01.SetupData
		{

			/// <summary>
			/// Because every block is created here, a new SetupData never has a null boot, cali1,
			/// cali2, devParam or other field; code that assigns null later gives up that
			/// guarantee.
			/// </summary>
			public SetupData() 
			{
				boot = new BootData();
				cali1 = new DeviceData1();
				cali2 = new DeviceData2();
				devParam = new DevParData();
				other = new OtherData();
				// Reuse LCD-Data
				this.deviceLoops = new LCDData();
			}

			/// <summary>
			/// This nested class has the same name as the base type's SetupData, so inside DD_SS2C
			/// the name SetupData refers to this class, which adds these five fields to those it
			/// inherits.
			/// </summary>
			public BootData boot;
			public DeviceData1 cali1;
			public DeviceData2 cali2;
			public DevParData devParam;
			public OtherData other;
		}

		/// <summary>
		/// Nothing here is static; every new SetupLists allocates all lists and tables again, the
		/// 191 PCBSetup strings included.
		/// </summary>
		public class SetupLists
		{
			public SetupLists() 
			{
				// Index 0 is a placeholder line, so real options are at 1 to 51 and each position
				// equals the number in its trailing comment; the list has 52 entries.
				Display_Options =  new List<string>{
					"--------------------------------------", // 0 dummy
					"Wärme-Energie/(Kälte-Energie)", // 1
					"Segment-Test", // 2
					"Volumen", // 3
					"aktueller Durchfluss", // 4
					"aktuelle Leistung", // 5
					"Temperatur Vorlauf", // 6
					"Temperatur Rücklauf", // 7
					"Temperatur-Differenz", // 8
					"Wärme-Energie(hochauflösend)", // 9
					"Volumen(hochauflösend)", // 10
					"Seriennummer", // 11
					"Identifikations-Nummer", // 12
					"M-Bus-Adresse", // 13
					"Artikel-Nummer", // 14
					"Fühler-Art / Einbaulage", // 15
					"Software-Version", // 16
					"Impulswertigkeit", // 17
					"Betriebstage", // 18
					"Fehler-Code", // 19
					"Datum", // 20
					"Stichtag", // 21
					"Werte am letzten Stichtag", // 22
					"Werte am vorletzten Stichtag", // 23
					"Monatswert 1", // 24
					"Monatswert 2", // 25
					"Monatswert 3", // 26
					"Monatswert 4", // 27
					"Monatswert 5", // 28
					"Monatswert 6", // 29
					"Monatswert 7", // 30
					"Monatswert 8", // 31
					"Monatswert 9", // 32
					"Monatswert 10", // 33
					"Monatswert 11", // 34
					"Monatswert 12", // 35
					"Monatswert 13", // 36
					"Monatswert 14", // 37
					"Monatswert 15", // 38
					"Monatswert 16", // 39
					"Prüfzahl", // 40
					"maximaler Durchfluss1", // 41
					"maximale Leistung1", // 42
					"maximaler Durchfluss2", // 43
					"maximale Leistung2", // 44
					"maximaler Durchfluss3", // 45
					"maximale Leistung3", // 46
					"Tarifregister 1", // 47
					"Tarifregister 2", // 48
					"Impulszähler 1", // 49
					"Impulszähler 2", // 50
					"Kälte-Energie(hochauflösend)", // 51
				};
				// Eight entries in bit order, so entry i labels bit i; for example, 0x21 has bits
				// 0 and 5 set, which entries 0 and 5 describe. Entry 7 has its bit label but no
				// text.
				ErrorDescription = new List<string>{
					"Bit 0: VL-Fühler defekt", // Bit0	VL-Fühler defekt
					"Bit 1: RL-Fühler defekt", // Bit1 	RL-Fühler defekt
					"Bit 2: REF-Fühler defekt", // Bit2	REF-Fühler defekt
					"Bit 3: Fühler vertauscht", // Bit3	RL-VL-Fühler vertauscht
					"Bit 4: Reset", // Bit4	Reset
					"Bit 5: EEPROM defekt", // Bit5	EEPROM defekt
					"Bit 6: Checksummenfehler", // Bit6	Checksummenfehler
					"Bit 7: ", // Bit7	Reserve
				};
				// Twelve entries, 0 to 11, where position equals the number in each trailing
				// comment and 0 means undefined.
				TariffSettings = new List<string>{
					"nicht definiert", // 0 Undefined
					"Zeitraum von / bis", // 1 Time
					"Leistung größer gleich", // 2 PowerLargerEqual
					"Leistung kleiner gleich", // 3 PowerSmallerEqual
					"Durchfluss größer gleich", // 4 FlowLargerEqual
					"Durchfluss kleiner gleich", // 5 FlowSmallerEqual
					"Temp. VL größer gleich", // 6 TemperatureSupplyLargerEqual
					"Temp. VL kleiner gleich", // 7 TemperatureSupplySmallerEqual
					"Temp. RL größer gleich", // 8 TemperatureReturnLargerEqual
					"Temp. RL kleiner gleich", // 9 TemperatureReturnSmallerEqual
					"Temp.diff. größer gleich", // 10 DTLargerEqual
					"Temp.diff. kleiner gleich", // 11 DTSmallerEqual
				};
				// Seven entries written with a comma as decimal separator ("2,5", "25"); parsing
				// them as numbers needs a culture that reads the comma that way.
				ImpulseValues = new List<string>{ "1","2,5","10","25","100","250","1000" };
				// Three entries; the last, "keine", means none.
				ImpulseUnits = new List<string>{ "Liter","kWh","keine" };
				// Unlike ImpulseValues, these strings use a dot as decimal separator.
				VolumeUnits = new List<string>{ "0.001m³","0.01m³","0.1m³","1m³" };
				// Four rows of four values, the same count as VolumeUnits; a C# rectangular array
				// is read as [row, column], so VolumeSettings[2, 1] is 0x6400.
				VolumeSettings = new ushort[,]{
						{ 1, 0x100, 19, 0x7210 },
						{ 1, 0xA00, 20, 0x6410 },
						{ 1, 0x6400, 21, 0x4810 },
						{ 1, 0, 22, 0x0010 },
				};
				// Eight units mixing kWh, MWh and GJ.
				EnergyUnits = new List<string>{ "0.1kWh","1kWh","0.001MWh","0.01MWh","0.1MWh","1MWh","0.001GJ","0.01GJ" };
				// Eight rows, as many as EnergyUnits entries; the last two rows start with 9
				// instead of 1, just as the last two units are the GJ ones.
				EnergySettings = new ushort[,]{
						{ 1,0x0032,5,0x480E },
						{ 1,0x01F4,6,0x000E },
						{ 1,0x01F4,6,0x720D },
						{ 1,0x1388,7,0x640D },
						{ 1,0xC350,0xFB00,0x480D },
						{ 1,0,0xFB01,0x000D },
						{ 9,0x04E2,14,0xF200 },
						{ 9,0x30D4,15,0xE400 },

					};
				// Five entries, and FlowSettings below has five rows.
				FlowUnits = new List<string>{ "1l/h","0.001m³/h","0.01m³/h","0.1m³/h","1m³/h" };
				// The first two rows differ only in their last column.
				FlowSettings = new ushort[,]{
						{ 1,0x1,0x003B,0x0068 },
						{ 1,0x1,0x003B,0x7258 },
						{ 1,0xA,0x003C,0x6458 },
						{ 1,0x64,0x003D,0x4858 },
						{ 1,0x3E8,0x003E,0x0058 },
					};

				// Six entries, and PowerSettings below has six rows.
				PowerUnits = new List<string>{ "0.1W","1W","0.001kW","0.01kW","0.1kW","1kW" };
				// Rows 1 and 2 share their first three values and differ only in the last column.
				PowerSettings = new ushort[,]{
						{ 1,0x0001,0x002A,0x4804 },
						{ 1,0x000A,0x002B,0x0004 },
						{ 1,0x000A,0x002B,0x7206 },
						{ 1,0x0064,0x002C,0x6406 },
						{ 1,0x03E8,0x002D,0x4806 },
						{ 1,0x2710,0x002E,0x0006 },
				};
				// Nine entries; the trailing comma inside the initializer adds no element.
				kFactorMedium = new List<string>{ "Wasser","Antif. L16","Antif. L25","Antif. L38","Antif. L47","Antif. N20","Antif. N34","Antif. N44","Antif. N52" , };
				// Nine rows of twelve signed 16-bit values, one row per kFactorMedium entry by
				// count; columns 6 and 7 are 0 and -4 in every row.
				kFactorMediumSettingsRL = new short[,]{
						{ 18743,-4,-28247,-17,-31604,-24,0,-4,-30863,-17,29023,-24 },
						{ 18384,-4,21173,-16,21437,-23,0,-4,-20132,-16,21657,-21 },
						{ 17984,-4,-25568,-18,-18710,-24,0,-4,26495,-17,29942,-27 },
						{ 17360,-4,-28885,-22,-21959,-23,0,-4,18859,-16,16779,-24 },
						{ 16640,-4,22229,-16,-18578,-22,0,-4,23782,-18,30728,-24 },
						{ 17824,-4,22656,-17,-21945,-22,0,-4,17437,-17,18698,-24 },
						{ 16688,-4,22930,-17,-29842,-23,0,-4,28904,-16,20331,-29 },
						{ 31552,-5,26004,-16,-27775,-22,0,-4,20608,-15,-23201,-25 },
						{ 30400,-5,30540,-17,-16664,-22,0,-4,28832,-16,30678,-25 },
					};
				// Same shape as the RL table; the first two values of each row equal those of the
				// RL table, except in row 0, where the first value is 18733 instead of 18743.
				kFactorMediumSettingsVL = new short[,]{
						{ 18733,-4,-19076,-18,24320,-24,0,-4,-26111,-16,-25235,-24 },
						{ 18384,-4,31392,-17,22064,-21,0,-4,-29310,-17,19807,-23 },
						{ 17984,-4,23143,-17,19257,-24,0,-4,-18863,-18,-17112,-23 },
						{ 17360,-4,18910,-16,27357,-24,0,-4,-32110,-22,-27248,-23 },
						{ 16640,-4,29468,-16,19544,-27,0,-4,-20696,-20,-23015,-23 },
						{ 17824,-4,17020,-18,29687,-24,0,-4,31583,-17,-24692,-22 },
						{ 16688,-4,27062,-16,25363,-28,0,-4,26614,-17,-30317,-23 },
						{ 31552,-5,19992,-15,-18474,-23,0,-4,27236,-16,-21438,-22 },
						{ 30400,-5,28629,-16,22670,-25,0,-4,30946,-17,-31326,-23 },
					};
				// 191 entries, each starting with its 1-based number and a space, so index i holds
				// number i+1; for example, index 63 is "64 SP/-500/3V/H/". Entries 1-63 end in W,
				// 64-126 in H and 127-189 in K, followed by 190 ending in W and 191 ending in K.
				PCBSetup = new List<string>{
					"1 SP/-500/3V/W/" ,
					"2 SP/-500/3V/MB/W/" ,
					"3 SP/-500/3V/MV/W/" ,
					"4 SP/-500/3V/Mi/W/" ,
					"5 OP/-500/3V/AK/W/" ,
					"6 OP/-500/3V/2E/W/" ,
					"7 OP/-500/3V/N/W/" ,
					"8 OP/-500/3V/MB/AK/W/" ,
					"9 OP/-500/3V/MB/2E/W/" ,
					"10 OP/-500/3V/MB/N/W/" ,
					"11 OP/-500/3V/MB/AK/N/W/" ,
					"12 OP/-500/3V/MB/2E/N/W/" ,
					"13 OP/-500/3V/MV/AK/W/" ,
					"14 OP/-500/3V/MV/2E/W/" ,
					"15 OP/-500/3V/Mi/AK/W/" ,
					"16 OP/-500/3V/Mi/2E/W/" ,
					"17 OP/-500/3V/Mi/N/W/" ,
					"18 OP/-500/3V/Mi/AK/N/W/" ,
					"19 OP/-500/3V/Mi/2E/N/W/" ,
					"20 OP/-500/3V/AK/N/W/" ,
					"21 OP/-500/3V/AK/N/FU/W/" ,
					"22 OP/-500/3V/2E/N/W/" ,
					"23 OP/-500/3V/2E/N/FU/W/" ,
					"24 OP/-500/3V/N/FU/W/" ,
					"25 SP/-500/3,6V/W/" ,
					"26 SP/-500/3,6V/MB/W/" ,
					"27 SP/-500/3,6V/Mi/W/" ,
					"28 OP/-500/3,6V/AK/W/" ,
					"29 OP/-500/3,6V/2E/W/" ,
					"30 OP/-500/3,6V/FU/W/" ,
					"31 SP/-500/3,6V/US/W/" ,
					"32 OP/-500/3,6V/MB/AK/W/" ,
					"33 OP/-500/3,6V/MB/2E/W/" ,
					"34 SP/-500/3,6V/MB/US/W/" ,
					"35 OP/-500/3,6V/MB/AK/US/W/" ,
					"36 OP/-500/3,6V/MB/2E/US/W/" ,
					"37 OP/-500/3,6V/MB/N/US/W/" ,
					"38 OP/-500/3,6V/MB/AK/N/US/W/" ,
					"39 OP/-500/3,6V/MB/2E/N/US/W/" ,
					"40 SP/-500/3,6V/MV/US/W/" ,
					"41 OP/-500/3,6V/MV/AK/US/W/" ,
					"42 OP/-500/3,6V/MV/2E/US/W/" ,
					"43 OP/-500/3,6V/Mi/AK/W/" ,
					"44 OP/-500/3,6V/Mi/2E/W/" ,
					"45 SP/-500/3,6V/Mi/US/W/" ,
					"46 OP/-500/3,6V/Mi/AK/US/W/" ,
					"47 OP/-500/3,6V/Mi/2E/US/W/" ,
					"48 OP/-500/3,6V/Mi/N/US/W/" ,
					"49 OP/-500/3,6V/Mi/AK/N/US/W/" ,
					"50 OP/-500/3,6V/Mi/2E/N/US/W/" ,
					"51 OP/-500/3,6V/AK/FU/W/" ,
					"52 OP/-500/3,6V/AK/US/W/" ,
					"53 OP/-500/3,6V/AK/FU/US/W/" ,
					"54 OP/-500/3,6V/AK/N/US/W/" ,
					"55 OP/-500/3,6V/AK/N/FU/US/W/" ,
					"56 OP/-500/3,6V/2E/FU/W/" ,
					"57 OP/-500/3,6V/2E/US/W/" ,
					"58 OP/-500/3,6V/2E/FU/US/W/" ,
					"59 OP/-500/3,6V/2E/N/US/W/" ,
					"60 OP/-500/3,6V/2E/N/FU/US/W/" ,
					"61 OP/-500/3,6V/N/US/W/" ,
					"62 OP/-500/3,6V/N/FU/US/W/" ,
					"63 OP/-500/3,6V/FU/US/W/" ,
					"64 SP/-500/3V/H/" ,
					"65 SP/-500/3V/MB/H/" ,
					"66 SP/-500/3V/MV/H/" ,
					"67 SP/-500/3V/Mi/H/" ,
					"68 OP/-500/3V/AK/H/" ,
					"69 OP/-500/3V/2E/H/" ,
					"70 OP/-500/3V/N/H/" ,
					"71 OP/-500/3V/MB/AK/H/" ,
					"72 OP/-500/3V/MB/2E/H/" ,
					"73 OP/-500/3V/MB/N/H/" ,
					"74 OP/-500/3V/MB/AK/N/H/" ,
					"75 OP/-500/3V/MB/2E/N/H/" ,
					"76 OP/-500/3V/MV/AK/H/" ,
					"77 OP/-500/3V/MV/2E/H/" ,
					"78 OP/-500/3V/Mi/AK/H/" ,
					"79 OP/-500/3V/Mi/2E/H/" ,
					"80 OP/-500/3V/Mi/N/H/" ,
					"81 OP/-500/3V/Mi/AK/N/H/" ,
					"82 OP/-500/3V/Mi/2E/N/H/" ,
					"83 OP/-500/3V/AK/N/H/" ,
					"84 OP/-500/3V/AK/N/FU/H/" ,
					"85 OP/-500/3V/2E/N/H/" ,
					"86 OP/-500/3V/2E/N/FU/H/" ,
					"87 OP/-500/3V/N/FU/H/" ,
					"88 SP/-500/3,6V/H/" ,
					"89 SP/-500/3,6V/MB/H/" ,
					"90 SP/-500/3,6V/Mi/H/" ,
					"91 OP/-500/3,6V/AK/H/" ,
					"92 OP/-500/3,6V/2E/H/" ,
					"93 OP/-500/3,6V/FU/H/" ,
					"94 SP/-500/3,6V/US/H/" ,
					"95 OP/-500/3,6V/MB/AK/H/" ,
					"96 OP/-500/3,6V/MB/2E/H/" ,
					"97 SP/-500/3,6V/MB/US/H/" ,
					"98 OP/-500/3,6V/MB/AK/US/H/" ,
					"99 OP/-500/3,6V/MB/2E/US/H/" ,
					"100 OP/-500/3,6V/MB/N/US/H/" ,
					"101 OP/-500/3,6V/MB/AK/N/US/H/" ,
					"102 OP/-500/3,6V/MB/2E/N/US/H/" ,
					"103 SP/-500/3,6V/MV/US/H/" ,
					"104 OP/-500/3,6V/MV/AK/US/H/" ,
					"105 OP/-500/3,6V/MV/2E/US/H/" ,
					"106 OP/-500/3,6V/Mi/AK/H/" ,
					"107 OP/-500/3,6V/Mi/2E/H/" ,
					"108 SP/-500/3,6V/Mi/US/H/" ,
					"109 OP/-500/3,6V/Mi/AK/US/H/" ,
					"110 OP/-500/3,6V/Mi/2E/US/H/" ,
					"111 OP/-500/3,6V/Mi/N/US/H/" ,
					"112 OP/-500/3,6V/Mi/AK/N/US/H/" ,
					"113 OP/-500/3,6V/Mi/2E/N/US/H/" ,
					"114 OP/-500/3,6V/AK/FU/H/" ,
					"115 OP/-500/3,6V/AK/US/H/" ,
					"116 OP/-500/3,6V/AK/FU/US/H/" ,
					"117 OP/-500/3,6V/AK/N/US/H/" ,
					"118 OP/-500/3,6V/AK/N/FU/US/H/" ,
					"119 OP/-500/3,6V/2E/FU/H/" ,
					"120 OP/-500/3,6V/2E/US/H/" ,
					"121 OP/-500/3,6V/2E/FU/US/H/" ,
					"122 OP/-500/3,6V/2E/N/US/H/" ,
					"123 OP/-500/3,6V/2E/N/FU/US/H/" ,
					"124 OP/-500/3,6V/N/US/H/" ,
					"125 OP/-500/3,6V/N/FU/US/H/" ,
					"126 OP/-500/3,6V/FU/US/H/" ,
					"127 SP/-500/3V/K/" ,
					"128 SP/-500/3V/MB/K/" ,
					"129 SP/-500/3V/MV/K/" ,
					"130 SP/-500/3V/Mi/K/" ,
					"131 OP/-500/3V/AK/K/" ,
					"132 OP/-500/3V/2E/K/" ,
					"133 OP/-500/3V/N/K/" ,
					"134 OP/-500/3V/MB/AK/K/" ,
					"135 OP/-500/3V/MB/2E/K/" ,
					"136 OP/-500/3V/MB/N/K/" ,
					"137 OP/-500/3V/MB/AK/N/K/" ,
					"138 OP/-500/3V/MB/2E/N/K/" ,
					"139 OP/-500/3V/MV/AK/K/" ,
					"140 OP/-500/3V/MV/2E/K/" ,
					"141 OP/-500/3V/Mi/AK/K/" ,
					"142 OP/-500/3V/Mi/2E/K/" ,
					"143 OP/-500/3V/Mi/N/K/" ,
					"144 OP/-500/3V/Mi/AK/N/K/" ,
					"145 OP/-500/3V/Mi/2E/N/K/" ,
					"146 OP/-500/3V/AK/N/K/" ,
					"147 OP/-500/3V/AK/N/FU/K/" ,
					"148 OP/-500/3V/2E/N/K/" ,
					"149 OP/-500/3V/2E/N/FU/K/" ,
					"150 OP/-500/3V/N/FU/K/" ,
					"151 SP/-500/3,6V/K/" ,
					"152 SP/-500/3,6V/MB/K/" ,
					"153 SP/-500/3,6V/Mi/K/" ,
					"154 OP/-500/3,6V/AK/K/" ,
					"155 OP/-500/3,6V/2E/K/" ,
					"156 OP/-500/3,6V/FU/K/" ,
					"157 SP/-500/3,6V/US/K/" ,
					"158 OP/-500/3,6V/MB/AK/K/" ,
					"159 OP/-500/3,6V/MB/2E/K/" ,
					"160 SP/-500/3,6V/MB/US/K/" ,
					"161 OP/-500/3,6V/MB/AK/US/K/" ,
					"162 OP/-500/3,6V/MB/2E/US/K/" ,
					"163 OP/-500/3,6V/MB/N/US/K/" ,
					"164 OP/-500/3,6V/MB/AK/N/US/K/" ,
					"165 OP/-500/3,6V/MB/2E/N/US/K/" ,
					"166 SP/-500/3,6V/MV/US/K/" ,
					"167 OP/-500/3,6V/MV/AK/US/K/" ,
					"168 OP/-500/3,6V/MV/2E/US/K/" ,
					"169 OP/-500/3,6V/Mi/AK/K/" ,
					"170 OP/-500/3,6V/Mi/2E/K/" ,
					"171 SP/-500/3,6V/Mi/US/K/" ,
					"172 OP/-500/3,6V/Mi/AK/US/K/" ,
					"173 OP/-500/3,6V/Mi/2E/US/K/" ,
					"174 OP/-500/3,6V/Mi/N/US/K/" ,
					"175 OP/-500/3,6V/Mi/AK/N/US/K/" ,
					"176 OP/-500/3,6V/Mi/2E/N/US/K/" ,
					"177 OP/-500/3,6V/AK/FU/K/" ,
					"178 OP/-500/3,6V/AK/US/K/" ,
					"179 OP/-500/3,6V/AK/FU/US/K/" ,
					"180 OP/-500/3,6V/AK/N/US/K/" ,
					"181 OP/-500/3,6V/AK/N/FU/US/K/" ,
					"182 OP/-500/3,6V/2E/FU/K/" ,
					"183 OP/-500/3,6V/2E/US/K/" ,
					"184 OP/-500/3,6V/2E/FU/US/K/" ,
					"185 OP/-500/3,6V/2E/N/US/K/" ,
					"186 OP/-500/3,6V/2E/N/FU/US/K/" ,
					"187 OP/-500/3,6V/N/US/K/" ,
					"188 OP/-500/3,6V/N/FU/US/K/" ,
					"189 OP/-500/3,6V/FU/US/K/" ,
					"190 OP/-500/3V/1AK/W/" ,
					"191 OP/-500/3V/1AK/K/" ,
				};
				// Three entries for the telegram mode selection.
				TelegramModes = new List<string> {"aktuelle Werte + Stichtagswerte","aktuelle Werte + Maximalwerte" , "aktuelle Werte" };
			}
			// lots of register-lists
			public List<string> Display_Options;
			public List<string> ErrorDescription;
			public List<string> TariffSettings;
			public List<string> ImpulseValues;
			public List<string> ImpulseUnits;
			public List<string> VolumeUnits;
			/// <summary>
			/// UInt16[,] is the same type as the ushort[,] arrays the constructor assigns, and
			/// Int16[,] below is the same as short[,].
			/// </summary>
			public UInt16[,] VolumeSettings;
			public List<string> EnergyUnits;
			public UInt16[,] EnergySettings;
			public List<string> FlowUnits;
			public UInt16[,] FlowSettings;
			public List<string> PowerUnits;
			public UInt16[,] PowerSettings;
			public List<string> kFactorMedium;
			public Int16[,] kFactorMediumSettingsRL;
			public Int16[,] kFactorMediumSettingsVL;
			public List<string> PCBSetup;
			public List<string> TelegramModes;
		}
	}
}
