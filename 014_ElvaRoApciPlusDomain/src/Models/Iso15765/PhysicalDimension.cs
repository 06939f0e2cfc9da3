/*
 * Describes a physical dimension by id and caption, and whether it is an Apcidb quantity.
 */
using System;

namespace ElvaRo.ApciPlus.Domain.Models.Iso15765
{
    [Serializable]
    public class PhysicalDimension : IPhysicalDimension
    {
        public uint CaptionId { get; set; }
        public string Caption { get; set; } = null!;
        public string Id { get; set; } = null!;
        public bool IsApcidbQuantity { get; set; }
    }
}
