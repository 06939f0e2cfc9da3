/*
 * Groups a Mid byte with optional Msw and Dst1 strings.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class MidMswDst1Tuple : IMidMswDst1Tuple
{
    public string? Msw { get; set; }

    public byte Mid { get; set; }

    public string? Dst1 { get; set; }
}
