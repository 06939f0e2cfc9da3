/*
 * Carries the outcomes of running on-vehicle tests and records them on a node. OnVehicleTestResult
 * holds a test id, an execution status, and an optional output and async start result, all set
 * only by its constructors. OnVehicleTestRunResults keeps a list of these and looks them up by id
 * or position. Its Fill(INode) appends each one as a timestamped TestRunResult to the node test
 * whose id code matches. That node test must already exist exactly once, so the node's tests have
 * to be filled before its run results.
 */
using System;
using System.Linq;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using System.Collections.Generic;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using static Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusNodeBase;
using Torronix.ApciPlus.Checking;
using System.Collections;

//TEA2+ protocol
namespace Torronix.ApciPlus.Tea2Plus.Results
{
    public class OnVehicleTestResult : IOnVehicleTestRunResult
    {
        /// <summary>
        /// Both shorter constructors chain down to the four-argument one and pass null for the
        /// missing output and async start result.
        /// </summary>
        public OnVehicleTestResult(Tea2PlusOnVehicleTestId id, TestExecutionStatus status)
            : this(id, status, null)
        {
        }

        public OnVehicleTestResult(Tea2PlusOnVehicleTestId id, TestExecutionStatus status, IValueRecord output)
            : this(id, status, output, null)
        {
        }

        public OnVehicleTestResult(Tea2PlusOnVehicleTestId id, TestExecutionStatus status, IValueRecord output, AsyncStartResult asyncStartResult)
        {
            Id = id;
            TestExecutionStatus = status;
            Output = output;
            AsyncStartResult = asyncStartResult;
        }

        public Tea2PlusOnVehicleTestId Id { get; private set; }
        IOnVehicleTestId IOnVehicleTestRunResult.Id { get { return Id; } }
        public TestExecutionStatus TestExecutionStatus { get; private set; }
        public IValueRecord Output { get; private set; }
        public AsyncStartResult AsyncStartResult { get; private set; }

        /// <summary>
        /// Two results are equal when id and status match and output and async start result are
        /// each both null or equal. GetHashCode uses only Id, which stays consistent because equal
        /// results always share an Id.
        /// </summary>
        public bool Equals(OnVehicleTestResult other)
        {
            if (other == null)
            {
                return false;
            }
            return Id.Equals(other.Id) && TestExecutionStatus == other.TestExecutionStatus
                && EqualsWithNull(Output, other.Output) && EqualsWithNull(AsyncStartResult, other.AsyncStartResult);
        }

        /// <summary>
        /// Two nulls count as equal and null against non-null does not; otherwise the result is
        /// object1.Equals(object2).
        /// </summary>
        private static bool EqualsWithNull(object object1, object object2)
        {
            if (object1 == null)
            {
                return object2 == null;
            }
            return object1.Equals(object2);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as OnVehicleTestResult);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        private static String ToStringWithNull(object my)
        {
            if (my == null)
            {
                return "null";
            }
            return my.ToString();
        }

        public override String ToString()
        {
            // AsyncStartResult is left out of the text, so results that differ only there print
            // the same.
            return String.Format("OVT result ID={0}, status={1}, output={2}.", Id, TestExecutionStatus, ToStringWithNull(Output));
        }
    }

    public class OnVehicleTestRunResults : GenericResults<OnVehicleTestResult>, IOnVehicleTestRunResults
    {
        private static BothLogs log = new BothLogs(new DoubleLog(typeof(OnVehicleTestRunResults)));

        public OnVehicleTestRunResults(IList<OnVehicleTestResult> results) : base(results)
        {
        }

        [Obsolete("Not supported yet")]
        public void Fill(IVehicle vehicle)
        {
            throw new NotSupportedException("Not supported yet");
        }

        public void Fill(INode node)
        {
            foreach (IOnVehicleTestRunResult result in list)
            {
                IOnVehicleTestRunResult testResult = result;
                // Matching uses Id.Code, not the whole id. Single throws InvalidOperationException
                // when no node test, or more than one, has that code, and runs added for earlier
                // results stay in place. Each run is stamped with the local DateTime.Now at the
                // moment of filling.
                node.Tests.Single(f => f.Test.Id.Code.Equals(testResult.Id.Code)).TestRuns.Add(
                    new TestRunResult(DateTime.Now, result.TestExecutionStatus, result.Output, result.AsyncStartResult));
            }
        }

        /// <summary>
        /// Indexer to get Tea2PlusOnVehicleTest from IOnVehicleTestDefinition specifically identified by TestNumber
        /// </summary>
        /// <param name="testId">the TestNumber to identify the Tea2PlusOnVehicleTest from result set</param>
        /// <returns></returns>
        IOnVehicleTestRunResult IOnVehicleTestRunResults.this[IOnVehicleTestId testId]
        {
            get
            {
                Check.IsValidType.Require(log, testId, typeof(Tea2PlusOnVehicleTestId), "testId");

                return this[(Tea2PlusOnVehicleTestId)testId];
            }
        }

        /// <summary>
        /// Indexer to get Tea2PlusOnVehicleTest from OnVehicleTestRequestResults specifically identified by TestNumber
        /// </summary>
        /// <param name="testId">the TestNumber to identify the Tea2PlusOnVehicleTest from result set</param>
        /// <returns>The Test at specified TestNumber.</returns>
        public OnVehicleTestResult this[Tea2PlusOnVehicleTestId testId]
        {
            get
            {
                // Returns the first result with an equal Id, so later duplicates are unreachable
                // here. A miss is passed through log.Error and thrown as IndexOutOfRangeException.
                OnVehicleTestResult result = list.FirstOrDefault(t => t.Id.Equals(testId));
                if (result != null)
                {
                    return result;
                }

                throw log.Error(new IndexOutOfRangeException(String.Format("{0} not found among results.", testId)));
            }
        }

        /// <summary>
        /// Indexer to get Tea2PlusOnVehicleTest from OnVehicleTestRequestResults specified by index
        /// </summary>
        /// <param name="index">the index to indentify the Tea2PlusOnVehicleTest from result set, max index value is Count - 1</param>
        /// <returns>The Test at the specified index.</returns>
        IOnVehicleTestRunResult IOnVehicleTestRunResults.this[int index]
        {
            get { return list[index]; }
        }

        bool IOnVehicleTestRunResults.Contains(IOnVehicleTestId testId)
        {
            // Unlike the typed indexer, this takes any IOnVehicleTestId with no type check and
            // returns false on no match instead of throwing.
            return list.FirstOrDefault(t => t.Id.Equals(testId)) != null;
        }

        public bool Contains(Tea2PlusOnVehicleTestId testId)
        {
            return ((IOnVehicleTestRunResults)this).Contains(testId);
        }

        /// <summary>
        /// Yields each stored result in list order as the interface type, reading the list lazily
        /// as enumeration proceeds.
        /// </summary>
        IEnumerator<IOnVehicleTestRunResult> IEnumerable<IOnVehicleTestRunResult>.GetEnumerator()
        {
            foreach (IOnVehicleTestRunResult result in list)
            {
                yield return result;
            }
        }
    }
}
