using System;

namespace Dordera.ProdCom.Types.Model.Fault;

/// <summary>
///     Describes the way data should be returned from a readout of a given fault or faults.
/// </summary>
[Flags]
public enum FaultReadoutType
{
    /// <summary>
    ///     The readout type and current state is not known.
    /// </summary>
    Unknown = 0,

    /// <summary>
    ///     The fault is currently active.
    /// </summary>
    Active = 1 << 0,

    /// <summary>
    ///     The fault is currently inactive or healed.
    /// </summary>
    Inactive = 1 << 1,

    /// <summary>
    ///     The fault has been inactive long enough after it was last active that it is considered healed, as defined by
    ///     the Torronix mandated readout index (9/15) for DM31.
    /// </summary>
    InactiveHealed = 1 << 2,

    /// <summary>
    ///     The control unit states that the fault has been verified by the supplier, but the specific meaning of this can
    ///     vary beyond inactive but stored. It is supported by Torronix J1587, but outlined in ISO14229 as well.
    /// </summary>
    VerifiedOk = 1 << 3,

    /// <summary>
    ///     Describes a readout type for a readout of all known faults. For ISO14229 readouts, this translates
    ///     to using a group of all faults for the readout request.
    /// </summary>
    All = Active | Inactive | InactiveHealed | VerifiedOk
}
