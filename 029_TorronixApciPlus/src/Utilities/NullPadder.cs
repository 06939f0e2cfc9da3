/*
 * Copies the given text into a new builder and pads it with null characters up to the builder's
 * capacity; the second overload takes the size from bDataSize.
 */
using System;
using System.Text;
using static Torronix.ApciPlus.ApciWrapper.ApciDb;

namespace Torronix.ApciPlus.Utilities;

internal static class NullPadder
{
    public static StringBuilder PadWithNull(int size, StringBuilder providedStringBuilder)
    {
        var nullChar = Convert.ToChar(0);
        var sb = new StringBuilder(size);

        if (providedStringBuilder != null)
        {
            sb.Append(providedStringBuilder);
        }

        // For size 8 and "AB" this appends six nulls; a null builder gives all nulls.
        while (sb.Length < sb.Capacity)
        {
            sb.Append(nullChar);
        }

        return sb;
    }

    public static StringBuilder PadWithNull(ParameterStruct param, StringBuilder providedStringBuilder)
    {
        return PadWithNull(param.bDataSize, providedStringBuilder);
    }
}
