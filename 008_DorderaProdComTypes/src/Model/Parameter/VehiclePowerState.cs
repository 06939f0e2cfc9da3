namespace Dordera.ProdCom.Types.Model.Parameter
{
    // As per SAE j1979-2. The discrete values are for OBD MM, but I believe it is a safe measurement to avoid magic numbers
    public enum VehiclePowerState
    {
        /// <summary>
        /// Defaults to Unknown; NotAvailable is 0x0F, not the next value.
        /// </summary>
        Unknown,
        Off,
        On,
        NotAvailable = 0x0F
    }
}
