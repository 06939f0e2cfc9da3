/*
 * The compiler applies this to a type or method to set the default nullability flag for members
 * that lack their own NullableAttribute.
 */
namespace System.Runtime.CompilerServices;

#nullable disable

/// <summary>
/// Polyfill for nullable compiler support.
/// </summary>
[AttributeUsage(
    AttributeTargets.Class |
    AttributeTargets.Method |
    AttributeTargets.Struct |
    AttributeTargets.Delegate |
    AttributeTargets.Interface,
    AllowMultiple = false,
    Inherited = false)]
internal sealed partial class NullableContextAttribute : Attribute
{
    public readonly byte Flag;

    public NullableContextAttribute(byte flag) => Flag = flag;
}
