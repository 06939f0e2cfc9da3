/*
 * Decodes two response bytes into five switch states, each a two-bit field cast to
 * Ec80StatusSwitchValue.
 */
namespace ElvaRo.ApciPlus.Domain.Vendors.Bendix
{
    /// <summary>
    /// Represents the deserialized switch states received in response to a start routine message
    /// </summary>
    public class StatusSwitches : ByteData
    {
        private const int Length = 2;

        public StatusSwitches(byte[] data) : base(Length, data)
        {
        }

        public Ec80StatusSwitchValue PushButtonAbsSwitchOffroad => (Ec80StatusSwitchValue)GetBits(0, 0);
        public Ec80StatusSwitchValue PushButtonAtcOffroadThreshold => (Ec80StatusSwitchValue)GetBits(0, 2);
        public Ec80StatusSwitchValue DiagnosticSwitch => (Ec80StatusSwitchValue)GetBits(0, 4);
        public Ec80StatusSwitchValue StoplightSwitch => (Ec80StatusSwitchValue)GetBits(0, 6);
        /// <summary>
        /// Only the lowest two bits of byte 1 are read.
        /// </summary>
        public Ec80StatusSwitchValue HsaSwitch => (Ec80StatusSwitchValue)GetBits(1, 0);

        /// <summary>
        /// Shifts the byte right and keeps two bits: with byte 0 equal to 0x1B, offsets 0, 2, 4 and
        /// 6 give 3, 2, 1 and 0.
        /// </summary>
        private int GetBits(int byteIndex, int bitIndex) => (this[byteIndex] >> bitIndex) & 3;

        /// <summary>
        /// Lists every switch followed by the base text of the raw data.
        /// </summary>
        public override string ToString() =>
            $"PushButtonAbsSwitchOffroad={PushButtonAbsSwitchOffroad}, PushButtonAtcOffroadThreshold={PushButtonAtcOffroadThreshold}, " +
            $"DiagnosticSwitch={DiagnosticSwitch}, StoplightSwitch={StoplightSwitch}, HsaSwitch={HsaSwitch} ({base.ToString()})";
    }
}
