/*
 * Writes a set of data identifiers to one target by turning each queued identifier into its own
 * WriteDataByIdentifierTask and running them one after another. Callers queue identifier/data
 * pairs with AddDataIdentifier, and the first Execute call builds the child tasks from that queue,
 * so identifiers added afterwards get no task. Overall state, idle-task selection and progress all
 * scan the child tasks in order. abortOnFirstFailure decides whether a failed child stops the
 * sequence or is stepped over. PopProgressItems and GetResult let callers read which identifiers
 * finished, while the run goes on and once it ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Checking;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    internal class WriteDataIdentifiersTask : SequentialTaskSet
    {
        private static readonly DoubleLog log = new(typeof(WriteDataIdentifiersTask));

        internal class WriteDataIdentifierResult
        {
            public WriteDataIdentifierResult(ushort did, Exception error, TaskState state)
            {
                Did = did;
                Error = error;
                State = state;
            }

            public ushort Did { get; set; }

            public Exception Error { get; set; }

            public TaskState State { get; set; }
        }

        private const int MaxDataSize = 0xFFF;

        private const int MaxNumOfDidsInRequest = 10;

        private bool abortOnFirstFailure;

        private IDiagnosticServices appLayer;

        private ushort sa;

        private ushort ta;

        private TAType taType;

        /// <summary>
        /// Set by Initiate; until then the set reports Idle and zero progress and has no child
        /// tasks.
        /// </summary>
        private bool isInitiated;

        private List<DIDItem> identifiers = new();

        /// <summary>
        /// Queued identifier with its payload; equality and hash use only the DID, so two items
        /// with the same DID but different data count as equal.
        /// </summary>
        private struct DIDItem : IComparable<DIDItem>, IEquatable<DIDItem>
        {
            public DIDItem(ushort did, byte[] data)
                : this()
            {
                DID = did;
                Data = data;
            }

            public ushort DID { get; private set; }

            public byte[] Data { get; private set; }

            /// <summary>
            /// Orders larger payloads first: for this item with 10 bytes and other with 4, the
            /// result is 4 - 10 = -6, so the 10-byte item sorts before the 4-byte one.
            /// </summary>
            public int CompareTo(DIDItem other)
            {
                return other.Data.Length - Data.Length;
            }

            public bool Equals(DIDItem other)
            {
                return DID == other.DID;
            }

            public override bool Equals(object? obj)
            {
                if (obj is DIDItem)
                {
                    return Equals((DIDItem)obj);
                }
                return base.Equals(obj);
            }

            public override int GetHashCode()
            {
                return DID; // Same DID must only be allowed once in request, so we use DID as hash.
            }
        }

        /// <summary>
        /// Children whose completion has not yet been handed out by PopProgressItems; filled in
        /// Initiate alongside the task list.
        /// </summary>
        private IList<WriteDataByIdentifierTask> unpopped = new List<WriteDataByIdentifierTask>();

        /// <summary>
        /// Byte-address overload; the addresses widen to ushort, and failures always abort the
        /// sequence.
        /// </summary>
        internal WriteDataIdentifiersTask(IDiagnosticServices appLayer, byte sa, byte ta, TAType taType, int priority)
            : base(priority)
        {
            this.appLayer = appLayer;
            this.sa = sa;
            this.ta = ta;
            this.taType = taType;
            abortOnFirstFailure = true;
        }

        internal WriteDataIdentifiersTask(IDiagnosticServices appLayer, ushort sa, ushort ta, TAType taType, bool abortOnFirstFailure, int priority)
            : base(priority)
        {
            this.appLayer = appLayer;
            this.sa = sa;
            this.ta = ta;
            this.taType = taType;
            this.abortOnFirstFailure = abortOnFirstFailure;
        }

        /// <summary>
        /// While the set is still running, only failed children are reported; once the set has
        /// completed, every child is reported with its DID, exception and state.
        /// </summary>
        internal IList<WriteDataIdentifierResult> GetResult()
        {
            IList<WriteDataIdentifierResult> results = new List<WriteDataIdentifierResult>();

            foreach (WriteDataByIdentifierTask task in Tasks)
            {
                if (State == TaskState.Completed || task.State == TaskState.Failed)
                {
                    results.Add(new WriteDataIdentifierResult(task.Did, task.Exception!, task.State));
                }
            }

            return results;
        }

        /// <summary>
        /// A second call with an already queued DID is ignored, so the first data given for that
        /// DID is the data that gets written.
        /// </summary>
        internal void AddDataIdentifier(ushort did, byte[] data)
        {
            DIDItem item = new(did, data);
            if (!identifiers.Contains(item))
            {
                identifiers.Add(item);
            }
        }

        /// <summary>
        /// The first child that is neither completed nor, when failures are tolerated, failed
        /// decides the set's state; with children Completed, Failed, Running, the result is Running
        /// if abortOnFirstFailure is false and Failed if it is true.
        /// </summary>
        protected override TaskState EvaluateState()
        {
            if (!isInitiated)
            {
                return TaskState.Idle;
            }

            using (Lock.EnterScope())
            {
                foreach (ITask task in Tasks)
                {
                    TaskState state = task.State;
                    if ((state != TaskState.Completed) && (abortOnFirstFailure || state != TaskState.Failed))
                    {
                        return state;
                    }
                }

                return TaskState.Completed;
            }
        }

        /// <summary>
        /// Only the first pending child may start, and only while it is still idle; if it is
        /// already running, null is returned, so children never run side by side. OnNewTask is
        /// raised once per child, the first time it is handed out.
        /// </summary>
        protected override ITask? GetIdleTask()
        {
            using (Lock.EnterScope())
            {
                foreach (ITask task in Tasks)
                {
                    TaskState state = task.State;
                    if ((state != TaskState.Completed) && (abortOnFirstFailure || state != TaskState.Failed))
                    {
                        if (state == TaskState.Idle)
                        {
                            if (!ReferenceEquals(task, mostRecentIdleTask))
                            {
                                mostRecentIdleTask = task;
                                OnNewTask(task);
                            }
                            return task;
                        }
                        return null;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Child tasks are built lazily on the first run, so every identifier queued before that
        /// run is included.
        /// </summary>
        public override void Execute()
        {
            if (!isInitiated)
            {
                Initiate();
            }

            base.Execute();
        }

        public override Progress GetProgress()
        {
            if (!isInitiated)
            {
                return new Progress(0);
            }

            if (State == TaskState.Completed)
            {
                return new Progress(100);
            }

            int noOfCompleted = 0;
            foreach (ITask task in Tasks)
            {
                if (task.State == TaskState.Completed)
                {
                    ++noOfCompleted;
                }
            }

            // Integer percentage of completed children; 2 of 3 done gives 200 / 3 = 66.
            return new Progress(noOfCompleted * 100 / Tasks.Count);
        }

        /// <summary>
        /// Returns the DIDs of children that completed since the previous call, or null if none
        /// did, so each DID is reported once.
        /// </summary>
        public override object? PopProgressItems()
        {
            using (Lock.EnterScope())
            {
                IList<ushort> completed = new List<ushort>();
                IList<WriteDataByIdentifierTask> poppedTasks = new List<WriteDataByIdentifierTask>();
                foreach (WriteDataByIdentifierTask task in unpopped)
                {
                    if (task.State == TaskState.Completed)
                    {
                        completed.Add(task.Did);
                        poppedTasks.Add(task);
                    }
                }
                // Removal happens in a second pass because unpopped cannot be changed while it is
                // being enumerated.
                foreach (WriteDataByIdentifierTask task in poppedTasks)
                {
                    unpopped.Remove(task);
                }
                return completed.Count > 0 ? completed : null;
            }
        }

        /// <summary>
        /// One child per queued identifier, in queue order, each sharing this set's addressing and
        /// priority.
        /// </summary>
        internal void Initiate()
        {
            foreach (DIDItem item in identifiers)
            {
                WriteDataByIdentifierTask task = new(appLayer, sa, ta, taType, false, item.DID, item.Data, Priority);
                Add(task);
                unpopped.Add(task);
            }

            isInitiated = true;
        }
    }
}
