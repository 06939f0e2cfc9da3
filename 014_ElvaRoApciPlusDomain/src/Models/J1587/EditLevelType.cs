/*
 * Byte-sized edit levels, stored as 0, 1 and 2.
 */
namespace ElvaRo.ApciPlus.Domain.Models.J1587
{
    public enum EditLevelType : byte
    {
        ReadOnly = 0,
        ReadWrite = 1,
        WriteOnly = 2
    }
}
