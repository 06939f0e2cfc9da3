/*
 * Handles a user-defined ISO 14229 service identified by its request and response SI, passing
 * request parameters to the shared service base and turning each received message into a positive,
 * negative or empty confirmation.
 */
using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Handlers.ApplicationLayerBase;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;
using Iso14229GenericService = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.GenericService;
using NetworkResult = Torronix.ApciPlus.Communication.Iso15765.NetworkLayer.Result;
using ServiceResult = Torronix.ApciPlus.Communication.ApplicationLayerBase.Result;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler
{
    internal class GenericService : ServiceBase<GenericService>, IGenericService
    {
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(GenericService)));

        internal GenericService(byte ServiceIdentifier, byte ResponseServiceIdentifier, ICoordinator coordinator)
            : base(coordinator, ServiceIdentifier, ResponseServiceIdentifier)
        {
        }

        public void Request(Iso14229GenericService.RequestParams request)
        {
            // Both overloads cast to the base parameter type and pass null as the second base
            // argument; the other overload also forwards the beforeSendingRequest callback.
            base.Request((BaseRequestParams)request, null);
        }

        public void Request(Iso14229GenericService.RequestParams request, Action beforeSendingRequest)
        {
            base.Request((BaseRequestParams)request, null, beforeSendingRequest);
        }
 
        internal override void Indication(MessageType messageType, AI ai, byte[] messageData, uint length, NetworkResult result, uint timestamp)
        {
            if (result == NetworkResult.Ok)
            {
                BaseConfirmParams confirmParams = null;

                // Positive response: everything after the response SI becomes GenericData, e.g. a
                // length of 4 gives a 3-byte copy of messageData[1] through messageData[3].
                if (messageData[0] == ConfirmSI)
                {
                    Iso14229GenericService.ConfirmParams cp = new Iso14229GenericService.ConfirmParams(ai, messageData[0], ServiceResult.Positive);
                    cp.GenericData = new byte[length - 1];
                    Array.Copy(messageData, 1, cp.GenericData, 0, length - 1);
                    confirmParams = cp;
                }
                else if (messageData[0] == 0x7F && messageData[1] == si)
                {
                    // A 0x7F first byte followed by this service's request SI is the ISO 14229
                    // negative response; any other message leaves confirmParams null, and null is
                    // what ConfirmService receives.
                    confirmParams = new NegativeConfirmParams(ai, messageData);
                }

                ConfirmService(confirmParams);
            }
            else
            {
                // A network-layer failure is reported as a timeout of type ErrorNetworkLayer
                // carrying the result text, then logged.
                CommunicationException ce = new CommunicationException(CommunicationProblem.NetworkLayerError, string.Format("Network result = {0}", result.ToString()));
                Timeout(TimeoutType.ErrorNetworkLayer, ai, ce);
                log.Error(ce);
            }
        }
    }
}
