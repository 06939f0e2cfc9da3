/*
 * Holds a security access level and record, and turns a seed into a key by taking the ones' or
 * two's complement of the seed bytes, as chosen at construction. The constructor rejects any other
 * calculation value. CalculateKey dispatches on that value to one shared Complement routine that
 * differs only in its starting carry.
 */
using System;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Tea2Plus
{
    public sealed class DevelopmentSecurityData : ISecurityData
    {
        private static BothLogs log = new BothLogs(new DoubleLog(typeof(DevelopmentSecurityData)));
        private DevelopmentKeyCalculation keyCalculation;

        public DevelopmentSecurityData(byte accessLevel, byte[] accessDataRecord, DevelopmentKeyCalculation keyCalculation)
        {
            Check.InRange.Require(log, (keyCalculation == DevelopmentKeyCalculation.OnesComplement || keyCalculation == DevelopmentKeyCalculation.TwosComplement), "keyCalculation", keyCalculation, "keyCalculation has illegal value: {0}", keyCalculation);

            AccessLevel = accessLevel;
            AccessDataRecord = accessDataRecord;
            this.keyCalculation = keyCalculation;
        }

        public byte AccessLevel { get; private set; }

        public byte[] AccessDataRecord { get; private set; }

        /// <summary>
        /// Requires a non-null seed. The key always has the same length as the seed, and the seed
        /// array itself is not changed.
        /// </summary>
        public byte[] CalculateKey(byte[] seed)
        {
            Check.NotNull.Require(log, seed, "seed");
            switch (keyCalculation)
            {
                case DevelopmentKeyCalculation.OnesComplement:
                    return OneComplement(seed);
                case DevelopmentKeyCalculation.TwosComplement:
                    return TwoComplement(seed);
                default:
                    throw new InvalidOperationException("Invalid DevelopmentKeyCalculation");
            }
        }

        private static byte[] OneComplement(byte[] data)
        {
            return Complement(data, 1);
        }

        private static byte[] TwoComplement(byte[] data)
        {
            return Complement(data, 2);
        }

        /// <summary>
        /// Treats the bytes as one big-endian number and walks from the last byte to the first.
        /// With oneOrTwo = 1 the carry starts at 0, so each byte is simply inverted. With 2 it
        /// starts at 1, which adds one to the inverted number. Example with 2 and {0x12, 0x34}:
        /// ~0x34 + 1 = 0xCC, so the carry clears; then ~0x12 = 0xED, giving {0xED, 0xCC}, which is
        /// 0x10000 - 0x1234.
        /// </summary>
        private static byte[] Complement(byte[] data, int oneOrTwo)
        {
            var dataLen = data.Length;
            var returnBytes = new byte[dataLen];
            int carry = oneOrTwo - 1;
            // The carry passes to the next byte only when the current byte was 0, because ~0 + 1
            // wraps to 0. For example {0x01, 0x00} gives {0xFF, 0x00}.
            for (int x = dataLen - 1; x >= 0; x--)
            {
                // Simplified 2s complement calculation for bytes:
                // keyByte = ~dataByte + 1
                returnBytes[x] = (byte)(~data[x] + carry);

                // Check for carry, just in case we're at the edge of a byte.
                carry = (carry == 1 && data[x] == 0) ? 1 : 0;
            }

            return returnBytes;
        }

        public string GetDescription()
        {
            return "Tea2+ development Security Data";
        }
    }
}
