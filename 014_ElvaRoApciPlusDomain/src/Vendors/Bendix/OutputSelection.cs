/*
 * An immutable group of three bytes used for each selection within OutputPatternActivationData. It
 * exposes the bytes individually, as a read-only view in order, and as six hex digits.
 */
using Torronix.ApciPlus.Utilities;
using System;
using System.Collections.Generic;

namespace ElvaRo.ApciPlus.Domain.Vendors.Bendix
{
    public class OutputSelection
    {
        readonly List<byte> bytes = new List<byte>(3);

        public OutputSelection(byte byte1, byte byte2, byte byte3)
        {
            bytes.Add(byte1);
            bytes.Add(byte2);
            bytes.Add(byte3);
        }

        public byte Byte1 { get { return bytes[0]; } }
        public byte Byte2 { get { return bytes[1]; } }
        public byte Byte3 { get { return bytes[2]; } }

        public System.Collections.ObjectModel.ReadOnlyCollection<Byte> Bytes { get { return bytes.AsReadOnly(); } }

        public override string ToString()
        {
            return "0x" + Byte1.ToString("x2") + Byte2.ToString("x2") + Byte3.ToString("x2");
        }
    }
}
