using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    /// <summary>
    /// ISO 14229-1: 0x19 Read Diagnostic Trouble Code Information
    /// Report Supported Dtc.
    /// </summary>
    internal class ReportSupportedDtc : ReportDtcTask
    {
        /// <summary>
        /// Constructor without feedback.
        /// </summary>
        /// <param name="appLayer"></param>
        /// <param name="sa"></param>
        /// <param name="ta"></param>
        /// <param name="taType"></param>
        /// <param name="priority">Lower number means higher priority. See the <see cref="TaskPriority"/> class.</param>
        internal ReportSupportedDtc(IDiagnosticServices appLayer, ushort sa, ushort ta, TAType taType, int priority)
            : base(appLayer, CreateParameters(sa, ta, taType), priority)
        {
        }

        /// <summary>
        /// Constructor with feedback.
        /// </summary>
        /// <param name="appLayer"></param>
        /// <param name="sa"></param>
        /// <param name="ta"></param>
        /// <param name="taType"></param>
        /// <param name="feedback"></param>
        /// <param name="priority">Lower number means higher priority. See the <see cref="TaskPriority"/> class.</param>
        internal ReportSupportedDtc(IDiagnosticServices appLayer, byte sa, byte ta, TAType taType, System.Action<Torronix.ApciPlus.Architecture.Tasks.ITask> feedback, int priority)
            : base(appLayer, CreateParameters(sa, ta, taType), feedback, priority)
        {
        }

        /// <summary>
        /// Create parameters.
        /// </summary>
        /// <param name="sa"></param>
        /// <param name="ta"></param>
        /// <param name="taType"></param>
        internal static RequestSupportedDTC CreateParameters(ushort sa, ushort ta, TAType taType)
        {
            // The request carries only address info; the supported-DTC report takes no status
            // mask.
            RequestSupportedDTC parameters = new RequestSupportedDTC
            {
                AddressInfo = new AI(sa, ta, taType)
            };
            return parameters;
        }
    }
}
