namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// http://www.iso.org/iso/en/CatalogueDetailPage.CatalogueDetail?CSNUMBER=61436&ICS1=43&ICS2=180&ICS3=
    /// DiagnosticServices.ExecuteTest 0x31 0x0100 responseParameter testExecutionStatus.
    /// </summary>
    public enum TestExecutionStatus
    {
        /// <summary>
        /// Tests can and has only reached ExecutionStatus CompletedNormally when the complete test data in the tester
        /// is updated with test data from ECU, see DiagnosticServices.ExecuteTests() for more information.
        /// </summary>
        CompletedNormally = 0,

        /// <summary>
        /// Values from FirstEcuSpecific to LastEcuSpecific, 0x08 to 0x7F, form the ECU-specific
        /// range, so a status need not equal one named member.
        /// </summary>
        StoppedBeforeCompleted = 1,

        /// <summary>
        /// Mapped to ApciTest.ExecutionStatus.Halted.
        /// </summary>
        FirstEcuSpecific = 0x08,

        /// <summary>
        /// Mapped to ApciTest.ExecutionStatus.Active.
        /// </summary>
        LastEcuSpecific = 0x7F,
    }
}
