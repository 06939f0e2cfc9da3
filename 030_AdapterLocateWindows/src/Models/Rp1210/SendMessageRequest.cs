/*
 * Carries the client id, message bytes and size, and the notify and blocking flags for a send.
 */
namespace AdapterLocate.Windows.Models.Rp1210;

public class SendMessageRequest : IRequest
{
    public short ClientId { get; }
    
    public byte[] ClientMessage { get; }
    
    public short MessageSize  { get; }
    
    public short NotifyStatusOnTx  { get; }
    
    public short BlockOnSend { get; }
}
