/*
 * Pairs a tea2 and a tea2 plus string record and answers every string query from the tea2 plus
 * side, through a typed view taken once in the constructor. Clone clones both inner records, so
 * the copy shares neither with the original.
 */
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.MixedArchitectures;

sealed class MixedStringRecord : MixedPrimitiveRecord, IStringRecord
{
    private Tea2PlusStringRecord tea2PlusStringRecord;

    public MixedStringRecord(IPrimitiveRecord tea2Record,
        IPrimitiveRecord tea2PlusRecord)
        : base(tea2Record, tea2PlusRecord)
    {
        tea2PlusStringRecord = tea2PlusPrimitive as Tea2PlusStringRecord;
    }

    public override object Clone()
    {
        return new MixedStringRecord((IPrimitiveRecord)this.tea2Primitive.Clone(), (IPrimitiveRecord)this.tea2PlusPrimitive.Clone());
    }

    #region IStringRecord Members

    public int MaxBytes
    {
        get
        {
            return tea2PlusStringRecord.MaxBytes;
        }
    }

    public string InputValidation
    {
        get
        {
            return tea2PlusStringRecord.InputValidation;
        }
    }


    /// <summary>
    /// The storage size for a given value is computed by the tea2 plus record alone.
    /// </summary>
    public uint GetStorageSize(string value)
    {
        return tea2PlusStringRecord.GetStorageSize(value);
    }


    #endregion

}
