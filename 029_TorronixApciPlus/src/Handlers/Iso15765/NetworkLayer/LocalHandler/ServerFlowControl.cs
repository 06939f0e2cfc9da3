/*
 * Decides whether flow control applies to an address, from three rule sets under one lock: exact
 * addresses, single target or source bytes, and allow-all flags per direction. AllowFlowControl
 * combines them, and the add, remove and clear methods edit them.
 */
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.LocalHandler;

internal class ServerFlowControl : IAdvancedFlowControl
{
    //Specific
    private readonly Lock m_lockFlowControl = new();
    /// <summary>
    /// Exact addresses, stored in outgoing orientation.
    /// </summary>
    private List<AI> m_Specific;
    private List<byte> m_Incoming;
    private List<byte> m_Outgoing;

    private bool m_allowAllIncoming = false;
    private bool m_allowAllOutgoing = false;


    public ServerFlowControl()
    {
        m_Specific = new List<AI>();
        m_Outgoing = new List<byte>();
        m_Incoming = new List<byte>();
    }

    //Specific allow

    public void Clear()
    {
        using Lock.Scope _ = m_lockFlowControl.EnterScope();
        m_Specific.Clear();
    }

    public void Add(AI ai)
    {
        using Lock.Scope _ = m_lockFlowControl.EnterScope();
        if (!m_Specific.Contains(ai))
        {
            m_Specific.Add(ai);
        }
    }
    public void ClearIncoming()
    {
        using Lock.Scope _ = m_lockFlowControl.EnterScope();
        // Clearing also drops the allow-all flag, unlike RemoveIncoming.
        m_allowAllIncoming = false;
        m_Incoming.Clear();
    }

    public void AddIncoming(byte ta)
    {
        using Lock.Scope _ = m_lockFlowControl.EnterScope();
        if (!m_Incoming.Contains(ta))
        {
            m_Incoming.Add(ta);
        }
    }

    /// <summary>
    /// Has no effect on the result while the allow-all flag is set.
    /// </summary>
    public void RemoveIncoming(byte ta)
    {
        using Lock.Scope _ = m_lockFlowControl.EnterScope();
        if(m_Incoming.Contains(ta))
        {
            m_Incoming.Remove(ta);
        }
    }

    public void AddAllIncoming()
    {
        using Lock.Scope _ = m_lockFlowControl.EnterScope();
        m_allowAllIncoming = true;
    }
    public void ClearOutgoing()
    {
        using Lock.Scope _ = m_lockFlowControl.EnterScope();
        m_allowAllOutgoing = false;
        m_Outgoing.Clear();
    }

    public void AddOutgoing(byte sa)
    {
        using Lock.Scope _ = m_lockFlowControl.EnterScope();
        if (!m_Outgoing.Contains(sa))
        {
            m_Outgoing.Add(sa);
        }
    }

    public void RemoveOutgoing(byte sa)
    {
        using Lock.Scope _ = m_lockFlowControl.EnterScope();
        if (m_Outgoing.Contains(sa))
        {
            m_Outgoing.Remove(sa);
        }
    }

    public void AddAllOutgoing()
    {
        using Lock.Scope _ = m_lockFlowControl.EnterScope();
        m_allowAllOutgoing = true;
    }

    public bool AllowFlowControl(bool isIncoming, AI ai)
    {
        // Functional addressing never gets flow control; this check runs before the lock is taken.
        if (ai.TAType == TAType.Functional)
        {
            return false;
        }

        using Lock.Scope _ = m_lockFlowControl.EnterScope();
        if (isIncoming)
        {
            if (m_allowAllIncoming)
            {
                return true;
            }
            // An incoming address passes on its target byte, or, once swapped into outgoing
            // orientation, on an exact-list match.
            return m_Incoming.Contains(ai.TAbyte) || 
                m_Specific.Contains(ai.Swap());
        }
        if (m_allowAllOutgoing)
        {
            return true;
        }
        // An outgoing address passes on its source byte or an exact match as given.
        return m_Outgoing.Contains(ai.SAbyte) || 
            m_Specific.Contains(ai);
    }
}
