namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// The open Tea2 database: its reference data, and the caption trees of the current language
    /// and of English (the fallback).
    /// </summary>
    internal class Tea2DatabaseAll
    {
        public Tea2DatabaseMetadata DatabaseMetadata { get; set; } = new Tea2DatabaseMetadata();
        public Tea2DatabaseMsw DatabaseMsw { get; set; } = new Tea2DatabaseMsw();
        public Tea2CaptionCTree? CapCtree { get; set; }
        public Tea2CaptionCTree? EnglishCapCtree { get; set; }
        public byte LanguageId { get; set; }
    }
}
