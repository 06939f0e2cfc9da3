/*
 * Reads parameter values from several nodes in one run and hands them out in batches. A parameter
 * is released only once every node that lists its code has reported it. Setting ParametersToRead
 * builds one ReadValuesFromMidTask per mid, prepares that mid's cache on the shared service, and
 * records in midsPerCode which mids hold each code. PopItems drains each child's new values into
 * inProgress and crosses the child's mid off midsPerCode for those codes, then returns only the
 * parameters whose code has no mids left. GetResult collects the children's final values and
 * fingerprints once the set has completed, and GetProgress averages the children's progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.ApciWrapper;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Tea2.DataSource;
using Torronix.ApciPlus.Tea2.ValueRecord;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Utilities;
using Progress = Torronix.ApciPlus.Architecture.Tasks.Progress;

namespace Torronix.ApciPlus.Tea2.Tasks
{
    /// <summary>
    /// This class is used to read parameter values from nodes given as a ParameterList 
    /// from Tea2Api. The parameters are grouped by the mid of the nodes and a
    /// ReadValuesFromMidTask is added for each mid to read the parameter
    /// values from each node for that mid.
    /// </summary>
    internal class ReadValuesTask : SequentialTaskSet
    {
        ParameterPropertiesData parametersToRead;
        ComProps comProps;
        IApciService service;
        /// <summary>
        /// Defaults to true, but the constructor always overwrites it. The ParametersToRead setter
        /// uses it to decide whether each mid's cache is set up or freed.
        /// </summary>
        bool useParameterCache = true;
        readonly IGlobalData globalData;
        private readonly bool abortOnError;
        /// <summary>
        /// Maps each parameter code to the mids that list it and have not yet returned it. PopItems
        /// removes a mid when that mid's task reports the code, and a code with an empty list is
        /// ready to release.
        /// </summary>
        private readonly Dictionary<string, List<byte>> midsPerCode = new Dictionary<string, List<byte>>();
        /// <summary>
        /// Holds parameters already popped from a child but held back because another mid that
        /// lists the same code has not yet reported it. They are keyed by the mid that read them.
        /// </summary>
        private readonly Dictionary<byte, List<Tea2Parameter>> inProgress = new Dictionary<byte, List<Tea2Parameter>>();

        public ParameterPropertiesData ParametersToRead
        {
            get
            {
                return parametersToRead;
            }
            set
            {
                // The service and comProps used below are set in the constructor. Assigning a new
                // list clears the previous child tasks, so each mid gets one read task per
                // assignment.
                parametersToRead = value;
                if (Tasks.Count > 0)
                {
                    Tasks.Clear();
                }
                foreach (var pair in parametersToRead.ParameterProperties)
                {
                    byte mid = pair.Key;
                    Dictionary<string, ParameterData> parameters = pair.Value;
                    Add(new ReadValuesFromMidTask(mid, service, comProps, parameters, globalData, abortOnError, Priority));
                    // With caching on, each mid's cache is emptied before its mode and properties
                    // are set, so the read for this assignment starts from an empty cache. With
                    // caching off, the cache is freed instead. Either way this happens here, when
                    // the child is only queued and has not yet run.
                    if (useParameterCache)
                    {
                        service.ClearCache(mid);
                        service.SetCacheMode(mid, 1);
                        service.SetCacheProperties(mid, new CacheProperties { uchMethod = 0, uchFrameSize = 21 });
                    }
                    else
                    {
                        service.FreeCache(mid);
                    }
                    foreach (string code in parameters.Keys)
                    {
                        if (!midsPerCode.TryGetValue(code, out List<byte> mids))
                        {
                            mids = new List<byte>();
                            midsPerCode.Add(code, mids);
                        }
                        // A code is recorded once per mid, so a single report from that mid is
                        // enough to cross it off.
                        if (!mids.Contains(mid))
                        {
                            mids.Add(mid);
                        }
                    }
                }
            }
        }

        internal ReadValuesTask(IConnection connection, IGlobalData globalData, bool abortOnError, bool useParameterCache, int priority) : base(priority)
        {
            this.globalData = globalData;
            this.abortOnError = abortOnError;
            this.useParameterCache = useParameterCache;
            // When the connection's settings are not SaeJ1587Settings, the as-cast and the ?.
            // chain both yield null, and the default SaeJ1587 timing is used.
            comProps = (connection.Settings.CommunicationSettings as SaeJ1587Settings)?.TimingSettings.comProps
                    ?? SaeJ1587Timing.Default.comProps;
            service = Tea2PlusContext.CommunicationBroker.GetApciCommunication(connection);
        }

        public override object PopProgressItems()
        {
            // Progress items are the parameters PopItems releases, so each call hands out only
            // what has become complete since the previous call.
            return PopItems();
        }

        public Dictionary<byte, List<Tea2Parameter>> PopItems()
        {
            foreach (var task in TasksOfType<ReadValuesFromMidTask>())
            {
                List<Tea2Parameter> ret = task.PopItems();
                byte mid = task.mid;
                if (ret.Count > 0)
                {
                    // New values are appended to whatever this mid already holds. Then the mid is
                    // crossed off for every code it just returned.
                    if (inProgress.TryGetValue(mid, out var list))
                        list.AddRange(ret);
                    else
                        inProgress[mid] = ret;
                    foreach (var key in ret.Select(p => p.Id.Code))
                    {
                        midsPerCode[key].Remove(mid);
                    }
                }
            }
            Dictionary<byte, List<Tea2Parameter>> ret1 = new Dictionary<byte, List<Tea2Parameter>>();
            // Iterates over a copy of inProgress with copied lists, because released parameters
            // are removed from inProgress[mid] inside the loop. Removing them from the live lists
            // while enumerating those lists would throw.
            foreach (var pair in inProgress.ToDictionary(p => p.Key, p => p.Value.ToList()))
            {
                byte mid = pair.Key;
                foreach (Tea2Parameter param in pair.Value)
                {
                    //parameters which were found in this mid
                    string code = param.Id.Code;
                    // Example: code "A" listed for mids 128 and 136 starts as [128, 136]. When 128
                    // reports it, A waits in inProgress[128] with [136] left. When 136 reports it,
                    // the list is empty and both copies are returned in the same call, each under
                    // its own mid.
                    if (midsPerCode[code].Count == 0)
                    {
                        inProgress[mid].Remove(param);
                        if (ret1.TryGetValue(mid, out var list))
                            list.Add(param);
                        else
                        {
                            ret1[mid] = new List<Tea2Parameter> { param };
                        }
                    }
                }
            }
            return ret1;
        }
        public Dictionary<byte, Pair<List<Tea2Parameter>, List<Fingerprint>>> GetResult(List<ParameterException> errors)
        {
            Dictionary<byte, Pair<List<Tea2Parameter>, List<Fingerprint>>> resultParams = new Dictionary<byte, Pair<List<Tea2Parameter>, List<Fingerprint>>>();
            
            // Returns an empty dictionary unless the whole set has completed. Otherwise there is
            // one entry per mid task, and every child appends its errors to the caller's list.
            // Each mid appears once, because the children were created from the keys of a
            // dictionary.
            if (State == TaskState.Completed)
            {
                foreach (var task in Tasks)
                {
                    if (task is ReadValuesFromMidTask midTask)
                    {
                        List<Tea2Parameter> myparams;
                        List<Fingerprint> myfp;
                        myparams = midTask.GetResult(errors, out myfp);
                        resultParams.Add(midTask.mid, new Pair<List<Tea2Parameter>, List<Fingerprint>>(myparams, myfp));
                    }
                }
            }
            return resultParams;
        }

        public override Progress GetProgress()
        {
            if (Tasks.Count == 0)
            {
                return new Progress(0);
            }
            // Each child carries an equal share: two children at 100 and 50 give 0.5*100 + 0.5*50
            // = 75. The sum is truncated to an int.
            double onePrcentagePerTask = (1.0 / Tasks.Count);
            double total = 0;
            foreach (var task in Tasks)
            {
                total += onePrcentagePerTask * task.GetProgress().Percentage;
            }

            return new Progress((int)total);
        }
    }
}
