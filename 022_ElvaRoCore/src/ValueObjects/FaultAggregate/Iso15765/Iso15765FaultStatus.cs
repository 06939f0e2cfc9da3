using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.FaultAggregate.Iso15765
{
    /// <summary>
    /// Represents a fault status information.
    /// </summary>
    public class Iso15765FaultStatus
        : ValueObjectBase<Iso15765FaultStatus, IIso15765FaultStatus, IFaultStatus>, IIso15765FaultStatus
    {
        /// <summary>
        /// Gets the DTC status byte.
        /// </summary>
        /// <value>
        /// The status byte.
        /// </value>
        public Iso15765StatusByte StatusByte { get; }

        /// <summary>
        /// Gets a value indicating whether this fault is <c>Active</c>.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [Active]; otherwise, <c>false</c>.
        /// </value>
        public bool IsActive => IsTestFailed;

        /// <summary>
        /// Gets a value indicating whether this fault is <c>Inactive</c>.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [Inactive]; otherwise, <c>false</c>.
        /// </value>
        public bool IsInactive => !IsTestFailed && IsConfirmedDtc;

        /// <summary>
        /// Gets a value indicating whether this instance is inactive healed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [inactive healed]; otherwise, <c>false</c>.
        /// </value>
        public bool IsInactiveHealed => !IsTestFailed && !IsConfirmedDtc && IsTestFailedSinceLastClear;

        /// <summary>
        /// Gets a value indicating whether this instance is verified ok.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [verified ok]; otherwise, <c>false</c>.
        /// </value>
        public bool IsVerifiedOk => !IsTestFailed && !IsConfirmedDtc && !IsTestNotCompletedSinceLastClear && !IsTestFailedSinceLastClear;

        /// <summary>
        /// Gets a value indicating whether this instance is undefined.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [Undefined]; otherwise, <c>false</c>.
        /// </value>
        public bool IsUndefined => !IsActive && !IsInactive && !IsInactiveHealed && !IsVerifiedOk;

        /// <summary>
        /// Gets a value indicating whether this instance is test failed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [Test Failed]; otherwise, <c>false</c>.
        /// </value>
        public bool IsTestFailed => StatusByte.HasFlag(Iso15765StatusByte.TestFailed);

        /// <summary>
        /// Gets a value indicating whether this instance is test failed this operation cycle.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [Test Failed This Operation Cycle]; otherwise, <c>false</c>.
        /// </value>
        public bool IsTestFailedThisOperationCycle => StatusByte.HasFlag(Iso15765StatusByte.TestFailedThisOperationCycle);

        /// <summary>
        /// Gets a value indicating whether this instance is pending DTC.
        /// </summary>
        /// <value>
        ///   <c>true</c> if it is pending DTC; otherwise, <c>false</c>.
        /// </value>
        public bool IsPendingDtc => StatusByte.HasFlag(Iso15765StatusByte.PendingDtc);

        /// <summary>
        /// Gets a value indicating whether this instance is DTC confirmed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [Confirmed DTC]; otherwise, <c>false</c>.
        /// </value>
        public bool IsConfirmedDtc => StatusByte.HasFlag(Iso15765StatusByte.ConfirmedDtc);

        /// <summary>
        /// Gets a value indicating whether [is test not completed since last clear].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is test not completed since last clear]; otherwise, <c>false</c>.
        /// </value>
        public bool IsTestNotCompletedSinceLastClear => StatusByte.HasFlag(Iso15765StatusByte.TestNotCompletedSinceLastClear);

        /// <summary>
        /// Gets a value indicating whether this instance is test failed since last clear.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [Test Failed Since Last Clear]; otherwise, <c>false</c>.
        /// </value>
        public bool IsTestFailedSinceLastClear => StatusByte.HasFlag(Iso15765StatusByte.TestFailedSinceLastClear);

        /// <summary>
        /// Gets a value indicating whether this instance is test not completed this operation cycle.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [Test Not Completed This Operation Cycle]; otherwise, <c>false</c>.
        /// </value>
        public bool IsTestNotCompletedThisOperationCycle => StatusByte.HasFlag(Iso15765StatusByte.TestNotCompletedThisOperationCycle);

        /// <summary>
        /// Gets a value indicating whether this instance is warning indicator requested.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [Warning Indicator Requested]; otherwise, <c>false</c>.
        /// </value>
        public bool IsWarningIndicatorRequested => StatusByte.HasFlag(Iso15765StatusByte.WarningIndicatorRequested);

        /// <summary>
        /// Initializes a new instance of the <see cref="Iso15765FaultStatus"/> class.
        /// </summary>
        /// <param name="statusByte">The status byte.</param>
        public Iso15765FaultStatus(Iso15765StatusByte statusByte)
        {
            // Every flag below is read live from this byte. The derived states use only
            // TestFailed, ConfirmedDtc, TestFailedSinceLastClear and
            // TestNotCompletedSinceLastClear.
            StatusByte = statusByte;
        }
    }
}
