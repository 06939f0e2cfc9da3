namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Holds the raw MessageData next to Value and an Exception; nothing here keeps them
    /// consistent.
    /// </summary>
    public class VehicleIdentificationNumber : IVehicleIdentificationNumber
    {
        public byte[] MessageData { get; set; }
        public string Value { get; set; }
        public Exception Exception { get; set; }
    }
}
