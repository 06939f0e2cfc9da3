using AutoMapper;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Data.Entities;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Iso15765 = ElvaRo.ApciPlus.Domain.Models.Iso15765;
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
            CreateMap<Arch.ParameterAccessType, Iso15765.ParameterAccessType>().ConvertUsing(s => (Iso15765.ParameterAccessType)(int)s);
            CreateMap<Iso15765.ParameterAccessType, Arch.ParameterAccessType>().ConvertUsing(s => (Arch.ParameterAccessType)(int)s);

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

            CreateMap<Iso15765.IParameterMetadata, global::ElvaRo.ApciPlus.ValueRecord.ParameterMetadata>().ConvertUsing((src, _, ctx) => new global::ElvaRo.ApciPlus.ValueRecord.ParameterMetadata(
                new ParameterPolicy((PolicyFlags)(int)(src.Policy ?? Iso15765.PolicyFlags.NoFlags)),
                new ParameterPresentation(null, null, src.ParameterCode, (PresentationFlags)(int)(src.Presentation?.Flags ?? Iso15765.PresentationFlags.NoFlags)),
                src.Definition == null ? null : new Tea2PlusParameterDefinition(null, src.Definition.ParameterCode, null,
                    (PolicyFlags)(int)src.Definition.ParameterPolicyFlags, (PresentationFlags)(int)src.Definition.ParameterPresentationFlags,
                    src.Definition.IsControllable, false, (AccessModeType)(int)src.Definition.AccessMode),
                new DiagnosticObjectGroupCollection(src.DiagnosticObjectGroups?.Values.Select(g => new DiagnosticObjectGroup(g.Id, g.Type, null)) ?? [])));
        }
    }
}
