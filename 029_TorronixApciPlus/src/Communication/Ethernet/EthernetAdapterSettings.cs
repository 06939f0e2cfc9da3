
/*
 * Holds adapter settings for the Ethernet path as four auto properties and a fixed display name.
 * ApplySettings has an empty body, so calling it does nothing to the connection it receives.
 */
namespace Torronix.ApciPlus.Communication.Ethernet
{
    /// <summary>
    /// Such a class can describe how the Bus will be initialized
    /// or how the filters will change
    /// </summary>
    internal class EthernetAdapterSettings : IAdapterSettings
    {
        /// <summary>
        /// Each read builds a new instance, so BusSpeed starts at 0, ForceEolOff at false, and
        /// Channel and PinSelection at null. One caller's changes never reach another caller's
        /// copy.
        /// </summary>
        public static EthernetAdapterSettings Default
        {
            get
            {
                return new EthernetAdapterSettings();
            }
        }

        #region Implementation of ISetting

        public string Name
        {
            get { return "Ethernet Adapter Settings"; }
        }

        public void ApplySettings(IConnection connection)
        {
        }

        #endregion


        #region Implementation of IAdapterSettings
        public uint BusSpeed
        {
            get;
            set;
        }

        public bool ForceEolOff
        {
            get;
            set;
        }

        public int? Channel
        {
            get;
            set;
        }

        public string PinSelection
        {
            get;
            set;
        }
        #endregion

        #region Implementation of ICloneable

        public object Clone()
        {
            EthernetAdapterSettings settings = new EthernetAdapterSettings();

            return settings;
        }

        #endregion
    }
}
