namespace ElvaRo.Core.Interfaces.Results;

/// <summary>
/// Result from pushing files to a vehicle via SOVD.
/// </summary>
public interface IFilePushResult : IResult
{
  /// <summary>
  /// Used as the input of SovdVehicleUpdateExecute.
  /// </summary>
  string UpdatePackageId { get; }
}
