/*
 * Newtonsoft-serializable parameter definition; custom converters handle both flag enums and each
 * text entry, and ValueObjectBase supplies equality.
 */
using Newtonsoft.Json;
using ProdComOnline.Types.Domain.Text;
using ProdComOnline.Types.Domain.Value;
using ProdComOnline.Types.Infrastructure;
using ProdComOnline.Types.JsonConverters;

namespace ProdComOnline.Types.Domain.Parameter;

public class ParameterDefinition : ValueObjectBase<ParameterDefinition, IParameterDefinition>, IParameterDefinition
{
  public required string ParameterCode { get; set; }

  /// <summary>
  /// Flag values go through PolicyFlagsConverter instead of Newtonsoft's default enum handling.
  /// </summary>
  [JsonConverter(typeof(PolicyFlagsConverter))]
  public PolicyFlags ParameterPolicyFlags { get; set; }

  [JsonConverter(typeof(PresentationFlagsConverter))]
  public PresentationFlags ParameterPresentationFlags { get; set; }

  public bool IsControllable { get; set; }

  public AccessModeType AccessMode { get; set; }

  /// <summary>
  /// Required, so an object initializer must set it along with ParameterCode.
  /// </summary>
  public required DataDefinitionType ValueRecord { get; set; }

  /// <summary>
  /// ItemConverterType applies the converter to each list element, since ITextPropertyValue is an
  /// interface; the list starts empty.
  /// </summary>
  [JsonProperty(ItemConverterType = typeof(TextPropertyValueConverter))]
  public IReadOnlyList<ITextPropertyValue> Texts { get; set; } = [];

  public string? Language { get; set; }
}
