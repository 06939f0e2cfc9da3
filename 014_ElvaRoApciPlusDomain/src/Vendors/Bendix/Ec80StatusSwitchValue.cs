/*
 * Ushort switch states, from NotActuated (0) to NotAvailable (3).
 */
namespace ElvaRo.ApciPlus.Domain.Vendors.Bendix;

public enum Ec80StatusSwitchValue : ushort
{
    NotActuated = 0,
    Actuated = 1,
    NotDefined = 2,
    NotAvailable = 3
}
