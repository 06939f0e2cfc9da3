/*
 * Reads one data identifier from a node by a physical request and turns its record into an
 * endorsement key result. The base read task does the exchange. GetResult is called once the task
 * is done: it rethrows the failure, returns null while the task is still running, and otherwise
 * parses the single positive confirm. The record holds two leading bytes that are skipped, a
 * format version byte, a modulus length byte with the modulus, and an exponent length byte with
 * the exponent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Results;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Architecture.Tasks.TaskState;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    internal class EndorsementKeyRequestTask : ReadDataByIdentifierTask
    {
        private const byte DataRecordFormatVersion = 1;
        private const ushort EndorsementKeyDid = 0x0105;
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(EndorsementKeyRequestTask)));

        internal EndorsementKeyRequestTask(IDiagnosticServices appLayer, ushort sa, Tea2PlusNode node, int priority) : base(appLayer, sa, node.Id.PhysicalAddress, TAType.Physical,
            new List<ushort>
            {EndorsementKeyDid},
            priority)
        {
            // Progress is measured against time, with the P2Client timing value scaled by 1000 as
            // the expected duration.
            ProgressTracker = new TimeProgressTracker((ulong)appLayer.GetTiming().P2Client * 1000UL);
        }

        public override Progress GetProgress()
        {
            return new Progress((int)GetProgressPercentage());
        }

        public EndorsementKeyResult GetResult()
        {
            if (State == Failed)
            {
                Exception exception = Exception;
                AssertNotNull(exception);
                throw exception;
            }
            // Any state other than Failed or Completed means the task is still pending, so there
            // is no result yet.
            if (State != Completed) return null;

            return ExtractResult(PositiveConfirms);
        }

        private void CheckLength(byte[] data, int index)
        {
            if (index >= data.Length)
            {
                throw log.Error(new DidDataException(EndorsementKeyDid, data, index, $"Unexpected data length, accessing index {index} but length is {data.Length}."));
            }
        }

        private EndorsementKeyResult ExtractResult(IEnumerable<Communication.Iso14229.ApplicationLayer.ReadDataByIdentifier.ConfirmParams> okResults)
        {
            // Exactly one positive confirm is accepted, because only one identifier was requested.
            if (okResults == null || !okResults.Any()) throw new Exception("No endorsement key results found.");
            if (okResults.Count() > 1) throw new Exception($"Strange endorsement key result, expected 1 but received {okResults.Count()}.");
            byte[] data = okResults.First().DataRecord;
            int index = 0;
            // The first two bytes are only checked for presence and are not used.
            CheckLength(data, index++);
            CheckLength(data, index++);

            CheckLength(data, index);
            byte recordFormatVersion = data[index];
            if (data[index] != DataRecordFormatVersion)
            {
                throw log.Error(new DidDataException(EndorsementKeyDid, data, index, $"Wrong format version, expected {DataRecordFormatVersion} but received {data[index]}."));
            }
            index++;
            CheckLength(data, index);
            byte modulusSize = data[index];
            index++;
            // Checks that the last modulus byte is in range before copying. For example, with data
            // [a, b, 1, 3, m1, m2, m3, 1, e1], the version is at index 2, the size 3 is at index
            // 3, the modulus is read from indexes 4 to 6, and the exponent size is at index 7.
            CheckLength(data, index + modulusSize - 1);
            var modulus = new byte[modulusSize];
            Array.Copy(data, index, modulus, 0, modulusSize);
            index += modulusSize;
            CheckLength(data, index);
            byte exponentSize = data[index];
            index++;
            CheckLength(data, index + exponentSize - 1);
            var exponent = new byte[exponentSize];
            // Any bytes after the exponent are ignored.
            Array.Copy(data, index, exponent, 0, exponentSize);

            return new EndorsementKeyResult(recordFormatVersion, modulus, exponent);
        }
    }
}
