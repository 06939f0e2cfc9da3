/*
 * Selects the UWA USB adapter. Its constructors pass straight to UwaSettings, and Clone builds a
 * new instance through the private copy constructor.
 */
using Torronix.ApciPlus.Communication;

namespace Torronix.ApciPlus.Uwa0020
{
    public class UwaUsbAdapterSettings : UwaSettings
    {
        public UwaUsbAdapterSettings(uint busSpeed, bool setAllFiltersToPass) : base(busSpeed, setAllFiltersToPass) { }

        public UwaUsbAdapterSettings(uint busSpeed, int txBuffer, int rxBuffer, byte iso15765RecErrorConcept)
            : base(busSpeed, txBuffer, rxBuffer, iso15765RecErrorConcept) { }
        private UwaUsbAdapterSettings(UwaUsbAdapterSettings uwaSettings) : base(uwaSettings) { }
        public override IAdapterSettings Clone() => new UwaUsbAdapterSettings(this);
        public override string Name => "UWA USB Adapter Settings";
    }
}
