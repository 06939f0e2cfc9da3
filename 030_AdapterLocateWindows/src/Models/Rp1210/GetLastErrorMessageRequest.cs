namespace AdapterLocate.Windows.Models.Rp1210;

/// <summary>
/// Both properties have no setter or constructor, so they are always zero.
/// </summary>
public class GetLastErrorMessageRequest : IRequest
{
    public short ClientId { get; }
    public short ErrorCode { get; }
}
