using Microsoft.Extensions.DependencyInjection;
using Torronix.ApciPlus.ApciPorted;
using Torronix.ApciPlus.ApciWrapper;
using Torronix.ApciPlus.Architecture.Security;
using Torronix.ApciPlus.Architecture.Sessions;
using Torronix.ApciPlus.CommunicationBroking;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Securities;
using Torronix.ApciPlus.Tea2Plus.Sessions;
using Torronix.ApciPlus.Tools;
using System;
using System.Runtime.Versioning;
using System.Security.Cryptography;

namespace Torronix.ApciPlus.DependencyInjection
{
    /// <summary>
    /// Provides extension methods for configuring APCI+ services and logging within an IServiceCollection instance.
    /// </summary>
    /// <remarks>The methods in this class enable integration of APCI+ logging and authorization services
    /// into dependency injection containers. These extensions streamline the setup of application logging and
    /// authorization features required by APCI+.</remarks>
    [SupportedOSPlatform("windows")]
    static internal class ServiceCollectionExtensionsWindows
    {

        /// <summary>
        /// Adds APCI+ services and logging configuration to the specified service collection using the provided
        /// options.
        /// </summary>
        /// <param name="services">The service collection to which APCI+ services and logging will be added. Cannot be null.</param>
        /// <param name="options">The configuration options used to customize APCI+ logging and authorization behavior. If <paramref
        /// name="options"/> is <see langword="null"/>, default options are applied.</param>
        /// <returns>The same service collection instance with APCI+ services and logging configuration added.</returns>
        public static IServiceCollection AddApciPlus(this IServiceCollection services, ApciPlusOptions options)
        {
            // A null value falls back to defaults, so the container name below always has a value.
            if (options == null)
            {
                options = new ApciPlusOptions();
            }

            services
                    .AddApciPlusSerilog()
                    .AddTeaCoreLogging(null)
                    .AddApciServices()
                    .AddApciPlusAuthorization(options);

            return services;
        }

        /// <summary>
        /// Configures APCI+ services and dependencies for the specified service collection.
        /// </summary>
        /// <param name="services">The service collection to which APCI+ services will be added. Cannot be null.</param>
        /// <param name="optionsAction">An optional callback that can be used to customize the APCI+ services configuration. Can be null to use default
        /// options.</param>
        /// <returns>The same service collection instance with APCI+ services configured.</returns>
        public static IServiceCollection AddApciPlus(this IServiceCollection services, Action<ApciPlusOptions> optionsAction = null)
        {
            // Defaults are filled in first, and the callback only changes what it sets.
            ApciPlusOptions options = new ApciPlusOptions();

            if (optionsAction != null)
            {
                optionsAction(options);
            }

            return AddApciPlus(services, options);
        }

        private static IServiceCollection AddApciPlusAuthorization(this IServiceCollection services, ApciPlusOptions options)
        {
            // The lambda reads options when IEncryptionProvider is first resolved, not at
            // registration. For example, changing EncryptionProviderContainerName after this call
            // but before first resolution changes the container that is used.
            services.AddSingleton<IEncryptionProvider>(x =>
                new EncryptionProviderWindows(options.EncryptionProviderContainerName));

            services.AddSingleton<IEncryptedSecurityDataFactory>(x =>
                new EncryptedSecurityDataFactory(x.GetRequiredService<IEncryptionProvider>()));

            // One concrete singleton backs all three interfaces below, so authorization, internal
            // use and key persistence share the same state.
            services.AddSingleton<AuthorizationOfficeWindows>();

            services.AddSingleton<IApciPlusAuthorization>(x => x.GetRequiredService<AuthorizationOfficeWindows>());
            services.AddSingleton<IApciPlusAuthorizationInternal>(x => x.GetRequiredService<AuthorizationOfficeWindows>());
            // The key persister is registered only on Windows. Other platforms cannot resolve
            // IApciPlusAuthorizationKeyPersister.
            services.AddSingleton<IApciPlusAuthorizationKeyPersister>(x => x.GetRequiredService<AuthorizationOfficeWindows>());

            return services;
        }
    }
}
