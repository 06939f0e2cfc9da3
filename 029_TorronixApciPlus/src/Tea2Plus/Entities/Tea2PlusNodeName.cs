namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    /// <summary>
    /// Represents the identity of a unique TEA 2 Plus device.
    /// </summary>
    public class Tea2PlusNodeName
    {
    }
}
