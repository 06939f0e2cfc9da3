/*
 * A DoIP entity's VIN, its 16-bit logical address and its IP address string.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IDoipEntity
    {
        string Vin { get; }
        ushort LogicalAddress { get; }
        string Ip { get; }
    }
}
