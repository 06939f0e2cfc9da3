/*
 * Reads and returns bytes, with maxNoOfBytes as the upper limit.
 */
namespace Torronix.ApciPlus.Tea2Plus.Tasks;

internal delegate byte[] ReadDelegate(int maxNoOfBytes);
