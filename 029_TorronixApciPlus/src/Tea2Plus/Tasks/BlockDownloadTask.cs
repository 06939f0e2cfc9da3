/*
 * Downloads one memory block as a fixed sequence. A request-download step announces address, size
 * and format. A block-transfer step streams the data from the read delegate in chunks, and a
 * transfer-exit step closes the transfer. AfterTransferExit then gathers the timing and per-chunk
 * figures into a BlockTransferStatistics. Execute passes the block length granted by the
 * request-download step to the transfer step once that step has completed.
 */
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Tea2Plus.Statistics;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    internal class BlockDownloadTask : SequentialTaskSet
    {
        /// <summary>
        /// Ensures the block-length hand-over happens at most once.
        /// </summary>
        private bool isMaxBlockSizeUpdated;

        private readonly RequestDownloadTask requestDownloadTask;
        private readonly BlockTransferTask blockTransferTask;

        private Stopwatch stopwatch;

        private BlockTransferStatistics statistics;

        internal BlockDownloadTask(IApplicationLayerProvider provider, ushort ta, TAType taType,
            byte dataFormatIdentifier, byte memoryIdentifier, uint address, ulong uncompressedSize, ReadDelegate read, int priority)
            : base(priority)
        {
            this.requestDownloadTask = new RequestDownloadTask(provider, ta, taType,
                dataFormatIdentifier, memoryIdentifier, address, uncompressedSize, priority);
            this.Tasks.Add(this.requestDownloadTask);
            this.blockTransferTask = new BlockTransferTask(provider, ta, taType, read, priority);
            this.Tasks.Add(this.blockTransferTask);
            RequestTransferExitTask requestTransferExitTask = new RequestTransferExitTask(provider, ta, taType, priority);
            this.Tasks.Add(requestTransferExitTask);
            // Runs after transfer exit. Until then Statistics is null.
            this.Tasks.Add(new Cliff<RequestTransferExitTask>(requestTransferExitTask, AfterTransferExit));
        }

        private void AfterTransferExit(RequestTransferExitTask task)
        {
            this.statistics = new BlockTransferStatistics(
                this.stopwatch.Ticks, this.blockTransferTask.Statistics,
                this.requestDownloadTask.MemoryIdentifier, this.requestDownloadTask.Address, this.Transfered);
        }

        /// <summary>
        /// Counts only completed chunks. The value is narrowed from ulong to uint, so totals above
        /// uint.MaxValue wrap.
        /// </summary>
        internal uint Transfered { get { return (uint)this.blockTransferTask.Transfered; } }
        internal BlockTransferStatistics Statistics { get { return this.statistics; } }

        public override void Execute()
        {
            // Created on the first Execute rather than in the constructor. AfterTransferExit reads
            // its Ticks.
            this.stopwatch ??= new Stopwatch();

            if (this.isMaxBlockSizeUpdated == false)
            {
                // Copied before base.Execute so the transfer step sizes its chunks from the
                // granted length instead of its default of 1.
                if (this.requestDownloadTask.State == TaskState.Completed)
                {
                    this.blockTransferTask.MaxBlockLength = requestDownloadTask.MaxBlockLength;
                    this.isMaxBlockSizeUpdated = true;
                }
            }
            base.Execute();
        }
    }
}
