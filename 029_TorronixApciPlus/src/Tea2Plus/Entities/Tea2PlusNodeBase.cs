using System;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.Fault;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Logging;
using TestExecutionStatus = Torronix.ApciPlus.Architecture.Results.TestExecutionStatus;
using DtcFormat = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.DtcFormat;

namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    /// <summary>
    /// A node in Tea2. This object holds capabilities, available parameters, etc for a specific node.
    /// </summary>
    public abstract class Tea2PlusNodeBase
    {
        /// <summary>
        /// Stays ISO 14229-1 unless the setter changes it.
        /// </summary>
        internal DtcFormat dtcFormat = DtcFormat.Iso14229_1;
        internal DtcStatusByte dtcStatusAvailabilityMask;

        /// <summary>
        /// Created once per instance and handed out directly by Parameters, Faults, PrefailedDtcs
        /// and Tests. Callers and Fill results change these live collections, and no setter
        /// replaces them.
        /// </summary>
        private ParameterDictionary parameterList = new ParameterDictionary();
        private FaultDictionary faultList = new FaultDictionary();
        private Dictionary<Dtc, byte> prefailedDtcs = new Dictionary<Dtc, byte>();
        private TestDictionary testList = new TestDictionary();

        /// <summary>
        /// Gets the fingerprints
        /// </summary>
        public IList<IFingerprints> Fingerprints { get; } = new List<IFingerprints>();

        /// <summary>
        /// Protected constructor for use in derived classes.
        /// </summary>
        protected Tea2PlusNodeBase() : this(new MaximumResetTimes(), new Capabilities())
        {
        }

        /// <summary>
        /// Protected constructor for use in derived classes.
        /// </summary>
        /// <param name="maximumResetTimes">Maximum reset times.</param>
        protected Tea2PlusNodeBase(MaximumResetTimes maximumResetTimes) : this(maximumResetTimes, new Capabilities())
        {
        }

        /// <summary>
        /// Constructor for derived classes.
        /// </summary>
        /// <param name="maximumResetTimes">Maximum reset times.</param>
        /// <param name="capabilities">Capabilities</param>
        protected Tea2PlusNodeBase(MaximumResetTimes maximumResetTimes, Capabilities capabilities)
        {
            // Builds new MaximumResetTimes and Capabilities objects instead of keeping the
            // caller's references, so a copied node does not hold its source's objects.
            this.MaximumResetTimes = new MaximumResetTimes(maximumResetTimes.MaximumHardResetTime, maximumResetTimes.MaximumKeyOffOnResetTime);
            this.Capabilities = new Capabilities(capabilities);
        }

        /// <summary>
        /// Copy constructor of base class
        /// </summary>
        /// <param name="other">The other node instance to copy </param>
        protected Tea2PlusNodeBase(Tea2PlusNodeBase other) : this(other.MaximumResetTimes, other.Capabilities)
        {
        }

        /// <summary>
        /// Gets or sets the DTC format
        /// </summary>
        public DtcFormat DtcFormat
        {
            get
            {
                return this.dtcFormat;
            }

            set
            {
                this.dtcFormat = value;
            }
        }

        /// <summary>
        /// Gets or sets the DTC status availability mask
        /// </summary>
        public DtcStatusByte DtcStatusAvailabilityMask
        {
            get
            {
                return this.dtcStatusAvailabilityMask;
            }

            set
            {
                this.dtcStatusAvailabilityMask = value;
            }
        }

        /// <summary>
        /// Gets the available parameters
        /// </summary>
        public IList<IParameter> Parameters
        {
            get
            {
                return parameterList;
            }
        }

        /// <summary>
        /// The parameter context to use for targeting the correct communication route
        /// </summary>
        public ParameterContext ParameterContext { get; set; }

        /// <summary>
        /// Gets the fault
        /// </summary>
        public IList<IFault> Faults
        {
            get
            {
                return faultList;
            }
        }
        /// <summary>
        /// Gets the Pre failed DTCs dictionary
        /// </summary>
        public IDictionary<Dtc, byte> PrefailedDtcs
        {
            get
            {
                return prefailedDtcs;
            }
        }

        /// <summary>
        /// Gets the OnVehicleTests
        /// </summary>
        public IList<IOnVehicleTest> Tests
        {
            get
            {
                return this.testList;
            }
        }

        /// <summary>
        /// Gets or sets the fault count
        /// </summary>
        public ushort FaultCount
        {
            // Set on its own rather than derived from Faults, so it can differ from Faults.Count.
            get;
            set;
        }

        /// <summary>
        /// Gets the maximum reset times for a node given that the ECU is communicated with on control unit physical address.
        /// </summary>
        public MaximumResetTimes MaximumResetTimes
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the capabilities for a node given that the ECU is communicated with on control unit physical address.
        /// </summary>
        public Capabilities Capabilities
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the assembly
        /// </summary>
        public Assembly Assembly
        {
            get;
            set;
        }

        /// <summary>
        /// Gets part number for module software.
        /// </summary>
        public string MswPartnumber
        {
            get
            {
                // Null when there are no software components or no MSW entry. SingleOrDefault
                // throws InvalidOperationException if more than one MSW entry is present.
                string mswPartNumber = null;
                if (Identification.SoftwareComponents != null)
                {
                    var mswApplicationComponent = Identification.SoftwareComponents.SingleOrDefault(pn => pn.ModuleType == ModuleType.MSW);
                    if (mswApplicationComponent != null)
                    {
                        mswPartNumber = mswApplicationComponent.PartNumber;
                    }
                }
                return mswPartNumber;
            }
        }

        /// <summary>
        /// Fills this instance of the node with the test definitions from the results of a test request response.
        /// </summary>
        /// <param name="results">The test request definition results containing one node of interest.</param>
        public void Fill(IOnVehicleTestRequestResults results)
        {
            Check.NotNull.Require(log, results, "results");
            // Each Fill passes the node to the results object, which writes into it. The cast
            // throws InvalidCastException for a derived type that does not implement INode.
            results.Fill((INode)this);
        }

        /// <summary>
        /// Fills information of the node with the test output results from a test run request response.
        /// </summary>
        /// <param name="results">The test run output results containing one node of interest.</param>
        public void Fill(IOnVehicleTestRunResults results)
        {
            results.Fill((INode)this);
        }

        /// <summary>
        /// Fills this instance of the node with the results from a parameter control request response.
        /// </summary>
        public void Fill(IParameterControlResults results)
        {
            results.Fill((INode)this);
        }

        /// <summary>
        /// Gets the list of parameters that are changed from the last time <see cref="CommitChanges"/> was invoked.
        /// </summary>
        /// <returns>A list of changed parameters.</returns>
        public IList<IParameter> GetChanges()
        {
            // Returns a new list in parameter order; it is empty when nothing changed since the
            // last CommitChanges.
            List<IParameter> changesList = new List<IParameter>();
            foreach (IParameter param in parameterList)
            {
                if (param.Changed)
                {
                    changesList.Add(param);
                }
            }
            return changesList;
        }

        /// <summary>
        /// Resets the change flag for all parameters indicating that the current values are now
        /// the reference values for determining which parameters are changed.
        /// </summary>
        /// <remarks>This method is typically invoked when the client has retrieved the latest parameter values from the
        /// nodes or has finished the calibration session and are about to start a new one..
        /// </remarks>
        public void CommitChanges()
        {
            // After this, GetChanges returns an empty list until a parameter changes again.
            foreach (IParameter param in parameterList)
            {
                param.ResetChanged();
            }
        }

        /// <summary>
        /// Fills this instance of the node with the results from a parameter request response.
        /// </summary>
        public void Fill(IParameterResults results)
        {
            results.Fill((INode)this);
        }

        /// <summary>
        /// Fills this instance of the node with the results from a fault request response.
        /// </summary>
        public void Fill(IFaultResults result)
        {
            result.Fill((INode)this);
        }

        /// <summary>
        /// Fills this instance of the node with the results from a fault request response.
        /// </summary>
        public void Fill(IFaultCountResults results)
        {
            results.Fill((INode)this);
        }

        /// <summary>
        /// Fills this instance of the node with the results from a parameter request response.
        /// </summary>
        public void Fill(IPrefailedDtcsResults results)
        {
            results.Fill((INode)this);
        }

        /// <summary>
        /// Fills this instance of the node with the results from a fingerprint response.
        /// </summary>
        public void Fill(IFingerprintResults results)
        {
            results.Fill((INode)this);
        }

        /// <summary>
        /// Fills this instance of the node with the Endorsement key result
        /// </summary>
        /// <param name="result">The result</param>
        public void Fill(IEndorsementKeyResult result)
        {
            result.Fill((INode)this);
        }

        /// <summary>
        /// Gets or sets the endorsement key result
        /// </summary>
        public IEndorsementKeyResult EndorsementKeyResult { get; set; }

        /// <summary>
        /// Gets the identification of the node.
        /// </summary>
        public abstract IEcuIdentification Identification { get; internal set; }

        private static BothLogs log = new BothLogs(new DoubleLog(typeof(Tea2PlusNode)));

        internal class TestRunResult : ITestRun
        {
            public TestRunResult(DateTime timestamp, TestExecutionStatus status, IValueRecord output, AsyncStartResult asyncStartResult)
            {
                this.Timestamp = timestamp;
                this.Status = status;
                this.Output = output;
                this.AsyncStartResult = asyncStartResult;
            }
            /// <summary>
            /// AsyncStartResult is null for runs built through this overload.
            /// </summary>
            public TestRunResult(DateTime timestamp, TestExecutionStatus status, IValueRecord output) : this(timestamp, status, output, null)
            {
            }
            public DateTime Timestamp
            {
                get; private set;
            }

            public TestExecutionStatus Status
            {
                get; private set;
            }

            public IValueRecord Output
            {
                get; private set;
            }

            public AsyncStartResult AsyncStartResult
            {
                get; private set;
            }
        }

        internal class OnVehicleTest : IOnVehicleTest
        {
            /// <summary>
            /// Chains with null and then replaces it with an empty list, so a test built from a
            /// definition alone reports not executed until a run is added.
            /// </summary>
            public OnVehicleTest(IOnVehicleTestDefinition test) : this(test, null)
            {
                this.TestRuns = new List<ITestRun>();
            }

            public OnVehicleTest(IOnVehicleTestDefinition test, IList<ITestRun> testRuns)
            {
                Test = test;
                this.TestRuns = testRuns;
            }

            public IOnVehicleTestDefinition Test
            {
                get; private set;
            }

            public bool IsTestExecuted
            {
                get
                {
                    // The two-argument constructor accepts null runs, and null counts as not
                    // executed.
                    if (this.TestRuns == null)
                    {
                        return false;
                    }
                    return (this.TestRuns.Count > 0);
                }
            }

            public IList<ITestRun> TestRuns
            {
                get; private set;
            }

        }

    }
}
