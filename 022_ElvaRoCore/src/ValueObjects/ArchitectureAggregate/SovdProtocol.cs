/*
 * Holds a settable name and description for the SOVD protocol.
 */
namespace ElvaRo.Core.ValueObjects.ArchitectureAggregate;

public class SovdProtocol : ISovdProtocol
{
    public string Name { get; set; }

    public string Description { get; set; }
}
