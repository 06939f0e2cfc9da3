namespace AdapterLocate.Windows.Models;

public enum WlanQuality: byte
{
    /// <summary>
    /// Zero is also what raw values above 4 map to.
    /// </summary>
    Unknown = 0,    // Unknown signal strength
    Weak = 1,       // Weak signal strength
    Reasonable = 2, // Reasonable / default signal strength
    Good = 3,       // Good signal strength
    Excellent = 4   // Excellent signal strength
}
