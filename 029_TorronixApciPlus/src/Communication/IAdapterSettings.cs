using System;

namespace Torronix.ApciPlus.Communication
{
    /// <summary>
    /// Describes an interface for a class encapsulating the settings of an adapter.
    /// </summary>
    public interface IAdapterSettings : ISettings, ICloneable
    {
        /// <summary>
        /// Bus speed used by the adapter.
        /// </summary>
        uint BusSpeed { get; set; }

        /// <summary>
        /// When true, end-of-line is kept off whatever else applies.
        /// </summary>
        bool ForceEolOff { get; set; }

        /// <summary>
        /// Channel to use; null means none is chosen.
        /// </summary>
        int? Channel { get; set; }

        /// <summary>
        /// Pins of the diagnostic connector to use.
        /// </summary>
        string PinSelection { get; set; }
    }
}
