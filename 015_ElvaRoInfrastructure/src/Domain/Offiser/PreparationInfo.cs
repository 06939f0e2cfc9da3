/*
 * Groups the programming script requests to prepare for one chassis.
 */
namespace ElvaRo.Infrastructure.Domain.Offiser;

internal class PreparationInfo
{
    public ChassisId ChassisId { get; set; }

    public IReadOnlyList<GetProgrammingScriptRequest> GetProgrammingScriptRequests { get; set; }
}
