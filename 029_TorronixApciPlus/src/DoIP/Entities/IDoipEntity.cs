/*
 * Read-only description of one DoIP entity: VIN, Eid, Gid, logical address, further-action byte,
 * IP address and status. Synchronized and PowerMode are nullable and may hold no value.
 */
using System.Net;
using Torronix.ApciPlus.DoIP.Iso13400.Messages;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.DoIP.Entities
{
    public interface IDoipEntity
    {
        string Vin { get; }
        Eid Eid { get; }
        Gid Gid { get; }

        ushort LogicalAddress { get; }
        byte FurtherActionRequired { get; }

        byte? Synchronized { get; }

        IPAddress Ip { get; }

        EntityStatus Status { get; }
        DiagnosticPowerMode? PowerMode { get; }
    }
}
