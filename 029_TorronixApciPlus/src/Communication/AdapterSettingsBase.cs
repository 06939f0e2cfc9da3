/*
 * Keeps a requested bus speed, which callers set, apart from the speed currently in effect, and
 * brings the two together when ApplySettings runs against a connection. BusSpeed, ForceEolOff and
 * ApplySettings all take the same sync lock. ApplySettings first adopts the requested speed
 * without touching the adapter when the connection is a child or its Info is a suspended
 * ISuspendable. If the speeds still differ and Info is an ISuspendable, it holds that object's
 * SyncRoot and calls ChangeAdapterSpeed. Subclasses provide Name and Clone.
 */
using System;
using System.Threading;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Communication;

public abstract class AdapterSettingsBase : IAdapterSettings
{
    /// <summary>
    /// The speed last applied to the adapter; requestedBusSpeed is the one BusSpeed reads and
    /// writes.
    /// </summary>
    protected uint currentBusSpeed;
    protected uint requestedBusSpeed;

    /// <summary>
    /// Defaults to true, and the busSpeed-only constructor passes true as well.
    /// </summary>
    protected bool forceEolOff = true;
    protected readonly Lock sync = new();

    static readonly DoubleLog log = new(typeof(AdapterSettingsBase));

    /// <summary>
    /// Copies every setting but not the lock, so each copy gets its own new Lock and never shares
    /// locking with the source.
    /// </summary>
    public AdapterSettingsBase(AdapterSettingsBase other)
    {
        this.currentBusSpeed = other.currentBusSpeed;
        this.requestedBusSpeed = other.requestedBusSpeed;
        this.forceEolOff = other.forceEolOff;
        this.Channel = other.Channel;
        this.PinSelection = other.PinSelection;
    }

    public AdapterSettingsBase(uint busSpeed)
    {
        // Both speeds start equal, so ApplySettings changes nothing until BusSpeed is set to a
        // different value.
        InitializeValues(busSpeed, true);
    }

    public AdapterSettingsBase(uint busSpeed, bool forceEolOff)
    {
        InitializeValues(busSpeed, forceEolOff);
    }

    public abstract IAdapterSettings Clone();

    public override string ToString()
    {
        return this.Name;
    }

    object System.ICloneable.Clone()
    {
        return Clone();
    }

    void InitializeValues(uint busSpeed, bool forceEolOff)
    {
        this.currentBusSpeed = busSpeed;
        this.requestedBusSpeed = busSpeed;
        this.forceEolOff = forceEolOff;
    }

    /// <summary>
    /// Returns and stores the requested speed only; the adapter picks it up on the next
    /// ApplySettings call.
    /// </summary>
    public uint BusSpeed
    {
        get
        {
            using (sync.EnterScope())
            {
                return this.requestedBusSpeed;
            }
        }
        set
        {
            using (sync.EnterScope())
            {
                this.requestedBusSpeed = value;
            }
        }
    }

    public bool ForceEolOff
    {
        get
        {
            using (sync.EnterScope())
            {
                return this.forceEolOff;
            }
        }
        set
        {
            using (sync.EnterScope())
            {
                this.forceEolOff = value;
            }
        }
    }

    public int? Channel { get; set; }

    /// <summary>
    /// Exposes the applied speed, which ApplySettings updates.
    /// </summary>
    internal uint CurrentBusSpeed
    {
        get
        {
            return this.currentBusSpeed;
        }
        set
        {
            this.currentBusSpeed = value;
        }
    }

    public string PinSelection { get; set; }

    public abstract string Name { get; }

    public virtual void ApplySettings(IConnection connection)
    {
        using (sync.EnterScope())
        {
            var suspendable = connection.Info as ISuspendable;
            bool inDummyModeWithSuspendable = suspendable != null;
            // In these cases the requested speed is taken as already in effect. For example, with
            // current 250000 and requested 500000, current becomes 500000 and the change block
            // below is skipped.
            if (connection.IsChildConnection || (inDummyModeWithSuspendable && suspendable.Suspended))
            {
                this.currentBusSpeed = this.requestedBusSpeed;
            }

            // Only reached with an ISuspendable Info; holding its SyncRoot keeps the
            // suspend/resume cycle from overlapping other users of that object.
            if (inDummyModeWithSuspendable && this.currentBusSpeed != this.requestedBusSpeed)
            {
                using (suspendable.SyncRoot.EnterScope())
                {
                    log.Private.Trace("Baudrate will now be changed.");
                    ChangeAdapterSpeed(connection);
                    // Logged before the assignment below, so it shows the old and the new speed.
                    log.Private.State("Baudrate changed from {0} to {1}.", this.currentBusSpeed, this.requestedBusSpeed);
                    this.currentBusSpeed = this.requestedBusSpeed;
                }
            }
        }
    }

    /// <summary>
    /// The default applies the speed by suspending and then resuming the connection; overrides can
    /// do this another way.
    /// </summary>
    internal virtual void ChangeAdapterSpeed(IConnection connection)
    {
        connection.Suspend();
        connection.Resume();
    }
}
