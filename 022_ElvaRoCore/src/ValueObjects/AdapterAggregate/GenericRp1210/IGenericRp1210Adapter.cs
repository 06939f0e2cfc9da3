/*
 * RP1210 adapter description: display names, the short device id and the path to its driver DLL,
 * with equality on its own type.
 */
namespace ElvaRo.Core.ValueObjects.AdapterAggregate.GenericRp1210;

public interface IGenericRp1210Adapter : IAdapter, IEquatable<IGenericRp1210Adapter>
{
  string AdapterName { get; }
  string Description { get; }
  short DeviceId { get; }
  string Rp1210Name { get; }
  string DllPath { get; }
}
