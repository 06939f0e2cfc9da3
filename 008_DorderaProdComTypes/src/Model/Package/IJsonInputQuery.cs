using System;

namespace Dordera.ProdCom.Types.Model.Package;

/// <summary>
/// Input query that compares JSON.
/// </summary>
public interface IJsonInputQuery : IInputQuery, IJsonQuery, IEquatable<IJsonInputQuery>
{
}
