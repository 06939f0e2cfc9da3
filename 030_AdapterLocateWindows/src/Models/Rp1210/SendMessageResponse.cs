/*
 * Success carries no data; a non-null Error alone marks failure.
 */
namespace AdapterLocate.Windows.Models.Rp1210;

public class SendMessageResponse : IResponse
{
    public SendMessageResponse()
    {
    }

    public SendMessageResponse(Error error)
    {
        Error = error;
    }
    
    public Error Error { get; }
}
