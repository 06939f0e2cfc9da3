/*
 * Vocom2 adapter with a hardware type, an IP address string and an authentication method, plus
 * equality on its own type.
 */
namespace ElvaRo.Core.ValueObjects.AdapterAggregate.Vocom2;

public interface IVocom2Adapter : IAdapter, IEquatable<IVocom2Adapter>
{
  Vocom2Type Type { get; }
  string IpAddress { get; }
  AuthenticationMethod AuthenticationMethod { get; }
}
