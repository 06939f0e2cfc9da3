/*
 * Holds two reset time limits: one for a key off/on reset and one for a hard reset.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class MaximumResetTimes : IMaximumResetTimes
{
    public uint MaximumKeyOffOnResetTime { get; set; }

    public uint MaximumHardResetTime { get; set; }
}
