/*
 * Sends the clear-diagnostic-information request through the shared ServiceBase and turns the
 * network layer's indication for it into a confirmation. The three Request overloads differ only
 * in whether timing parameters or a callback to run before sending are passed on, and the rest is
 * left to the base class. Indication sorts the reply by its first byte. A match with ConfirmSI
 * gives a positive confirmation, and 0x7F followed by the request's si gives a negative one. Any
 * other reply, and any network result other than Ok, is reported through Timeout and logged
 * instead of confirmed.
 */
using System;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Handlers.ApplicationLayerBase;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;
using Result = Torronix.ApciPlus.Communication.Iso15765.NetworkLayer.Result;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler
{
	internal class ClearDiagnosticInformation : ServiceBase<ClearDiagnosticInformation>, IClearDiagnosticInformation
	{
		private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(ClearDiagnosticInformation)));

		/// <summary>
		/// 0x14 and 0x54 are passed to the base as this service's request and positive-response
		/// identifiers. The positive value is the request value plus 0x40, as ISO 14229 lays out
		/// responses.
		/// </summary>
		public ClearDiagnosticInformation(ICoordinator coordinator)
			: base(coordinator, 0x14, 0x54)
		{
		}

		public void Request(Communication.Iso14229.ApplicationLayer.ClearDiagnosticInformation.RequestParams param, TimingParameters timingParameters)
		{
			base.Request(param, timingParameters);
		}

		public void Request(Communication.Iso14229.ApplicationLayer.ClearDiagnosticInformation.RequestParams param)
		{
			base.Request(param, null);
		}

		public void Request(Communication.Iso14229.ApplicationLayer.ClearDiagnosticInformation.RequestParams request, Action beforeSendingRequest)
		{
			base.Request(request, null, beforeSendingRequest);
		}

		internal override void Indication(MessageType messageType, AI ai, byte[] messageData, uint length, Result result, uint timestamp)
		{
			if (result == Result.Ok)
			{
				BaseConfirmParams p = null;
				if (messageData[0] == ConfirmSI)
				{
					p = new Communication.Iso14229.ApplicationLayer.ClearDiagnosticInformation.ConfirmParams(ai, Communication.ApplicationLayerBase.Result.Positive);
				}
				else if (messageData[0] == 0x7F && messageData[1] == si)
				{
					p = new NegativeConfirmParams(ai, messageData);
				}
				else
				{
					// The error text carries the received bytes in hex, cut to length, so the log
					// shows exactly what arrived.
					CommunicationException timeout = new CommunicationException(CommunicationProblem.MessageDataFormatError, String.Format("received messageData:{0}", ByteArray.Format("{0:X2} ", messageData, (int)length)));
					Timeout(TimeoutType.ErrorInServerResponseMessageDataFormat, ai, timeout);
					log.Error(timeout);
					return;
				}

				ConfirmService(p);
			}
			else
			{
				var timeout = new CommunicationException(CommunicationProblem.NetworkLayerError, String.Format("NetworkLayer returned result: {0}", result.ToString()));
				Timeout(TimeoutType.ErrorNetworkLayer, ai, timeout);
				log.Error(timeout);
			}
		}
	}
}
