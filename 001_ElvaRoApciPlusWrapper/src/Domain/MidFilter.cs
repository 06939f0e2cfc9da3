/*
 * Filters by an optional Mid byte; null means no Mid value is set.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class MidFilter : IMidFilter
{
    public byte? Mid { get; set; }
}
