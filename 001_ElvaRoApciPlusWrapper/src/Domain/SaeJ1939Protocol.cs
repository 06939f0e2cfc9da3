using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Represents a Sae J1939 protocol.
/// </summary>
[ExcludeFromCodeCoverage]
public class SaeJ1939Protocol : ISaeJ1939Protocol
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SaeJ1939Protocol"/> class.
    /// </summary>
    public SaeJ1939Protocol()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SaeJ1939Protocol"/> class.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="description">The description.</param>
    public SaeJ1939Protocol(string name, string description)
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
