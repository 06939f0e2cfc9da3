/*
 * Serializable holder for three ushort keys alongside the NodeNameFamily, NodeNameType and
 * NodeNamePosition entity objects.
 */
using System;
using Torronix.ApciPlus.Data.Entities;

namespace Torronix.ApciPlus.Data
{
    [Serializable]
    public class ActualNodeName
    {
        public ushort FamilyFk { get; set; }
        public ushort TypeFk { get; set; }
        public ushort PositionFk { get; set; }
        public NodeNameFamily NodeNameFamily { get; set; }
        public NodeNameType NodeNameType { get; set; }
        public NodeNamePosition NodeNamePosition { get; set; }
    }
}
