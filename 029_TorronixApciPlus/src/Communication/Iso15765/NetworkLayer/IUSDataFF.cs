/*
 * Raises an Indication with message type, AI, length and timestamp, but no data.
 */
namespace Torronix.ApciPlus.Communication.Iso15765.NetworkLayer
{
    public interface IUSDataFF
    {
        #region Events
        event USDataFF.IndicationDelegate Indication;
        #endregion
    }
}
