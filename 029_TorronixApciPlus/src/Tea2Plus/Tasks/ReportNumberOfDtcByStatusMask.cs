using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    /// <summary>
    /// ISO 14229-1: 0x19 Read Diagnostic Trouble Code Information
    /// Report Number of Dtc By Status Mask.
    /// 
    /// Test info (VIDA with VCADS pro and Peak).
    ///  SA 0xFE, TA 0xF1, 0xFE returns DTC's for TCM.
    ///  SA 0xFE, TA 0xD8, 0xFE returns DTC's for EMS.
    ///  SA 0xF1, TA 0xD8, 0xF1 works fine. Same here 0xF1 returns DTC's for TCM.
    ///  
    ///  SA 0xF1, TA 0xFF(Tester Present), 0xF1, using diagnostic projection. Returns an error. There is no facility for tester present.
    /// </summary>
    internal class ReportNumberOfDtcByStatusMask : ReportNumberOfDtcTask
    {
        /// <summary>
        /// Constructor without feedback.
        /// </summary>
        /// <param name="appLayer"></param>
        /// <param name="sa"></param>
        /// <param name="ta"></param>
        /// <param name="taType"></param>
        /// <param name="statusMask"></param>
        /// <param name="priority">Lower number means higher priority. See the <see cref="TaskPriority"/> class.</param>
        internal ReportNumberOfDtcByStatusMask(IDiagnosticServices appLayer, ushort sa, ushort ta, TAType taType, DtcStatusByte statusMask, int priority)
            : base(appLayer, CreateParameters(sa, ta, taType, statusMask), priority)
        {
        }

        /// <summary>
        /// Constructor with feedback.
        /// </summary>
        /// <param name="appLayer"></param>
        /// <param name="sa"></param>
        /// <param name="ta"></param>
        /// <param name="taType"></param>
        /// <param name="statusMask"></param>
        /// <param name="feedback"></param>
        /// <param name="priority">Lower number means higher priority. See the <see cref="TaskPriority"/> class.</param>
        internal ReportNumberOfDtcByStatusMask(IDiagnosticServices appLayer, byte sa, byte ta, TAType taType, DtcStatusByte statusMask, System.Action<Torronix.ApciPlus.Architecture.Tasks.ITask> feedback, int priority)
            : base(appLayer, CreateParameters(sa, ta, taType, statusMask), feedback, priority)
        {
        }

        /// <summary>
        /// Create parameters.
        /// </summary>
        /// <param name="sa"></param>
        /// <param name="ta"></param>
        /// <param name="taType"></param>
        /// <param name="statusMask"></param>
        internal static RequestNumberOfDTCByStatusMask CreateParameters(ushort sa, ushort ta, TAType taType, DtcStatusByte statusMask)
        {
            // The request carries only the address info and the status mask; the ECU answers with
            // the count of DTCs matching that mask.
            RequestNumberOfDTCByStatusMask parameters = new RequestNumberOfDTCByStatusMask
            {
                AddressInfo = new AI(sa, ta, taType),
                DTCStatusMask = statusMask
            };
            return parameters;
        }
    }
}
