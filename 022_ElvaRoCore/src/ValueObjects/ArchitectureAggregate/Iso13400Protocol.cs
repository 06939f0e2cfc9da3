/*
 * Holds a settable name and description for the ISO 13400 protocol.
 */
namespace ElvaRo.Core.ValueObjects.ArchitectureAggregate;

internal class Iso13400Protocol : IIso13400Protocol
{
    public string Name { get; set; }

    public string Description { get; set; }
}
