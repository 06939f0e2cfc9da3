/*
 * Runs the same per-channel CAN protocol probes as the parallel variant, but one channel after
 * another, with each probe wrapped in a Shield. Probes are added only when the adapter lists J1939
 * or the ISO 15765 network layer. Auto-baud tasks are chosen when an RP1210 adapter has auto-baud
 * requested and supported. Otherwise fixed-speed tasks are used, with channel 2 added only for an
 * RP1210 adapter that reports more than one ISO 11898 channel. The result getters unwrap each
 * Shield and return null when no channel found anything.
 */
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.GenericRp1210;

namespace Torronix.ApciPlus.Tools;

internal class CheckForCanBasedProtocolsTaskInSequence : SequentialTaskSet
{
    private readonly IAdapter adapter;
    private readonly ushort sa;
    private readonly TimingParameters timingParameters;
    private readonly IEnumerable<uint> canIds;
    private readonly ArchitectureRequestProperties properties;
    private bool autoBaude;

    public CheckForCanBasedProtocolsTaskInSequence(IAdapter adapter, ushort sa, TimingParameters timingParameters,
        IEnumerable<uint> canIds,
        ArchitectureRequestProperties properties, bool autoBaude, int priority)
        : base(priority)
    {
        this.adapter       = adapter;
        this.sa            = sa;
        this.timingParameters    = timingParameters;
        this.canIds        = canIds;
        this.properties    = properties;
        this.autoBaude = autoBaude;
        InitTask();
    }

    private void InitTask()
    {
        if (HasJ1939 || HasIso15765)
        {
            // The type test, the request flag and the adapter's support must all hold; if any one
            // fails, control falls through to the fixed-speed branch, whose speed order comes from
            // properties.
            if (adapter is Rp1210Adapter rp1210Adapter && autoBaude && rp1210Adapter.SupportsCanAutoBaud)
            {
                Add(new Shield<CheckCanbasedProtocolsOnCanChannelAutoBaudTask>(new CheckCanbasedProtocolsOnCanChannelAutoBaudTask(1, rp1210Adapter, sa,
                    timingParameters, canIds, Priority)));
                if (rp1210Adapter.GetNumberOfChannels(Communication.Iso11898DataLinkLayer.Protocol) > 1)
                {
                    Add(new Shield<CheckCanbasedProtocolsOnCanChannelAutoBaudTask>(new CheckCanbasedProtocolsOnCanChannelAutoBaudTask(2, rp1210Adapter, sa,
                        timingParameters, canIds, Priority)));
                }
            }
            else
            {
                Add(new Shield<CheckCanbasedProtocolsOnCanChannelNoAutoBaudTask>(new CheckCanbasedProtocolsOnCanChannelNoAutoBaudTask(1, adapter as Rp1210Adapter, sa,
                    timingParameters, properties, canIds, Priority)));
                if (adapter is Rp1210Adapter rp1210AdapterNoAuto && rp1210AdapterNoAuto.GetNumberOfChannels(Communication.Iso11898DataLinkLayer.Protocol) > 1)
                {
                    Add(new Shield<CheckCanbasedProtocolsOnCanChannelNoAutoBaudTask>(new CheckCanbasedProtocolsOnCanChannelNoAutoBaudTask(2, rp1210AdapterNoAuto, sa,
                        timingParameters, properties, canIds, Priority)));
                }
            }
        }
    }

    private bool HasJ1939  => adapter.Protocols.Contains(Communication.SaeJ1939.Protocol);

    private bool HasIso15765 => adapter.Protocols.Contains(Iso15765NetworkLayer.Protocol);

    public List<Architecture.Commands.Iso15765Result>? GetIso15765Results()
    {
        List<Architecture.Commands.Iso15765Result> list = [];
        // Every entry is a Shield, so each is cast to IShield and its Shielded task is filtered to
        // the results interface. The same non-null result is read twice, once to test it and once
        // to add it.
        foreach (ICheckCanbasedProtocolsOnCanChannelResults checkCanbasedProtocolsOnCanChannelResults in Tasks.Cast<IShield>().Select(task => task.Shielded).OfType<ICheckCanbasedProtocolsOnCanChannelResults>())
        {
            if (checkCanbasedProtocolsOnCanChannelResults.GetIso15765Result() != null)
            {
                list.Add(checkCanbasedProtocolsOnCanChannelResults.GetIso15765Result());
            }
        }

        // Null rather than an empty list means that no channel reported ISO 15765.
        if (list.Count == 0)
        {
            return null;
        }

        return list;
    }

    public List<Architecture.Commands.J1939Result>? GetJ1939Results()
    {
        List<Architecture.Commands.J1939Result> list = [];
        // J1939 results are gathered the same way, at most one per channel.
        foreach (ICheckCanbasedProtocolsOnCanChannelResults checkCanbasedProtocolsOnCanChannelResults in Tasks.Cast<IShield>().Select(task => task.Shielded).OfType<ICheckCanbasedProtocolsOnCanChannelResults>())
        {
            if (checkCanbasedProtocolsOnCanChannelResults.GetIsoJ1939Result() != null)
            {
                list.Add(checkCanbasedProtocolsOnCanChannelResults.GetIsoJ1939Result());
            }
        }

        if (list.Count == 0)
        {
            return null;
        }

        return list;
    }

    /// <summary>
    /// Falls back to the first child exception when the sequence itself recorded none.
    /// </summary>
    public override Exception? Exception => base.Exception ?? GetFirstException();
}
