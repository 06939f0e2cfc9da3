namespace ElvaRo.ApciPlusWrapper.Commands.OnVehicleTest;

/// <summary>
/// Adds no members; on-vehicle tests report only progress, cancellation and error.
/// </summary>
public interface IOnVehicleTestResponse : IProgressResponse
{
}
