/*
 * An RP1210 adapter identified by a short device ID, a name and a path.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IGenericRp1210Adapter : IRp1210Adapter
    {
        short DeviceId { get; }
        string Rp1210Name { get; }
        string Rp1210Path { get; }
    }
}
