namespace AdapterLocate.Windows.Models.Rp1210;

/// <summary>
/// Marks the parameter object of one RP1210 call; the counterpart of <see cref="IResponse"/>.
/// </summary>
public interface IRequest
{
}
