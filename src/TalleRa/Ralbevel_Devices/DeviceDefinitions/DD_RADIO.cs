/*
 * Holds the data shapes and fixed choice lists used to configure a radio module. It has command
 * and telegram constants, value-type structs for parameter sets, schedules and saved setups, and a
 * SetupLists class whose constructor fills display strings plus matching lists of second counts.
 * Nothing here talks to a device; the types only hold values. The byte positions written beside
 * RadioParameterData are comments and are not enforced by any layout. Many lists line up by
 * position: in the interval lists the label at index i and the number at index i are the same
 * choice, and in most other lists the index equals the number written in the entry.
 */
using System;
using System.Collections.Generic;

namespace TalleRa.Ralbevel_Devices.DeviceDefinitions
{
    /// <summary>
    /// DD_RADIO has no fields or methods of its own, only constants and nested types, so everything
    /// is reached through the class name, for example DD_RADIO.SetupLists.
    /// </summary>
    public class DD_RADIO
    {
        /// <summary>
        /// RADIO_V1 and RADIO_V2 are the two distinct values 0 and 1. Like every const here, they
        /// are copied into calling code at compile time, so changing a value only takes effect in
        /// callers after they are rebuilt.
        /// </summary>
        public const int RADIO_V1 = 0;
        public const int RADIO_V2 = 1;

        /// <summary>
        /// The command values 0 to 5 equal the leading numbers of the first six radio_commands
        /// entries built in SetupLists, for example 2 is "2 = Reload Config". The
        /// radio_commands_fam list numbers its commands differently.
        /// </summary>
        public const byte RADIO_OFF = 0;
        public const byte RADIO_ON = 1;
        public const byte RELOAD_CONFIG = 2;
        public const byte SEND_RADIOTELEGRAMM = 3;
        public const byte SLEEP_MODE = 4;
        public const byte SEND_AMBERVERSION = 5;
        /// <summary>
        /// SEND_E5 is 229, which lies outside the 0 to 18 numbers used by both command lists, so it
        /// never matches one of their entries.
        /// </summary>
        public const byte SEND_E5 = 229;

        /// <summary>
        /// Three distinct telegram states, 0, 1 and 2; any int outside these is not one of them.
        /// </summary>
        public const int TELEGRAM_OPEN = 0;
        public const int TELEGRAM_ENCRYPTED = 1;
        public const int TELEGRAM_DECRYPTED = 2;

        /// <summary>
        /// The ranges in the trailing comments are not checked anywhere in the struct. A default
        /// instance holds 0 in every number, false in enableAES and null in AESSchluessel, so
        /// RalbevelModi, RadioMode, RadioChannel and both intervals start below their stated lower
        /// bound of 1.
        /// </summary>
        public struct RadioParameterV1
        {            //ES_Setting:			Daten:
            public UInt16 RalbevelModi;                  /* 1 - 16        User defined Mode Selection */
            public byte RadioMode;                        /* 1 - 15        Radio Mode */
            public byte RadioChannel;                     /* 1 - 12        Radio Channel */
            public byte PowerMode;                        /* 0 - 15        user defined mode */
            /// <summary>
            /// Both intervals are seconds according to their comments, and UInt32 allows values up
            /// to 4294967295.
            /// </summary>
            public UInt32 IntervalSendRadioTelegram;      /* 1 - ... Sekunden   Interval zum Senden des Radio Signal || */
            public UInt32 IntervalreadMbusTelegram;       /* 1 - ... Sekunden   Interval zum Lesen von mbus Geräten || */
            public bool enableAES;
            /// <summary>
            /// AESSchluessel is an array reference inside a struct. Copying the struct copies only
            /// the reference, so both copies share and change the same key bytes. The type does not
            /// fix the array's length.
            /// </summary>
            public Byte[] AESSchluessel;
        };
        /// <summary>
        /// The same default rule applies here: all fields start at 0, false or null. The fields
        /// without range comments, dayofweek through Telegrammtype, are plain bytes from 0 to 255.
        /// </summary>
        public struct RadioParameterV2
        {           //ES_Setting:			Daten:
            public byte RadioMode;                        /* 0 - 8          Radio Mode */
            public byte PowerMode;                        /* 0 - 4          user defined mode */
            public byte deviceType;                       /* 0 - 23         radio device type */
            public byte frequenz;                         /* 0 - 3          868 MHz */
            public bool enableAES;
            /// <summary>
            /// As in RadioParameterV1, copying the struct shares this array instead of copying the
            /// key bytes.
            /// </summary>
            public Byte[] AESSchluessel;
            public UInt32 IntervalreadMbusTelegram;       /* 1 - ... Sekunden   Interval zum Lesen von mbus Geräten || */
            public byte dayofweek;
            public byte sendWeek;
            public byte sendMonth;
            public byte startSending;
            public byte stopSending;
            public byte intervallNormalerModus;
            public byte intervallSchnellerModus;
            public byte Telegrammtype;
        }
        /// <summary>
        /// The comments map each field to a device byte (Byte 9 onward) and to a slot in a Data
        /// array. The struct declares no layout and holds an array reference, so its memory does
        /// not form that byte sequence. Turning it into those bytes means placing each field at its
        /// listed slot.
        /// </summary>
        public struct RadioParameterData
        {            //ES_Setting:			Daten:
            public byte u8HfInfoConfigByte;               /* Byte 9:   HF_Info_Config                 Data[0] */
            public byte u8HfOnOffTime;                    /* Byte 10:  HF_On_Off_Time                 Data[1] */
            public byte u8HfWeekOnOff;                    /* Byte 11:  HF_Week_On_Off                 Data[2] */
            /// <summary>
            /// Each ushort field covers two Data slots, for example Data[3-4] here. The comments do
            /// not state the byte order.
            /// </summary>
            public ushort u16HfRapidSlowWeeks;            /* Byte 12,13:  HF_Rapid_Slow_Weeks         Data[3-4] */
            public ushort u16HfInterval;                  /* Byte 14,15:  HF_Interval                 Data[5-6] */
            public byte u8HfControl;                      /* Byte 16:     HF_Control                  Data[7]*/
            public byte u8HfRadioMode;                    /* Byte 17:     HF_Radio_Mode               Data[8] */
            public ushort u16HfStartDate;                 /* Byte 18,19:  HF_Start_Date               Data[9-10] */
            /// <summary>
            /// The key spans Data[11-26], which is 16 slots, or 128 bits. The array length is still
            /// not fixed by the type, and a default instance holds null here.
            /// </summary>
            public byte[] u128HfAESKey;                   /* Byte 20-35:  HF_AES_Key                  Data[11-26] */
            public byte u8HfPowerFrequency;               /* Byte 36:                                 Data[27] */
            public byte u8HfTelegramsPerDay;              /* Byte 37:                                 Data[28] */
            public ushort u16HfReceiveOnTime;             /* Byte 38-39:  HF_Receive_On_Time          Data[29-30] */
            public uint u32HfStochastic;                  /* Byte 44-47:  Stochastic                  Data[36-40]*/
        }
        /// <summary>
        /// Every Nullable&lt;bool&gt; here has three states: true, false and null for "not set". A
        /// default instance has all 23 flags null (7 days, 12 months, 4 weeks), so readers need
        /// HasValue or GetValueOrDefault before treating a flag as a bool.
        /// </summary>
        public struct DayWeekSettings
        {
            public Nullable<bool> Monday;
            public Nullable<bool> Tuesday;
            public Nullable<bool> Wednesday;
            public Nullable<bool> Thursday;
            public Nullable<bool> Friday;
            public Nullable<bool> Saturday;
            public Nullable<bool> Sunday;

            public Nullable<bool> January;
            public Nullable<bool> February;
            public Nullable<bool> March;
            public Nullable<bool> April;
            public Nullable<bool> May;
            public Nullable<bool> June;
            public Nullable<bool> July;
            public Nullable<bool> August;
            public Nullable<bool> September;
            public Nullable<bool> October;
            public Nullable<bool> November;
            public Nullable<bool> December;

            /// <summary>
            /// Only four week flags exist, week1 to week4.
            /// </summary>
            public Nullable<bool> week1;
            public Nullable<bool> week2;
            public Nullable<bool> week3;
            public Nullable<bool> week4;
        }
        /// <summary>
        /// These are plain ints with no units or range checks, and a default instance holds zero in
        /// all four.
        /// </summary>
        public struct Timesetting
        {
            public int ontime;
            public int offtime;
            public int normalintervall;
            public int rapidintervall;
        }
        /// <summary>
        /// The flags follow the same three-state rule, and RadioOnDate is null when no date is set.
        /// RadioMode, TelegramType and Sendpower are unchecked ints that start at 0. AES_KEY starts
        /// null and no format is enforced on it.
        /// </summary>
        public struct Radiosettings
        {
            public Nullable<bool> Radion;
            public Nullable<bool> AESon;
            public Nullable<bool> HeatColdMeter;
            public Nullable<bool> ImpulseInputs;
            public Nullable<bool> CompactTelegram;
            public Nullable<System.DateTime> RadioOnDate;
            public int RadioMode;
            public int TelegramType;
            public int Sendpower;
            public string AES_KEY;
        }
        /// <summary>
        /// The three settings structs are stored inline, so assigning a RadioSetupOne copies all of
        /// them by value. A copy read from a List&lt;RadioSetupOne&gt; does not update the list
        /// when changed; it has to be written back by index.
        /// </summary>
        public struct RadioSetupOne
        {
            public string setupName;
            public Timesetting timeSetting;
            public DayWeekSettings dayweekSetting;
            public Radiosettings radioSettings;
        }
        public class RadioSetups
        {
            /// <summary>
            /// RadioSetups has no constructor, so rSetups is null until a caller assigns a list;
            /// calling Add before that throws NullReferenceException.
            /// </summary>
            public List<RadioSetupOne> rSetups;
        }
        /// <summary>
        /// A plain result holder: the power budget and the interval each appear as text and as a
        /// number, and nothing keeps each pair in agreement.
        /// </summary>
        public class CheckRadioSetup
        {
            public bool maxTelegramm;
            public string powerBudget;
            public double powerBudgetNumber;
            public string intervallText;
            /// <summary>
            /// The seconds lists in SetupLists are List&lt;int&gt;, while this field is uint, so
            /// moving a value across needs a cast.
            /// </summary>
            public uint intervallSekunden;
        }
        /// <summary>
        /// Each SetupLists instance builds its own new lists, so changing one instance's lists does
        /// not affect another. The fields are public and writable, so a caller can also replace or
        /// null a list.
        /// </summary>
        public class SetupLists
        {
            public List<string> proto_radiomode;
            public List<string> proto_radiochannel;
            public List<string> proto_power;
            public List<string> radiomode;
            public List<string> radiomode_fammod;
            public List<string> radiomode_ss2u_mid;
            public List<string> radiomode_hcae2;
            public List<string> power_amber;
            public List<string> power_cc430_internal;
            public List<string> power_cc430_official;
            public List<string> telegramm_type;
            public List<string> frequency;
            public List<string> transmitting_intervall_Mode_X1_internal;
            public List<int> transmitting_intervall_Mode_X1_seconds_internal;
            public List<string> transmitting_intervall_Mode_X1_official;
            public List<int> transmitting_intervall_Mode_X1_seconds_official;
            public List<string> transmitting_intervall_normal;
            public List<int> transmitting_intervall_normal_seconds;
            public List<string> transmitting_intervall_rapid;
            public List<int> transmitting_intervall_rapid_seconds;
            public List<string> radio_commands;
            public List<string> radio_commands_fam;
            public List<string> turn_on_time;
            public List<string> turn_off_time;
            /// <summary>
            /// The order of the Add calls defines every index. Inserting or removing an entry
            /// shifts all later indexes, and in a label/seconds pair the same change must be made
            /// in both lists.
            /// </summary>
            public SetupLists()
            {
                // 16 entries, where each index equals the hex value written in its entry, 0x00 to
                // 0x0F; for example index 10 holds "MODE_R2_METER = 0x0A".
                proto_radiomode = new List<string>();
                proto_radiomode.Add("MODE_USER_DEFINED = 0x00");
                proto_radiomode.Add("MODE_S1 = 0x01");
                proto_radiomode.Add("MODE_S1_M = 0x02");
                proto_radiomode.Add("MODE_S2 = 0x03");
                proto_radiomode.Add("MODE_RESERVED0 = 0x04");
                proto_radiomode.Add("MODE_T1_METER = 0x05");
                proto_radiomode.Add("MODE_T1_OTHER = 0x06");
                proto_radiomode.Add("MODE_T2_METER = 0x07");
                proto_radiomode.Add("MODE_T2_OTHER = 0x08");
                proto_radiomode.Add("MODE_RESERVED1 = 0x09");
                proto_radiomode.Add("MODE_R2_METER = 0x0A");
                proto_radiomode.Add("MODE_R2_OTHER = 0x0B");
                proto_radiomode.Add("MODE_RESERVED2 = 0x0C");
                proto_radiomode.Add("MODE_RESERVED3 = 0x0D");
                proto_radiomode.Add("MODE_RESERVED4 = 0x0E");
                proto_radiomode.Add("MODE_PIN_SELECT = 0x0F");

                // 13 entries, where the index equals the channel number 0 to 12; for example index
                // 3 is "CHANNEL_3 = 3 ...".
                proto_radiochannel = new List<string>();
                proto_radiochannel.Add("CHANNEL_UNDEFINED = 0 Undefinierter Kanal");
                proto_radiochannel.Add("CHANNEL_1 = 1 868,30 MHz (Mode S1,S1-m,S2,T2)");
                proto_radiochannel.Add("CHANNEL_2 = 2 868,95 MHz (Mode T1,T2)");
                proto_radiochannel.Add("CHANNEL_3 = 3 868,03 MHz (Mode R2)");
                proto_radiochannel.Add("CHANNEL_4 = 4 868,09 MHz (Mode R2)");
                proto_radiochannel.Add("CHANNEL_5 = 5 868,15 MHz (Mode R2)");
                proto_radiochannel.Add("CHANNEL_6 = 6 868,21 MHz (Mode R2)");
                proto_radiochannel.Add("CHANNEL_7 = 7 868,27 MHz (Mode R2)");
                proto_radiochannel.Add("CHANNEL_8 = 8 868,33 MHz (Mode R2)");
                proto_radiochannel.Add("CHANNEL_9 = 9 868,39 MHz (Mode R2)");
                proto_radiochannel.Add("CHANNEL_10 = 10 868,45 MHz (Mode R2)");
                proto_radiochannel.Add("CHANNEL_11 = 11 868,51 MHz (Mode R2)");
                proto_radiochannel.Add("CHANNEL_12 = 12 868,57 MHz (Mode R2)");

                // Six entries, where the index equals the value 0 to 5 written after the name.
                proto_power = new List<string>();
                proto_power.Add("POWER_UNDEFINED = 0");
                proto_power.Add("POWER_M5 = 1 (-5dBm)");
                proto_power.Add("POWER_0 = 2 (0dBm)");
                proto_power.Add("POWER_P5 = 3 (+5dBm, Zaehler -> Andere)");
                proto_power.Add("POWER_P7 = 4 (+7dBm, Andere -> Zaehler)");
                proto_power.Add("POWER_P10 = 5 (+10dBm)");

                // Six mode names. The three radiomode lists below all hold the same four names in
                // a different order: "S1" is at index 2 here but at index 1 there, so an index
                // from one list cannot be used in another.
                radiomode = new List<string>();
                radiomode.Add("T1");
                radiomode.Add("T2");
                radiomode.Add("S1");
                radiomode.Add("S1-m");
                radiomode.Add("S2");
                radiomode.Add("C1");

                radiomode_fammod = new List<string>();
                radiomode_fammod.Add("T1");
                radiomode_fammod.Add("S1");
                radiomode_fammod.Add("S1-m");
                radiomode_fammod.Add("C1");

                radiomode_ss2u_mid = new List<string>();
                radiomode_ss2u_mid.Add("T1");
                radiomode_ss2u_mid.Add("S1");
                radiomode_ss2u_mid.Add("S1-m");
                radiomode_ss2u_mid.Add("C1");

                radiomode_hcae2 = new List<string>();
                radiomode_hcae2.Add("T1");
                radiomode_hcae2.Add("S1");
                radiomode_hcae2.Add("S1-m");
                radiomode_hcae2.Add("C1");

                // Five entries, where each leading number equals its index, 0 to 4.
                power_amber = new List<string>();
                power_amber.Add("0: -5 dbm");
                power_amber.Add("1: 0 dbm");
                power_amber.Add("2: +5 dbm /zähler -> andere)");
                power_amber.Add("3: +7 dbm (andere -> zähler)");
                power_amber.Add("4: +10 dbm (max power)");

                // Indexes 0 to 4 match their leading numbers, but the sixth entry, at index 5, is
                // labelled 15, so index and label differ there. power_cc430_official is this list
                // without that sixth entry.
                power_cc430_internal = new List<string>();
                power_cc430_internal.Add("0: lowest Power");
                power_cc430_internal.Add("1: low Power");
                power_cc430_internal.Add("2: middle Power");
                power_cc430_internal.Add("3: high Power");
                power_cc430_internal.Add("4: maximum Power");
                power_cc430_internal.Add("15: user defined PA Value");

                power_cc430_official = new List<string>();
                power_cc430_official.Add("0: lowest Power");
                power_cc430_official.Add("1: low Power");
                power_cc430_official.Add("2: middle Power");
                power_cc430_official.Add("3: high Power");
                power_cc430_official.Add("4: maximum Power");

                // Index 0 is the short telegram and index 1 the long one. In frequency below,
                // index 0 is 868 MHz and index 1 is 433 MHz.
                telegramm_type = new List<string>();
                telegramm_type.Add("kurzes Telegramm (aktuelle Werte)");
                telegramm_type.Add("langes Telegramm (Monatswerte)");

                frequency = new List<string>();
                frequency.Add("868 MHz");
                frequency.Add("433 MHz (Amber nicht möglich)");

                // 23 labels, paired by index with the 23 numbers in
                // transmitting_intervall_Mode_X1_seconds_internal. For example, index 13, "15
                // Minuten", pairs with 900 = 15 × 60. Labels switch from seconds to minutes after
                // 180 seconds.
                transmitting_intervall_Mode_X1_internal = new List<string>();
                transmitting_intervall_Mode_X1_internal.Add("30 Sekunden");
                transmitting_intervall_Mode_X1_internal.Add("45 Sekunden");
                transmitting_intervall_Mode_X1_internal.Add("60 Sekunden");
                transmitting_intervall_Mode_X1_internal.Add("90 Sekunden");
                transmitting_intervall_Mode_X1_internal.Add("120 Sekunden");
                transmitting_intervall_Mode_X1_internal.Add("180 Sekunden");
                transmitting_intervall_Mode_X1_internal.Add("4 Minuten");
                transmitting_intervall_Mode_X1_internal.Add("5 Minuten");
                transmitting_intervall_Mode_X1_internal.Add("6 Minuten");
                transmitting_intervall_Mode_X1_internal.Add("7 Minuten");
                transmitting_intervall_Mode_X1_internal.Add("8 Minuten");
                transmitting_intervall_Mode_X1_internal.Add("9 Minuten");
                transmitting_intervall_Mode_X1_internal.Add("10 Minuten");
                transmitting_intervall_Mode_X1_internal.Add("15 Minuten");
                transmitting_intervall_Mode_X1_internal.Add("20 Minuten");
                transmitting_intervall_Mode_X1_internal.Add("25 Minuten");
                transmitting_intervall_Mode_X1_internal.Add("30 Minuten");
                transmitting_intervall_Mode_X1_internal.Add("45 Minuten");
                transmitting_intervall_Mode_X1_internal.Add("60 Minuten");
                transmitting_intervall_Mode_X1_internal.Add("90 Minuten");
                transmitting_intervall_Mode_X1_internal.Add("120 Minuten");
                transmitting_intervall_Mode_X1_internal.Add("180 Minuten");
                transmitting_intervall_Mode_X1_internal.Add("240 Minuten");
                // This list must keep the same length and order as the labels above; each value is
                // the label's duration in seconds.
                transmitting_intervall_Mode_X1_seconds_internal = new List<int>();
                transmitting_intervall_Mode_X1_seconds_internal.Add(30);
                transmitting_intervall_Mode_X1_seconds_internal.Add(45);
                transmitting_intervall_Mode_X1_seconds_internal.Add(60);
                transmitting_intervall_Mode_X1_seconds_internal.Add(90);
                transmitting_intervall_Mode_X1_seconds_internal.Add(120);
                transmitting_intervall_Mode_X1_seconds_internal.Add(180);
                transmitting_intervall_Mode_X1_seconds_internal.Add(240);
                transmitting_intervall_Mode_X1_seconds_internal.Add(300);
                transmitting_intervall_Mode_X1_seconds_internal.Add(360);
                transmitting_intervall_Mode_X1_seconds_internal.Add(420);
                transmitting_intervall_Mode_X1_seconds_internal.Add(480);
                transmitting_intervall_Mode_X1_seconds_internal.Add(540);
                transmitting_intervall_Mode_X1_seconds_internal.Add(600);
                transmitting_intervall_Mode_X1_seconds_internal.Add(900);
                transmitting_intervall_Mode_X1_seconds_internal.Add(1200);
                transmitting_intervall_Mode_X1_seconds_internal.Add(1500);
                transmitting_intervall_Mode_X1_seconds_internal.Add(1800);
                transmitting_intervall_Mode_X1_seconds_internal.Add(2700);
                transmitting_intervall_Mode_X1_seconds_internal.Add(3600);
                transmitting_intervall_Mode_X1_seconds_internal.Add(5400);
                transmitting_intervall_Mode_X1_seconds_internal.Add(7200);
                transmitting_intervall_Mode_X1_seconds_internal.Add(10800);
                transmitting_intervall_Mode_X1_seconds_internal.Add(14400);

                // This is the internal list without its first four choices (30, 45, 60 and 90
                // seconds), leaving 19 entries. Official index i matches internal index i + 4, so
                // official 0 is 120 seconds.
                transmitting_intervall_Mode_X1_official = new List<string>();
                transmitting_intervall_Mode_X1_official.Add("120 Sekunden");
                transmitting_intervall_Mode_X1_official.Add("180 Sekunden");
                transmitting_intervall_Mode_X1_official.Add("4 Minuten");
                transmitting_intervall_Mode_X1_official.Add("5 Minuten");
                transmitting_intervall_Mode_X1_official.Add("6 Minuten");
                transmitting_intervall_Mode_X1_official.Add("7 Minuten");
                transmitting_intervall_Mode_X1_official.Add("8 Minuten");
                transmitting_intervall_Mode_X1_official.Add("9 Minuten");
                transmitting_intervall_Mode_X1_official.Add("10 Minuten");
                transmitting_intervall_Mode_X1_official.Add("15 Minuten");
                transmitting_intervall_Mode_X1_official.Add("20 Minuten");
                transmitting_intervall_Mode_X1_official.Add("25 Minuten");
                transmitting_intervall_Mode_X1_official.Add("30 Minuten");
                transmitting_intervall_Mode_X1_official.Add("45 Minuten");
                transmitting_intervall_Mode_X1_official.Add("60 Minuten");
                transmitting_intervall_Mode_X1_official.Add("90 Minuten");
                transmitting_intervall_Mode_X1_official.Add("120 Minuten");
                transmitting_intervall_Mode_X1_official.Add("180 Minuten");
                transmitting_intervall_Mode_X1_official.Add("240 Minuten");
                // These are 19 values paired by index with the official labels, from 120 up to
                // 14400.
                transmitting_intervall_Mode_X1_seconds_official = new List<int>();
                transmitting_intervall_Mode_X1_seconds_official.Add(120);
                transmitting_intervall_Mode_X1_seconds_official.Add(180);
                transmitting_intervall_Mode_X1_seconds_official.Add(240);
                transmitting_intervall_Mode_X1_seconds_official.Add(300);
                transmitting_intervall_Mode_X1_seconds_official.Add(360);
                transmitting_intervall_Mode_X1_seconds_official.Add(420);
                transmitting_intervall_Mode_X1_seconds_official.Add(480);
                transmitting_intervall_Mode_X1_seconds_official.Add(540);
                transmitting_intervall_Mode_X1_seconds_official.Add(600);
                transmitting_intervall_Mode_X1_seconds_official.Add(900);
                transmitting_intervall_Mode_X1_seconds_official.Add(1200);
                transmitting_intervall_Mode_X1_seconds_official.Add(1500);
                transmitting_intervall_Mode_X1_seconds_official.Add(1800);
                transmitting_intervall_Mode_X1_seconds_official.Add(2700);
                transmitting_intervall_Mode_X1_seconds_official.Add(3600);
                transmitting_intervall_Mode_X1_seconds_official.Add(5400);
                transmitting_intervall_Mode_X1_seconds_official.Add(7200);
                transmitting_intervall_Mode_X1_seconds_official.Add(10800);
                transmitting_intervall_Mode_X1_seconds_official.Add(14400);

                // Seven rapid choices, 30 to 240 seconds, which equal the first seven internal
                // values. Index 6 is labelled "240 Sekunden" here, while the internal list labels
                // the same 240 as "4 Minuten".
                transmitting_intervall_rapid = new List<string>();
                transmitting_intervall_rapid.Add("30 Sekunden");
                transmitting_intervall_rapid.Add("45 Sekunden");
                transmitting_intervall_rapid.Add("60 Sekunden");
                transmitting_intervall_rapid.Add("90 Sekunden");
                transmitting_intervall_rapid.Add("120 Sekunden");
                transmitting_intervall_rapid.Add("180 Sekunden");
                transmitting_intervall_rapid.Add("240 Sekunden");
                // These pair by index with the rapid labels; for example index 3 is "90 Sekunden"
                // and 90.
                transmitting_intervall_rapid_seconds = new List<int>();
                transmitting_intervall_rapid_seconds.Add(30);
                transmitting_intervall_rapid_seconds.Add(45);
                transmitting_intervall_rapid_seconds.Add(60);
                transmitting_intervall_rapid_seconds.Add(90);
                transmitting_intervall_rapid_seconds.Add(120);
                transmitting_intervall_rapid_seconds.Add(180);
                transmitting_intervall_rapid_seconds.Add(240);

                // The 17 normal choices equal the internal list from index 6 onward, so normal
                // index i matches internal index i + 6. For example, normal 0 is "4 Minuten", or
                // 240 seconds.
                transmitting_intervall_normal = new List<string>();
                transmitting_intervall_normal.Add("4 Minuten");
                transmitting_intervall_normal.Add("5 Minuten");
                transmitting_intervall_normal.Add("6 Minuten");
                transmitting_intervall_normal.Add("7 Minuten");
                transmitting_intervall_normal.Add("8 Minuten");
                transmitting_intervall_normal.Add("9 Minuten");
                transmitting_intervall_normal.Add("10 Minuten");
                transmitting_intervall_normal.Add("15 Minuten");
                transmitting_intervall_normal.Add("20 Minuten");
                transmitting_intervall_normal.Add("25 Minuten");
                transmitting_intervall_normal.Add("30 Minuten");
                transmitting_intervall_normal.Add("45 Minuten");
                transmitting_intervall_normal.Add("60 Minuten");
                transmitting_intervall_normal.Add("90 Minuten");
                transmitting_intervall_normal.Add("120 Minuten");
                transmitting_intervall_normal.Add("180 Minuten");
                transmitting_intervall_normal.Add("240 Minuten");
                // These pair by index with the normal labels, from 240 to 14400 seconds.
                transmitting_intervall_normal_seconds = new List<int>();
                transmitting_intervall_normal_seconds.Add(240);
                transmitting_intervall_normal_seconds.Add(300);
                transmitting_intervall_normal_seconds.Add(360);
                transmitting_intervall_normal_seconds.Add(420);
                transmitting_intervall_normal_seconds.Add(480);
                transmitting_intervall_normal_seconds.Add(540);
                transmitting_intervall_normal_seconds.Add(600);
                transmitting_intervall_normal_seconds.Add(900);
                transmitting_intervall_normal_seconds.Add(1200);
                transmitting_intervall_normal_seconds.Add(1500);
                transmitting_intervall_normal_seconds.Add(1800);
                transmitting_intervall_normal_seconds.Add(2700);
                transmitting_intervall_normal_seconds.Add(3600);
                transmitting_intervall_normal_seconds.Add(5400);
                transmitting_intervall_normal_seconds.Add(7200);
                transmitting_intervall_normal_seconds.Add(10800);
                transmitting_intervall_normal_seconds.Add(14400);

                // 19 commands, where each index equals the leading number, 0 to 18.
                radio_commands = new List<string>();
                radio_commands.Add("0 = Radio off");
                radio_commands.Add("1 = Radio on");
                radio_commands.Add("2 = Reload Config");
                radio_commands.Add("3 = Send Radiotelegramm");
                radio_commands.Add("4 = Sleep Mode");
                radio_commands.Add("5 = Write Radioversion in EEPROM");
                radio_commands.Add("6 = Testmode/Dauersenden STOP");
                radio_commands.Add("7 = Dauersenden 0");
                radio_commands.Add("8 = Dauersenden 1");
                radio_commands.Add("9 = Dauersenden 01 im Wechsel");
                radio_commands.Add("10 = PN9 Dauersenden");
                radio_commands.Add("11 = Frequency Sweep");
                radio_commands.Add("12 = Datum/Uhrzeit neu laden");
                radio_commands.Add("13 = Dauersenden Telegramm (250ms)");
                radio_commands.Add("14 = Frequenz Offset neuladen");
                radio_commands.Add("15 = Rx Empfangsmodus-Test");
                radio_commands.Add("16 = Mittlere Trägerfrequenz");
                radio_commands.Add("17 = Installationsmodus aktivieren");
                radio_commands.Add("18 = Installationsmodus deaktivieren");

                // 16 commands numbered 0 to 15 with their own numbering: the same number can mean
                // a different command, for example 2 is "Reload Config" in radio_commands but
                // "Send Radiotelegramm" here. A command number only has meaning against the list
                // it was picked from.
                radio_commands_fam = new List<string>();
                radio_commands_fam.Add("0 = Radio off");
                radio_commands_fam.Add("1 = Radio on");
                radio_commands_fam.Add("2 = Send Radiotelegramm");
                radio_commands_fam.Add("3 = Testmode/Dauersenden STOP");
                radio_commands_fam.Add("4 = Dauersenden 0");
                radio_commands_fam.Add("5 = Dauersenden 1");
                radio_commands_fam.Add("6 = Dauersenden 01 im Wechsel");
                radio_commands_fam.Add("7 = PN9 Dauersenden");
                radio_commands_fam.Add("8 = Frequency Sweep");
                radio_commands_fam.Add("9 = 1h Telegramme alle 250ms senden");
                radio_commands_fam.Add("10 = Mittlere Trägerfrequenz");
                radio_commands_fam.Add("11 = Installationsmodus aktivieren");
                radio_commands_fam.Add("12 = Installationsmodus deaktivieren");
                radio_commands_fam.Add("13 = Dauersenden Telegramm (750ms)");
                radio_commands_fam.Add("14 = Dauersenden Telegramm (1000ms)");
                radio_commands_fam.Add("15 = Dauersenden Telegramm (2000ms)");

                // 16 strings, "0" to "15", where each index equals the number in its string.
                turn_on_time = new List<string>();
                turn_on_time.Add("0");
                turn_on_time.Add("1");
                turn_on_time.Add("2");
                turn_on_time.Add("3");
                turn_on_time.Add("4");
                turn_on_time.Add("5");
                turn_on_time.Add("6");
                turn_on_time.Add("7");
                turn_on_time.Add("8");
                turn_on_time.Add("9");
                turn_on_time.Add("10");
                turn_on_time.Add("11");
                turn_on_time.Add("12");
                turn_on_time.Add("13");
                turn_on_time.Add("14");
                turn_on_time.Add("15");


                // 16 strings in falling order, where index i holds 24 − i; for example index 3 is
                // "21" and the last index, 15, is "9". A number is obtained either by parsing the
                // string or as 24 − index.
                turn_off_time = new List<string>();
                turn_off_time.Add("24");
                turn_off_time.Add("23");
                turn_off_time.Add("22");
                turn_off_time.Add("21");
                turn_off_time.Add("20");
                turn_off_time.Add("19");
                turn_off_time.Add("18");
                turn_off_time.Add("17");
                turn_off_time.Add("16");
                turn_off_time.Add("15");
                turn_off_time.Add("14");
                turn_off_time.Add("13");
                turn_off_time.Add("12");
                turn_off_time.Add("11");
                turn_off_time.Add("10");
                turn_off_time.Add("9");
            }
        }

    }
}
