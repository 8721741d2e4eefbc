/*
 * Declares the data shapes and fixed lookup tables for the SS2 US device, nested inside DD_SS2U,
 * which extends DD_SS2_MID. Plain data classes group the stored values by area: boot counters,
 * calibration conversion factors, device parameters, ultrasonic converter settings and article
 * data. SetupData gathers one instance of six of these areas and allocates each in its
 * constructor. SetupLists fills German display texts and numeric settings tables that sit beside
 * them by position, for printing a device configuration. No class here holds logic beyond field
 * initialisation, so the meaning of each field depends on the code that fills and reads it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TalleRa.Ralbevel_Devices.DeviceDefinitions
{
  /// <summary>
  /// Every nested type is reached as DD_SS2U.Name. A nested name that matches one in DD_SS2_MID,
  /// such as SetupData, hides the inherited type inside this class.
  /// </summary>
  public class DD_SS2U : DD_SS2_MID
  {

    /// <summary>
    /// Public const values are copied into the compiled code of every caller, so changing VERRText,
    /// VERRLength or VERR only takes effect in other assemblies once they are rebuilt.
    /// </summary>
    public const string VERRText = "Version kann nicht ermittelt werden";

    public const int VERRLength = 0;

    public const int VERR = -1;
    /// <summary>
    /// This field is static and not readonly, so any code can reassign it and the new value is seen
    /// by all users of the class.
    /// </summary>
    public static string SS2_US = "SS2 US";
    /// <summary>
    /// The array is shared by the whole process, so writing to one of its two elements changes it
    /// for every reader.
    /// </summary>
    public static int[] deviceloopsSS2_US = new int[2] {3, 16};


    /*-------------------------------------------------------------------------*/
    public class BootData
    {						/* via M-Bus: */
      /// <summary>
      /// Every field in BootData is a value type and starts at zero until something assigns it.
      /// </summary>
      public uint Sta_Secounds;		/* SS2-Status, Restbetriebszeit in Sekunden */
      public ulong Vol_VolSum;		/* Volumen-Zaehler */
      public ulong Waerme_EnergSum;		/* Waerme-Energie-Zaehler */
      public ulong Kaelte_EnergSum;		/* Kaelte-Energie-Zaehler */

      /// <summary>
      /// ushort holds 0 to 65535, so DaysSinceCal cannot count past 65535 days.
      /// </summary>
      public ushort DaysSinceCal;		/* Tage seit letzter Kalibrierung */
      public ushort MBusOptoCount;		/* Zaehler der optischen Impulseingaenge*/
      public uint Boot_LockDate;		/* Gewissse Parameter duerfen nur bis Kalibrierdatum-1 geaendert werden */

      public ushort Boot_CheckSum;
    }
    /*-------------------------------------------------------------------------*/
    public class DeviceData1
    {
      /* Temperatur-Umrechnung: T = Man * 1,25E-Exp */
      public sbyte tf_exp0;
      /// <summary>
      /// The six exponents pair with the six mantissas below by index, so tf_exp0 goes with tf_man0
      /// and tf_exp5 with tf_man5.
      /// </summary>
      public sbyte tf_exp1;
      public sbyte tf_exp2;
      public sbyte tf_exp3;
      public sbyte tf_exp4;
      public sbyte tf_exp5;

      /// <summary>
      /// Mantissas are short (-32768 to 32767) and exponents are sbyte (-128 to 127); any value
      /// loaded into them must fit those ranges.
      /// </summary>
      public short tf_man0;
      public short tf_man1;
      public short tf_man2;
      public short tf_man3;
      public short tf_man4;
      public short tf_man5;

      /* kF-Wert Umrechnung: kF_R = kF_RL* kF_Man - kF_exp */
      public short kf_rl_man0;
      public short kf_rl_man1;
      public short kf_rl_man2;
      public short kf_rl_man3;
      public short kf_rl_man4;
      public short kf_rl_man5;

      /// <summary>
      /// Each kf_rl_exp n pairs with kf_rl_man n. The kFactorMediumSettingsRL table below has six
      /// multiplier/exponent pairs per row, the same count as these fields. Its exponents are
      /// short, so storing one here would need a cast, and values such as -24 fit.
      /// </summary>
      public sbyte kf_rl_exp0;
      public sbyte kf_rl_exp1;
      public sbyte kf_rl_exp2;
      public sbyte kf_rl_exp3;
      public sbyte kf_rl_exp4;
      public sbyte kf_rl_exp5;

      /* kF-Wert Umrechnung: kF_V = kF_VL* kF_Man - kF_exp */
      public short kf_vl_man0;
      public short kf_vl_man1;
      public short kf_vl_man2;
      public short kf_vl_man3;
      public short kf_vl_man4;
      public short kf_vl_man5;

      /// <summary>
      /// Same layout as the return-side set, built from kf_vl_man n and kf_vl_exp n.
      /// kFactorMediumSettingsVL also has six pairs per row.
      /// </summary>
      public sbyte kf_vl_exp0;
      public sbyte kf_vl_exp1;
      public sbyte kf_vl_exp2;
      public sbyte kf_vl_exp3;
      public sbyte kf_vl_exp4;
      public sbyte kf_vl_exp5;

      /// <summary>
      /// The four NLCD bytes cover volume, energy, flow and power in that order, the same order the
      /// DLCD, VIF and Icons groups use.
      /// </summary>
      public byte NLCDVolume;      /* Aktuelle Anzeigeeinheit für das Volumen */
      public byte NLCDEnergy;      /* Aktuelle Anzeigeeinheit für die Wärme */
      public byte NLCDFlow;        /* Aktuelle Anzeigeeinheit für den Durchfluss */
      public byte NLCDPower;       /* Aktuelle Anzeigeeinheit für die Leistung */
      /// <summary>
      /// The DLCD fields have no unit comment; they are ushort, so each holds 0 to 65535.
      /// </summary>
      public ushort DLCDVolume;

      public ushort DLCDEnergy;

      public ushort DLCDFlow;

      public ushort DLCDPower;


      /* Volumenzählerausgänge*/
      public ushort VIFVolume;
      /// <summary>
      /// The VIF group follows the same four-quantity order as NLCD and DLCD.
      /// </summary>
      public ushort VIFEnergy;
      public ushort VIFFlow;
      public ushort VIFPower;

      public ushort IconsVolume;
      public ushort IconsEnergy;
      public ushort IconsFlow;
      public ushort IconsPower;

      /// <summary>
      /// As a byte, TWake can hold at most 255 minutes and TFlow at most 255 seconds.
      /// </summary>
      public byte TWake;			  /* Minuten */
      public byte TFlow;			  /* Sekunden */
    }
    /*-------------------------------------------------------------------------*/
    public class DeviceData2
    {
      /// <summary>
      /// DeviceData2 fields start at zero, since the explicit parameterless constructor below does
      /// no work.
      /// </summary>
      public uint SerialNo;		  /* Seriennummer */
      /// <summary>
      /// Per its comment the byte holds either 55h or its complement, so any other value is neither
      /// state.
      /// </summary>
      public byte LCD_Opto_Reset;		  /* 55h bzw. !55h */
      public byte OptoCredit;		  /* Aktuelle Anzahl Minus-Impulse */
      public ushort Config;		  /* Konfigurationsbits (Errors erloschen..) */
      /// <summary>
      /// MinimumDT carries no unit comment; only its ushort range of 0 to 65535 is fixed here.
      /// </summary>
      public ushort MinimumDT;

      //default-konstruktor
      public DeviceData2() { }
    }
    /*-------------------------------------------------------------------------*/
    public class DevParData
    {
      /*addDLL0-31*/
      public ushort OptoPurse;		  /* Guthaben optischer Einkauf (FRAM) */
      /// <summary>
      /// A byte address is limited to 0 to 255.
      /// </summary>
      public byte MBu_Adress;		  /* M-Bus-Adresse */
      public byte Config_RAM;		  /* Config-Restore aus FRAM ? */
      /// <summary>
      /// short caps the day count at 32767, which is the upper end the existing comment refers to.
      /// </summary>
      public short NextBillingDate;		  /* Abrechnungstag 0..32xxx Tage */
      /// <summary>
      /// IdentificationNumber and ManufacturerCode are arrays that stay null after SetupData
      /// constructs its DevParData, because nothing here allocates them; readers must allocate them
      /// or check for null.
      /// </summary>
      public byte[] IdentificationNumber;
      public byte[] ManufacturerCode;
      public byte MeterVersionNumber;
      public byte MediumCode;
      /// <summary>
      /// DevPar_CheckSum sits beside the values it covers. How it is computed is not shown, so
      /// changing a field without updating it may leave it stale.
      /// </summary>
      public ushort DevPar_CheckSum;		  /* add. Device-Parameter-Checksumme */

      /// <summary>
      /// The tariff fields come as two option/level pairs; TAR_Option1 goes with TAR_Level1 and
      /// TAR_Option2 with TAR_Level2 by suffix.
      /// </summary>
      public byte TAR_Option1;
      public byte TAR_Option2;
      public ushort TAR_Level1;
      public ushort TAR_Level2;

    }
    /*-------------------------------------------------------------------------*/
    public class ACAM_US_Config
    {
      /// <summary>
      /// Seven 32-bit register words, config0 to config6, are stored one per field.
      /// </summary>
      public uint config0;		/* Configuration-Register 0 */
      public uint config1;
      public uint config2;
      public uint config3;
      public uint config4;
      public uint config5;
      public uint config6;

      /* CF - Parameter für das Messrohr Abgleich */
      public short regression_steigung;	/* Regressionsgerade */
      /// <summary>
      /// The regression and parabola fields repeat, with the same names and types, in
      /// ACAM_US_ABGLEICH_MESSROHR.
      /// </summary>
      public short regression_b;	/* "B-Wert"-Regressionskonstante */
      public short parameter_x;	/* Parameter der Kompensationsparabel */
      public short parameter_x2;
      public short parameter_a;

      public short temperatur_konstante_m1;
      public short temperatur_konstante_m2;
      public short temperatur_konstante_m3;

      public short eichtemperatur;	/* Eichtemperatur */
      public ushort oberen_fluss_abschneiden;	/* oberen Fluss abschneiden */
      public byte unteren_fluss_abschneiden;	/* unteren Fluss abschneiden */
      /// <summary>
      /// The field stays in the class even though its comment says it is no longer used, so any
      /// code that copies or serializes by position still sees it.
      /// </summary>
      public byte border_correction_factor; //wird nicht mehr benutzt

      public short schall_berech1;
      public short schall_berech2;
      public short schall_berech3;	/*Konstanten für Schall-Berechnung (K1,K3) */

      /// <summary>
      /// pipe_length is in millimetres, with a ushort range of 0 to 65535 mm.
      /// </summary>
      public ushort pipe_length;	/* Rohrlänge in mm */
      public ushort tOffset;		/* Zeitpunkt der Spannungsänderung in tClk im UP-Kanal */
    }
    /// <summary>
    /// The "ehemals" comments map each field to its older name in ACAM_US_Config, but the types do
    /// not always match and the order differs. SetupData holds an ACAM_US_Config, not this class.
    /// </summary>
    public class ACAM_US_Config_NEW
    {
      public uint config0;		/* Configuration-Register 0 */
      public uint config1;
      public uint config2;
      public uint config3;
      public uint config4;
      public uint config5;
      public uint config6;

      /*Flusskorrektur*/
      public short Regressionsgerade_Steigung_m;	        /* ehemals regression_steigung */
      public short Regressionsgerade_Offset_b;	/* ehemals regression_b */
      public short Flussparabel_x;	            /* ehemals parameter_x */
      public short Flussparabel_x2;	            /* ehemals parameter_x2 */
      public short Flussparabel_a;	            /* ehemals parameter_a */
      /// <summary>
      /// Schwelle_Flussparabel is a byte while the old oberen_fluss_abschneiden is a ushort, so an
      /// old value such as 300 would not fit without loss.
      /// </summary>
      public byte Schwelle_Flussparabel;		/* ehemals oberen_fluss_abschneiden */

      public byte Schwelle_unterer_Fluss_abschneiden;   /* ehemals unteren_fluss_abschneiden */
      /// <summary>
      /// Schwelle_oberer_Fluss_abschneiden is a ushort while the old border_correction_factor is a
      /// byte, so the reverse direction widens and never loses data.
      /// </summary>
      public ushort Schwelle_oberer_Fluss_abschneiden;	/* ehemals border_correction_factor */

      /*temperaturkorrektur*/
      public short Schall_C1_x2;	   /*Konstanten für Schall-Berechnung (K1) */
      public short Schall_C1_x;
      public short Schall_C1_a;

      public short Temperaturkorrektur_x2;
      public short Temperaturkorrektur_x;
      public short Temperaturkorrektur_a;

      public ushort K2;             /*Konstante für Schall-Berechnung */
    }



    /// <summary>
    /// Holds a subset of ACAM_US_Config fields with identical names and types, which lets values
    /// move field by field with no conversion.
    /// </summary>
    public class ACAM_US_ABGLEICH_MESSROHR
    {
      public short regression_steigung;	/* Regressionsgerade */
      public short regression_b;	/* "B-Wert"-Regressionskonstante */
      public short parameter_x;	/* Parameter der Kompensationsparabel */
      public short parameter_x2;
      public short parameter_a;
      public short eichtemperatur;	/* Eichtemperatur */
      public byte border_correction_factor;
    }


    /// <summary>
    /// Four raw uint temperature readings, kept without any unit or scaling applied here.
    /// </summary>
    public class ACAM_US_TEMPERATURE_VALUES
    {
      public uint TEMPERATUR1;
      public uint TEMPERATUR2;
      public uint TEMPERATUR3;
      public uint TEMPERATUR4;
    }

    /// <summary>
    /// PW1ST_UP and PW1ST_DOWN repeat in ACAM_US_PW1ST, and acam_config4 has the same uint type as
    /// ACAM_US_Config.config4.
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

    /// <summary>
    /// Carries only the two PW1ST values, which also appear in ACAM_US_TDC_UPDOWN_VALUES.
    /// </summary>
    public class ACAM_US_PW1ST
    {
      public uint PW1ST_UP;
      public uint PW1ST_DOWN;
    }


    /*-------------------------------------------------------------------------*/
    public class LCDData
    {
      /// <summary>
      /// deviceLoops is two-dimensional and null until assigned, unlike the one-dimensional static
      /// deviceloopsSS2_US with its two elements.
      /// </summary>
      public int[,] deviceLoops;

      //default-konstruktor
      public LCDData() { }
    }


    /*-------------------------------------------------------------------------*/
    public class OtherData
    {
      /// <summary>
      /// ArticleNo is a uint, so it holds 0 to 4294967295.
      /// </summary>
      public uint ArticleNo;			/* Artikelnummer */
      public ushort SetupVersion;		/* Setup-Version */
      /// <summary>
      /// SetupChecked defaults to false on a new OtherData, so a fresh setup counts as unchecked
      /// until code sets it.
      /// </summary>
      public bool SetupChecked;		/* Setup auf Vollstaendigkeit geprueft!*/
      public ushort Qp;				/* Bemessungsdurchfluss */
      //default-konstruktor
      public OtherData() { }
    }


    /*-------------------------------------------------------------------------*/
    public class SetupData : TalleRa.Ralbevel_Devices.DeviceDefinitions.DD_SS2_MID.SetupData
    {


      // Boot-Parameter anzeigen/bearbeiten
      public BootData boot;
      // Kalibrierdaten anzeigen/bearbeiten
      public DeviceData1 cali1;
      // Kalibrierdaten anzeigen/bearbeiten
      public DeviceData2 cali2;
      // Geräteparameter anzeigen/bearbeiten
      public DevParData devParam;
      // Sonstiges/Artikelnummer
      public OtherData other;
      // Acam Messrohr Abgleich - Speicherung
      public ACAM_US_Config acam_us_config;



      /// <summary>
      /// The base DD_SS2_MID.SetupData constructor runs before this body. The base class is written
      /// with its full name because the plain name SetupData would refer to the class being
      /// declared.
      /// </summary>
      public SetupData()
      {
        // After this constructor each of the six parts is non-null, but arrays inside them, such
        // as DevParData.IdentificationNumber, are still null.
        boot = new DD_SS2U.BootData();
        cali1 = new DD_SS2U.DeviceData1();
        cali2 = new DD_SS2U.DeviceData2();
        devParam = new DD_SS2U.DevParData();
        other = new DD_SS2U.OtherData();
        // acam_us_config is built from the older ACAM_US_Config layout, not from
        // ACAM_US_Config_NEW.
        acam_us_config = new DD_SS2U.ACAM_US_Config();
      }
    }
    /*-------------------------------------------------------------------------*/
    //setup daten für print deviceConfig
    public class SetupLists
    {

      /// <summary>
      /// Display_Options maps a display item index to its text, as the //n markers in the
      /// constructor show.
      /// </summary>
      public List<string> Display_Options;

      /// <summary>
      /// ErrorDescription index n describes error bit n.
      /// </summary>
      public List<string> ErrorDescription;

      public List<string> TariffSettings;

      /// <summary>
      /// ImpulseValues and ImpulseUnits are separate lists with no link between them here.
      /// </summary>
      public List<string> ImpulseValues;

      public List<string> ImpulseUnits;

      public List<string> VolumeUnits;
      /// <summary>
      /// VolumeSettings has one row for each of the three VolumeUnits entries and four columns per
      /// row.
      /// </summary>
      public UInt16[,] VolumeSettings;

      public List<string> EnergyUnits;
      /// <summary>
      /// EnergySettings has six rows, matching the six EnergyUnits entries, with four columns each.
      /// </summary>
      public UInt16[,] EnergySettings;

      public List<string> FlowUnits;
      /// <summary>
      /// FlowSettings has six rows, matching the six FlowUnits entries, with four columns each.
      /// </summary>
      public UInt16[,] FlowSettings;

      public List<string> PowerUnits;
      /// <summary>
      /// PowerSettings has six rows, matching the six PowerUnits entries, with four columns each.
      /// </summary>
      public UInt16[,] PowerSettings;

      public List<string> kFactorMedium;
      /// <summary>
      /// kFactorMediumSettingsRL and kFactorMediumSettingsVL each have one row per kFactorMedium
      /// entry and twelve columns, which form six multiplier/exponent pairs.
      /// </summary>
      public Int16[,] kFactorMediumSettingsRL;

      public Int16[,] kFactorMediumSettingsVL;

      /// <summary>
      /// Each PCBSetup text starts with its 1-based number, so the entry at index i begins with i +
      /// 1.
      /// </summary>
      public List<string> PCBSetup;

      /// <summary>
      /// Every SetupLists instance builds its own lists and arrays, so changing one instance's
      /// tables leaves all others untouched.
      /// </summary>
      public SetupLists()
      {

        // Index 0 is a dash line and the other items run from index 1 to 47. Monatswert n sits at
        // index 23 + n, so Monatswert 1 is at 24 and Monatswert 18 at 41; inserting an entry
        // shifts every later index.
        this.Display_Options = new List<string>() { "--------------------------------------", //0
                                                     "Wärme-Energie/(Kälte-Energie)",
                                                     "Segment-Test",
                                                     "Volumen",
                                                     "aktueller Durchfluss",
                                                     "aktuelle Leistung",
                                                     "Temperatur Vorlauf",
                                                     "Temperatur Rücklauf",
                                                     "Temperatur-Differenz", //8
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
                                                     "Fehler-Code", //19
                                                     "Datum",
                                                     "Stichtag", //21
                                                     "Werte am letzten Stichtag", //22
                                                     "Werte am vorletzten Stichtag", //23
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
                                                     "Prüfzahl",
                                                     "Kälte-Energie(hochauflösend)"
                                                   };

        // Eight entries, one per bit of an 8-bit error value; each text names its own bit, so
        // reordering them would make position and text disagree.
        this.ErrorDescription = new List<string>() { "Bit 0: Error Short Fühler",
                                                     "Bit 1: Error Open Fühler",
                                                     "Bit 2: Timeout TDC (z.B. kein Wasser), Timeout Precounter",
                                                     "Bit 3: fehler Kommunikation ACAM",
                                                     "Bit 4: Reset",
                                                     "Bit 5: EEPROM defekt",
                                                     "Bit 6: Checksummenfehler",
                                                     "Bit 7: 8 Tage Fühlerfehler" };

        // Twelve conditions, with index 0 as "nicht definiert", so any valid index lies in 0 to
        // 11.
        this.TariffSettings = new List<string>() { "nicht definiert",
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


        // The values are display text that uses the German decimal comma ("2,5"), so parsing them
        // under an invariant or English culture would not yield 2.5.
        this.ImpulseValues = new List<string>() { "1", "2,5", "10", "25", "100", "250", "1000" };

        this.ImpulseUnits = new List<string>() { "Liter", "kWh", "keine" };

        this.VolumeUnits = new List<string>() { "0.001m³", "0.01m³", "0.1m³" };

        // The initializer declares the size [3, 4] explicitly, so adding or removing a row or
        // column without changing those sizes is a compile error.
        VolumeSettings = new ushort[3, 4] { { 1, 256, 19, 29200}, 
                                                { 1, 2560, 20, 25616},
                                                { 1, 25600, 21, 18448}};

        // Unit texts mix kWh, MWh and GJ; there are six of them, matching the six rows of
        // EnergySettings.
        this.EnergyUnits = new List<string>() { "0.1kWh", "1kWh", "0.001MWh", "0.01MWh", "0.001GJ", "0.01GJ" };

        // The [6, 4] size given in the initializer must agree with the rows listed.
        EnergySettings = new ushort[6, 4] { {1,	50,	5,	18446}, 
																	{1,	500,6,	14}, 
																	{1,	500,6,	29197}, 
																	{1,	5000,7,	25613}, 
																	{9,	1250,14,61952}, 
																	{9,	12500,15,58368}};


        this.FlowUnits = new List<string>() { "0.01l/h", "0.1l/h", "1l/h", "0.001m³/h", "0.01m³/h", "0.1m³/h" };

        // Each row keeps the four-column shape of the other settings tables, with one row per
        // FlowUnits entry.
        FlowSettings = new ushort[6, 4] {{1, 1,		57,	25704},
																 {1,10,		58,	18536},
																 {1,100, 59,	104},
																 {1,100,	59,	29272},
											 					 {1,1000,	60,	25688},
																 {1,10000,61,	18520}};


        this.PowerUnits = new List<string>() { "0.1W", "1W", "0.001kW", "0.01kW", "0.1kW", "1kW" };

        // The trailing commas inside rows such as {1, 10, 43, 4,} are legal C# and add no element,
        // so every row still has four columns.
        PowerSettings = new ushort[6, 4] {{1, 1,	42,	18436},
												  {1, 10,	43,	4,},
												  {1, 10,	43,	29190},
												  {1, 100,	44,	25606},
											 {1, 1000,45,	18438},
											 {1, 10000,46,  6,}};



        // Nine media, Wasser first, each paired by position with one row of the two kFactor
        // tables.
        this.kFactorMedium = new List<string>() { "Wasser", "Antif. L16", "Antif. L25", "Antif. L38", "Antif. L47", "Antif. N20", "Antif. N34", "Antif. N44", "Antif. N52" };

        kFactorMediumSettingsRL = new short[9, 12] {
																	/*mult.exp.*/		   {18743,  - 4, -28247, - 17, -31604, -24,	0,	- 4, -30863, - 17,	29023, -24,},		/*wasser*/
																								   {18384,  - 4,  21173, - 16,  21437, -23,	0,	- 4, -20132, - 16,  21657, -21,},	 /*L16*/
																								   {17984,  - 4, -25568, - 18, -18710, -24,  0,	- 4,  26495, - 17,  29942, -27,},	 /*L25*/
																								   {17360,  - 4, -28885, - 22, -21959, -23,  0,	- 4,  18859, - 16,  16779, -24,},	 /*L38*/
																								   {16640,  - 4,  22229, - 16, -18578, -22,  0,	- 4,  23782, - 18,  30728, -24,},	 /*L47*/
																								   {17824,  - 4,  22656, - 17, -21945, -22,	0,	- 4,  17437, - 17,  18698, -24,},	 /*N20*/
																								   {16688,  - 4,  22930, - 17, -29842, -23,	0,	- 4,  28904, - 16,  20331, -29,},	 /*N34*/
																								   {31552,  - 5,  26004, - 16, -27775, -22,	0,	- 4,  20608, - 15, -23201, -25,},  /*N44*/
																								   {30400,  - 5,  30540, - 17, -16664, -22,	0,	- 4,  28832, - 16,  30678, -25,},	 /*N52*/
																								};

        // Same layout and row order as kFactorMediumSettingsRL, supplying the flow-side set.
        kFactorMediumSettingsVL = new short[9, 12] {
																	/*mult.exp.*/		   {18733,  - 4, -19076, - 18,  24320, -24,	0, - 4, -26111, - 16, -25235, -24,},	/*wasser*/
																								   {18384,  - 4,  31392, - 17,  22064, -21,	0, - 4, -29310, - 17,  19807, -23,},	/*L16*/
																								   {17984,  - 4,	23143, - 17,  19257, -24,	0, - 4, -18863, - 18, -17112, -23,},	/*L25*/
																								   {17360,  - 4,  18910, - 16,  27357, -24,	0, - 4, -32110, - 22, -27248, -23,},	/*L38*/
																								   {16640,  - 4,  29468, - 16,  19544, -27,	0, - 4, -20696, - 20, -23015, -23,},	/*L47*/
																								   {17824,  - 4,  17020, - 18,  29687, -24,	0, - 4,  31583, - 17, -24692, -22,},	/*N20*/
																								   {16688,  - 4,  27062, - 16,  25363, -28,	0, - 4,  26614, - 17, -30317, -23,},	/*N34*/
																								   {31552,  - 5,  19992, - 15, -18474, -23,	0, - 4,  27236, - 16, -21438, -22,},  /*N44*/
																								   {30400,  - 5,  28629, - 16,  22670, -25,	0, - 4,  30946, - 17, -31326, -23,},	/*N52*/
																								};

        // The 48 entries form six blocks of eight: HM, CM and HCM without GJ, then again with GJ.
        // In each block four MBus entries come before four Funk entries, with L0 and L180
        // alternating.
        this.PCBSetup = new List<string>() { "1 HM L0 MBus",
                                             "2 HM L180 MBus",
                                             "3 HM L0 MBus",
                                             "4 HM L180 MBus",
                                             "5 HM L0 Funk",
                                             "6 HM L180 Funk",
                                             "7 HM L0 Funk",
                                             "8 HM L180 Funk",
                                             "9 CM L0 MBus",
                                             "10 CM L180 MBus",
                                             "11 CM L0 MBus",
                                             "12 CM L180 MBus",
                                             "13 CM L0 Funk",
                                             "14 CM L180 Funk",
                                             "15 CM L0 Funk",
                                             "16 CM L180 Funk",
                                             "17 HCM L0 MBus",
                                             "18 HCM L180 MBus",
                                             "19 HCM L0 MBus",
                                             "20 HCM L180 MBus",
                                             "21 HCM L0 Funk",
                                             "22 HCM L180 Funk",
                                             "23 HCM L0 Funk",
                                             "24 HCM L180 Funk",
                                             "25 HM L0 GJ MBus",
                                             "26 HM L180 GJ MBus",
                                             "27 HM L0 GJ MBus",
                                             "28 HM L180 GJ MBus",
                                             "29 HM L0 Funk GJ",
                                             "30 HM L180 Funk GJ",
                                             "31 HM L0 Funk GJ",
                                             "32 HM L180 Funk GJ",
                                             "33 CM L0 GJ MBus",
                                             "34 CM L180 GJ MBus",
                                             "35 CM L0 GJ MBus",
                                             "36 CM L180 GJ MBus",
                                             "37 CM L0 Funk GJ",
                                             "38 CM L180 Funk GJ",
                                             "39 CM L0 Funk GJ",
                                             "40 CM L180 Funk GJ",
                                             "41 HCM L0 GJ MBus",
                                             "42 HCM L180 GJ MBus",
                                             "43 HCM L0 GJ MBus",
                                             "44 HCM L180 GJ MBus",
                                             "45 HCM L0 Funk GJ",
                                             "46 HCM L180 Funk GJ",
                                             "47 HCM L0 Funk GJ",
                                             "48 HCM L180 Funk GJ"
                                           };

      }

    }


  }

}
