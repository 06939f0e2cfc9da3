/*
 * Asynchronous operations on an online service: fetching a resource URL, uploading a file as a
 * given resource type with a string result, querying node information, and calculating a key.
 */
using ElvaRo.Infrastructure.Domain.ProdComOnline;
using ProdComOnline.Types.Features.CalculateKey;
using ProdComOnline.Types.Features.NodeInformation;

namespace ElvaRo.Infrastructure.Interfaces;

public interface IProdComOnlineService
{
    Task<ResourceUrl> GetResourceUrl(GetResourceUrlRequest request);

    Task<string> UploadFile(FileInfo file, ResourceType resourceType);

    Task<INodeInformationResponse> GetNodeInformationAsync(INodeInformationRequest request);

    Task<ICalculateKeyResponse> CalculateKey(ICalculateKeyRequest request);
}
