using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain.ValueRecord
{
    /// <summary>
    /// The two dictionaries index the same values in opposite directions; an update must change
    /// both so that lookups agree.
    /// </summary>
    public interface IEnumRecord : IPrimitiveRecord, IValueRecord
    {
        /// <summary>
        /// Caption of the enum. NET domain attribute "Caption".
        /// </summary>
        string Caption { get; }

        /// <summary>
        /// Identifier of the enum. NET domain attribute "Identifier".
        /// </summary>
        string Identifier { get; }

        /// <summary>
        /// Enum values and their (identifier, caption) pairs. The key is the enum.
        /// </summary>
        IDictionary<IPrimitiveValue, IIdentifierAndCaption> EnumIdentifierAndCaptions { get; }

        /// <summary>
        /// Enum values and their (identifier, caption) pairs. The key is the Identifier.
        /// </summary>
        IDictionary<string, IPrimitiveValue> EnumValuesByIdentifier { get; }

        /// <summary>
        /// Human readable name of the enum domain. SDL attribute "Name".
        /// </summary>
        ITextPropertyValue Name { get; }
    }
}
