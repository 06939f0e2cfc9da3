namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// MeasurementLocaleCode may be null, while the numeric MeasurementLocale always has a value.
    /// </summary>
    public class Apci_MeasurementLocale
    {
        public byte MeasurementLocale { get; set; }
        public string? MeasurementLocaleCode { get; set; }
    }
}
