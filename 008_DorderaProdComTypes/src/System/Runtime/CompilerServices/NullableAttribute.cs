/*
 * The C# compiler emits this attribute to record nullability in metadata, holding one flag byte
 * per type position.
 */
namespace System.Runtime.CompilerServices;

#nullable disable

/// <summary>
/// Polyfill for nullable compiler support.
/// </summary>
[AttributeUsage(
    AttributeTargets.Class |
    AttributeTargets.GenericParameter |
    AttributeTargets.Parameter |
    AttributeTargets.Property |
    AttributeTargets.Field |
    AttributeTargets.Event |
    AttributeTargets.ReturnValue,
    AllowMultiple = false,
    Inherited = false)]
internal sealed partial class NullableAttribute : Attribute
{
    public readonly byte[] NullableFlags;

    /// <summary>
    /// Wraps the single flag in a one-element array, so NullableFlags is an array whichever
    /// constructor is used.
    /// </summary>
    public NullableAttribute(byte flag) => NullableFlags = [flag];

    public NullableAttribute(byte[] flags) => NullableFlags = flags;
}
