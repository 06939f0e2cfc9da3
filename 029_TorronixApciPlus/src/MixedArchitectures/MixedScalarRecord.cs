/*
 * Pairs a tea2 record and a tea2 plus record for one scalar value and answers scalar queries from
 * the tea2 plus side. The constructor keeps a typed view of the tea2 plus record, and each
 * property forwards to it. Only the current minimum and maximum can fall back to the tea2 record.
 * That happens only when the tea2 plus lookup throws a PhysicalDimensionDoesNotMatchException for
 * a parameter that MixedParameter.IsParameterKnownToBeIllegalyDefined accepts; otherwise the
 * exception is rethrown.
 */
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.MixedArchitectures;

sealed class MixedScalarRecord : MixedPrimitiveRecord, IScalarRecord, INativeUnitScalarRecord
{
    private readonly Tea2PlusScalarRecord tea2PlusScalarRecord;

    public MixedScalarRecord(IPrimitiveRecord tea2Record, IPrimitiveRecord tea2PlusRecord)
        : base(tea2Record, tea2PlusRecord)
    {
        // The forwarding members below all read this typed view rather than the base field, so it
        // is taken once here.
        tea2PlusScalarRecord = tea2PlusPrimitive as Tea2PlusScalarRecord;
    }

    public override object Clone()
    {
        // The clone gets its own copies of the two inner records.
        return new MixedScalarRecord(
            (IPrimitiveRecord)this.tea2Primitive.Clone(),
            (IPrimitiveRecord)this.tea2PlusPrimitive.Clone());
    }

    #region IScalarRecord Members

    public ICompuMethod CompuMethod
    {
        get
        {
            return tea2PlusScalarRecord.CompuMethod;
        }
    }

    public Unit Unit
    {
        get
        {
            return tea2PlusScalarRecord.Unit;
        }
    }

    public PrimitiveValue MinValue
    {
        get
        {
            return tea2PlusScalarRecord.MinValue;
        }
    }

    public PrimitiveValue MaxValue
    {
        get
        {
            return tea2PlusScalarRecord.MaxValue;
        }
    }

    public PrimitiveValue CurrentMaxValue(ParameterContext context)
    {
        try
        {
            return tea2PlusScalarRecord.CurrentMaxValue(context);
        }
        catch (PhysicalDimensionDoesNotMatchException)
        {
            //SR111848: Write configuration fails due to compu method validation of existing value
            if (MixedParameter
                    .IsParameterKnownToBeIllegalyDefined(tea2PlusScalarRecord.Parameter))
            {
                // The tea2 record is cast to IScalarRecord so that a parameter on the
                // known-illegal list still yields a maximum instead of failing.
                return ((IScalarRecord)tea2Primitive).CurrentMaxValue(context);
            }
            // A bare throw keeps the original exception and stack trace for any parameter not on
            // that list.
            throw;
        }
    }

    public PrimitiveValue CurrentMinValue(ParameterContext context)
    {
        try
        {
            return tea2PlusScalarRecord.CurrentMinValue(context);
        }
        catch (PhysicalDimensionDoesNotMatchException)
        {
            //SR111848: Write configuration fails due to compu method validation of existing value
            if (MixedParameter
                    .IsParameterKnownToBeIllegalyDefined(tea2PlusScalarRecord.Parameter))
            {
                // Same fallback as CurrentMaxValue, applied to the minimum.
                return ((IScalarRecord)tea2Primitive).CurrentMinValue(context);
            }
            throw;
        }
    }

    /// <summary>
    /// Validation goes to the tea2 plus record alone, with no fallback, unlike the current bounds
    /// above.
    /// </summary>
    public bool IsCurrentValueValid(out ValidationResult validationResult)
    {
        return tea2PlusScalarRecord.IsCurrentValueValid(out validationResult);
    }

    public int NumberOfDecimals
    {
        get
        {
            return tea2PlusScalarRecord.NumberOfDecimals;
        }
    }
    public PrimitiveValue DefaultValue
    {
        get
        {
            return tea2PlusScalarRecord.DefaultValue;
        }
    }

    #endregion


}
