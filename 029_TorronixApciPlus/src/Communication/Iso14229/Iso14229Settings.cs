using System;

namespace Torronix.ApciPlus.Communication.Iso14229
{
    /// <summary>
    /// ISO 14229 and/or ISO 14230 specific configuration for a connection.
    /// </summary>
    internal class Iso14229Settings : ICommunicationSettings
    {
        /// <summary>
        /// The class has no state, so copying takes nothing from the argument and a clone is just a
        /// new instance.
        /// </summary>
        private Iso14229Settings(Iso14229Settings iso14229Settings)
        {
        }

        public Iso14229Settings()
        {  
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            return new Iso14229Settings(this);
        }

        #region ICommunicationSettings Members

        /// <summary>
        /// The name of the settings
        /// </summary>
        public string Name => "Iso14229 settings";

        public void ApplySettings(IConnection connection)
        {
        }

        /// <summary>
        /// The Adapter protocol to be set when connection is opened
        /// </summary>
        public IProtocol AdapterProtocol => ApplicationLayer.Iso14229.Protocol;

        #endregion

        /// <inheritdoc cref="Object.ToString" />
        public override string ToString()
        {
            // Returns an empty string, not Name.
            return "";
        }
    }
}
