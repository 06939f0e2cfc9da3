/*
 * Gives access to timing and session-handling settings for an application layer.
 */
namespace Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer
{
    public interface IApplicationLayerable
    {
        IApplicationTimeable ApplicationLayerSettings { get; }
    }
}
