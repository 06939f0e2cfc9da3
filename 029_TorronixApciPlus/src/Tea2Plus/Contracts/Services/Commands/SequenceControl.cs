using System.Net;
using Torronix.ApciPlus.Tea2Plus.Commands.SoftwareDownload;

namespace Torronix.ApciPlus.Tea2Plus.Contracts.Services.Commands
{
    /// <summary>
    /// Class containing user's sequence specific parameters to ECU programming.
    /// </summary>
    public class SequenceControl : ISequenceControl
    {
        /// <summary>
        /// Gets or sets a value indicating whether run Pre probramming steps or not
        /// </summary>
        public bool IncludePreProgrammingStep { get; set; } = true;

        /// <summary>
        /// Empty constructor
        /// </summary>
        public SequenceControl()
        {
        }

        /// <summary>
        /// Copies only the four listed settings; the DoIP address keeps its default of null.
        /// </summary>
        internal SequenceControl(ISequenceControl other)
        {
            ContinueDespiteError = other.ContinueDespiteError;
            IncludePreProgrammingStep = other.IncludePreProgrammingStep;
            ProgrammingBusSpeed = other.ProgrammingBusSpeed;
            UseDoipForProgrammingStep = other.UseDoipForProgrammingStep;
        }

        /// <summary>
        /// Constructor, specifying programming bus speed to use
        /// </summary>
        /// <param name="programmingBusSpeed">Communication speed during ECU programing sequences</param>
        public SequenceControl(ProgrammingBusSpeed programmingBusSpeed)
        {
            ProgrammingBusSpeed = programmingBusSpeed;
        }

        /// <summary>
        /// Constructor, specifying whether to run pre programming sequence or not
        /// </summary>
        /// <param name="includePreProgrammingStep">Decide wether to run Pre programming steps during Software or Config download</param>
        public SequenceControl(bool includePreProgrammingStep)
        {
            // Leaves ProgrammingBusSpeed at its default enum value.
            IncludePreProgrammingStep = includePreProgrammingStep;
        }

        /// <summary>
        /// Constructor, specifying if to run a Pre programming sequence and which programming bus speed to use.
        /// </summary>
        /// <param name="includePreProgrammingStep">Decide wether to run Pre programming steps during Software or Config download</param>
        /// <param name="programmingBusSpeed">Communication speed during ECU programing sequences</param>
        public SequenceControl(bool includePreProgrammingStep, ProgrammingBusSpeed programmingBusSpeed)
        {
            IncludePreProgrammingStep = includePreProgrammingStep;
            ProgrammingBusSpeed = programmingBusSpeed;
        }

        /// <summary>
        /// <para>Gets or sets programming bus speed (default <see cref="ProgrammingBusSpeed.Standard"/>).</para>
        /// <para>Note: <see cref="ProgrammingBusSpeed.Auto"/> is only available for interfaces that support when subscribing to the ECU.</para>
        /// </summary>
        public ProgrammingBusSpeed ProgrammingBusSpeed { get; set; }
        /// <summary>
        /// Defaults to false, which means CAN is used.
        /// </summary>
        private bool useDoipForProgrammingStep;
        /// <summary>
        /// Usr DoIP for Pre programming instead of CAN
        /// </summary>
        /// <remarks>
        /// If not set, CAN is used.
        /// </remarks>
        public bool UseDoipForProgrammingStep
        {
            get { return useDoipForProgrammingStep; }
            set { useDoipForProgrammingStep = value; }
        }
        /// <summary>
        /// Null until set.
        /// </summary>
        private System.Net.IPAddress tcpIpForDoipProgrammingStep;
        /// <summary>
        /// The DoIP TCP/IP address that is used during Pre Programming Step.
        /// </summary>
        /// <remarks>
        /// This can be any kind of IP address, even the loopback address (127.0.0.1 for IPv4 or ::1 for IPv6)
        /// </remarks>
        public System.Net.IPAddress TcpIpForDoipProgrammingStep
        {
            get { return tcpIpForDoipProgrammingStep; }
            set { tcpIpForDoipProgrammingStep = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the software download process should continue even if an error occurs during the download.
        /// </summary>
        /// <value>
        /// <c>true</c> if the download is allowed to continue despite error; otherwise, <c>false</c>.
        /// </value>
        public bool ContinueDespiteError { get; set; }
    }

    /// <summary>
    /// Holds no members; it exists only as a type inside this namespace.
    /// </summary>
    internal class NamespaceDoc { };
}
