/*
 * Holds the hard-reset and key-off-on reset time limits as uints.
 */
namespace ElvaRo.ApciPlus.Domain.Models.Iso15765;

public interface IMaximumResetTimes
{
    uint MaximumHardResetTime { get; }

    uint MaximumKeyOffOnResetTime { get; }
}
