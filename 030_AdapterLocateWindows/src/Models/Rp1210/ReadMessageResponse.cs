/*
 * Holds the received message bytes, or an Error, which leaves ApiMessage null.
 */
namespace AdapterLocate.Windows.Models.Rp1210;

public class ReadMessageResponse : IResponse
{
    public ReadMessageResponse(byte[] apiMessage)
    {
        ApiMessage = apiMessage;
    }
    
    public ReadMessageResponse(Error error)
    {
        Error = error;
    }

    public byte[] ApiMessage { get; }
    
    public Error Error { get; }
}
