namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    /// <summary>
    /// Internal, so only this assembly can see or implement the builder.
    /// </summary>
    internal interface IBoolRecordBuilder
        : IPrimitiveRecordBuilder
    {
    }
}
