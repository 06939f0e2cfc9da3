using System;
using System.Collections.Generic;

namespace ElvaRo.ApciPlus.Domain.Models.J1587
{
    /// <summary>
    /// Holds the parameter properties of a J1587 ECU read from the J1587 IPF and/or the J1587 database
    /// </summary>
    [Serializable]
    public class ParameterPropertiesData : IParameterPropertiesData
    {
        /// <summary>
        /// Errors are collected here instead of being thrown, so readers must check this list.
        /// </summary>
        public IReadOnlyList<Exception> Errors { get; set; } = null!;

        /// <summary>
        /// Key: MID 128 or 229 (or perhaps blank). Value: Parameters of interest for that MID
        /// </summary>
        public IReadOnlyDictionary<byte, IReadOnlyDictionary<string, IParameterData>> ParameterProperties { get; set; } = null!;
    }
}
