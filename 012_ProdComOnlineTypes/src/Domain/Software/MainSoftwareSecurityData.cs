/*
 * Pairs a main software string with its list of access-level bytes, adding no logic beyond
 * ValueObjectBase.
 */
namespace ProdComOnline.Types.Domain.Software
{
  using System.Collections.Generic;
  using System;

  using ProdComOnline.Types.Infrastructure;

  public class MainSoftwareSecurityData : ValueObjectBase<MainSoftwareSecurityData, IMainSoftwareSecurityData>, IMainSoftwareSecurityData, IEquatable<IMainSoftwareSecurityData>
  {
    public string MainSoftware
    {
      get;
      set;
    }

    public IReadOnlyList<byte> AccessLevels
    {
      get;
      set;
    }
  }
}
