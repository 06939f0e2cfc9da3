/*
 * Bundles a parameter's optional policy flags, presentation and definition with its diagnostic
 * object groups. Every member except ParameterCode may be null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using ElvaRo.ApciPlus.Domain.JsonConverters;

namespace ElvaRo.ApciPlus.Domain.Models.Iso15765
{
    [Serializable]
    public class ParameterMetadata : IParameterMetadata
    {
        public string ParameterCode { get; set; } = null!;
        public PolicyFlags? Policy { get; set; }

        /// <summary>
        /// The presentation and the definition go through their own converters to reach the
        /// concrete classes.
        /// </summary>
        [JsonConverter(typeof(ParameterPresentationConverter))]
        public IParameterPresentation? Presentation { get; set; }

        [JsonConverter(typeof(ParameterDefinitionConverter))]
        public IParameterDefinition? Definition { get; set; }

        /// <summary>
        /// Each dictionary value goes through DiagnosticObjectGroupConverter.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(DiagnosticObjectGroupConverter))]
        public IReadOnlyDictionary<string, IDiagnosticObjectGroup>? DiagnosticObjectGroups { get; set; }
    }
}
