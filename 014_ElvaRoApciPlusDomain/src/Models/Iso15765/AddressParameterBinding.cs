/*
 * Holds how a parameter is reached by memory address: its memory range, byte order, alignment
 * values and access level.
 */
using System;
using Newtonsoft.Json;
using ElvaRo.ApciPlus.Domain.JsonConverters;

namespace ElvaRo.ApciPlus.Domain.Models.Iso15765
{
    [Serializable]
    public class AddressParameterBinding : IAddressParameterBinding
    {
        /// <summary>
        /// Read and written through MemoryRangeConverter. It is null until assigned, despite the
        /// non-nullable type.
        /// </summary>
        [JsonConverter(typeof(MemoryRangeConverter))]
        public IMemoryRange MemoryRange { get; set; } = null!;

        public bool IsBigEndian { get; set; }
        public int Alignment2 { get; set; }
        public int Alignment4 { get; set; }
        public int Alignment8 { get; set; }
        public int StructAlignment { get; set; }
        public byte AccessLevel { get; set; }
    }
}
