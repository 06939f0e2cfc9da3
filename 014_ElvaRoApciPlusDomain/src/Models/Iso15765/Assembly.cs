/*
 * Links one assembly part number to the hardware part numbers listed for it.
 */
using System;
using System.Collections.Generic;

namespace ElvaRo.ApciPlus.Domain.Models.Iso15765
{
    [Serializable]
    public class Assembly : IAssembly
    {
        public uint PartNumber { get; set; }
        /// <summary>
        /// Defaults to an empty list, so readers never see null unless null is assigned.
        /// </summary>
        public IReadOnlyList<uint> HardwarePartNumbers { get; set; } = new List<uint>(0);
    }
}
