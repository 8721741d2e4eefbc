/*
 * Bundles one named value, kept as a string, with its unit, a numeric unit factor, and device,
 * tariff, storage, data and function labels as text.
 */
namespace TalleRa.ES_Device_Communication
{
    public struct Datensatz_obj
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public string Unit { get; set; }
        public double Unit_Factor { get; set; }
        public string Device { get; set; }
        public string Tariff { get; set; }
        public string Storage { get; set; }
        public string Data { get; set; }
        public string Function { get; set; }




    }
}
