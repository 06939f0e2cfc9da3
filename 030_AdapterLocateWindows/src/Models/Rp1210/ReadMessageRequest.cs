/*
 * Carries the client id, buffer size and blocking flag for a message read. All values are fixed at
 * construction.
 */
namespace AdapterLocate.Windows.Models.Rp1210;

public class ReadMessageRequest : IRequest
{
    public ReadMessageRequest(
        short clientId,
        short bufferSize,
        short blockOnSend)
    {
        ClientId = clientId;
        BufferSize = bufferSize;
        BlockOnSend = blockOnSend;
    }
    
    public short ClientId { get; }
    
    public short BufferSize  { get; }
    
    public short BlockOnSend  { get; }
}
