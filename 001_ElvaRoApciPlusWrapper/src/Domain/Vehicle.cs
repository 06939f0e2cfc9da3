using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// A vehicle handed to the library: its diagnosable nodes, with the faults and parameters read from them.
/// </summary>
public class Vehicle : IVehicle
{
    /// <inheritdoc />
    public string Name { get; set; }

    /// <inheritdoc />
    public IReadOnlyList<INode> Nodes { get; set; }

    /// <inheritdoc />
    public IReadOnlyList<IFault> Faults { get; set; }

    /// <inheritdoc />
    public IReadOnlyList<IParameter> Parameters { get; set; }

    /// <inheritdoc />
    public IVehiclePowerState VehiclePowerState { get; set; }

    /// <inheritdoc />
    public uint FaultCount { get; set; }

    /// <inheritdoc />
    public IParameterContext ParameterContext { get; set; }
}
