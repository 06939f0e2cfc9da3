/*
 * Reads the vehicle power state data identifier with one functional request to the broadcast
 * address of the application layer's connection. Each answer becomes a VehiclePowerStateResult.
 * Positive confirms are checked for length and echoed identifier, and negative responses keep
 * their exception as the error. The same conversion serves both PopProgressItems, for answers as
 * they are taken out, and GetResult, which picks one usable answer after completion. Progress is
 * time-based, sized from the P2Client timing value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Results;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Checking.Check;
using ReadDataByIdentifier = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDataByIdentifier;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
	internal class VehiclePowerStateTask : SingleReadResponseTask
	{
		private const DataIdentifier VehiclePowerStateDid = DataIdentifier.vehiclePowerState;

		internal VehiclePowerStateTask(IDiagnosticServices appLayer, ushort sa, int priority)
			: base(appLayer, sa, ConnectionToAddress<BroadcastAddress>.Instance.Get(Tea2PlusContext.CommunicationBroker.GetConnection(appLayer)), TAType.Functional, new List<ushort> { (ushort)VehiclePowerStateDid }, priority)
		{
			// The tracker span is P2Client multiplied by 1000. For example, a P2Client of 50 gives
			// 50000.
			ProgressTracker = new TimeProgressTracker((ulong)appLayer.GetTiming().P2Client * 1000UL);
		}

		internal VehiclePowerStateTask(IDiagnosticServices appLayer, ushort sa, TimingParameters timingParameters, int priority)
			: base(appLayer, sa, ConnectionToAddress<BroadcastAddress>.Instance.Get(Tea2PlusContext.CommunicationBroker.GetConnection(appLayer)), TAType.Functional, new List<ushort> { (ushort)VehiclePowerStateDid }, timingParameters, priority)
		{
			// This is the same as above, but it uses the caller's timing parameters instead of the
			// application layer's current timing.
			ProgressTracker = new TimeProgressTracker((ulong)timingParameters.P2Client * 1000UL);
		}

		public override Progress GetProgress()
		{
			return new Progress((int)GetProgressPercentage());
		}

		/// <summary>
		/// This converts the confirms and negative responses popped in this call into results, each
		/// tagged with the node that answered.
		/// </summary>
		public override object PopProgressItems()
		{
			return ExtractResults(PopPositiveConfirms(), PopNegativeConfirms());
		}

		/// <summary>
		/// A failed task rethrows its stored exception, and an unfinished task returns null.
		/// Otherwise the first result without an error wins. For example, if one answer has the
		/// wrong length and a second is valid, the second one is returned. If none is valid, the
		/// result is NotAvailable with no error.
		/// </summary>
		public VehiclePowerStateResult GetResult()
		{
			if (State == TaskState.Failed)
			{
				var exception = Exception;
				AssertNotNull(exception);
				throw exception;
			}

			if (State != TaskState.Completed)
			{
				return null;
			}

			var result = ExtractResults(PositiveConfirms, NegativeConfirms).FirstOrDefault(r => r.Error == null);

			if (result == null)
			{
				return new VehiclePowerStateResult(VehiclePowerStateValue.NotAvailable, null);
			}

			return result;
		}

		private static List<VehiclePowerStateResult> ExtractResults(IEnumerable<ReadDataByIdentifier.ConfirmParams> okResults, IEnumerable<Iso14229NegativeResponseException> negativeResults)
		{
			var extractedConfirms = new List<VehiclePowerStateResult>();

			if (okResults != null)
			{
				foreach (var confirm in okResults)
				{
					var data = confirm.DataRecord;

					var state = VehiclePowerStateValue.NotAvailable;
					Exception evaluationException = null;
					// The expected record is two identifier bytes, high byte first, followed by
					// one state byte. Any other length is kept as a result with NotAvailable and a
					// DidDataException.
					if (data.Length != 3)
					{
						evaluationException = new DidDataException((ushort)VehiclePowerStateDid, data, 0, $"Unexpected data length. Expected length: 3.", null);
					}
					else
					{
						// For example, the bytes 0xAB, 0xCD combine to (0xAB << 8) | 0xCD =
						// 0xABCD.
						var receivedId = (DataIdentifier)((data[0] << 8) | data[1]);
						if (receivedId != VehiclePowerStateDid)
						{
							evaluationException = new DidDataException((ushort)receivedId, data, 2, $"Unexpected DID. Expected DID: {VehiclePowerStateDid} (0x{(ushort)VehiclePowerStateDid:x4}).", null);
						}
						else
						{
							// The state byte is cast straight to the enum without a range check.
							state = (VehiclePowerStateValue)data[2];
						}
					}
					// A result is added even when evaluation failed, so GetResult can skip it by
					// its Error.
					var errorCode = new VehiclePowerStateResult(state, evaluationException)
					{
						RespondingNode = new Tea2PlusNodeId(confirm.AddressInfo.SA),
					};

					extractedConfirms.Add(errorCode);
				}
			}

			if (negativeResults != null)
			{
				foreach (var response in negativeResults)
				{
					// A negative response yields NotAvailable with the negative-response exception
					// as its error.
					var errorCode = new VehiclePowerStateResult(VehiclePowerStateValue.NotAvailable, response)
					{
						RespondingNode = new Tea2PlusNodeId(response.SA),
					};

					extractedConfirms.Add(errorCode);
				}
			}

			return extractedConfirms;
		}
	}
}
