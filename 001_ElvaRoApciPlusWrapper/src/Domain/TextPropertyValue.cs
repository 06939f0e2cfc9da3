namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// String properties carry no null checks, so either text may be unset.
    /// </summary>
    public class TextPropertyValue : ITextPropertyValue
    {
        public string DefaultValue { get; set; }
        public string TranslatedValue { get; set; }
        public uint CaptionRef { get; set; }
    }
}
