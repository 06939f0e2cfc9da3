/*
 * Names the package manager's states: initial, failed, metadata, download, encryption and
 * finished.
 */
namespace ElvaRo.Infrastructure.Services.PackageManager;

internal enum StateType
{
    Initial,
    Failed,
    RetrieveMetadata,
    DownloadResources,
    EncryptData,
    Finished
}
