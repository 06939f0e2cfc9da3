/*
 * Builder for enum records. It sets a global id and a name, and adds values one at a time, each
 * with a caption and an identifier; ClearEnumValues empties that list.
 */
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    internal interface IEnumRecordBuilder
        : IPrimitiveRecordBuilder
    {
        string GlobalId { get; set; }
        void AddEnumValue(PrimitiveValue value, TextPropertyValue caption, string identifier);        
        TextPropertyValue Name { get; set; }
        void ClearEnumValues();
    }
}
