/*
 * Carries the device id, protocol string, send and receive buffer sizes and packetizing flag for
 * ClientConnect; all are fixed at construction.
 */
namespace AdapterLocate.Windows.Models.Rp1210;

public class ClientConnectRequest : IRequest
{
    public ClientConnectRequest(
        short deviceId,
        string protocol,
        int sendBuffer,
        int receiveBuffer,
        short isAppPacketizingIncomingMsgs)
    {
        DeviceId = deviceId;
        Protocol = protocol;
        SendBuffer = sendBuffer;
        ReceiveBuffer = receiveBuffer;
        IsAppPacketizingIncomingMsgs = isAppPacketizingIncomingMsgs;
    }

    public short DeviceId { get; }
    public string Protocol { get; }
    public int SendBuffer { get; }
    public int ReceiveBuffer { get; }
    public short IsAppPacketizingIncomingMsgs { get; }
}
