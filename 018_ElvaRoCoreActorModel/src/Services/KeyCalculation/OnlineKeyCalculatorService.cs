/*
 * Calculates security keys by sending the seed and part data to a backend endpoint and returning
 * the key from its reply. The MSW overload sends an explicit access level and the HW overload
 * sends none. The PBL overload adds product and node IDs mapped from core types. Each overload
 * blocks on one private async call that serializes the request, posts it with a ten-second timeout
 * and deserializes the body.
 */
using System.Net.Http;
using System.Text;

using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.NodeAggregate;

using ProdComOnline.Types.Domain.Node;
using ProdComOnline.Types.Domain.Product;
using ProdComOnline.Types.Features.CalculateKey;

using CalculateKeyRequest = ProdComOnline.Types.Features.CalculateKey.CalculateKeyRequest;
using INodeName = ElvaRo.Core.ValueObjects.NodeAggregate.INodeName;
using INodeId = ProdComOnline.Types.Domain.Node.INodeId;

namespace ElvaRo.Core.ActorModel.Services.KeyCalculation;

[KeyCalculator(KeyCalculatorType.Online)]
internal class OnlineKeyCalculatorService : IKeyCalculatorService, IDisposable
{
    #region Fields

    /// <summary>
    /// Seeded from the current millisecond, so the seed is always between 0 and 999; the instance
    /// is shared by all objects of this class and used only for the PBL access level.
    /// </summary>
    private static readonly Random randomAccessLevel = new(DateTime.Now.Millisecond);
    private static readonly TimeSpan timeout = TimeSpan.FromSeconds(10);

    private readonly IMapperService mapperService;
    private readonly IBackendHttpService backendHttpService;
    private readonly ISerializer serializer;
    private readonly ILogService logService;

    private const string RelativePath = $"prodcom/v3/key/calculatekey";

    #endregion Fields

    public OnlineKeyCalculatorService(
        IMapperService mapperService,
        IBackendHttpService backendHttpService,
        ISerializer serializer,
        ILogService logService)
    {
        ArgumentNullException.ThrowIfNull(mapperService);
        ArgumentNullException.ThrowIfNull(backendHttpService);
        ArgumentNullException.ThrowIfNull(serializer);
        ArgumentNullException.ThrowIfNull(logService);

        this.mapperService = mapperService;
        this.backendHttpService = backendHttpService;
        this.serializer = serializer;
        this.logService = logService;
    }

    /// <summary>
    /// The name is ignored, so the factory's Initialize call has no effect on this service.
    /// </summary>
    public void Initialize(string name)
    { }

    #region IKeyCalculatorService

    public byte[] CalculateKey(byte[] seed, string mswPartnumber, byte accessLevel)
    {
        logService.Info($"Requesting Key for: MSW {mswPartnumber}:{accessLevel}");
        ValidateInputs(seed, mswPartnumber);

        var request = new CalculateKeyRequest
        {
            Seed = seed,
            PartNumber = mswPartnumber,
            AccessLevel = accessLevel
        };

        // Blocks until the async request finishes; GetResult rethrows the original exception, such
        // as an HTTP failure or a timeout, rather than an AggregateException.
        return CalculateKey(request).GetAwaiter().GetResult().Key;
    }

    public byte[] CalculateKey(byte[] seed, string hwPartnumber)
    {
        logService.Info($"Requesting Key for: HW {hwPartnumber}");
        ValidateInputs(seed, hwPartnumber);

        // AccessLevel is left unset, so the request carries that property's default value.
        var request = new CalculateKeyRequest
        {
            Seed = seed,
            PartNumber = hwPartnumber,
        };

        return CalculateKey(request).GetAwaiter().GetResult().Key;
    }

    public byte[] CalculateKey(
        byte[] seed,
        string pblPartnumber,
        IChassisIdentifier chassisId,
        INodeName nodeName,
        string programmingScriptId
    )
    {
        logService.Info($"Requesting Key for: PBL {pblPartnumber}");

        // Unlike the other two overloads, this one skips ValidateInputs and passes the seed and
        // part number through as given; the chassis and node are mapped to backend ID types first.
        var productId = GetProductId(chassisId);
        var nodeId = GetNodeId(nodeName);

        // Next(byte.MaxValue) returns a value from 0 to 254, so the access level sent is random
        // within that range.
        var request = new CalculateKeyRequest
        {
            Seed = seed,
            PartNumber = pblPartnumber,
            AccessLevel = (byte)randomAccessLevel.Next(byte.MaxValue),
            ProductId = productId,
            NodeId = nodeId,
            ProgrammingScriptId = programmingScriptId
        };

        return CalculateKey(request).GetAwaiter().GetResult().Key;
    }

    #endregion IKeyCalculatorService

    private INodeId GetNodeId(INodeName nodeName)
    {
        return mapperService.Map<INodeId>(nodeName);
    }

    private IProductId GetProductId(IChassisIdentifier chassisId)
    {
        return mapperService.Map<IProductId>(chassisId);
    }

    private static void ValidateInputs(byte[] seed, string partnumber)
    {
        ArgumentNullException.ThrowIfNull(seed);
        ArgumentNullException.ThrowIfNull(partnumber);

        // The seed must be exactly 116 bytes; a null seed or part number has already thrown
        // ArgumentNullException above, before this length check and the blank part number check
        // run.
        if (seed.Length != 116)
        {
            throw new ArgumentException($"Seed is wrong size. Length = {seed.Length} (expected 116)", nameof(seed));
        }

        if (string.IsNullOrWhiteSpace(partnumber))
        {
            throw new ArgumentException($"{nameof(partnumber)} can NOT be empty", nameof(partnumber));
        }
    }

    private async Task<ICalculateKeyResponse> CalculateKey(ICalculateKeyRequest request)
    {
        var jsonSerialized = serializer.SerializeToJson(request, true);

        var response = await backendHttpService.PostAsync(
            RelativePath,
            new StringContent(jsonSerialized, Encoding.UTF8, "application/json"),
            timeout: timeout);

        // Any status outside the success range throws HttpRequestException here, before the body
        // is read.
        response.EnsureSuccessStatusCode();
        var content = await response.ReadAsGzipStringAsync();

        return serializer.DeserializeFromJson<CalculateKeyResponse>(content);
    }

    #region IDisposable

    /// <summary>
    /// Holds no resources of its own, so there is nothing to release.
    /// </summary>
    public void Dispose()
    { }

    #endregion IDisposable
}
