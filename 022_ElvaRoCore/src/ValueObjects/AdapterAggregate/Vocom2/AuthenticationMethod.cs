/*
 * Adapter authentication kinds stored in a byte; None is 0 and the default.
 */
namespace ElvaRo.Core.ValueObjects.AdapterAggregate.Vocom2;

public enum AuthenticationMethod : byte
{
  None,
  Ssl,
  Basic,
  SeedAndKey
}
