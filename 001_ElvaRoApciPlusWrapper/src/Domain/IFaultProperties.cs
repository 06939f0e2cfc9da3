/*
 * Wraps a set of FaultProperty flags, whose members combine by bitwise OR.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IFaultProperties
    {
        FaultProperty Flags { get; }
    }
}
