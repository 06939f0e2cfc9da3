namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    /// <summary>
    /// Adds no members to IPrimitiveRecord; the type itself is the only distinction.
    /// </summary>
    public interface IBoolRecord
        : IPrimitiveRecord
    {
    }
}
