/*
 * Base state for one send or receive transaction of a segmented message, keyed by its address. The
 * receive constructor starts with an empty SDU and PDU list that are filled later. The send
 * constructor splits the given SDU into its PDU list at once.
 */
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.LocalHandler;

internal abstract class SduTransaction : IKeyable
{
    protected bool m_isDone = false;
    protected N_SDU m_sdu;
    /// <summary>
    /// The result starts as Error until a subclass sets it.
    /// </summary>
    protected Result m_result = Communication.Iso15765.NetworkLayer.Result.Error;
    protected List<N_PDU> m_pduList;
    protected int m_pduIndex;
    protected TimingType m_timing;
    protected readonly Stopwatch m_watch = new(Stopwatch.TimeUnit.MicroSeconds);

    protected Lock _lock_m_pduList { get; } = new();

    internal static DoubleLog log = new DoubleLog(typeof(SduTransaction));

    public SduTransaction(bool usePadding, IIso15765AddressConverter converter)
    {
        m_sdu = new N_SDU(usePadding, converter);
        m_pduList = new List<N_PDU>();
    }

    public SduTransaction(N_SDU sdu)
    {
        m_sdu = sdu;
        m_pduList = m_sdu.Decompose();
    }

    /// <summary>
    /// The address is the key, so each address maps to at most one transaction in a keyed
    /// collection.
    /// </summary>
    public object Key => m_sdu.AI;

    public N_SDU SDU => m_sdu;

    public bool IsDone => m_isDone;

    public Result Result => m_result;

    public virtual bool IsValid
    {
        get
        {
            if (m_sdu == null || m_pduList == null || m_pduList.Count == 0)
            {
                return false;
            }
            // 4095 is the largest value of a 12-bit length field.
            if (m_sdu.Length < 1 || m_sdu.Length > 4095)
            {
                return false;
            }
            return true;
        }
    }

    public TimingType Timing => m_timing;
}
