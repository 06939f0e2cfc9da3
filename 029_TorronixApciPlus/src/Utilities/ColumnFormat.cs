/*
 * Mutable width-and-alignment pair; the default is zero width, aligned Left.
 */
namespace Torronix.ApciPlus.Utilities;

internal struct ColumnFormat
{
    public int Width;
    public TextAlign TextAlign;
}
