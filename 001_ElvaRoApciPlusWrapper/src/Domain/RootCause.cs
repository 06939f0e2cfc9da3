using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Represents a diagnosed problem by a in vehicle function to isolate the problem.
/// </summary>
[ExcludeFromCodeCoverage]
public class RootCause : IRootCause
{
    /// <inheritdoc />
    public string Component { get; set; }

    /// <inheritdoc />
    public string Mission { get; set; }

    /// <inheritdoc />
    public string Location { get; set; }

    /// <inheritdoc />
    public string Text { get; set; }
}
