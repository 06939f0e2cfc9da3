/*
 * Vehicle update error codes numbered implicitly from ErrorResponse=0 to VendorSpecific=14, so
 * inserting or reordering a member shifts every later value.
 */
namespace Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate
{
    public enum ErrorCode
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
        VendorSpecific
    }
}
