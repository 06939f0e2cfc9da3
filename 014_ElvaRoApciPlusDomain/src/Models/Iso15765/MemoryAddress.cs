/*
 * Identifies a memory location by memory id, area id and address.
 */
using System;

namespace ElvaRo.ApciPlus.Domain.Models.Iso15765
{
    [Serializable]
    public class MemoryAddress : IMemoryAddress
    {
        public byte MemoryIdentifier { get; set; }
        public byte AreaId { get; set; }
        public uint Address { get; set; }
    }
}
