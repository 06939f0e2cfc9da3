using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// The ReadDataByPeriodicIdentifier service: sends its request; the answer comes through the Confirm event.
    /// </summary>
    public interface IReadDataByPeriodicIdentifier : IServiceBase
    {
        void Request(ReadDataByPeriodicIdentifier.RequestParams request);
        void Request(ReadDataByPeriodicIdentifier.RequestParams request, Action beforeSendingRequest);
        void Request(ReadDataByPeriodicIdentifier.RequestParams request, TimingParameters? tp, Action beforeSendingRequest);

        event ReadDataByPeriodicIdentifier.USDTIndicationDelegate USDTIndication;

        event ReadDataByPeriodicIdentifier.UUDTIndicationDelegate UUDTIndication;

        /// <summary>
        /// The CAN data link layer that periodic UUDT frames are received from.
        /// </summary>
        ILogicalLinkControlServices Iso11898DatalinkLayerServices { get; set; }
    }
}
