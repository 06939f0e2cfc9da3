using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    /// <summary>
    /// Represents an enum value record.
    /// </summary>
    public interface IEnumRecord
        : IPrimitiveRecord
    {
        /// <summary>
        /// Gets the default caption of the current enum value. Only included to faciliate switching from Tea2.
        /// </summary>
        string Caption { get; }

        /// <summary>
        /// Gets the identifier of the current enum value. Only included to faciliate switching from Tea2.
        /// </summary>
        string Identifier { get; }

        /// <summary>
        /// Gets a dictionary of enum identifier and caption pairs.
        /// </summary>
        IDictionary<PrimitiveValue, IdentifierAndCaption> EnumIdentifierAndCaptions { get; }

        /// <summary>
        /// Gets a dictionary of enum identifier and enum value pairs.
        /// </summary>
        IDictionary<string, PrimitiveValue> EnumValuesByIdentifier { get; }

        /// <summary>
        /// Name of the enum type, carried as a text property so it can be translated.
        /// </summary>
        TextPropertyValue Name { get; }
    }
}
