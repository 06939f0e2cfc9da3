namespace ElvaRo.Core.ValueObjects.PackageAggregate;

/// <summary>
/// Describes the available input pattern requirements for the selected query.
/// </summary>
public enum InputType
{
    /// <summary>
    /// JSON input query.
    /// </summary>
    Json,
    /// <summary>
    /// GQL input query.
    /// </summary>
    Gql,
    /// <summary>
    /// XML input query.
    /// </summary>
    Xml
}
