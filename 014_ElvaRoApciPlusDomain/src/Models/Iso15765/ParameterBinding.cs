/*
 * Binds one parameter code to a main software (Msw), with its current and allowed read and write
 * access types, a display condition, an optional address or DID binding, and the node names it
 * applies to.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using ElvaRo.ApciPlus.Domain.JsonConverters;
using ElvaRo.ApciPlus.Interfaces;

namespace ElvaRo.ApciPlus.Domain.Models.Iso15765
{
    [Serializable]
    public class ParameterBinding : IParameterBinding, ICloneable<IParameterBinding>
    {
        public string Msw { get; set; } = null!;
        public string ParameterCode { get; set; } = null!;

        /// <summary>
        /// The current read type and both allowed-type properties are each read and written through
        /// ParameterAccessTypeConverter.
        /// </summary>
        [JsonConverter(typeof(ParameterAccessTypeConverter))]
        public ParameterAccessType CurrentReadAccessType { get; set; }

        [JsonConverter(typeof(ParameterAccessTypeConverter))]
        public ParameterAccessType ReadAccessTypes { get; set; }

        [JsonConverter(typeof(ParameterAccessTypeConverter))]
        public ParameterAccessType WriteAccessTypes { get; set; }

        public string DisplayCondition { get; set; } = null!;

        /// <summary>
        /// The address binding and the DID binding are both nullable, so either one, both or
        /// neither may be present.
        /// </summary>
        [JsonConverter(typeof(AddressParameterBindingConverter))]
        public IAddressParameterBinding? AddressParameterBinding { get; set; }

        [JsonConverter(typeof(DidParameterBindingConverter))]
        public IDidParameterBinding? DidParameterBinding { get; set; }

        /// <summary>
        /// Each list item goes through NodeNameConverter. The list is null until assigned.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(NodeNameConverter))]
        public IReadOnlyList<INodeName> NodeNames { get; set; } = null!;
    }
}
