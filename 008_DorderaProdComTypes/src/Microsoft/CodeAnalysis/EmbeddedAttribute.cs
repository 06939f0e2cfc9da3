namespace Microsoft.CodeAnalysis;

#nullable disable

/// <summary>
/// Polyfill for Microsoft.CodeAnalysis.EmbeddedAttribute.
/// </summary>
internal sealed class EmbeddedAttribute : System.Attribute;
