/*
 * Carries a vehicle-report request with no data; the type alone is the message.
 */
namespace ElvaRo.Core.Interfaces.Commands;

public class SovdVehicleReportCommand : ISovdVehicleReportCommand
{
    public SovdVehicleReportCommand()
    {
    }
}
