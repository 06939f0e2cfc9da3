/*
 * Holds a flash read password split into a high and a low byte.
 */
namespace ElvaRo.ApciPlus.Domain.Models.J1587;

public interface IDataSet1FlashPassword
{
    byte PasswordReadHighByte { get; }

    byte PasswordReadLowByte { get; }
}
