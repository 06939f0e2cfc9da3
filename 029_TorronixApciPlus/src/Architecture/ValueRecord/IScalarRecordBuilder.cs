/*
 * Builder for scalar records. Min and max are set as internal values, alongside the compu method,
 * the unit and the number of decimals.
 */
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    internal interface IScalarRecordBuilder
        : IPrimitiveRecordBuilder
    {
        ICompuMethod CompuMethod { get; set; }
        Unit Unit { get; set; }
        PrimitiveValue MinValueInternal { get; set; }
        PrimitiveValue MaxValueInternal { get; set; }
        int NumberOfDecimals { get; set; }
    }
}
