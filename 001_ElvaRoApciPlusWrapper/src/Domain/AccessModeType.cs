namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// The values are explicit, so ReadOnly, the 0 value, is what an unset field holds.
/// </summary>
public enum AccessModeType : int
{
    /// <summary>
    /// The parameter is read-only. The parameter value cannot be changed.
    /// </summary>
    ReadOnly = 0,
    /// <summary>
    /// The parameter is write-only. The parameter value can be changed.
    /// The value cannot be read back.
    /// </summary>
    WriteOnly = 1,
    /// <summary>
    /// The parameter is readable and writeable. The parameter value can be changed and read.
    /// </summary>
    ReadWrite = 2
}
