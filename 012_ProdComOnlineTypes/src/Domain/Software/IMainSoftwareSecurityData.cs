/*
 * Lists the byte access levels available for one main software string.
 */
using ProdComOnline.Types.Infrastructure;

namespace ProdComOnline.Types.Domain.Software;

public interface IMainSoftwareSecurityData : IEquatable<IMainSoftwareSecurityData>
{
  string MainSoftware { get; }

  IReadOnlyList<byte> AccessLevels { get; }
}
