/*
 * Half or full duplex choice, held by IConfiguration's Duplex property.
 */
namespace Torronix.ApciPlus.Communication.Iso15765.NetworkLayer
{
    public enum Duplex
    {
        Half,
        Full,
    }
}
