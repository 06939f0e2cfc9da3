/*
 * Read-only view of an assembly part number and its hardware part numbers, comparable for
 * equality.
 */
namespace ProdComOnline.Types.Domain.Hardware;

public interface IAssemblyInformation : IEquatable<IAssemblyInformation>
{
  string Partnumber { get; }

  IReadOnlyList<string> HardwarePartnumbers { get; }
}
