/*
 * Describes one metadata property, with every field held as a string, including position, start
 * bit, length and slot identifier.
 */
namespace ElvaRo.Core.J1939.Metadata
{
    public class MetadataProperty
    {
        public string PropertyName { get; set; }

        public string SpPositionInPg { get; set; }

        public string SpStartBit { get; set; }

        public string SlotIdentifier { get; set; }

        public string SpLength { get; set; }

        public string ValueType { get; set; }
    }
}
