/*
 * Carries the command number, client id, command bytes and message size for a command call.
 */
namespace AdapterLocate.Windows.Models.Rp1210;

public class SendCommandRequest : IRequest
{
    public short CommandNumber  { get; }
    
    public short ClientId  { get; }
    
    public byte[] ClientCommand { get; }
    
    public short MessageSize  { get; }
}
