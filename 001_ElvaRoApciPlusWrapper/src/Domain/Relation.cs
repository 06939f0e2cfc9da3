using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Represents a relation between two parameters in the specified order.
/// </summary>
/// <seealso cref="IRelation"/>
[ExcludeFromCodeCoverage]
public class Relation : IRelation
{
    /// <inheritdoc />
    public string Greater { get; set; }

    /// <inheritdoc />
    public string Less { get; set; }
}
