/*
 * Describes one main software by part number, with its parameter and routine bindings keyed by
 * string and its security data levels. The two dictionaries never read as null. Each is stored in
 * a nullable backing field and falls back to a shared empty dictionary.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using ElvaRo.ApciPlus.Domain.JsonConverters;
using ElvaRo.ApciPlus.Interfaces;

namespace ElvaRo.ApciPlus.Domain.Models.Iso15765
{
    [Serializable]
    public class MainSoftware : IMainSoftware, ICloneable<IMainSoftware>
    {
        /// <summary>
        /// These empty dictionaries are shared by every instance and returned whenever no
        /// dictionary has been assigned.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, IParameterBinding> EmptyParameters = new Dictionary<string, IParameterBinding>(0);
        private static readonly IReadOnlyDictionary<string, IRoutineBinding> EmptyRoutines = new Dictionary<string, IRoutineBinding>(0);
        private IReadOnlyDictionary<string, IParameterBinding>? parameters;
        private IReadOnlyDictionary<string, IRoutineBinding>? routines;

        public uint PartNumber { get; set; }

        /// <summary>
        /// Each dictionary value is read and written through Iso15765ParameterBindingConverter.
        /// Assigning null makes the getter return the empty dictionary again.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(Iso15765ParameterBindingConverter))]
        public IReadOnlyDictionary<string, IParameterBinding> Parameters
        {
            get { return parameters ?? EmptyParameters; }
            set
            {
                parameters = value;
            }
        }

        /// <summary>
        /// Each value goes through RoutineBindingConverter, and assigning null reverts the getter
        /// to the empty dictionary.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(RoutineBindingConverter))]
        public IReadOnlyDictionary<string, IRoutineBinding> Routines
        {
            get { return routines ?? EmptyRoutines; }
            set
            {
                routines = value;
            }
        }

        /// <summary>
        /// Unlike the dictionaries, this list has no fallback and stays null until assigned.
        /// </summary>
        public IReadOnlyList<byte> SecurityDataLevels { get; set; } = null!;
    }
}
