namespace AdapterLocate.Windows.Models.Rp1210;

/// <summary>
/// ErrorCode has no setter and no constructor, so it is always zero.
/// </summary>
public class GetErrorMessageRequest : IRequest
{
    public short ErrorCode { get; }
}
