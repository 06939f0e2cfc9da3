/*
 * Converter methods for an AutoMapper profile that turn ProdComOnline domain objects (physical
 * dimensions, units, enums, text and struct elements, bit fields, ISO 14229 bindings, J1587 units
 * and data definitions) into ApciPlus models. Each takes AutoMapper's (source, destination,
 * context) shape: a null source gives back the destination untouched, otherwise a fresh object is
 * built. Nested members are passed to ctx.Mapper. Most converters draw a caption number from one
 * shared static counter, so the numbers depend on how many conversions ran before in the process.
 * The main software and J1587 converters regroup flat lists into keyed dictionaries.
 */
using IMainSoftware = ElvaRo.ApciPlus.Domain.Models.Iso15765.IMainSoftware;
using System.Collections;
using System.Text.RegularExpressions;
using AutoMapper;
using ElvaRo.ApciPlus.Domain.DataDefinitions;
using ElvaRo.ApciPlus.Domain.Models.Iso15765;
using ElvaRo.ApciPlus.Domain.Models.J1587;
using ProdComOnline.Types.Domain.Parameter;
using ProdComOnline.Types.Domain.Routine;
using ProdComOnline.Types.Domain.Software;
using ProdComOnline.Types.Domain.Value;
using ProdComOnline.Types.Features.NodeInformation;
using ArrayType = ProdComOnline.Types.Domain.Value.ArrayType;
using BitFieldType = ProdComOnline.Types.Domain.Value.BitFieldType;
using BlobType = ProdComOnline.Types.Domain.Value.BlobType;
using BooleanType = ProdComOnline.Types.Domain.Value.BooleanType;
using DataIdentifierType = ProdComOnline.Types.Domain.Value.DataIdentifierType;
using EnumType = ProdComOnline.Types.Domain.Value.EnumType;
using EnumValue = ProdComOnline.Types.Domain.Value.EnumerationType;
using ScalarType = ProdComOnline.Types.Domain.Value.ScalarType;
using StringType = ProdComOnline.Types.Domain.Value.StringType;
using StructType = ProdComOnline.Types.Domain.Value.StructType;
using IEnumValue = ElvaRo.ApciPlus.Domain.Models.Iso15765.IEnumValue;
using IParameterBinding = ElvaRo.ApciPlus.Domain.Models.Iso15765.IParameterBinding;

namespace ElvaRo.Core.ActorModel.Services.Mapper;

internal partial class
    ProdComOnlineToApciPlusWrapperProfile : Profile
{
    /// <summary>
    /// Shared by every instance of the profile and every converter that increments it, and never
    /// reset. Interlocked.Increment returns the new value, so the first caption drawn is 1 and each
    /// call gets the next number, even when mappings run on several threads.
    /// </summary>
    private static uint index;

    private ElvaRo.ApciPlus.Domain.Models.Iso15765.PhysicalDimension ConvertPhysicalDimension(
        ProdComOnline.Types.Domain.Value.IPhysicalDimension src,
        ElvaRo.ApciPlus.Domain.Models.Iso15765.PhysicalDimension dest,
        ResolutionContext ctx)
    {
        // A null source leaves the existing destination as the result, so these converters never
        // produce a new empty object for missing input.
        if (src == null)
        {
            return dest;
        }

        // The same number feeds both fields, so CaptionId 7 comes with Caption "7".
        var captionIndex = Interlocked.Increment(ref index);

        return new ElvaRo.ApciPlus.Domain.Models.Iso15765.PhysicalDimension
        {
            CaptionId = captionIndex ,
            Caption = $"{captionIndex}" ,
            Id = src.Id,
            IsApcidbQuantity = src.IsApcidbQuantity
        };
    }

    private ElvaRo.ApciPlus.Domain.Models.Iso15765.Unit ConvertUnit(
        ProdComOnline.Types.Domain.Value.Iso14229Unit src, ElvaRo.ApciPlus.Domain.Models.Iso15765.Unit dest,
        ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        var captionIndex = Interlocked.Increment(ref index);

        // Only the first run of digits in the Id is used. "kmh12x3" gives 12 and ignores the 3. An
        // Id with no digits, or one whose digits exceed the uint range, makes TryParse fail and
        // leaves physicalDimId at 0.
        uint.TryParse(Regex.Match(src.Id ?? string.Empty, @"\d+").Value, out var physicalDimId);

        return new ElvaRo.ApciPlus.Domain.Models.Iso15765.Unit
        {
            CaptionId  =physicalDimId ,
            Caption = src.Id ?? "" ,
            DeltaNumberOfDecimals = src.DeltaNumberOfDecimals,
            FactorSIToUnit = src.FactorSIToUnit,
            Id = src.Id,
            InvertCalculationSIToUnit = src.InvertCalculationSIToUnit,
            OffsetSIToUnit = src.OffsetSIToUnit,
            PhysicalDimensionId = src.PhysicalDimensionId
        };
    }

    private ElvaRo.ApciPlus.Domain.Models.Iso15765.EnumValue ConvertEnumValue(
        ProdComOnline.Types.Domain.Value.EnumerationType src, ElvaRo.ApciPlus.Domain.Models.Iso15765.EnumValue dest,
        ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        var captionIndex = Interlocked.Increment(ref index);

        // Text that is not an unsigned 64-bit integer, such as "-1", "0x10" or an overflowing
        // number, becomes 0. It then cannot be told apart from a real value of 0.
        var numericValue = ulong.TryParse(src.value, out var parsedValue) ? parsedValue : 0UL;

        // A missing Text yields an empty name, which is used for both DefaultCaption and
        // Identifier.
        var name = src.Text?.Identifier ?? string.Empty;

        return new ElvaRo.ApciPlus.Domain.Models.Iso15765.EnumValue()
        {
            CaptionId = captionIndex  ,
            DefaultCaption =  name,
            Identifier = name,
            Value = numericValue
        };
    }

    private ElvaRo.ApciPlus.Domain.Models.Iso15765.Enum ConvertEnum(
        ProdComOnline.Types.Domain.Value.EnumType src, ElvaRo.ApciPlus.Domain.Models.Iso15765.Enum dest,
        ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        var captionIndex = Interlocked.Increment(ref index);

        // Every caption field reuses the one counter value. EnumValues are mapped through the
        // context's mapper in the same mapping operation, so those nested values draw their own
        // later counter numbers.
        return new ElvaRo.ApciPlus.Domain.Models.Iso15765.Enum()
        {
            CaptionRef = captionIndex,
            Caption = $"{captionIndex}",
            CaptionId = captionIndex,
            DefaultCaption =$"{captionIndex}"  ,
            DataSize = src.DataSize,
            GlobalId = src.globalDataRef,
            EnumValues = ctx.Mapper.Map<IReadOnlyDictionary<string, IEnumValue>>(src.EnumValue)
        };
    }

    private ElvaRo.ApciPlus.Domain.DataDefinitions.TextDataType ConvertTextDataType(
        ProdComOnline.Types.Domain.Value.TextDataType src,
        ElvaRo.ApciPlus.Domain.DataDefinitions.TextDataType dest, ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        var captionIndex = Interlocked.Increment(ref index);

        // Unlike Enum, CaptionRef is the counter value written as text here.
        return new ElvaRo.ApciPlus.Domain.DataDefinitions.TextDataType
        {
            CaptionRef = $"{captionIndex}",
            Caption = $"{captionIndex}",
            Identifier = src.Identifier
        };
    }

    private ElvaRo.ApciPlus.Domain.DataDefinitions.StructElementType ConvertStructElementType(
        ProdComOnline.Types.Domain.Value.StructElementType src,
        ElvaRo.ApciPlus.Domain.DataDefinitions.StructElementType dest, ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        var captionIndex = Interlocked.Increment(ref index);

        // The nested definition is mapped to the ApciPlus DataDefinitionType, the type
        // ConvertDataDefinitionType produces, so struct elements can hold definitions nested to
        // any depth.
        return new ElvaRo.ApciPlus.Domain.DataDefinitions.StructElementType
        {
            CaptionRef = $"{captionIndex}",
            Caption = $"{captionIndex}",
            Identifier = src.Identifier,
            StructDefinition = ctx.Mapper.Map<ElvaRo.ApciPlus.Domain.DataDefinitions.DataDefinitionType>(
                src.StructDefinition)


        };
    }

    private ElvaRo.ApciPlus.Domain.DataDefinitions.BitFieldElementType ConvertBitFieldElementType(
        ProdComOnline.Types.Domain.Value.BitFieldElementType src,
        ElvaRo.ApciPlus.Domain.DataDefinitions.BitFieldElementType dest, ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        var captionIndex = Interlocked.Increment(ref index);

        // Bit position and width are copied as they are. Only the caption fields take a new
        // counter value.
        return new ElvaRo.ApciPlus.Domain.DataDefinitions.BitFieldElementType()
        {
            CaptionRef = $"{captionIndex}",
            Caption = $"{captionIndex}",
            Identifier = src.Identifier,
            lengthInBits = src.lengthInBits,
            startBit = src.startBit,
            EnumValue = ctx.Mapper.Map<ElvaRo.ApciPlus.Domain.DataDefinitions.EnumerationType[]>(src.EnumValue)
        };
    }
   
    private IReadOnlyDictionary<uint, IMainSoftware> ConvertIso14229InformationToMainSoftwares(
        IIso14229Information src, IReadOnlyDictionary<uint, IMainSoftware> dest, ResolutionContext ctx)
    {
        // With a null source the caller's dictionary is returned, not an empty one.
        if (src == null)
        {
            return dest;
        }

        // Collect all MSWs from all collections
        var allMswList = src.ParameterBindings
            .Select(pb => pb.MainSoftware)
            .Concat(src.RoutineBindings.Select(rb => rb.MainSoftware))
            .Concat(src.SecurityData.Select(sd => sd.MainSoftware))
            .Distinct()
            .OrderBy(msw => msw)
            .ToList();

        // Pre-group each collection by MainSoftware
        var paramBindingsBySw = src.ParameterBindings
            .GroupBy(pb => pb.MainSoftware)
            .ToDictionary(g => g.Key, g => ctx.Mapper
                .Map<IReadOnlyDictionary<string, IParameterBinding>>(
                    g.ToList()));

        // Each group is mapped as a list into a string-keyed dictionary of routine bindings, the
        // same way parameter bindings are handled above.
        var routineBindingsBySw = src.RoutineBindings
            .GroupBy(rb => rb.MainSoftware)
            .ToDictionary(g => g.Key, g
                => ctx.Mapper.Map<IReadOnlyDictionary<string, ElvaRo.ApciPlus.Domain.Models.Iso15765.IRoutineBinding>>(
                    g.ToList()));

        // Access levels from every security entry of one main software are flattened into one list
        // with duplicates removed.
        var accessLevelsBySw = src.SecurityData
            .GroupBy(sd => sd.MainSoftware)
            .ToDictionary(
                g => g.Key,
                g => g.SelectMany(s => s.AccessLevels).Distinct().ToList());

        // The capacity is an upper bound, because entries whose identifiers fail to parse are
        // skipped.
        var mainSoftwaresDictionary = new Dictionary<uint, IMainSoftware>(allMswList.Count);
        foreach (var msw in allMswList)
        {
            // Identifiers that are not unsigned integers are dropped together with all their
            // bindings and access levels. Two identifiers that parse to the same number, such as
            // "7" and "07", make the Add below throw.
            if (!uint.TryParse(msw, out var mainSoftwareNumber))
            {
                continue;
            }

            // A main software found in only some collections gets only those properties set. The
            // others keep the defaults of MainSoftware.
            var apciMsw = new ElvaRo.ApciPlus.Domain.Models.Iso15765.MainSoftware();

            if (paramBindingsBySw.ContainsKey(msw))
            {
                apciMsw.Parameters = paramBindingsBySw[msw];
            }

            if (routineBindingsBySw.ContainsKey(msw))
            {
                apciMsw.Routines = routineBindingsBySw[msw];
            }

            if (accessLevelsBySw.ContainsKey(msw))
            {
                apciMsw.SecurityDataLevels = accessLevelsBySw[msw];
            }

            // Keys are numeric, so the string ordering of allMswList has no effect on lookups.
            mainSoftwaresDictionary.Add(mainSoftwareNumber, apciMsw);
        }

        return mainSoftwaresDictionary;
    }

    private IReadOnlyDictionary<byte, IReadOnlyDictionary<byte, ElvaRo.ApciPlus.Domain.Models.J1587.IUnit>> ConvertJ1587UnitListToDictionary(
        IEnumerable<ProdComOnline.Types.Domain.Value.IUnit> src,
        IReadOnlyDictionary<byte, IReadOnlyDictionary<byte, ElvaRo.ApciPlus.Domain.Models.J1587.IUnit>> dest,
        ResolutionContext ctx)
    {
        // An empty source returns the caller's destination rather than an empty dictionary.
        if (src.IsNullOrEmpty())
        {
            return dest;
        }

        // Units that are not J1587Unit are left out. If none remain, the destination comes back
        // unchanged.
        var j1587Units = src.OfType<ProdComOnline.Types.Domain.Value.J1587Unit>().ToList();

        if (j1587Units.IsNullOrEmpty())
        {
            return dest;
        }

        // Pre-group by QuantityCode to avoid repeated enumeration
        var groupsByQuantityCode = j1587Units
            .GroupBy(u => u.QuantityCode)
            .ToDictionary(
                gq => gq.Key,
                gq => gq.Select(uu => new
                {
                    UnitCode = uu.UnitCode,
                    MappedUnit = ctx.Mapper.Map<ElvaRo.ApciPlus.Domain.Models.J1587.IUnit>(uu)
                })
                .ToDictionary(a => a.UnitCode, a => a.MappedUnit));

        // Builds a two-level lookup keyed first by QuantityCode, then by UnitCode. For example,
        // units (2,5), (2,9) and (3,5) become {2: {5, 9}, 3: {5}}. A repeated UnitCode within one
        // QuantityCode makes the inner ToDictionary throw.
        return groupsByQuantityCode
            .ToDictionary(
                kvp => kvp.Key,
                kvp => (IReadOnlyDictionary<byte, ElvaRo.ApciPlus.Domain.Models.J1587.IUnit>)kvp.Value);
    }

    /// <summary>
    /// Generic helper to convert IEnumerable to case-insensitive Dictionary
    /// </summary>
    private static IReadOnlyDictionary<string, TDestination> ConvertToDictionary<TSource, TDestination>(
        IEnumerable<TSource> src,
        IReadOnlyDictionary<string, TDestination> dest,
        ResolutionContext ctx,
        Func<TSource, string> getIdFunc)
    {
        // An empty source returns dest, so callers get their existing value instead of an empty
        // dictionary.
        if (src.IsNullOrEmpty())
        {
            return dest;
        }

        // Keys compare with ordinal case-insensitivity, so "Speed" and "SPEED" count as the same
        // key.
        var result = new Dictionary<string, TDestination>(StringComparer.OrdinalIgnoreCase);
        foreach (var item in src)
        {
            var id = getIdFunc(item);
            var mapped = ctx.Mapper.Map<TDestination>(item);
            // A repeated key, or keys that differ only in case, make Add throw ArgumentException,
            // which stops the whole conversion.
            result.Add(id, mapped);
        }

        return result;
    }

    /// <summary>
    /// Generic helper to convert IEnumerable to Dictionary with custom key selector
    /// </summary>
    private static IReadOnlyDictionary<TKey, TDestination> ConvertToDictionary<TSource, TDestination, TKey>(
        IEnumerable<TSource> src,
        IReadOnlyDictionary<TKey, TDestination> dest,
        ResolutionContext ctx,
        Func<TSource, TKey> getIdFunc)
    {
        if (src.IsNullOrEmpty())
        {
            return dest;
        }

        // Unlike the string overload, this one uses the default equality comparer for TKey.
        var result = new Dictionary<TKey, TDestination>();
        foreach (var item in src)
        {
            var id = getIdFunc(item);
            var mapped = ctx.Mapper.Map<TDestination>(item);
            // Each item is mapped separately through the context's mapper. A duplicate key throws
            // just as it does in the string overload.
            result.Add(id, mapped);
        }

        return result;
    }

    private ElvaRo.ApciPlus.Domain.DataDefinitions.DataDefinitionType ConvertDataDefinitionType(
        ProdComOnline.Types.Domain.Value.DataDefinitionType src, ElvaRo.ApciPlus.Domain.DataDefinitions.DataDefinitionType dest,
        ResolutionContext ctx)
    {
        // A definition with no Item is treated like a null source and returns dest.
        if (src?.Item == null)
        {
            return dest;
        }

        // The runtime type of Item selects the matching ApciPlus type to map to. Any other type
        // throws ArgumentOutOfRangeException with parameter name "Item" and the source type's full
        // name in the message.
        object item = src.Item switch
        {
            ArrayType array => ctx.Mapper.Map<ElvaRo.ApciPlus.Domain.DataDefinitions.ArrayType>(array),
            BitFieldType bitField => ctx.Mapper.Map<ElvaRo.ApciPlus.Domain.DataDefinitions.BitFieldType>(bitField),
            BlobType blob => ctx.Mapper.Map<ElvaRo.ApciPlus.Domain.DataDefinitions.BlobType>(blob),
            BooleanType boolean => ctx.Mapper.Map<ElvaRo.ApciPlus.Domain.DataDefinitions.BooleanType>(boolean),
            EnumType enumType => ctx.Mapper.Map<ElvaRo.ApciPlus.Domain.DataDefinitions.EnumType>(enumType),
            ScalarType scalar => ctx.Mapper.Map<ElvaRo.ApciPlus.Domain.DataDefinitions.ScalarType>(scalar),
            StringType str => ctx.Mapper.Map<ElvaRo.ApciPlus.Domain.DataDefinitions.StringType>(str),
            StructType structType => ctx.Mapper.Map<ElvaRo.ApciPlus.Domain.DataDefinitions.StructType>(
                structType),
            _ => throw new ArgumentOutOfRangeException(@"Item", $"{src.Item.GetType().FullName} can NOT be converted")
        };

        // The mapped item is wrapped in a new definition object. No other field of the source
        // definition is carried over.
        return new ElvaRo.ApciPlus.Domain.DataDefinitions.DataDefinitionType { Item = item };
    }
}
