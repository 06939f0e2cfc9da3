/*
 * Binds the communication-control service to the shared ServiceBase, passing 0x28 as the request
 * identifier and 0x68 as the positive-response identifier. It offers the same three Request forms
 * as the other local services. Only the positive reply is built here: HandlePositiveIndication
 * builds the confirmation from the raw bytes and their length. How replies are recognised and
 * errors reported is left to ServiceBase.
 */
using System;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Handlers.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;
using Result = Torronix.ApciPlus.Communication.Iso15765.NetworkLayer.Result;


namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler
{
	internal class CommunicationControl : ServiceBase<CommunicationControl>, ICommunicationControl
	{
		public CommunicationControl(ICoordinator coordinator)
			: base(coordinator, 0x28, 0x68)
		{
		}

		internal override BaseConfirmParams HandlePositiveIndication(MessageType messageType, AI ai, byte[] messageData, uint length, Result result, uint timestamp)
		{
			return new Communication.Iso14229.ApplicationLayer.CommunicationControl.ConfirmParams(ai, messageData, (int)length);
		}

		public void Request(Communication.Iso14229.ApplicationLayer.CommunicationControl.RequestParams request, TimingParameters tp)
		{
			base.Request(request, tp);
		}

		public void Request(Communication.Iso14229.ApplicationLayer.CommunicationControl.RequestParams request)
		{
			base.Request(request, null);
		}

		public void Request(Communication.Iso14229.ApplicationLayer.CommunicationControl.RequestParams request, Action beforeSendingRequest)
		{
			base.Request(request, null, beforeSendingRequest);
		}
	}
}
