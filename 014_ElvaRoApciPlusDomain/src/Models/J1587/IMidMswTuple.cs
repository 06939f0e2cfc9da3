/*
 * Pairs an Msw string with a byte Mid.
 */
namespace ElvaRo.ApciPlus.Domain.Models.J1587;

public interface IMidMswTuple
{
    string Msw { get; }

    byte Mid { get; }
}
