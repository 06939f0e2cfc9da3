/*
 * Success carries no data; a non-null Error alone marks failure.
 */
namespace AdapterLocate.Windows.Models.Rp1210;

public class SendCommandResponse : IResponse
{
    public SendCommandResponse()
    {
    }

    public SendCommandResponse(Error error)
    {
        Error = error;
    }
    
    public Error Error { get; }
}
