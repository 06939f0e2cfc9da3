/*
 * Holds the configured N_As, N_Ar, N_Bs and N_Cr timeouts and the Br and Cs targets. Each setter
 * takes SyncObject and getters do not, so a caller who needs several values to stay consistent can
 * lock SyncObject, which is public, itself.
 */
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;

namespace Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.LocalHandler;

internal class ServerTiming : ITiming
{
    /// <summary>
    /// The four timeouts default to 1000.
    /// </summary>
    private uint m_As = 1000;
    private uint m_Ar = 1000;
    private uint m_Bs = 1000;
    private uint m_Cr = 1000;

    /// <summary>
    /// The targets default to 0.
    /// </summary>
    private uint m_Br = 0;
    private uint m_Cs = 0;

    public Lock SyncObject { get; } = new();

    public uint AsTimeout
    {
        get
        {
            return m_As;
        }
        set
        {
            using Lock.Scope _ = SyncObject.EnterScope();
            m_As = value;
        }
    }

    public uint ArTimeout
    {
        get
        {
            return m_Ar;
        }
        set
        {
            using Lock.Scope _ = SyncObject.EnterScope();
            m_Ar = value;
        }
    }

    public uint BsTimeout
    {
        get
        {
            return m_Bs;
        }
        set
        {
            using Lock.Scope _ = SyncObject.EnterScope();
            m_Bs = value;
        }
    }

    public uint CrTimeout
    {
        get
        {
            return m_Cr;
        }
        set
        {
            using Lock.Scope _ = SyncObject.EnterScope();
            m_Cr = value;
        }
    }

    public uint BrTarget
    {
        get
        {
            return m_Br;
        }
        set
        {
            using Lock.Scope _ = SyncObject.EnterScope();
            m_Br = value;
        }
    }

    public uint CsTarget
    {
        get
        {
            return m_Cs;
        }
        set
        {
            using Lock.Scope _ = SyncObject.EnterScope();
            m_Cs = value;
        }
    }
}
