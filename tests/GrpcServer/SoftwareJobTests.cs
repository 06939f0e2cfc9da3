using System.Security.Cryptography;
using Dordera.ProdCom.Proto;
using Xunit;

namespace Tests.GrpcServer;

/// <summary>
/// The adapter stand-in (its UDS unit 0x17, DoIP behind it) and the backend stand-in, and the program connected online
/// (a download needs the unit's metadata).
/// </summary>
public sealed class SoftwareTruck() : ConnectedTruck("127.0.22.10", "127.0.22.11")
{
    /// <summary>Puts a file into the program's FidoStorage, where the software jobs take their files from.</summary>
    public byte[] Store(string name, int length)
    {
        var bytes = Enumerable.Range(0, length).Select(i => (byte)(i * 31 + 7)).ToArray();
        Directory.CreateDirectory(Path.Combine(Truck.Program.WorkFolder.FullName, "FidoStorage"));
        File.WriteAllBytes(Path.Combine(Truck.Program.WorkFolder.FullName, "FidoStorage", name), bytes);
        return bytes;
    }
}

// The software and file jobs run one after the other; these two on one connection, as one job at a time runs on a unit.
[Collection("Software jobs")]
public class SoftwareJobTests(SoftwareTruck fixture) : IClassFixture<SoftwareTruck>
{
    private readonly SoftwareTruck truck = (SoftwareTruck)fixture.Connect();

    [Fact]
    public void WriteNode_OnTheUdsUnit_AnswersTheStacksAuthorizationRefusal_AndTheConnectionGoesOn()
    {
        truck.Store("sw1.vbf", 100);
        var package = new Iso14229NodeProgrammingPackage
        {
            Node = new Iso14229Node { NodeIdentifier = ConnectedTruck.Unit.Iso14229 },
            SoftwarePackageXml = "<Package/>",
        };
        package.ContentReferenceList.Add("sw1.vbf");
        var request = new WriteNodeRequest { Header = truck.Truck.Header, WriteNodeInput = new WriteNodeInput { Iso14229NodeProgrammingPackage = package } };

        var responses = truck.Truck.Program.Stream<WriteNodeResponse>("ProductService", "WriteNode", request, 120);

        Assert.Equal("Key not valid.", responses.Last().Error.Message);
        // The write's re-list read the unit again into the bus's cache, which still holds it.
        var nodes = truck.Truck.Program.Stream<ListNodesResponse>("ProductService", "ListNodes", new ListNodesRequest { Header = truck.Truck.Header }, 30);
        Assert.Contains(nodes, r => ConnectedTruck.Unit.Iso14229.NodeName.Equals(r.Node?.Iso14229?.NodeIdentifier.NodeName));
    }

    [Theory]
    [InlineData("config.bin", "settings.bin", 5000)]
    [InlineData("empty.bin", "empty.bin", 0)]
    public void TransferFiles_OverDoip_TheUnitHoldsTheFile(string file, string destination, int length)
    {
        // Several TransferData blocks (the unit takes 1024 bytes a block) and a destination name, or an empty file.
        var bytes = truck.Store(file, length);
        var request = new TransferFilesToNodeRequest
        {
            Header = truck.Truck.Header,
            Path = "/data/",
            NodeIdentifier = ConnectedTruck.Unit,
        };
        request.FilesInformation.Add(new FileInformation { FileIdentifier = file, DestinationName = destination });

        var responses = truck.Truck.Program.Stream<ProgressResponse>("ProductService", "TransferFiles", request, 120);

        Assert.Equal(100, responses.Last().Progress);
        Assert.Contains($"Unit 17 holds /data/{destination}: {length} bytes, SHA-256 {Convert.ToHexString(SHA256.HashData(bytes))}", truck.Truck.Adapter.Output);
    }
}
