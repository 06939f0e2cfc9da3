namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Bit encoded flags to indicate optional properties to query for in a node request.
/// </summary>
[Flags]
public enum EntityRequestProperty
{
    /// <summary>
    /// No optional properties
    /// </summary>
    None        = 0,
    /// <summary>
    /// The current entity status
    /// </summary>
    EntityStatus = 1 << 0,
    /// <summary>
    /// The current power mode
    /// </summary>
    PowerMode    = 1 << 1
}
