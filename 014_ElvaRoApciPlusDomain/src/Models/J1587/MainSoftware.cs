using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture;
using ElvaRo.ApciPlus.Interfaces;
using Newtonsoft.Json;
using ElvaRo.ApciPlus.Domain.JsonConverters;

namespace ElvaRo.ApciPlus.Domain.Models.J1587
{
    /// <summary>
    /// Represents a J1587 ECU 'mainsoftware' version as stored in the database
    /// </summary>
    public class MainSoftware : IMainSoftware, ICloneable<IMainSoftware>
    {
        /// <summary>
        /// ByteOrder and Flags are stored as raw bytes from the database.
        /// </summary>
        public uint PartNumber { get; set; }
        public byte ByteOrder { get; set; }
        public byte Flags { get; set; }

        /// <summary>
        /// Key: ECU mid. Value: Sorted list of parameter and associated components, sorted by <see cref="IMidParameterBinding.Address"/>. 
        /// </summary>
        /// <remarks>
        /// Applies only to ECU:s with P_BUS mids like 128 and 229
        /// </remarks>
        [JsonProperty(ItemConverterType = typeof(MidParameterBindingConverter))]
        public IReadOnlyDictionary<byte, IReadOnlyList<IMidParameterBinding>>? MidParameterBindings { get; set; }
    }
}
