/*
 * A J1587 architecture result that holds only its protocol.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IJ1587Result
    {
        IProtocol Protocol { get; }
    }
}
