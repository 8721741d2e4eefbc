/*
 * Base for meter setup handlers. Its shared helpers parse a table row's LCDDATA hex text into a
 * 3×16 table of display-loop values, turn one row back into hex, fold bytes into a 16-bit running
 * checksum and wrap loop tables in LCDData. Derived classes supply setSetupChecked.
 */
using System;
using TalleRa.ES_Device_Communication;
using TalleRa.Functions;
using System.Data;
using TalleRa.Ralbevel_Devices.DeviceDefinitions;
using static TalleRa.Ralbevel_Devices.DeviceDefinitions.DD_WS;

namespace TalleRa.Ralbevel_Devices.Meter.SetupHandler
{
    public abstract class SetupHandler_V01
    {
        /// <summary>
        /// Joins row schleife as two hex digits per entry, e.g. {1, 255} gives "01FF".
        /// </summary>
        internal String getLoopData(Int32[,] p, Int32 schleife)
        {
            String L = "";
            for (Int32 i = 0; i < p.GetLength(1); i++)
            {
                L += p[schleife, i].ToString("X2");
            }
            L.TrimEnd();
            return L;
        }

        internal UInt16 Update_DeviceParameterChecksum(byte PbNextByte, ushort mnChecksum)
        {
            // new = old XOR (byte + 2*old + 1), cut to 16 bits; from 0, byte 0x10 gives 0x11, then
            // byte 0x00 gives 0x11 ^ 0x23 = 0x32.
            return mnChecksum = (ushort)(mnChecksum ^ (PbNextByte + (mnChecksum << 1) + 1));
        }

        internal UInt16 Update_Checksum(byte PbNextByte, ushort mnChecksum)
        {
            return mnChecksum = (ushort)(mnChecksum ^ (PbNextByte + (mnChecksum << 1) + 1));
        }
        internal Int32[,] readDisplayFunctions(DataRow row)
        {
            Int32[,] data = new int[3, 16];
            Int32 y = 0;
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 16; j++)
                {
                    // Needs 96 hex characters, two per value, filled row by row; a shorter string
                    // makes Substring throw.
                    data[i, j] = Int32.Parse(row["LCDDATA"].ToString().Substring(y, 2), System.Globalization.NumberStyles.HexNumber);
                    y = y + 2;
                }
            }
            return data;
        }

        public abstract void setSetupChecked(string artikelNr);

        public DD_Meter_V01.LCDData generateLCDFunctionsData(Int32[,] loops)
        { 
            DD_Meter_V01.LCDData lcddata = new DD_Meter_V01.LCDData();
            lcddata.deviceLoops = loops;
            return lcddata; 
        }
    
    }
}
