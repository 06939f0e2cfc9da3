using NodeAggregate = ElvaRo.Core.ValueObjects.NodeAggregate;
using ParameterAggregate = ElvaRo.Core.ValueObjects.ParameterAggregate;

namespace ElvaRo.Core.ValueObjects.FaultAggregate
{
    /// <summary>
    /// Represents a vehicle.
    /// </summary>
    public class Vehicle : IVehicle
    {
        /// <summary>
        /// Gets or sets the vehicle name.
        /// </summary>
        /// <value>
        /// The vehicle name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the nodes.
        /// </summary>
        /// <value>
        /// The nodes.
        /// </value>
        public IReadOnlyList<NodeAggregate.INode> Nodes { get; set; }

        /// <summary>
        /// Gets or sets the faults.
        /// </summary>
        /// <value>
        /// The faults.
        /// </value>
        public IReadOnlyList<IFault> Faults { get; set; }

        /// <summary>
        /// Gets or sets the parameters.
        /// </summary>
        /// <value>
        /// The parameters.
        /// </value>
        public IReadOnlyList<ParameterAggregate.IParameter> Parameters { get; set; }

        /// <summary>
        /// Gets or sets the state of the vehicle power.
        /// </summary>
        /// <value>
        /// The state of the vehicle power.
        /// </value>
        public IVehiclePowerState VehiclePowerState { get; set; }

        /// <summary>
        /// Gets or sets the fault count.
        /// </summary>
        /// <value>
        /// The fault count.
        /// </value>
        public uint FaultCount { get; set; }
    }
}
