/*
 * Names how a J1587 parameter is reached: by address, PID or PPID.
 */
namespace ElvaRo.ApciPlus.Domain.Models.J1587;

public enum ParameterType
{
    AddressParameter,
    Pid,
    Ppid
}
