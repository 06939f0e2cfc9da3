/*
 * The maximum key off-on reset time and the maximum hard reset time, as unsigned values.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IMaximumResetTimes
    {
        uint MaximumKeyOffOnResetTime { get; }
        uint MaximumHardResetTime { get; }
    }
}
