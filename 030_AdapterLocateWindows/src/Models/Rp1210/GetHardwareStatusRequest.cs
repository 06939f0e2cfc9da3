/*
 * Carries the client id and blocking flag for a hardware status query.
 */
namespace AdapterLocate.Windows.Models.Rp1210;

public class GetHardwareStatusRequest : IRequest
{
    public GetHardwareStatusRequest(short clientId, short blockOnRequest)
    {
        ClientId = clientId;
        BlockOnRequest = blockOnRequest;
    }

    public short ClientId  { get; }
    public short BlockOnRequest  { get; }
}
