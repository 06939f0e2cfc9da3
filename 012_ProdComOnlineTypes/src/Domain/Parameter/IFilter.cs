/*
 * Filter reference: an int FilterId plus a flag marking it as exclusive.
 */
using Newtonsoft.Json;
using ProdComOnline.Types.Infrastructure;

namespace ProdComOnline.Types.Domain.Parameter
{
  public interface IFilter : IEquatable<IFilter>
  {
    int FilterId { get; }

    bool IsExclusive { get; }
  }
}
