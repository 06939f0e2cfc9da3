/*
 * Holds either the message text or an Error; on error, Message is null.
 */
namespace AdapterLocate.Windows.Models.Rp1210;

public class GetErrorMessageResponse : IResponse
{
    public GetErrorMessageResponse(string message)
    {
        Message = message;
    }
    
    public GetErrorMessageResponse(Error error)
    {
        Error = error;
    }

    public string Message { get; }
    
    public Error Error { get; }
}
