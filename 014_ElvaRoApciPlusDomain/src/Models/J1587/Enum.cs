using System.Collections.Generic;
using Newtonsoft.Json;
using ElvaRo.ApciPlus.Domain.JsonConverters;

namespace ElvaRo.ApciPlus.Domain.Models.J1587
{
    /// <summary>
    /// Represents an enum instance containing enumeration ID and associated enumeration values
    /// </summary>
    [System.Serializable]
#pragma warning disable S2437
    public class Enum : IEnum
#pragma warning restore S2437
    {
        /// <summary>
        /// Gets or sets the global ID as specified in the J1587 standard
        /// </summary>
        public ushort GlobalId { get; set; }

        /// <summary>
        /// Gets or sets a read only dictionary with byte of enum values as key and IEnumValue as value
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(J1587EnumValueConverter))]
        public IReadOnlyDictionary<byte, IEnumValue> EnumValues { get; set; } = null!;
    }
}
