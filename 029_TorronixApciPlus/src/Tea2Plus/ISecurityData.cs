/*
 * Security access data: a level, record bytes and a seed-to-key calculation.
 */
namespace Torronix.ApciPlus.Tea2Plus;

public interface ISecurityData
{
    byte AccessLevel { get; }

    byte[] AccessDataRecord { get; }

    byte[] CalculateKey(byte[] seed);
}
