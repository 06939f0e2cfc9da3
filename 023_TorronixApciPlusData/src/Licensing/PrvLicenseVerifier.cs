using System;

namespace Torronix.ApciPlus.Data.Licensing
{
    /// <summary>
    /// Holder of the PRV (pre-release verification) licence check that is run before a PRV database is opened.
    /// The loading program hands in the verifier (ServiceProviderExtensions.InitializeApciPlusDependencies).
    /// With none handed in, the check refuses: no PRV database is opened without a licence.
    /// </summary>
    public static class PrvLicenseVerifier
    {
        private static IPrvLicenseVerifier? _instance;

        public static IPrvLicenseVerifier? Instance
        {
            get => _instance ?? NoLicense.Refuse;
            set => _instance = value;
        }

        private sealed class NoLicense : IPrvLicenseVerifier
        {
            public static readonly NoLicense Refuse = new();

            public void CheckLicense()
            {
                throw new UnauthorizedAccessException("No PRV licence verifier is registered; the PRV database is refused.");
            }
        }
    }
}
