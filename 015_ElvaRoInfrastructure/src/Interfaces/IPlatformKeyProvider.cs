/*
 * Supplies a named CngKey from the platform's cryptography API.
 */
using System.Security.Cryptography;

namespace ElvaRo.Infrastructure.Interfaces;

internal interface IPlatformKeyProvider
{
    CngKey GetOrCreateKey(string keyName);
}
