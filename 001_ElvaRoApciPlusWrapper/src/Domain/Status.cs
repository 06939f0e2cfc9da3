namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Fault status derived from the DTC status byte. The numeric values are fixed, so do not
    /// reorder the members.
    /// </summary>
    public enum Status
    {
        /// <summary>
        /// A monitoring fault is present.
        /// </summary>
        Active = 0,
        /// <summary>
        /// A monitoring fault is not present.
        /// </summary>
        Inactive = 1,
        /// <summary>
        /// A monitoring fault is possibly present, but the bit of interest in the DTC status byte is not covered.
        /// </summary>
        Unidentified = 2,
        /// <summary>
        /// A monitoring fault was identified, but has now healed.
        /// </summary>
        VerifiedOk = 3,
        /// <summary>
        /// Result of faultcode inputdata algorithms.
        /// </summary>
        Undefined = 4
    }
}
