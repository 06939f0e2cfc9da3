
/*
 * Value record contract that can be cloned onto another data storage.
 */
namespace Torronix.ApciPlus.Tea2.ValueRecord;

internal interface IBitFieldMemberable : ValueRecord
{
    IBitFieldMemberable Clone(DataStorage storage);
}
