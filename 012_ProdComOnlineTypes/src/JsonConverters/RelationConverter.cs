using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using ProdComOnline.Types.Domain.Parameter;


namespace ProdComOnline.Types.JsonConverters;

/// <summary>
/// IRelation JSON converter
/// </summary>
public class RelationConverter : JsonConverterBase<IRelation, Relation> { }
