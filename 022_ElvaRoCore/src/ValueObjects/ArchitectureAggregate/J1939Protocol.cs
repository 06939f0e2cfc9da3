/*
 * Holds a settable name and description for the J1939 protocol.
 */
namespace ElvaRo.Core.ValueObjects.ArchitectureAggregate;

internal class J1939Protocol : IJ1939Protocol
{
    public string Name { get; set; }

    public string Description { get; set; }
}
