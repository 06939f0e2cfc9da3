using Dordera.ProdCom.Types.Model.Device;
using Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate;
using Dordera.ProdCom.Types.Services.ProductService;
using ElvaRo.Core.Exceptions;
using ElvaRo.Facade;
using ElvaRo.Facade.Services;
using Xunit;

namespace Tests.Facade;

/// <summary>
/// The rules ProdComService applies before it hands a call to the core.
/// </summary>
public class ProdComServiceTests
{
    /// <summary>
    /// With the connection source given here, every call that passes validation is expected to end
    /// in NotConnectedException.
    /// </summary>
    private readonly ProdComService service = new(new MapperService(), new NoConnections(), new Headers(), new Log(), new Serializer());

    /// <summary>
    /// A header for an adapter host for which these tests never hold a connection.
    /// </summary>
    private static Header Header => new() { Adapter = new Vocom2Adapter { IpAddress = "adapter.local" } };

    [Fact]
    public void CallsOnAnAdapterThatIsNotConnectedAreRefused()
    {
        Assert.Throws<NotConnectedException>(() => service.Disconnect(Header));
        Assert.Throws<NotConnectedException>(() => service.ListLamps(Header));
    }

    [Fact]
    public void SovdPushFilesNeedExactlyOneVehiclePackage()
    {
        FilePushInfo File(string name, FilePushFileType type) => new() { Name = name, Type = type, Sha256 = "00" };

        // The rules are checked in this order: no files at all, then the vehicle package count
        // (two here), then a file without a Sha256.
        Assert.Throws<SovdVehicleUpdatePushFilesEmptyException>(() => service.SovdVehicleUpdatePushFiles(Header));
        Assert.Throws<SovdVehicleUpdatePushFilesInvalidVehiclePackageCountException>(() => service.SovdVehicleUpdatePushFiles(Header,
            File("a", FilePushFileType.VehiclePackage), File("b", FilePushFileType.VehiclePackage)));
        // One vehicle package, but its Sha256 is not set, so the request is incomplete.
        Assert.Throws<IncompleteRequestException>(() => service.SovdVehicleUpdatePushFiles(Header,
            new FilePushInfo { Name = "a", Type = FilePushFileType.VehiclePackage }));

        // A valid set passes validation and only then meets the missing connection.
        Assert.Throws<NotConnectedException>(() => service.SovdVehicleUpdatePushFiles(Header,
            File("a", FilePushFileType.VehiclePackage), File("b", FilePushFileType.Artifact)));
    }
}
