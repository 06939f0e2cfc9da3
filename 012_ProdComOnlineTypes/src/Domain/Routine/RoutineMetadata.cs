/*
 * Describes a routine: its code, whether it stops automatically, its execution type, caption and
 * definition texts, and its input, output and asynchronous output data definitions. It also holds
 * status-value texts keyed by byte, data-definition texts and a translated-texts flag. Every text
 * member is interface-typed and goes through TextPropertyValueConverter, either on the property or
 * on each collection item.
 */
namespace ProdComOnline.Types.Domain.Routine
{
  using System.Collections.Generic;
  using System;

  using ProdComOnline.Types.Infrastructure;
  using ProdComOnline.Types.Domain.Text;
  using ProdComOnline.Types.Domain.Value;

  using Newtonsoft.Json;
  using ProdComOnline.Types.JsonConverters;

  public class RoutineMetadata : ValueObjectBase<RoutineMetadata, IRoutineMetadata>, IRoutineMetadata, IEquatable<IRoutineMetadata>
  {
    public string RoutineCode
    {
      get;
      set;
    }

    public bool IsAutomaticStop
    {
      get; set;
    }

    public ExecutionType ExecutionType
    {
      get;
      set;
    }

    [JsonConverter(typeof(TextPropertyValueConverter))]
    public ITextPropertyValue Caption
    {
      get;
      set;
    }

    [JsonConverter(typeof(TextPropertyValueConverter))]
    public ITextPropertyValue Definition
    {
      get;
      set;
    }

    public DataDefinitionType InputDataDefinition
    {
      get;
      set;
    }

    public DataDefinitionType OutputDataDefinition
    {
      get;
      set;
    }

    public DataDefinitionType AsyncOutputDataDefinition
    {
      get;
      set;
    }

    /// <summary>
    /// On a dictionary, ItemConverterType applies only to the values; Json.NET writes the byte keys
    /// as JSON property names.
    /// </summary>
    [JsonProperty(ItemConverterType = typeof(TextPropertyValueConverter))]
    public IReadOnlyDictionary<byte, ITextPropertyValue> EcuSpecificExecutionStatusValues
    {
      get;
      set;
    }

    [JsonProperty(ItemConverterType = typeof(TextPropertyValueConverter))]
    public IReadOnlyList<ITextPropertyValue> DataDefinitionTexts
    {
      get;
      set;
    }

    public bool AreTextsTranslated
    {
      get;
      set;
    }
  }
}
