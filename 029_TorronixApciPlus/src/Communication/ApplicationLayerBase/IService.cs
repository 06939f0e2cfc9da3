/*
 * Service that sends a request with optional timing parameters. One overload also runs an action
 * before the request is sent.
 */
using System;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;

namespace Torronix.ApciPlus.Communication.ApplicationLayerBase
{
    public interface IService
        : IServiceBase
    {
        void Request(BaseRequestParams request, TimingParameters? timingParameters);
        void Request(BaseRequestParams request, TimingParameters? timingParameters, Action beforeSendingRequest);
    }

}
