using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Torronix.ApciPlus.Tea2Plus.Entities;
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Contains TEA2Plus ECU parameter definition.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class Tea2PlusParameterDefinition : ITea2PlusParameterDefinition
    {
        /// <inheritdoc />
        public PolicyFlags ParameterPolicyFlags { get; set; }

        /// <inheritdoc />
        public PresentationFlags ParameterPresentationFlags { get; set; }

        /// <inheritdoc />
        public bool IsControllable { get; set; }

        /// <inheritdoc />
        public bool IsResetToDefaultSupported { get; set; }

        /// <inheritdoc />
        public AccessModeType AccessMode { get; set; }

        /// <inheritdoc />
        public IValueRecord ValueRecord { get; set; }

        /// <inheritdoc />
        public string ParameterCode { get; set; }

        /// <inheritdoc />
        public IReadOnlyList<ITextPropertyValue> Texts { get; set; }

        /// <inheritdoc />
        public string Language { get; set; }
    }
}
