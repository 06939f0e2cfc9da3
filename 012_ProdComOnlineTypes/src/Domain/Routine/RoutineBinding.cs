/*
 * Binds a routine code within a main software to its numeric identifier, access level and byte
 * order, plus an estimated time.
 */
namespace ProdComOnline.Types.Domain.Routine
{
  using System;

  using ProdComOnline.Types.Infrastructure;

  public class RoutineBinding : ValueObjectBase<RoutineBinding, IRoutineBinding>, IRoutineBinding, IEquatable<IRoutineBinding>
  {
    public string MainSoftware
    {
      get;
      set;
    }

    public string RoutineCode
    {
      get;
      set;
    }

    public uint RoutineIdentifier
    {
      get;
      set;
    }

    public byte AccessLevel
    {
      get;
      set;
    }

    public bool IsBigEndian
    {
      get;
      set;
    }

    /// <summary>
    /// Stored as an unsigned 64-bit value, so it can never be negative.
    /// </summary>
    public ulong EstimatedTime
    {
      get;
      set;
    }
  }
}
