using System;
using System.Collections.Generic;
using TalleRa.Ralbevel_Devices;
using TalleRa.Ralbevel_Devices.DeviceDefinitions;

namespace TalleRa.Ralbevel_Devices.DeviceDefinitions
{
    public class DD_HCAe2 : DD_Meter_V01
    {
        public DD_HCAe2() { }

        #region const Define Device Type 
        public static string HCAe2 = "HCAe2";
		#endregion

		#region structures
        /// <summary>
        /// Month readings of one meter, identified by SerialNo; values stays null until assigned.
        /// </summary>
        public class MonthValues
		{
			public string SerialNo { get; set; }
			public List<MonthValueLine> values;
		}

		/// <summary>
		/// Units is unsigned, so a month entry cannot hold a negative count.
		/// </summary>
		public class MonthValueLine
		{
			public int Line { get; set; }
			public DateTime Date { get; set; }
			public uint Units { get; set; }
		}

		#endregion
		#region constant for calculations
		/// <summary>
		/// Each field is a single byte, limited to 0 to 255.
		/// </summary>
		public struct stK_Values
		{
			public byte Kc1_N;
			public byte Kc1_frac;
			public byte Kc2_N;
			public byte Kc2_frac;
			public byte Kq_N;
			public byte Kq_frac0;
			public byte Kq_frac1;
			public byte Scale;
		};

		#endregion
		#region Setup

		public struct stSetup
		{
			//All value definitions according to Radio-Concentrator-Datasheet Rev 1.0.94

			public byte u8Flags;		      //Flags used for Setup e.g. SummerBreak "Kap. 3.1 Flags"
			public byte u8SummerBreak;        //Setup for summer break  "Kap. 3.2 Summer break"
			public byte u8StartMonth;    //Month in which the consumption period shall start, values 1…12, all others will be stored automatically to 1.
			public byte u8StartYear;           //Year in which the consumption period shall start, values 0…99, all others will be stored automatically to 0.
			public uint u32RadioID;
		};


		#endregion
    }

}
