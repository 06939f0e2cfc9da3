/*
 * Handles requests to change the block size or STmin parameter. Request checks the addressing type
 * on the caller's thread, then hands the work to a thread-pool task. That task validates the
 * parameter, delegates the change to the flow-control handler and reports the result through
 * Confirm. Confirm therefore fires on another thread, possibly after Request has returned, and a
 * request that fails validation never reaches the flow-control handler.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.Rp1210
{
    internal class ParameterHandler : IChangeParameter
    {
        private readonly IChangeFlowControl flowControlHandler;

        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(ParameterHandler)));

        internal ParameterHandler(IChangeFlowControl flowControl)
        {
            Check.Require(log, flowControl != null, "flowControl", "A ParameterHandler must have a FlowControlHandler object.");
            flowControlHandler = flowControl;
        }

        #region IChangeParameter Members

        public event ChangeParameter.ConfirmDelegate Confirm;

        public void Request(MessageType messageType, AI ai, Parameter parameter, byte parameterValue)
        {
            if (ai.TAType != TAType.Physical)
            {
                // Non-physical addressing is rejected synchronously with an exception, so no
                // Confirm is raised for it.
                throw new ArgumentException("TAType must be Physical");
            }

            Task.Run(() => HandleRequest(messageType, ai, parameter, parameterValue));
        }

        #endregion IChangeParameter Members

        private void HandleRequest(MessageType messageType, AI ai, Parameter parameter, byte parameterValue)
        {
            // Parameters other than these two are reported as WrongParameter before any value
            // check.
            if (parameter != Parameter.BlockSize && parameter != Parameter.SeparationTimeMin)
            {
                ReportResult(messageType, ai, parameter, ResultChangeParameter.WrongParameter);
                return;
            }

            // Only STmin values are range-checked; any block size byte from 0 to 255 goes to the
            // handler.
            if (parameter == Parameter.SeparationTimeMin && !ValidateSeparationTimeMinValue(parameterValue))
            {
                ReportResult(messageType, ai, parameter, ResultChangeParameter.WrongValue);
                return;
            }

            ResultChangeParameter result = flowControlHandler.Change(messageType, ai, parameter, parameterValue);
            ReportResult(messageType, ai, parameter, result);
        }

        /// <summary>
        /// Returns true for 0x00 to 0x7F and 0xF1 to 0xF9; for example 0x7F and 0xF5 pass while
        /// 0x80 and 0xFA fail.
        /// </summary>
        [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1119:StatementMustNotUseUnnecessaryParenthesis", Justification = "Reviewed. Suppression is OK here.")]
        private bool ValidateSeparationTimeMinValue(byte value)
        {
            // Parameter with value higher than 7F and lower than F1 are reserved.
            if ((value <= 0x7F) ||
                (value >= 0xF1 && value <= 0xF9))
            {
                return true;
            }

            return false;
        }

        private void ReportResult(MessageType messageType, AI ai, Parameter parameter, ResultChangeParameter result)
        {
            Confirm?.Invoke(messageType, ai, parameter, result);
        }
    }
}
