/*
 * Wraps per-entity file transfer outcomes. Each FileTransferEntityResult pairs an entity with the
 * exception it produced, or null if it produced none. FileTransferResults holds a list of these
 * through GenericResults and refuses to fill a vehicle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.Commands.FileTransfer;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Results
{
    internal class FileTransferEntityResult : IFileTransferEntityResult
    {
        public FileTransferEntityResult(IFileTransferEntity fileTransferEntity, Exception error)
        {
            FileTransferEntity = fileTransferEntity;
            Error = error;
        }

        public IFileTransferEntity FileTransferEntity { get; }

        public Exception Error { get; }
    }

    internal class FileTransferResults : GenericResults<IFileTransferEntityResult>, IFileTransferResults
    {
        public FileTransferResults(IList<IFileTransferEntityResult> results) : base(results)
        {
        }

        /// <summary>
        /// Calling Fill always throws NotSupportedException, and the Obsolete attribute warns any
        /// caller at build time.
        /// </summary>
        [Obsolete("Not Supported,Implemented due to Interface")]
        public void Fill(IVehicle vehicle)
        {
            throw new NotSupportedException("Not Supported,Implemented due to Interface");
        }
    }
}
