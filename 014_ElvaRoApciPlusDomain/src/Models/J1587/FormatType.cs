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
        YAxis = 6
    }
}
