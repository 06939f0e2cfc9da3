/*
 * Describes one Iso15765 enumeration: its global id, data size, caption fields, and its values
 * keyed by string.
 */
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.ValueRecord;

namespace ElvaRo.ApciPlus.Domain.Models.Iso15765
{
    [Serializable]
    public class Enum : IEnum, IEnumName
    {
        public string GlobalId { get; set; } = null!;
        public byte DataSize { get; set; }
        public uint CaptionId { get; set; }
        public string DefaultCaption { get; set; } = null!;
        public string Caption { get; set; } = null!;
        public uint CaptionRef { get; set; }
        /// <summary>
        /// Null until assigned; each entry maps a key string to an IEnumValue.
        /// </summary>
        public IReadOnlyDictionary<string, IEnumValue> EnumValues { get; set; } = null!;
    }
}
