/*
 * Serializable parameter metadata; converters turn JSON into the interface-typed definition and
 * into each diagnostic object group.
 */
using Newtonsoft.Json;
using ProdComOnline.Types.Infrastructure;
using ProdComOnline.Types.JsonConverters;

namespace ProdComOnline.Types.Domain.Parameter;

public class ParameterMetadata : ValueObjectBase<ParameterMetadata, IParameterMetadata>, IParameterMetadata
{
  public required string ParameterCode { get; set; }

  /// <summary>
  /// Required, and read through ParameterDefinitionConverter because the property type is an
  /// interface.
  /// </summary>
  [JsonConverter(typeof(ParameterDefinitionConverter))]
  public required IParameterDefinition Definition { get; set; }

  /// <summary>
  /// Per-item converter, since the list holds IDiagnosticObjectGroup values; the list defaults to
  /// empty.
  /// </summary>
  [JsonProperty(ItemConverterType = typeof(DiagnosticObjectGroupConverter))]
  public IReadOnlyList<IDiagnosticObjectGroup> DiagnosticObjectGroups { get; set; } = [];
}
