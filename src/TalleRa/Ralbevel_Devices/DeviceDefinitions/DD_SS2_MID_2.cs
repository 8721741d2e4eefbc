/*
 * Holds the data layout for the SS2_MID_2 device as public fields with no behaviour of their own.
 * It extends DD_SS2_MID and adds a version-error code of -1 with its text, a version register
 * length of 0, a static device name, and nested holders for boot values, two calibration blocks,
 * device parameters and other values. SetupData, derived from the base SetupData, creates one
 * instance of each holder in its constructor, so a caller fills and reads all of them through a
 * single object. SetupLists carries the selectable choices as German text lists, and each numeric
 * settings table (volume, energy, flow, power and the two k-factor tables) has exactly as many
 * rows as its matching name list, so a chosen list index can serve as the row index. In the fixed
 * lists, the index of an ErrorDescription entry equals the bit number it names, Display_Options
 * runs from index 0 to 50 as its inline markers count, and each PCBSetup entry's leading number is
 * its index plus one.
 */
namespace TalleRa.Ralbevel_Devices.DeviceDefinitions
{
    /// <summary>
    /// Rückgabeklasse für SS2_MID_2 Device. Über diese Klasse bekommt man die Daten,
    /// die der SS2_MID_2 zurück gibt. Dazu werden jeweils Arrays von dem Typ
    /// der zurückgegebenen Daten verwendet. Diese muss man durch den Benutzer auslesen.
    /// Welche Register man welchem gerät zuordnen kann findet man in der Gerätebeschreibung.
    /// </summary>
    public class DD_SS2_MID_2 : DD_SS2_MID
    {
        /// <summary>
        /// Version kann nicht ermittelt werden
        /// </summary>
        public const int VERR = -1;
        /// <summary>
        /// Länge der Versionsnummer-Register
        /// </summary>
        public const int VERRLength = 0;
        /// <summary>
        /// Fehler-Text für Fehlerhafte Version
        /// </summary>
        public const string VERRText = "Version kann nicht ermittelt werden";
     

        /// <summary>
        /// Gerätename
        /// </summary>
       public static string SS2_MID_2 = "SS2_MID_2";
       /// <summary>
       /// Public, static and not readonly, so a single array holding 3 and 16 is shared by every
       /// instance and by all code using this class. Any caller can replace the array or change an
       /// entry, and that change is seen everywhere at once, so treat it as read-only unless every
       /// user is meant to see the new values.
       /// </summary>
       public static int[] deviceloopsSS2_MID_2 = new int[] { 3, 16 };
       /// <summary>
       /// Get-Klasse für Boot-Daten.
       /// </summary>
       public class BootData
       {
           /// <summary>
           /// Sta_Secounds
           /// </summary>
           public uint Sta_Secounds;
           /// <summary>
           /// Vol_VolSum
           /// </summary>
           public ulong Vol_VolSum;
           /// <summary>
           /// Waerme_EnergSum
           /// </summary>
           public ulong Waerme_EnergSum;
           /// <summary>
           /// Kaelte_EnergSum
           /// </summary>
           public ulong Kaelte_EnergSum;
           /// <summary>
           /// DaysSinceCal
           /// </summary>
           public ushort DaysSinceCal;
           /// <summary>
           /// MBusOptoCount
           /// </summary>
           public ushort MBusOptoCount;
           /// <summary>
           /// Boot_LockDate
           /// </summary>
           public uint Boot_LockDate;
           /// <summary>
           /// Boot_CheckSum
           /// </summary>
           public ushort Boot_CheckSum;
       }
       /// <summary>
       /// Get-Klasse für Aggregateparameter
       /// </summary>
       public class DeviceData1
       {
           /// <summary>
           /// tf_exp0
           /// </summary>
           public sbyte tf_exp0;
           /// <summary>
           /// tf_exp1
           /// </summary>
           public sbyte tf_exp1;
           /// <summary>
           /// tf_exp2
           /// </summary>
           public sbyte tf_exp2;
           /// <summary>
           /// tf_exp3
           /// </summary>
           public sbyte tf_exp3;
           /// <summary>
           /// tf_exp4
           /// </summary>
           public sbyte tf_exp4;
           /// <summary>
           /// tf_exp5
           /// </summary>
           public sbyte tf_exp5;
           /// <summary>
           /// tf_man0
           /// </summary>
           public short tf_man0;
           /// <summary>
           /// tf_man1
           /// </summary>
           public short tf_man1;
           /// <summary>
           /// tf_man2
           /// </summary>
           public short tf_man2;
           /// <summary>
           /// tf_man3
           /// </summary>
           public short tf_man3;
           /// <summary>
           /// tf_man4
           /// </summary>
           public short tf_man4;
           /// <summary>
           /// tf_man5
           /// </summary>
           public short tf_man5;
           /// <summary>
           /// V_Rref_man
           /// </summary>
           public short V_Rref_man;
           /// <summary>
           /// V_adc_man
           /// </summary>
           public ushort V_adc_man;
           /// <summary>
           /// O_Rref_exp_minus_V_Rref_exp
           /// </summary>
           public sbyte O_Rref_exp_minus_V_Rref_exp;
           /// <summary>
           /// V_adc_exp
           /// </summary>
           public sbyte V_adc_exp;
           /// <summary>
           /// O_Rref_man
           /// </summary>
           public ushort O_Rref_man;
           /// <summary>
           /// kf_rl_man0
           /// </summary>
           public short kf_rl_man0;
           /// <summary>
           /// kf_rl_man1
           /// </summary>
           public short kf_rl_man1;
           /// <summary>
           /// kf_rl_man2
           /// </summary>
           public short kf_rl_man2;
           /// <summary>
           /// kf_rl_man3
           /// </summary>
           public short kf_rl_man3;
           /// <summary>
           /// kf_rl_man4
           /// </summary>
           public short kf_rl_man4;
           /// <summary>
           /// kf_rl_man5
           /// </summary>
           public short kf_rl_man5;
           /// <summary>
           /// kf_rl_exp0
           /// </summary>
           public sbyte kf_rl_exp0;
           /// <summary>
           /// kf_rl_exp1
           /// </summary>
           public sbyte kf_rl_exp1;
           /// <summary>
           /// kf_rl_exp2
           /// </summary>
           public sbyte kf_rl_exp2;
           /// <summary>
           /// kf_rl_exp3
           /// </summary>
           public sbyte kf_rl_exp3;
           /// <summary>
           /// kf_rl_exp4
           /// </summary>
           public sbyte kf_rl_exp4;
           /// <summary>
           /// kf_rl_exp5
           /// </summary>
           public sbyte kf_rl_exp5;
           /// <summary>
           /// kf_vl_man0
           /// </summary>
           public short kf_vl_man0;
           /// <summary>
           /// kf_vl_man1
           /// </summary>
           public short kf_vl_man1;
           /// <summary>
           /// kf_vl_man2
           /// </summary>
           public short kf_vl_man2;
           /// <summary>
           /// kf_vl_man3
           /// </summary>
           public short kf_vl_man3;
           /// <summary>
           /// kf_vl_man4
           /// </summary>
           public short kf_vl_man4;
           /// <summary>
           /// kf_vl_man5
           /// </summary>
           public short kf_vl_man5;
           /// <summary>
           /// kf_vl_exp0
           /// </summary>
           public sbyte kf_vl_exp0;
           /// <summary>
           /// kf_vl_exp1
           /// </summary>
           public sbyte kf_vl_exp1;
           /// <summary>
           /// kf_vl_exp2
           /// </summary>
           public sbyte kf_vl_exp2;
           /// <summary>
           /// kf_vl_exp3
           /// </summary>
           public sbyte kf_vl_exp3;
           /// <summary>
           /// kf_vl_exp4
           /// </summary>
           public sbyte kf_vl_exp4;
           /// <summary>
           /// kf_vl_exp5
           /// </summary>
           public sbyte kf_vl_exp5;
           /// <summary>
           /// NLCDVolume
           /// </summary>
           public byte NLCDVolume;
           /// <summary>
           /// NLCDEnergy
           /// </summary>
           public byte NLCDEnergy;
           /// <summary>
           /// NLCDFlow
           /// </summary>
           public byte NLCDFlow;
           /// <summary>
           /// NLCDPower
           /// </summary>
           public byte NLCDPower;
           /// <summary>
           /// DLCDVolume
           /// </summary>
           public ushort DLCDVolume;
           /// <summary>
           /// DLCDEnergy
           /// </summary>
           public ushort DLCDEnergy;
           /// <summary>
           /// DLCDFlow
           /// </summary>
           public ushort DLCDFlow;
           /// <summary>
           /// DLCDPower
           /// </summary>
           public ushort DLCDPower;
           /// <summary>
           /// VIFVolume
           /// </summary>
           public ushort VIFVolume;
           /// <summary>
           /// VIFEnergy
           /// </summary>
           public ushort VIFEnergy;
           /// <summary>
           /// VIFFlow
           /// </summary>
           public ushort VIFFlow;
           /// <summary>
           /// VIFPower
           /// </summary>
           public ushort VIFPower;
           /// <summary>
           /// IconsVolume
           /// </summary>
           public ushort IconsVolume;
           /// <summary>
           /// IconsEnergy
           /// </summary>
           public ushort IconsEnergy;
           /// <summary>
           /// IconsFlow
           /// </summary>
           public ushort IconsFlow;
           /// <summary>
           /// IconsPower
           /// </summary>
           public ushort IconsPower;
           /// <summary>
           /// IWRT_Man
           /// </summary>
           public ushort IWRT_Man;
           /// <summary>
           /// IWRT_Exp
           /// </summary>
           public sbyte IWRT_Exp;
           /// <summary>
           /// TWake
           /// </summary>
           public byte TWake;
           /// <summary>
           /// sif_offset
           /// </summary>
           public byte sif_offset;
           /// <summary>
           /// IWRT_Man2
           /// </summary>
           public ushort IWRT_Man2;
           /// <summary>
           /// IWRT_Exp2
           /// </summary>
           public sbyte IWRT_Exp2;
       }
       /// <summary>
       /// Get-Klasse für Gerätewerte2.
       /// </summary>
       public class DeviceData2
       {
           /// <summary>
           /// Seriennummer
           /// </summary>
           public uint SerialNo;
           /// <summary>
           /// TWake_Calibration
           /// </summary>
           public byte TWake_Calibration;
           /// <summary>
           /// LCD_Opto_Reset
           /// </summary>
           public byte LCD_Opto_Reset;
           /// <summary>
           /// PulseDevider
           /// </summary>
           public ushort PulseDevider;
           /// <summary>
           /// Config
           /// </summary>
           public ushort Config;
           /// <summary>
           /// MinimumDT
           /// </summary>
           public ushort MinimumDT;
           /// <summary>
           /// SIFStartLevel
           /// </summary>
           public ushort SIFStartLevel;
           /// <summary>
           /// OptoCredit
           /// </summary>
           public byte OptoCredit;
           /// <summary>
           /// SensorChangedLevel
           /// </summary>
           public byte SensorChangedLevel;
           /// <summary>
           /// FlowWrongDirectionLevel
           /// </summary>
           public ushort FlowWrongDirectionLevel;
       }
       /// <summary>
       /// Get-Klasse für Gerätewerte3.
       /// </summary>
       public class DevParData
       {
           /// <summary>
           /// OptoPurse
           /// </summary>
           public ushort OptoPurse;
           /// <summary>
           /// MBu_Adress
           /// </summary>
           public byte MBu_Adress;
           /// <summary>
           /// Config_RAM
           /// </summary>
           public byte Config_RAM;
           /// <summary>
           /// NextBillingDate
           /// </summary>
           public short NextBillingDate;
           /// <summary>
           /// IdentificationNumber
           /// </summary>
           public byte[] IdentificationNumber; // 04
           /// <summary>
           /// ManufacturerCode
           /// </summary>
           public byte[] ManufacturerCode;     // 02
           /// <summary>
           /// MeterVersionNumber
           /// </summary>
           public byte MeterVersionNumber;
           /// <summary>
           /// MediumCode
           /// </summary>
           public byte MediumCode;
           /// <summary>
           /// DevPar_CheckSum
           /// </summary>
           public ushort DevPar_CheckSum;
           /// <summary>
           /// TAR_Option1
           /// </summary>
           public byte TAR_Option1;
           /// <summary>
           /// TAR_Option2
           /// </summary>
           public byte TAR_Option2;
           /// <summary>
           /// TAR_Level1
           /// </summary>
           public ushort TAR_Level1;
           /// <summary>
           /// TAR_Level2
           /// </summary>
           public ushort TAR_Level2;
           /// <summary>
           /// IMP_IWRT1
           /// </summary>
           public byte IMP_IWRT1;
           /// <summary>
           /// IMP_Unit1
           /// </summary>
           public byte IMP_Unit1;
           /// <summary>
           /// IMP_IWRT2
           /// </summary>
           public byte IMP_IWRT2;
           /// <summary>
           /// IMP_Unit2
           /// </summary>
           public byte IMP_Unit2;
       }
       /// <summary>
       /// Get-Klasse für einstellbare Daten
       /// </summary>
       public class LCDData
       {
           /// <summary>
           /// Declared without an initializer, so it stays null until a caller assigns a
           /// two-dimensional array whose size the caller picks. SetupData below creates no
           /// LCDData, so nothing in this file allocates one or fills this field; check for null
           /// before indexing it.
           /// </summary>
           public int[,] deviceLoops;

       }
       /// <summary>
       /// Get-Klasse für einstellbare Daten
       /// </summary>
       public class OtherData
       {
           /// <summary>
           /// ArticleNo
           /// </summary>
           public uint ArticleNo;
           /// <summary>
           /// SetupVersion
           /// </summary>
           public ushort SetupVersion;
           /// <summary>
           /// SetupChecked
           /// </summary>
           public bool SetupChecked;
       }
       /// <summary>
       /// Get-Klasse für einstellbare Daten
       /// </summary>
       public class SetupData :  DD_SS2_MID.SetupData
       {
           /// <summary>
           /// boot
           /// </summary>
           public BootData boot;
           /// <summary>
           /// DeviceData1
           /// </summary>
           public DeviceData1 cali1;
           /// <summary>
           /// DeviceData2
           /// </summary>
           public DeviceData2 cali2;
           /// <summary>
           /// Device Param
           /// </summary>
           public DevParData devParam;
           /// <summary>
           /// Others
           /// </summary>
           public OtherData other;
           /// <summary>
           /// Inittialisiere Klasse
           /// </summary>
           public SetupData()
           {
               // Every nested holder is created up front so callers can write a field such as
               // boot.Sta_Secounds directly, without a null check or their own allocation. The
               // base DD_SS2_MID.SetupData constructor has already run when these lines execute,
               // so anything it sets up is in place first.
               boot = new BootData();
               // DeviceData1 has only value-type fields, so a fresh instance starts with every
               // mantissa, exponent and display setting at zero until values are written into it.
               cali1 = new DeviceData1();
               // DeviceData2 also has only value-type fields, so SerialNo, Config and the level
               // values all start at 0, which a reader cannot tell apart from a real zero sent by
               // the device.
               cali2 = new DeviceData2();
               // Only the value fields of DevParData start at zero: IdentificationNumber and
               // ManufacturerCode are arrays and stay null after this constructor, so code that
               // fills or reads them must assign arrays first. The trailing 04 and 02 beside those
               // fields are the only size hints, and nothing here enforces them.
               devParam = new DevParData();
               // OtherData starts with ArticleNo and SetupVersion at 0 and SetupChecked at false,
               // so a new SetupData always counts as unchecked until a caller sets that flag.
               other = new OtherData();
           }
       }
       /// <summary>
       /// Get-Klasse für einstellbare Daten
       /// </summary>
       public class SetupLists
       {
           /// <summary>
           /// Display_Options
           /// </summary>
           public System.Collections.Generic.List<string> Display_Options = new System.Collections.Generic.List<string>
               {                     "--------------------------------------",
                                      "Wärme-Energie/(Kälte-Energie)",
                                      "Segment-Test",
                                      "Volumen",
                                      "aktueller Durchfluss",
                                      "aktuelle Leistung",          // 05
                                      "Temperatur Vorlauf",
                                      "Temperatur Rücklauf",
                                      "Temperatur-Differenz",
                                      "Wärme-Energie(hochauflösend)",
                                      "Volumen(hochauflösend)",     // 10
                                      "Seriennummer",
                                      "Identifikations-Nummer",   
                                      "M-Bus-Adresse",
                                      "Artikel-Nummer",
                                      "Fühler-Art / Einbaulage",    // 15
                                      "Software-Version",
                                      "Impulswertigkeit",
                                      "Betriebstage",
                                      "Fehler-Code",
                                      "Datum",                      // 20
                                      "Stichtag",          
                                      "Werte am letzten Stichtag",
                                      "Werte am vorletzten Stichtag",           
                                      "Monatswert 1",               
                                      "Monatswert 2",               // 25
                                      "Monatswert 3",               
                                      "Monatswert 4",
                                      "Monatswert 5",               
                                      "Monatswert 6",
                                      "Monatswert 7",               // 30
                                      "Monatswert 8",               
                                      "Monatswert 9",               
                                      "Monatswert 10",              
                                      "Monatswert 11",              // 35
                                      "Monatswert 12",              
                                      "Monatswert 13",              
                                      "Monatswert 14",              
                                      "Monatswert 15",              
                                      "Monatswert 16",              // 40
                                      "Monatswert 17",              
                                      "Monatswert 18",              
                                      "maximaler Durchfluss",       
                                      "maximale Leistung",          
                                      "Tarifregister 1",            // 45
                                      "Tarifregister 2",            
                                      "Impulszähler 1",             
                                      "Impulszähler 2",             
                                      "Prüfzahl",                   
                                      "Kälte-Energie(hochauflösend)"// 50
                                      
               };
           /// <summary>
           /// ErrorDescription
           /// </summary>
           public System.Collections.Generic.List<string> ErrorDescription = new System.Collections.Generic.List<string>
               {
                                       "Bit 0: VL-Fühler defekt",
                                       "Bit 1: RL-Fühler defekt",
                                       "Bit 2: REF-Fühler defekt",
                                       "Bit 3: Spule defekt",
                                       "Bit 4: Reset",
                                       "Bit 5: EEPROM defekt",
                                       "Bit 6: Checksummenfehler",
                                       "Bit 7: 8 Tage Fühlerfehler"
               };
           /// <summary>
           /// TariffSettings
           /// </summary>
           public System.Collections.Generic.List<string> TariffSettings = new System.Collections.Generic.List<string>
               {
                                      "nicht definiert",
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
           /// <summary>
           /// ImpulseValues
           /// </summary>
           public System.Collections.Generic.List<string> ImpulseValues = new System.Collections.Generic.List<string>
               {
                                        "1",
                                        "2,5",
                                        "10",
                                        "25",
                                        "100",
                                        "250",
                                        "1000"
               };
           /// <summary>
           /// ImpulseUnit
           /// </summary>
           public System.Collections.Generic.List<string> ImpulseUnits = new System.Collections.Generic.List<string>
               {
                                        "Liter",
                                        "kWh",
                                        "keine"
               };
           /// <summary>
           /// VolumeUnits
           /// </summary>
           public System.Collections.Generic.List<string> VolumeUnits = new System.Collections.Generic.List<string>
               {
                                        "0.001m³",
                                        "0.01m³",
                                        "0.1m³"
               };
           /// <summary>
           /// VolumeSettings
           /// </summary>
           public ushort[,] VolumeSettings = new ushort[3, 4]{
                                                        {   1,    256,  19,  29200} ,
                                                        {   1,   2560,  20,  25616} ,
                                                        {   1,  25600,  21,  18448} 
                                                        };
           /// <summary>
           /// EnergyUnits
           /// </summary>
           public System.Collections.Generic.List<string> EnergyUnits = new System.Collections.Generic.List<string>
               {
                                        "0.1kWh",
                                        "1kWh",
                                        "0.001MWh",
                                        "0.01MWh",
                                        "0.001GJ",
                                        "0.01GJ"
               };
           /// <summary>
           /// EnergySettings
           /// </summary>
           public ushort[,] EnergySettings = new ushort[6, 4]{
                                                        {   1,     50,   5,  18446} ,
                                                        {   1,    500,   6,     14} ,
                                                        {   1,    500,   6,  29197} ,
                                                        {   1,   5000,   7,  25613} ,
                                                        {   9,   1250,  14,  61952} ,
                                                        {   9,  12500,  15,  58368} 
                                                        };

           /// <summary>
           /// FlowUnits
           /// </summary>
           public System.Collections.Generic.List<string> FlowUnits = new System.Collections.Generic.List<string>
               {
                                        "0.01l/h",
                                        "0.1l/h",
                                        "1l/h",
                                        "0.001m³/h",
                                        "0.01m³/h",
                                        "0.1m³/h"
               };
           /// <summary>
           /// FlowSettings
           /// </summary>
           public ushort[,] FlowSettings = new ushort[6, 4]{
                                                        {   1,      1,  57, 25704} ,
                                                        {   1,     10,  58, 18536} ,
                                                        {   1,    100,  59,   104} ,
                                                        {   1,    100,  59, 29272} ,
                                                        {   1,   1000,  60, 25688} ,
                                                        {   1,  10000,  61, 18520} 
                                                        };


           /// <summary>
           /// PowerUnits
           /// </summary>
           public System.Collections.Generic.List<string> PowerUnits = new System.Collections.Generic.List<string>
               {
                                        "0.1W",
                                        "1W",
                                        "0.001kW",
                                        "0.01kW",
                                        "0.1kW",
                                        "1kW"
               };
           /// <summary>
           /// PowerSettings
           /// </summary>
           public ushort[,] PowerSettings = new ushort[6, 4]{
                                                        {   1,     1,  42, 18436} ,
                                                        {   1,    10,  43,     4} ,
                                                        {   1,    10,  43, 29190} ,
                                                        {   1,   100,  44, 25606} ,
                                                        {   1,  1000,  45, 18438} ,
                                                        {   1, 10000,  46,     6} 
                                                        };



           /// <summary>
           /// kFactorMedium
           /// </summary>
           public System.Collections.Generic.List<string> kFactorMedium = new System.Collections.Generic.List<string>
               {
                                        "Wasser",
                                        "Antif. L16", 
                                        "Antif. L25",
                                        "Antif. L38",
                                        "Antif. L47",
                                        "Antif. N20",
                                        "Antif. N34",
                                        "Antif. N44",
                                        "Antif. N52"
               };
           /// <summary>
           /// kFactorSettings
           /// </summary>
           public short[,] kFactorMediumSettingsRL = new short[9, 12]{
                                                      { 18743,-4, -28247,-17, -31604, -24,    0,  -4,   -30863,-17,    29023, -24 },
                                                      { 18384,-4,  21173,-16,  21437, -23,    0,  -4,   -20132,-16,    21657, -21 },
                                                      { 17984,-4, -25568,-18, -18710, -24,    0,  -4,    26495,-17,    29942, -27 },
                                                      { 17360,-4, -28885,-22, -21959, -23,    0,  -4,    18859,-16,    16779, -24 },
                                                      { 16640,-4,  22229,-16, -18578, -22,    0,  -4,    23782,-18,    30728, -24 },
                                                      { 17824,-4,  22656,-17, -21945, -22,    0,  -4,    17437,-17,    18698, -24 },
                                                      { 16688,-4,  22930,-17, -29842, -23,    0,  -4,    28904,-16,    20331, -29 },
                                                      { 31552,-5,  26004,-16, -27775, -22,    0,  -4,    20608,-15,   -23201, -25 },
                                                      { 30400,-5,  30540,-17, -16664, -22,    0,  -4,    28832,-16,    30678, -25 } };
           /// <summary>
           /// Same shape as kFactorMediumSettingsRL above: nine rows, matching the nine
           /// kFactorMedium names, and twelve shorts per row, laid out as six pairs whose second
           /// value always lies between -28 and -4 and so fits in an sbyte. DeviceData1 likewise
           /// has six kf_vl_man short fields and six kf_vl_exp sbyte fields. The fourth pair is 0,
           /// -4 in every row of both tables, and the first value of each row is the same as in the
           /// RL table except in row 0, where it is 18733 here and 18743 there.
           /// </summary>
           public short[,] kFactorMediumSettingsVL = new short[9, 12]{
                                                      {18733,-4,  -19076,-18, 24320, -24,    0,  -4,    -26111,-16,  -25235, -24 },
                                                      {18384,-4,   31392,-17, 22064, -21,    0,  -4,    -29310,-17,   19807, -23 },
                                                      {17984,-4,   23143,-17, 19257, -24,    0,  -4,    -18863,-18,  -17112, -23 },
                                                      {17360,-4,   18910,-16, 27357, -24,    0,  -4,    -32110,-22,  -27248, -23 },
                                                      {16640,-4,   29468,-16, 19544, -27,    0,  -4,    -20696,-20,  -23015, -23 },
                                                      {17824,-4,   17020,-18, 29687, -24,    0,  -4,     31583,-17,  -24692, -22 },
                                                      {16688,-4,   27062,-16, 25363, -28,    0,  -4,     26614,-17,  -30317, -23 },
                                                      {31552,-5,   19992,-15,-18474, -23,    0,  -4,     27236,-16,  -21438, -22 },
                                                      {30400,-5,   28629,-16, 22670, -25,    0,  -4,     30946,-17,  -31326, -23 } };
           /// <summary>
           /// PCBSetup
           /// </summary>
           public System.Collections.Generic.List<string> PCBSetup = new System.Collections.Generic.List<string>
               {
                                      "1 HM L0" ,
                                      "2 HM L180" ,
                                      "3 HM L0 2IE" ,
                                      "4 HM L180 2IE" ,
                                      "5 HM L0 MBus" ,
                                      "6 HM L180 MBus" ,
                                      "7 HM L0 2IE MBus" ,
                                      "8 HM L180 2IE MBus" ,
                                      "9 CM L0" ,
                                      "10 CM L180" ,
                                      "11 CM L0 2IE" ,
                                      "12 CM L180 2IE" ,
                                      "13 CM L0 MBus" ,
                                      "14 CM L180 MBus" ,
                                      "15 CM L0 2IE MBus" ,
                                      "16 CM L180 2IE MBus" ,
                                      "17 HCM L0" ,
                                      "18 HCM L180" ,
                                      "19 HCM L0 2IE" ,
                                      "20 HCM L180 2IE" ,
                                      "21 HCM L0 MBus" ,
                                      "22 HCM L180 MBus" ,
                                      "23 HCM L0 2IE MBus" ,
                                      "24 HCM L180 2IE MBus"
                                      };
       }
   }
}
