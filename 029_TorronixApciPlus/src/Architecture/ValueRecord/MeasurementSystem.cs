using System;
using System.Linq;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    /// <summary>
    /// Represents a measurement system that exists in multiple architectures. Can be queried for alternative units when converting
    /// between systems of within a system.
    /// Used when presenting measurement system choices to the user, and stored in users settings.
    /// </summary>
    public partial class MeasurementSystem
    {
        /// <summary>
        /// Flags of the architectures this system can be used with. Stays at the default (no flags)
        /// when neither support flag is passed to the constructor.
        /// </summary>
        Architecture supportedArchitectures;

        internal TextPropertyValue caption;
        private string tea2MeasurementSystemId;

        /// <summary>
        /// Resource id for identifying the measurement system when fetching alternative units from tea2+ data source.
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// Resource id for identifying the measurement system when fetching alternative units from tea2 data source.
        /// </summary>
        internal string Tea2Id
        {
            // Falls back to the tea2+ Id when no tea2 system has been merged in through
            // AddTea2Support.
            get { return tea2MeasurementSystemId ?? Id; }
        }

        /// <summary>
        /// True if tea2 architecture is supported
        /// </summary>
        public bool IsTea2Supported
        {
            get { return (supportedArchitectures & Architecture.Tea2) == Architecture.Tea2; }
        }

        /// <summary>
        /// True if tea2+ architecture is supported
        /// </summary>
        public bool IsTea2PlusSupported
        {
            get { return (supportedArchitectures & Architecture.Tea2Plus) == Architecture.Tea2Plus; }
        }

        /// <summary>
        /// Initiate a new instance.
        /// </summary>
        /// <param name="id">Resource id for identifying the measurement system</param>
        /// <param name="caption">Resource string for presenting the measurement system</param>
        /// <param name="isTea2Supported">True if tea2 architecture is supported</param>
        /// <param name="isTea2PlusSupported">True if tea2+ architecture is supported</param>
        public MeasurementSystem(string id, TextPropertyValue caption, bool isTea2Supported, bool isTea2PlusSupported)
        {
            Id = id;
            this.caption = caption;

            // Assigned rather than OR-ed, because this is the first flag set and the field starts
            // out empty.
            if (isTea2Supported)
            {
                supportedArchitectures = Architecture.Tea2;
            }

            if (isTea2PlusSupported)
            {
                // OR-ed so that the tea2 flag set above is kept when both architectures are
                // supported.
                supportedArchitectures |= Architecture.Tea2Plus;
            }
        }

        /// <summary>
        /// Presents the measurement system as a string (useful for showing a list of options).
        /// </summary>
        /// <returns>The name of the measurement system</returns>
        public override string ToString()
        {
            return caption.ToString();
        }

        /// <summary>
        /// Compares the shown captions, not the Ids, and ignores case. This is how a tea2 system
        /// such as "SI" is matched to a tea2+ system that has a different Id.
        /// </summary>
        internal bool IsNameSame(MeasurementSystem other)
        {
            return string.Equals(ToString(), other.ToString(), StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Tests if another object is equal to this instance.
        /// </summary>
        /// <param name="obj">Another object</param>
        /// <returns>True if equal, otherwise false.</returns>
        /// <remarks>Checks properties Id and Caption</remarks>
        public override bool Equals(object obj)
        {
            return Equals(obj as MeasurementSystem);
        }

        /// <summary>
        /// Tests if another object is equal to this instance.
        /// </summary>
        /// <param name="other">Another object</param>
        /// <returns>True if equal, otherwise false.</returns>
        /// <remarks>Checks properties Id and Caption</remarks>
        public bool Equals(MeasurementSystem other)
        {
            // Besides Id and caption, the supported architectures must also match. A system
            // changed by AddTea2Support therefore no longer equals its earlier state.
            if (other == null) return false;
            return Id == other.Id
                && caption.Equals((string)other.caption)
                && supportedArchitectures == other.supportedArchitectures;
        }

        /// <summary>
        /// Gets the hash code for this instance.
        /// </summary>
        /// <returns>The hash code of the Id.</returns>
        public override int GetHashCode()
        {
            // Only Id is hashed. This stays consistent with Equals, since equal instances always
            // share an Id.
            return Id.GetHashCode();
        }

        /// <summary>
        /// Mutates this instance: it gains tea2 support, and Tea2Id from now on returns the given
        /// tea2 system's Id instead of its own.
        /// </summary>
        internal void AddTea2Support(MeasurementSystem tea2System)
        {
            this.supportedArchitectures |= Architecture.Tea2;
            this.tea2MeasurementSystemId = tea2System.Id;
        }
    }
}
