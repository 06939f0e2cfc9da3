/*
 * Reads the application data and application software fingerprints from one node with a single
 * ReadDataByIdentifierTask and parses the replies into Fingerprints lists. Progress is time-based,
 * sized from the app layer's P2Client timing. PopProgressItems parses the confirms drained from
 * the read task. GetResult parses the full confirm sets once the set is Completed, rethrows the
 * first recorded exception on failure and otherwise returns null. Parsing throws on any malformed
 * record or on any negative response.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Architecture.Commands.FingerprintRequest;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDataByIdentifier;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Results;
using Torronix.ApciPlus.Tea2Plus.Commands.FingerprintRequest;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;

internal class FingerprintRequestTask : SequentialTaskSet
{
	private static BothLogs log = new BothLogs(new DoubleLog(typeof (FingerprintRequestTask)));

	internal FingerprintRequestTask(IDiagnosticServices appLayer,
		ushort sa,
		Tea2PlusNode node,
		IFingerprintFilter filter,
		int priority) : base(priority)
	{
		// The filter is cast to the concrete FingerprintFilter, so any other IFingerprintFilter
		// implementation throws InvalidCastException here.
		List<ushort> dids = ((FingerprintFilter)filter).DataIdentifiers.Select(x => (ushort) x).ToList();

		Add(new ReadDataByIdentifierTask(appLayer, sa, node.Id.PhysicalAddress, TAType.Physical, dids, priority));
		// The tracker span is P2Client multiplied by 1000; for example, a P2Client of 50 gives
		// 50000.
		ProgressTracker = new TimeProgressTracker((ulong)appLayer.GetTiming().P2Client * 1000);	
	}

	public override Progress GetProgress()
	{
		return new Progress((int) GetProgressPercentage());
	}

	public override object? PopProgressItems()
	{
		var readDataByIdentifierTask = FirstOfType<ReadDataByIdentifierTask>();
		// Uses the pop methods of the read task, whereas GetResult reads the PositiveConfirms and
		// NegativeConfirms properties.
		var popFingerprintses = ExtractResults(readDataByIdentifierTask.PopPositiveConfirms(), readDataByIdentifierTask.PopNegativeConfirms());
		// An empty parse yields null rather than an empty list.
		if (popFingerprintses.Count > 0)
		{
			return popFingerprintses;
		}
		return null;
	}

	public FingerprintResults? GetResult()
	{
		// A failed set surfaces its first stored exception to the caller instead of returning
		// null.
		if (State == TaskState.Failed)
		{
            var exception = GetFirstException();
            AssertNotNull(exception);
            throw exception;
        }
		if (State != TaskState.Completed)
		{
			return null;
		}
		var readDataByIdentifierTask = FirstOfType<ReadDataByIdentifierTask>();
		return new FingerprintResults(ExtractResults(readDataByIdentifierTask.PositiveConfirms, readDataByIdentifierTask.NegativeConfirms));
	}

	private List<Fingerprints> ExtractResults(IEnumerable<ConfirmParams>? okResults, IEnumerable<Iso14229NegativeResponseException>? negativeResults)
	{
		var result = new List<Fingerprints>();
		if (okResults != null)
		{
			foreach (var responseData in okResults)
			{
				new Tea2PlusNodeId(responseData.AddressInfo.SA);
				var dataRecord = responseData.DataRecord;
				// A record is a sequence of blocks, each with a big-endian two-byte DID, a count
				// byte, then count fingerprints of 17 bytes each; the loop ends once fewer than
				// two bytes remain, so one trailing byte is silently ignored.
				while (dataRecord.Length > 1)
				{
					// For example, leading bytes 0x12 0x34 give DID 0x1234.
					var did = (DataIdentifier)((dataRecord[0] << 8) | dataRecord[1]);
					if (dataRecord.Length < 3)
					{
						throw log.Error(new DidDataException((ushort)did, dataRecord, 0, "Unexpected data length. Expected length: > 2.", null));
					}
					if (did == DataIdentifier.applicationDataFingerprint || did == DataIdentifier.applicationSoftwareFingerprint)
					{
						var numberOfFingerprints = dataRecord[2];
						// For example, a count of 2 requires 3 + 2*17 = 37 bytes; extra bytes are
						// kept as the next block.
						var expectedLength = 3 + numberOfFingerprints * 17;
						if (dataRecord.Length >= expectedLength)
						{
							IList<Fingerprint> fingerprints = new List<Fingerprint>();
							for (var i = 0; i < numberOfFingerprints; i++)
							{
								var fingerprintMessage = new byte[17];
								Array.Copy(dataRecord, 3+(17*i), fingerprintMessage, 0, 17);
								var fingerprint = new Fingerprint(fingerprintMessage);
								fingerprints.Add(fingerprint);
							}
							var tea2PlusFingerprints = new Fingerprints(did == DataIdentifier.applicationDataFingerprint ? FingerprintType.ApplicationData : FingerprintType.ApplicationSoftware, fingerprints);
							result.Add(tea2PlusFingerprints);
							// The bytes after the consumed block become the new record, so an
							// exactly consumed block leaves length 0 and ends the loop.
							var moveLeft = new byte[dataRecord.Length-expectedLength];
							Array.Copy(dataRecord, expectedLength, moveLeft, 0, dataRecord.Length-expectedLength);
							dataRecord = moveLeft;	
						}
						else
						{
							throw log.Error(new DidDataException((ushort)did, dataRecord, 3, $"Unexpected Length: {dataRecord.Length}, Expected: {expectedLength}.", null));
						}
					}
					else
					{
						const string error = "Unexpected DID. Expected DID: {0} (0x{1:x4}) or {2} (0x{3:x4}).";
						throw log.Error(new DidDataException((ushort)did, dataRecord, 2, 
							string.Format(error, DataIdentifier.applicationDataFingerprint, (ushort)DataIdentifier.applicationDataFingerprint , DataIdentifier.applicationSoftwareFingerprint, (ushort) DataIdentifier.applicationSoftwareFingerprint), null));
					}
				}
			}
		}

		// Any negative response throws, using only the first one, even when positive replies were
		// parsed above; those parsed results are discarded.
		if (negativeResults is not null && negativeResults.Any())
		{
			var negativeResponse = negativeResults.First();
			// The first task is the ReadDataByIdentifierTask added in the constructor, which
			// supplies the requested DIDs for the error.
			var readDataByIdentifierTask = (ReadDataByIdentifierTask)Tasks.First();
			throw log.Error(new ReadDataByIdentifierException(readDataByIdentifierTask.Dids, (NegativeResponseCode)negativeResponse.Nrc, "Negative response when trying to read fingerprints.", negativeResponse));
		}

		return result;
	}
}
