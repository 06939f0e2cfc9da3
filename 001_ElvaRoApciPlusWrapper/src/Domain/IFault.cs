/*
 * A fault that exposes a single member, its IFaultId.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IFault
    {
        IFaultId Id { get; }
    }
}
