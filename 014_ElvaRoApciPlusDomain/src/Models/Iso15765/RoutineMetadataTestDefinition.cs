/*
 * Holds a test definition with translatable texts. It has caption and definition texts, input,
 * output and async-start value records, and an optional map from status byte to text.
 * AreTextsTranslated records whether the texts have been translated.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace ElvaRo.ApciPlus.Domain.Models.Iso15765
{
    public class RoutineMetadataTestDefinition : ITestDefinition
    {
        public string? TestCode { get; set; }
        public TextPropertyValue? Caption { get; set; }
        public TextPropertyValue? Definition { get; set; }
        /// <summary>
        /// Named in full to pin it to the Architecture.Entities ExecutionType.
        /// </summary>
        public Torronix.ApciPlus.Architecture.Entities.ExecutionType ExecutionType { get; set; }
        public IValueRecord? InputDataDefinition { get; set; }
        public IValueRecord? OutputDataDefinition { get; set; }
        public IValueRecord? AsyncStartOutputDataDefinition { get; set; }
        public bool IsAutomaticStop { get; set; }
        public Dictionary<byte, TextPropertyValue?>? EcuSpecificExecutionStatusValues { get; set; }

        /// <summary>
        /// Holds extra texts that belong to the data definitions. The list and its items may be
        /// null.
        /// </summary>
        public List<TextPropertyValue?>? DataDefinitionTexts { get; set; }
        public bool AreTextsTranslated { get; set; }
    }
}
