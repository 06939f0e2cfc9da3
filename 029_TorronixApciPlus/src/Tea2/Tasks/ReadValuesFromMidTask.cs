/*
 * Reads every parameter described for one node by running one read task per entry in sequence. It
 * is also the collector those tasks report into. The constructor picks the task type from the
 * binding: address, PID or PPID structure, each split into a string or numeric read by its format
 * byte. Reported parameters go into a result list that is never cleared and an unpopped list that
 * PopItems drains, and distinct fingerprints are kept by Identificator. GetResult hands out these
 * lists along with the children's ParameterExceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.ApciWrapper;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Tea2.DataSource;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2.ValueRecord;
using Torronix.ApciPlus.Error;
using Progress = Torronix.ApciPlus.Architecture.Tasks.Progress;

namespace Torronix.ApciPlus.Tea2.Tasks
{
    /// <summary>
    /// Class for obtaining parameters by MID
    /// </summary>
    class ReadValuesFromMidTask : SequentialTaskSet, IReportParameter
    {
        private readonly Dictionary<string, ParameterData> pData;
        /// <summary>
        /// Parameters reported since the last PopItems call.
        /// </summary>
        List<Tea2Parameter> unpopped = new List<Tea2Parameter>();
        /// <summary>
        /// Every reported parameter, in report order; never cleared.
        /// </summary>
        List<Tea2Parameter> result = new List<Tea2Parameter>();
        /// <summary>
        /// Holds at most one fingerprint per Identificator; the first one reported is kept.
        /// </summary>
        List<Fingerprint> fingerprints = new List<Fingerprint>();

        private readonly IGlobalData globalData;

        /// <summary>
        /// Supplied by the caller; the constructor only stores it.
        /// </summary>
        public readonly byte mid;

        private readonly bool abortOnError;

        public ReadValuesFromMidTask(byte mid, IApciService service, ComProps comProps, Dictionary<string, ParameterData> pData, IGlobalData globalData,
            bool abortOnError, int priority) : base(priority)
        {
            this.mid = mid;
            this.pData = pData;
            this.globalData = globalData;
            this.abortOnError = abortOnError;
            // Each entry yields at most one child. ParameterStruct is checked first, then
            // PidStruct, then PpidStruct, so a binding with both ParameterStruct and PidStruct is
            // read only through the address path. An entry with none of the three gets no task and
            // is missing from the result.
            foreach (KeyValuePair<string, ParameterData> p in pData)
            {
                if (p.Value.ParameterBinding.ParameterStruct != null)
                {
                    // Format 1 selects the string read; any other value selects the numeric read.
                    if (p.Value.ParameterBinding.ParameterStruct.bFormat == 1)
                    {
                        // Each child gets this set as its IReportParameter, so successful reads
                        // land in unpopped and result. The Shield predicate returns true exactly
                        // when abortOnError is false.
                        Shield<ReadStringValueTask> task = new Shield<ReadStringValueTask>(
                            new ReadStringValueTask(service, comProps, p.Key, p.Value, globalData, this, priority),
                            x => !this.abortOnError);
                        Add(task);
                    }
                    else
                    {
                        Shield<ReadNumericValueTask> task = new Shield<ReadNumericValueTask>(
                            new ReadNumericValueTask(service, comProps, p.Key, p.Value, globalData, this, priority),
                            x => !this.abortOnError);
                        Add(task);
                    }
                }
                else if (p.Value.ParameterBinding.PidStruct != null)
                {
                    if (p.Value.ParameterBinding.PidStruct.bFormat == 1)
                    {
                        Shield<ReadStringPidTask> task = new Shield<ReadStringPidTask>(
                            new ReadStringPidTask(service, comProps, p.Key, p.Value, globalData, this, priority),
                             x => !this.abortOnError);
                        Add(task);
                    }
                    else
                    {
                        Shield<ReadNumericPidTask> task = new Shield<ReadNumericPidTask>(
                            new ReadNumericPidTask(service, comProps, p.Key, p.Value, globalData, this, priority),
                            x => !this.abortOnError);
                        Add(task);
                    }
                }
                else if (p.Value.ParameterBinding.PpidStruct != null)
                {
                    // PpidStruct exposes its format as BFormat rather than bFormat.
                    if (p.Value.ParameterBinding.PpidStruct.BFormat == 1)
                    {
                        Shield<ReadStringPpidTask> task = new Shield<ReadStringPpidTask>(
                           new ReadStringPpidTask(service, comProps, p.Key, p.Value, globalData, this, priority),
                            x => !this.abortOnError);
                        Add(task);
                    }
                    else
                    {
                        Shield<ReadNumericPpidTask> task = new Shield<ReadNumericPpidTask>(
                            new ReadNumericPpidTask(service, comProps, p.Key, p.Value, globalData, this, priority),
                            x => !this.abortOnError);
                        Add(task);
                    }
                }
              
            }
        }

        public void Add(Tea2Parameter parameter)
        {
            // No duplicate check: reporting the same parameter twice lists it twice in both lists.
            unpopped.Add(parameter);
            result.Add(parameter);
        }

        public void Add(Tea2Parameter parameter, Fingerprint fingerprint)
        {
            Add(parameter);
            // Example: fingerprints with Identificators A, A, B reported in that order leave two
            // entries, the first A and then B. The parameter itself is added in every case.
            if (!fingerprints.Any(f => f.Identificator == fingerprint.Identificator))
                fingerprints.Add(fingerprint);
        }

        public List<Tea2Parameter> GetResult(List<ParameterException> errors, out List<Fingerprint> fingerprints)
        {
            // Errors are appended to the caller's list, not replacing it, and only tasks whose
            // Exception is a ParameterException contribute. There is no completion check, so an
            // early call returns partial data.
            errors.AddRange(Tasks.Where(t => t.Exception is ParameterException).Select(t => (t.Exception as ParameterException)));
            // The out list and the returned result are the internal lists themselves, so later
            // reports change what the caller holds.
            fingerprints = this.fingerprints;
            return result;
        }

        public override object PopProgressItems()
        {
            return PopItems();
        }

        public List<Tea2Parameter> PopItems()
        {
            // ToList copies before Clear, so the returned list is unaffected. A second call with
            // no new reports returns an empty list.
            List<Tea2Parameter> toReturn = unpopped.ToList();
            unpopped.Clear();
            return toReturn;
        }

        public override Progress GetProgress()
        {
            // Returning early avoids dividing by zero when no entry produced a task.
            if (Tasks.Count == 0)
                return new Progress(0);
            double single = 1 / (double)Tasks.Count;
            double progress = 0;
            foreach (ITask t in Tasks)
                progress += single * t.GetProgress().Percentage;
            return new Progress((int)progress);
        }

    }
}
