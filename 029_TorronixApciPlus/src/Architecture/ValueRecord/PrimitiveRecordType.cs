/*
 * Kind of primitive record, matching the Is flags on primitive records.
 */
namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    public enum PrimitiveRecordType
    {
        Enum,
        Scalar,
        String,
        Boolean,
        DateTime
    }
}
