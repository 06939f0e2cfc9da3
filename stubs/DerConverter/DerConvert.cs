// Stand-in for the DerConverter package, which is not served: DER (ASN.1) decoding with the
// members that Torronix.ApciPlus's endorsement key check calls (DerConvert.Decode, SEQUENCE, OBJECT IDENTIFIER,
// BIT STRING and INTEGER). Other universal types decode to DerAsnType with their raw content.
using System.Collections;
using System.Numerics;
using DerConverter.Asn;
using DerConverter.Asn.KnownTypes;

namespace DerConverter
{
    public static class DerConvert
    {
        /// <summary>
        /// Decodes one DER element; bytes after it are ignored.
        /// </summary>
        public static DerAsnType Decode(byte[] rawData)
        {
            ArgumentNullException.ThrowIfNull(rawData);
            int position = 0;
            return Decode(rawData, ref position);
        }

        internal static DerAsnType Decode(byte[] data, ref int position)
        {
            byte tag = ReadByte(data, ref position);
            if ((tag & 0x1F) == 0x1F)
                throw new FormatException("Multi-byte ASN.1 tags are not supported.");
            int length = ReadLength(data, ref position);
            if (length > data.Length - position)
                throw new FormatException($"ASN.1 length {length} exceeds the {data.Length - position} bytes left.");
            var content = new byte[length];
            Array.Copy(data, position, content, 0, length);
            position += length;

            return tag switch
            {
                DerAsnInteger.TagValue => new DerAsnInteger(content),
                DerAsnBitString.TagValue => new DerAsnBitString(content),
                DerAsnObjectIdentifier.TagValue => new DerAsnObjectIdentifier(content),
                DerAsnSequence.TagValue => new DerAsnSequence(content),
                _ => new DerAsnType(tag, content),
            };
        }

        private static byte ReadByte(byte[] data, ref int position)
        {
            if (position >= data.Length)
                throw new FormatException("Unexpected end of DER data.");
            return data[position++];
        }

        private static int ReadLength(byte[] data, ref int position)
        {
            byte first = ReadByte(data, ref position);
            if (first < 0x80)
                return first;
            int count = first & 0x7F;
            if (count == 0)
                throw new FormatException("Indefinite length is not allowed in DER.");
            if (count > 4)
                throw new FormatException("ASN.1 length too large.");
            long length = 0;
            for (int i = 0; i < count; i++)
                length = (length << 8) | ReadByte(data, ref position);
            if (length > int.MaxValue)
                throw new FormatException("ASN.1 length too large.");
            return (int)length;
        }
    }
}

namespace DerConverter.Asn
{
    /// <summary>
    /// A decoded DER element: its tag and content octets.
    /// </summary>
    public class DerAsnType
    {
        public DerAsnType(byte tag, byte[] rawValue)
        {
            Tag = tag;
            RawValue = rawValue;
        }

        public byte Tag { get; }

        /// <summary>The content octets, without tag and length.</summary>
        public byte[] RawValue { get; }
    }
}

namespace DerConverter.Asn.KnownTypes
{
    public class DerAsnSequence : DerAsnType
    {
        internal const byte TagValue = 0x30;

        public DerAsnSequence(byte[] rawValue) : base(TagValue, rawValue)
        {
            var items = new List<DerAsnType>();
            int position = 0;
            while (position < rawValue.Length)
                items.Add(DerConvert.Decode(rawValue, ref position));
            Value = items.ToArray();
        }

        public DerAsnType[] Value { get; }
    }

    public class DerAsnInteger : DerAsnType
    {
        internal const byte TagValue = 0x02;

        public DerAsnInteger(byte[] rawValue) : base(TagValue, rawValue)
        {
            if (rawValue.Length == 0)
                throw new FormatException("Empty ASN.1 INTEGER.");
            Value = new BigInteger(rawValue, isUnsigned: false, isBigEndian: true);
        }

        public BigInteger Value { get; }
    }

    public class DerAsnObjectIdentifier : DerAsnType
    {
        internal const byte TagValue = 0x06;

        public DerAsnObjectIdentifier(byte[] rawValue) : base(TagValue, rawValue)
        {
            if (rawValue.Length == 0)
                throw new FormatException("Empty ASN.1 OBJECT IDENTIFIER.");
            var arcs = new List<int>();
            long arc = 0;
            bool first = true;
            for (int i = 0; i < rawValue.Length; i++)
            {
                arc = (arc << 7) | (uint)(rawValue[i] & 0x7F);
                if (arc > int.MaxValue)
                    throw new FormatException("ASN.1 OBJECT IDENTIFIER arc too large.");
                if ((rawValue[i] & 0x80) != 0)
                    continue;
                if (first)
                {
                    // The first subidentifier holds the first two arcs as 40 * a + b.
                    int a = arc < 40 ? 0 : arc < 80 ? 1 : 2;
                    arcs.Add(a);
                    arcs.Add((int)(arc - 40 * a));
                    first = false;
                }
                else
                {
                    arcs.Add((int)arc);
                }
                arc = 0;
            }
            if ((rawValue[^1] & 0x80) != 0)
                throw new FormatException("Truncated ASN.1 OBJECT IDENTIFIER.");
            Value = arcs.ToArray();
        }

        public int[] Value { get; }
    }

    public class DerAsnBitString : DerAsnType
    {
        internal const byte TagValue = 0x03;

        /// <summary>
        /// The bits as one big-endian number: index 0 is the last bit of the string, so copying
        /// the array to bytes and reversing them gives the string's octets in order.
        /// </summary>
        public DerAsnBitString(byte[] rawValue) : base(TagValue, rawValue)
        {
            if (rawValue.Length == 0)
                throw new FormatException("Empty ASN.1 BIT STRING.");
            int unusedBits = rawValue[0];
            if (unusedBits > 7 || (rawValue.Length == 1 && unusedBits != 0))
                throw new FormatException("Invalid unused bit count in ASN.1 BIT STRING.");
            var octets = rawValue.Skip(1).Reverse().ToArray();
            var all = new BitArray(octets);
            var bits = new BitArray(all.Length - unusedBits);
            for (int i = 0; i < bits.Length; i++)
                bits[i] = all[i + unusedBits];
            Value = bits;
        }

        public BitArray Value { get; }
    }
}
