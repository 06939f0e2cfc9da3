/*
 * Reports whether the object currently wants execution time from a scheduler.
 */
namespace Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.LocalHandler
{
    interface ISchedulee
    {
        bool WantsExecutionTime { get; }
    }
}
