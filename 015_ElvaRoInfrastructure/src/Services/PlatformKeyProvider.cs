/*
 * Implements the platform key provider by refusing every request: GetOrCreateKey always throws
 * NotSupportedException, so it never returns a CngKey.
 */
using System;
using System.Security.Cryptography;
using ElvaRo.Infrastructure.Interfaces;

namespace ElvaRo.Infrastructure.Services
{
    internal sealed class PlatformKeyProvider : IPlatformKeyProvider
    {
        public CngKey GetOrCreateKey(string keyName)
        {
            throw new NotSupportedException(
                "Platform-backed key creation is only supported on Windows. " +
                "No 'IPlatformKeyProvider' implementation is available for the current platform.");
        }
    }
}
