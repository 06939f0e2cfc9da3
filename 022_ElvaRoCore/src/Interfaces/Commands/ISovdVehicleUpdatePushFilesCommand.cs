/*
 * Push-files command: each file carries a name, a type and its SHA-256 text; the file type enum
 * pins explicit numbers 0 and 1 so stored values stay stable.
 */
namespace ElvaRo.Core.Interfaces.Commands;

public interface ISovdVehicleUpdatePushFilesCommand : ICommand
{
  IReadOnlyList<ISovdVehicleUpdatePushFile> Files { get; }
}

public interface ISovdVehicleUpdatePushFile
{
  string Name { get; }
  SovdVehicleUpdatePushFileType Type { get; }
  string Sha256 { get; }
}

public enum SovdVehicleUpdatePushFileType
{
  VehiclePackage = 0,
  Artifact = 1     // Individual files inside VehiclePackage

}
