/*
 * Payloads for confirming downloaded packages. The response reports overall success and lists each
 * failed package with its reason, while ErrorResponse ties a code and a message to a chassis.
 */
namespace ElvaRo.Infrastructure.Domain.Offiser;

internal class ConfirmDownloadRequest
{
    public IReadOnlyList<OffiserPackage> Packages { get; set; }
}

public class ConfirmDownloadResponse
{
    public bool Success { get; set; }
    public IReadOnlyList<FailedOffiserPackage> FailedOffiserPackages { get; set; }
}

public class ErrorResponse
{
    public int Code { get; set; }
    public ChassisId ChassisId { get; set; }
    public string Message { get; set; }
}

public class FailedOffiserPackage : OffiserPackage
{
    public string Reason { get; set; }
}
