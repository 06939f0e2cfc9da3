using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Vehicle representation.
    /// </summary>
    public interface IVehicle
    {
        /// <summary>
        /// Vehicle name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// List of diagnosable nodes on the vehicle.
        /// </summary>
        IReadOnlyList<INode> Nodes { get; }

        /// <summary>
        /// List of faults.
        /// </summary>
        IReadOnlyList<IFault> Faults { get; }

        /// <summary>
        /// List of parameters.
        /// </summary>
        IReadOnlyList<IParameter> Parameters { get; }

        /// <summary>
        /// Vehicle power state.
        /// </summary>
        IVehiclePowerState VehiclePowerState { get; }

        /// <summary>
        /// Fault count.
        /// </summary>
        uint FaultCount { get; }

        /// <summary>
        /// Parameter context.
        /// </summary>
        IParameterContext ParameterContext { get; }
    }
}
