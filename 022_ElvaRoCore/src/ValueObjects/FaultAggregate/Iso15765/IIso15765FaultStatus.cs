/*
 * ISO 15765 fault status, exposed both as the raw status flags and as one boolean per condition.
 */
namespace ElvaRo.Core.ValueObjects.FaultAggregate.Iso15765
{
    public interface IIso15765FaultStatus : IFaultStatus, IEquatable<IIso15765FaultStatus>
    {
        bool IsConfirmedDtc { get; }
        bool IsInactiveHealed { get; }
        bool IsPendingDtc { get; }
        bool IsTestFailed { get; }
        bool IsTestFailedSinceLastClear { get; }
        bool IsTestFailedThisOperationCycle { get; }
        bool IsTestNotCompletedSinceLastClear { get; }
        bool IsTestNotCompletedThisOperationCycle { get; }
        /// <summary>
        /// IsVerifiedOk and IsInactiveHealed have no bit of their own in Iso15765StatusByte.
        /// </summary>
        bool IsVerifiedOk { get; }
        bool IsWarningIndicatorRequested { get; }
        Iso15765StatusByte StatusByte { get; }
    }
}
