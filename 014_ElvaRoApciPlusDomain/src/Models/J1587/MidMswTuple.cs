using System;

namespace ElvaRo.ApciPlus.Domain.Models.J1587
{
    /// <summary>
    /// The Msw value defaults to null! and must be set before use.
    /// </summary>
    [Serializable]
    public class MidMswTuple : IMidMswTuple
    {
        /// <summary>
        /// Gets or sets a service identification as used by SID 9
        /// </summary>
        public string Msw { get; set; } = null!;

        /// <summary>
        /// Gets or sets a MID in the context this tuple belongs to
        /// </summary>
        public byte Mid { get; set; }
    }
}
