namespace ElvaRo.Core.ActorModel.Domain;

/// <summary>
/// Where a node listing reads its nodes from.
/// </summary>
internal enum ListNodesMode
{
    /// <summary>The bus's cache when it holds nodes, else the bus itself.</summary>
    Resolve,
    /// <summary>Always the bus itself.</summary>
    ForcePhysical,
    /// <summary>Always the cache.</summary>
    ForceCache,
    /// <summary>The cache only, starting no discovery on the bus.</summary>
    OnlyCached,
    /// <summary>Only the nodes that the cache already holds, read again.</summary>
    OnlyExistingCacheNodes
}
