using System;
using Newtonsoft.Json;
using ElvaRo.ApciPlus.Domain.JsonConverters;

namespace ElvaRo.ApciPlus.Domain.Models.J1587
{
    /// <summary>
    /// Describes a J1587 parameter and contains localized properties
    /// </summary>
    [Serializable]
#pragma warning disable S2437
    public class ParameterData : IParameterData
#pragma warning restore S2437
    {
        /// <summary>
        /// Gets a binding to the measurement service in the controller that provides access
        /// to the parameter value
        /// </summary>
        [JsonConverter(typeof(J1587ParameterBindingConverter))] 
        public IParameterBinding? ParameterBinding { get; set; }

        /// <summary>
        /// Gets a locale dependant caption of the parameter
        /// </summary>
        public string? Caption { get; set; }

        /// <summary>
        /// Gets a locale dependant description of the parameter
        /// </summary>
        public string? Description { get; set; }

        /// <summary>
        /// Gets a type of parameter
        /// </summary>
        public ParameterType ParameterType { get; set; }
    }
}
