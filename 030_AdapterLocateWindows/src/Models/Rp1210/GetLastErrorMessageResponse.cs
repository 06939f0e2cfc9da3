/*
 * Holds a sub-error code and message, or an Error. The error constructor leaves SubErrorCode 0 and
 * Message null.
 */
namespace AdapterLocate.Windows.Models.Rp1210;

public class GetLastErrorMessageResponse : IResponse
{
    public GetLastErrorMessageResponse(short subErrorCode, string message)
    {
        SubErrorCode = subErrorCode;
        Message = message;
    }
    
    public GetLastErrorMessageResponse(Error error)
    {
        Error = error;
    }
    
    public short SubErrorCode { get; }
    
    public string Message { get; }
    
    public Error Error { get; }
}
