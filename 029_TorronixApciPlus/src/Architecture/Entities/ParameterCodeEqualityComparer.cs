namespace Torronix.ApciPlus.Architecture.Entities;

/// <summary>
/// A comparer class to compare the code portion of <see cref="IParameter"/>.
/// Please note that this comparer ignores the namespace portion.
/// </summary>
public class ParameterCodeEqualityComparer : IEqualityComparer<IParameter>
{
    /// <inheritdoc/>
    public bool Equals(IParameter? x, IParameter? y)
    {
        // Null arguments are not handled, so both must be non-null.
        return x!.Id.Code.Equals(y!.Id.Code);
    }

    /// <inheritdoc/>
    public int GetHashCode(IParameter obj)
    {
        // Uses only the code, like Equals, so parameters that differ only in namespace fall into
        // one set.
        return obj.Id.Code.GetHashCode();
    }
}
