using global::Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.GenericRp1210;
using ElvaRo.ApciPlus.Domain.GenericRp1210;
using ElvaRo.ApciPlusWrapper.Interfaces;
using Serilog;
using Microsoft.Extensions.DependencyInjection;

namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
///     Implementation of an <see cref="IGenericRp1210Adapter" />
/// </summary>
/// <seealso cref="AdapterBase{T}" />
/// <seealso cref="IGenericRp1210Adapter" />
internal class GenericRp1210Adapter : AdapterBase<ElvaRoGenericRp1210Adapter>, IGenericRp1210Adapter
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="GenericRp1210Adapter" /> class.
    /// </summary>
    /// <param name="mapperService">MapperService</param>
    /// <param name="logger">Logger Instance.</param>
    /// <param name="name">Name</param>
    /// <param name="description">Description</param>
    /// <param name="deviceId">Device Id</param>
    /// <param name="rp1210Name">RP1210 Name</param>
    /// <param name="rp1210Path">RP1210 Path</param>
    internal GenericRp1210Adapter(IMapperService mapperService, [FromKeyedServices("apciInfo")] ILogger logger, string name, string description, short deviceId, string rp1210Name, string rp1210Path)
        :this(mapperService, logger, new ElvaRoGenericRp1210Adapter(name, description, deviceId, rp1210Name, rp1210Path))
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="GenericRp1210Adapter" /> class.
    /// </summary>
    /// <param name="mapperService">MapperService</param>
    /// <param name="logger">Logger Instance.</param>
    /// <param name="apciAdapter">GenericRp1210Adapter</param>
    internal GenericRp1210Adapter(IMapperService mapperService, [FromKeyedServices("apciInfo")] ILogger logger, ElvaRoGenericRp1210Adapter apciAdapter)
        : base(mapperService, logger, apciAdapter)
    {
        // The path is copied once from the library adapter's DllPath, so later changes on the
        // wrapped adapter are not seen.
        this.Rp1210Path = apciAdapter.DllPath;
    }

    /// <inheritdoc />
    public short DeviceId => this.Wrapped.DeviceId;

    /// <inheritdoc />
    public string Rp1210Name => this.Wrapped.Rp1210Name;

    /// <inheritdoc />
    public string Rp1210Path { get; }

    /// <inheritdoc />
    public override bool IsConnected(IConnection connection)
    {
        // Connected means a hardware status could be read for this connection; a null status
        // counts as not connected.
        return this.GetHardwareStatus(connection) != null;
    }

    /// <inheritdoc />
    protected override void SetDefaultDoipIpAssignment(Torronix.ApciPlus.Communication.IConnection connection)
    {
    }

    /// <inheritdoc />
    public override string ToString() => this.Rp1210Name;
}
