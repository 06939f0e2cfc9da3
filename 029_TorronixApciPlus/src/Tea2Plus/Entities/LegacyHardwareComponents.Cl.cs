namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    public sealed class LegacyHardwareComponents : HardwareComponentsBase
    {
        /// <summary>
        /// The base constructor receives index by value and cannot advance it, so this class
        /// consumes the remainder of the buffer itself.
        /// </summary>
        public LegacyHardwareComponents(byte[] data, ref int index)
            : base(data, index)
        {
            messageData = data;
            start = index;
            // Index should be set here since this is the last class to parse the data.
            index = messageData.Length;
        }

        public override bool IsTea2Plus
        {
            get { return false; }
        }
    }
}
