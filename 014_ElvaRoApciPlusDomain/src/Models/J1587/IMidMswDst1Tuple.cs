/*
 * Adds a Dst1 string to the Msw and Mid of its base tuple.
 */
namespace ElvaRo.ApciPlus.Domain.Models.J1587;

public interface IMidMswDst1Tuple : IMidMswTuple
{
    string Dst1 { get; }
}
