/*
 * Settable greater/less pair of parameter codes; an object initializer must set both.
 */
using ProdComOnline.Types.Infrastructure;

namespace ProdComOnline.Types.Domain.Parameter
{
  public class Relation : ValueObjectBase<Relation, IRelation>, IRelation
  {
    public required string Greater { get; set; }

    public required string Less { get; set; }
  }
}
