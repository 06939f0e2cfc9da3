namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class TestCaption : ITestCaption
    {
        public string TestCode { get; set; }
        public ITextPropertyValue Caption { get; set; }
        public ITextPropertyValue Description { get; set; }
        /// <summary>
        /// Captions are keyed by the byte execution status reported by the ECU.
        /// </summary>
        public IReadOnlyDictionary<byte, ITextPropertyValue> EcuSpecificExecutionStatusCaptions { get; set; }
    }
}
