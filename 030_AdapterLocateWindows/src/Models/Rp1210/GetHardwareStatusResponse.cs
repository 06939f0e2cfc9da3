/*
 * Holds the raw client info bytes with their size, or an Error. The error constructor leaves
 * ClientInfo null and InfoSize 0.
 */
namespace AdapterLocate.Windows.Models.Rp1210;

public class GetHardwareStatusResponse : IResponse
{
    public GetHardwareStatusResponse(byte[] clientInfo, short infoSize)
    {
        ClientInfo = clientInfo;
        InfoSize = infoSize;
    }
    
    public GetHardwareStatusResponse(Error error)
    {
        Error = error;
    }

    public byte[] ClientInfo { get; }
    
    public short InfoSize { get; }
    
    public Error Error { get; }
}
