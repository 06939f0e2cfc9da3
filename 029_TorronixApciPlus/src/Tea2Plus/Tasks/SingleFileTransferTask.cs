/*
 * Sends one tester file to the node in order: a file-transfer request in ReplaceFile mode, a block
 * transfer that pulls data through Read, a transfer exit, a short settle pause, then closing the
 * local file. The maximum block length granted by the request is copied into the block task on the
 * first Execute after the request completes. The file opens on the first Read and is closed by the
 * final step or by Dispose.
 */
using System.IO;
using System.Linq;
using Torronix.ApciPlus.Architecture.Commands.FileTransfer;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    internal class SingleFileTransferTask : SequentialTaskSet
    {
        public IFileTransferEntity Entity { get; }

        private readonly IApplicationLayerProvider provider;
        private readonly Tea2PlusNode node;
        private readonly RequestFileTransferTask requestFileTransferTask;
        private readonly BlockTransferTask blockTransferTask;

        private FileStream stream;

        public ulong BytesToTransfer { get; }

        private bool isMaxBlockSizeUpdated;
        /// <summary>
        /// Per its name, this is in microseconds, which makes 50 ms.
        /// </summary>
        private const ulong TransferExitSettleDelayUs = 50000;

        public SingleFileTransferTask(
            IApplicationLayerProvider provider,
            Tea2PlusNode node,
            IFileTransferEntity entity,
            ulong fileSize,
            int priority) : base(priority)
        {
            this.provider = provider;
            this.node = node;
            Entity = entity;
            BytesToTransfer = fileSize;

            // The size measured by the caller at construction is sent with the request, not
            // re-read from disk.
            requestFileTransferTask = new RequestFileTransferTask(this.provider, Ta, TAType.Physical, ModeOfOperation.ReplaceFile, entity.ServerFilePath, 0, fileSize, fileSize, priority);
            Add(requestFileTransferTask);
            blockTransferTask = new BlockTransferTask(provider, Ta, TAType.Physical, Read, priority);
            Add(blockTransferTask);
            var transferExitTask = new RequestTransferExitTask(provider, Ta, TAType.Physical, priority);
            Add(transferExitTask);
            Add(new Sleeper(TransferExitSettleDelayUs, priority));

            Add(new Cliff(this, CleanUp));
        }

        private void CleanUp()
        {
            CloseFile();
        }

        public override void Execute()
        {
            // Checked on every Execute, but the flag limits the copy to once. Because the request
            // precedes the block transfer in the sequence, the granted length is set once the
            // request has completed.
            if (!isMaxBlockSizeUpdated && requestFileTransferTask.State == TaskState.Completed)
            {
                blockTransferTask.MaxBlockLength = requestFileTransferTask.MaxBlockLength;
                isMaxBlockSizeUpdated = true;
            }

            base.Execute();
        }

        public byte[] Read(int maxNoOfBytes)
        {
            if (stream == null)
            {
                // Opened lazily on the first block request and kept open across later calls.
                stream = File.OpenRead(Entity.TesterFilePath!);
            }
            var buffer = new byte[maxNoOfBytes];
            // Stream.Read may return fewer bytes than asked. For example, asking for 4096 with
            // 1000 bytes left yields a 1000-byte array, and at end of file an empty one.
            var fileWordCount = stream.Read(buffer, 0, maxNoOfBytes);
            return buffer.Take(fileWordCount).ToArray();
        }

        private ushort Ta
        {
            get
            {
                return node.Id.PhysicalAddress;
            }
        }

        public ulong Transfered
        {
            get
            {
                return blockTransferTask.Transfered;
            }
        }

        public override void Dispose()
        {
            CloseFile();
            base.Dispose();
        }

        private void CloseFile()
        {
            if (stream != null)
            {
                // Reset to null so the final step and Dispose can both call this.
                stream.Close();
                stream = null;
            }
        }
    }
}
