using AutoMapper;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Data.Entities;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;
using Iso15765 = ElvaRo.ApciPlus.Domain.Models.Iso15765;
using J1587 = ElvaRo.ApciPlus.Domain.Models.J1587;
using Tea2 = Torronix.ApciPlus.Tea2;
using ApciDb = Torronix.ApciPlus.ApciWrapper.ApciDb;
using Arch = Torronix.ApciPlus.Architecture.ValueRecord;

namespace ElvaRo.ApciPlus.Services
{
    /// <summary>
    /// Maps the data source models to the types the APCI+ data source interface hands out. The
    /// flag and access enums of both sides share their values, not always their names, so they are
    /// converted by value.
    /// </summary>
    internal class ModelsToApciPlusProfile : Profile
    {
        public ModelsToApciPlusProfile()
        {
            // The two enums share their numeric values, so the cast goes through int. A value
            // without a name on the other side is kept as the raw number and does not fail.
            CreateMap<Arch.ParameterAccessType, Iso15765.ParameterAccessType>().ConvertUsing(s => (Iso15765.ParameterAccessType)(int)s);
            CreateMap<Iso15765.ParameterAccessType, Arch.ParameterAccessType>().ConvertUsing(s => (Arch.ParameterAccessType)(int)s);

            // A missing address or DID binding stays null, and missing node names become an empty
            // list. The dictionary always starts empty, and the last argument is always null.
            CreateMap<Iso15765.IParameterBinding, ParameterBinding>().ConvertUsing((src, _, ctx) => new ParameterBinding(
                src.ParameterCode,
                src.Msw,
                (Arch.ParameterAccessType)(int)src.ReadAccessTypes,
                (Arch.ParameterAccessType)(int)src.WriteAccessTypes,
                src.AddressParameterBinding == null ? null : new AddressParameterBinding(
                    new Tea2PlusMemoryRange(src.AddressParameterBinding.MemoryRange.MemoryAddress.MemoryIdentifier, src.AddressParameterBinding.MemoryRange.MemoryAddress.AreaId,
                        src.AddressParameterBinding.MemoryRange.MemoryAddress.Address, src.AddressParameterBinding.MemoryRange.Size),
                    src.AddressParameterBinding.IsBigEndian,
                    src.AddressParameterBinding.Alignment2,
                    src.AddressParameterBinding.Alignment4,
                    src.AddressParameterBinding.Alignment8,
                    src.AddressParameterBinding.StructAlignment,
                    src.AddressParameterBinding.AccessLevel),
                src.DidParameterBinding == null ? null : new DIDParameterBinding(src.DidParameterBinding.DataIdentifier, src.DidParameterBinding.IsBigEndian,
                    src.DidParameterBinding.ReadAccessLevel, src.DidParameterBinding.ReadWriteAccessLevel, src.DidParameterBinding.DidDataSize),
                (Arch.ParameterAccessType)(int)src.CurrentReadAccessType,
                src.DisplayCondition,
                new Dictionary<string, List<string>>(),
                src.NodeNames?.Select(n => new NodeName(n.Family, n.Type, n.Position)).ToList() ?? [],
                null));

            // A missing policy or missing presentation flags count as NoFlags. Missing groups give
            // an empty collection rather than null.
            CreateMap<Iso15765.IParameterMetadata, global::ElvaRo.ApciPlus.ValueRecord.ParameterMetadata>().ConvertUsing((src, _, ctx) => new global::ElvaRo.ApciPlus.ValueRecord.ParameterMetadata(
                new ParameterPolicy((PolicyFlags)(int)(src.Policy ?? Iso15765.PolicyFlags.NoFlags)),
                new ParameterPresentation(null, null, src.ParameterCode, (PresentationFlags)(int)(src.Presentation?.Flags ?? Iso15765.PresentationFlags.NoFlags)),
                src.Definition == null ? null : new Tea2PlusParameterDefinition(null, src.Definition.ParameterCode, null,
                    (PolicyFlags)(int)src.Definition.ParameterPolicyFlags, (PresentationFlags)(int)src.Definition.ParameterPresentationFlags,
                    src.Definition.IsControllable, false, (AccessModeType)(int)src.Definition.AccessMode),
                new DiagnosticObjectGroupCollection(src.DiagnosticObjectGroups?.Values.Select(g => new DiagnosticObjectGroup(g.Id, g.Type, null)) ?? [])));
            // The reset times are read from MaximumResetTimes, so the model must supply it.
            CreateMap<Iso15765.IHardware, HardwareInformation>().ConvertUsing(src => new HardwareInformation(
                src.MaximumResetTimes.MaximumHardResetTime, src.MaximumResetTimes.MaximumKeyOffOnResetTime, src.IsDoipSupported));

            // A J1587 unit is an APCI database unit: its id is the unit code and its physical
            // dimension is named by the quantity code.
            CreateMap<J1587.IUnit, Arch.Unit>().ConvertUsing(src => new Arch.Unit(src.UnitCode.ToString(), new TextPropertyValue(src.Caption),
                new Arch.PhysicalDimension(src.QuantityCode.ToString(), new TextPropertyValue(src.QuantityCode.ToString()), true), true));

            // Every field is copied one to one, with no scaling or unit conversion.
            CreateMap<J1587.IParameterStruct, ApciDb.ParameterStruct>().ConvertUsing(src => new ApciDb.ParameterStruct
            {
                dMin = src.Min,
                dMax = src.Max,
                szMinParameterCode = src.MinParameterCode,
                szMaxParameterCode = src.MaxParameterCode,
                nMask = src.Mask,
                bFormat = src.Format,
                bLevel = src.Level,
                bDataSize = src.DataSize,
                bEditLevel = src.EditLevel,
                szXAxisParameterCode = src.XAxisParameterCode,
                szYAxisParameterCode = src.YAxisParameterCode,
                sXAxisNumberOfData = src.XAxisNumberOfData,
                sYAxisNumberOfData = src.YAxisNumberOfData,
                bUnitCode = src.UnitCode,
                bQuantityCode = src.QuantityCode,
                nEnumCode = src.EnumCode,
                bAreaNumber = src.AreaNumber,
                bNumberOfDecimals = src.NumberOfDecimals,
                bBuffer = src.Buffer,
            });

            // The number is narrowed to short. Outside a checked context a value above 32767
            // wraps, so 40000 becomes -25536.
            CreateMap<J1587.IPidStruct, ApciDb.PIDStruct>().ConvertUsing(src => new ApciDb.PIDStruct
            {
                sPIDNumber = (short)src.PidNumber,
                bNumberOfDecimals = src.NumberOfDecimals,
                bInvert = src.Invert,
                sPreOffset = src.PreOffset,
                sOffset = src.Offset,
                sResolution = src.Resolution,
                bSigned = src.Signed,
                nTransmissionUpdatePeriod = src.TransmissionUpdatePeriod,
                dMin = src.Min,
                dMax = src.Max,
                bFormat = src.Format,
                nMask = src.Mask,
                bPriority = src.Priority,
                bUnitCode = src.UnitCode,
                bQuantityCode = src.QuantityCode,
            });

            // The number is narrowed to short in the same way as for PIDs. This struct carries no
            // priority.
            CreateMap<J1587.IPpidStruct, ApciDb.PPIDStruct>().ConvertUsing(src => new ApciDb.PPIDStruct
            {
                SPPIDNumber = (short)src.PpidNumber,
                BNumberOfDecimals = src.NumberOfDecimals,
                BInvert = src.Invert,
                SPreOffset = src.PreOffset,
                SOffset = src.Offset,
                SResolution = src.Resolution,
                BSigned = src.Signed,
                NTransmissionUpdatePeriod = src.TransmissionUpdatePeriod,
                DMin = src.Min,
                DMax = src.Max,
                BFormat = src.Format,
                NMask = src.Mask,
                BUnitCode = src.UnitCode,
                BQuantityCode = src.QuantityCode,
            });

            // The binding keeps whichever of the three structs the model holds.
            CreateMap<J1587.IParameterBinding, Tea2.ParameterBinding>().ConvertUsing((src, _, ctx) =>
                src.PidStruct != null
                    ? new Tea2.ParameterBinding(ctx.Mapper.Map<ApciDb.PIDStruct>(src.PidStruct), MidMswDst1(src.MidMswDst1Tuple), src.ParameterCode)
                    : src.PpidStruct != null
                        ? new Tea2.ParameterBinding(ctx.Mapper.Map<ApciDb.PPIDStruct>(src.PpidStruct), MidMswDst1(src.MidMswDst1Tuple), src.ParameterCode)
                        : new Tea2.ParameterBinding(ctx.Mapper.Map<ApciDb.ParameterStruct>(src.ParameterStruct), MidMswDst1(src.MidMswDst1Tuple), src.ParameterCode));

            // ParStruct is taken from the mapped binding, so both refer to the same struct.
            // Without a binding, both are null.
            CreateMap<J1587.IParameterData, Tea2.DataSource.ParameterData>().ConvertUsing((src, _, ctx) =>
            {
                // Mapping through ctx.Mapper reuses the J1587 binding map, which picks the PID,
                // PPID or general struct in that order.
                var binding = src.ParameterBinding == null ? null : ctx.Mapper.Map<Tea2.ParameterBinding>(src.ParameterBinding);
                return new Tea2.DataSource.ParameterData
                {
                    ParameterBinding = binding,
                    ParStruct = binding?.ParameterStruct,
                    Caption = src.Caption,
                    Description = src.Description,
                    ParameterType = (Tea2.DataSource.ParameterType)(int)src.ParameterType,
                };
            });

            // The properties are keyed first by MID, then by parameter. Each value goes through
            // the parameter data map above. Missing properties give an empty dictionary.
            CreateMap<J1587.IParameterPropertiesData, Tea2.DataSource.ParameterPropertiesData>().ConvertUsing((src, _, ctx) =>
            {
                var result = new Tea2.DataSource.ParameterPropertiesData
                {
                    ParameterProperties = src.ParameterProperties?.ToDictionary(
                        mid => mid.Key,
                        mid => mid.Value.ToDictionary(p => p.Key, p => ctx.Mapper.Map<Tea2.DataSource.ParameterData>(p.Value))) ?? [],
                };
                // Errors are added to the list the new result already holds. A missing error list
                // adds nothing.
                foreach (var error in src.Errors ?? [])
                {
                    result.Errors.Add(error);
                }

                return result;
            });
        }

        /// <summary>
        /// A missing tuple is passed on as null, although the return type is non-nullable.
        /// </summary>
        private static Tea2.MidMswDst1Tuple MidMswDst1(J1587.IMidMswDst1Tuple? tuple) =>
            tuple == null ? null! : new Tea2.MidMswDst1Tuple(tuple.Mid, tuple.Msw, tuple.Dst1);
    }
}
