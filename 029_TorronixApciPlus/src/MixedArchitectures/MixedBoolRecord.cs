/*
 * Pairs a Tea2 and a Tea2Plus primitive record into one bool record. Clone calls Clone on both
 * wrapped records and wraps the results in a new MixedBoolRecord.
 */
using Torronix.ApciPlus.Architecture.ValueRecord;

namespace Torronix.ApciPlus.MixedArchitectures
{
    internal sealed class MixedBoolRecord : MixedPrimitiveRecord, IBoolRecord
    {
        public MixedBoolRecord(IPrimitiveRecord tea2Record, IPrimitiveRecord tea2PlusRecord)
            : base(tea2Record, tea2PlusRecord) { }

        public override object Clone()
        {
            return new MixedBoolRecord((IPrimitiveRecord)tea2Primitive.Clone(), (IPrimitiveRecord)tea2PlusPrimitive.Clone());
        }
    }
}
