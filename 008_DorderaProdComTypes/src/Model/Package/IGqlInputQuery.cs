using System;

namespace Dordera.ProdCom.Types.Model.Package;

/// <summary>
/// Input query given as GraphQL text.
/// </summary>
public interface IGqlInputQuery : IInputQuery, IGqlQuery, IEquatable<IGqlInputQuery>
{
}
