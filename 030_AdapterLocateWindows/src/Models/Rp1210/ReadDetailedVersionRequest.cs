/*
 * Carries the client id whose detailed version is requested.
 */
namespace AdapterLocate.Windows.Models.Rp1210;

public class ReadDetailedVersionRequest : IRequest
{
    public ReadDetailedVersionRequest(short clientId)
    {
        ClientId = clientId;
    }
    
    public short ClientId { get; }
}
