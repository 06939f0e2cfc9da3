namespace ElvaRo.Core.Interfaces.Commands;

/// <summary>
/// A command used to push files to the vehicle to be used for <see cref="ISovdVehicleUpdateExecuteCommand"/>.
/// </summary>
public class SovdVehicleUpdatePushFilesCommand : ISovdVehicleUpdatePushFilesCommand
{
    public SovdVehicleUpdatePushFilesCommand(IReadOnlyList<ISovdVehicleUpdatePushFile> files)
    {
        // A null list throws ArgumentNullException, but an empty list is accepted.
        ArgumentNullException.ThrowIfNull(files);

        // The list is copied to an array, so later changes to the caller's list are not seen.
        Files = files.ToArray();
    }

    /// <summary>
    /// Gets the files to push to the vehicle.
    /// </summary>
    public IReadOnlyList<ISovdVehicleUpdatePushFile> Files { get; }
}
