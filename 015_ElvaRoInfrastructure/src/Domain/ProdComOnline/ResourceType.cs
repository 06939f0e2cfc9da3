/*
 * Names the kinds of resource uploaded: logs or SOVD vehicle reports.
 */
namespace ElvaRo.Infrastructure.Domain.ProdComOnline;

public enum ResourceType
{
    Logs,
    SovdVehicleReport
}
