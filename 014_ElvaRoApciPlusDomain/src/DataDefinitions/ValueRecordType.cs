/*
 * Lists the kinds of value record a data definition can hold.
 */
namespace ElvaRo.ApciPlus.Domain.DataDefinitions
{
    public enum ValueRecordType
    {
        Array,
        BitField,
        Blob,
        Boolean,
        Enum,
        Scalar,
        String,
        Struct
    }
}
