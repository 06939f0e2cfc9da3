namespace ElvaRo.Core.Interfaces.Commands;

/// <summary>
/// Carries no data; it reads the SOVD vehicle report.
/// </summary>
public interface ISovdVehicleReportCommand : ICommand
{
}
