/*
 * Carries no data; the request type alone selects the version call.
 */
namespace AdapterLocate.Windows.Models.Rp1210;

public class ReadVersionRequest : IRequest
{
}
