using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class TestDefinition : ITestDefinition
    {
        public string TestCode { get; set; }
        public ITextPropertyValue Caption { get; set; }
        public ITextPropertyValue Definition { get; set; }
        public ExecutionType ExecutionType { get; set; }
        public IValueRecord InputDataDefinition { get; set; }
        public IValueRecord OutputDataDefinition { get; set; }
        /// <summary>
        /// Describes output delivered after an async start, separate from the immediate
        /// OutputDataDefinition.
        /// </summary>
        public IValueRecord AsyncOutputDataDefinition { get; set; }
        public bool IsAutomaticStop { get; set; }
        /// <summary>
        /// Execution status values are keyed by byte, as in TestCaption.
        /// </summary>
        public IReadOnlyDictionary<byte, ITextPropertyValue> EcuSpecificExecutionStatusValues { get; set; }
        public IReadOnlyList<ITextPropertyValue> DataDefinitionTexts { get; set; }
        public bool AreTextsTranslated { get; set; }
    }
}
