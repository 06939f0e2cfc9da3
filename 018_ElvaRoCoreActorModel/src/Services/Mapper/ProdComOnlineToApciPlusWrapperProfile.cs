/*
 * Configures AutoMapper to turn a node information response into the data-source container, with
 * ISO 14229 data going into the Iso15765 container and J1587 data into the J1587 container. The
 * top-level maps name only the members whose names differ or need a specific source. AutoMapper
 * then resolves each member through whichever map matches its source type and destination type.
 * Sequences are turned into read-only dictionaries by ConvertToDictionary with a per-type key
 * selector, and each element goes through its own element map below. Some source types have
 * several maps, and the destination type decides which one is used. The order of the CreateMap
 * calls does not matter, because AutoMapper resolves the type pairs when the configuration is
 * built.
 */
using AutoMapper;
using ElvaRo.ApciPlus.Domain.Containers;
using ProdComOnline.Types.Domain.Hardware;
using ProdComOnline.Types.Domain.Node;
using ProdComOnline.Types.Domain.Parameter;
using ProdComOnline.Types.Domain.Routine;
using ProdComOnline.Types.Domain.Software;
using ProdComOnline.Types.Domain.Value;
using ProdComOnline.Types.Features.NodeInformation;
using System.Collections.Generic;
using Iso15765 = ElvaRo.ApciPlus.Domain.Models.Iso15765;
using J1587 = ElvaRo.ApciPlus.Domain.Models.J1587;

namespace ElvaRo.Core.ActorModel.Services.Mapper;

internal partial class ProdComOnlineToApciPlusWrapperProfile : Profile
{
	/// <summary>
	/// The container maps come first, then dictionary and element maps grouped by model area, and
	/// finally the data-definition schema types that parameter and routine definitions refer to.
	/// </summary>
	public ProdComOnlineToApciPlusWrapperProfile()
	{
		// *********** NODE INFORMATION RESPONSE ****************************************************************
		this.CreateMap<INodeInformationResponse, IDataSourceContainer, DataSourceContainer>()
			.ForMember(dest => dest.Iso15765, opt => opt.MapFrom(src => src.Iso14229Information))
			.ForMember(dest => dest.J1587, opt => opt.MapFrom(src => src.J1587Information));

		// ********* ISO 14229 INFORMATION  ************************************************************************
		this.CreateMap<IIso14229Information, IIso15765Container, Iso15765Container>().ForMember(dest => dest.Hardwares, opt =>
		{
			// Hardwares goes through the IHardwareInformation dictionary map, which keys entries
			// by parsed part number. MainSoftwares below receives the whole IIso14229Information
			// rather than a single property. That source/destination pair is registered with
			// ConvertIso14229InformationToMainSoftwares, so the custom converter builds that
			// dictionary.
			opt.MapFrom(src => src.HardwareInformations);
		})
			.ForMember(dest => dest.PrimaryBootloaders, opt => opt.MapFrom(src => src.PrimaryBootloaderInformations))
			.ForMember(dest => dest.Assemblies, opt => opt.MapFrom(src => src.AssemblyInformations))
			.ForMember(dest => dest.MainSoftwares, opt => opt.MapFrom(src => src))
			.ForMember(dest => dest.Parameters, opt => opt.MapFrom(src => src.ParameterMetadatas))
			.ForMember(dest => dest.Routines, opt => opt.MapFrom(src => src.RoutineMetadatas))
			.ForMember(dest => dest.Formulas, opt => opt.MapFrom(src => src.Formulas))
			.ForMember(dest => dest.Units, opt => opt.MapFrom(src => src.Units))
			.ForMember(dest => dest.PhysicalDimensions, opt => opt.MapFrom(src => src.PhysicalDimensions))
			.ForMember(dest => dest.Enums, opt => opt.MapFrom(src => src.Enums));

		// ********* MAIN SOFTWARE *********************************************************************************
		CreateMap<IIso14229Information, IReadOnlyDictionary<uint, Iso15765.IMainSoftware>>()
			.ConvertUsing(ConvertIso14229InformationToMainSoftwares);


		// ********* Unit *******************************************************************************

		CreateMap<IEnumerable<IUnit>, IReadOnlyDictionary<string, Iso15765.IUnit> >()
			.ConvertUsing((src, dest, ctx) => ConvertToDictionary<IUnit, Iso15765.IUnit>(src, dest, ctx, x => x.Id));

		// Units reach the Iso15765 container through the IEnumerable<IUnit> map above, which keys
		// them by Id. This element map is registered on Iso14229Unit and uses the custom
		// ConvertUnit instead of member matching.
		this.CreateMap<Iso14229Unit, Iso15765.IUnit, Iso15765.Unit>().ConvertUsing(ConvertUnit);

		// ********* IPHYSICALDIMENSION *******************************************************************************

		CreateMap<IEnumerable<IPhysicalDimension>, IReadOnlyDictionary<string, Iso15765.IPhysicalDimension> >()
			.ConvertUsing((src, dest, ctx) => ConvertToDictionary<IPhysicalDimension, Iso15765.IPhysicalDimension>(src, dest, ctx, x => x.Id));

		// Physical dimensions are keyed by Id in the dictionary map above, and each one is built
		// by ConvertPhysicalDimension.
		this.CreateMap<IPhysicalDimension, Iso15765.IPhysicalDimension, Iso15765.PhysicalDimension>().ConvertUsing(ConvertPhysicalDimension);

		// ********* IFORMULA *******************************************************************************			
		CreateMap<IEnumerable<FormulaSpecType>, IReadOnlyDictionary<string, Iso15765.IFormula>>()
			.ConvertUsing((src, dest, ctx) => ConvertToDictionary<FormulaSpecType, Iso15765.IFormula>(src, dest, ctx, x => x.globalDataRef));

		// GlobalId takes the same globalDataRef that keys the Formulas dictionary above, so each
		// entry's key equals its GlobalId. The same FormulaSpecType has a second map to the
		// data-definition FormulaSpecType further down.
		this.CreateMap<FormulaSpecType, Iso15765.IFormula, Iso15765.Formula>()
			.ForMember(dest => dest.GlobalId, opt => opt.MapFrom(src => src.globalDataRef))
			.ForMember(dest => dest.Category, opt => opt.MapFrom(src => src.Category));


		// ********* ENUM *******************************************************************************

		CreateMap<IEnumerable<EnumType>, IReadOnlyDictionary<string, Iso15765.IEnum>>()
			.ConvertUsing((src, dest, ctx) => ConvertToDictionary<EnumType, Iso15765.IEnum>(src, dest, ctx, x => x.globalDataRef));

		// J1587 enums are keyed by the ushort EnumId, so the overload with an explicit key type is
		// used. String-keyed dictionaries use the two-type-argument form.
		CreateMap<IEnumerable<IJ1587Enum>, IReadOnlyDictionary<ushort, ElvaRo.ApciPlus.Domain.Models.J1587.IEnum> > ()
			.ConvertUsing((src, dest, ctx) => ConvertToDictionary<IJ1587Enum, ElvaRo.ApciPlus.Domain.Models.J1587.IEnum, ushort>(src, dest, ctx, x => x.EnumId));

		// ********* J1587 INFORMATION  ************************************************************************
		this.CreateMap<IJ1587Information, IJ1587Container, J1587Container>()
			.ForMember(dest => dest.Pids, opt => opt.MapFrom(src => src.PidStructs))
			.ForMember(dest => dest.Ppids, opt => opt.MapFrom(src => src.PpidStructs))
			.ForMember(dest => dest.Parameters, opt => opt.MapFrom(src => src.ParameterMetadatas))
			.ForMember(dest => dest.Enums, opt => opt.MapFrom(src => src.Enums))
			.ForMember(dest => dest.MainSoftwares, opt => opt.MapFrom(src => src.MainSoftwares))
			.ForMember(dest => dest.Units, opt => opt.MapFrom(src => src.Units))
			.ForMember(dest => dest.DataSet1s, opt => opt.MapFrom(src => src.DataSet1s)) 
			.ForMember(dest => dest.FreezeFrameParameters, opt => opt.Ignore());

		// IEnumerable<IUnit> is also mapped above to a string-keyed dictionary. AutoMapper selects
		// this nested byte-keyed form only when the destination is the J1587 Units member, and
		// ConvertJ1587UnitListToDictionary does the grouping.
		CreateMap<IEnumerable<IUnit>, IReadOnlyDictionary<byte, IReadOnlyDictionary<byte, J1587.IUnit>>>().ConvertUsing(ConvertJ1587UnitListToDictionary);
		// There is no ForMember, so every J1587 unit member is filled by name matching.
		this.CreateMap<J1587Unit, J1587.IUnit, J1587.Unit>();
	
		// J1587 main softwares are keyed directly by their uint PartNumber, with no parsing step,
		// unlike ISO hardware and assemblies.
		CreateMap<IEnumerable<IJ1587MainSoftware>, IReadOnlyDictionary<uint, J1587.IMainSoftware>>()
			.ConvertUsing((src, dest, ctx) => ConvertToDictionary<IJ1587MainSoftware, J1587.IMainSoftware, uint>(src, dest, ctx, x => x.PartNumber));

		this.CreateMap<IJ1587MainSoftware, J1587.IMainSoftware, J1587.MainSoftware>();

		// These binding maps are reached through the parameter binding map further down, not
		// through the container maps.
		this.CreateMap<IJ1587MidParameterBinding, J1587.IMidParameterBinding, J1587.MidParameterBinding>();
		// AddressParameterBinding starts a nested chain: its memory range maps through
		// IMemoryRange, which maps its address through IMemoryAddress.
		this.CreateMap<IAddressParameterBinding, Iso15765.IAddressParameterBinding, Iso15765.AddressParameterBinding>()
			.ForMember(dest => dest.MemoryRange, opt => opt.MapFrom(src => src.MemoryRange));

		this.CreateMap<IMemoryRange, Iso15765.IMemoryRange, Iso15765.MemoryRange>()
			.ForMember(dest => dest.MemoryAddress, opt => opt.MapFrom(src => src.MemoryAddress));

		// The memory address is the innermost step of the chain, and every member is filled by
		// name matching.
		this.CreateMap<IMemoryAddress, Iso15765.IMemoryAddress, Iso15765.MemoryAddress>();

		// DID bindings map by name only and feed DidParameterBinding in the parameter binding map.
		this.CreateMap<IDidParameterBinding, Iso15765.IDidParameterBinding, Iso15765.DidParameterBinding>();
		// The destination uses the names Msw, TestCode and Rid, which differ from the source
		// names, so name matching would leave them empty without these explicit rules.
		this.CreateMap<IRoutineBinding, Iso15765.IRoutineBinding, Iso15765.RoutineBinding>()
			.ForMember(dest => dest.Msw, opt => opt.MapFrom(src => src.MainSoftware))
			.ForMember(dest => dest.TestCode, opt => opt.MapFrom(src => src.RoutineCode))
			.ForMember(dest => dest.Rid, opt => opt.MapFrom(src => src.RoutineIdentifier));

		// ISO parameter metadata is keyed by ParameterCode.
		CreateMap<IEnumerable<IParameterMetadata>, IReadOnlyDictionary<string, Iso15765.IParameterMetadata>>()
			.ConvertUsing((src, dest, ctx) => ConvertToDictionary<IParameterMetadata, Iso15765.IParameterMetadata>(src, dest, ctx, x => x.ParameterCode));
		// The J1587 filter map has no member rules and relies on name matching alone.
		this.CreateMap<IFilter, J1587.IFilter, J1587.Filter>();
		// Definition is used three times. Policy flattens its ParameterPolicyFlags, Presentation
		// goes through the IParameterDefinition-to-ParameterPresentation map, and Definition goes
		// through the IParameterDefinition-to-ParameterDefinition map.
		this.CreateMap<IParameterMetadata, Iso15765.IParameterMetadata, Iso15765.ParameterMetadata>()
			.ForMember(dest => dest.Policy, opt => opt.MapFrom(src => src.Definition.ParameterPolicyFlags))
			.ForMember(dest => dest.Presentation, opt => opt.MapFrom(src => src.Definition))
			.ForMember(dest => dest.Definition, opt => opt.MapFrom(src => src.Definition))
			.ForMember(dest => dest.DiagnosticObjectGroups, opt => opt.MapFrom(src => src.DiagnosticObjectGroups));

		// This map has the same source as the ParameterDefinition map below, and the destination
		// type separates them. Only the flags are carried, renamed to Flags.
		this.CreateMap<IParameterDefinition, Iso15765.IParameterPresentation, Iso15765.ParameterPresentation>()
			.ForMember(dest => dest.Flags, opt => opt.MapFrom(src => src.ParameterPresentationFlags));

		// J1587 parameter metadata is also keyed by ParameterCode, in its own string-keyed
		// dictionary.
		CreateMap<IEnumerable<IJ1587ParameterMetadata>, IReadOnlyDictionary<string, J1587.IParameterMetadata>>()
			.ConvertUsing((src, dest, ctx) => ConvertToDictionary<IJ1587ParameterMetadata, J1587.IParameterMetadata>(src, dest, ctx, x => x.ParameterCode));
		// Format and EditLevel are stated explicitly, while the remaining members match by name.
		this.CreateMap<IJ1587ParameterMetadata, J1587.IParameterMetadata, J1587.ParameterMetadata>()
			.ForMember(dest => dest.Format, opt => opt.MapFrom(src => src.Format))
			.ForMember(dest => dest.EditLevel, opt => opt.MapFrom(src => src.EditLevel));

		// Diagnostic object groups are keyed by Id and then mapped member by member by name.
		CreateMap<IEnumerable<IDiagnosticObjectGroup>, IReadOnlyDictionary<string, Iso15765.IDiagnosticObjectGroup>>()
			.ConvertUsing((src, dest, ctx) => ConvertToDictionary<IDiagnosticObjectGroup, Iso15765.IDiagnosticObjectGroup>(src, dest, ctx, x => x.Id));
		this.CreateMap<IDiagnosticObjectGroup, Iso15765.IDiagnosticObjectGroup, Iso15765.DiagnosticObjectGroup>();

		// DataDefinition is read from ValueRecord, so it goes through the DataDefinitionType map
		// below, which uses a custom converter.
		this.CreateMap<IParameterDefinition, Iso15765.IParameterDefinition, Iso15765.ParameterDefinition>()
			.ForMember(dest => dest.DataDefinition, opt => opt.MapFrom(src => src.ValueRecord))
			.ForMember(dest => dest.AccessMode, opt => opt.MapFrom(src => src.AccessMode))
			.ForMember(dest => dest.ParameterPolicyFlags, opt => opt.MapFrom(src => src.ParameterPolicyFlags))
			.ForMember(dest => dest.ParameterPresentationFlags, opt => opt.MapFrom(src => src.ParameterPresentationFlags));
		// ConvertDataDefinitionType builds the data-definition model from the source value record.
		CreateMap<DataDefinitionType, ApciPlus.Domain.DataDefinitions.DataDefinitionType>()
			.ConvertUsing(ConvertDataDefinitionType);
		// Presentation flags are converted between the two flag enums with AutoMapper's default
		// enum handling.
		CreateMap<PresentationFlags, ApciPlus.Domain.Models.Iso15765.PresentationFlags>();

		// The key is uint.Parse of the Partnumber text, so "12345678" becomes key 12345678. Text
		// such as "AB12", or a number above uint.MaxValue, throws inside the converter, and
		// AutoMapper reports it as a mapping exception.
		CreateMap<IEnumerable<IHardwareInformation>, IReadOnlyDictionary<uint, Iso15765.IHardware>>()
			.ConvertUsing((src, dest, ctx) => ConvertToDictionary<IHardwareInformation, Iso15765.IHardware, uint>(src, dest, ctx, x => uint.Parse(x.Partnumber)));

		// The maximum reset times are mapped through the IMaximumResetTimes map below.
		this.CreateMap<IHardwareInformation, Iso15765.IHardware, Iso15765.Hardware>()
			.ForMember(dest => dest.MaximumResetTimes, opt => opt.MapFrom(src => src.MaximumResetTimes));
		this.CreateMap<IMaximumResetTimes, Iso15765.IMaximumResetTimes, Iso15765.MaximumResetTimes>();

		// Assemblies are keyed in the same way, by parsing Partnumber as an unsigned decimal.
		CreateMap<IEnumerable<IAssemblyInformation>, IReadOnlyDictionary<uint, Iso15765.IAssembly>>()
			.ConvertUsing((src, dest, ctx) => ConvertToDictionary<IAssemblyInformation, Iso15765.IAssembly, uint>(src, dest, ctx, x => uint.Parse(x.Partnumber)));
		// The source spells Partnumber with a lowercase n, and it feeds PartNumber explicitly.
		this.CreateMap<IAssemblyInformation, Iso15765.IAssembly, Iso15765.Assembly>()
			.ForMember(dest => dest.PartNumber, opt => opt.MapFrom(src => src.Partnumber));

		// EnumType is also mapped by name to the data-definition EnumType further down. This map,
		// using ConvertEnum, applies only when the destination is the Iso15765 enum.
		this.CreateMap<EnumType, Iso15765.IEnum, Iso15765.Enum>().ConvertUsing(ConvertEnum);
		// Enum values are keyed by their value string.
		CreateMap<IEnumerable<EnumerationType>, IReadOnlyDictionary<string, Iso15765.IEnumValue>>()
			.ConvertUsing((src, dest, ctx) => ConvertToDictionary<EnumerationType, Iso15765.IEnumValue>(src, dest, ctx, x => x.value));
		// Each enum value is built by the custom converter ConvertEnumValue rather than by member
		// matching.
		this.CreateMap<EnumerationType, Iso15765.IEnumValue, Iso15765.EnumValue>().ConvertUsing(ConvertEnumValue);

		// EnumId serves both as the GlobalId here and as the dictionary key in the J1587 enum map
		// above.
		this.CreateMap<IJ1587Enum, ElvaRo.ApciPlus.Domain.Models.J1587.IEnum, ElvaRo.ApciPlus.Domain.Models.J1587.Enum>()
			.ForMember(dest => dest.GlobalId, opt => opt.MapFrom(src => src.EnumId))
			.ForMember(dest => dest.EnumValues, opt => opt.MapFrom(src => src.EnumValues));

		// Values of a J1587 enum are keyed by their byte EnumCode.
		CreateMap<IEnumerable<IJ1587EnumValue>, IReadOnlyDictionary<byte, ElvaRo.ApciPlus.Domain.Models.J1587.IEnumValue>>()
			.ConvertUsing((src, dest, ctx) => ConvertToDictionary<IJ1587EnumValue, ElvaRo.ApciPlus.Domain.Models.J1587.IEnumValue, byte>(src, dest, ctx, x => x.EnumCode));
		// Code repeats the byte EnumCode used as the key, and Value carries EnumValueCode.
		this.CreateMap<IJ1587EnumValue, ElvaRo.ApciPlus.Domain.Models.J1587.IEnumValue, ElvaRo.ApciPlus.Domain.Models.J1587.EnumValue>()
			.ForMember(dest => dest.Code, opt => opt.MapFrom(src => src.EnumCode))
			.ForMember(dest => dest.Value, opt => opt.MapFrom(src => src.EnumValueCode));

		// Routine metadata is keyed by RoutineCode.
		CreateMap<IEnumerable<IRoutineMetadata>, IReadOnlyDictionary<string, Iso15765.IRoutineMetadata>>()
			.ConvertUsing((src, dest, ctx) => ConvertToDictionary<IRoutineMetadata, Iso15765.IRoutineMetadata>(src, dest, ctx, x => x.RoutineCode));
		// AsyncStartOutputDataDefinition is ignored, so it keeps the destination's default value
		// and does not count as unmapped when the configuration is validated. OutputDataDefinition
		// still gets its value by name, with an identity transform applied.
		this.CreateMap<IRoutineMetadata, Iso15765.IRoutineMetadata, Iso15765.RoutineMetadata>()
			.ForMember(dest => dest.AsyncStartOutputDataDefinition, opt => opt.Ignore())
			.ForMember(dest => dest.OutputDataDefinition, opt => opt.AddTransform(x => x))
			.ForMember(dest => dest.ExecutionType, opt => opt.MapFrom(src => src.ExecutionType))
			.ForMember(dest => dest.InputDataDefinition, opt => opt.MapFrom(src => src.InputDataDefinition));

		// From here on, the data-definition schema types are mapped to the model's counterparts.
		// Nested elements such as the array element recurse through these same maps.
		CreateMap<ArrayType, ApciPlus.Domain.DataDefinitions.ArrayType>()
			.ForMember(dest => dest.ArrayElement, opt => opt.MapFrom(src => src.ArrayElement));

		CreateMap<BitFieldType, ApciPlus.Domain.DataDefinitions.BitFieldType>()
			.ForMember(dest => dest.BitFieldElements, opt => opt.MapFrom(src => src.BitFieldElements));
		// Bit-field elements, struct elements and text data use custom converters instead of
		// member matching.
		CreateMap<BitFieldElementType, ApciPlus.Domain.DataDefinitions.BitFieldElementType>().ConvertUsing(ConvertBitFieldElementType);

		// These three schema types map entirely by name.
		CreateMap<BlobType, ApciPlus.Domain.DataDefinitions.BlobType>();
		CreateMap<BooleanType, ApciPlus.Domain.DataDefinitions.BooleanType>();
		CreateMap<EnumType, ApciPlus.Domain.DataDefinitions.EnumType>();

		// Only Text is named explicitly, and the remaining enumeration members match by name.
		CreateMap<EnumerationType, ApciPlus.Domain.DataDefinitions.EnumerationType>()
			.ForMember(dest => dest.Text, opt => opt.MapFrom(src => src.Text));

		// Unit and CompuMethod recurse into the ScalarTypeUnit and CompuMethodFormulaType maps.
		CreateMap<ScalarType, ApciPlus.Domain.DataDefinitions.ScalarType>()
			.ForMember(dest => dest.Unit, opt => opt.MapFrom(src => src.Unit))
			.ForMember(dest => dest.CompuMethod, opt => opt.MapFrom(src => src.CompuMethod))
			.ForMember(dest => dest.datatype, opt => opt.MapFrom(src => src.datatype));
		CreateMap<ScalarTypeUnit, ApciPlus.Domain.DataDefinitions.ScalarTypeUnit>();
		// Both formulas go through the data-definition FormulaSpecType map below, not the Iso15765
		// formula map, because the destination type differs.
		CreateMap<CompuMethodFormulaType, ApciPlus.Domain.DataDefinitions.CompuMethodFormulaType>()
			.ForMember(dest => dest.InternalToPhys, opt => opt.MapFrom(src => src.InternalToPhys))
			.ForMember(dest => dest.PhysToInternal, opt => opt.MapFrom(src => src.PhysToInternal));
		// This FormulaSpecType map carries Constant through the FormulaConstantType map on the
		// next line.
		CreateMap<FormulaSpecType, ApciPlus.Domain.DataDefinitions.FormulaSpecType>()
			.ForMember(dest => dest.Constant, opt => opt.MapFrom(src => src.Constant));
		CreateMap<FormulaConstantType, ApciPlus.Domain.DataDefinitions.FormulaConstantType>();

		// The input validation rules go through the StringTypeInputValidation map.
		CreateMap<StringType, ApciPlus.Domain.DataDefinitions.StringType>()
			.ForMember(dest => dest.InputValidation, opt => opt.MapFrom(src => src.InputValidation))
			.ForMember(dest => dest.encoding, opt => opt.MapFrom(src => src.encoding));
		// The input validation members map by name.
		CreateMap<StringTypeInputValidation, ApciPlus.Domain.DataDefinitions.StringTypeInputValidation>();

		// The struct elements map one by one through ConvertStructElementType.
		CreateMap<StructType, ApciPlus.Domain.DataDefinitions.StructType>()
			.ForMember(dest => dest.StructElement, opt => opt.MapFrom(src => src.StructElement));
		// Each struct element is built by ConvertStructElementType rather than by member matching.
		CreateMap<StructElementType, ApciPlus.Domain.DataDefinitions.StructElementType>().ConvertUsing(ConvertStructElementType);

		// Text data is built by ConvertTextDataType rather than by member matching.
		CreateMap<TextDataType, ApciPlus.Domain.DataDefinitions.TextDataType>().ConvertUsing(ConvertTextDataType);

		// PIDs are keyed by the ushort PidNumber.
		CreateMap<IEnumerable<IPidStruct>, IReadOnlyDictionary<ushort, J1587.IPidStruct>>()
			.ConvertUsing((src, dest, ctx) => ConvertToDictionary<IPidStruct, J1587.IPidStruct, ushort>(src, dest, ctx, x => x.PidNumber));
		// Each PID structure maps by name with no explicit rules.
		this.CreateMap<IPidStruct, J1587.IPidStruct, J1587.PidStruct>();

		// ISO parameter bindings are keyed by ParameterCode.
		CreateMap<IEnumerable<IIso14229ParameterBinding>, IReadOnlyDictionary<string, Iso15765.IParameterBinding>>()
			.ConvertUsing((src, dest, ctx) => ConvertToDictionary<IIso14229ParameterBinding, ApciPlus.Domain.Models.Iso15765.IParameterBinding>(src, dest, ctx, x => x.ParameterCode));
		// AddressBinding and DidBinding are routed into the address and DID binding maps above,
		// and MainSoftware becomes Msw.
		this.CreateMap<IIso14229ParameterBinding, ApciPlus.Domain.Models.Iso15765.IParameterBinding, Iso15765.ParameterBinding>()
			.ForMember(dest => dest.Msw, opt => opt.MapFrom(src => src.MainSoftware))
			.ForMember(dest => dest.AddressParameterBinding, opt => opt.MapFrom(src => src.AddressBinding))
			.ForMember(dest => dest.DidParameterBinding, opt => opt.MapFrom(src => src.DidBinding))
			.ForMember(dest => dest.CurrentReadAccessType, opt => opt.MapFrom(src => src.CurrentReadAccessType))
			.ForMember(dest => dest.ReadAccessTypes, opt => opt.MapFrom(src => src.ReadAccessTypes))
			.ForMember(dest => dest.WriteAccessTypes, opt => opt.MapFrom(src => src.WriteAccessTypes))
			.ForMember(dest => dest.NodeNames, opt => opt.MapFrom(src => src.NodeNames));
			

		// Family, Position and Type are mapped one to one.
		this.CreateMap<INodeName, ApciPlus.Domain.Models.Iso15765.INodeName, ApciPlus.Domain.Models.Iso15765.NodeName>()
			.ForMember(dest => dest.Family, opt => opt.MapFrom(src => src.Family))
			.ForMember(dest => dest.Position, opt => opt.MapFrom(src => src.Position))
			.ForMember(dest => dest.Type, opt => opt.MapFrom(src => src.Type));
		
		// Routine bindings are keyed by RoutineCode, and each element goes through the
		// IRoutineBinding map above.
		CreateMap<IEnumerable<IRoutineBinding>, IReadOnlyDictionary<string, ApciPlus.Domain.Models.Iso15765.IRoutineBinding>>()
			.ConvertUsing((src, dest, ctx) => ConvertToDictionary<IRoutineBinding, ApciPlus.Domain.Models.Iso15765.IRoutineBinding>(src, dest, ctx, x => x.RoutineCode));
		// PPID structures map by name with no explicit rules.
		this.CreateMap<IPpidStruct, J1587.IPpidStruct, J1587.PpidStruct>();

		// DataSet1 entries are keyed by their uint PartNumber as given, with no parsing.
		CreateMap<IEnumerable<IDataSet1>, IReadOnlyDictionary<uint, J1587.IDataSet1>>()
			.ConvertUsing((src, dest, ctx) => ConvertToDictionary<IDataSet1, J1587.IDataSet1, uint>(src, dest, ctx, x => x.PartNumber));
		// PPIDs are keyed by the ushort PpidNumber.
		CreateMap<IEnumerable<IPpidStruct>, IReadOnlyDictionary<ushort, J1587.IPpidStruct>>()
			.ConvertUsing((src, dest, ctx) => ConvertToDictionary<IPpidStruct, J1587.IPpidStruct, ushort>(src, dest, ctx, x => x.PpidNumber));
		
		// The RAM and flash passwords map through their own password maps. No member rule is
		// stated for the EEPROM password.
		this.CreateMap<IDataSet1, J1587.IDataSet1, ApciPlus.Domain.Models.J1587.DataSet1>()
			.ForMember(dest => dest.RamPassword, opt => opt.MapFrom(src => src.RamPassword))
			.ForMember(dest => dest.FlashPassword, opt => opt.MapFrom(src => src.FlashPassword));

		// The password types map member by member by name.
		this.CreateMap<IDataSet1EepromPassword, J1587.IDataSet1EepromPassword, J1587.DataSet1EepromPassword>();
		// The flash password is reached through the FlashPassword rule of the DataSet1 map.
		this.CreateMap<IDataSet1FlashPassword, J1587.IDataSet1FlashPassword, J1587.DataSet1FlashPassword>();
		// The RAM password is reached through the RamPassword rule of the DataSet1 map.
		this.CreateMap<IDataSet1RamPassword, J1587.IDataSet1RamPassword, J1587.DataSet1RamPassword>();
	}
}
