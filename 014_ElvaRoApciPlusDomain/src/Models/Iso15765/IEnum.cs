/*
 * Describes an ISO 15765 enum by its global id and data size. Its string-keyed values are read and
 * written through the enum value JSON converter.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using ElvaRo.ApciPlus.Domain.JsonConverters;

namespace ElvaRo.ApciPlus.Domain.Models.Iso15765;

public interface IEnum
{
    string GlobalId { get; }

    byte DataSize { get; }

    [JsonProperty(ItemConverterType = typeof(Iso15765EnumValueConverter))]
    IReadOnlyDictionary<string, IEnumValue> EnumValues { get; }
}
