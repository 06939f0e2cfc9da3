/*
 * A unit conversion error raised when a value's physical dimension differs from the target unit's.
 * The message names both captions, and the two dimensions are kept as properties.
 */
using Torronix.ApciPlus.Architecture.ValueRecord;

namespace Torronix.ApciPlus.Error
{
    public class PhysicalDimensionDoesNotMatchException : UnitConversionException
    {
        /// <summary>
        /// Both dimensions are read for their Caption while the message is built, so if either is
        /// null the constructor throws before the exception exists.
        /// </summary>
        internal PhysicalDimensionDoesNotMatchException(PhysicalDimension recordPhysicalDimension,
                                                        PhysicalDimension toPhysicalDimension) : base(
                string.Format(
                    "Trying to convert a value with physical dimension {0} to a unit with physical dimension {1}",
                    recordPhysicalDimension.Caption, toPhysicalDimension.Caption))
        {
            ExistingPhysicalDimension = recordPhysicalDimension;
            WantedUnitsPhysicalDimension = toPhysicalDimension;
        }

        public PhysicalDimension WantedUnitsPhysicalDimension { get; }

        public PhysicalDimension ExistingPhysicalDimension { get; }
    }
}
