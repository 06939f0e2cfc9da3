/*
 * Probes one CAN channel for ISO 15765 and J1939, letting the adapter detect the bit rate first.
 * The sequence starts with the speed task and a Cliff entry whose callback,
 * EvaluateAutobaudResult, appends the next tasks to this same sequence once the speed task has
 * run. A positive detected speed runs both protocol probes in parallel at that speed. Otherwise
 * only ISO 15765 is probed, at 500000 and then at 250000. Results come from whichever probe tasks
 * the fields refer to last.
 */
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using static Torronix.ApciPlus.Communication.Iso11898DataLinkLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using static Torronix.ApciPlus.Communication.SaeJ1939;
using Torronix.ApciPlus.GenericRp1210;

namespace Torronix.ApciPlus.Tools;

internal class CheckCanbasedProtocolsOnCanChannelAutoBaudTask : SequentialTaskSet, ICheckCanbasedProtocolsOnCanChannelResults
{
    private readonly int channel;
    private readonly Rp1210Adapter rp1210Adapter;
    private readonly ushort sa;
    private readonly TimingParameters timingParameters;
    private readonly IEnumerable<uint> canIds;
    private readonly string? pinSelection;
    private DetectSpeedTask? detectSpeedTask;
    private ParallelTaskSet? parallelTask;
    private DetectIso15765Task? detectIso15765Task;
    private DetectJ1939Task? detectJ1939Task;

    public CheckCanbasedProtocolsOnCanChannelAutoBaudTask(int channel, Rp1210Adapter rp1210Adapter, ushort sa,
        TimingParameters timingParameters, IEnumerable<uint> canIds, int priority, string? pinSelection = null)
        : base(priority)
    {
        this.channel       = channel;
        this.rp1210Adapter = rp1210Adapter;
        this.sa            = sa;
        this.timingParameters    = timingParameters;
        this.canIds        = canIds;
        this.pinSelection  = pinSelection;
        Init();
    }

    private void Init()
    {
        detectSpeedTask = new DetectSpeedTask(rp1210Adapter, channel, Priority, pinSelection);
        Add(detectSpeedTask);
        Add(new Cliff<DetectSpeedTask>(detectSpeedTask,
            EvaluateAutobaudResult));
    }

    private void EvaluateAutobaudResult(DetectSpeedTask task)
    {
        var result = task.GetResult();
        // A result of zero or below is taken to mean that no speed was detected.
        if (result > 0)
        {
            parallelTask = new AllFinishParallelTaskSet(Priority);
            Add(parallelTask);
            // The ISO 15765 network-layer protocol is preferred. Raw ISO 11898 is used only when
            // the adapter lacks it, and with neither protocol no ISO 15765 probe is added.
            if (rp1210Adapter.Protocols.Contains(Iso15765NetworkLayer.Protocol))
            {
                detectIso15765Task = new DetectIso15765Task(channel, rp1210Adapter, sa, timingParameters,
                    result, canIds, Priority, Iso15765NetworkLayer.Protocol, pinSelection);
                parallelTask.Add(detectIso15765Task);
            }
            else if (rp1210Adapter.Protocols.Contains(Iso11898DataLinkLayer.Protocol))
            {
                detectIso15765Task = new DetectIso15765Task(channel, rp1210Adapter, sa, timingParameters,
                    result, canIds, Priority, Iso11898DataLinkLayer.Protocol, pinSelection);
                parallelTask.Add(detectIso15765Task);
            }

            // J1939 is probed only when the adapter lists format 2 among its supported J1939
            // formats.
            if (rp1210Adapter.J1939FormatsSupported.Contains(2))
            {
                detectJ1939Task = new DetectJ1939Task(channel, rp1210Adapter, result, canIds, Priority, pinSelection);
                parallelTask.Add(detectJ1939Task);
            }
        }
        else
        {
            // Without a detected speed J1939 is never probed, and the ISO 15765 probe is followed
            // by a Cliff that may queue a second attempt.
            if (rp1210Adapter.Protocols.Contains(Iso15765NetworkLayer.Protocol))
            {
                detectIso15765Task = new DetectIso15765Task(channel, rp1210Adapter, sa, timingParameters,
                    500000, canIds, Priority, Iso15765NetworkLayer.Protocol, pinSelection);
                Add(detectIso15765Task);
                Add(new Cliff<DetectIso15765Task>(detectIso15765Task,
                    TestNextBaudIfNessesary));
            }
            else if (rp1210Adapter.Protocols.Contains(Iso11898DataLinkLayer.Protocol))
            {
                detectIso15765Task = new DetectIso15765Task(channel, rp1210Adapter, sa, timingParameters,
                    500000, canIds, Priority, Iso11898DataLinkLayer.Protocol, pinSelection);
                Add(detectIso15765Task);
                Add(new Cliff<DetectIso15765Task>(detectIso15765Task,
                    TestNextBaudIfNessesary));
            }
        }
    }

    private void TestNextBaudIfNessesary(DetectIso15765Task task)
    {
        // Reads the field rather than the parameter; both refer to the 500000 probe at this point.
        // A null result replaces the field with a 250000 probe, so GetIso15765Result then reports
        // only the second attempt: null at 500000 followed by a hit at 250000 yields the 250000
        // result.
        if (detectIso15765Task!.GetResult() == null)
        {
            if (rp1210Adapter.Protocols.Contains(Iso15765NetworkLayer.Protocol))
            {
                detectIso15765Task = new DetectIso15765Task(channel, rp1210Adapter, sa, timingParameters,
                    250000, canIds, Priority, Iso15765NetworkLayer.Protocol, pinSelection);
                Add(detectIso15765Task);
            }
            else if (rp1210Adapter.Protocols.Contains(Iso11898DataLinkLayer.Protocol))
            {
                detectIso15765Task = new DetectIso15765Task(channel, rp1210Adapter, sa, timingParameters,
                    250000, canIds, Priority, Iso11898DataLinkLayer.Protocol, pinSelection);
                Add(detectIso15765Task);
            }
        }
    }

    public Architecture.Commands.Iso15765Result? GetIso15765Result()
    {
        return detectIso15765Task?.GetResult();
    }

    public Architecture.Commands.J1939Result? GetIsoJ1939Result()
    {
        return detectJ1939Task?.GetResult();
    }

    /// <summary>
    /// Falls back to the first exception among the child tasks when the set itself recorded none.
    /// </summary>
    public override Exception? Exception => base.Exception ?? GetFirstException();
}
