namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    /// <summary>
    /// <see cref="IEnumValueData"/> holds information about an enum value to be used when filling
    /// enum values.
    /// </summary>
    public interface IEnumValueData
    {
        /// <summary>
        /// Caption used when CaptionId cannot be resolved.
        /// </summary>
        string DefaultCaption { get; }
        uint CaptionId { get; }
        /// <summary>
        /// Raw enum value, wide enough for 64-bit enum data.
        /// </summary>
        ulong Value { get; }
        string Identifier { get; }
    }
}
