/*
 * Decodes the server's replies to the diagnostic trouble code reading service and hands each one
 * on as a typed confirmation. The three Request overloads only forward to the base class. The
 * reply arrives through Indication, which wraps UnprotectedIndication. A reply the network layer
 * delivered without error is sorted three ways: a positive reply goes to the parser chosen by its
 * report-type byte, a negative reply becomes a NegativeConfirmParams, and anything else is
 * reported as a format error. A network-layer failure is passed to Timeout. Any exception raised
 * while decoding is caught and also reported through Timeout.
 */
using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229;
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
	/// <summary>Service that reads different varieties of Failure Types and DTC’s.</summary>
	/// <remarks>
	/// In compliance with ISO 15764-3,application layer the following is valid:
	/// This service may be supported on a functionally or physically addressed basis;
	/// Where it is supported on a functionally addressed basis, responses shall be suppressed (no positive or negative response) if the server is in process.
	/// Where it is supported on a physically addressed basis, it is possible to suppress the positive response or have a positive response sent if error free.
	/// </remarks>
	internal class ReadDTCInformation : ServiceBase<ReadDTCInformation>, IReadDTCInformation
	{

		/// <summary>
		/// Shared by every instance of this service. It records only the error paths below,
		/// together with the Timeout notifications.
		/// </summary>
		private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(ReadDTCInformation)));

		#region CONSTRUCTORS

		/// <summary> Creates a Read Diagnostic Trouble Codes Information service.</summary>
		/// <param name="coordinator">ServiceProvider instance</param>
		internal ReadDTCInformation(ICoordinator coordinator)
			: base(coordinator, 0x19, 0x59)
		{
		}

		#endregion

		#region Request services
		/// <summary>Request of the service.</summary>
		/// <param name="request">What to request.</param>
		/// <param name="tp">TimingParameters to be used in this request</param>
		public void Request(Communication.Iso14229.ApplicationLayer.ReadDTCInformation.RequestParams request, TimingParameters tp)
		{
			// The caller's timing parameters go straight to the base request. No callback runs
			// before sending.
			base.Request( request, tp);
		}
		/// <summary>Request of the service.</summary>
		/// <param name="request">What to request.</param>
		public void Request(Communication.Iso14229.ApplicationLayer.ReadDTCInformation.RequestParams request)
		{
			// Passes null in place of timing parameters, and there is no before-send callback.
			base.Request( request, null);
		}
		/// <summary>Request of the service.</summary>
		/// <param name="request">What to request.</param>
		/// <param name="beforeSendingRequest">Method to call before sending request.</param>
		public void Request(Communication.Iso14229.ApplicationLayer.ReadDTCInformation.RequestParams request, Action beforeSendingRequest)
		{
			// Passes null timing parameters together with the caller's callback, which the base
			// class receives as its third argument.
			base.Request( request, null, beforeSendingRequest);
		}
		#endregion

		//This method is assigned as a delegate. The request service will confirm its request to this method.
		internal override void Indication(MessageType messageType, AI ai, byte[] messageData, uint length, Result result, uint timestamp)
		{
			// The guard keeps a malformed reply from throwing out of this delegate into the layer
			// that invoked it. For example, a reply too short for the bytes read below throws an
			// index exception, and that exception lands in the catch.
			try
			{
				// Everything that reads messageData happens inside this call, so the try above
				// covers all of it.
				UnprotectedIndication(ai, messageData, length, result);
			}
			catch (Exception exception)
			{
				// Any parsing failure is reported as a server data format error, with the
				// exception attached and the address info of the reply.
				Timeout(TimeoutType.ErrorInServerResponseMessageDataFormat, ai, exception);
			}
		}

		/// <summary>
		/// The message type and timestamp are not needed here. Only the address, the bytes, the
		/// length and the network result drive the decoding.
		/// </summary>
		private void UnprotectedIndication(AI ai, byte[] messageData, uint length, Result result)
		{
			// The reply bytes are inspected only when the network layer reports Ok. Otherwise the
			// else branch treats the indication as an error.
			if (result == Result.Ok)
			{
					// The first byte is the response service identifier. A match with ConfirmSI
					// means a positive reply. Otherwise the reply is tested as a negative one:
					// 0x7F followed by this service's si.
					if (messageData[0] == ConfirmSI)
					{
						// The report-type byte at index 1 is needed to pick a parser. A reply of
						// length 1 gives MessageTooShort the values 1 and "reportType".
						if (length < 2)
						{
							BaseConfirmParams.MessageTooShort((int)length, "reportType");
						}
						// Starts as null. It stays null unless one of the switch cases below
						// assigns a parser result.
						BaseConfirmParams confirm = null;
						// The second byte is cast to the report-type enumeration. Each case passes
						// the whole reply, including the identifier and report-type bytes, to its
						// own confirmation class, which does the field parsing.
						switch ((ReadDTCSubfunction)messageData[1])
						{
							case ReadDTCSubfunction.reportNumberOfDTCByStatusMask:
								confirm = new Communication.Iso14229.ApplicationLayer.ReadDTCInformation.NumberOfDTCByStatusMaskConfirmParams( ai, messageData);
								break;
							case ReadDTCSubfunction.reportDTCByStatusMask:
								confirm = new Communication.Iso14229.ApplicationLayer.ReadDTCInformation.DTCByStatusMaskConfirmParams( ai, messageData);
								break;
							case ReadDTCSubfunction.reportDTCSnapshotIdentification:
								confirm = new Communication.Iso14229.ApplicationLayer.ReadDTCInformation.DTCSnapshotIdentificationConfirmParams( ai, messageData);
								break;
							case ReadDTCSubfunction.reportDTCSnapshotRecordByDTCNumber:
								confirm = new Communication.Iso14229.ApplicationLayer.ReadDTCInformation.DTCSnapshotRecordByDTCNumberConfirmParams( ai, messageData);
								break;
							case ReadDTCSubfunction.reportDTCSnapshotRecordByRecordNumber:
								confirm = new Communication.Iso14229.ApplicationLayer.ReadDTCInformation.DTCSnapshotRecordByRecordNumberConfirmParams( ai, messageData);
								break;
							case ReadDTCSubfunction.reportDTCExtendedDataRecordByDTCNumber:
								confirm = new Communication.Iso14229.ApplicationLayer.ReadDTCInformation.DTCExtendedDataRecordByDTCNumberConfirmParams( ai, messageData);
								break;
							case ReadDTCSubfunction.reportNumberOfDTCBySeverityMaskRecord:
								confirm = new Communication.Iso14229.ApplicationLayer.ReadDTCInformation.NumberOfDTCBySeverityMaskRecordConfirmParams( ai, messageData);
								break;
							case ReadDTCSubfunction.reportDTCBySeverityMaskRecord:
								confirm = new Communication.Iso14229.ApplicationLayer.ReadDTCInformation.DTCBySeverityMaskRecordConfirmParams( ai, messageData);
								break;
							case ReadDTCSubfunction.reportSeverityInformationOfDTC:
								confirm = new Communication.Iso14229.ApplicationLayer.ReadDTCInformation.SeverityInformationOfDTCConfirmParams( ai, messageData);
								break;
							case ReadDTCSubfunction.reportSupportedDTC:
								confirm = new Communication.Iso14229.ApplicationLayer.ReadDTCInformation.SupportedDTCConfirmParams( ai, messageData);
								break;
							case ReadDTCSubfunction.reportFirstTestFailedDTC:
								confirm = new Communication.Iso14229.ApplicationLayer.ReadDTCInformation.FirstTestFailedDTCConfirmParams( ai, messageData);
								break;
							case ReadDTCSubfunction.reportFirstConfirmedDTC:
								confirm = new Communication.Iso14229.ApplicationLayer.ReadDTCInformation.FirstConfirmedDTCConfirmParams( ai, messageData);
								break;
							case ReadDTCSubfunction.reportMostRecentTestFailedDTC:
								confirm = new Communication.Iso14229.ApplicationLayer.ReadDTCInformation.MostRecentTestFailedDTCConfirmParams( ai, messageData);
								break;
							case ReadDTCSubfunction.reportMostRecentConfirmedDTC:
								confirm = new Communication.Iso14229.ApplicationLayer.ReadDTCInformation.MostRecentConfirmedDTCConfirmParams( ai, messageData);
								break;
							case ReadDTCSubfunction.reportMirrorMemoryDTCByStatusMask:
								confirm = new Communication.Iso14229.ApplicationLayer.ReadDTCInformation.MirrorMemoryDTCByStatusMaskConfirmParams( ai, messageData);
								break;
							case ReadDTCSubfunction.reportMirrorMemoryDTCExtendedDataRecordByDTCNumber:
								confirm = new Communication.Iso14229.ApplicationLayer.ReadDTCInformation.MirrorMemoryDTCExtendedDataRecordByDTCNumberConfirmParams( ai, messageData);
								break;
							case ReadDTCSubfunction.reportNumberOfMirrorMemoryDTCByStatusMask:
								confirm = new Communication.Iso14229.ApplicationLayer.ReadDTCInformation.NumberOfMirrorMemoryDTCByStatusMaskConfirmParams( ai, messageData);
								break;
							case ReadDTCSubfunction.reportNumberOfEmissionsRelatedOBDDTCByStatusMask:
								confirm = new Communication.Iso14229.ApplicationLayer.ReadDTCInformation.NumberOfEmissionsRelatedOBDDTCByStatusMaskConfirmParams( ai, messageData);
								break;
							case ReadDTCSubfunction.reportEmissionsRelatedOBDDTCByStatusMask:
								confirm = new Communication.Iso14229.ApplicationLayer.ReadDTCInformation.EmissionsRelatedOBDDTCByStatusMaskConfirmParams( ai, messageData);
								break;
							case ReadDTCSubfunction.reportDTCFaultDetectionCounter:
								confirm = new Communication.Iso14229.ApplicationLayer.ReadDTCInformation.DTCFaultDetectionCounterConfirmParams( ai, messageData);
								break;
							case ReadDTCSubfunction.reportDTCWithPermanentStatus:
								confirm = new Communication.Iso14229.ApplicationLayer.ReadDTCInformation.DTCWithPermanentStatusConfirmParams( ai, messageData);
								break;
							case ReadDTCSubfunction.reportUserDefMemoryDTCByStatusMask:
								confirm = new Communication.Iso14229.ApplicationLayer.ReadDTCInformation.UserDefMemoryDTCByStatusMaskConfirmParams( ai, messageData);
								break;
							case ReadDTCSubfunction.reportUserDefMemoryDTCSnapshotRecordByDTCNumber:
								confirm = new Communication.Iso14229.ApplicationLayer.ReadDTCInformation.UserDefMemoryDTCSnapshotRecordByDTCNumberConfirmParams( ai, messageData);
								break;
							case ReadDTCSubfunction.reportUserDefMemoryDTCExtDataRecordByDTCNumber:
								confirm = new Communication.Iso14229.ApplicationLayer.ReadDTCInformation.UserDefMemoryDTCExtDataRecordByDTCNumberConfirmParams( ai, messageData);
								break;
							case ReadDTCSubfunction.reportWWHOBDDTCByMaskRecord:
								confirm = new Communication.Iso14229.ApplicationLayer.ReadDTCInformation.EmissionRelatedWWHOBDDTCByMaskConfirmParams( ai, messageData);
								break;
							case ReadDTCSubfunction.reportWWHOBDDTCWithPermanentStatus:
								confirm = new Communication.Iso14229.ApplicationLayer.ReadDTCInformation.EmissionRelatedWWHOBDDTCWithPermanentStatusConfirmParams( ai, messageData);
								break;
							case ReadDTCSubfunction.reportDTCInformationByDTCReadinessGroupIdentifier:
								confirm = new Communication.Iso14229.ApplicationLayer.ReadDTCInformation.DTCByDTCReadinessGroupIdentifierConfirmParams( ai, messageData);
								break;
							case ReadDTCSubfunction.reportDTCExtendedDataIdentification:
								confirm = new Communication.Iso14229.ApplicationLayer.ReadDTCInformation.SupportedDTCExtendedRecordInformationConfirmParams( ai, messageData);
								break;
							// A report type with no case leaves confirm null. That null is still
							// what ConfirmService receives.
							default: break;
						}
						// Called once for every positive reply, whichever report type it carries.
						ConfirmService(confirm);
					}
					else if (messageData[0] == 0x7F &&
							 messageData[1] == si)
					{
						//This indication is actually a negative response.
						Communication.ApplicationLayerBase.NegativeConfirmParams negativeConfirm = new Communication.ApplicationLayerBase.NegativeConfirmParams();
						// Records which server sent the negative reply, so the receiver can match
						// it to its request.
						negativeConfirm.AddressInfo = ai;
						negativeConfirm.Result = Communication.ApplicationLayerBase.Result.Negative;
						negativeConfirm.SI = si;
						// The third byte is the negative response code. If a reply holds only the
						// 0x7F and si bytes, reading index 2 throws, and Indication reports that
						// as a format error.
						negativeConfirm.responseCode = messageData[2];
						ConfirmService(negativeConfirm);
					}
					else
					{
						//This is an illegal confirm. Signal to upper layer an log.
						CommunicationException error = new CommunicationException(CommunicationProblem.MessageDataFormatError, String.Format("received messageData:{0}", ByteArray.Format("{0:X2} ", messageData, (int)length)));
						// A reply that is neither positive nor negative for this service is
						// signalled as a format error. The error message holds the reply bytes in
						// hexadecimal, up to length.
						Timeout(TimeoutType.ErrorInServerResponseMessageDataFormat, ai, error);
						// The same exception is also written to the shared log.
						log.Error(error);
					}
			}
			else
			{
				//This indication is actually an error indication.
				CommunicationException error = new CommunicationException(CommunicationProblem.NetworkLayerError, String.Format("Network Layer reported result: {0}", result.ToString()));
				// A failed network result is reported as a network-layer error. The result's name
				// is in the message, and no reply bytes are read.
				Timeout(TimeoutType.ErrorNetworkLayer, ai, error);
				// Logged after Timeout has been signalled, as in the format-error branch.
				log.Error(error);
			}
		}
	}
}
