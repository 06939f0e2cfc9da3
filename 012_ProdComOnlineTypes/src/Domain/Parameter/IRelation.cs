/*
 * Greater-than relation between two parameter codes, named Greater and Less.
 */
namespace ProdComOnline.Types.Domain.Parameter
{
  public interface IRelation : IEquatable<IRelation>
  {
    string Greater { get; }

    string Less { get; }
  }
}
