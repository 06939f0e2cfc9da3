/*
 * Connection info wrapping a NicUdpCarrier created with each instance; Connection and IsConnected
 * keep their defaults, null and false, because nothing here sets them, and Dispose and
 * SetDisconnected do nothing.
 */
namespace Torronix.ApciPlus.DoIP;

using Torronix.ApciPlus.Communication;

internal class NicUdpConnectionInfo : IConnectionInfo
{
    public void Dispose()
    {
    }

    public string Description => "Carrier Description";

    public ICarrier Carrier => carrier;

    public Connection? Connection { get; private set; }

    public bool IsConnected { get; private set; }

    public WirelessState IsWireless()
    {
        return WirelessState.NotSupported;
    }

    public void SetDisconnected()
    {
    }

    public override string ToString()
    {
        return "";
    }

    private readonly NicUdpCarrier carrier = new NicUdpCarrier();
}
