/*
 * Describes a memory area by part-number key, area and memory IDs, start and end addresses,
 * security level and a linked MainSoftware entity.
 */
using Torronix.ApciPlus.Data.Entities;
namespace Torronix.ApciPlus.Data
{
    public class Area
    {
        public int PartNumberFk { get; set; }
        public uint AreaId { get; set; }
        public byte MemoryId { get; set; }
        public uint StartAddress { get; set; }
        public uint EndAddress { get; set; }
        public byte SecurityLevel { get; set; }
        public MainSoftware MainSoftware { get; set; }
    }
}
