/*
 * Tells which protocol family a unit belongs to.
 */
namespace ElvaRo.ApciPlus.Domain.Models
{
    public enum UnitType
    {
        Iso15765,
        J1587
    }
}
