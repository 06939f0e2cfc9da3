namespace AdapterLocate.Windows.Models.Rp1210;

/// <summary>
/// ClientId and ErrorCode name the client and the error code whose message is requested.
/// </summary>
public class GetLastErrorMessageRequest : IRequest
{
    public short ClientId { get; set; }
    public short ErrorCode { get; set; }
}
