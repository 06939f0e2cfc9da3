using System;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Flags combine with OR. NoFlags is zero, so HasFlag(NoFlags) is always true; test bits with
    /// an AND mask instead.
    /// </summary>
    [Flags]
    public enum PolicyFlags
    {
        /// <summary>
        /// All flags zero.
        /// </summary>
        NoFlags = 0,

        /// <summary>
        /// Report updates to tool.
        /// </summary>
        ReportUpdates = 0x00000001,

        /// <summary>
        /// Report current ECU value to tool.
        /// </summary>
        ReportValue = 0x00000002,

        /// <summary>
        /// Tweak for int8/16 arithmetic to reserve sign bits.
        /// </summary>
        SumAllOccurrences = 0x00000004,

        /// <summary>
        /// 'Checks performed.' This is not really applicaple on this
        /// parameter, user must check DV/IV/Conflicts in parent
        /// structures or array.
        /// </summary>
        NotChecked = 0x00000008,

        /// <summary>
        /// Do not compare this value when deciding download status
        /// of new data.
        /// </summary>
        /// <remarks>
        /// Examples are real time data on node or dynamic flash area(s).
        /// </remarks>
        NotIncludedInDownloadable = 0x00000010,

        /// <summary>
        /// Enable tool editing.
        /// </summary>
        Configurable = 0x00000020,

        /// <summary>
        /// Use nonpersistent memory area. Value will not normally
        /// be kept intact on system reset.
        /// </summary>
        PersistValue = 0x00000040,

        /// <summary>
        /// Not "historical" data. Examples are
        /// - Number of filled (non-active) faults.
        /// - Sensor data (valid at key on).
        /// </summary>
        ValueAvailableImmediately = 0x00000080,

        /// <summary>
        /// Transfer at replace EEPROM with other EEPROM.
        /// </summary>
        TransferAtReplaceEcu = 0x00000100,

        /// <summary>
        /// Tea2EcuInterfaceHMI must not remove <see cref="Parameter.OffsetAddress"/> and <see cref="Parameter.Length"/>
        /// from value when "attaching" them.
        /// </summary>
        /// <remarks>
        /// For example OTC window-parameters. User is expected to manage this,
        /// typically via the schema "set/attach element" in the ApplicationRecord.
        /// </remarks>
        ElementwiseAssignmentAllowed = 0x00000200,

        /// <summary>
        /// Bit 0x400, the next one after 0x200. Values 0x800 to 0x8000 are not defined, and
        /// HasPostProcessingRule jumps to 0x10000. New flags must take a free single bit or they
        /// will overlap an existing one.
        /// </summary>
        RemoteUpdateAllowedAnytime = 0x000400,

        /// <summary>
        /// The update value part has an update rule attached to it (in PCmem defined as an UpdateExpression).
        /// This rule has to be executed in order for the Update value to be correct (not zero or range overflow).
        /// This flag is set when the PostRule is defined.
        /// </summary>
        HasPostProcessingRule = 0x00010000

    }
}
