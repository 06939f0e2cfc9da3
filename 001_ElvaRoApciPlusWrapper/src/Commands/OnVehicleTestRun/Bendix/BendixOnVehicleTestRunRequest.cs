using ElvaRo.ApciPlusWrapper.Commands.OnVehicleTestRun.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.OnVehicleTestRun.Bendix
{
    /// <summary>
    ///     Provides a mechanism for running an on-vehicle test.
    /// </summary>
    public class BendixOnVehicleTestRunRequest : IRequest<ITea2PlusOnVehicleTestRunResponse>
    {
        /// <summary>
        ///     Gets and sets the connection used to communicate with the hardware.
        /// </summary>
        public IConnection Connection { get; set; }

        /// <summary>
        ///     Gets and sets the fingerprint.
        /// </summary>
        public string FingerPrint { get; set; }

        /// <summary>
        ///     Gets and sets the test's unique identifier.
        /// </summary>
        public string TestId { get; set; }

        /// <summary>
        ///     Gets and sets the physical address.
        /// </summary>
        public byte PhysicalAddress { get; set; }
    }
}
