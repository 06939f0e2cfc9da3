/*
 * Exposes the schedulee object that a scheduler works with.
 */
namespace Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.LocalHandler
{
    interface ISchedulable
    {
        ISchedulee Schedulee { get; }
    }
}
