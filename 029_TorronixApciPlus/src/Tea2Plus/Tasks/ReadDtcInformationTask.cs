/*
 * Sends one ISO 14229 ReadDTCInformation request. The base task receives the source address,
 * target address, addressing type and subfunction byte taken from the request parameters. The same
 * stored parameters are sent unchanged when the request executes. The derived task builds a
 * fault-detection-counter request and keeps the typed confirmation it gets back.
 */
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Utilities;
using ReadDTCInformation = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;

/// <summary>
/// Tea2Read DTC info task.
/// </summary>
internal class ReadDtcInformationTask : ServiceTaskWithSubFunction
{
    /// <summary>
    /// Set once by the constructor and sent as-is by ExecuteRequest.
    /// </summary>
    protected ReadDTCInformation.RequestParams requestParameters;

    /// <summary>
    /// Read DTC Information task constructor.
    /// </summary>
    internal ReadDtcInformationTask(IDiagnosticServices appLayer, ReadDTCInformation.RequestParams parameters, int priority) : base(
        appLayer, appLayer.ReadDTCInformation, parameters.AddressInfo.SA, parameters.AddressInfo.TA, parameters.AddressInfo.TAType, priority, (byte)parameters.SubFunction)
    {
        requestParameters = parameters;
    }

    protected override bool HandleConfirm(BaseConfirmParams parameters)
    {
        // Accepts any confirmation without reading it. Subclasses override this to capture the
        // response.
        return true;
    }

    protected override void ExecuteRequest()
    {
        // BeforeSendingRequest is handed to the application layer as the callback for this send.
        AppLayer.ReadDTCInformation.Request(requestParameters, BeforeSendingRequest);
    }
}

internal class RequestDtcFaultDetectionCounterTask : ReadDtcInformationTask
{
    public ReadDTCInformation.DTCFaultDetectionCounterConfirmParams? Result { get; set; } = null;

    public RequestDtcFaultDetectionCounterTask(IDiagnosticServices appLayer, ushort sa, ushort ta,
        TAType taType,
        int priority) :
        base(appLayer, CreateParameters(sa, ta, taType), priority)
    {
    }

    private static ReadDTCInformation.RequestParams CreateParameters(ushort sa,
        ushort ta, TAType taType)
    {
        // Only the address is set here. The subfunction byte passed to the base constructor comes
        // from this request type's SubFunction.
        var parameters = new ReadDTCInformation.RequestDTCFaultDetectionCounter()
        {
            AddressInfo = new AI(sa, ta, taType),
        };
        return parameters;
    }

    protected override bool HandleConfirm(BaseConfirmParams parameters)
    {
        // The `as` cast leaves Result null when the confirmation has another type, and the method
        // still returns true.
        Result = parameters as ReadDTCInformation.DTCFaultDetectionCounterConfirmParams;
        return true;
    }
}
