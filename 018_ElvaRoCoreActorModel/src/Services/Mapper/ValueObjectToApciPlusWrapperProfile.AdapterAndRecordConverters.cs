/*
 * Converts core value objects (reset types, node lists, software, adapters, matrix and axis
 * values, scalar values and parameter pairs) into the wrapper's domain records for the AutoMapper
 * profile. Most converters take the current destination and return it unchanged when the source is
 * null or empty, so mapping an absent value leaves the target as it was. Nested elements are
 * passed back through ctx.Mapper, so they are handled by whatever maps the profile has registered.
 * Unsupported reset kinds and adapter types raise ArgumentOutOfRangeException, and Vocom2 adapters
 * are built through the domain factory field rather than by direct construction.
 */
namespace ElvaRo.Core.ActorModel.Services.Mapper;

using AutoMapper;
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.AdapterAggregate.Vocom2;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;

internal partial class ValueObjectToApciPlusWrapperProfile : Profile
{
    /// <summary>
    /// Factory used by ConvertVocom2V3 to create the Vocom2V3 adapter. It must be set before that
    /// converter runs.
    /// </summary>
    private readonly ElvaRo.ApciPlusWrapper.Domain.IDomainFactory domainFactory;

    /// <summary>
    /// A null source gives a null record, not an empty one. The value keeps typeof(TValue) as its
    /// runtime type, and the unit caption is copied as it is.
    /// </summary>
    private static ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IScalarRecord ConvertScalarValueToScalarRecord<TValue>(
        ElvaRo.Core.ValueObjects.ValueAggregate.IScalarValue<TValue> src,
        ElvaRo.ApciPlusWrapper.Domain.ValueRecord.PrimitiveDataType dataType)
        where TValue : struct, IComparable, IComparable<TValue>, IEquatable<TValue>, IFormattable
    {
        ScalarRecord? scalarRecord;
        if (src != null)
        {
            scalarRecord = new ScalarRecord()
            {
                Value = new PrimitiveValue()
                {
                    Value = src.Value,
                    Type = typeof(TValue),
                },
                Unit = new Unit()
                {
                    Caption = src.Unit,
                },
                PrimitiveDataType = dataType,
            };
        }
        else
        {
            scalarRecord = null;
        }

        return scalarRecord;
    }

    /// <summary>
    /// Each of the three known reset types maps one to one. Any other enum value, including an
    /// undefined cast integer, throws. The message names the enum type, not the value.
    /// </summary>
    private ECUResetSubfunction ConvertECUResetSubFunction(
        ElvaRo.Core.ValueObjects.NodeAggregate.NodeResetType src,
        ElvaRo.ApciPlusWrapper.Domain.ECUResetSubfunction dest,
        ResolutionContext ctx)
    {
        return src switch
        {
            ElvaRo.Core.ValueObjects.NodeAggregate.NodeResetType.Hard => ElvaRo.ApciPlusWrapper.Domain.ECUResetSubfunction.HardReset,
            ElvaRo.Core.ValueObjects.NodeAggregate.NodeResetType.Soft => ElvaRo.ApciPlusWrapper.Domain.ECUResetSubfunction.SoftReset,
            ElvaRo.Core.ValueObjects.NodeAggregate.NodeResetType.KeyOffOn => ElvaRo.ApciPlusWrapper.Domain.ECUResetSubfunction.KeyOffOnReset,
            _ => throw new ArgumentOutOfRangeException(nameof(src), $"Can NOT convert from '{src.GetType().FullName}' to '{typeof(ECUResetSubfunction).FullName}'.")
        };
    }

    /// <summary>
    /// Returns dest when the source list is null or empty.
    /// </summary>
    private IVehicle ConvertNodeListToVehicle(
        IReadOnlyList<ElvaRo.Core.ValueObjects.NodeAggregate.INode> src,
        IVehicle dest,
        ResolutionContext ctx)
    {
        if (src == null || !src.Any())
        {
            return dest;
        }

        var vehicle = new ElvaRo.ApciPlusWrapper.Domain.Vehicle();
        var nodes = ctx.Mapper.Map<IReadOnlyList<ElvaRo.ApciPlusWrapper.Domain.INode>>(src);
        vehicle.Nodes = nodes;

        // The nodes are mapped before this check, so a list whose mapping comes back empty also
        // falls back to dest and the new vehicle is discarded.
        if (nodes == null || !nodes.Any())
        {
            return dest;
        }

        return vehicle;
    }

    private string ConvertSoftwareToPartNumber(
        ISoftware src,
        string dest,
        ResolutionContext ctx)
    {
        // A whitespace-only part number counts as missing and keeps dest.
        if (src == null || string.IsNullOrWhiteSpace(src.PartNumber))
        {
            return dest;
        }

        return src.PartNumber;
    }

    private string ConvertSoftwareListToPartNumber(
        IReadOnlyList<ISoftware> src,
        string dest,
        ResolutionContext ctx)
    {
        if (src == null || !src.Any())
        {
            return dest;
        }

        // Only the first entry is used. Unlike the single-software converter, a blank part number
        // there is returned as it is.
        return src[0].PartNumber;
    }

    /// <summary>
    /// The base version always throws for any input. A subclass can override it to supply a real
    /// conversion.
    /// </summary>
    protected virtual ElvaRo.ApciPlusWrapper.Domain.IGenericRp1210Adapter ConvertGenericRp1210(
        ElvaRo.Core.ValueObjects.AdapterAggregate.GenericRp1210.IGenericRp1210Adapter src,
        ElvaRo.ApciPlusWrapper.Domain.IGenericRp1210Adapter dest,
        ResolutionContext ctx)
    {
        throw new ArgumentOutOfRangeException(nameof(src), $"Can NOT convert from '{src.GetType().FullName}' to '{typeof(ElvaRo.ApciPlusWrapper.Domain.IAdapter).FullName}'.");
    }

    private ElvaRo.ApciPlusWrapper.Domain.IAdapter ConvertAdapter(
        ElvaRo.Core.ValueObjects.AdapterAggregate.IAdapter src,
        ElvaRo.ApciPlusWrapper.Domain.IAdapter dest,
        ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        // The Vocom2 check comes first, so a source matching both interfaces is mapped as Vocom2.
        // Any other adapter type throws below.
        if (src is IVocom2Adapter vocom2Adapter)
        {
            return ctx.Mapper.Map<ElvaRo.ApciPlusWrapper.Domain.IVocom2V3>(vocom2Adapter);
        }
        else if (src is ElvaRo.Core.ValueObjects.AdapterAggregate.GenericRp1210.IGenericRp1210Adapter genericRp1210Adapter)
        {
            return ctx.Mapper.Map<ElvaRo.ApciPlusWrapper.Domain.IGenericRp1210Adapter>(genericRp1210Adapter);
        }

        throw new ArgumentOutOfRangeException(nameof(src), $"Can NOT convert from '{src.GetType().FullName}' to '{typeof(ElvaRo.ApciPlusWrapper.Domain.IAdapter).FullName}'.");
    }

    /// <summary>
    /// Same dispatch as ConvertAdapter, but the result is typed as an RP1210 adapter. A null source
    /// keeps dest, and unknown adapter types throw.
    /// </summary>
    private ElvaRo.ApciPlusWrapper.Domain.IRp1210Adapter ConvertRp1210Adapter(
        ElvaRo.Core.ValueObjects.AdapterAggregate.IAdapter src,
        ElvaRo.ApciPlusWrapper.Domain.IRp1210Adapter dest,
        ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        if (src is IVocom2Adapter vocom2Adapter)
        {
            return ctx.Mapper.Map<ElvaRo.ApciPlusWrapper.Domain.IVocom2V3>(vocom2Adapter);
        }
        else if (src is ElvaRo.Core.ValueObjects.AdapterAggregate.GenericRp1210.IGenericRp1210Adapter genericRp1210Adapter)
        {
            return ctx.Mapper.Map<ElvaRo.ApciPlusWrapper.Domain.IGenericRp1210Adapter>(genericRp1210Adapter);
        }

        throw new ArgumentOutOfRangeException(nameof(src), $"Can NOT convert from '{src.GetType().FullName}' to '{typeof(ElvaRo.ApciPlusWrapper.Domain.IAdapter).FullName}'.");
    }

    private ElvaRo.ApciPlusWrapper.Domain.IVocom2V3 ConvertVocom2V3(
        ElvaRo.Core.ValueObjects.AdapterAggregate.Vocom2.IVocom2Adapter src,
        ElvaRo.ApciPlusWrapper.Domain.IVocom2V3 dest,
        ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        // The factory's last argument is useSsl: set only for SSL authentication. Every other method maps
        // to no SSL.
        var isActive = src.AuthenticationMethod == AuthenticationMethod.Ssl;
        // The name and description passed here are fixed strings. Only the IP address and the SSL
        // flag come from the source.
        return this.domainFactory.CreateVocom2V3(
            "Vocom2V3",
            "Vocom2 Variant 3",
            src.IpAddress,
            isActive);
    }

    /// <summary>
    /// A null source or a null or empty value list returns dest.
    /// </summary>
    private IMatrixRecord ConvertMatrixDimension(
        ElvaRo.Core.ValueObjects.ValueAggregate.IMatrixValue src,
        IMatrixRecord dest,
        ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        if (src.ValueList.IsNullOrEmpty())
        {
            return dest;
        }

        // The list is treated as a further dimension only if every element is a Matrix. For
        // example, three matrix values give a MatrixDimensionRecord with Size 3 and three nested
        // matrix records. A list with any non-matrix element produces a leaf whose members are
        // cast to scalar records.
        if (src.ValueList.All(value => value.Type == ElvaRo.Core.ValueObjects.ValueAggregate.ValueType.Matrix))
        {
            return new MatrixDimensionRecord()
            {
                Size = src.ValueList.Count,
                Members = src.ValueList
                    .Select(value => (IMatrixRecord)ctx.Mapper.Map<IValueRecord>(value))
                    .ToList(),
            };
        }
        else
        {
            return new MatrixDimensionLeafRecord()
            {
                Size = src.ValueList.Count,
                Members = src.ValueList
                    .Select(value => (IScalarRecord)ctx.Mapper.Map<IValueRecord>(value))
                    .ToList(),
            };
        }
    }

    /// <summary>
    /// Only a null source keeps dest. ValueList itself is used without a null check, and Size is
    /// taken from its count before the members are mapped.
    /// </summary>
    private AxisRecord ConvertAxisRecord(
        ElvaRo.Core.ValueObjects.ValueAggregate.IAxisValue src,
        AxisRecord dest,
        ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        var axisRecord = new AxisRecord()
        {
            Size = src.ValueList.Count,
        };

        var members = new List<IScalarRecord>();
        foreach (var member in src.ValueList)
        {
            var value = ctx.Mapper.Map<IValueRecord>(member);
            // Each mapped member must be a scalar record, because the cast throws
            // InvalidCastException otherwise.
            members.Add((IScalarRecord)value);
        }

        axisRecord.Members = members;
        return axisRecord;
    }

    /// <summary>
    /// This converter is static and does no null checks, so the node and its MainHardware must both
    /// be present.
    /// </summary>
    private static ElvaRo.ApciPlusWrapper.Domain.ITea2EcuIdentification ConvertTea2EcuIdentification(IJ1587Node node)
    {
        // The identification always holds a single HW component, whose part number comes from
        // MainHardware.
        return new Tea2EcuIdentification()
        {
            Components = new List<ElvaRo.ApciPlusWrapper.Domain.IComponent>()
            {
                new Component()
                {
                    // The identification always holds exactly one HW component, taken from the
                    // node's main hardware.
                    ModuleType = Tea2ModuleType.HW,
                    PartNumber = node.MainHardware.PartNumber,
                },
            },
        };
    }

    private ElvaRo.ApciPlusWrapper.Domain.ITea2Parameter ConvertTea2Parameter(
        KeyValuePair<ElvaRo.Core.ValueObjects.ParameterAggregate.IParameterId, ElvaRo.Core.ValueObjects.ValueAggregate.IValue> src,
        ElvaRo.ApciPlusWrapper.Domain.ITea2Parameter dest,
        ResolutionContext ctx)
    {
        // The key's runtime type decides the parameter kind, checked in the order PID, PPID, DOID.
        // PID and PPID codes come from Number.ToString(), while DOID codes come from Code.
        if (src.Key is IPid pid)
        {
            return new PidParameter()
            {
                Id = new Tea2ParameterId()
                {
                    Code = pid.Number.ToString(),
                },

                Value = ctx.Mapper.Map<ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IValueRecord>(src.Value)
            };
        }
        else if (src.Key is IPpid ppid)
        {
            return new PpidParameter()
            {
                Id = new Tea2ParameterId()
                {
                    Code = ppid.Number.ToString(),
                },

                Value = ctx.Mapper.Map<ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IValueRecord>(src.Value)
            };
        }
        else if (src.Key is IDoid doid)
        {
            return new AddressParameter()
            {
                Id = new Tea2ParameterId()
                {
                    Code = doid.Code,
                },

                Value = ctx.Mapper.Map<ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IValueRecord>(src.Value)
            };
        }

        // A key of any other type yields null instead of throwing.
        return null;
    }
}
