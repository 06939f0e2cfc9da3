using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// The GenericService service: sends its request; the answer comes through the Confirm event.
    /// </summary>
    public interface IGenericService : IServiceBase
    {
        void Request(GenericService.RequestParams request);
        void Request(GenericService.RequestParams request, Action beforeSendingRequest);
    }
}
