/*
 * One enumeration entry: its numeric value, identifier and caption id.
 */
using System;
using Torronix.ApciPlus.Architecture.ValueRecord;

namespace ElvaRo.ApciPlus.Domain.Models.Iso15765
{
    [Serializable]
    public class EnumValue : IEnumValue, IEnumValueData
    {
        /// <summary>
        /// Unlike Identifier, this caption is declared nullable and may be absent.
        /// </summary>
        public string? DefaultCaption { get; set; }
        public uint CaptionId { get; set; }
        public ulong Value { get; set; }
        public string Identifier { get; set; } = null!;
    }
}
