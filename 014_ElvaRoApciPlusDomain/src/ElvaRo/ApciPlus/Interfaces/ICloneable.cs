namespace ElvaRo.ApciPlus.Interfaces;

/// <summary>
/// A model that is copied by Clone, with the copy changed before it is handed out.
/// </summary>
public interface ICloneable<T>
{
}
