namespace AdapterLocate.Windows.Models.Rp1210;

/// <summary>
/// ErrorCode is the error code whose message is requested.
/// </summary>
public class GetErrorMessageRequest : IRequest
{
    public short ErrorCode { get; set; }
}
