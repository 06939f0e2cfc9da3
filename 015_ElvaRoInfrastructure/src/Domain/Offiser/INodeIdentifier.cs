/*
 * Every node identifier reports the communication protocol it belongs to.
 */
namespace ElvaRo.Infrastructure.Domain.Offiser;

public interface INodeIdentifier
{
    CommunicationProtocol CommunicationProtocol { get; }
}
