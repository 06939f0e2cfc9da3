/*
 * Carries a fault-clearing request. It has an optional node list and an optional fault-identifier
 * list, both null when omitted and stored as passed, with no checks.
 */
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.Interfaces.Commands
{
    public class ClearFaultsCommand : IClearFaultsCommand
    {
        public IReadOnlyList<INodeId>? Nodes { get; }

        public IReadOnlyList<IFaultIdentifier>? FaultIdentifiers { get; }

        /// <summary>
        /// Fault identifiers come first in this parameter list and nodes second, so named arguments
        /// keep them apart.
        /// </summary>
        public ClearFaultsCommand(IReadOnlyList<IFaultIdentifier>? faultIdentifiers = null, IReadOnlyList<INodeId>? nodes = null)
        {
            Nodes = nodes;
            FaultIdentifiers = faultIdentifiers;
        }
    }
}
