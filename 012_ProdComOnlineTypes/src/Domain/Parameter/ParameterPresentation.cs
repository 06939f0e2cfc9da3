/*
 * Serializable presentation data for one parameter; the two optional text properties and the flags
 * each use their own Newtonsoft converter, and ValueObjectBase supplies equality.
 */
using Newtonsoft.Json;
using ProdComOnline.Types.Domain.Text;
using ProdComOnline.Types.Infrastructure;
using ProdComOnline.Types.JsonConverters;

namespace ProdComOnline.Types.Domain.Parameter;

public class ParameterPresentation : ValueObjectBase<ParameterPresentation, IParameterPresentation>, IParameterPresentation
{
  /// <summary>
  /// Nullable, so a parameter may have no caption; the converter handles the ITextPropertyValue
  /// interface type.
  /// </summary>
  [JsonConverter(typeof(TextPropertyValueConverter))]
  public ITextPropertyValue? Caption { get; set; }

  [JsonConverter(typeof(TextPropertyValueConverter))]
  public ITextPropertyValue? Description { get; set; }

  public required string ParameterCode { get; set; }

  [JsonConverter(typeof(PresentationFlagsConverter))]
  public PresentationFlags Flags { get; set; }
}
