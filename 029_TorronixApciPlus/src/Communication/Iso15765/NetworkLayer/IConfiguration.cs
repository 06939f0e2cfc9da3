/*
 * Settable network-layer configuration: WftMax and duplex mode, plus CAN frame format and frame
 * handling, each chosen separately for sending and for receiving.
 */
namespace Torronix.ApciPlus.Communication.Iso15765.NetworkLayer
{
    public interface IConfiguration
    {
        uint WftMax { get; set; }
        Duplex Duplex { get; set; }
        CanFrameFormat SendFormat { get; set; }
        CanFrameFormat ReceiveFormat { get; set; }
        CanFrameHandling SendHandling { get; set; }
        CanFrameHandling ReceiveHandling { get; set; }
    }
}
