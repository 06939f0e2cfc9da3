/*
 * Registers the APCI+ services in a dependency injection container and picks the setup by
 * platform. Each entry point adds the Serilog-backed logger factory first, then the shared core
 * services from AddApciServices, then an authorization office. The Windows path is handed to
 * ServiceCollectionExtensionsWindows along with its options. Android and iOS skip TeaCore logging.
 * Nothing here builds the provider; InitializeApciPlusDependencies later resolves the
 * ApciLoggerFactory and IApciPlusAuthorizationInternal registered here.
 */
using Microsoft.Extensions.DependencyInjection;
using Torronix.ApciPlus;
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
using System.Security.Cryptography;

namespace Torronix.ApciPlus.DependencyInjection
{
    /// <summary>
    /// Provides extension methods for configuring APCI+ services and logging within an IServiceCollection instance.
    /// </summary>
    /// <remarks>The methods in this class enable integration of APCI+ logging and authorization services
    /// into dependency injection containers. These extensions streamline the setup of application logging and
    /// authorization features required by APCI+.</remarks>
    static public class ServiceCollectionExtensions
    {
        public static IServiceCollection AddApciPlusNative(this IServiceCollection services)
        {
            // A null path leaves the TeaCore log folder to
            // ProductionSetup.CreateTeacoreLoggerConfiguration. AddApciPlusSerilog returns early
            // when an ApciLoggerFactory is already registered, so a second setup call adds no
            // second factory.
            services.AddApciPlusSerilog().AddTeaCoreLogging(null);

            services.AddApciServices();

            // Register the AuthorizationOfficeNative, which implements only the internal interface
            services.AddSingleton<AuthorizationOfficeNative>();

            // Provide the internal interface implementation; IApciPlusAuthorization stays unregistered
            services.AddSingleton<IApciPlusAuthorizationInternal>(sp => sp.GetRequiredService<AuthorizationOfficeNative>());

            return services;

        }

        public static IServiceCollection AddApciPlus(this IServiceCollection services)
        {
            // Null options make the Windows path build a default ApciPlusOptions; the other
            // platform branches never read options.
            return AddApciPlus(services, null);
        }

        public static IServiceCollection AddApciPlus(this IServiceCollection services, ApciPlusOptions options)
        {           
            if (OperatingSystem.IsWindows())
            {
                return ServiceCollectionExtensionsWindows.AddApciPlus(services, options);
            }
            else if (OperatingSystem.IsAndroid() || OperatingSystem.IsIOS())
            {
                // Android and iOS get no TeaCore cloud log, and their authorization uses
                // EncryptionProvider rather than the Windows key container provider.
                services
                    .AddApciPlusSerilog()
                    .AddApciServices()
                    .AddApciPlusAuthorization();

                return services;
            }
            else
            {
                services
                    .AddApciPlusSerilog()
                    .AddTeaCoreLogging(null)
                    .AddApciServices()
                    .AddApciPlusAuthorization();

                return services;
            }
        }

        internal static IServiceCollection AddApciServices(this IServiceCollection services)
        {
            services.AddSingleton<IApci, ApciPorted.ApciPorted>();
            services.AddSingleton<IApciService, ApciService>();
            // Transient, so every resolution gets a new calculator.
            services.AddTransient<ITea2EncryptedLoginCalculator, Tea2EncryptedLoginCalculator>();

            // One SecurityManager is created at registration time and shared. The ISecurityManager
            // registration and the SessionManager both receive this exact instance, which would
            // not hold if each were registered by type.
            var securityManager = new SecurityManager();
            services.AddSingleton<ISecurityManager>(_ => securityManager);
            services.AddSingleton<ISessionManager>(_ => new SessionManager(securityManager));
            // The broker is built from the container's IApciService singleton, so it shares the
            // one ApciService with every other consumer.
            services.AddSingleton<ICommunicationBroker>(sp => new CommunicationBroker(sp.GetRequiredService<IApciService>()));

            return services;
        }

        private static IServiceCollection AddApciPlusAuthorization(this IServiceCollection services)
        {
            services.AddSingleton<IEncryptionProvider, EncryptionProvider>();
            // The factory takes the IEncryptionProvider singleton from the container rather than
            // creating its own provider.
            services.AddSingleton<IEncryptedSecurityDataFactory>(x =>
                new EncryptedSecurityDataFactory(x.GetRequiredService<IEncryptionProvider>()));

            services.AddSingleton<AuthorizationOffice>();
            // Both interfaces forward to the one AuthorizationOffice singleton; registering each
            // interface against the type directly would create two separate instances.
            services.AddSingleton<IApciPlusAuthorization>(x => x.GetRequiredService<AuthorizationOffice>());
            services.AddSingleton<IApciPlusAuthorizationInternal>(x => x.GetRequiredService<AuthorizationOffice>());

            return services;
        }


    }
}
