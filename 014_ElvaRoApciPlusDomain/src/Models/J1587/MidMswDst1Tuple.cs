using System;

namespace ElvaRo.ApciPlus.Domain.Models.J1587
{
    /// <summary>
    /// Represents a measurement service within an MID
    /// </summary>
    [Serializable]
    public class MidMswDst1Tuple : MidMswTuple, IMidMswDst1Tuple
    {
        /// <summary>
        /// Gets or sets the MSW-level specific DST-1-like German string describing what this service is about
        /// </summary>
        public string? Dst1 { get; set; }
    }
}
