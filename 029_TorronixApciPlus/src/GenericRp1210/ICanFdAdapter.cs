/*
 * Settings for an adapter that has a separate data phase bus speed.
 */
namespace Torronix.ApciPlus.GenericRp1210
{
    public interface ICanFdAdapter
    {
        uint DataPhaseBussSpeed { get; set; }

        bool IgnoreMultipleClients { get; set; }
    }
}
