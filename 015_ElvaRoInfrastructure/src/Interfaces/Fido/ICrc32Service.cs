/*
 * Computes a 32-bit CRC over a stream's contents.
 */
namespace ElvaRo.Infrastructure.Interfaces.Fido;

internal interface ICrc32Service
{
    uint ComputeChecksum(Stream stream);
}
