/*
 * Empty settings for Io.Protocol: ApplySettings does nothing and Clone returns a new instance;
 * VocomIoctl.Connect builds its connection string from one.
 */
namespace Torronix.ApciPlus.Uwa0020;

using Torronix.ApciPlus.Communication;

internal class IoCommunicationSettings : ICommunicationSettings
{
    public object Clone()
    {
        return new IoCommunicationSettings();
    }

    public string Name => "Io communication settings";

    public void ApplySettings(IConnection connection)
    {
    }

    public IProtocol AdapterProtocol => Io.Protocol;
}
