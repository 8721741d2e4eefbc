/*
 * Constants for one device type: an error result code with zero length and its message, plus a
 * type name.
 */
using System;

namespace TalleRa.Ralbevel_Devices.DeviceDefinitions
{
    public static class DD_VMT
    {
        public const int VERR = -1;
        public const int VERRLength = 0;
        public const string VERRText = "Version kann nicht ermittelt werden";

        public static string VMT2010 = "VMT2010";

    }
}
