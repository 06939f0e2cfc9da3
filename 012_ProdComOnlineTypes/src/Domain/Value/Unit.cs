/*
 * Units belong to either Iso14229 or J1587 and carry an id string and a caption string.
 */
using ProdComOnline.Types.Infrastructure;

namespace ProdComOnline.Types.Domain.Value
{
  public enum UnitType
  {
    Iso14229,
    J1587,
  }

  public interface IUnit : IEquatable<IUnit>
  {
    string Id { get; }

    UnitType UnitType { get; }

    string Caption { get; }
  }
}
