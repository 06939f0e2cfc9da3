/*
 * Groups the ISO 14229 data returned for a node: dimensions, enums, formulas, units, assembly and
 * hardware information, parameter and routine bindings and metadata, relations and security data.
 * Every property is nullable. Interface-typed lists name an item converter, so Newtonsoft.Json can
 * build concrete objects when reading. Under base equality, lists match only with equal items in
 * the same order. A null list matches only null, and lists never feed the hash code.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using ProdComOnline.Types.Domain.Hardware;
using ProdComOnline.Types.Domain.Parameter;
using ProdComOnline.Types.Domain.Routine;
using ProdComOnline.Types.Domain.Software;
using ProdComOnline.Types.Domain.Value;
using ProdComOnline.Types.Infrastructure;
using ProdComOnline.Types.JsonConverters;

namespace ProdComOnline.Types.Features.NodeInformation;

public class Iso14229Information : ValueObjectBase<Iso14229Information, IIso14229Information>, IIso14229Information
{
	[JsonProperty(ItemConverterType = typeof(PhysicalDimensionConverter))]
	public IReadOnlyList<IPhysicalDimension>? PhysicalDimensions { get; set; }

	/// <summary>
	/// Enums holds concrete EnumType items, yet each item still goes through ValueConverter, the
	/// converter DataDefinitionType uses for its Item.
	/// </summary>
	[JsonProperty(ItemConverterType = typeof(ValueConverter))]
	public IReadOnlyList<EnumType>? Enums { get; set; }
	/// <summary>
	/// Formulas names no item converter, so its items are read with default handling of
	/// FormulaSpecType.
	/// </summary>
	public IReadOnlyList<FormulaSpecType>? Formulas { get; set; }
	[JsonProperty(ItemConverterType = typeof(UnitConverter))]
	public IReadOnlyList<IUnit>? Units { get; set; }

	[JsonProperty(ItemConverterType = typeof(AssemblyInformationConverter))]
	public IReadOnlyList<IAssemblyInformation>? AssemblyInformations { get; set; }

	[JsonProperty(ItemConverterType = typeof(HardwareInformationConverter))]
	public IReadOnlyList<IHardwareInformation>? HardwareInformations { get; set; }

	/// <summary>
	/// Primary bootloader entries share the hardware-information interface and converter with
	/// HardwareInformations.
	/// </summary>
	[JsonProperty(ItemConverterType = typeof(HardwareInformationConverter))]
	public IReadOnlyList<IHardwareInformation>? PrimaryBootloaderInformations { get; set; }

	[JsonProperty(ItemConverterType = typeof(Iso14229ParameterBindingConverter))]
	public IReadOnlyList<IIso14229ParameterBinding>? ParameterBindings { get; set; }

	[JsonProperty(ItemConverterType = typeof(ParameterMetadataConverter))]
	public IReadOnlyList<IParameterMetadata>? ParameterMetadatas { get; set; }

	/// <summary>
	/// Relations is a single object, so its converter applies to the property itself rather than to
	/// list items.
	/// </summary>
	[JsonConverter(typeof(RelationsResultConverter))]
	public IRelationsResult? Relations { get; set; }
	[JsonProperty(ItemConverterType = typeof(MainSoftwareSecurityDataConverter))]
	public IReadOnlyList<IMainSoftwareSecurityData>? SecurityData { get; set; }

	[JsonProperty(ItemConverterType = typeof(RoutineBindingConverter))]
	public IReadOnlyList<IRoutineBinding>? RoutineBindings { get; set; }

	[JsonProperty(ItemConverterType = typeof(RoutineMetadataConverter))]
	public IReadOnlyList<IRoutineMetadata>? RoutineMetadatas { get; set; }
}
