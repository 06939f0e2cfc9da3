using System;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer
{
    /// <summary>
    /// Settings for an ISO 15765 ApplicationLayer.
    /// </summary>
    public class Iso15765ApplicationLayerSettings : IApplicationTimeable
    {
        #region Privates
        #region Timing parameters
        /// <summary>
        /// TimingParameters is a struct, so each settings object holds its own copy of the defaults
        /// (P2Client 1000, S3Client 2000 and so on).
        /// </summary>
        private TimingParameters timingParameters = new TimingParameters(true);
        #endregion

        internal static BothLogs log = new BothLogs(new DoubleLog(typeof(Iso15765ApplicationLayerSettings)));
        #endregion

        /// <summary>
        /// A22.14 Security handling includes setup and
        /// execution of authentication or a security access procedure
        /// and session management (consisting of requesting a certain
        /// diagnostics session, receiving confirmation of it and keeping
        /// it alive to ensure s3Client > 0).
        /// Set to true to have the ApplicationLayer manage security and sessions automatically.
        /// If set to false, the only requests/indications available will be based on the currently
        /// open session, since the request functions described in the specification will not be
        /// available. Ie. only 9.4.4.3 to 9.6.3 are available.
        /// </summary>
        public bool AutomaticSessionHandling { get; set; } = true;

        /// <summary>
        /// A22.11 Automatic Flow Control optimization.
        /// Set to true to have this ApplicationLayer respond automatically to
        /// indications with Flow Control frames.
        /// </summary>
        public bool AutomaticFlowControl { get; set; } = true;

        /// <summary>
        /// SimultaneousPhysicalRequestsMax A22.12, default = 5.
        /// </summary>
        public ushort SimultaneousPhysicalRequestsMax { get; set; } = 5;

        /// <summary>
        /// LinkControlTransmissionPauseMs A22.15, default = 300ms.
        /// </summary>
        public uint LinkControlTransmissionPauseMs { get; set; } = 300;

        /// <summary>
        /// Internal, so outside code starts from Default or from the copy constructor.
        /// </summary>
        internal Iso15765ApplicationLayerSettings()
        {
        }

        /// <summary>
        /// other must not be null. The timings are copied by value, except the DetectionMode
        /// reference, which both objects then share.
        /// </summary>
        public Iso15765ApplicationLayerSettings(Iso15765ApplicationLayerSettings other)
        {
            AutomaticFlowControl = other.AutomaticFlowControl;
            AutomaticSessionHandling = other.AutomaticSessionHandling;
            SetTiming(other.GetTiming());

            SimultaneousPhysicalRequestsMax = other.SimultaneousPhysicalRequestsMax;
            LinkControlTransmissionPauseMs = other.LinkControlTransmissionPauseMs;
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            return new Iso15765ApplicationLayerSettings(this);
        }

        #region Setters and getters for timing tables

        /// <summary>
        /// Save the timing parameters.
        /// </summary>
        /// <param name="param">Timing parameters</param>
        /// <returns>Timing parameters</returns>
        public TimingParameters SetTiming(TimingParameters param)
        {
            // The previous parameters are returned, which lets a caller restore them.
            var old = timingParameters;
            timingParameters = param;
            return old;
        }

        /// <summary>
        /// Get the timing parameters.
        /// </summary>
        public TimingParameters GetTiming()
        {
            // Returns a struct copy; changing its fields has no effect until it is passed back to
            // SetTiming.
            return timingParameters;
        }
        #endregion

        /// <summary>
        /// The name of the settings
        /// </summary>
        public string Name => "ISO 15765 (application layer settings)";

        /// <summary>
        /// Applies the settings.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <exception cref="InvalidOperationException">Connection</exception>
        public void ApplySettings(IConnection connection)
        {
            // Only the very instance held by the connection's communication settings passes; an
            // equal-valued clone fails this reference check. The cast throws if those settings are
            // not IIso15765Settings.
            Check.Require(log, ((IIso15765Settings)(connection.Settings.CommunicationSettings)).ApplicationLayerSettings == this, "connection.Settings",
                "You can only apply a setting that the connection already owns.");

            // When the broker returns null, nothing is applied and no error is raised.
            var iso14229 = Tea2Plus.Tea2PlusContext.CommunicationBroker.CheckForIso14229Internal(connection);
            if (iso14229 == null) return;
            iso14229.AutomaticFlowControl = AutomaticFlowControl;
            iso14229.AutomaticSessionHandling = AutomaticSessionHandling;
            iso14229.LinkControlTransmissionPauseMs = LinkControlTransmissionPauseMs;
            iso14229.SimultaneousPhysicalRequestsMax = SimultaneousPhysicalRequestsMax;
            iso14229.SetTiming(timingParameters);
        }

        /// <summary>
        /// Contains useful common settings.
        /// </summary>
        public static Iso15765ApplicationLayerSettings Default { get; } = new Iso15765ApplicationLayerSettings();
    }
}
