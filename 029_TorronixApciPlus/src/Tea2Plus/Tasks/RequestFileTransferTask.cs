/*
 * Sends a file transfer request to the ECU and checks the ECU's positive response. The constructor
 * stores the transfer description. ExecuteRequest packs it into request parameters, with the
 * address built from sa, ta and taType. HandleConfirm checks that the response echoes the
 * requested mode of operation and data format identifier. Only when both match does it record the
 * maximum block length, which callers read through MaxBlockLength after the task has succeeded.
 */
using System;
using Torronix.ApciPlus.Architecture.Sessions;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.RequestFileTransfer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;
using System.Text;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using RequestFileTransfer = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.RequestFileTransfer;
namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    internal class RequestFileTransferTask : ServiceTask
    {
        private readonly ModeOfOperation modeOfOperation;
        private readonly string filePathAndName;
        private readonly byte dataFormatIdentifier;
        private readonly ulong fileSizeUnCompressed;
        private readonly ulong fileSizeCompressed;
        /// <summary>
        /// Stays 1 until a confirm passes both echo checks in HandleConfirm, so a failed or
        /// unconfirmed task still reports 1.
        /// </summary>
        private ulong maxBlockLength = 1;

        internal RequestFileTransferTask(IApplicationLayerProvider provider, ushort ta, TAType taType, ModeOfOperation modeOfOperation, string filePathAndName, byte dataFormatIdentifier, ulong fileSizeUnCompressed, ulong fileSizeCompressed, int priority)
            : base(provider, 0x38, ta, taType, false, priority)
        {
            this.modeOfOperation = modeOfOperation;
            this.filePathAndName = filePathAndName;
            this.dataFormatIdentifier = dataFormatIdentifier;
            this.fileSizeUnCompressed = fileSizeUnCompressed;
            this.fileSizeCompressed = fileSizeCompressed;
        }
    
        protected override string LocalToString(int nestingLevel)
        {
            return string.Format("{0}, ModeOfOperation={1}, FilePathAndName={2}, DataFormatIdentifier={3}, FileSizeUnCompressed={4}, FileSizeCompressed={5}", base.LocalToString(nestingLevel), modeOfOperation, filePathAndName, dataFormatIdentifier, fileSizeUnCompressed, fileSizeCompressed);
        }

        protected override void ExecuteRequest()
        {
            RequestFileTransfer.RequestParams parameters = new RequestFileTransfer.RequestParams()
            {
                AddressInfo = new AI(sa, ta, taType),
                ModeOfOperation = (byte)modeOfOperation,
                FilePathAndName = Encoding.ASCII.GetBytes(filePathAndName),
                DataFormatIdentifier = dataFormatIdentifier,
                FileSizeParameterLength = 8,
                FileSizeUnCompressed = fileSizeUnCompressed,
                FileSizeCompressed = fileSizeCompressed
            };
            AppLayer.RequestFileTransfer.Request(parameters, this.BeforeSendingRequest);
        }

        internal ulong MaxBlockLength
        {
            get { return this.maxBlockLength; }
        }

        protected override bool HandleConfirm(BaseConfirmParams parameters)
        {
            // A confirm of any other type concludes the task with a generic exception and reports
            // failure.
            var requestConfirm = parameters as RequestFileTransfer.ConfirmParams;
            if (requestConfirm == null)
            {
                Conclude(new Exception("Should not occur."));
                return false;
            }
            // The response echoes the mode of operation. A different value concludes the task with
            // a logged mismatch exception, and maxBlockLength keeps its current value.
            if (requestConfirm.ModeOfOperation != (byte)modeOfOperation)
            {
                Conclude(Log.Error(new ModeOfOperationMismatchException(modeOfOperation, (ModeOfOperation)requestConfirm.ModeOfOperation)));
                return false;
            }
            if (requestConfirm.DataFormatIdentifier != dataFormatIdentifier)
            {
                Conclude(Log.Error(new DataFormatIdentifierMismatchException(modeOfOperation, dataFormatIdentifier, requestConfirm.DataFormatIdentifier)));
                return false;
            }

            // Reached only when both echoes match; this is the value MaxBlockLength returns
            // afterwards.
            maxBlockLength = requestConfirm.MaxNumberOfBlockLength;

            return true;
        }

        private static readonly PrivateLog Log = new PrivateLog(typeof(RequestFileTransferTask));
    }
}
