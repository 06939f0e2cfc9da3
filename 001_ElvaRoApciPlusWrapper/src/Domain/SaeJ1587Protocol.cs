using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Represents a Sae J1587 protocol.
/// </summary>
[ExcludeFromCodeCoverage]
public class SaeJ1587Protocol : ISaeJ1587Protocol
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SaeJ1587Protocol"/> class.
    /// </summary>
    public SaeJ1587Protocol()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SaeJ1587Protocol"/> class.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="description">The description.</param>
    public SaeJ1587Protocol(string name, string description)
        : this()
    {
        // Both values are stored as given, with no null or empty check.
        Name = name;
        Description = description;
    }

    /// <inheritdoc />
    public string Name { get; set; }

    /// <inheritdoc />
    public string Description { get; set; }
}
