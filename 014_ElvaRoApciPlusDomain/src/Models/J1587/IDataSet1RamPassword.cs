/*
 * Holds a RAM read-write password split into a high and a low byte.
 */
namespace ElvaRo.ApciPlus.Domain.Models.J1587;

public interface IDataSet1RamPassword
{
    byte PasswordReadWriteHighByte { get; }

    byte PasswordReadWriteLowByte { get; }
}
