namespace ElvaRo.Core.ValueObjects.FaultAggregate
{
    /// <summary>
    /// Represents a stop lamp information
    /// </summary>
    internal class StopLamp : Lamp
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StopLamp"/> class.
        /// </summary>
        /// <param name="active">if set to <c>true</c> [active].</param>
        /// <param name="flashStatus">The flash status.</param>
        internal StopLamp(bool active, FlashStatus flashStatus) : base(active, flashStatus)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="StopLamp" /> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public StopLamp(byte[] data)
        {
            // The stop lamp uses bits 5-4 of each byte. For example, data[0]=0x10 makes it active,
            // and data[1]=0x10 gives flash Fast.
            IsActive = ((data[0] >> 4) & 0x03) == 1;
            FlashStatus = GetFlashStatus((data[1] >> 4) & 0x03);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StopLamp"/> class.
        /// </summary>
        /// <param name="lampData">The lamp data.</param>
        public StopLamp(byte lampData)
        {
            // In the single-byte layout the stop lamp is read from bits 1-0. For example, 0x01
            // makes it active.
            IsActive = (lampData & 0x03) == 1;
            FlashStatus = FlashStatus.Off;
        }
    }
}
