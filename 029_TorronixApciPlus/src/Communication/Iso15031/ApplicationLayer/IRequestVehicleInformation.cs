using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;

namespace Torronix.ApciPlus.Communication.Iso15031.ApplicationLayer
{
    /// <summary>
    /// The RequestVehicleInformation service: sends its request; the answer comes through the Confirm event.
    /// </summary>
    public interface IRequestVehicleInformation : IServiceBase
    {
        void Request(RequestVehicleInformation.RequestParams request);

        void Request(RequestVehicleInformation.RequestParams request, Action beforeSendingRequest);
    }
}
