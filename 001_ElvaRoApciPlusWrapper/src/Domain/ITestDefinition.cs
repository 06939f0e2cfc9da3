/*
 * Full test definition: texts, execution type, value record layouts for input, output and
 * asynchronous output, and ECU-specific status texts.
 */
using System.Collections.Generic;
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// OVT Definition.
    /// </summary>
    public interface ITestDefinition
    {
        string TestCode { get; }
        ITextPropertyValue Caption { get; }
        ITextPropertyValue Definition { get; }

        ExecutionType ExecutionType { get; }

        IValueRecord InputDataDefinition { get; }
        IValueRecord OutputDataDefinition { get; }
        /// <summary>
        /// Layout of output that becomes available later under asynchronous execution, kept
        /// separate from the immediate output.
        /// </summary>
        IValueRecord AsyncOutputDataDefinition { get; }
        bool IsAutomaticStop { get; }
        IReadOnlyDictionary<byte, ITextPropertyValue> EcuSpecificExecutionStatusValues { get; }
        IReadOnlyList<ITextPropertyValue> DataDefinitionTexts { get; }
        /// <summary>
        /// Tells whether the text values hold translations.
        /// </summary>
        bool AreTextsTranslated { get; }
    }
}
