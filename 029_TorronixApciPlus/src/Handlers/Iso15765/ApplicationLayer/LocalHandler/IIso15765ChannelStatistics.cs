/*
 * Statistics for ISO 15765 traffic: one channel view for functional requests, and an indexer of
 * channel views keyed by physical address.
 */
namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler
{
    public interface IIso15765ChannelStatistics
    {
        /// <summary>
        /// Clone returns another IIso15765ChannelStatistics, so a caller can keep a copy of the
        /// figures.
        /// </summary>
        IIso15765ChannelStatistics Clone();

        long NumberOfResends { get; }
    }

    public interface IIso15765PhysicalStatistics
    {
        IIso15765ChannelStatistics this[ushort physicalAddress] { get; }
    }

    public interface IIso15765Statisticable
    {
        IIso15765Statistics Statistics { get; }
    }

    public interface IIso15765Statistics
    {
        IIso15765PhysicalStatistics PhysicalStatistics { get; }

        IIso15765ChannelStatistics FunctionalStatistics { get; }
    }
}
