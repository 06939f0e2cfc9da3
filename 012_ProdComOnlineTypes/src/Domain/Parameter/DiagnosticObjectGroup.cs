/*
 * A plain settable record of an id, a type string, a caption and a flag for whether its texts are
 * translated. It adds no logic beyond what ValueObjectBase provides.
 */
namespace ProdComOnline.Types.Domain.Parameter
{
  using System;

  using ProdComOnline.Types.Infrastructure;

  public class DiagnosticObjectGroup : ValueObjectBase<DiagnosticObjectGroup, IDiagnosticObjectGroup>, IDiagnosticObjectGroup, IEquatable<IDiagnosticObjectGroup>
  {
    public string Id
    {
      get;
      set;
    }

    public string Type
    {
      get;
      set;
    }

    public string Caption
    {
      get;
      set;
    }

    public bool AreTextsTranslated
    {
      get;
      set;
    }
  }
}
