/*
 * Kinds of parameter reference: AddressParameter, Pid or Ppid.
 */
namespace Torronix.ApciPlus.Tea2.DataSource;

public enum ParameterType
{
    AddressParameter,
    Pid,
    Ppid
}
