/*
 * Reads one numeric parameter through its ParameterStruct as a task and reports it to the parent,
 * along with a fingerprint when the read returns a valid one. The service fills a source address
 * and a raw fingerprint by reference. The value goes into an AddressParameter, and failures become
 * a ParameterException that GetResult rethrows.
 */
using System;
using Torronix.ApciPlus.Architecture.Tasks;
using Task = Torronix.ApciPlus.Architecture.Tasks.Task;
using Torronix.ApciPlus.ApciWrapper;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.Tea2.DataSource;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Tea2.ValueRecord;
using Torronix.ApciPlus.Architecture.Entities;
using Progress = Torronix.ApciPlus.Architecture.Tasks.Progress;

namespace Torronix.ApciPlus.Tea2.Tasks
{
    /// <summary>
    /// Class for obtaining numeric parameter by task
    /// </summary>
    class ReadNumericValueTask : Task
    {
        private readonly IApciService service;
        private readonly ComProps comProps;
        private readonly string pCode;
        private readonly ParameterData pData;
        private readonly IGlobalData globalData;
        private readonly IReportParameter parent;
        private Tea2Parameter parameter;
        public ReadNumericValueTask(IApciService service, ComProps comProps, string pCode, ParameterData pData, IGlobalData globalData, IReportParameter parent,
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
            // Both locals start empty and are filled by the read through ref parameters.
            uint sourceAdr = 0;
            ApciWrapper.Apci.Fingerprint fingerprint = new ApciWrapper.Apci.Fingerprint();
            try
            {
                // Unlike the PID and PPID reads, no Mid is passed; the ParameterStruct alone
                // describes what to read.
                double[] o = service.ReadNumericParameter(pData.ParameterBinding.ParameterStruct, comProps, ref sourceAdr, ref fingerprint);
                parameter = new AddressParameter(pCode, pData.ParameterBinding, pData.Caption, pData.Description, globalData);
                parameter.SetValue(o);
                // A valid raw fingerprint is wrapped as an EEPROM fingerprint for the parameter's
                // area number. Otherwise the parameter is reported with no fingerprint.
                if (Fingerprint.IsVaidApciFingerprint(fingerprint))
                    parent.Add(parameter, new Fingerprint(fingerprint, FingerprintType.EEPROM,
                        parameter.ParameterBinding.ParameterStruct.bAreaNumber));
                else
                    parent.Add(parameter);
                Set(TaskState.Completed);
            }
            catch (Exception ex)
            {
                // The error still names the node by the binding tuple's Mid, even though the read
                // itself did not use it.
                Set(new ParameterException(new Tea2NodeId(pData.ParameterBinding.MidMswDst1Tuple.Mid), new Tea2ParameterId(pCode), ex));
            }
        }

        public override Progress GetProgress()
        {
            // 0 until the task completes or fails, then 100.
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
