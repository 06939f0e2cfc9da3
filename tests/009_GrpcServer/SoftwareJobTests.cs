using System.Security.Cryptography;
using Dordera.ProdCom.Proto;
using Xunit;

namespace Tests.GrpcServer;

/// <summary>
/// The adapter stand-in (its UDS unit 0x17, DoIP behind it) and the backend stand-in on 127.0.22.N, and the program
/// connected online (a download needs the unit's metadata), one for each software job class.
/// </summary>
public abstract class SoftwareTruck : IDisposable
{
    private readonly Truck truck;

    protected SoftwareTruck(int address)
    {
        truck = new Truck($"127.0.22.{address}", $"127.0.22.{address + 1}");
        var connect = truck.Connect();
        if (connect.Last().Progress != 100) throw new InvalidOperationException($"Connect failed: {connect.Last()}");
    }

    public RunningProcess Adapter => truck.Adapter;

    public ProgramRun Program => truck.Program;

    public Header Header => truck.Header;

    public static NodeName Unit => new() { Family = 17, Type = 1, Position = 1 };

    /// <summary>Puts a file into the program's FidoStorage, where the software jobs take their files from.</summary>
    public byte[] Store(string name, int length)
    {
        var bytes = Enumerable.Range(0, length).Select(i => (byte)(i * 31 + 7)).ToArray();
        Directory.CreateDirectory(Path.Combine(Program.WorkFolder.FullName, "FidoStorage"));
        File.WriteAllBytes(Path.Combine(Program.WorkFolder.FullName, "FidoStorage", name), bytes);
        return bytes;
    }

    public void Dispose() => truck.Dispose();
}

public sealed class TruckForWriteNode() : SoftwareTruck(10);

public sealed class TruckForTransferFiles() : SoftwareTruck(20);

// The software and file job classes run one after the other: run beside them, WriteNode came to no answer.
[Collection("Software jobs")]
public class WriteNodeJobTests(TruckForWriteNode truck) : IClassFixture<TruckForWriteNode>
{
    [Fact]
    public void WriteNode_OnTheUdsUnit_AnswersTheStacksAuthorizationRefusal_AndTheConnectionGoesOn()
    {
        truck.Store("sw1.vbf", 100);
        var package = new Iso14229NodeProgrammingPackage
        {
            Node = new Iso14229Node { NodeIdentifier = new Iso14229NodeIdentifier { NodeName = SoftwareTruck.Unit } },
            SoftwarePackageXml = "<Package/>",
        };
        package.ContentReferenceList.Add("sw1.vbf");
        var request = new WriteNodeRequest { Header = truck.Header, WriteNodeInput = new WriteNodeInput { Iso14229NodeProgrammingPackage = package } };

        var responses = truck.Program.Stream<WriteNodeResponse>("ProductService", "WriteNode", request, 120);

        Assert.Equal("Key not valid.", responses.Last().Error.Message);
        // The write's re-list read the unit again into the bus's cache, which still holds it.
        var nodes = truck.Program.Stream<ListNodesResponse>("ProductService", "ListNodes", new ListNodesRequest { Header = truck.Header }, 30);
        Assert.Contains(nodes, r => SoftwareTruck.Unit.Equals(r.Node?.Iso14229?.NodeIdentifier.NodeName));
    }
}

[Collection("Software jobs")]
public class TransferFilesJobTests(TruckForTransferFiles truck) : IClassFixture<TruckForTransferFiles>
{
    [Fact]
    public void TransferFiles_OverDoip_TheUnitHoldsTheFile()
    {
        // Several TransferData blocks (the unit takes 1024 bytes a block) and a destination name.
        var bytes = truck.Store("config.bin", 5000);
        var request = new TransferFilesToNodeRequest
        {
            Header = truck.Header,
            Path = "/data/",
            NodeIdentifier = new NodeIdentifier { Iso14229 = new Iso14229NodeIdentifier { NodeName = SoftwareTruck.Unit } },
        };
        request.FilesInformation.Add(new FileInformation { FileIdentifier = "config.bin", DestinationName = "settings.bin" });

        var responses = truck.Program.Stream<ProgressResponse>("ProductService", "TransferFiles", request, 120);

        Assert.Equal(100, responses.Last().Progress);
        Assert.Contains($"Unit 17 holds /data/settings.bin: 5000 bytes, SHA-256 {Convert.ToHexString(SHA256.HashData(bytes))}", truck.Adapter.Output);
    }
}
