/*
 * Filters ISO 15765 traffic by CAN identifier and, optionally, by the extension byte, and carries
 * the addressing method along for the filter applicator. Pass checks the CAN filter first and then
 * the extension filter, while Apply passes this filter to an applicator's ApplyFilter overload.
 */
using Torronix.ApciPlus.Communication.Iso11898;
using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;
using Torronix.ApciPlus.Communication.Iso15765;

namespace Torronix.ApciPlus.Communication
{
    /// <summary>
    /// The ISO 15765 addressing filter parameters.
    /// </summary>
    public class Iso15765AddressFilter : IMessageFilter
    {
        public Iso15765AddressFilter()
        {
            // Both filters stay null here, so Pass accepts every frame until CanFilter is set.
            this.Addressing = Iso15765Addressing.Iso15765_2_NormalFixedAddressing_29bits;
        }

        public Iso15765AddressFilter(Iso15765Addressing addressing, Iso11898CanIdentifierFilter canFilter)
        {
            this.Addressing = addressing;
            this.CanFilter = canFilter;
            this.ExtensionFilter = null;
        }

        public Iso15765AddressFilter(Iso15765Addressing addressing, Iso11898CanIdentifierFilter canFilter, byte extensionMask, byte extensionPattern)
        {
            this.Addressing = addressing;
            this.CanFilter = canFilter;
            this.ExtensionFilter = new ByteFilter(extensionMask, extensionPattern);
        }

        public Iso15765AddressFilter(Iso15765Addressing addressing, Iso11898CanIdentifierFilter canFilter, ByteFilter extensionFilter)
        {
            this.Addressing = addressing;
            this.CanFilter = canFilter;
            this.ExtensionFilter = extensionFilter;
        }

        /// <summary>
        /// The ISO 15765-2 addressing method.
        /// </summary>
        public Iso15765Addressing Addressing { get; set; }

        /// <summary>
        /// The ISO 15765-2 addressing filter.
        /// </summary>
        public Iso11898CanIdentifierFilter CanFilter { get; set; }

        /// <summary>
        /// A null filter or a zero mask means the extension byte is not checked.
        /// </summary>
        public ByteFilter ExtensionFilter { get; set; }

        public bool Pass(Identifier canId, byte? extension)
        {
            if (CanFilter == null)
            {
                // Without a CAN filter the extension filter is ignored as well.
                return true;
            }
            if (!CanFilter.Pass(canId))
            {
                return false;
            }
            // With an extension filter whose mask is non-zero, a frame without an extension byte
            // fails; e.g. mask 0xFF and pattern 0x10 pass only extension 0x10.
            return ExtensionFilter == null || ExtensionFilter.Mask == 0 || (extension.HasValue && ExtensionFilter.Pass(extension.Value));
        }

        public void Apply(IMessageFilterApplicator applicator)
        {
            applicator.ApplyFilter(this);
        }
    }
}
