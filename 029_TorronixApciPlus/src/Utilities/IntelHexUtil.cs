/*
 * Static conversions between unsigned numbers, bytes, byte arrays and hex strings. Output is
 * upper-case, and parsing accepts either case. String inputs are checked for null before parsing.
 */
using System;
using System.Globalization;

namespace Torronix.ApciPlus.Utilities;

internal class IntelHexUtil
{
    private static void validateNotNull(object o)
    {
        ArgumentNullException.ThrowIfNull(o, "o");
    }

    /// <summary>
    /// Pads to whole bytes: 0xABC gives "0ABC" and zero gives "00".
    /// </summary>
    public static string ToHexString(uint i)
    {
        var hex = string.Format("{0:X}", i);
        if (hex.Length % 2 != 0)
        {
            hex = "0" + hex;
        }
        return hex;
    }

    public static uint ToUInt(string hex)
    {
        validateNotNull(hex);
        return uint.Parse(hex, NumberStyles.HexNumber);
    }
    public static string IntToHexString(int i)
    {
        // Reinterprets the bits as unsigned, so -1 gives "FFFFFFFF".
        return ToHexString((uint)i);
    }

    /// <summary>
    /// Eight-digit values with the top bit set come back negative; for example, "FFFFFFFF" gives
    /// -1.
    /// </summary>
    public static int HexStringToInt(string hex)
    {
        validateNotNull(hex);
        return int.Parse(hex, NumberStyles.HexNumber);
    }

    public static string ByteToHexString(byte b)
    {
        return string.Format("{0:X2}", b);
    }

    public static byte HexStringToByte(string hex)
    {
        validateNotNull(hex);
        // Exactly two characters are required: "0F" parses to 15, while "F" throws.
        if (hex.Length != 2)
        {
            throw new FormatException("Incorrect number of characters (1-2 allowed).");
        }
        return byte.Parse(hex, NumberStyles.HexNumber);
    }

    public static byte[] HexStringToByteArray(string hex)
    {
        validateNotNull(hex);
        return ParseHex(hex);
    }

    public static string ByteArrayToHexString(byte[] bytes)
    {
        var hex = new System.Text.StringBuilder();
        foreach (var item in bytes)
        {
            hex.Append(ByteToHexString(item));
        }
        return hex.ToString();
    }

    /// <summary>
    /// Reads the bytes as a big-endian number: {0x12, 0x34} gives 0x1234.
    /// </summary>
    public static uint ToUInt(byte[] bytes)
    {
        return ToUInt(ByteArrayToHexString(bytes));
    }
    public static byte[] ParseHex(string hex)
    {
        // A leading "0x" is skipped. The length check counts the prefix, whose two characters do
        // not change whether the length is odd or even. Example: "0x1A2B" gives {0x1A, 0x2B},
        // while "ABC" throws ArgumentException.
        var offset = hex.StartsWith("0x") ? 2 : 0;
        if ((hex.Length % 2) != 0)
            throw new ArgumentException("Invalid length: " + hex.Length);

        byte[] ret = new byte[(hex.Length - offset) / 2];

        for (int i = 0; i < ret.Length; i++)
        {
            ret[i] = (byte)((ParseNibble(hex[offset]) << 4)
                             | ParseNibble(hex[offset + 1]));
            offset += 2;
        }

        return ret;
    }

    /// <summary>
    /// Any character outside 0-9, A-F and a-f throws ArgumentException.
    /// </summary>
    public static int ParseNibble(char c)
    {
        switch (c)
        {
            case '0':
            case '1':
            case '2':
            case '3':
            case '4':
            case '5':
            case '6':
            case '7':
            case '8':
            case '9':
                return c - '0';
            case 'A':
            case 'B':
            case 'C':
            case 'D':
            case 'E':
            case 'F':
                return c - 'A' + 10;
            case 'a':
            case 'b':
            case 'c':
            case 'd':
            case 'e':
            case 'f':
                return c - 'a' + 10;
        }

        throw new ArgumentException("Invalid hex digit: " + c);
    }
}
