/*
 * Every RP1210 response exposes Error; a null value means the call succeeded.
 */
namespace AdapterLocate.Windows.Models.Rp1210;

public interface IResponse
{
    Error Error { get; }
}
