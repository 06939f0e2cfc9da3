/*
 * Describes a fault-listing request: a status filter, flags for reading extended data and
 * snapshots, and optional node and fault-identifier lists that stay null when omitted. Everything
 * is stored without checks.
 */
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.Interfaces.Commands
{
    public class ListFaultsCommand : IListFaultsCommand
    {
        /// <summary>
        /// Here nodes come before fault identifiers, the reverse of the ClearFaultsCommand
        /// constructor, so named arguments avoid mixing them up.
        /// </summary>
        public ListFaultsCommand(FaultStatusFilter faultFilter, bool shouldReadExtendedData, bool shouldReadSnapshot, IReadOnlyList<INodeId>? nodes = null, IReadOnlyList<IFaultIdentifier>? faultIdentifiers = null)
        {
            FaultFilter = faultFilter;
            Nodes = nodes;
            ShouldReadExtendedData = shouldReadExtendedData;
            FaultIdentifiers = faultIdentifiers;
            ShouldReadSnapshot = shouldReadSnapshot;
        }

        public bool ShouldReadExtendedData { get; }

        public IReadOnlyList<INodeId>? Nodes { get; }

        public FaultStatusFilter FaultFilter { get; }

        public IReadOnlyList<IFaultIdentifier>? FaultIdentifiers  { get; }

        public bool ShouldReadSnapshot { get; }
    }
}
