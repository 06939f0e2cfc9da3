/*
 * Pairs settable timing values with statistics on Br and Cs averages.
 */
namespace Torronix.ApciPlus.Communication.Iso15765.NetworkLayer
{
    public interface ITimeable
    {
        ITiming Timing { get; }

        IStatistics Statistics { get; }
    }
}
