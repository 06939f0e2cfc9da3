namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    /// <summary>
    /// Holds the caption of an enum.
    /// </summary>
    public interface IEnumName
    {
        /// <summary>
        /// Resolved caption text of the enum.
        /// </summary>
        string Caption { get; }
        /// <summary>
        /// Caption id used to look up a translated caption.
        /// </summary>
        uint CaptionRef { get; }
    }
}
