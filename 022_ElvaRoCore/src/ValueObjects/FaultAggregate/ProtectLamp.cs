namespace ElvaRo.Core.ValueObjects.FaultAggregate
{
    /// <summary>
    /// Represents a protect lamp information
    /// </summary>
    internal class ProtectLamp : Lamp
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProtectLamp"/> class.
        /// </summary>
        /// <param name="active">if set to <c>true</c> [active].</param>
        /// <param name="flashStatus">The flash status.</param>
        internal ProtectLamp(bool active, FlashStatus flashStatus) : base(active, flashStatus)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="ProtectLamp" /> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public ProtectLamp(byte[] data)
        {
            // The protect lamp uses the lowest 2 bits of each byte. For example, data[0]=0x01
            // makes it active.
            IsActive = (data[0] & 0x03) == 1;
            FlashStatus = GetFlashStatus(data[1] & 0x03);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProtectLamp"/> class.
        /// </summary>
        /// <param name="lampData">The lamp data.</param>
        public ProtectLamp(byte lampData)
        {
            // In the single-byte layout the protect lamp is read from bits 5-4. For example, 0x10
            // gives 1, so it is active. This differs from its position in the array layout.
            IsActive = ((lampData >> 0x04) & 0x03) == 1;
            FlashStatus = FlashStatus.Off;
        }
    }
}
