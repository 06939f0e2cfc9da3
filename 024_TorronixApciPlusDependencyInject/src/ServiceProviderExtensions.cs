/*
 * Copies services from the built container into static entry points: the static logger factory,
 * the TEA2+ bootstrapper, the TEACore authorization office and the license verifier.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using Torronix.ApciPlus;
using Torronix.ApciPlus.Data;
using Torronix.ApciPlus.Data.Licensing;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tools;

namespace Torronix.ApciPlus.DependencyInjection
{
    static public class ServiceProviderExtensions
    {
        public static void InitializeApciPlusDependencies(this IServiceProvider serviceProvider)
        {
            // Throws if no ApciLoggerFactory was registered, for example when AddApciPlusLogging
            // never ran.
            ApciLoggerFactory logFactory = serviceProvider.GetRequiredService<ApciLoggerFactory>();
            StaticLoggerFactory.Instance.Initialize(logFactory);

            Tea2Plus.Tea2PlusBootstrapper.Initialize(serviceProvider);
            TEACoreContext.AuthorizationOffice = serviceProvider.GetRequiredService<IApciPlusAuthorizationInternal>();

            // GetService returns null when no IPrvLicenseVerifier is registered, and that null is
            // stored unchanged.
            PrvLicenseVerifier.Instance = serviceProvider.GetService<IPrvLicenseVerifier>();
        }
    }
}
