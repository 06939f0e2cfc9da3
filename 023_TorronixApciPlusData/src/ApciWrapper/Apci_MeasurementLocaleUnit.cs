namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// All four codes are bytes, so each is limited to the range 0 through 255.
    /// </summary>
    public class Apci_MeasurementLocaleUnit
    {
        public byte QuantityCode { get; set; }
        public byte UnitGroup { get; set; }
        public byte MeasurementLocale { get; set; }
        public byte MeasurementLocaleUnitCode { get; set; }
    }
}
