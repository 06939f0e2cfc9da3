/*
 * Converts an ApciPlus value-record tree, its records plus their units, compu methods, primitive
 * values and captions, into the domain VRecord and Domain types through one AutoMapper profile.
 * Mapping starts at the IValueRecord or IPrimitiveRecord map, whose converters test the runtime
 * type and call ctx.Mapper.Map again for the matching concrete map. Container records (matrix
 * dimensions, axes, arrays, structs, bit fields) map each child through the same mapper, so
 * nesting of any depth goes through these registrations. Every custom converter returns dest
 * unchanged when the source is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;
using VRecord = ElvaRo.ApciPlusWrapper.Domain.ValueRecord;

namespace ElvaRo.ApciPlusWrapper.Services.Mapper.ApciPlusToDomain;

public partial class ValueRecordProfile : Profile
{
    public ValueRecordProfile()
    {
        // Entry point for a record of unknown kind; ConvertValueRecord picks the concrete map by
        // type.
        CreateMap<
            IValueRecord,
            VRecord.IValueRecord
        >()
        .ConvertUsing(ConvertValueRecord);

        // Same dispatch as the IValueRecord map but limited to enum, bool, scalar and string
        // records, via ConvertPrimitiveRecord.
        CreateMap<
            IPrimitiveRecord,
            VRecord.IPrimitiveRecord
        >()
        .ConvertUsing(ConvertPrimitiveRecord);

        // A scalar whose HasValue is false gets a null Value even if src.Value holds something;
        // the other members copy straight across, with nested types going through the Unit and
        // compu method maps further down.
        CreateMap<
            IScalarRecord,
            VRecord.IScalarRecord,
            VRecord.ScalarRecord
        >(this)
        .ForMember(
            dest => dest.Value,
            opt => opt.MapFrom(src => src.HasValue ? src.Value : null)
        )
        .ForMember(
            dest => dest.CompuMethod,
            opt => opt.MapFrom(src => src.CompuMethod)
        )
        .ForMember(
            dest => dest.Unit,
            opt => opt.MapFrom(src => src.Unit)
        )
        .ForMember(
            dest => dest.MinValue,
            opt => opt.MapFrom(src => src.MinValue)
        )
        .ForMember(
            dest => dest.MaxValue,
            opt => opt.MapFrom(src => src.MaxValue)
        )
        .ForMember(
            dest => dest.PrimitiveDataType,
            opt => opt.MapFrom(src => src.PrimitiveDataType)
        );

        // A full custom converter handles matrix dimensions, so no member-wise configuration
        // applies to them.
        CreateMap<
            IMatrixDimensionRecord,
            VRecord.IMatrixDimensionRecord,
            VRecord.MatrixDimensionRecord
        >(this)
        .ConvertUsing(ConvertMatrixDimensionRecord);

        CreateMap<
            IMatrixDimensionLeafRecord,
            VRecord.IMatrixDimensionLeafRecord,
            VRecord.MatrixDimensionLeafRecord
        >(this)
        .ConvertUsing(ConvertMatrixDimensionLeafRecord);
        
        // The leaf record is mapped as its own enumeration of value records, each element going
        // through the IValueRecord dispatcher, which yields a list instead of a leaf object.
        CreateMap<
            IMatrixDimensionLeafRecord,
            IReadOnlyList<VRecord.IValueRecord>
        >()
        .ConvertUsing((src, dest, ctx) => ctx.Mapper.Map<IEnumerable<IValueRecord>, IReadOnlyList<VRecord.IValueRecord>>(src));
        
        // Members comes from the array record itself; AutoMapper resolves that through the
        // IArrayRecord-to-list map registered just below.
        CreateMap<
            IArrayRecord,
            VRecord.IArrayRecord,
            VRecord.ArrayRecord
        >(this)
        .ForMember(
            dest => dest.Members,
            opt => opt.MapFrom(src => src)
        );
        
        // Used by the Members mapping above; ConvertArrayRecordToValueRecordList builds the
        // element list.
        CreateMap<
            IArrayRecord,
            IReadOnlyList<VRecord.IValueRecord>
        >()
        .ConvertUsing(ConvertArrayRecordToValueRecordList);

        CreateMap<
            IAxisRecord,
            VRecord.IAxisRecord,
            VRecord.AxisRecord
        >(this)
        .ConvertUsing(ConvertAxisRecord);
        
        // Treats the axis as an enumeration of scalar records and maps each one with the scalar
        // map.
        CreateMap<
            IAxisRecord,
            IReadOnlyList<VRecord.IScalarRecord>
        >()
        .ConvertUsing((src, dest, ctx) => ctx.Mapper.Map<IEnumerable<IScalarRecord>, IReadOnlyList<VRecord.IScalarRecord>>(src));

        CreateMap<
            IEnumRecord,
            VRecord.IEnumRecord,
            VRecord.EnumRecord
        >(this)
        .ForMember(
            dest => dest.Name,
            opt => opt.MapFrom(src => src.Name)
        )
        .ForMember(
            dest => dest.PrimitiveDataType,
            opt => opt.MapFrom(src => src.PrimitiveDataType)
        )
        .ForMember(
            dest => dest.Value,
            opt => opt.MapFrom(src => src.Value)
        );

        CreateMap<
            IBoolRecord,
            VRecord.IBoolRecord,
            VRecord.BoolRecord
        >(this)
        .ForMember(
            dest => dest.Value,
            opt => opt.MapFrom(src => src.Value)
        );

        CreateMap<
            IBlobRecord,
            VRecord.IBlobRecord,
            VRecord.BlobRecord
        >(this);

        CreateMap<
            IStringRecord,
            VRecord.IStringRecord,
            VRecord.StringRecord
        >(this)
        .ConvertUsing(ConvertStringRecord);

        // The cast hands AutoMapper a dictionary keyed by member name, so each value is converted
        // with the IStructMemberRecord map below.
        CreateMap<
            IStructRecord,
            VRecord.IStructRecord,
            VRecord.StructRecord
        >(this)
        .ForMember(
            dest => dest.Members,
            opt => opt.MapFrom(src => (IDictionary<string, IStructMemberRecord>) src.Members)
        );

        // ValueRecord goes back through the IValueRecord dispatcher, so a struct member can hold
        // any record kind, including another struct.
        CreateMap<
            IStructMemberRecord,
            VRecord.IStructMemberRecord,
            VRecord.StructMemberRecord
        >(this)
        .ForMember(
            dest => dest.ValueRecord,
            opt => opt.MapFrom(src => src.ValueRecord)
        );

        // Same cast as the struct map, so each value goes through the IBitFieldMemberRecord map.
        CreateMap<
            IBitFieldRecord,
            VRecord.IBitFieldRecord,
            VRecord.BitFieldRecord
        >(this)
        .ForMember(
            dest => dest.Members,
            opt => opt.MapFrom(src => (IDictionary<string, IBitFieldMemberRecord>) src.Members)
        );

        // ScalarRecord is left unset on the destination; only ValueRecord and EnumRecord are
        // filled from the source.
        CreateMap<
            IBitFieldMemberRecord,
            VRecord.IBitFieldMemberRecord,
            VRecord.BitFieldMemberRecord
        >(this)
        .ForMember(
            dest => dest.ScalarRecord,
            opt => opt.Ignore()
        )
        .ForMember(
            dest => dest.ValueRecord,
            opt => opt.MapFrom(src => src.ValueRecord)
        )
        .ForMember(
            dest => dest.EnumRecord,
            opt => opt.MapFrom(src => src.EnumRecord)
        );

        CreateMap<
            PrimitiveValue,
            Domain.IPrimitiveValue,
            Domain.PrimitiveValue
        >(this);

        CreateMap<
            Unit,
            Domain.IUnit,
            Domain.Unit
        >(this)
        .ForMember(
            dest => dest.PhysicalDimension,
            opt => opt.MapFrom(src => src.PhysicalDimension)
        );

        CreateMap<
            PhysicalDimension,
            Domain.IPhysicalDimension,
            Domain.PhysicalDimension
        >(this);

        // Tea2Id has no mapping from the source and stays at the destination's default.
        CreateMap<
            MeasurementSystem,
            Domain.IMeasurementSystem,
            Domain.MeasurementSystem
        >(this)
        .ForMember(
            dest => dest.Tea2Id,
            opt => opt.Ignore()
        );

        CreateMap<
            TextPropertyValue,
            Domain.ITextPropertyValue,
            Domain.TextPropertyValue
        >(this);

        CreateMap<
            ICompuMethod,
            VRecord.ICompuMethod,
            VRecord.CompuMethod
        >(this)
        .ForMember(
            dest => dest.InternalToPhysicalFormula,
            opt => opt.MapFrom(src => src.InternalToPhysicalFormula)
        )
        .ForMember(
            dest => dest.PhysicalToInternalFormula,
            opt => opt.MapFrom(src => src.PhysicalToInternalFormula)
        );

        CreateMap<
            ICompuMethodFormula,
            VRecord.ICompuMethodFormula,
            VRecord.CompuMethodFormula
        >(this)
        .ForMember(
            dest => dest.FormulaConstants,
            opt => opt.MapFrom(src => src.FormulaConstants)
        );

        CreateMap<
            IdentifierAndCaption,
            VRecord.IIdentifierAndCaption,
            VRecord.IdentifierAndCaption
        >(this);

        // ConvertAxisRecord uses this map to turn src.Axis into the domain axis type.
        CreateMap<
            AxisType,
            VRecord.AxisType
        >();
        CreateMap<
            RecordType,
            Domain.RecordType
        >();
    }

    /// <summary>
    /// Copies the four dimension fields, then maps each child matrix record one by one to the
    /// domain IMatrixRecord interface, so nested dimensions and leaves both end up in Members.
    /// </summary>
    private VRecord.MatrixDimensionRecord ConvertMatrixDimensionRecord(IMatrixDimensionRecord? src, VRecord.MatrixDimensionRecord? dest, ResolutionContext ctx)
    {
        // A null source yields whatever destination AutoMapper passed in, which may itself be
        // null.
        if (src == null)
        {
            return dest!;
        }

        var target = new VRecord.MatrixDimensionRecord
        {
            AxisParameterCode = src.AxisParameterCode,
            DataSize = src.DataSize,
            NumberOfDimensions = src.NumberOfDimensions,
            Size = src.Size
        };
        
        var members = new List<VRecord.IMatrixRecord>();
        // Children keep their enumeration order, so the domain Members list has the same order as
        // the source.
        foreach (var matrixRecord in src.ToList<IMatrixRecord>())
        {
            var matrixDimensionRecords = ctx.Mapper.Map<VRecord.IMatrixRecord>(matrixRecord);
            members.Add(matrixDimensionRecords);
        }

        // Members is always a new list; a dimension without children gets an empty list, not null.
        target.Members = members;
        return target;
    }

    /// <summary>
    /// Same shape as ConvertMatrixDimensionRecord, but children are scalar records mapped with the
    /// scalar map, so HasValue=false still yields a null Value.
    /// </summary>
    private VRecord.MatrixDimensionLeafRecord ConvertMatrixDimensionLeafRecord(IMatrixDimensionLeafRecord? src, VRecord.MatrixDimensionLeafRecord? dest, ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest!;
        }

        var target = new VRecord.MatrixDimensionLeafRecord
        {
            AxisParameterCode = src.AxisParameterCode,
            DataSize = src.DataSize,
            NumberOfDimensions = src.NumberOfDimensions,
            Size = src.Size,
        };
        
        var members = new List<VRecord.IScalarRecord>();
        foreach (var scalarRecord in src.ToList<IScalarRecord>())
        {
            var valueRecord = ctx.Mapper.Map<VRecord.IScalarRecord>(scalarRecord);
            members.Add(valueRecord);
        }

        target.Members = members;
        return target;
    }

    /// <summary>
    /// Axis goes through the enum map, size fields are copied, and each scalar in the axis is
    /// mapped in order into Members, which is empty for an axis with no elements.
    /// </summary>
    private VRecord.AxisRecord ConvertAxisRecord(IAxisRecord? src, VRecord.AxisRecord? dest, ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest!;
        }

        var target = new VRecord.AxisRecord
        {
            Axis = ctx.Mapper.Map<VRecord.AxisType>(src.Axis),
            DataSize = src.DataSize,
            Size = src.Size
        };

        var members = new List<VRecord.IScalarRecord>();
        foreach (var scalarRecord in src)
        {
            var valueRecord = ctx.Mapper.Map<VRecord.IScalarRecord>(scalarRecord);
            members.Add(valueRecord);
        }

        target.Members = members;
        return target;
    }

    /// <summary>
    /// Builds the result by hand and maps only PrimitiveDataType through the mapper; the primitive
    /// value is copied field by field instead of through the PrimitiveValue map.
    /// </summary>
    private VRecord.StringRecord ConvertStringRecord(IStringRecord? src, VRecord.StringRecord? dest, ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest!;
        }

        // Reads src.Value without a null check, so the source must carry a Value object.
        return new VRecord.StringRecord
        {
            DataSize = src.DataSize,
            InputValidation = src.InputValidation,
            MaxBytes = src.MaxBytes,
            PrimitiveDataType = ctx.Mapper.Map<VRecord.PrimitiveDataType>(src.PrimitiveDataType),
            Value = new Domain.PrimitiveValue
            {
                FormatProvider = src.Value.FormatProvider,
                Type = src.Value.Type,
                IsNumericType = src.Value.IsNumericType,
                Value = (string)src.Value.Value
            }
        };
    }

    /// <summary>
    /// When IsNullOrEmpty reports true, dest is returned as is; otherwise each element goes through
    /// the IValueRecord dispatcher into a new List, so an array of three scalars gives a list of
    /// three domain scalar records.
    /// </summary>
    private IReadOnlyList<VRecord.IValueRecord> ConvertArrayRecordToValueRecordList(IArrayRecord? src, IReadOnlyList<VRecord.IValueRecord>? dest, ResolutionContext ctx)
    {
        return src.IsNullOrEmpty() ? dest! : src.Select(i => ctx.Mapper.Map<IValueRecord, VRecord.IValueRecord>(i)).ToList();
    }

    /// <summary>
    /// Arms are tested in order, so an object implementing more than one listed interface gets the
    /// first match. A blob, struct or other non-primitive record falls through to
    /// ArgumentOutOfRangeException naming the runtime type.
    /// </summary>
    private VRecord.IPrimitiveRecord ConvertPrimitiveRecord(IPrimitiveRecord? src, VRecord.IPrimitiveRecord? dest, ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest!;
        }
        
        return src switch
        {
            IEnumRecord i => ctx.Mapper.Map<VRecord.IEnumRecord>(i),
            IBoolRecord i => ctx.Mapper.Map<VRecord.IBoolRecord>(i),
            IScalarRecord i => ctx.Mapper.Map<VRecord.IScalarRecord>(i),
            IStringRecord i => ctx.Mapper.Map<VRecord.IStringRecord>(i),
            _ => throw new ArgumentOutOfRangeException(nameof(src), $"{src.GetType().FullName} can NOT be constructed.")
        };
    }

    /// <summary>
    /// The first matching arm wins: a type that implements both matrix interfaces takes the leaf
    /// map, because IMatrixDimensionLeafRecord is tested before IMatrixDimensionRecord. Each arm
    /// maps to a domain interface whose registered map does the work, so struct, array and axis
    /// children come back here again for their own elements.
    /// </summary>
    private VRecord.IValueRecord ConvertValueRecord(IValueRecord? src, VRecord.IValueRecord? dest, ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest!;
        }
        
        return src switch
        {
            IScalarRecord i => ctx.Mapper.Map<VRecord.IScalarRecord>(i),
            IArrayRecord i => ctx.Mapper.Map<VRecord.IArrayRecord>(i),
            IEnumRecord i => ctx.Mapper.Map<VRecord.IEnumRecord>(i),
            IBoolRecord i => ctx.Mapper.Map<VRecord.IBoolRecord>(i),
            IBlobRecord i => ctx.Mapper.Map<VRecord.IBlobRecord>(i),
            IStringRecord i => ctx.Mapper.Map<VRecord.IStringRecord>(i),
            IStructRecord i => ctx.Mapper.Map<VRecord.IStructRecord>(i),
            IAxisRecord i => ctx.Mapper.Map<VRecord.IAxisRecord>(i),
            IBitFieldRecord i => ctx.Mapper.Map<VRecord.IBitFieldRecord>(i),
            IMatrixDimensionLeafRecord i => ctx.Mapper.Map<VRecord.IMatrixDimensionLeafRecord>(i),
            IMatrixDimensionRecord i => ctx.Mapper.Map<VRecord.IMatrixDimensionRecord>(i),
            _ => throw new ArgumentOutOfRangeException(nameof(src), $"{src.GetType().FullName} can NOT be constructed.")
        };
    }
}
