/*
 * Ties a routine code to a main software, a 32-bit routine identifier, an access level, byte order
 * and an estimated time stored as a ulong.
 */
using ProdComOnline.Types.Infrastructure;

namespace ProdComOnline.Types.Domain.Routine
{
  public interface IRoutineBinding : IEquatable<IRoutineBinding>
  {
    string MainSoftware { get; }

    string RoutineCode { get; }

    uint RoutineIdentifier { get; }

    byte AccessLevel { get; }

    bool IsBigEndian { get; }

    ulong EstimatedTime { get; }
  }
}
