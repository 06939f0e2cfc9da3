/*
 * Groups the J1587 data returned for a node: units, enums, PID and PPID structures, parameter
 * metadata, main software and data sets. Each list is nullable and interface-typed, with an item
 * converter that tells deserialization which concrete type to create. Under base equality, two
 * instances match only when each list holds equal items in the same order.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using ProdComOnline.Types.Domain.Parameter;
using ProdComOnline.Types.Domain.Software;
using ProdComOnline.Types.Domain.Value;
using ProdComOnline.Types.Infrastructure;
using ProdComOnline.Types.JsonConverters;

namespace ProdComOnline.Types.Features.NodeInformation;

public class J1587Information : ValueObjectBase<J1587Information, IJ1587Information>, IJ1587Information
{
	[JsonProperty(ItemConverterType = typeof(UnitConverter))]
	public IReadOnlyList<IUnit>? Units { get; set; }

	[JsonProperty(ItemConverterType = typeof(J1587EnumConverter))]
	public IReadOnlyList<IJ1587Enum>? Enums { get; set; }

	[JsonProperty(ItemConverterType = typeof(PidStructConverter))]
	public IReadOnlyList<IPidStruct>? PidStructs { get; set; }

	[JsonProperty(ItemConverterType = typeof(PpidStructConverter))]
	public IReadOnlyList<IPpidStruct>? PpidStructs { get; set; }

	[JsonProperty(ItemConverterType = typeof(J1587ParameterMetadataConverter))]
	public IReadOnlyList<IJ1587ParameterMetadata>? ParameterMetadatas { get; set; }

	[JsonProperty(ItemConverterType = typeof(J1587MainSoftwareConverter))]
	public IReadOnlyList<IJ1587MainSoftware>? MainSoftwares { get; set; }

	[JsonProperty(ItemConverterType = typeof(DataSet1Converter))]
	public IReadOnlyList<IDataSet1>? DataSet1s { get; set; }
}
