/*
 * Internal ISO 15765 node bound to SOVD connection information, adding nothing to the base.
 */
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.NodeAggregate;

internal class Iso15765SovdNode : Iso15765NodeBase<ISovdConnectionInformation>, IIso15765SovdNode
{
}
