using ElvaRo.Core.Domain;
using Microsoft.Extensions.DependencyInjection;
using ProdCom.DependencyInjection.Windows;

namespace GrpcServer;

public static partial class Program
{
    /// <summary>
    /// Builds the options from the command line and the work folder (FIDO storage, logs and
    /// concepts each get their folder there), registers every part through the Windows entry
    /// point and the message bus services, and initializes what needs the built provider.
    /// </summary>
    private static IServiceProvider RegisterServices(
        string? azureSubscriptionKey,
        string apiEndpointUrl,
        string fidoEndpointUrl,
        string? dorderaSuiteId,
        DirectoryInfo workFolder,
        string conceptsSchemaVersion)
    {
        var backendOptions = new BackendOptions
        {
            ApiEndpointUrl = apiEndpointUrl,
            AzureSubscriptionKey = azureSubscriptionKey,
            DorderaSuiteId = dorderaSuiteId,
        };

        var fidoStorageFolder = ConfigureFidoStorage(workFolder);
        var downloadOptions = new DownloadOptions
        {
            FidoServerUrl = fidoEndpointUrl,
            StorageDirectory = fidoStorageFolder,
            CacheBaseDirectory = fidoStorageFolder,
            ConceptsDirectory = ConfigureConceptsDirectory(workFolder),
            ConceptsSchemaVersion = conceptsSchemaVersion,
        };

        var logOptions = new LogOptions();
        logOptions.File.Directory = ConfigureLogDirectory(workFolder);

        var serviceCollection = new ServiceCollection();
        serviceCollection.AddProdComWindows(backendOptions, downloadOptions, logOptions);
        ConfigureMessageBus(serviceCollection);

        return serviceCollection.BuildServiceProvider().InitializeProdComWindows();
    }
}
