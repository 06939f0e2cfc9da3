/*
 * Turns a Properties object into indented JSON for derived services. Each key maps to its value's
 * runtime type name and value, and null or empty input gives a placeholder string.
 */
using System.Runtime.CompilerServices;
using ElvaRo.Core.Interfaces;
using ElvaRo.Facade.Domain;

namespace ElvaRo.Facade;

internal abstract class ServiceBase(ISerializer serializer)
{
    private readonly ISerializer serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));

    protected string SerializeToJson(Properties properties)
    {
        if (properties is null)
        {
            return "NULL";
        }

        if (!properties.Props.Any())
        {
            return "EMPTY";
        }

        // Each entry becomes key to {type, value}, or to null when the value is null; for example,
        // key Id holding 5 yields type Int32 and value 5.
        var props = properties.Props
            .Select(prop => new { prop, type = prop.Value?.GetType().Name })
            .Select(d => new { d, d.prop.Value })
            .Select(d => new { d, d.d.prop.Key })
            .Select(d => new { d.Key, value = d.d.Value == null ? null : new { type = d.d.d.type, value = d.d.Value } })
            .ToDictionary(x => x.Key, x => x.value);

        return serializer.SerializeToJson(props, isIndented: true);
    }

    /// <summary>
    /// The compiler fills objName with the argument's source text, so GetProperties(order) names it
    /// "order".
    /// </summary>
    protected static Properties GetProperties(object obj, [CallerArgumentExpression(nameof(obj))] string? objName = default) => new(obj, objName);
}
