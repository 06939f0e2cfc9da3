/*
 * Gives access to the service that requests flow-control parameter changes.
 */
namespace Torronix.ApciPlus.Communication.Iso15765.NetworkLayer
{
    public interface IProtocolParameterSettingServices
    {
        IChangeParameter ChangeParameter { get; }
    }
}
