using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;

namespace Torronix.ApciPlus.Communication
{
    /// <summary>
    /// ISO 11898 CAN identifier filter.
    /// </summary>
    public class Iso11898CanIdentifierFilter : IMessageFilter
    {
        /// <summary>
        /// Both are default values when the parameterless constructor is used.
        /// </summary>
        Identifier mask;
        Identifier pattern;

        /// <summary>
        /// Constructor.
        /// </summary>
        public Iso11898CanIdentifierFilter()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public Iso11898CanIdentifierFilter(Identifier mask, Identifier pattern)
        {
            this.mask = mask;
            this.pattern = pattern;
        }

        /// <summary>
        /// Bitmask.
        /// </summary>
        public Identifier Mask
        {
            get
            {
                return mask;
            }
            set
            {
                mask = value;
            }
        }

        /// <summary>
        /// Pattern.
        /// </summary>
        public Identifier Pattern
        {
            get
            {
                return pattern;
            }
            set
            {
                pattern = value;
            }
        }

        /// <summary>
        /// Filter an CAN identifier.
        /// <param name="identifier">Message identifier.</param>
        /// <returns>True if filter match.</returns>
        /// </summary>
        public bool Pass(Identifier identifier)
        {
            // Only bits set in the mask are compared. For example, mask 0x700 and pattern 0x100
            // pass every identifier from 0x100 to 0x1FF. A mask of 0 passes every identifier.
            return (identifier.Value & mask.Value) == (pattern.Value & mask.Value);
        }

        public void Apply(IMessageFilterApplicator applicator)
        {
            applicator.ApplyFilter(this);
        }
    }
}
