/*
 * Represents a DoIP node reached at an IP address. It is built either from an id, address and GID,
 * or from a vehicle identification response, which also supplies the VIN, sync status and
 * further-action byte. The Fill overloads later add entity status and power mode data and set
 * HasEntityStatus or HasPowerMode so callers can tell which data has arrived. Clone builds a copy
 * field by field and clones the identification.
 */
using System.Net;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.DoIP.Iso13400;
using Torronix.ApciPlus.DoIP.Iso13400.Messages;

namespace Torronix.ApciPlus.DoIP.Entities;

public class DoipNode : Tea2PlusNodeBase, INodeEx
{
    /// <summary>
    /// Starts empty; only the response constructor fills in a VIN here.
    /// </summary>
    private DoipEcuIdentification identification = new();

    public DoipNode(DoipNodeId id, IPAddress address, byte[] gid)
    {
        this.Id = id;
        this.Address = address;

        this.Gid = new Gid(gid);
    }

    public DoipNode(IPAddress address, VehicleIdentificationResponse message)
    {
        // message.Eid is null when the response carries an all-0x00 or all-0xFF EID, and
        // DoipNodeId stores it as given.
        this.Id = new DoipNodeId(message.LogicalAddress, message.Eid);
        this.Address = address;

        int offset = 8;
        // The offset is passed by reference and is not used after this call.
        identification.VIN = new VehicleIdentificationNumber(message.Bytes, ref offset);

        this.Gid = message.Gid;
        this.SyncStatus = message.SyncStatus;
        this.FurtherActionRequired = message.FurtherActionRequired;
    }

    private DoipNode(DoipNode other)
    {
        this.Id = other.Id;
        this.dtcFormat = other.dtcFormat;
        this.dtcStatusAvailabilityMask = other.dtcStatusAvailabilityMask;
        // Builds a new MaximumResetTimes from the source's two values, so the source must have one
        // set.
        this.MaximumResetTimes = new MaximumResetTimes(other.MaximumResetTimes.MaximumHardResetTime, other.MaximumResetTimes.MaximumKeyOffOnResetTime);
        this.Address = other.Address;
        this.Gid = other.Gid;
        this.SyncStatus = other.SyncStatus;
        this.FurtherActionRequired = other.FurtherActionRequired;
        // Gives the copy its own identification object, though the components inside it are still
        // shared.
        this.Identification = (DoipEcuIdentification)other.Identification.Clone();
        this.MaxConcurrentTcpSockets = other.MaxConcurrentTcpSockets;
        this.CurrentlyOpenTcpSockets = other.CurrentlyOpenTcpSockets;
        this.NodeType = other.NodeType;
        this.MaxDataSize = other.MaxDataSize;
        this.HasEntityStatus = other.HasEntityStatus;
        this.DiagnosticPowerMode = other.DiagnosticPowerMode;
        this.HasPowerMode = other.HasPowerMode;
    }

    public byte FurtherActionRequired { get; }

    public byte? SyncStatus { get; }

    public IPAddress Address { get; }

    public object Clone()
    {
        return new DoipNode(this);
    }

    Architecture.Entities.INodeId Architecture.Entities.INode.Id
    {
        get { return Id; }
    }

    public DoipNodeId Id { get; }

    public bool EidEquals(byte[] eid) => true;

    public override IEcuIdentification Identification
    {
        get
        {
            return identification;
        }
        internal set
        {
            // Any value that is not a DoipEcuIdentification throws InvalidCastException here.
            this.identification = (DoipEcuIdentification)value;
        }
    }

    public Gid Gid { get; }

    /// <summary>
    /// Copies the socket counts, node type and maximum data size, and marks entity status as known.
    /// </summary>
    public void Fill(DoipEntityStatusResponse message)
    {
        this.MaxConcurrentTcpSockets = message.MaxConcurrentTcpSockets;
        this.CurrentlyOpenTcpSockets = message.CurrentlyOpenTcpSockets;
        this.NodeType = message.NodeType;
        this.MaxDataSize = message.MaxDataSize;
        this.HasEntityStatus = true;
    }

    /// <summary>
    /// Stores the power mode and marks it as known.
    /// </summary>
    public void Fill(DiagnosticPowerModeInformationResponse message)
    {
        this.DiagnosticPowerMode = message.DiagnosticPowerMode;
        this.HasPowerMode = true;
    }

    public bool HasPowerMode { get; internal set; }

    public DiagnosticPowerMode DiagnosticPowerMode { get; internal set; }

    /// <summary>
    /// Stays null until an entity status response that carries a value has been filled in.
    /// </summary>
    public uint? MaxDataSize { get; internal set; }

    public NodeType NodeType { get; internal set; }

    public byte CurrentlyOpenTcpSockets { get; internal set; }

    public byte MaxConcurrentTcpSockets { get; internal set; }

    public bool HasEntityStatus { get; internal set; }
}
