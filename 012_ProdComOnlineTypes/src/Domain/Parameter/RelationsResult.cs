/*
 * Serializable relations result; both code lists and the relation list default to empty, and each
 * relation is read through RelationConverter.
 */
using Newtonsoft.Json;
using ProdComOnline.Types.Infrastructure;
using ProdComOnline.Types.JsonConverters;

namespace ProdComOnline.Types.Domain.Parameter
{
  public class RelationsResult : ValueObjectBase<RelationsResult, IRelationsResult>, IRelationsResult
  {
    public IReadOnlyList<string> RequestedParameterCodes { get; set; } = [];

    public IReadOnlyList<string> RelatedParameterCodes { get; set; } = [];

    [JsonProperty(ItemConverterType = typeof(RelationConverter))]
    public IReadOnlyList<IRelation> Relations { get; set; } = [];
  }
}
