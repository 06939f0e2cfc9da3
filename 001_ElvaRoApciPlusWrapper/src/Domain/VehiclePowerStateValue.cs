namespace ElvaRo.ApciPlusWrapper.Domain
{
    public enum VehiclePowerStateValue
    {
        Unknown,

        Off,

        On,

        /// <summary>
        /// The first three members take 0, 1 and 2; 0xF is set apart from them.
        /// </summary>
        NotAvailable = 0xF, // (0xF is '1111' in bin) // when message is not received for 1 sec
    }
}
