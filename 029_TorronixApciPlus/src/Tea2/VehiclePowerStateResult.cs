/*
 * Holds the result of a vehicle power state query: the communication status from the APCI wrapper,
 * an optional reason for no DSR, the responding node and an error slot. Readiness is derived from
 * the current DSR byte.
 */
namespace Torronix.ApciPlus.Tea2;
public class VehiclePowerStateResult : Architecture.Results.IVehiclePowerStateResult
{
    private ApciWrapper.Apci.ComStatus communicationStatus;

    public VehiclePowerStateResult(ApciWrapper.Apci.ComStatus status)
        : this(status, null) { }

    public VehiclePowerStateResult(ApciWrapper.Apci.ComStatus status, ApciWrapper.Apci.ReasonForNoDsr reason)
    {
        communicationStatus = status;
        Reason = reason;
        Error = null;
    }

    public ApciWrapper.Apci.ReasonForNoDsr Reason { get; set; }

    /// <summary>
    /// Ready only when the current DSR status byte is exactly 1; any other value means not ready.
    /// </summary>
    public bool ReadyToCommunicate => Dsr == 1;

    /// <summary>
    /// Builds a new VehiclePowerState on every access, and Fill hands one to the vehicle in the
    /// same way.
    /// </summary>
    public Architecture.Entities.IVehiclePowerState PowerState => new VehiclePowerState(this);

    public Exception Error { get; private set; }

    public Architecture.Entities.INodeId RespondingNode { get; internal set; }

    public void Fill(Architecture.Entities.IVehicle vehicle)
    {
        vehicle.VehiclePowerState = new VehiclePowerState(this);
    }

    public byte DsrHasBeenDown { get => communicationStatus.dsrHasBeenDown; }
    public byte Dsr { get => communicationStatus.currentDsrStatus; }
}
