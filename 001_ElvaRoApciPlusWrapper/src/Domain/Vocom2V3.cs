using ElvaRo.ApciPlusWrapper.Interfaces;
using Serilog;
using Torronix.ApciPlus.AuthService.Request;
using ProdComVocom2V3 = ElvaRo.ApciPlus.Domain.Vocom2Rp1210Client.ProdComVocom2V3;

namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Implementation of an <see cref="IVocom2V3" /> over the library's Vocom 2 (v3) adapter.
/// </summary>
internal class Vocom2V3 : AdapterBase<ProdComVocom2V3>, IVocom2V3
{
    internal Vocom2V3(IMapperService mapperService, ILogger logger, string name, string description, string ipAddress, bool useSsl)
        : base(mapperService, logger, new ProdComVocom2V3(name, description, ipAddress, useSsl))
    {
        this.IpAddress = ipAddress;
        this.UseSsl = useSsl;
    }

    /// <inheritdoc />
    public string IpAddress { get; }

    /// <inheritdoc />
    public bool UseSsl { get; }

    /// <inheritdoc />
    public Task ReserveAdapterAsync(IAuthService authService)
    {
        ArgumentNullException.ThrowIfNull(authService);

        // The library reserves through a request auth service; its requests go to the domain
        // service through the request adapter.
        return Wrapped.ReserveAdapterAsync(new RequestAuthService(new ApciPlusImpl.RequestAuthServiceAdapter(authService)));
    }

    /// <inheritdoc />
    public void ReleaseAdapter()
    {
        Wrapped.ReleaseAdapter();
    }

    /// <inheritdoc />
    public override bool IsConnected(IConnection connection)
    {
        // Connected means a hardware status could be read for this connection.
        return this.GetHardwareStatus(connection) != null;
    }

    /// <inheritdoc />
    protected override void SetDefaultDoipIpAssignment(Torronix.ApciPlus.Communication.IConnection connection)
    {
        Wrapped.SetDefaultDoipIpAssignment(connection);
    }

    /// <inheritdoc />
    public override string ToString() => this.Name;
}
