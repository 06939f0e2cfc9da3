#nullable enable
namespace Dordera.ProdCom.Types.Model.Fault
{
    using Dordera.ProdCom.Types.Infrastructure;

    /// <summary>
    ///     An object holding the fault status byte information.
    /// </summary>
    public class FaultStatusByte : ValueObjectBase<FaultStatusByte, IFaultStatusByte>, IFaultStatusByte
    {
        /// <summary>
        ///     The status byte as a byte.
        /// </summary>
        public byte RawValue { get; set; }

        /// <summary>
        ///     Indication that a test of the diagnostic trouble code failed.
        /// </summary>
        public bool TestFailed { get; set; }

        /// <summary>
        ///     Indication that a test of the diagnostic trouble code failed during the current
        ///     operation cycle.
        /// </summary>
        public bool TestFailedThisOperationCycle { get; set; }

        /// <summary>
        ///     Diagnostic trouble code pending indication
        /// </summary>
        public bool PendingDtc { get; set; }

        /// <summary>
        ///     Indication that the DTC has failed during the current cycle or previous cycles.
        /// </summary>
        public bool ConfirmedDtc { get; set; }

        /// <summary>
        ///     Indication that a test of a diagnostic trouble code has not completed since the last
        ///     clear DTC.
        /// </summary>
        public bool TestNotCompletedSinceLastClear { get; set; }

        /// <summary>
        ///     Indication that the test of a diagnostic trouble code has failed since the last clear
        ///     DTC.
        /// </summary>
        public bool TestFailedSinceLastClear { get; set; }

        /// <summary>
        ///     Indication that the test of the diagnostic trouble code did not run to completion
        ///     during the current operation cycle.
        /// </summary>
        public bool TestNotCompletedThisOperationCycle { get; set; }

        /// <summary>
        ///     Status MIL—Indication denoting whether a DTC condition has been detected that is
        ///     serious enough to just have the MIL illumination request "on" by the ECM that detected
        ///     the DTC, in addition to requesting that any other or redundant ECMs also illuminate the
        ///     MIL.
        /// </summary>
        public bool WarningIndicatorRequested { get; set; }
    }
}
