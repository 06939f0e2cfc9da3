/*
 * Holds the session-handling flag and the timing parameters that a DoIP connection's ISO 14229
 * diagnostic service receives. Callers create or copy an instance and adjust its timing through
 * SetTiming and GetTiming. ApplySettings then writes both values onto the diagnostic service found
 * for the connection. Clone goes through the copy constructor.
 */
using System;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus;

namespace Torronix.ApciPlus.DoIP
{
    /// <summary>
    /// Application layer settings for a DoIP connection.
    /// </summary>
    public class DoipApplicationLayerSettings : IApplicationTimeable, ISettings, ICloneable
    {
        internal static BothLogs log = new BothLogs(new DoubleLog(typeof(DoipApplicationLayerSettings)));
        private TimingParameters timingParameters = new TimingParameters(true);

        /// <summary>
        /// One shared static instance, so any holder that changes it changes it for every other
        /// holder.
        /// </summary>
        public static DoipApplicationLayerSettings Default { get; } = new DoipApplicationLayerSettings();

        public bool AutomaticSessionHandling { get; set; } = true;

        public DoipApplicationLayerSettings()
        {
            // The default constructor sets P2Client to 2000. The copy constructor copies the
            // other instance's timing values instead.
            timingParameters.P2Client = 2000;
        }

        /// <summary>
        /// The field initializer still runs here, but SetTiming below replaces its value; a null
        /// other throws when first accessed.
        /// </summary>
        public DoipApplicationLayerSettings(DoipApplicationLayerSettings other)
        {
            AutomaticSessionHandling = other.AutomaticSessionHandling;
            // TimingParameters is a struct, so this copies the other instance's timing values.
            SetTiming(other.GetTiming());
        }

        public object Clone()
        {
            return new DoipApplicationLayerSettings(this);
        }


        /// <summary>
        /// Swaps in the new timing and returns the value it replaced, which can later be passed
        /// back here to restore it.
        /// </summary>
        public TimingParameters SetTiming(TimingParameters param)
        {
            TimingParameters old = timingParameters;
            timingParameters = param;
            return old;
        }

        public TimingParameters GetTiming()
        {
            return timingParameters;
        }

        #region ISettings

        public string Name { get { return "DoIP (application layer settings)"; } }

        public void ApplySettings(IConnection connection)
        {
            // The connection's communication settings must be a DoipDirectCommunicationSetting, or
            // the cast throws before the check runs. Its ApplicationLayerSettings must also be
            // this same object: the class defines no == operator, so this compares references, not
            // values.
            Check.Require(log, ((DoipDirectCommunicationSetting)connection.Settings.CommunicationSettings).ApplicationLayerSettings == this, "connection.Settings", "You can only apply a setting that the connection already owns.");

            IDiagnosticServices diagService = Tea2PlusContext.CommunicationBroker.CheckForIso14229Internal(connection);
            // When no ISO 14229 service exists for the connection, nothing is applied and the call
            // returns quietly.
            if (diagService == null)
            {
                return;
            }

            diagService.AutomaticSessionHandling = AutomaticSessionHandling;
            diagService.SetTiming(timingParameters);
        }
        #endregion
    }
}
