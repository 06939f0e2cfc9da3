namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Tea2+ Programming Task.
    /// APCIm_...
    /// </summary>
    public enum Tea2PlusProgrammingTask
    {
        /// <summary>
        /// Zero is the default of an uninitialised value, so an unset task reads as Undefined
        /// rather than as a real programming step.
        /// </summary>
        Undefined = 0, // APCI_NONE

        Authentication = 1, // APCI_AUTHENTICATE. The Secondary Boot Loader must authenticate the ECUs.

        /// <summary>
        /// The numeric values follow the listed order of a programming run, from authentication
        /// through download to approval; renumbering changes what an integer maps to.
        /// </summary>
        SecondaryBootloaderDownload = 2, // APCI_PBL_DOWNLOAD. Wrapper shall download the Secondary Boot Loader before the
        // software download.

        MemoryErase = 3, // APCI_MEMORY_ERASE Wrapper shall erase flash memory and deactivate DTCs before the software download.

        SoftwareDownload = 4, // APCI_DOWNLOAD. Wrapper shall transfer the software to be downloaded.

        SoftwareValidation = 5, // APCI_INTEGRITY_CHECK. Wrapper shall check checksum of the ECU software and activate
        // DTCs after the software download.

        DependencyCheck = 6, // APCI_DEPENDENCY_CHECK Wrapper shall perform dependency check after the software download.

        PblApproval = 7, // APCI_PROG_COMPLETE_PBL_APPROVAL, The Secondary Boot Loader will stop programming
        // when the Tea2+ programming task is completed.
    }
}
