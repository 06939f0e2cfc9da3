/*
 * Declares reading a byte array for a 16-bit did value.
 */
namespace ElvaRo.ApciPlus.Interfaces;

public interface IBendixIso15765
{
    byte[] ReadByIdentifier(ushort did);
}
