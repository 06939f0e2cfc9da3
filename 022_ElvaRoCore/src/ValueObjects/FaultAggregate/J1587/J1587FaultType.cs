namespace ElvaRo.Core.ValueObjects.FaultAggregate.J1587;

/// <summary>
/// The SAE J1587 PID/SID, or PID/SID sub-supported version.
/// </summary>
public enum J1587FaultType
{
    /// <summary>
    /// Pid is zero, so a default value reads as Pid.
    /// </summary>
    Pid, Sid, Ppid, Psid
}
