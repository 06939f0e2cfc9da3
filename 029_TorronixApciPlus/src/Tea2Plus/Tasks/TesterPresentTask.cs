/*
 * Sends one ISO 14229 TesterPresent request through the ServiceTask base to a target address,
 * optionally with explicit timing parameters, and treats any confirmation as success.
 * Busy-repeat-request replies are counted as a positive confirmation for this request.
 */
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Utilities;
using ApplicationLayerBase = Torronix.ApciPlus.Communication.ApplicationLayerBase;
using TesterPresent = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.TesterPresent;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;

/// <summary>
/// Hands appLayer.TesterPresent to the base as the service this task uses; no timing parameters are
/// set, so the request uses the service's default overload.
/// </summary>
internal class TesterPresentTask(IDiagnosticServices appLayer, ushort sa, ushort ta, TAType taType, bool suppressPositiveResponse, int priority) : ServiceTask(appLayer, appLayer.TesterPresent, sa, ta, taType, suppressPositiveResponse, priority)
{
    private TimingParameters? timingParameters;

    /// <summary>
    /// Same as the primary constructor, but every request is sent with the given timing parameters.
    /// </summary>
    internal TesterPresentTask(IDiagnosticServices appLayer, ushort sa, ushort ta, TAType taType, bool suppressPositiveResponse, TimingParameters timingParameters, int priority)
    : this(appLayer, sa, ta, taType, suppressPositiveResponse, priority)
    {
       this.timingParameters = timingParameters;
    }

    #region Overridden Methods

    /// <summary>
    /// Returns true for any confirmation; there is no response payload to check.
    /// </summary>
    protected override bool HandleConfirm(ApplicationLayerBase.BaseConfirmParams parameters)
    {
        return true;
    }

    protected override void ExecuteRequest()
    {
        TesterPresent.RequestParams requestParams = new();
        LoadCommonParams(requestParams);
        // Set before the request is sent, so it already applies when this request is confirmed.
        TreatBusyRepeatRequestAsPositiveConfirm = true;
        // Picks the Request overload: explicit timing only when the timing constructor was used.
        if(timingParameters.HasValue)
        {
            AppLayer.TesterPresent.Request(requestParams, BeforeSendingRequest, timingParameters.Value);
        }
        else
        {
            AppLayer.TesterPresent.Request(requestParams, BeforeSendingRequest);
        }
    }

    #endregion
}
