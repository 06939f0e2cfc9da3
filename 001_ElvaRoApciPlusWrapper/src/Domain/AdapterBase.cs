/*
 * Adapts a library adapter to this wrapper's IRp1210Adapter interface. Each operation maps its
 * arguments through IMapperService into the library's types, calls the wrapped adapter, and maps
 * the result back, so callers never handle library types. Both Connect overloads pass the new
 * library connection to the subclass's SetDefaultDoipIpAssignment before mapping it back. Disposal
 * follows the standard dispose pattern and releases the wrapped adapter only if it implements
 * IDisposable.
 */
using ElvaRo.ApciPlusWrapper.Interfaces;
using Serilog;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.GenericRp1210;

namespace ElvaRo.ApciPlusWrapper.Domain;

internal abstract class AdapterBase<TAdapter> : IRp1210Adapter
    where TAdapter : Torronix.ApciPlus.Communication.IAdapter
{
    /// <summary>
    /// Set after the first Dispose(bool) call so that later calls return at once.
    /// </summary>
    private bool isDisposed;

    protected AdapterBase(IMapperService mapperService, ILogger logger, TAdapter wrapped)
    {
        ArgumentNullException.ThrowIfNull(mapperService);
        ArgumentNullException.ThrowIfNull(wrapped);

        this.MapperService = mapperService;
        this.Logger = logger;
        this.Wrapped = wrapped;
    }

    /// <inheritdoc />
    public string Name => Wrapped.Name;

    /// <inheritdoc />
    public string Description => Wrapped.Description;

    protected IMapperService MapperService { get; }

    protected ILogger Logger { get; }

    internal TAdapter Wrapped { get; }

    /// <inheritdoc />
    public IAdapterSettings GetDefaultAdapterSettings(IProtocol protocol)
    {
        ArgumentNullException.ThrowIfNull(protocol);

        // The protocol is converted into the library's type, the library picks the defaults, and
        // they come back as this wrapper's settings.
        var mappedProtocol = MapperService.Map<Torronix.ApciPlus.Communication.IProtocol>(protocol);
        var mappedSettings = Wrapped.GetDefaultAdapterSettings(mappedProtocol);
        return MapperService.Map<IAdapterSettings>(mappedSettings);
    }

    /// <inheritdoc />
    public IConnection Connect(IProtocol protocol, IAdapterSettings settings)
    {
        ArgumentNullException.ThrowIfNull(protocol);
        ArgumentNullException.ThrowIfNull(settings);

        var mappedProtocol = MapperService.Map<Torronix.ApciPlus.Communication.IProtocol>(protocol);
        var mappedSettings = MapperService.Map<Torronix.ApciPlus.Communication.IAdapterSettings>(settings);
        var wrappedConnection = Wrapped.Connect(mappedProtocol, mappedSettings);

        // The subclass hook runs on the library connection before that connection is mapped and
        // returned.
        SetDefaultDoipIpAssignment(wrappedConnection);

        return MapperService.Map<IConnection>(wrappedConnection);
    }

    /// <inheritdoc />
    public IConnection Connect(IConnectionSettings connectionSettings)
    {
        ArgumentNullException.ThrowIfNull(connectionSettings);

        var mappedConnectionSettings = MapperService.Map<Torronix.ApciPlus.Communication.IConnectionSettings>(connectionSettings);
        var wrappedConnection = Wrapped.Connect(mappedConnectionSettings);
        SetDefaultDoipIpAssignment(wrappedConnection);
        return MapperService.Map<IConnection>(wrappedConnection);
    }

    /// <inheritdoc />
    public void Disconnect(IConnection connection)
    {
        ArgumentNullException.ThrowIfNull(connection);

        // The connection is mapped back to the library's type, because the wrapped adapter only
        // accepts its own connection type.
        var mappedConnection = MapperService.Map<Torronix.ApciPlus.Communication.IConnection>(connection);
        Wrapped.Disconnect(mappedConnection);
    }

    /// <inheritdoc />
    public IHardwareStatus GetHardwareStatus(IConnection connection)
    {
        try
        {
            var mappedConnection = MapperService.Map<Torronix.ApciPlus.Communication.IConnection>(connection);
            var hardwareStatus = Wrapped.GetHardwareStatus(mappedConnection);

            // Only an RP1210 hardware status is written to the debug log; any other status type is
            // mapped and returned without logging.
            if (hardwareStatus is Rp1210HardwareStatusBase rp1210HardwareStatus)
            {
                this.Logger.Debug(rp1210HardwareStatus.ToString());
            }

            return this.MapperService.Map<IHardwareStatus>(hardwareStatus);
        }
        catch (Exception e)
        {
            // Errors from mapping or from the wrapped call are logged with a full report, then
            // rethrown with 'throw;' so the original stack trace is kept.
            this.Logger.Error("Error getting hardware status from adapter\n{0}", e.CreateReport());
            throw;
        }
    }

    /// <inheritdoc />
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <inheritdoc />
    public abstract bool IsConnected(IConnection connection);

    protected virtual void Dispose(bool isDisposing)
    {
        if (this.isDisposed)
        {
            return;
        }

        // The wrapped adapter is released only on an explicit Dispose; on the finalizer path it is
        // left alone.
        if (isDisposing)
        {
            (this.Wrapped as IDisposable)?.Dispose();
        }

        this.isDisposed = true;
    }

    /// <summary>
    /// Both Connect overloads call this once the wrapped adapter has connected.
    /// </summary>
    protected abstract void SetDefaultDoipIpAssignment(Torronix.ApciPlus.Communication.IConnection connection);

    ~AdapterBase()
    {
        Dispose(false);
    }
}
