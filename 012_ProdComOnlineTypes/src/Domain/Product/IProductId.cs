/*
 * Product identifier wrapping a chassis id that is made of a series string and a number string.
 */
namespace ProdComOnline.Types.Domain.Product;

public interface IProductId : IEquatable<IProductId>
{
  IChassisId ChassisId { get; }
}

public interface IChassisId : IEquatable<IChassisId>
{
  string Series { get; }

  string Number { get; }
}
