/*
 * Data shapes for device settings read from XML: media for K factors, and K factor parameters as
 * mantissa and exponent strings, held singly or in Vorlauf and Ruecklauf arrays. It also defines
 * product families, display value entries and display unit kinds.
 */
namespace TalleRa.XMLHandler
{
    public enum MediumKFactor
    {
        Wasser, L16, L25, L38, L47, N20, N34, N44, N52
    }

    public struct KFactor
    {
        public ParamMantisse parameter0;
        public ParamMantisse parameter1;
        public ParamMantisse parameter2;
        public ParamMantisse parameter3;
        public ParamMantisse parameter4;
        public ParamMantisse parameter5;
    }

    public struct KFactors
    {
        public string text;
        public ParamMantisse[] Vorlauf;
        public ParamMantisse[] Ruecklauf;
    }

    public struct ParamMantisse
    {
        /// <summary>
        /// Both parts are kept as strings, so any parsing is left to the code that uses them.
        /// </summary>
        public string mantisse;
        public string exponent;
    }

    public enum Produktfamilie
    {
        SensoStar2C,
        SensoStar2,
        SensoStar2_Ultra,
        SensoStar2U,
        CompactV,
        SensoStar2wMbus,
        SensoStar2CwMbus,
        SensoStar2_MID_2
    }

    /*<DisplayValue text=""873"">
            <N>5</N>
            <D>1</D>
            <VIF>0x7e;0x3e</VIF>
            <Icons>yes</Icons>
        </DisplayValue>*/
    public struct DisplayValues
    {
        /// <summary>
        /// The fields mirror the DisplayValue element sketched above, a text attribute plus N, D,
        /// VIF and Icons children, all kept as raw strings.
        /// </summary>
        public string text;
        public string N;
        public string D;
        public string VIF;
        public string Icons;
    }

    public enum DisplayUnits
    {
        Volume,
        Energy,
        Flow,
        Power
    }
}
