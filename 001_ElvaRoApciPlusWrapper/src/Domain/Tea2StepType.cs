namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Tea2 download step types. On the form APCI_STEP_xxx.
    /// </summary>
    public enum Tea2StepType
    {
        /// <summary>
        /// No explicit values, so each member's number is its position; inserting or reordering
        /// shifts every later member.
        /// </summary>
        APCI_STEP_PREPARATION,

        APCI_STEP_WRITING_DSW,

        APCI_STEP_COMPLETING_DSW,

        APCI_STEP_FLASH_ERASE_MSW,

        APCI_STEP_WRITING_MSW,

        APCI_STEP_COMPLETING_MSW,

        APCI_STEP_FLASH_ERASE_CSW,

        APCI_STEP_WRITING_CSW,

        APCI_STEP_COMPLETING_CSW,

        APCI_STEP_RESTARTING_MSW,

        APCI_STEP_WRITING_DST,
    }
}
