/*
 * Wraps an Rp1210Result code as an immutable failure value.
 */
namespace AdapterLocate.Windows.Models.Rp1210;

public class Error
{
    public Rp1210Result Code { get; }

    public Error(Rp1210Result code)
    {
        Code = code;
    }
}
