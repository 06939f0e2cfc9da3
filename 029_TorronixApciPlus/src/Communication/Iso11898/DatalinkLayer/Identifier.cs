using System;

namespace Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer
{
    /// <summary>
    /// A CAN identifier: the 11-bit base identifier and, in an extended (29-bit) frame, the 18-bit
    /// identifier extension below it.
    /// </summary>
    public struct Identifier : IEquatable<Identifier>
    {
        /// <summary>
        /// Creates an extended identifier from its base part (bits 28..18) and extension (bits 17..0).
        /// </summary>
        public Identifier(ushort baseIdentifier, uint identifierExtension)
        {
            BaseIdentifier = (ushort)(baseIdentifier & 0x7FF);
            IdentifierExtension = identifierExtension & 0x3FFFF;
            ExtensionFlag = 1;
        }

        /// <summary>
        /// Creates an identifier from its whole value, extended (29-bit) or standard (11-bit).
        /// </summary>
        public Identifier(uint value, bool extended)
        {
            if (extended)
            {
                BaseIdentifier = (ushort)((value >> 18) & 0x7FF);
                IdentifierExtension = value & 0x3FFFF;
                ExtensionFlag = 1;
            }
            else
            {
                BaseIdentifier = (ushort)(value & 0x7FF);
                IdentifierExtension = 0;
                ExtensionFlag = 0;
            }
        }

        /// <summary>
        /// The 11-bit base identifier.
        /// </summary>
        public ushort BaseIdentifier { get; set; }

        /// <summary>
        /// 1 for an extended (29-bit) identifier, 0 for a standard one.
        /// </summary>
        public byte ExtensionFlag { get; set; }

        /// <summary>
        /// The 18-bit identifier extension (extended identifiers only).
        /// </summary>
        public uint IdentifierExtension { get; set; }

        /// <summary>
        /// The whole identifier: base and extension for an extended identifier, the base alone otherwise.
        /// </summary>
        public uint Value => ExtensionFlag != 0
            ? ((uint)BaseIdentifier << 18) | (IdentifierExtension & 0x3FFFF)
            : BaseIdentifier;

        public bool Equals(Identifier other) => Value == other.Value && (ExtensionFlag != 0) == (other.ExtensionFlag != 0);

        public override bool Equals(object? obj) => obj is Identifier other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(Value, ExtensionFlag != 0);

        /// <summary>
        /// The value as four bytes, least significant byte first.
        /// </summary>
        public byte[] ToArray()
        {
            uint value = Value;
            return new[] { (byte)value, (byte)(value >> 8), (byte)(value >> 16), (byte)(value >> 24) };
        }

        public string ToString(string format) => Value.ToString(format);

        public override string ToString() => "0x" + Value.ToString(ExtensionFlag != 0 ? "X8" : "X3");
    }
}
