/*
 * A node name made of three numbers: family, type and position.
 */
using System;

namespace ElvaRo.ApciPlus.Domain.Models.Iso15765
{
    [Serializable]
    public class NodeName : INodeName
    {
        public ushort Family { get; set; }
        public ushort Type { get; set; }
        public ushort Position { get; set; }
        /// <summary>
        /// Joins the three numbers with dots; for example, Family 3, Type 12 and Position 1 gives
        /// "3.12.1".
        /// </summary>
        public override string ToString()
        {
            return $"{Family}.{Type}.{Position}";
        }
    }
}
