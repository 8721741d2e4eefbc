/*
 * Shared constants for device handling: integer device type codes with display texts, paired retry
 * and timeout values for each baud rate, and string markers such as D_NOANSWER that result events
 * pass as data.
 */
using System;

namespace TalleRa.Ralbevel_Devices.DeviceDefinitions
{
    public class DD_General
    {
        #region types
        //Aktueller Gerätetyts
        public const Int32 UNKNOWN = 0;
        /// <summary>
        /// The codes are compared directly with the deviceType values passed around. DataLogger,
        /// for example, checks PANISTAR_WMBUS for an extra volume field and SENSOSTAR2U_MID for a
        /// signed flow. The numbering skips 15.
        /// </summary>
        public const Int32 WATERSTAR = 1;
        public const Int32 WATERSTAR2_WMBUS = 2;
        public const Int32 PANISTAR_WMBUS = 3;
        public const Int32 SENSOSTAR = 4;
        public const Int32 SENSOSTARC = 5;
        public const Int32 SENSOSTAR2 = 6;
        public const Int32 SENSOSTAR2_MID = 7;
        public const Int32 SENSOSTAR2C = 8;
        public const Int32 SENSOSTAR2_WMBUS = 9;
        public const Int32 COMPACTV = 10;
        public const Int32 VMT2010 = 11;
        public const Int32 FAMModularis = 12;
        public const Int32 SENSOSTAR2U = 13;
        public const Int32 SENSOSTAR2U_MID = 14;
        public const Int32 SENSOSTAR2U_2 = 16;
        public const Int32 SENSOSTAR2_MID_2 = 17;
        public const Int32 HCAe2 = 18;

        /// <summary>
        /// Display texts matched to the codes by name; UNKNOWN_TEXT belongs to UNKNOWN.
        /// </summary>
        public const string WATERSTAR_TEXT = "WaterStar";
        public const string WATERSTAR2_WMBUS_TEXT = "WaterStar2 wMBus";
        public const string PANISTAR_WMBUS_TEXT = "PaniStar Mumbai Funk";
        public const string SENSOSTAR_TEXT = "SensoStar";
        public const string SENSOSTARC_TEXT = "SensoStarC";
        public const string SENSOSTAR2_TEXT = "SensoStar2";
        public const string SENSOSTAR2_MID_TEXT = "SensoStar2 MID (2E)";     
        public const string SENSOSTAR2C_TEXT = "SensoStar2C";
        public const string SENSOSTAR2_WMBUS_TEXT = "SensoStar2 wMBus";
        public const string COMPACTV_TEXT = "compactV";
        public const string VMT2010_TEXT = "VMT2010";
        public const string FAMMODULARIS_TEXT = "FAW Funkaufsatzmodul";
        public const string SENSOSTAR2U_TEXT = "SensoStar2U alternativ";
        public const string SENSOSTAR2U_MID_TEXT = "SensoStar2U";
        public const string SENSOSTAR2U_2_TEXT = "SensoStar2U_2";
        public const string SENSOSTAR2_MID_2_TEXT = "SensoStar2 MID 2";
        public const string HCAe2_TEXT = "Heizkostenverteiler HCAe2";
        public const string UNKNOWN_TEXT = "UNKNOWN";
        #endregion

        #region timeouts
        /// <summary>
        /// For each baud rate, TIMEOUT is RETRY plus 1000, and slower rates get larger values.
        /// </summary>
        public const double BAUD300_RETRY = 10000;
        public const double BAUD300_TIMEOUT = 11000;
        public const double BAUD2400_RETRY = 5000;
        public const double BAUD2400_TIMEOUT = 6000;
        public const double BAUD4800_RETRY = 3000;
        public const double BAUD4800_TIMEOUT = 4000;
        #endregion

        public DD_General()
        {
        }
        public static string D_CONFIRMED = "CONFIRMED";
        public static string D_SOMETHING = "SOMETHING";       
        /// <summary>
        /// Receivers compare data against this text with Equals, so the string's content, not its
        /// reference, identifies a missing answer.
        /// </summary>
        public static string D_NOANSWER = "TIMEOUT";
    }
}
