using System;
using System.Collections.ObjectModel;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    /// <summary>
    /// Definition of a parameter: its flags, access mode, value record template and texts.
    /// </summary>
    public interface IParameterDefinition
        : IEquatable<IParameterDefinition>, ICloneable
    {
        /// <summary>
        /// A set of flags following the Tea2 standard.
        /// </summary>
        PolicyFlags ParameterPolicyFlags { get; }

        /// <summary>
        /// A set of flags following the Tea2 standard.
        /// </summary>
        PresentationFlags ParameterPresentationFlags { get; }

        /// <summary>
        /// Whether the parameter can be controlled as well as read.
        /// </summary>
        bool IsControllable { get; }
        /// <summary>
        /// How the parameter may be accessed.
        /// </summary>
        AccessModeType AccessMode { get; }
        /// <summary>
        /// Value record that describes the parameter's type and holds its value.
        /// </summary>
        IValueRecord ValueRecord { get; } // metadata::valuerecord
        string ParameterCode { get; }
        /// <summary>
        /// Read-only texts attached to the parameter.
        /// </summary>
        ReadOnlyCollection<TextPropertyValue> Texts { get; }
        /// <summary>
        /// Language of the texts in Texts.
        /// </summary>
        string Language { get; }
    }
}
