using Torronix.ApciPlus.GenericRp1210;

namespace Torronix.ApciPlus.Uwa0020
{
    /// <summary>
    /// Adapter settings common to the adapter on USB and on wireless LAN: the RP1210B settings
    /// plus the ISO 15765 receive error concept.
    /// </summary>
    public abstract class UwaSettings : Rp1210BAdapterSettings
    {
        protected UwaSettings(uint busSpeed, bool setAllFiltersToPass)
            : base(busSpeed, setAllFiltersToPass)
        {
            Iso15765RecErrorConcept = Uwa.DefaultISO15765_REC_ERROR_CONCEPT;
        }

        protected UwaSettings(uint busSpeed, int txBuffer, int rxBuffer, byte iso15765RecErrorConcept)
            : base(busSpeed, txBuffer, rxBuffer)
        {
            Iso15765RecErrorConcept = iso15765RecErrorConcept;
        }

        protected UwaSettings(UwaSettings other)
            : base(other)
        {
            Iso15765RecErrorConcept = other.Iso15765RecErrorConcept;
        }

        public byte Iso15765RecErrorConcept { get; set; }
    }
}
