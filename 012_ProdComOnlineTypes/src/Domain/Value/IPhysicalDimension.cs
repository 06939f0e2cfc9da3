/*
 * Physical dimension with caption and id strings and an IsApcidbQuantity flag.
 */
using ProdComOnline.Types.Domain.Value;
using ProdComOnline.Types.Infrastructure;

namespace ProdComOnline.Types.Domain.Value;

public interface IPhysicalDimension : IEquatable<IPhysicalDimension>
{
  string Caption { get; }

  string Id { get; }

  bool IsApcidbQuantity { get; }
}
