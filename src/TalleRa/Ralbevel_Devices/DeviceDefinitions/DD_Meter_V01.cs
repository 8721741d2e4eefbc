/*
 * Declares the setup data containers shared by the meter device definitions. An abstract SetupData
 * groups a file version with a boot block, two calibration blocks, device parameters, other data
 * and an LCDData holder. All of these except LCDData are typed by empty abstract classes, which
 * derived definitions such as DD_WS shadow with their own concrete types. A separate struct
 * carries calibration values as strings.
 */
using TalleRa.Ralbevel_Devices.DeviceDefinitions;

namespace TalleRa.Ralbevel_Devices.DeviceDefinitions
{
    public partial class DD_Meter_V01 : DD_General
    {
        public abstract class BootData
        {
        }
        public abstract class DeviceData1
        {
        }
        public abstract class DeviceData2
        {
        }
        public abstract class DevParData
        {
        }
        public class LCDData
        {
            public int[,]  deviceLoops;
        }
        public abstract class OtherData
        {
        }
        public abstract class SetupData
        {
            public int fileVersion;
            public BootData boot;
            public DeviceData1 cali1;
            public DeviceData2 cali2;
            public DevParData devParam;
            public OtherData other;
            public LCDData deviceLoops;
            public SetupData()
            {
                // Only deviceLoops is created here; the other blocks stay null until assigned, and
                // the LCDData's own array is still null, so the loops are reached as
                // setup.deviceLoops.deviceLoops once that array is set.
                deviceLoops = new LCDData();
            }
        }

        //Struktur für Textboxen zum Speichern der 
        //einzelnen berechneten ADC - Werte, 
        //jeweils Exponent und Mantisse.
        public struct calibration_Values_old_ADC
        {
            public string tb_Abgleich_Ref;
            public string tb_Abgleich_Ver_Exp;
            public string tb_Abgleich_Ver_Man;
            public string tb_Abgleich_Ref_x_Ver_Man;
            public string tb_Abgleich_Off_Exp;
            public string tb_Abgleich_Off_Man;
            public string tb_Abgleich_Offset_Man;
            public string tb_Abgleich_Off_minus_Ver_Exp;
        }
    }
}
