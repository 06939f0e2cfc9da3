/*
 * Sends a transfer-exit request with the address from sa, ta and taType and an empty data record.
 * It accepts any confirm the application layer delivers as success, so nothing is read from the
 * response.
 */
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.RequestTransferExit;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using RequestTransferExit = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.RequestTransferExit;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    internal class RequestTransferExitTask : ServiceTask
    {
        internal RequestTransferExitTask(IApplicationLayerProvider provider, ushort ta, TAType taType, int priority)
            : base(provider, 0x37, ta, taType, false, priority)
        {
        }

        protected override bool HandleConfirm(BaseConfirmParams parameters)
        {
            return true;
        }

        protected override void ExecuteRequest()
        {
            var requestTransferExitParams = new RequestTransferExit.RequestParams { AddressInfo = new AI(sa, ta, taType) };
            // An empty array is assigned rather than leaving Data unset, so the request carries no
            // extra parameter bytes.
            requestTransferExitParams.Data = [];
            AppLayer.RequestTransferExit.Request(requestTransferExitParams, this.BeforeSendingRequest);
        }
    }
}
