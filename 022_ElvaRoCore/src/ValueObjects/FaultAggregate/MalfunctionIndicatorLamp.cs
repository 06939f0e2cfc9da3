namespace ElvaRo.Core.ValueObjects.FaultAggregate
{
    /// <summary>
    /// Represents a malfunctions indicator lamp information
    /// </summary>
    internal class MalfunctionIndicatorLamp : Lamp
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MalfunctionIndicatorLamp"/> class.
        /// </summary>
        /// <param name="active">if set to <c>true</c> [active].</param>
        /// <param name="flashStatus">The flash status.</param>
        internal MalfunctionIndicatorLamp(bool active, FlashStatus flashStatus) : base(active, flashStatus)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="MalfunctionIndicatorLamp" /> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public MalfunctionIndicatorLamp(byte[] data)
        {
            // A lamp is active only when its 2-bit field equals exactly 1. For example,
            // data[0]=0x40 gives (0x40>>6)&3=1, so the lamp is active, while 0xC0 gives 3, so it
            // is not.
            IsActive = ((data[0] >> 6) & 0x03) == 1;
            FlashStatus = GetFlashStatus((data[1] >> 6) & 0x03);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MalfunctionIndicatorLamp"/> class.
        /// </summary>
        /// <param name="lampData">The lamp data.</param>
        public MalfunctionIndicatorLamp(byte lampData)
        {
            // The same bit 7-6 rule as the array form, but flash is fixed to Off. Lamps(byte)
            // passes 0 here, so the result there is always inactive.
            IsActive = ((lampData >> 6) & 0x03) == 1;
            FlashStatus = FlashStatus.Off;
        }
    }
}
