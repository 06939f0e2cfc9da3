/*
 * Checks an API key string against fixed bit patterns before a protected class or method may be
 * used. Demystify turns the key back into bytes and is the inverse of Mystify. Each symbol from
 * the _b64 alphabet carries four bits with a rotating offset, pairs of nibbles form characters
 * adjusted by a repeating key string, and those characters are decoded as Base64. The bytes must
 * have a fixed length and match a masked check pattern. Then the bit chosen by the
 * ClassAuthorization or MethodAuthorization value must be set. A missing key and every failure
 * surface as ApiAuthorizationException with the same message.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using Torronix.ApciPlus.Error;

namespace Torronix.ApciPlus.Tools
{
    internal class ApiAuthorizer
    {
        [DebuggerHidden]
        private static void Authorize(byte[] bytes)
        {
            // The decoded key must be exactly as long as masks. Only the bits selected by each
            // mask byte are compared with checkValues, so the other bits are not constrained by
            // this check.
            if (bytes.Length != masks.Length)
                throw new ApiAuthorizationException("Key not valid.");

            for (int i = 0; i < masks.Length; i++)
            {
                if ((bytes[i] & masks[i]) != checkValues[i])
                {
                    throw new ApiAuthorizationException("Key not valid.");
                }
            }
        }

        [DebuggerHidden]
        internal static void Authorize(ClassAuthorization classAuthorization)
        {
            // With no key set, access is refused rather than allowed.
            if (ApiAuthorizationKey != null)
            {
                byte[] demystifiedBytes = Demystify(ApiAuthorizationKey, _msfy);
                Authorize(demystifiedBytes);
                CheckAuthorizationBit(demystifiedBytes, (int)classAuthorization);
            }
            else
            {
                throw new ApiAuthorizationException("Key not valid.");
            }
        }

        /// <summary>
        /// Succeeds when the key passes the pattern check and at least one listed permission bit is
        /// set. A null key, an empty sequence or no matching bit ends in the exception at the
        /// bottom.
        /// </summary>
        internal static void ValidateIfAnyMethodAuthorizationSucceeds(IEnumerable<MethodAuthorization> methodAuthorizations)
        {
            if (ApiAuthorizationKey != null)
            {
                byte[] demystifiedBytes = Demystify(ApiAuthorizationKey, _msfy);
                Authorize(demystifiedBytes);

                foreach (MethodAuthorization methodAuthorization in methodAuthorizations)
                {
                    // A failed bit check throws, so the catch turns it into a move to the next
                    // candidate.
                    try
                    {
                        CheckAuthorizationBit(demystifiedBytes, (int)methodAuthorization);
                        return;
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                }
            }

            throw new ApiAuthorizationException("Key not valid.");
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private const string _msfy = "MYSTIFY_KEY_PLACEHOLDER";

        #region Helpers

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static string ApiAuthorizationKey { internal get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static ulong SoftwareDownloadAuthorizationKey { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly byte[] masks = new byte[] { 0x0a, 0x4a, 0x48, 0x22, 0x54, 0x05, 0x0c, 0x4c, 0x48, 0x51, 0x21, 0xe0, 0x34, 0x24, 0x24, 0x60, 0x5c, 0x30 };
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly byte[] checkValues = new byte[] { 0x02, 0x4a, 0x08, 0x22, 0x50, 0x01, 0x0c, 0x44, 0x40, 0x11, 0x20, 0x60, 0x34, 0x24, 0x24, 0x40, 0x54, 0x30 };

        internal static readonly byte[] v1pwd = Encoding.ASCII.GetBytes("V1_PASSWORD_PLACEHOLDER");

        [DebuggerHidden]
        internal static void Authorize(MethodAuthorization methodAuthorization)
        {
            if (ApiAuthorizationKey != null)
            {
                byte[] demystifiedBytes = Demystify(ApiAuthorizationKey, _msfy);
                Authorize(demystifiedBytes);

                CheckAuthorizationBit(demystifiedBytes, (int)methodAuthorization);
            }
            else
            {
                throw new ApiAuthorizationException("Key not valid.");
            }
        }

        /// <summary>
        /// Treats the decoded bytes as a bit array, least significant bit first within each byte.
        /// For example, bitIndex 13 tests byte 1 with mask 1 &lt;&lt; 5 = 0x20. An index past the
        /// decoded length makes the array access throw IndexOutOfRangeException rather than
        /// ApiAuthorizationException.
        /// </summary>
        [DebuggerHidden]
        private static void CheckAuthorizationBit(byte[] demystified, int bitIndex)
        {
            int byteIndex = bitIndex / 8;
            int bitMask = 1 << (bitIndex % 8);

            if ((demystified[byteIndex] & bitMask) != bitMask)
            {
                throw new ApiAuthorizationException("Key not valid.");
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static string _b64 = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/=";

        /// <summary>
        /// The symbol's index in _b64, minus a counter that cycles 0, 1, 2, 3, is divided by 4 and
        /// written as four binary digits. For example, index 9 at counter 1 gives (9 - 1) / 4 = 2,
        /// written "0010". A symbol not in _b64 gives index -1, and DecToBinary writes the result
        /// as "0000".
        /// </summary>
        [DebuggerHidden]
        internal static byte[] Demystify(string data, string key)
        {
            int fact = 0;
            StringBuilder valueFourBits = new StringBuilder();
            foreach (var item in data)
            {
                int val = (GetNFromB64(item) - fact) / 4;
                valueFourBits.Append(DecToBinary(val, 4));
                if ((fact += 1) > 3)
                {
                    fact = 0;
                }
            }

            int ki = 0;
            StringBuilder val2 = new StringBuilder();
            // Every eight binary digits form one character value. A trailing group shorter than
            // eight is dropped.
            for (int i = 0; i < valueFourBits.Length; i += 8)
            {
                if (i + 8 > valueFourBits.Length)
                {
                    break;
                }

                // By operator precedence this is (value - key.Length) ^ key[ki], which undoes
                // Mystify's (c ^ key) + key.Length. The key index cycles through the key string.
                int val = BinToDec(valueFourBits.ToString(i, 8)) - key.Length ^ key[ki];
                if ((ki += 1) >= key.Length)
                {
                    ki = 0;
                }
                val2.Append((char)val);
            }

            try
            {
                // Malformed Base64 is reported as an invalid key instead of a FormatException.
                return Convert.FromBase64String(val2.ToString());
            }
            catch (Exception)
            {
                throw new ApiAuthorizationException("Key not valid.");
            }
        }

        [DebuggerHidden]
        private static int GetNFromB64(char n)
        {
            return _b64.IndexOf(n);
        }

        [DebuggerHidden]
        private static string DecToBinary(int value, int length)
        {
            StringBuilder sb = new StringBuilder();
            while (value > 0)
            {
                sb.Append(value % 2);
                value /= 2;
            }

            String ret = "";
            String extra = sb.ToString(); int exl = extra.Length;
            for (int i = 0; i < exl; i++)
            {
                ret = (new String(extra[i], 1)) + ret;
            }

            return new string('0', length - ret.Length) + ret;
        }

        [DebuggerHidden]
        private static int BinToDec(string binary)
        {
            return Convert.ToInt32(binary, 2);
        }

        /// <summary>
        /// Base64-encodes data and turns each character into eight binary digits of (c ^ key char)
        /// + key.Length. It then emits one _b64 symbol per four bits, at index nibble * 4 plus a
        /// counter cycling 0 to 3, so every index stays within 0..63.
        /// </summary>
        internal static string Mystify(byte[] data, string key)
        {
            string sdata = Convert.ToBase64String(data);
            int fact = 0;
            StringBuilder builder = new StringBuilder();

            foreach (var item in sdata)
            {
                int val2 = (int)((item ^ key[fact]) + key.Length);
                if ((fact += 1) >= key.Length)
                {
                    fact = 0;
                }
                builder.Append(DecToBinary(val2, 8));
            }
            int i = 0;
            StringBuilder vals = new StringBuilder();
            for (int ki = 0; ki < builder.Length; ki += 4)
            {
                int bin = BinToDec(builder.ToString(ki, 4));
                string encdec = GetB64FromN((bin * 4) + i);
                if ((i += 1) > 3)
                {
                    i = 0;
                }

                vals.Append(encdec);
            }

            return vals.ToString();
        }

        [DebuggerHidden]
        private static string GetB64FromN(int n)
        {
            if (n > _b64.Length)
            {
                return "=";
            }

            return new string(_b64[n], 1);
        }

        #endregion

    }
}
