/*
 * Splits the data record of a completed read-by-identifier response into one byte array per DID.
 * Parse walks the record with a single cursor. Each entry is a two-byte big-endian DID followed by
 * as many bytes as the size registered for that DID in the item list. The first problem stops
 * parsing: too few bytes for a DID, an unlisted DID, a wrong data size or a repeated DID. That
 * exception is kept in Exception, tagged with the requested DIDs still missing, while the DIDs
 * decoded before it stay in FoundDids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.ExceptionHelper;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    class DidResultParser
    {
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(DidResultParser)));

        private readonly ReadDataByIdentifierTask task;
        private readonly byte[] dataRecord;
        private readonly List<DidItem> didItems;
        /// <summary>
        /// Cursor into dataRecord, shared by the extract and interpret steps; it only ever moves
        /// forward.
        /// </summary>
        private int index;

        public Exception? Exception { get; private set; }
        public Dictionary<ushort, byte[]> FoundDids { get; } = new Dictionary<ushort, byte[]>();

        public DidResultParser(ReadDataByIdentifierTask task, List<DidItem> didItems)
        {
            this.Exception = null;
            this.task = task;
            // The task must already hold a positive response, since its record is read once here
            // without a check.
            this.dataRecord = task.SinglePositiveConfirm!.DataRecord;
            this.didItems = didItems;
        }

        public void Parse()
        {
            while (index < dataRecord.Length)
            {
                try
                {
                    var did = ExtractDid();
                    var size = GetDidSize(did);
                    var data = InterpretDidData(size, did);
                    // Dictionary.Add throws on a DID that appears twice in the record, which ends
                    // parsing like any other error.
                    FoundDids.Add(did, data);
                }
                catch (Exception ex)
                {
                    SaveException(ex);
                    break;
                }
            }
        }

        ushort ExtractDid()
        {
            if (dataRecord.Length - index < 2)
                throw log.Error(CreateExceptionTooFewBytesForDid());

            // Example: bytes 0xF1 0x90 at the cursor give DID 0xF190 and move the cursor forward
            // by two.
            return (ushort)((dataRecord[index++] << 8) + dataRecord[index++]);
        }

        int GetDidSize(ushort did)
        {
            // Contains matches on the DID alone, because DidItem equality ignores Size, so the
            // placeholder size 0 has no effect.
            if (!didItems.Contains(new DidItem(did, 0)))
                throw log.Error(CreateExceptionDidNotFound(did));

            return didItems.First(didItem => didItem.Did == did).Size;
        }

        byte[] InterpretDidData(int size, ushort did)
        {
            bool exactSize = ShallMatchSizeExact();
            // With one requested DID, the rest of the record must be exactly that DID's data; with
            // several, it only has to hold at least size bytes. Example: size 4 with 6 bytes left
            // passes for several DIDs but fails for one.
            if ((!exactSize && (size > dataRecord.Length - index))
                || (exactSize && (size != dataRecord.Length - index)))
            {
                throw log.Error(CreateExceptionBadDataSize(exactSize, did));
            }

            byte[] data = new byte[size];
            Array.Copy(dataRecord, index, data, 0, size);
            index += data.Length;
            return data;
        }

        private bool ShallMatchSizeExact()
        {
            // The DID query includes only one DID

            // If extraction of the DID size doesnt work, the query can contain too many DIDs
            // or the data is corrupt. If corrupt it can mke the situation worse if we accept a 
            // popped data 1<N size.
            return task.RequestParameters!.DataIdentifier.Length == 1;
        }

        void SaveException(Exception exception)
        {
            DidExceptionHelper.AddContextData(exception, GetDidsNotFound());
            Exception = exception;
        }

        IEnumerable<ushort> GetDidsNotFound()
        {
            // Compares against the DIDs this task requested, not against the whole item list.
            return task.Dids.Where(d => !FoundDids.ContainsKey(d)).ToList();
        }

        private DidDataException CreateExceptionBadDataSize(bool exactSize, ushort did)
        {
            return new DidDataException(did, dataRecord, index, exactSize ? "Data is wrong size." : "Data is too short.");
        }

        private UnexpectedDidException CreateExceptionDidNotFound(ushort did)
        {
            return new UnexpectedDidException(did, dataRecord, index, task.RequestParameters!.DataIdentifier,
                            $"Unknown did (0x{(int)did:X4}) in data. Can't parse the rest of the data. This might be the result of wrong length in preceeding did.");
        }

        private UnexpectedDidException CreateExceptionTooFewBytesForDid()
        {
            return new UnexpectedDidException(dataRecord[index], dataRecord, index,
                        task.RequestParameters!.DataIdentifier,
                         "Too few bytes left to interpret any more dids. This might be the result of wrong length in preceeding did.");
        }
    }
}
