using static Torronix.ApciPlus.ApciWrapper.Apci;

namespace Torronix.ApciPlus.Tea2
{
    /// <summary>
    /// Progress report for software download command.
    /// Indicates the progress for a node being download software.
    /// </summary>
    public class SoftwareDownloadPopProgress : ISoftwareDownloadProgress
    {
        /// <summary>
        /// Creates a new progress report instance.
        /// </summary>
        /// <param name="progressStruct">Progress info from the ApciActualProgress API.</param>
        internal SoftwareDownloadPopProgress(ProgressStruct progressStruct)
        {
            // Convert ProgressStruct (provided from ApciActualProgress callback) values 
            // to ProgressReport (entire download)
            this.StepCount = progressStruct.StepCount;
            // Every counter is copied once in the constructor, so the report stays fixed after it
            // has been created.
            this.NoOfSteps = progressStruct.NoOfSteps;
            this.stepType = progressStruct.StepType;
            this.StepTypeCount = progressStruct.StepTypeCount;
            this.NoOfStepType = progressStruct.NoOfStepType;
            this.StepTypeId = progressStruct.StepTypeId;
            this.Retry = progressStruct.Retry;
            this.Baudrate = progressStruct.Baudrate;
            // The percentage and the per-thousand value are both kept from the source.
            // ProgressPartsPerTenThousand is derived from the per-thousand value, so the two may
            // differ slightly.
            this.progressPercentage = progressStruct.PercentWorkDone;
            this.perThousandWorkDone = progressStruct.PerThousandWorkDone;
        }
        private readonly byte stepType;
        private readonly byte progressPercentage;
        private readonly uint perThousandWorkDone;
        /// <summary>
        /// Gets progress percentage as whole number in the range [1-100]
        /// </summary>
        public int ProgressPercentage => this.progressPercentage;
        /// <summary>
        /// Progress in hundreds of percent as whole number (basis points).
        /// </summary>
        public int ProgressPartsPerTenThousand => (int)this.perThousandWorkDone * 10;
        /// <summary>
        /// Counter for each step during the complete deployment. 
        /// These counters are counted one deployment, and are not reset after a complete deployment is performed.
        /// </summary>
        public uint StepCount { get; }
        /// <summary>
        /// Number of steps in the complete deployment. 
        /// The steps are those for the flashing of the MSW and the DSW. 
        /// This is a system constant, and never changes for the deployment of a given system
        /// </summary>
        public uint NoOfSteps { get; }
        /// <summary>
        /// Currently running step.
        /// </summary>
        public StepType StepType
        {
            get
            {
                // Raw codes 0 to 10 map to step types in transfer order. Any other code throws
                // ArgumentOutOfRangeException each time the property is read, but not when the
                // object is created.
                switch (this.stepType)
                {
                    case 0:
                        return StepType.APCI_STEP_PREPARATION;
                    case 1:
                        return StepType.APCI_STEP_WRITING_DSW;
                    case 2:
                        return StepType.APCI_STEP_COMPLETING_DSW;
                    case 3:
                        return StepType.APCI_STEP_FLASH_ERASE_MSW;
                    case 4:
                        return StepType.APCI_STEP_WRITING_MSW;
                    case 5:
                        return StepType.APCI_STEP_COMPLETING_MSW;
                    case 6:
                        return StepType.APCI_STEP_FLASH_ERASE_CSW;
                    case 7:
                        return StepType.APCI_STEP_WRITING_CSW;
                    case 8:
                        return StepType.APCI_STEP_COMPLETING_CSW;
                    case 9:
                        return StepType.APCI_STEP_RESTARTING_MSW;
                    case 10:
                        return StepType.APCI_STEP_WRITING_DST;
                    default:
                        throw new System.ArgumentOutOfRangeException();
                }
            }
        }
        /// <summary>
        /// Steptype counter. 
        /// Counts up for each repetition of the same step type, e.g. number of CSW being written.
        /// </summary>
        public byte StepTypeCount { get; }
        /// <summary>
        /// Number of steps of the current step type in the full deployment. See APCI_NO_OF_STEPS.
        /// </summary>
        public byte NoOfStepType { get; }
        /// <summary>
        /// CSW No or DST No. depending on the step type count, 
        /// e.g. for a deployment with 3 CSWs the IDs of the CSWs.
        /// </summary>
        public byte StepTypeId { get; }
        /// <summary>
        /// Number of retries done at the current step for the current ECU. 
        /// Every time the retried counter is increased, the step counter is reset to zero.
        /// </summary>
        public byte Retry { get; }
        /// <summary>
        /// Current baud rate (1: 9600, 2: 35714, 3: 125000, 4: 250000 baud).
        /// </summary>
        public uint Baudrate { get; }
    }
}
