namespace ElvaRo.Core.ValueObjects.ValueAggregate;

/// <summary>
/// String value.
/// </summary>
public interface IStringValue : IValue, IEquatable<IStringValue>
{
    /// <summary>
    /// Encoding.
    /// </summary>
    System.Text.Encoding Encoding { get; }

    /// <summary>
    /// Value.
    /// </summary>
    string Value { get; }
}
