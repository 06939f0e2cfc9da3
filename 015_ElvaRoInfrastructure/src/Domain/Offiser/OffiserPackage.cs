/*
 * Package identity tied to a chassis, with a flag for whether it succeeded.
 */
namespace ElvaRo.Infrastructure.Domain.Offiser;

public class OffiserPackage
{
    public Guid Id { get; set; }

    public ChassisId ChassisId { get; set; }

    public bool IsSuccessful { get; set; }
}
