/*
 * Wraps a CAN identifier for display and marks the one equal to DefaultCanId with a "(default)"
 * suffix.
 */
using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;

namespace Torronix.ApciPlus.Tools
{
    public class CanIdResult
    {
        private const uint DefaultCanId = 0x18DA0000;

        internal CanIdResult(uint canId)
        {
            CanId = canId;
        }

        public uint CanId { get; private set; }

        public override string ToString()
        {
            // Only an exact match with DefaultCanId adds the suffix. AsHex produces the same text
            // as ToString.
            if (CanId == DefaultCanId)
            {
                return string.Format("{0} (default)", new Identifier(CanId, true).ToString());
            }
            return string.Format("{0}", new Identifier(CanId, true).ToString());
        }

        public string AsHex
        {
            get
            {
                if (CanId == DefaultCanId)
                {
                    return string.Format("{0} (default)", new Identifier(CanId, true).ToString());
                }
                return new Identifier(CanId, true).ToString();
            }
        }
    }
}
