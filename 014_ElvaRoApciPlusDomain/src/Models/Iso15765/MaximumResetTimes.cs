/*
 * Holds two reset time limits as unsigned integers.
 */
using System;

namespace ElvaRo.ApciPlus.Domain.Models.Iso15765
{
    [Serializable]
    public class MaximumResetTimes : IMaximumResetTimes
    {
        public uint MaximumHardResetTime { get; set; }
        public uint MaximumKeyOffOnResetTime { get; set; }
    }
}
