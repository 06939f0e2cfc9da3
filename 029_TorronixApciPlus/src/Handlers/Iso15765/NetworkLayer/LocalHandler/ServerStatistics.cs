using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;

namespace Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.LocalHandler;

/// <summary>
/// Running averages of receive and send times, reset together.
/// </summary>
internal class ServerStatistics : IStatistics
{
    private readonly Lock statLock = new();
    private uint m_BrAverage;
    private uint m_BrAmount;
    private uint m_CsAverage;
    private uint m_CsAmount;

    public void Reset()
    {
        using Lock.Scope _ = statLock.EnterScope();
        m_BrAmount = 0;
        m_BrAverage = 0;
        m_CsAmount = 0;
        m_CsAverage = 0;
    }

    public uint BrAverage
    {
        get
        {
            using Lock.Scope _ = statLock.EnterScope();
            return m_BrAverage;
        }
    }

    public uint CsAverage
    {
        get
        {
            using Lock.Scope _ = statLock.EnterScope();
            return m_CsAverage;
        }
    }

    /// <summary>
    /// Average over all receive times in ms, 0 indicates no CFs received.
    /// </summary>
    /// <param name="br">Receive time in ms</param>
    public void AddBrTime(uint br)
    {
        using Lock.Scope _ = statLock.EnterScope();
        // Incremental mean: from average 10, adding 16 as the third sample gives 10 + 6/3 = 12.
        int diff = (int)(br - m_BrAverage);
        // Signed diff lets the average fall; integer division truncates toward zero, so each step
        // can lose up to a unit.
        m_BrAverage += (uint)(diff / (int)++m_BrAmount);
    }

    /// <summary>
    /// Average over all send times in ms, 0 indicates no CFs transmitted.
    /// </summary>
    /// <param name="cs">Send time in ms</param>
    public void AddCsTime(uint cs)
    {
        using Lock.Scope _ = statLock.EnterScope();
        int diff = (int)(cs - m_CsAverage);
        m_CsAverage += (uint)(diff / (int)++m_CsAmount);
    }
}
