namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Level in result hierarchy.
    /// </summary>
    public enum ParameterUpdateResultLevel
    {
        /// <summary>
        /// ECU level.
        /// </summary>
        NodeResultLevel,
        /// <summary>
        /// Parameter level.
        /// </summary>
        ParameterResultLevel
    }
}
