/*
 * Declares a meter definition whose only members are a static string and RadioParameterData, a
 * struct of byte and ushort fields that is copied on assignment as a value type; nothing here
 * fills or reads those fields.
 */
namespace TalleRa.Ralbevel_Devices.DeviceDefinitions
{
    public class DD_SS2_Zenvoria_wmbus : DD_Meter_V01
    {
        public DD_SS2_Zenvoria_wmbus()
        {
        }

        public static string compactV = "SensoStar2_wmbus";

        public struct RadioParameterData
        {
            public ushort u16Radio_CheckSum;
            public byte u8HfOnOffTime;
            public byte u8HfOnIncrement;
            public byte u8HfOffIncrement;
            public byte u8HfWeekOnOff;
            public ushort u16HfRapidSlowWeeks;
            public byte u8HfSlowTime;
            public byte u8HfRapidTime;
            public byte u8Control;
        }
    }
}
