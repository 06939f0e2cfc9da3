/*
 * Groups an Msw string, a Mid byte and a Dst1 string.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IMidMswDst1Tuple
    {
        string Msw { get; }
        byte Mid { get; }
        string Dst1 { get; }
    }
}
