/*
 * Serializable caption text with its numeric ID, language key and language code.
 */
using System;

namespace Torronix.ApciPlus.Data
{
    [Serializable]
    public class Caption
    {
        public uint CaptionId { get; set; }
        public int LanguageFk { get; set; }
        public string LanguageCode { get; set; }
        public string Text { get; set; }
    }
}
