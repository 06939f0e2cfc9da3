/*
 * Holds the adjustable frame settings: duplex mode, send and receive frame format, padding
 * handling, and WftMax. Each setter takes SyncObject; getters read the field without it. Because
 * SyncObject is public, a caller can hold it around several reads or writes to see or make a
 * consistent set.
 */
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;

namespace Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.LocalHandler;

internal class ServerConfiguration : IConfiguration
{
    /// <summary>
    /// The defaults are full duplex, extended format and padding in both directions.
    /// </summary>
    private Duplex m_duplex = Duplex.Full;
    private CanFrameFormat m_sendFormat = CanFrameFormat.ExtendedFormat;
    private CanFrameFormat m_recvFormat = CanFrameFormat.ExtendedFormat;
    private CanFrameHandling m_sendHandling = CanFrameHandling.Padding;
    private CanFrameHandling m_recvHandling = CanFrameHandling.Padding;

    public Lock SyncObject { get; } = new();
    /// <summary>
    /// Defaults to 0.
    /// </summary>
    private uint m_WFTmax = 0;

    public uint WftMax
    {
        get
        {
            return m_WFTmax;
        }
        set
        {
            using Lock.Scope _ = SyncObject.EnterScope();
            m_WFTmax = value;
        }
    }

    public Duplex Duplex
    {
        get
        {
            return m_duplex;
        }
        set
        {
            using Lock.Scope _ = SyncObject.EnterScope();
            m_duplex = value;
        }
    }

    public CanFrameFormat SendFormat
    {
        get
        {
            return m_sendFormat;
        }
        set
        {
            using Lock.Scope _ = SyncObject.EnterScope();
            m_sendFormat = value;
        }
    }

    public CanFrameFormat ReceiveFormat
    {
        get
        {
            return m_recvFormat;
        }
        set
        {
            using Lock.Scope _ = SyncObject.EnterScope();
            m_recvFormat = value;
        }
    }

    public CanFrameHandling SendHandling
    {
        get
        {
            return m_sendHandling;
        }
        set
        {
            using Lock.Scope _ = SyncObject.EnterScope();
            m_sendHandling = value;
        }
    }

    public CanFrameHandling ReceiveHandling
    {
        get
        {
            return m_recvHandling;
        }
        set
        {
            using Lock.Scope _ = SyncObject.EnterScope();
            m_recvHandling = value;
        }
    }
}
