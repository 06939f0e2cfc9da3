/*
 * Runs the per-channel CAN protocol probes for an RP1210 adapter in parallel and collects what
 * they find. Channel 1 is always probed, and channel 2 as well when the adapter reports more than
 * one ISO 11898 channel. Each channel uses the auto-baud task only if auto-baud was requested and
 * the adapter supports it, and the fixed-speed task otherwise. Adapters that are not RP1210, or
 * that list neither J1939 nor the ISO 15765 network layer, get no child tasks, so both result
 * getters return null.
 */
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.GenericRp1210;

namespace Torronix.ApciPlus.Tools;

internal class CheckForCanBasedProtocolsTask : AllFinishParallelTaskSet
{
    private readonly IAdapter adapter;
    private readonly ushort sa;
    private readonly TimingParameters timingParameters;
    private readonly IEnumerable<uint> canIds;
    private readonly ArchitectureRequestProperties properties;
    private bool autoBaude;

    public CheckForCanBasedProtocolsTask(IAdapter adapter, ushort sa, TimingParameters timingParameters,
        IEnumerable<uint> canIds,
        ArchitectureRequestProperties properties, bool autoBaude, int priority)
        : base(priority)
    {
        failOnSingleFail     = false;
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
        if (adapter is Rp1210Adapter rp1210Adapter)
        {
            // Only checks the adapter's own protocol list; the channel tasks then decide per
            // protocol which probes to create.
            if (HasJ1939 || HasIso15765)
            {
                if (autoBaude && rp1210Adapter.SupportsCanAutoBaud)
                {
                    Add(new CheckCanbasedProtocolsOnCanChannelAutoBaudTask(1, rp1210Adapter, sa, timingParameters,
                        canIds, Priority));
                    if (TwoChannelsAvailable(rp1210Adapter))
                    {
                        Add(new CheckCanbasedProtocolsOnCanChannelAutoBaudTask(2, rp1210Adapter, sa, timingParameters,
                            canIds, Priority));
                    }
                }
                else
                {
                    Add(new CheckCanbasedProtocolsOnCanChannelNoAutoBaudTask(1, rp1210Adapter, sa, timingParameters,
                        properties, canIds, Priority));
                    if (TwoChannelsAvailable(rp1210Adapter))
                    {
                        Add(new CheckCanbasedProtocolsOnCanChannelNoAutoBaudTask(2, rp1210Adapter, sa, timingParameters,
                            properties, canIds, Priority));
                    }
                }
            }
        }
    }

    private static bool TwoChannelsAvailable(Rp1210Adapter rp1210Adapter)
    {
        // The channel count is taken for the ISO 11898 protocol even when only J1939 is listed.
        return rp1210Adapter.GetNumberOfChannels(Communication.Iso11898DataLinkLayer.Protocol) > 1;
    }

    private bool HasJ1939  => adapter.Protocols.Contains(Communication.SaeJ1939.Protocol);

    private bool HasIso15765 => adapter.Protocols.Contains(Iso15765NetworkLayer.Protocol);

    public List<Architecture.Commands.Iso15765Result>? GetIso15765Results()
    {
        List<Architecture.Commands.Iso15765Result> list = [];
        // The cast holds because only the two per-channel task types, both implementing the
        // results interface, are ever added here.
        foreach (ICheckCanbasedProtocolsOnCanChannelResults j15765Task in Tasks.Cast<ICheckCanbasedProtocolsOnCanChannelResults>())
        {
            if (j15765Task.GetIso15765Result() != null)
            {
                list.Add(j15765Task.GetIso15765Result());
            }
        }

        // An empty list is turned into null, so callers see null both when no probe ran and when
        // no probe found anything.
        if (list.Count == 0)
        {
            return null;
        }

        return list;
    }

    public List<Architecture.Commands.J1939Result>? GetJ1939Results()
    {
        List<Architecture.Commands.J1939Result> list = [];
        foreach (ICheckCanbasedProtocolsOnCanChannelResults j1939Task in Tasks.Cast<ICheckCanbasedProtocolsOnCanChannelResults>())
        {
            // Each channel contributes at most one J1939 result, taken from the last J1939 probe
            // it created.
            if (j1939Task.GetIsoJ1939Result() != null)
            {
                list.Add(j1939Task.GetIsoJ1939Result());
            }
        }

        if (list.Count == 0)
        {
            return null;
        }

        return list;
    }
}
