/*
 * Reads one string parameter through its ParameterStruct as a task and passes it to the parent,
 * with a fingerprint attached when the read returns a valid one. The read also fills a source
 * address and a raw fingerprint by reference. The string goes into an AddressParameter, and any
 * failure becomes a ParameterException that GetResult rethrows.
 */
using System;
using Torronix.ApciPlus.Architecture.Tasks;
using Task = Torronix.ApciPlus.Architecture.Tasks.Task;
using Torronix.ApciPlus.Tea2.DataSource;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.ApciWrapper;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Tea2.ValueRecord;
using Torronix.ApciPlus.Architecture.Entities;
using Progress = Torronix.ApciPlus.Architecture.Tasks.Progress;

namespace Torronix.ApciPlus.Tea2.Tasks
{
    /// <summary>
    /// Class for obtaining string parameter by task
    /// </summary>
    class ReadStringValueTask : Task
    {

        private readonly IApciService service;
        private readonly ComProps comProps;
        private readonly string pCode;
        private readonly ParameterData pData;
        private readonly IGlobalData globalData;
        private readonly IReportParameter parent;
        private Tea2Parameter parameter;

        public ReadStringValueTask(IApciService service, ComProps comProps, string pCode, ParameterData pData, IGlobalData globalData, IReportParameter parent,
            int priority) : base(priority)
        {
            this.service = service;
            this.comProps = comProps;
            this.pCode = pCode;
            this.pData = pData;
            this.globalData = globalData;
            this.parent = parent;
        }
        public override void Execute()
        {
            // Filled by the read through ref parameters, so both start empty here.
            uint sourceAdr = 0;
            ApciWrapper.Apci.Fingerprint fingerprint = new ApciWrapper.Apci.Fingerprint();
            try
            {
                // Only the ParameterStruct selects what to read; no Mid is passed, unlike the PID
                // and PPID reads.
                string stringValue = service.ReadStringParameter(pData.ParameterBinding.ParameterStruct, comProps, ref sourceAdr, ref fingerprint);
                parameter = new AddressParameter(pCode, pData.ParameterBinding, pData.Caption, pData.Description, globalData);
                parameter.SetValue(stringValue);
                // When the raw fingerprint is valid, it is wrapped as an EEPROM fingerprint for
                // the parameter's area number and reported with the parameter. Otherwise only the
                // parameter is reported.
                if (Fingerprint.IsVaidApciFingerprint(fingerprint))
                    parent.Add(parameter, new Fingerprint(fingerprint, FingerprintType.EEPROM,
                        parameter.ParameterBinding.ParameterStruct.bAreaNumber));
                else
                    parent.Add(parameter);
                Set(TaskState.Completed);
            }
            catch (Exception ex)
            {
                // The node in the error comes from the binding tuple's Mid, even though the read
                // did not use it.
                Set(new ParameterException(new Tea2NodeId(pData.ParameterBinding.MidMswDst1Tuple.Mid), new Tea2ParameterId(pCode), ex));
            }
        }

        public override Progress GetProgress()
        {
            // Reports 0 until the task completes or fails, then 100.
            return new Progress(State == TaskState.Completed || State == TaskState.Failed ? 100 : 0);
        }

        public Tea2Parameter GetResult()
        {
            if (Exception != null)
                throw Exception;
            // Null if Execute has not run yet.
            return parameter;
        }
    }
}
