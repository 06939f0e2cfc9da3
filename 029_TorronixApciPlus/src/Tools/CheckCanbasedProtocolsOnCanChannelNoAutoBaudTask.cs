/*
 * Probes one CAN channel for ISO 15765 and J1939 at fixed bit rates, in the order chosen by the
 * request properties. Init queues the probes for the first speed, then a Cliff whose
 * EvaluateFirstTry queues the same probes at the second speed only when both results are still
 * null. DoNothing or any other value leaves the sequence empty, so both results stay null.
 */
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using static Torronix.ApciPlus.Communication.Iso11898DataLinkLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using static Torronix.ApciPlus.Communication.SaeJ1939;
using Torronix.ApciPlus.GenericRp1210;

namespace Torronix.ApciPlus.Tools;

internal class CheckCanbasedProtocolsOnCanChannelNoAutoBaudTask : SequentialTaskSet, ICheckCanbasedProtocolsOnCanChannelResults
{
    private readonly int channel;
    private readonly Rp1210Adapter rp1210Adapter;
    private readonly ushort sa;
    private readonly TimingParameters timingParameters;
    private readonly ArchitectureRequestProperties properties;
    private readonly IEnumerable<uint> canIds;
    private readonly string? pinSelection;
    private DetectIso15765Task? detectIso15765Task;
    private DetectJ1939Task? detectJ1939Task;
    /// <summary>
    /// Holds the first and second speed to try: Try250KFirst gives 250000 then 500000, and
    /// Try500KFirst gives the reverse.
    /// </summary>
    private uint[] speeds = new uint[2];

    public CheckCanbasedProtocolsOnCanChannelNoAutoBaudTask(int channel, Rp1210Adapter rp1210Adapter, ushort sa,
        TimingParameters timingParameters, ArchitectureRequestProperties properties, IEnumerable<uint> canIds,
        int priority, string? pinSelection = null)
        : base(priority)
    {
        this.channel       = channel;
        this.rp1210Adapter = rp1210Adapter;
        this.sa            = sa;
        this.timingParameters    = timingParameters;
        this.properties    = properties;
        this.canIds        = canIds;
        this.pinSelection  = pinSelection;
        Init();
    }

    private void Init()
    {
        switch (properties)
        {
            case ArchitectureRequestProperties.Try250KFirst:
                speeds[0] = 250000;
                speeds[1] = 500000;
                break;

            case ArchitectureRequestProperties.Try500KFirst:
                speeds[0] = 500000;
                speeds[1] = 250000;
                break;

            case ArchitectureRequestProperties.DoNothing:
                return;

            default:
                return;
        }

        CreateTasks(speeds[0]);
        // Tasks is empty when the adapter supports neither protocol probe, and then no second try
        // is queued either.
        if (Tasks.Count > 0)
        {
            Add(new Cliff(this,
                EvaluateFirstTry));
        }
    }

    private void EvaluateFirstTry()
    {
        // A hit on either protocol at the first speed stops the retry. The second CreateTasks call
        // overwrites the probe fields, so the results then reflect the second speed only.
        if (GetIso15765Result() == null && GetIsoJ1939Result() == null)
        {
            CreateTasks(speeds[1]);
        }
    }

    public Iso15765Result? GetIso15765Result()
    {
        return detectIso15765Task?.GetResult();
    }

    public J1939Result? GetIsoJ1939Result()
    {
        return detectJ1939Task?.GetResult();
    }

    private void CreateTasks(uint speed)
    {
        // The ISO 15765 network layer is preferred over raw ISO 11898; J1939 is probed alongside
        // only when format 2 is supported.
        if (rp1210Adapter.Protocols.Contains(Iso15765NetworkLayer.Protocol))
        {
            detectIso15765Task = new DetectIso15765Task(channel, rp1210Adapter, sa, timingParameters,
                speed, canIds, Priority, Iso15765NetworkLayer.Protocol, pinSelection);
            Add(detectIso15765Task);
        }
        else if (rp1210Adapter.Protocols.Contains(Iso11898DataLinkLayer.Protocol))
        {
            detectIso15765Task = new DetectIso15765Task(channel, rp1210Adapter, sa, timingParameters,
                speed, canIds, Priority, Iso11898DataLinkLayer.Protocol, pinSelection);
            Add(detectIso15765Task);
        }

        if (rp1210Adapter.J1939FormatsSupported.Contains(2))
        {
            detectJ1939Task = new DetectJ1939Task(channel, rp1210Adapter, speed, canIds, Priority, pinSelection);
            Add(detectJ1939Task);
        }
    }

    /// <summary>
    /// Falls back to the first child exception when the sequence itself recorded none.
    /// </summary>
    public override Exception? Exception => base.Exception ?? GetFirstException();
}
