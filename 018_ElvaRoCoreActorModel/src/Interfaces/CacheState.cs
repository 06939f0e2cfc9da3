namespace ElvaRo.Core.ActorModel.Interfaces;

/// <summary>
/// Whether a node cache holds a finished listing (Cached) or must be read again (Dirty).
/// </summary>
internal enum CacheState
{
    Dirty,
    Cached
}
