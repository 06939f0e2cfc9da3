/*
 * Starts a console-hosted gRPC server. It parses command-line options into endpoint URLs,
 * credentials, a work folder and a bind host, then builds the dependency-injection container. It
 * resolves the domain services and wraps each one in a gRPC adapter, all bound to one port. Once
 * started, it prints a banner and a version table, logs the effective settings, and blocks on
 * console input until a stop command arrives. Shutdown disposes log storage, waits briefly for the
 * server, then disposes the container. The static serviceProvider is shared with the fatal-error
 * handler and DisposeServices.
 */
using AutoMapper;
using Dordera.ProdCom.Proto.AutoMapper;
using Dordera.ProdCom.Types.Services.DeviceManager;
using Dordera.ProdCom.Types.Services.DiskManager;
using Dordera.ProdCom.Types.Services.PackageManager;
using Dordera.ProdCom.Types.Services.ProductService;
using GrpcServer.Interfaces;
using GrpcServer.Services;
using McMaster.Extensions.CommandLineUtils;
using Microsoft.Extensions.DependencyInjection;
using ElvaRo.Core.Domain;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Services;
using ProdCom.DependencyInjection.Windows;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using Figgle;
using Torronix.ApciPlus.ApciWrapper;
using Grpc.Core;
using Dordera.ProdCom.Types.Services.Fido;
using Dordera.ProdCom.Types.Services.AdapterLocate;

namespace GrpcServer;

using IFidoService = Dordera.ProdCom.Types.Services.Fido.IFidoService;

public static partial class Program
{
    /// <summary>
    /// Used when -grpcPort is absent or does not parse as an integer.
    /// </summary>
    private const int DefaultGrpcPort = 50051;
    private const string DefaultApiEndpointUrl = "https://api.vendor.example/api";
    private const string DefaultFidoEndpointUrl = "https://networkupdatemetadata.vendor.example/Fido.Server";
    /// <summary>
    /// Passed to RegisterServices as is; no command-line option overrides it.
    /// </summary>
    private const string DefaultConceptsSchemaVersion = "1";
    /// <summary>
    /// Taken from the process's current directory during type initialisation, so the start location
    /// decides where files go unless -workFolder is given.
    /// </summary>
    private static readonly string DefaultWorkFolder = Directory.GetCurrentDirectory();
#pragma warning disable CS8618
    /// <summary>
    /// Starts unset (hence the suppressed nullability warning) and is assigned inside the execute
    /// callback. The catch block and DisposeServices read it later.
    /// </summary>
    private static IServiceProvider serviceProvider;
#pragma warning restore CS8618

    public static int Main(string[] args)
    {
        // Fixing en-GB keeps number and date formatting the same whatever the machine locale. The
        // thread defaults cover threads created later, while the main thread, which already
        // exists, is set explicitly.
        var culture = new CultureInfo("en-GB");
        CultureInfo.DefaultThreadCurrentCulture = culture;
        CultureInfo.DefaultThreadCurrentUICulture = culture;
        Thread.CurrentThread.CurrentCulture = culture;
        Thread.CurrentThread.CurrentUICulture = culture;
        // With this flag, an unrecognised option makes Execute fail during parsing. That happens
        // before the callback, so outside its try block.
        var application = new CommandLineApplication(throwOnUnexpectedArg: true);
        var grpcPortOption = application.Option("-grpcPort <PORT>", "Port to use for gRPC", CommandOptionType.SingleValue);
        var apiEndpointUrlOption = application.Option("-apiEndpointUrl <URL>", "Api Endpoint URL to be used", CommandOptionType.SingleValue);
        var azureSubscriptionKeyOption = application.Option("-azureSubscriptionKey <KEY>", "Azure Subscription Key", CommandOptionType.SingleValue);
        var dorderaSuiteIdOption = application.Option("-dorderaSuiteId <KEY>", "DORDERA Suite Id", CommandOptionType.SingleValue);
        var fidoEndpointUrlOption = application.Option("-fidoEndpointUrl <URL>", "FIDO Endpoint Url", CommandOptionType.SingleValue);
        var workFolderOption = application.Option("-workFolder <FOLDER>", "Work folder to read files from and wright files to", CommandOptionType.SingleValue);
        // A presence-only switch; its value is never read.
        var listenOnNetworkOption = application.Option("-listenOnNetwork", "Switch to enable listening on Network", CommandOptionType.NoValue);

        application.OnExecute(() =>
        {
            try
            {
                var grpcPort = DefaultGrpcPort;
                // A failed TryParse writes 0 into grpcPort, so it is reset. For example,
                // "-grpcPort abc" yields 50051.
                if (grpcPortOption.HasValue() && !int.TryParse(grpcPortOption.Value(), out grpcPort))
                {
                    grpcPort = DefaultGrpcPort;
                }

                var apiEndpointUrl = DefaultApiEndpointUrl;
                if (apiEndpointUrlOption.HasValue()) 
                {
                    apiEndpointUrl = apiEndpointUrlOption.Value();
                }

                // Stays null when the option is missing; there is no default key or suite id.
                var azureSubscriptionKey = default(string?);
                if (azureSubscriptionKeyOption.HasValue())
                {
                    azureSubscriptionKey = azureSubscriptionKeyOption.Value();
                }

                var dorderaSuiteId = default(string?);
                if (dorderaSuiteIdOption.HasValue())
                {
                    dorderaSuiteId = dorderaSuiteIdOption.Value();
                }

                var fidoEndpointUrl = DefaultFidoEndpointUrl;
                if (fidoEndpointUrlOption.HasValue())
                {
                    fidoEndpointUrl = fidoEndpointUrlOption.Value();
                }

                var workFolder = new DirectoryInfo(DefaultWorkFolder);
                if (workFolderOption.HasValue())
                {
                    workFolder = new DirectoryInfo(workFolderOption.Value());
                }

                var host = listenOnNetworkOption.HasValue() ? "0.0.0.0" : "localhost";

                // The container is stored in the static field before anything is resolved, so the
                // catch block and DisposeServices can reach it.
                serviceProvider = RegisterServices(
                    azureSubscriptionKey,
                    apiEndpointUrl,
                    fidoEndpointUrl,
                    dorderaSuiteId,
                    workFolder,
                    DefaultConceptsSchemaVersion
                );
                // GetRequiredService throws if a service is unregistered, which sends control to
                // the fatal-error catch and exit code -1.
                var productService = serviceProvider.GetRequiredService<IProductService>();
                var adapterLocateService = serviceProvider.GetRequiredService<IAdapterLocate>();
                var fidoService = serviceProvider.GetRequiredService<IFidoService>();
                var diskManagerService = serviceProvider.GetRequiredService<IDiskManagerService>();
                var logService = serviceProvider.GetRequiredService<ILogService>();
                var logStorageService = serviceProvider.GetRequiredService<ILogStorageService>();
                var mapper = AutoMapperConfig.Mapper;

                var prodComGrpcService = new ProdComGrpcService(productService, mapper, logService);
                var adapterLocateGrpcService = new AdapterLocateGrpcService(adapterLocateService, mapper, logService);
                var fidoGrpcService = new FidoGrpcService(fidoService, mapper, logService);
                var diskManagerGrpcService = new DiskManagerGrpcService(diskManagerService, mapper, logService);
                // Unlike the other adapters, the message-bus adapter receives the whole provider
                // rather than a single service.
                var messageBusGrpcService = new MessageBusGrpcService(serviceProvider, mapper, logService);

                // All five adapters share one port, and ServerCredentials.Insecure means plaintext
                // HTTP/2 without TLS.
                var server = new Server
                {
                    Services =
                    {
                        Dordera.ProdCom.Proto.ProductService.BindService(prodComGrpcService),
                        Dordera.ProdCom.Proto.AdapterLocateService.BindService(adapterLocateGrpcService),
                        Dordera.ProdCom.Proto.FidoService.BindService(fidoGrpcService),
                        Dordera.ProdCom.Proto.DiskManagerService.BindService(diskManagerGrpcService),
                        Dordera.ProdCom.Proto.MessageBusService.BindService(messageBusGrpcService),
                    },
                    Ports = { new ServerPort(host, grpcPort, ServerCredentials.Insecure) }
                };
                // From here on, calls are accepted even though the banner and logging below have
                // not run yet.
                server.Start();

                // The product version is read from the executing assembly's file and trimmed of
                // build metadata before display.
                var productVersion = GetProductVersionText(FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion!);
                Console.WriteLine();
                Console.WriteLine();
                Console.WriteLine(FiggleFonts.Standard.Render($"GrpcServer - {productVersion}"));

                // Each type's assembly file supplies a product version, trimmed the same way. The
                // result pairs the type's short name with its version, for both console and log
                // output.
                var versionTable = new Type[]
                {
                    productService.GetType(),
                    adapterLocateService.GetType(),
                    fidoService.GetType(),
                    typeof(Apci)
                }
                .Select(st => (st, pv: FileVersionInfo.GetVersionInfo(st.Assembly.Location).ProductVersion!))
                .Select(s => (s, v: GetProductVersionText(s.pv)))
                .Select(s => (Name: s.s.st.Name, Version: s.v))
                .ToList();

                foreach (var versionInfo in versionTable)
                {
                    // The -25 alignment left-pads names to 25 characters so the colons line up.
                    Console.WriteLine($"{versionInfo.Name,-25}: {versionInfo.Version}");
                }

                Console.WriteLine(Environment.NewLine + Environment.NewLine + Environment.NewLine);

                logService.Info($"GrpcServer - {productVersion}");

                foreach (var versionInfo in versionTable)
                {
                    logService.Info($"{versionInfo.Name}: {versionInfo.Version}");
                }

                logService.Info($"Listening: '{host}:{grpcPort}'.");
                logService.Info($"Api Endpoint: '{apiEndpointUrl}'.");
                logService.Info($"FIDO Endpoint: '{fidoEndpointUrl}'.");
                // Only presence is logged: a non-empty key shows as "***", and a missing or empty
                // one shows as nothing.
                logService.Info($"Azure Subscription Key: '{(string.IsNullOrEmpty(azureSubscriptionKey) ? string.Empty : "***")}'");
                logService.Info($"DORDERA Suite Id: '{dorderaSuiteId}'");
                logService.Info($"Working on: '{workFolder.FullName}'.");

                Console.WriteLine(Environment.NewLine + Environment.NewLine + Environment.NewLine);

                logService.Info("Grpc Server Started!");

                Console.WriteLine("Type <StopGrpcServer> and press <ENTER> to stop Grpc Server...\n\n\n\n");
                string? input;
                // Blank lines and any text not starting with "StopGrpcServer" (case-insensitive)
                // are ignored. So "stopgrpcserver now" ends the loop.
                do
                {
                    input = Console.ReadLine();
                } while (string.IsNullOrWhiteSpace(input) || !input.StartsWith("StopGrpcServer", StringComparison.CurrentCultureIgnoreCase));

                // Log storage is disposed before the server and the container are torn down.
                logStorageService.Dispose();

                // Waits at most one second for ShutdownAsync; if it has not finished, shutdown
                // carries on regardless.
                server.ShutdownAsync().Wait(TimeSpan.FromSeconds(1));

                DisposeServices();

                logService.Info("Grpc Server Stopped!");

                return 0;
            }
            catch (Exception e)
            {
                // If the container was never assigned or cannot supply a log service, this call
                // throws too, and the error goes to standard error instead.
                try
                {
                    serviceProvider.GetRequiredService<ILogService>().Error($"Fatal error: {e}");
                }
                catch (Exception)
                {
                    Console.Error.WriteLine($"Fatal error: {e}");
                }
                
                // Becomes the process exit code; 0 is returned only after a normal stop.
                return -1;
            }
        });

        // Execute parses args, runs the callback and returns its value as Main's exit code.
        return application.Execute(args);

    }

    /// <summary>
    /// Removes SemVer build metadata after the first '+'. For example, "2.4.1+abc123" becomes
    /// "2.4.1", while a version without '+' is returned unchanged.
    /// </summary>
    private static string GetProductVersionText(string productVersion)
    {
        if (productVersion.Contains('+', StringComparison.InvariantCultureIgnoreCase))
        {
            return productVersion.Split('+')[0];
        }
        return productVersion;
    }

    /// <summary>
    /// Both implementations are registered under IMessageBus. Resolving all IMessageBus instances
    /// yields both, while a single resolve returns the last one registered.
    /// </summary>
    private static void ConfigureMessageBus(IServiceCollection serviceCollection)
    {
        serviceCollection.AddSingleton<IMessageBus, MessageBusPackageManagerService>();
        serviceCollection.AddSingleton<IMessageBus, MessageBusDeviceManagerService>();
    }

    /// <summary>
    /// Returns the "FidoStorage" subfolder of the work folder, creating it when it is absent.
    /// </summary>
    private static DirectoryInfo ConfigureFidoStorage(DirectoryInfo workFolder)
    {
        var fidoStorageFolder = new DirectoryInfo(Path.Combine(workFolder.FullName, "FidoStorage"));

        if (!fidoStorageFolder.Exists)
        {
            fidoStorageFolder.Create();
            // DirectoryInfo caches its state, so Refresh makes Exists and similar properties
            // reflect the new folder.
            fidoStorageFolder.Refresh();
        }
        return fidoStorageFolder;
    }

    private static DirectoryInfo ConfigureLogDirectory(DirectoryInfo workFolder)
    {
        // Returns the "Logs" subfolder of the work folder, creating it when it is absent.
        var logDirectory = new DirectoryInfo(Path.Combine(workFolder.FullName, "Logs"));

        if (!logDirectory.Exists)
        {
            logDirectory.Create();
            logDirectory.Refresh();
        }

        return logDirectory;
    }

    private static DirectoryInfo ConfigureConceptsDirectory(DirectoryInfo workFolder)
    {
        // Concepts live directly in the work folder, not in a subfolder; it is created if missing.
        var conceptsDirectory = new DirectoryInfo(workFolder.FullName);

        if (!conceptsDirectory.Exists)
        {
            conceptsDirectory.Create();
            conceptsDirectory.Refresh();
        }

        return conceptsDirectory;
    }

    private static void DisposeServices()
    {
        // Disposes the container only when it implements IDisposable, which releases the
        // disposable singletons it created.
        if (serviceProvider is IDisposable disposable)
        {
            disposable.Dispose();
        }
    }
}
