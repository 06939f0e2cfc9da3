/*
 * Download progress steps numbered 0 to 10: erase, write and complete steps for MSW and CSW, DSW
 * writing and completing, a restart, and DST writing.
 */
namespace Torronix.ApciPlus.Tea2
{
    public enum StepType
    {
        APCI_STEP_PREPARATION     = 0x000,
        APCI_STEP_WRITING_DSW     = 0x001,
        APCI_STEP_COMPLETING_DSW  = 0x002,
        APCI_STEP_FLASH_ERASE_MSW = 0x003,
        APCI_STEP_WRITING_MSW     = 0x004,
        APCI_STEP_COMPLETING_MSW  = 0x005,
        APCI_STEP_FLASH_ERASE_CSW = 0x006,
        APCI_STEP_WRITING_CSW     = 0x007,
        APCI_STEP_COMPLETING_CSW  = 0x008,
        APCI_STEP_RESTARTING_MSW  = 0x009,
        APCI_STEP_WRITING_DST     = 0x00A
    }
}
