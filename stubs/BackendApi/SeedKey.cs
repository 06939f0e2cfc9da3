// The seed-and-key rule of the stand-ins (no product algorithm): the backend stand-in's calculatekey computes
// the key with it, and the adapter stand-in's simulated unit checks a SecurityAccess key with the same code.
using System.Security.Cryptography;

namespace BackendApi;

public static class SeedKey
{
    /// <summary>The key of a seed at an access level: SHA-256 over the level byte, then the seed.</summary>
    public static byte[] Key(byte[] seed, byte accessLevel) => SHA256.HashData([accessLevel, .. seed]);
}
