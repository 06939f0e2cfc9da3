/*
 * Defines a parameter: its code, access mode, policy and presentation flags, whether it can be
 * controlled, and its data definition type.
 */
using System;
using Newtonsoft.Json;
using ElvaRo.ApciPlus.Domain.DataDefinitions;
using ElvaRo.ApciPlus.Domain.JsonConverters;

namespace ElvaRo.ApciPlus.Domain.Models.Iso15765
{
    [Serializable]
    public class ParameterDefinition : IParameterDefinition
    {
        public string ParameterCode { get; set; } = null!;
        public AccessModeType AccessMode { get; set; }

        /// <summary>
        /// The two flag properties are read and written through PolicyFlagsConverter and
        /// PresentationFlagsConverter.
        /// </summary>
        [JsonConverter(typeof(PolicyFlagsConverter))]
        public PolicyFlags ParameterPolicyFlags { get; set; }

        [JsonConverter(typeof(PresentationFlagsConverter))]
        public PresentationFlags ParameterPresentationFlags { get; set; }

        public bool IsControllable { get; set; }

        public DataDefinitionType DataDefinition { get; set; }
    }
}
