using Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Architecture.Entities;

public interface IVehicle : IElement, ICloneable
{
    /// <summary>
    /// The name of the vehicle
    /// </summary>
    string Name { get; set; }

    /// <summary>
    /// The nodes of the vehicle
    /// </summary>
    IList<INode> Nodes { get; }

    /// <summary>
    /// The faults of this vehicle
    /// </summary>
    IList<IFault> Faults { get; }

    /// <summary>
    /// The parameters of this vehicle
    /// </summary>
    IList<IParameter> Parameters { get; }

    /// <summary>
    /// Gets or sets the mode of the vehicle
    /// </summary>
    IVehicleMode VehicleMode { get; set; }

    /// <summary>
    /// Gets or sets the power state of the vehicle
    /// </summary>
    IVehiclePowerState VehiclePowerState { get; set; }

    /// <summary>
    /// Number of faults; unsigned, so it can never be negative.
    /// </summary>
    uint FaultCount { get; set; }

    ParameterContext ParameterContext { get; set; }

    /// <summary>
    /// Copies the contents of any result set into this vehicle.
    /// </summary>
    void Fill(IResults results);
    void Load(INodeResults nodeResults);
    void Add(IParameter parameter);
    void Remove(IParameter parameter);
    /// <summary>
    /// Returns the parameters modified since the last CommitChanges.
    /// </summary>
    IList<IParameter> GetChanges();
    /// <summary>
    /// Accepts the current changes, so GetChanges then reports nothing until another parameter is
    /// modified.
    /// </summary>
    void CommitChanges();
    void Clear();
}
