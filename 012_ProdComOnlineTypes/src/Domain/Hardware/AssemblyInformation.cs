/*
 * Holds an assembly part number and its hardware part numbers; equality members come from
 * ValueObjectBase, as the class declares none itself.
 */
using ProdComOnline.Types.Infrastructure;

namespace ProdComOnline.Types.Domain.Hardware;

public class AssemblyInformation : ValueObjectBase<AssemblyInformation, IAssemblyInformation>, IAssemblyInformation
{
  public required string Partnumber { get; set; }

  /// <summary>
  /// Starts as an empty list.
  /// </summary>
  public IReadOnlyList<string> HardwarePartnumbers { get; set; } = [];
}
