namespace ElvaRo.Core.ValueObjects.FaultAggregate
{
    /// <summary>
    /// Represents a warning lamp information
    /// </summary>
    internal class WarningLamp : Lamp
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WarningLamp"/> class.
        /// </summary>
        /// <param name="active">if set to <c>true</c> [active].</param>
        /// <param name="flashStatus">The flash status.</param>
        internal WarningLamp(bool active, FlashStatus flashStatus) : base(active, flashStatus)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="WarningLamp" /> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public WarningLamp(byte[] data)
        {
            // The warning lamp uses bits 3-2 of each byte. For example, data[0]=0x04 makes it
            // active.
            IsActive = ((data[0] >> 2) & 0x03) == 1;
            FlashStatus = GetFlashStatus((data[1] >> 2) & 0x03);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WarningLamp"/> class.
        /// </summary>
        /// <param name="lampData">The lamp data.</param>
        public WarningLamp(byte lampData)
        {
            // In the single-byte layout the warning lamp also uses bits 3-2, the same position as
            // in the array layout.
            IsActive = ((lampData >> 2) & 0x03) == 1;
            FlashStatus = FlashStatus.Off;
        }
    }
}
