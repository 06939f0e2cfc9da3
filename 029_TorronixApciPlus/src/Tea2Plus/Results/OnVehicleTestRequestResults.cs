using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusNodeBase;

//TEA2+ protocol
namespace Torronix.ApciPlus.Tea2Plus.Results
{
    /// <summary>
    /// Test definitions a node reports, each wrapped as a runnable test when filled into the node.
    /// </summary>
    public class OnVehicleTestRequestResults : GenericResults<Tea2PlusOnVehicleTest>, IOnVehicleTestRequestResults
    {
        private static BothLogs log = new BothLogs(new DoubleLog(typeof(OnVehicleTestRequestResults)));

        public OnVehicleTestRequestResults(IList<Tea2PlusOnVehicleTest> tests) : base(tests)
        {
        }

        [Obsolete("Not Supported yet")]
        public void Fill(IVehicle vehicle)
        {
            throw new NotSupportedException("Not Supported yet");
        }

        public void Fill(INode node)
        {
            foreach (IOnVehicleTestDefinition result in list)
            {
                // Each definition gets a fresh OnVehicleTest wrapper with no duplicate check, so
                // refilling adds the tests again.
                node.Tests.Add(new OnVehicleTest(result));
            }
        }

        /// <summary>
        /// Indexer to get Tea2PlusOnVehicleTest from IOnVehicleTestDefinition specifically identified by TestNumber
        /// </summary>
        /// <param name="testId">the TestNumber to identify the Tea2PlusOnVehicleTest from result set</param>
        /// <returns></returns>
        IOnVehicleTestDefinition IOnVehicleTestRequestResults.this[IOnVehicleTestId testId]
        {
            get
            {
                // Only the protocol's own test id type is accepted before the cast below.
                Check.IsValidType.Require(log, testId, typeof(Tea2PlusOnVehicleTestId), "testId");

                return this[(Tea2PlusOnVehicleTestId)testId];
            }
        }

        /// <summary>
        /// Indexer to get Tea2PlusOnVehicleTest from OnVehicleTestRequestResults specifically identified by TestNumber
        /// </summary>
        /// <param name="testId">the TestNumber to identify the Tea2PlusOnVehicleTest from result set</param>
        /// <returns>The Test at specified TestNumber.</returns>
        public Tea2PlusOnVehicleTest this[Tea2PlusOnVehicleTestId testId]
        {
            get
            {
                // The first test with a matching id is returned; a missing id throws below.
                Tea2PlusOnVehicleTest result = list.FirstOrDefault(t => t.Id.Equals(testId));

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
        IOnVehicleTestDefinition IOnVehicleTestRequestResults.this[int index]
        {
            // Uses the base class indexer, unlike the other classes, which read the list directly.
            get { return base[index]; }
        }

        bool IOnVehicleTestRequestResults.Contains(IOnVehicleTestId testId)
        {
            return list.FirstOrDefault(t => t.Id.Equals(testId)) != null;
        }

        public bool Contains(Tea2PlusOnVehicleTestId testId)
        {
            return ((IOnVehicleTestRequestResults)this).Contains(testId);
        }

        IEnumerator<IOnVehicleTestDefinition> IEnumerable<IOnVehicleTestDefinition>.GetEnumerator()
        {
            foreach (IOnVehicleTestDefinition result in list)
            {
                yield return result;
            }
        }
    }
}
