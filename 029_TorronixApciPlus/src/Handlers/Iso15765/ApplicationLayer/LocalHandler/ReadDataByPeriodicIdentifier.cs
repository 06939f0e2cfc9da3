using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;
using Torronix.ApciPlus.Communication.Iso14229;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Handlers.ApplicationLayerBase;
using Torronix.ApciPlus.Handlers.Iso11898.DatalinkLayer.Rp1210;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;
using Result = Torronix.ApciPlus.Communication.Iso15765.NetworkLayer.Result;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler
{
	/// <summary>Service theReadDataByPeriodicIdentifier(2Ah) is used to request the transmission of one or more page of pre-asigned data, by period, identified by a periodicDataIdentifier.</summary>
	/// <remarks>
	/// In compliance with ISO 15764-3,application layer the following is valid:
	///     This service may be supported on a functionally or physically addressed basis;
	///     Where it is supported on a functionally addressed basis, response shall be fully suppressed (no positive or negative response).
	///     Where it is supported on a physically addressed basis, it is possible to suppress the positive response or have a positive response sent if error free.
	///     If it is supported on a physically addressed basis, and the requestedDataParameter identifiers are all correct, the response message shall be sent; however if one of the requestedDataParameter identifiers is not supported, a negative response shall be sent.
	/// </remarks>
	internal class ReadDataByPeriodicIdentifier : ServiceBase<ReadDataByPeriodicIdentifier>, IReadDataByPeriodicIdentifier
	{
		/// <summary>
		/// Class-wide logger used for error reports; per-instance trace output goes through baseLog
		/// and CAN traffic goes through trafficLog.
		/// </summary>
		private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(ReadDataByPeriodicIdentifier)));
		private PeriodicIndicationType periodicIndicationType;
		private ILogicalLinkControlServices datalinkLayerServices;
		private BothLogs trafficLog;

		#region CONSTRUCTORS

		/// <summary>Creates a ReadDataByPeriodicIdentifier service.</summary>
		/// <param name="coordinator">ServiceProvider instance</param>
		public ReadDataByPeriodicIdentifier(ICoordinator coordinator) :
			this(coordinator, PeriodicIndicationType.UUDTIndication)
		{
		}

		/// <summary>Creates a ReadDataByPeriodicIdentifier object.</summary>
		/// <param name="coordinator">ServiceProvider instance</param>
		/// <param name="periodicIndicationType">Indication type:USDT or UUDT</param>
		public ReadDataByPeriodicIdentifier(ICoordinator coordinator, PeriodicIndicationType periodicIndicationType)
			: base(coordinator, 0x2A, 0x6A)
		{
			baseLog.privateLog.Trace("Constructing object");
			// Fixed for the lifetime of the object: a UUDT instance ignores positive replies
			// carrying data and USDT frames, and a USDT instance drops every raw CAN frame.
			this.periodicIndicationType = periodicIndicationType;
		}

		#endregion

		#region Request services

		/// <summary>Request of the service.</summary>
		/// <param name="request">What to request.</param>
		public void Request(Communication.Iso14229.ApplicationLayer.ReadDataByPeriodicIdentifier.RequestParams request)
		{
			// Passes null timing parameters, which base.Request receives unchanged, and no
			// pre-send callback.
			Request( request, null, null);
		}

		/// <summary>Request of the service.</summary>
		/// <param name="request">What to request.</param>
		/// <param name="beforeSendingRequest">Method to call before sending request.</param>
		public void Request(Communication.Iso14229.ApplicationLayer.ReadDataByPeriodicIdentifier.RequestParams request, Action beforeSendingRequest)
		{
			Request( request, null, beforeSendingRequest);
		}
		/// <summary>Request of the service.</summary>
		/// <param name="request">What to request.</param>
		/// <param name="tp">TimingParameters to be used in this request</param>
		/// <param name="beforeSendingRequest">Method to call before sending request.</param>
		public void Request(Communication.Iso14229.ApplicationLayer.ReadDataByPeriodicIdentifier.RequestParams request, TimingParameters? tp, Action beforeSendingRequest)
		{
			base.Request( request, tp, beforeSendingRequest);
		}

		#endregion

		#region IReadDataByPeriodicIdentifier Members

		/// <summary>
		/// Backing delegate for USDTIndication; add, remove and raise all lock EventSync so a
		/// subscriber change never races the null check before Task.Run.
		/// </summary>
		private event Communication.Iso14229.ApplicationLayer.ReadDataByPeriodicIdentifier.USDTIndicationDelegate usdtIndication;
		/// <summary>Raised when periodic data is received as a USDT response.</summary>
		public event Communication.Iso14229.ApplicationLayer.ReadDataByPeriodicIdentifier.USDTIndicationDelegate USDTIndication
		{
			add
			{
				lock (EventSync)
				{
					usdtIndication += value;
				}
			}
			remove
			{
				lock (EventSync)
				{
					usdtIndication -= value;
				}
			}
		}

		private event Communication.Iso14229.ApplicationLayer.ReadDataByPeriodicIdentifier.UUDTIndicationDelegate uudtIndication;
		/// <summary>Raised when periodic data is received as a UUDT frame.</summary>
		public event Communication.Iso14229.ApplicationLayer.ReadDataByPeriodicIdentifier.UUDTIndicationDelegate UUDTIndication
		{
			add
			{
				lock (EventSync)
				{
					uudtIndication += value;
				}
			}
			remove
			{
				lock (EventSync)
				{
					uudtIndication -= value;
				}
			}
		}

		public ILogicalLinkControlServices Iso11898DatalinkLayerServices
		{
			get { return datalinkLayerServices; }
			set
			{
				// The handler must be detached from the old link layer before the field is
				// replaced, otherwise the old layer would keep calling this instance.
				if (datalinkLayerServices is not null)
				{
					//Unregister as the event handler
					datalinkLayerServices.L_Data.Indication -= new L_Data.IndicationDelegate(DatalinkLayerUUDTIndication);
				}

				datalinkLayerServices = value;
				// Rebuilt on every assignment, so the traffic logger always matches the current
				// link layer and becomes null when it is cleared.
				this.trafficLog = this.UpdateTrafficLog(this.datalinkLayerServices);

				if (datalinkLayerServices is not null)
				{
					//Register as event handler
					datalinkLayerServices.L_Data.Indication += new L_Data.IndicationDelegate(DatalinkLayerUUDTIndication);
				}
			}
		}
		#endregion

		private BothLogs UpdateTrafficLog(ILogicalLinkControlServices linkLayer)
		{
			// Only a DatalinkLayerHandler exposes the connection the logger name is built from;
			// for any other link layer, traffic logging is switched off and LogTraffic does
			// nothing.
			if (linkLayer is not DatalinkLayerHandler handler)
			{
				return null;
			}
			return new BothLogs(new DoubleLog(ApplicationLog.GetTea2PlusUudtCommunicationLoggerName( handler.ConnectionInfo.Connection)));
		}

		private void LogTraffic(Identifier identifier, byte dlc, byte[] data, uint timeStamp)
		{
			var msg = new L_DataServer.Iso11898MessageReceive( Torronix.ApciPlus.Handlers.Iso11898.DatalinkLayer.Rp1210.DatalinkLayerHandler.Primitive.Indication, identifier, dlc, data, timeStamp);
			var logLine = msg.ToString();
			this.trafficLog?.Traffic(logLine);
		}

		//Event handler for catching L_Data_Indication.
		private void DatalinkLayerUUDTIndication(Identifier identifier, byte dlc, byte[] data, uint timeStamp)
		{
			baseLog.privateLog.Trace("UUDT Indication to be processed");
			// Every L_Data indication on the bus reaches this handler, so an instance set up for
			// USDT drops them here, before any address parsing.
			if (periodicIndicationType != PeriodicIndicationType.UUDTIndication)
				return;
			AI ai;

			//Parse the connection info from the CAN identifier and verify so no other service exists with same server[TA+SA]
			if (Iso15765AddressConverter.Default.TryGetPeriodicAIFromCanId(identifier, data, out ai))
			{
				// Logging happens only for frames whose identifier maps to a periodic address, so
				// unrelated bus traffic never reaches the traffic log.
				this.LogTraffic( identifier, dlc, data, timeStamp);
				// With an address extension, byte 0 is the extension and the identifier is at byte
				// 1, so at least 2 bytes are required; without one, 1 byte is enough.
				if (data.Length < (ai.IsExtensionUsed ? 2 : 1))
				{
					//There was no payload at all
					return;
				}
				//Veryfy the positive answer
				byte periodicDataIdentifier = ai.IsExtensionUsed ? data[1] : data[0];
				//Event values
				var periodicIndication = new Communication.Iso14229.ApplicationLayer.ReadDataByPeriodicIdentifier.PeriodicUUDTIndicationParams(ai, Communication.ApplicationLayerBase.Result.Positive,
					null) {PeriodicDataIdentifier = periodicDataIdentifier, TimeStamp = timeStamp};
				//Are there any data attached to the message
				var indLength = data.Length - (ai.IsExtensionUsed ? 2 : 1);
				//Generate the DataRecord attribute
				if (indLength > 0)
				{
					//There where data
					periodicIndication.DataRecord = new byte[indLength];
					// Example: with an extension and 8 data bytes, indLength is 6 and bytes 2..7
					// are copied; a frame holding only the identifier leaves DataRecord null.
					Array.Copy(sourceArray: data, sourceIndex: ai.IsExtensionUsed ? 2 : 1,
						destinationArray: periodicIndication.DataRecord, destinationIndex: 0, indLength);
				}
				baseLog.privateLog.Trace("Sending UUDT Indication to client");
				//Dont wait for event handlers process the event. Send to new thread.
				lock (EventSync)
				{
					if (uudtIndication is not null)
					{
						// Handlers run on a thread-pool task, so this receive path does not wait
						// for them; calls for consecutive frames can run concurrently and out of
						// order.
						System.Threading.Tasks.Task.Run(() => uudtIndication(periodicIndication));
					}
				}
			}
			// Didnt treat the indication because of unknown address.
		}

		//This method is assigned as a delegate to the framelayer. It is the back bone for evertyhing.
		internal override void Indication(MessageType messageType, AI ai, byte[] messageData, uint length, Result result, uint timestamp)
		{
			baseLog.privateLog.Trace("Indication");
			if (result == Result.Ok)
			{
				baseLog.privateLog.Trace("Respons for this service");
				//-------------------------------------------------------
				//A response was received. Verify response.
				//-------------------------------------------------------
				//An event is thrown whose values shall contain the parsed message data.
				BaseConfirmParams confirm = null;
				
					// A positive reply on a USDT instance with at least one byte after the SI is
					// periodic data and leaves early; a bare positive SI is taken as the
					// confirmation of the request.
					if (messageData[0] == ConfirmSI)
					{
						if (periodicIndicationType == PeriodicIndicationType.USDTIndication && messageData.Length > 1)
						{
							// This is USDT confirm from server
							var periodicIndication = new Communication.Iso14229.ApplicationLayer.ReadDataByPeriodicIdentifier.PeriodicUSDTIndicationParams(ai, Communication.ApplicationLayerBase.Result.Positive,
								null) {PeriodicDataIdentifier = messageData[1]};
							
								// A response holding only SI and identifier gives an indication
								// with DataRecord left null, matching the UUDT path.
								if (messageData.Length > 2)
								{
									//Data exists
									periodicIndication.DataRecord = new byte[messageData.Length - 2];
									Array.Copy(messageData, 2, periodicIndication.DataRecord, 0, periodicIndication.DataRecord.Length);
								}
							//Dont wait for event handlers process the event. Send to new thread.
							lock (EventSync)
							{
								if (usdtIndication is not null)
								{
									System.Threading.Tasks.Task.Run(() => usdtIndication(periodicIndication));
								}
							}
							// Periodic data is not a reply to a pending request, so ConfirmService
							// must not be reached here.
							return;
						}
						confirm = new Communication.Iso14229.ApplicationLayer.ReadDataByPeriodicIdentifier.ConfirmParams(ai, Communication.ApplicationLayerBase.Result.Positive,
							null);

					}
					else if (messageData[0] == 0x7F && messageData[1] == 0x2A)
					{
						//This indication is actually a negative response.
						confirm = new NegativeConfirmParams
									  {
										  Result = Communication.ApplicationLayerBase.Result.Negative,
										  NegativeResponseSI = messageData[0],
										  SI = messageData[1],
										  responseCode = messageData[2],
									  };
					}
					else
					{
						//This is an illegal answer. Signal to upper layer and log.
						CommunicationException error = new CommunicationException(CommunicationProblem.MessageDataFormatError, String.Format("received messageData:{0}", ByteArray.Format("{0:X2} ", messageData, (int)length)));
						Timeout(TimeoutType.ErrorInServerResponseMessageDataFormat, ai, error);
						log.Error(error);
						return;
					}

				//Validate postitive or negative response
				confirm.AddressInfo = ai;
				// Built on every positive or negative confirm, whether or not trace logging is
				// enabled.
				var buf = new System.Text.StringBuilder("ResponseMessage: ");
				buf.AppendFormat(" SA={0:X2}", ai.SA);
				buf.AppendFormat(" TA={0:X2}", ai.TA);
				buf.AppendFormat(" TAType={0}", ai.TAType);
				if (ai.IsExtensionUsed)
					buf.AppendFormat(" RA={0:X2}", ai.AE);
				else
					buf.Append(" RA=-");
				buf.AppendFormat(" Data= {0}", ByteArray.Format("{0:X2} ", messageData));
				baseLog.privateLog.Trace(buf.ToString());
				//Access to datafield has finished. Start OTHER thread now.
				baseLog.privateLog.Trace("Invoke confirm event");
				// Runs only after the response has been fully parsed, because the comment above
				// says the confirm is handled on another thread.
				ConfirmService(confirm);
			}
			else
			{
				//-------------------------------------------------------
				//An error was reported from the network layer
				//-------------------------------------------------------
				//This indication is actually an error indication.
				CommunicationException error = new CommunicationException(CommunicationProblem.NetworkLayerError, String.Format("NetworkLayer returned result: {0}", result.ToString()));
				// A non-positive network result is reported through Timeout as well, so requesters
				// see an error in the same way as a format problem.
				Timeout(TimeoutType.ErrorNetworkLayer, ai, error);
				log.Error(error);
			}
		}
	}
}
