using System;

namespace Dordera.ProdCom.Types.Model.Vswd;

/// <summary>
/// A language is identified by the pair of family and variant ids.
/// </summary>
public interface ILanguageVariant : IEquatable<ILanguageVariant>
{
    public string FamilyId { get; }

    public string VariantId { get; }
}
