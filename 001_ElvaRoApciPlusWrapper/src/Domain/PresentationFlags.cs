using System;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Parameter Flags. Indicate visibility.
    /// </summary>
    [Flags]
    public enum PresentationFlags
    {
        /// <summary>
        /// As a diagnosed object, value is control-only and cannot be monitored, ever.
        /// </summary>
        NoFlags = 0,
        /// <summary>
        /// True if parameter can be edited by tool in "OBD Tool Mode".
        /// </summary>
        OtDToolEditable = 0x0001,

        /// <summary>
        /// True if parameter can be edited by tool in "DTR Tool Mode".
        /// </summary>
        DtRToolEditable = 0x0002,

        /// <summary>
        /// True if parameter can be edited by tool in "Production Tool Mode".
        /// </summary>
        PdToolEditable = 0x0004,

        /// <summary>
        /// True if parameter can be seen in "OBD Tool Mode".
        /// </summary>
        OtDToolVisible = 0x0010,

        /// <summary>
        /// True if parameter can be seen in "DTR Tool Mode".
        /// </summary>
        DtRToolVisible = 0x0020,

        /// <summary>
        /// True if parameter can be seen in "Production Tool Mode".
        /// </summary>
        PdToolVisible = 0x0040
    }
}
