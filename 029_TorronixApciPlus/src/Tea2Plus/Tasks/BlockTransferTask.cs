/*
 * Streams a block to the node as a chain of transfer-data requests, one at a time. Each Execute
 * call either starts a new chunk read through the read delegate or re-executes an idle one, and
 * State reports progress from the current chunk. InitTransfer credits the finished chunk's bytes
 * and statistics, sizes the next chunk from the largest message the communication broker allows
 * for MaxBlockLength, and marks the transfer done when the delegate returns no data.
 * TransferDataItems collects the per-chunk statistics for the caller.
 */
using System.Linq;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    internal class BlockTransferTask : SequentialTaskSet
    {
        private readonly IApplicationLayerProvider provider;
        private ushort ta;
        private TAType taType;
        private ReadDelegate read;
        private TransferDataTask transferDataTask;
        private bool isDone;
        private ulong noOfBytesInTransfer;

        internal TransferDataItems Statistics { get; } = new TransferDataItems();
        /// <summary>
        /// Stays 1 until the owner sets the length granted by the node. It feeds the broker's
        /// message-size limit.
        /// </summary>
        internal ulong MaxBlockLength { get; set; } = 1;

        /// <summary>
        /// Placed in each request and then incremented. It starts at 0x01 and, as a byte, goes from
        /// 0xFF to 0x00 in an unchecked context.
        /// </summary>
        private byte sequenceCounter = 0x01;

        private Measurement transferDataMeasurement = new Measurement(-1, -1, -1);

        internal BlockTransferTask(IApplicationLayerProvider provider,
            ushort ta, TAType taType, ReadDelegate read, int priority)
            : base(priority)
        {
            this.provider = provider;
            this.ta = ta;
            this.taType = taType;
            this.read = read;
        }

        /// <summary>
        /// Reports Completed only after the read delegate has run dry. Between chunks it reports
        /// Idle, so the owner keeps calling Execute; during a chunk it mirrors that chunk's state.
        /// </summary>
        public override TaskState State
        {
            get
            {
                if (this.transferDataTask == null || this.transferDataTask.State == TaskState.Completed)
                {
                    if (this.isDone == false)
                    {
                        return TaskState.Idle;
                    }
                    else
                    {
                        return TaskState.Completed;
                    }
                }
                else
                {
                    return this.transferDataTask.State;
                }
            }
        }

        /// <summary>
        /// Any chunk state other than Completed or Idle makes this call do nothing.
        /// </summary>
        public override void Execute()
        {
            if (transferDataTask == null || transferDataTask.State == TaskState.Completed)
            {
                //Check if there is any more data to send.
                if (InitTransfer())
                {
                    transferDataTask.Execute();
                }
            }
            else if (this.transferDataTask.State == TaskState.Idle)
            {
                transferDataTask.Execute();
            }
        }

        internal ulong Transfered { get; private set; }

        /// <summary>
        /// Returns true when a new chunk was queued, and false once no data remains. Example: if
        /// the broker allows 4095 bytes, read is asked for up to 4093.
        /// </summary>
        private bool InitTransfer()
        {
            if (transferDataTask != null && transferDataTask.State == TaskState.Completed)
            {
                this.AddStatistics(transferDataTask);

                // The finished chunk is credited here, at the start of the next call, so the last
                // chunk is counted in the call that finds no more data.
                this.Transfered += noOfBytesInTransfer;
            }

            
            int maxLength = Tea2PlusContext.CommunicationBroker
                .GetMaxPossibleMessageLength(this.provider.ApplicationLayer, MaxBlockLength);

            maxLength -= 2; //Remove the size of service id and sequence counter
            //Don't think this can happen so throw.

            if(maxLength <= 0)
            {
                throw new CommunicationException(CommunicationProblem.MessageDataFormatError, $"Max transfer size reported is {MaxBlockLength}!");
            }


            //Read data from the file
            byte[] transferData = this.read(maxLength);

            // Null or empty data ends the transfer, and no further request is created.
            if (transferData == null || transferData.Length == 0)
            {
                this.isDone = true;
                return false;
            }

            // Only the current chunk is kept in the set.
            this.Tasks.Clear();
            this.transferDataTask = new TransferDataTask(this.provider,
                this.ta, this.taType, this.sequenceCounter++, transferData, this.Priority);
            // The new chunk gets the same WakeUpFcn as this set.
            transferDataTask.WakeUpFcn = this.WakeUpFcn;
            Add(this.transferDataTask);

            noOfBytesInTransfer = (ulong)transferData.Length;

            return true;
        }

        /// <summary>
        /// Chunks whose Statistics is null are not recorded, so Count can be lower than the number
        /// of chunks sent.
        /// </summary>
        private void AddStatistics(TransferDataTask task)
        {
            TransferDataItem item = task.Statistics;

            if (item != null)
            {
                this.Statistics.Add(item);
            }
        }

        private static PrivateLog log = new PrivateLog(typeof(BlockTransferTask));
    }

    /// <summary>
    /// Totals over the recorded chunks. Example: three items with 0, 2 and 1 resends give Count 3,
    /// ServiceResendCount 3 and ServiceCount 6.
    /// </summary>
    internal class TransferDataItems
    {
        internal void Add(TransferDataItem item)
        {
            this.transferDatas.Add(item);
        }

        private readonly System.Collections.Generic.List<TransferDataItem> transferDatas
            = new System.Collections.Generic.List<TransferDataItem>();

        public long Count
        {
            get { return this.transferDatas.Count; }
        }

        public long ServiceCount
        {
            get { return this.transferDatas.Count + this.ServiceResendCount; }
        }

        public long ServiceResendCount
        {
            get { return this.transferDatas.Sum(t => t.NumberOfResends); }
        }

        internal long Ticks
        {
            get { return this.transferDatas.Sum(t => t.TickCount); }
        }
    }

}
