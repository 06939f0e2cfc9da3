/*
 * Filter bytes together with their kind, either VIN or EID.
 */
namespace Torronix.ApciPlus.Tea2Plus.Commands.DoipEntityRequest;

public interface IDoipFilter
{
    byte[] FilterData { get; }

    FilterType FilterType { get; }
}
