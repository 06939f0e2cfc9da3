namespace Torronix.ApciPlus.Communication
{
    /// <summary>
    /// Stored as a byte; the values are fixed codes for each hardware type.
    /// </summary>
    public enum AdapterType : byte
    {
        /// <summary>
        /// J2534 HW not present or HW not available
        /// </summary>
        NotDetermined = 0,

        /// <summary>
        /// UWA 8889 0020
        /// </summary>
        Uwa88890020 = 1,

        /// <summary>
        /// VCI 8889 0133
        /// </summary>
        Vci88890133 = 2,

        /// <summary>
        /// Vocom 8889 0300
        /// </summary>
        Vocom88890300 = 3,

        /// <summary>
        /// Vocom2 smartcable, tweezer license
        /// </summary>
        Vocom2Variant1 = 4,

        /// <summary>
        /// Vocom2 smartcable, Suspect Parameter Number license
        /// </summary>
        Vocom2Variant2 = 5,

        /// <summary>
        /// Vocom2 smartcable, UDS license
        /// </summary>
        Vocom2Variant3 = 6
    }
}
