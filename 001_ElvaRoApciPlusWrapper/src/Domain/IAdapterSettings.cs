/*
 * Adapter settings for bus speed, an optional channel and ForceEolOff; UpdateInformation takes the
 * speed and channel in one call.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IAdapterSettings
    {
        uint BusSpeed { get; }

        bool ForceEolOff { get; }

        int? Channel { get; }

        void UpdateInformation(uint busSpeed, int? channel);

    }
}
