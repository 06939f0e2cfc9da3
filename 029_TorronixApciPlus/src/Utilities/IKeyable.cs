/*
 * Exposes one read-only key typed as object, so callers must cast it.
 */
namespace Torronix.ApciPlus.Utilities;

internal interface IKeyable
{
    public object Key { get; }
}
