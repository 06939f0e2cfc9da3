using System;

namespace Dordera.ProdCom.Types.Model.Package;

/// <summary>
/// Output query read as JSON.
/// </summary>
public interface IJsonOutputQuery : IJsonQuery, IOutputQuery, IEquatable<IJsonOutputQuery>
{
}
