/*
 * Serves two gRPC calls that look up adapters through the injected IAdapterLocate and return
 * results converted with AutoMapper. GetDeviceListEx maps each adapter record into the response
 * list. If anything throws, it logs the exception and returns a response mapped from it instead of
 * failing the call. GetDevice maps the single device found for the request's IP address, and on
 * failure it logs and rethrows the exception wrapped.
 */
using AutoMapper;
using Dordera.ProdCom.Proto;
using Dordera.ProdCom.Types.Services.AdapterLocate;
using Grpc.Core;
using ElvaRo.Core.Interfaces;

namespace GrpcServer;

using AdapterLocateService = Dordera.ProdCom.Proto.AdapterLocateService;

public class AdapterLocateGrpcService : AdapterLocateService.AdapterLocateServiceBase
{
    private readonly IAdapterLocate adapterLocateService;
    private readonly IMapper mapper;
    private readonly ILogService log;

    public AdapterLocateGrpcService(IAdapterLocate adapterLocateService, IMapper mapper, ILogService log)
    {
        ArgumentNullException.ThrowIfNull(adapterLocateService);
        ArgumentNullException.ThrowIfNull(mapper);
        ArgumentNullException.ThrowIfNull(log);

        this.adapterLocateService = adapterLocateService;
        this.mapper = mapper;
        this.log = log;
    }

    public override Task<GetDeviceListExResponse> GetDeviceListEx(GetDeviceListExRequest request, ServerCallContext context)
    {
        try
        {
            var result = this.adapterLocateService.GetDeviceListEx();
            var response = new GetDeviceListExResponse();

            // The response list keeps the enumeration order of the result, and an empty result
            // yields an empty list rather than an error.
            foreach (var adapterInfo in result)
            {
                var mappedAdapterInfo = this.mapper.Map<Dordera.ProdCom.Proto.AdapterInfo>(adapterInfo);
                response.AdapterList.Add(mappedAdapterInfo);
            }

            return Task.FromResult(response);
        }
        catch (Exception ex)
        {
            this.log.Error($"Error when trying to GetDeviceListEx {ex}");
            // This needs a mapper configuration from Exception to GetDeviceListExResponse, and the
            // client receives it as an ordinary reply.
            return Task.FromResult(this.mapper.Map<GetDeviceListExResponse>(ex));
        }
    }

    public override Task<GetDeviceResponse> GetDevice(GetDeviceRequest request, ServerCallContext context)
    {
        var response = new GetDeviceResponse();

        try
        {
            var device = this.adapterLocateService.GetDevice(request.IpAddress);
            response.Response = this.mapper.Map<Dordera.ProdCom.Proto.Vocom2Info>(device);
        }
        catch (Exception ex)
        {
            var message = "Failed to add adapters to response";
            this.log.Error($"{message} - {ex}");
            // The wrapper keeps the original exception as InnerException. Unlike GetDeviceListEx,
            // the failure reaches gRPC as a thrown exception, not as a mapped reply.
            throw new Exception(message, ex);
        }

        return Task.FromResult(response);
    }
}
