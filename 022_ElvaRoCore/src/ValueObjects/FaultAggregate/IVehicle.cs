/*
 * Snapshot of one vehicle, holding its nodes, faults, parameters and power state.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;

namespace ElvaRo.Core.ValueObjects.FaultAggregate
{
    public interface IVehicle
    {
        public string Name { get; }

        public IReadOnlyList<INode> Nodes { get; }

        public IReadOnlyList<IFault> Faults { get; }

        public IReadOnlyList<IParameter> Parameters { get; }
        public IVehiclePowerState VehiclePowerState { get; }

        /// <summary>
        /// FaultCount is a separate unsigned value, and nothing here ties it to the length of
        /// Faults.
        /// </summary>
        public uint FaultCount { get; }
    }
}
