/*
 * Client contract for two asynchronous calls: fetching node information for identified nodes and
 * calculating a key.
 */
using ProdComOnline.Types.Features.CalculateKey;
using ProdComOnline.Types.Features.NodeInformation;
using System.Threading.Tasks;

namespace ProdComOnline.Types.Interfaces
{
    public interface IProdComOnlineClient
    {
        Task<INodeInformationResponse> GetNodeInformationAsync(INodeInformationRequest request);
        Task<ICalculateKeyResponse> CalculateKey(ICalculateKeyRequest request);
    }
}
