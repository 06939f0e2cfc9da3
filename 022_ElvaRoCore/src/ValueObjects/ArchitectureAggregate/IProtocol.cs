/*
 * Describes a communication protocol by a name and a free-text description.
 */
namespace ElvaRo.Core.ValueObjects.ArchitectureAggregate;

public interface IProtocol
{
    #region Properties

    public string Name { get; }

    public string Description { get; }

    #endregion
}
