/*
 * Reassembles one incoming segmented message, decides when flow-control frames are due and tracks
 * which timeout phase applies. Append feeds each accepted single, first or consecutive frame into
 * the shared N_SDU and PDU list. A first frame or a finished block leaves a continue-to-send frame
 * that GetFlowControl hands out once. IndicationTiming, RequestTiming and ConfirmTiming move the
 * phase between A, B and C and rearm one idle timer; when it fires, the address and a deadline go
 * to the callback given to the constructor.
 */
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Utilities;
using System.Collections.Concurrent;

namespace Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.LocalHandler;

internal class Reception : SduTransaction
{
    /// <summary>
    /// The pending flow-control frame: PrepareFlowControl sets it and GetFlowControl clears it.
    /// </summary>
    private FlowControlFrame? m_flowControl;
    /// <summary>
    /// One-shot timer whose period is set for each phase; -1 disables it.
    /// </summary>
    private readonly Timer? m_idleTimer;
    private byte m_blockSize;
    private byte m_separationTime;

    private readonly int m_N_Ar;
    private readonly int m_N_Br;
    private readonly int m_N_Cr;
    private Action<TimeoutProcedure>? m_timeoutProc;

    /// <summary>
    /// Shared by all receptions: the number of Wait frames PossiblyInsertWaitFrames queues, where 0
    /// queues none.
    /// </summary>
    public static int NumberOfWaitsBeforeCts { get; set; }

    private bool m_FlowControlPadding = false;
    /// <summary>
    /// Counts the consecutive frames the SDU accepted since the last flow-control frame was
    /// prepared.
    /// </summary>
    private byte noOfFramesSinceLastFlowControl = 0;
    /// <summary>
    /// The callback's payload: the transaction's address and the time at which the current phase
    /// expired.
    /// </summary>
    internal class TimeoutProcedure
    {
        public AI? ai;
        public uint timeStamp;
    }

    public Reception(bool rxPadding, bool txPadding, IIso15765AddressConverter converter)
       : base(rxPadding, converter)
    {
        m_FlowControlPadding = txPadding;
    }

    public Reception(ReceptionParameters parameters, uint ar, uint br, uint cr,
        Action<TimeoutProcedure> timeoutProc, bool rxPadding, bool txPadding, IIso15765AddressConverter converter)
       : base(rxPadding, converter)
    {
        m_N_Ar = (int)ar;
        m_N_Br = (int)br;
        m_N_Cr = (int)cr;
        // The timer starts disabled, and phase B starts with the stopwatch restarted, so N_Br
        // counts from construction.
        m_idleTimer = new Timer(FrameTimeout, null, -1, -1);
        m_timing = TimingType.TimingB;
        m_watch.Restart();
        m_timeoutProc = timeoutProc;
        m_blockSize = parameters.BlockSize;
        m_separationTime = parameters.SeparationTime;
        m_FlowControlPadding = txPadding;
    }

    /// <summary>
    /// Runs on a timer thread; catching here keeps an exception from leaving the callback, where it
    /// would end the process.
    /// </summary>
    private void FrameTimeout(object? data)
    {
        try
        {
            HandleFrameTimeout();
        }
        catch (Exception e)
        {
            log.Private.Error(e);
        }
    }

    private void HandleFrameTimeout()
    {
        // The delay follows the current phase: A adds N_Ar, B adds N_Br and C adds N_Cr.
        uint delay = 0;
        if (m_timing == TimingType.TimingA)
        {
            delay = (uint)m_N_Ar;
        }
        else if (m_timing == TimingType.TimingB)
        {
            delay = (uint)m_N_Br;
        }
        else if (m_timing == TimingType.TimingC)
        {
            delay = (uint)m_N_Cr;
        }
        // A pending result only disables the timer and reports nothing.
        if (m_result == Result.Pending)
        {
            m_idleTimer!.Change(-1, -1);
            return;
        }

        // The deadline is the time stamp of the PDU at m_pduIndex plus the phase's delay.
        m_timeoutProc(new TimeoutProcedure()
        {
            ai = SDU.AI,
            timeStamp = m_pduList[m_pduIndex].TimeStamp + delay
        });
    }

    public bool Append(N_PDU pdu)
    {
        bool appended = false;
        // Any other frame type leaves appended false, so the frame is rejected and not stored.
        switch (pdu.N_PCItype)
        {
            case N_PCItype.SingleFrame:
                appended = m_sdu.Append((SingleFrame)pdu);
                break;

            case N_PCItype.FirstFrame:
                appended = m_sdu.Append((FirstFrame)pdu);
                break;

            case N_PCItype.ConsecutiveFrame:
                appended = m_sdu.Append((ConsecutiveFrame)pdu);
                if (appended)
                {
                    noOfFramesSinceLastFlowControl++;
                }
                break;
        }
        if (!appended)
        {
            return false;
        }

        m_pduList.Add(pdu);
        // Completion stops the timer and marks the transaction done, so no further flow control is
        // prepared.
        if (m_sdu.IsComplete)
        {
            m_idleTimer?.Change(-1, -1);
            m_isDone = true;
        }
        else
        {
            EvaluateFlowControl(pdu);
        }
        return true;
    }

    /// <summary>
    /// A first frame always gets a flow-control frame. After that, block size 0 asks for none;
    /// otherwise one is prepared when the counter reaches the block size. For example, with block
    /// size 2 the second consecutive frame prepares one and resets the count to 0.
    /// </summary>
    private void EvaluateFlowControl(N_PDU pdu)
    {
        if (pdu.N_PCItype == N_PCItype.FirstFrame)
        {
            PrepareFlowControl(pdu);
            return;
        }
        if (pdu.N_PCItype == N_PCItype.ConsecutiveFrame)
        {
            if (m_blockSize == 0)
            {
                // Do nothing
                return;
            }
            if (noOfFramesSinceLastFlowControl >= m_blockSize)
            {
                PrepareFlowControl(pdu);
            }
        }
    }

    private void ToggleBlockSize()
    {
        m_blockSize = (byte)(m_blockSize == 1 ? 2 : 1);
    }

    private void PrepareFlowControl(N_PDU pdu)
    {
        // Swapping the address sends the frame back toward the sender.
        AI ai = pdu.AI.Swap();
        FlowControlFrame.FlowStatus status = FlowControlFrame.FlowStatus.ContinueToSend;

        m_flowControl = new FlowControlFrame(ai, status, m_blockSize,
            m_separationTime, m_FlowControlPadding, m_sdu.Converter);
        noOfFramesSinceLastFlowControl = 0;
    }

    // Send this control frame
    public FlowControlFrame? GetFlowControl()
    {
        // Hands the pending frame out once; later calls return null until another is prepared.
        FlowControlFrame? tmp = m_flowControl;
        m_flowControl = null;
        return tmp;
    }

    /// <summary>
    /// When the stored PDU count is a multiple of a nonzero block size, a flow-control frame is
    /// due: the timer stops and the watch restarts in phase B. Otherwise the next consecutive frame
    /// must arrive within N_Cr.
    /// </summary>
    public void IndicationTiming(ConsecutiveFrame pdu)
    {
        if (m_blockSize > 0 && m_pduList.Count % m_blockSize == 0)
        {
            m_watch.Restart();
            m_idleTimer?.Change(-1, -1);
            m_timing = TimingType.TimingB;
            return;
        }
        m_idleTimer?.Change(m_N_Cr, -1);
        m_timing = TimingType.TimingC;
    }

    public long RequestTiming(N_PDU pdu, ServerStatistics statistics, int aAverage)
    {
        // The watch was created with the microsecond unit, and its time is divided by 10 before it
        // is compared with N_Br.
        long elapsed = m_watch.Time / 10;
        if (m_N_Br > elapsed)
        {
            return m_N_Br - elapsed;
        }
        // Once N_Br is spent, the elapsed time goes to the statistics and N_Ar is armed in phase
        // A.
        statistics.AddBrTime((uint)(m_watch.Time / 10));
        // N_Br has run out

        m_idleTimer?.Change(m_N_Ar, -1);
        m_timing = TimingType.TimingA;

        return 0;
    }

    public void ConfirmTiming(N_PDU pdu)
    {
        FlowControlFrame? fc = pdu as FlowControlFrame;
        if (fc != null)
        {
            // Stays -1 for any status other than continue-to-send, so those statuses disable the
            // timer.
            int timeout = -1;
            if (fc.FS == FlowControlFrame.FlowStatus.ContinueToSend)
            {
                m_timing = TimingType.TimingC;
                timeout = m_N_Cr;
            }
            else if (fc.FS == FlowControlFrame.FlowStatus.Wait)
            {
                // Wait restarts phase B, so N_Br counts again before the next flow-control frame.
                m_timing = TimingType.TimingB;
                m_watch.Restart();
            }
            m_idleTimer?.Change(timeout, -1);
        }
    }

    /// <summary>
    /// Copies the address, block size, separation time, padding and converter of the given frame
    /// into each Wait frame.
    /// </summary>
    public void PossiblyInsertWaitFrames(ConcurrentQueue<N_PDU> transmitQueue, FlowControlFrame flowControl)
    {
        for (int n = 0; n < Reception.NumberOfWaitsBeforeCts; n++)
        {
            FlowControlFrame fc = new FlowControlFrame(flowControl.AI, 
                FlowControlFrame.FlowStatus.Wait, flowControl.BS,
                flowControl.STmin, flowControl.m_usePadding, flowControl.converter);
            transmitQueue.Enqueue(fc);
        }
    }
}
