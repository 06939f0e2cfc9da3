/*
 * A memory span given as a start address plus a size.
 */
using System;
using Newtonsoft.Json;
using ElvaRo.ApciPlus.Domain.JsonConverters;

namespace ElvaRo.ApciPlus.Domain.Models.Iso15765
{
    [Serializable]
    public class MemoryRange : IMemoryRange
    {
        /// <summary>
        /// Read and written through MemoryAddressConverter; null until assigned.
        /// </summary>
        [JsonConverter(typeof(MemoryAddressConverter))]
        public IMemoryAddress MemoryAddress { get; set; } = null!;
        public uint Size { get; set; }
    }
}
