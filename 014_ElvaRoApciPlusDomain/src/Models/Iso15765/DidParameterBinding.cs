/*
 * Holds how a parameter is reached by data identifier: byte order, the identifier, read and
 * read/write access levels, and data size.
 */
using System;

namespace ElvaRo.ApciPlus.Domain.Models.Iso15765
{
    [Serializable]
    public class DidParameterBinding : IDidParameterBinding
    {
        public bool IsBigEndian { get; set; }
        public ushort DataIdentifier { get; set; }
        public byte ReadAccessLevel { get; set; }
        public byte ReadWriteAccessLevel { get; set; }
        public uint DidDataSize { get; set; }
    }
}
