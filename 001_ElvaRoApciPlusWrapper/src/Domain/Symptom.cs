using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Represents a discovered problem.
/// </summary>
[ExcludeFromCodeCoverage]
public class Symptom : ISymptom
{
    /// <inheritdoc />
    public string Text { get; set; }
}
