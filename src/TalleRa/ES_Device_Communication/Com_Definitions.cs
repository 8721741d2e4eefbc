/*
 * Plain data carriers for device communication: a decoded meter record with unit factor, a wrapper
 * for an array of lines, per-device identification bytes, an input byte buffer with a position,
 * and string keys for telegram kinds.
 */
using System.IO.Ports;

namespace TalleRa.ES_Device_Communication
{
    public struct Datensatz
    {
        public byte Device;
        public byte Tariff;
        public byte Storage;
        public string Data;
        public string Function;
        public string Value;
        public string Name;
        public string Unit;
        public double Unit_Factor;
    }

    public struct Datensatz_Objects
    {
        public Datensatz_obj[] DataLines;
    }

    public struct DeviceIdentfication
    {
        public byte mbWaterStar;
        public byte mbSensoStar2C;
        public byte mbSensoStar;
    }

    public struct EingangsPuffer
    {

        public byte[] mabEingangspuffer;
        public ushort msnPufferPosition;
    }

    public static class Com_Definitions
    {
        public const string E5 = "E5";
        /// <summary>
        /// SensoStarC does not dispatch any answer whose text contains this key.
        /// </summary>
        public const string SOMETHING = "SOMETHING";
        public const string REQ_UD2 = "REQ_UD2";
    }
}
