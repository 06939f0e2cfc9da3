using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.OnVehicleTestRun.Tea2Plus
{
    /// <summary>
    ///     Provides a mechanism for running an on-vehicle test.
    /// </summary>
    public class Tea2PlusOnVehicleTestRunRequest : IRequest<ITea2PlusOnVehicleTestRunResponse>
    {
        /// <summary>
        ///     Gets the connection used to communicate with the hardware.
        /// </summary>
        public IConnection Connection { get; set; }

        /// <summary>
        ///     Gets the priority of the <see cref="Tea2PlusOnVehicleTestRunRequest" />.
        /// </summary>
        public int Priority { get; }

        /// <summary>
        ///     Gets or sets the data source (that is, the source of the test).
        /// </summary>
        public IDataSource DataSource { get; set; }

        /// <summary>
        ///     Gets or sets the filter that will be used to narrow the result.
        /// </summary>
        public IFilter Filter { get; set; }

        /// <summary>
        ///     Gets and sets the fingerprint.
        /// </summary>
        public IFingerprint FingerPrint { get; set; }

        /// <summary>
        ///     Gets and sets the test to run.
        /// </summary>
        public IOnVehicleTest Test { get; set; }

        /// <summary>
        ///     Gets or sets the properties that will be tested.
        /// </summary>
        public TestProperty? Properties { get; set; }

        /// <summary>
        ///    Gets or sets the node that will be tested.
        /// </summary>
        public ITea2PlusNode Node { get; set; }
    }
}
