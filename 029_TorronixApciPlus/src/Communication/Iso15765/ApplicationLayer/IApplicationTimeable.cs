namespace Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer
{
    /// <summary>
    /// Timing part of the application layer settings.
    /// </summary>
    public interface IApplicationTimeable
    {
        TimingParameters SetTiming(TimingParameters param);

        TimingParameters GetTiming();

        /// <summary>
        /// Answers are used to keep the testerpresent message at the correct interval without adding more messages on the bus. This is done internally in the lack of other messages.
        /// </summary>
        bool AutomaticSessionHandling { get; set; }

        /// <summary>
        /// Pushes these settings onto an open connection.
        /// </summary>
        void ApplySettings(IConnection connection);
    }
}
