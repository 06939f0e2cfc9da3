namespace ElvaRo.Core.ValueObjects.FaultAggregate
{
    /// <summary>
    /// Represents a fault extended parameter
    /// </summary>
    public class FaultExtendedData : IFaultExtendedData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FaultExtendedData"/> class.
        /// </summary>
        /// <param name="utcTimestampFirstOccurrence">The utc timestamp first occurrence.</param>
        /// <param name="utcTimestampLastOccurrence">The utc timestamp last occurrence.</param>
        /// <param name="engineHoursFirstOccurrence">The engine hours first occurrence.</param>
        /// <param name="engineHoursLastOccurrence">The engine hours last occurrence.</param>
        /// <param name="occurrenceCount">The occurrence count.</param>
        public FaultExtendedData(
            DateTime? utcTimestampFirstOccurrence = null,
            DateTime? utcTimestampLastOccurrence = null,
            double? engineHoursFirstOccurrence = null,
            double? engineHoursLastOccurrence = null,
            int? occurrenceCount = null)
        {
            // The constructor copies the values as given, and every argument is optional, so any
            // of the five can stay null when the source did not report it. Nothing here checks
            // that the first occurrence comes before the last one, or that the count is positive.
            // The properties also have public setters, so a caller can change the values after
            // construction, and equality is not overridden for this type.
            UtcTimestampFirstOccurrence = utcTimestampFirstOccurrence;
            UtcTimestampLastOccurrence = utcTimestampLastOccurrence;
            EngineHoursFirstOccurrence = engineHoursFirstOccurrence;
            EngineHoursLastOccurrence = engineHoursLastOccurrence;
            OccurrenceCount = occurrenceCount;
        }

        /// <summary>
        /// Gets the utc timestamp of the first occurrence.
        /// </summary>
        /// <value>
        /// The utc timestamp of the first occurrence.
        /// </value>
        public DateTime? UtcTimestampFirstOccurrence { get; set; }

        /// <summary>
        /// Gets the utc timestamp of the last occurrence.
        /// </summary>
        /// <value>
        /// The utc timestamp of the last occurrence.
        /// </value>
        public DateTime? UtcTimestampLastOccurrence { get; set; }

        /// <summary>
        /// Gets the engine hours of the first occurrence.
        /// </summary>
        /// <value>
        /// The engine hours of the first occurrence.
        /// </value>
        public double? EngineHoursFirstOccurrence { get; set; }

        /// <summary>
        /// Gets the engine hours of the last occurrence.
        /// </summary>
        /// <value>
        /// The engine hours of the last occurrence.
        /// </value>
        public double? EngineHoursLastOccurrence { get; set; }

        /// <summary>
        /// Gets the occurrence count.
        /// </summary>
        /// <value>
        /// The occurrence count.
        /// </value>
        public int? OccurrenceCount { get; set; }
    }
}
