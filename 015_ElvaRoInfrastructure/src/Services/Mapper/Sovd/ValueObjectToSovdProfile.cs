using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.ValueObjects;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using Sovd.Types;
using ValueAggregate = ElvaRo.Core.ValueObjects.ValueAggregate;

namespace ElvaRo.Infrastructure.Services.Mapper.Sovd;

internal class ValueObjectToSovdProfile : Profile
{
    /// <summary>
    /// Registers the mappings from core value objects to SOVD interface types. Maps from other
    /// profiles must be in the same configuration for ctx.Mapper calls to resolve.
    /// </summary>
    public ValueObjectToSovdProfile()
    {
        // Maps a TimeSpan interval to the closest SubscriptionInterval enum value.
        // Thresholds: <= 0.5s → Fast, <= 2s → Medium, > 2s → Slow
        CreateMap<TimeSpan, SubscriptionInterval>()
            .ConvertUsing(ConvertTimeSpanToSubscriptionInterval);
        #region IValue Conversion

        CreateMap<IValue, SovdData>()
            .ConvertUsing(ConvertIValue);
        #endregion IValue Conversion

        #region Parameter Write Request Conversion
        // Converts an individual parameter name-value pair to a WriteVehicleParametersRequestParameter
        CreateMap<KeyValuePair<string, IValue>, WriteVehicleParametersRequestParameter>()
            .ForMember(dest => dest.Id, opt => opt.MapFrom(src => src.Key))
            .ForMember(dest => dest.Data, opt => opt.MapFrom(src => src.Value))
            .ForMember(dest => dest.AdditionalProperties, opt => opt.Ignore());

        // Converts a dictionary of parameters to a WriteVehicleParametersRequest
        CreateMap<IReadOnlyDictionary<string, IValue>, WriteVehicleParametersRequest>()
            .ConvertUsing((src, _, ctx) => new WriteVehicleParametersRequest
            {
                Parameters = src.Select(kvp => ctx.Mapper.Map<WriteVehicleParametersRequestParameter>(kvp)).ToList()
            });
        #endregion Parameter Write Request Conversion


        #region Fault Status Filter Conversion
        // Converts FaultStatusFilter object to HashSet<AggregatedStatus>
        CreateMap<FaultStatusFilter, HashSet<AggregatedStatus>>()
            .ConvertUsing(ConvertToAggregatedStatus);
        #endregion Fault Status Filter Conversion

        #region Control Action Conversion
        // Converts ControlAction to Capability
        CreateMap<ControlAction, Capability>()
            .ConvertUsing(ConvertControlActionToCapability);
        #endregion Control Action Conversion

        #region Node Reset Type Conversion
        // Converts NodeResetType to ResetType for SOVD API
        CreateMap<NodeResetType, ResetType>()
            .ConvertUsing(ConvertNodeResetTypeToResetType);
        #endregion Node Reset Type Conversion
    }

    /// <summary>
    /// Converts a <see cref="TimeSpan"/> interval to the closest <see cref="SubscriptionInterval"/> enum value.
    /// Thresholds: &lt;= 0.5s → Fast, &lt;= 2s → Medium, &gt; 2s → Slow
    /// </summary>
    internal static SubscriptionInterval ConvertTimeSpanToSubscriptionInterval(TimeSpan interval, SubscriptionInterval dest)
    {
        // The bounds are inclusive, so exactly 0.5s is Fast and exactly 2s is Medium. Zero and
        // negative intervals also come out as Fast.
        if (interval.TotalSeconds <= 0.5)
        {
            return SubscriptionInterval.Fast;
        }
        if (interval.TotalSeconds <= 2.0)
        {
            return SubscriptionInterval.Medium;
        }
        // Anything above 2s lands here, including TimeSpan.MaxValue.
        return SubscriptionInterval.Slow;
    }

    /// <summary>
    /// Converts FaultStatusFilter flags to HashSet of AggregatedStatus
    /// </summary>
    internal static HashSet<AggregatedStatus> ConvertToAggregatedStatus(FaultStatusFilter faultStatusFilter, HashSet<AggregatedStatus> aggregatedStatus)
    {
        // Initialize a HashSet to store the resulting AggregatedStatus values
        HashSet<AggregatedStatus> statuses = new(Enum.GetValues<AggregatedStatus>().Length);

        // Active faults are the failed ones, verified-OK the passed ones; the core filter has no
        // flag for the error status, and NoFilter gives an empty set, which reads every status.
        if (faultStatusFilter.HasFlag(FaultStatusFilter.IncludeActive))
        {
            // An empty filter gives an empty set. Flags set on the filter but never tested here
            // add nothing.
            statuses.Add(AggregatedStatus.failed);
        }

        if (faultStatusFilter.HasFlag(FaultStatusFilter.IncludeVerifiedOk))
        {
            statuses.Add(AggregatedStatus.passed);
        }

        // Return the HashSet of AggregatedStatus values
        return statuses;
    }

    /// <summary>
    /// Converts NodeResetType to ResetType for SOVD API
    /// </summary>
    internal static ResetType ConvertNodeResetTypeToResetType(NodeResetType src, ResetType dest)
    {
        // Any reset type other than hard or soft throws InvalidResetTypeException instead of
        // falling back to a default.
        return src switch
        {
            NodeResetType.Hard => ResetType.hard,
            NodeResetType.Soft => ResetType.soft,
            _ => throw new InvalidResetTypeException($"Reset type '{src}' is not supported by the SOVD API.")
        };
    }

    /// <summary>
    /// Converts <see cref="ControlAction"/> to <see cref="Capability"/> for SOVD capabilities.
    /// </summary>
    internal static Capability ConvertControlActionToCapability(ControlAction src, Capability dest)
    {
        // Only a short-term adjustment (execute) and freezing the current state have a capability;
        // every other action throws ControlParametersException.
        return src switch
        {
            ControlAction.ShortTermAdjustment => Capability.Execute,
            ControlAction.FreezeCurrentState => Capability.Freeze,
            _ => throw new ControlParametersException($"Unsupported Control Action for Execute Capability: {src}"),
        };
    }

    /// <summary>
    /// Converts IValue (core value type) to SovdData (SOVD hardware-level representation).
    /// </summary>
    internal static SovdData ConvertIValue(IValue value, SovdData data)
    {
        // Arms are checked from top to bottom, so a value that implements more than one interface
        // takes the first matching arm. All integer types become double; above 2^53 a long or
        // ulong loses precision, for example 2^53 + 1 comes out as 2^53. A null value or an
        // unmatched type gives SovdData.Empty rather than throwing. The dest argument is ignored,
        // so the recursive calls can pass null.
        return value switch
        {
            IBoolValue boolVal => new SovdData(boolVal.Value),
            IStringValue stringVal => new SovdData(stringVal.Value ?? string.Empty),
            IBlobValue blobVal => new SovdData(blobVal.Value ?? Array.Empty<byte>()),
            IEnumValue enumVal => new SovdData(new SovdEnumeration(enumVal.Value.ToString(), (int)enumVal.Value)),
            IBitfieldValue bitfieldValue => ConvertBitfieldValue(bitfieldValue),
            IArrayValue arrayValue => ConvertArrayValue(arrayValue),
            IStructValue structValue => ConvertStructValue(structValue),

            // Floating-point numerics → SovdData with double
            IDoubleValue doubleVal => new SovdData(doubleVal.Value),
            IFloatValue floatVal => new SovdData((double)floatVal.Value),

            // Integer numerics → SovdData with double (all numeric types normalized to double)
            IScalarValue<long> longVal => new SovdData((double)longVal.Value),
            IScalarValue<ulong> ulongVal => new SovdData((double)ulongVal.Value),
            IScalarValue<int> intVal => new SovdData((double)intVal.Value),
            IScalarValue<uint> uintVal => new SovdData((double)uintVal.Value),
            IScalarValue<short> shortVal => new SovdData((double)shortVal.Value),
            IScalarValue<ushort> ushortVal => new SovdData((double)ushortVal.Value),
            IScalarValue<sbyte> sbyteVal => new SovdData((double)sbyteVal.Value),
            IScalarValue<byte> byteVal => new SovdData((double)byteVal.Value),

            // Null or empty
            null => SovdData.Empty,
            _ => SovdData.Empty,
        };
    }

    /// <summary>
    /// Converts <see cref="IBitfieldValue"/> to <see cref="SovdData"/>.
    /// Maps bitfield entries to SovdEnumeration mappings (name → value).
    /// </summary>
    private static SovdData ConvertBitfieldValue(IBitfieldValue bitfieldValue)
    {
        // A missing or empty map gives SovdData.Empty, not an empty bitfield. Arrays and structs
        // behave differently here.
        if (bitfieldValue.ValueMap == null || bitfieldValue.ValueMap.Count == 0)
        {
            return SovdData.Empty;
        }

        // Each entry's key is used both as the dictionary key and as the enumeration name.
        var mappings = bitfieldValue.ValueMap.ToDictionary(
            kvp => kvp.Key,
            kvp => new SovdEnumeration(kvp.Key, kvp.Value));

        return new SovdData(new SovdBitField(mappings));
    }

    /// <summary>
    /// Converts <see cref="IArrayValue"/> to <see cref="SovdData"/>.
    /// Each element is recursively converted via <see cref="ConvertIValue"/>.
    /// </summary>
    private static SovdData ConvertArrayValue(IArrayValue arrayValue)
    {
        // A null or empty list still gives an empty array, so the receiver sees an empty array
        // rather than no data.
        if (arrayValue.ValueList == null || arrayValue.ValueList.Count == 0)
        {
            return new SovdData(new SovdArray(Array.Empty<SovdData>()));
        }

        // Recursively convert each element in the array
        return new SovdData(new SovdArray(arrayValue.ValueList.Select(v => ConvertIValue(v, null)).ToList() ));
    }

    /// <summary>
    /// Converts <see cref="IStructValue"/> to <see cref="SovdData"/>.
    /// Each field value is recursively converted via <see cref="ConvertIValue"/>.
    /// </summary>
    private static SovdData ConvertStructValue(IStructValue structValue)
    {
        // A null or empty map still gives an empty struct, never SovdData.Empty.
        if (structValue.ValueMap == null || structValue.ValueMap.Count == 0)
        {
            return new SovdData(new SovdStruct(new Dictionary<string, SovdData>()));
        }

        // Recursively convert each field value in the struct
        return new SovdData(new SovdStruct(structValue.ValueMap.ToDictionary(
            kvp => kvp.Key,
            kvp => ConvertIValue(kvp.Value, null))));
    }
}
