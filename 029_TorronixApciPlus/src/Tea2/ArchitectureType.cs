namespace Torronix.ApciPlus.Tea2
{
    /// <summary>
    /// Architecture of a unit as the MID information reports it; TEA units answer with 1.
    /// </summary>
    public enum ArchitectureType : ushort
    {
        TEA = 1
    }
}
