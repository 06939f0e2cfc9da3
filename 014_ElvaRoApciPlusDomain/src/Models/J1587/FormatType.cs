namespace ElvaRo.ApciPlus.Domain.Models.J1587
{
    /// <summary>
    /// Byte values are fixed; the axis formats are used by 1D and 2D tables.
    /// </summary>
    public enum FormatType : byte
    {
        Numeric = 0,
        String = 1,
        Table = 2,
        Dim1 = 3,
        Dim2 = 4,
        XAxis = 5,
        YAxis = 6,

        // The scalar formats of FormatTypeExtensions. No file gives their byte values; they follow
        // after the database's 0-6, and JSON that names them by text reads the same.
        LandN = 7,
        Hex = 8,
        Binary = 9,
        ASCII = 10
    }
}
