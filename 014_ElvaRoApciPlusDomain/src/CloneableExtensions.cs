using System.Reflection;
using ElvaRo.ApciPlus.Interfaces;

namespace ElvaRo.ApciPlus.Domain;

public static class CloneableExtensions
{
    private static readonly MethodInfo MemberwiseCloneMethod =
        typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic)!;

    /// <summary>
    /// Shallow copy of <paramref name="source"/> as <typeparamref name="TClass"/>; <paramref name="change"/>
    /// then replaces on the copy what differs, leaving the source as it was.
    /// </summary>
    public static TInterface Clone<TInterface, TClass>(this TInterface source, Action<TClass> change)
        where TInterface : ICloneable<TInterface>
        where TClass : TInterface
    {
        var clone = (TClass)MemberwiseCloneMethod.Invoke(source, null)!;
        change(clone);
        return clone;
    }
}
