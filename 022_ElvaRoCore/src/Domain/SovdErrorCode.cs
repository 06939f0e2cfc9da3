namespace ElvaRo.Core.Domain;

/// <summary>
/// Error codes that a SOVD server returns; the names match Sovd.Types.ErrorCode, which is mapped
/// to this enum by name.
/// </summary>
public enum SovdErrorCode
{
    ErrorResponse,
    IncompleteRequest,
    InsufficientAccessRights,
    InvalidResponseContent,
    InvalidSignature,
    LockBroken,
    NotResponding,
    PreconditionNotFulfilled,
    SovdServerFailure,
    SovdServerMisconfigured,
    UpdateAutomatedNotSupported,
    UpdateExecutionInProgress,
    UpdatePreparationInProgress,
    UpdateProcessInProgress,
    VendorSpecific,
}
