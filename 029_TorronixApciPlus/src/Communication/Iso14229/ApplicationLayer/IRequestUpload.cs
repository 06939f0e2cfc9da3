using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// The RequestUpload service: sends its request; the answer comes through the Confirm event.
    /// </summary>
    public interface IRequestUpload : IServiceBase
    {
        void Request(RequestUpload.RequestParams request, TimingParameters tp);
        void Request(RequestUpload.RequestParams request);
    }
}
