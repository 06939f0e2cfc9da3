/*
 * Runs the program against two local HTTP servers, FidoServer for SOAP file ids and BackendApi for
 * filedist REST ids, both serving files from one temporary folder. It checks the gRPC FidoService
 * jobs DownloadFiles, WriteFile and DeleteFiles. FidoStandIns creates the files, starts both
 * servers and then the program. As a class fixture it is shared by all tests of FidoJobTests, so
 * files stored by one test are still present in the next. Downloads are verified by comparing the
 * stored bytes with the generated contents.
 */
using Dordera.ProdCom.Proto;
using Xunit;

namespace Tests.GrpcServer;

/// <summary>The FIDO stand-in (SOAP ids) and the backend stand-in (filedist ids), each with a file, and the program on them.</summary>
public sealed class FidoStandIns : IDisposable
{
    public const string SoapId = "0123456789abcdef0123456789abcdef";
    public const string RestId = "SW-12345.vbf";

    private readonly RunningProcess fido;
    private readonly RunningProcess backend;

    public FidoStandIns()
    {
        // The SOAP file sits at the root of the folder and the REST file under filedist, and the
        // same folder is passed to both servers.
        var files = Directory.CreateTempSubdirectory("fido-files-");
        Directory.CreateDirectory(Path.Combine(files.FullName, "filedist"));
        File.WriteAllBytes(Path.Combine(files.FullName, SoapId), SoapBytes);
        File.WriteAllBytes(Path.Combine(files.FullName, "filedist", RestId), RestBytes);
        fido = RunningProcess.StandIn("FidoServer", "Now listening on", "--urls", "http://127.0.22.3:5090", "--files", files.FullName);
        backend = RunningProcess.StandIn("BackendApi", "Now listening on", "--urls", "http://127.0.22.1:5080", "--data", files.FullName);
        // The program starts after both servers and is pointed at the FIDO server and at the
        // backend's /api base.
        Program = ProgramRun.Start("-fidoEndpointUrl", "http://127.0.22.3:5090", "-apiEndpointUrl", "http://127.0.22.1:5080/api");
    }

    /// <summary>
    /// Casting to byte keeps the low 8 bits, so i = 37 gives 259 and stores 3; because the pattern
    /// is known in advance, any stored byte that differs shows up in the comparison.
    /// </summary>
    public byte[] SoapBytes { get; } = Enumerable.Range(0, 100_000).Select(i => (byte)(i * 7)).ToArray();

    public byte[] RestBytes { get; } = Enumerable.Range(0, 90_000).Select(i => (byte)(i * 13 + 1)).ToArray();

    public ProgramRun Program { get; }

    /// <summary>
    /// Downloaded and written files land in FidoStorage under the program's work folder.
    /// </summary>
    public string Stored(string name) => Path.Combine(Program.WorkFolder.FullName, "FidoStorage", name);

    /// <summary>
    /// The program is stopped before the servers it talks to.
    /// </summary>
    public void Dispose()
    {
        Program.Dispose();
        fido.Dispose();
        backend.Dispose();
    }
}

/// <summary>
/// Tests in the same xUnit collection do not run in parallel with one another.
/// </summary>
[Collection("Software jobs")]
public class FidoJobTests(FidoStandIns standIns) : IClassFixture<FidoStandIns>
{
    private List<ProgressResponse> Download(params (string Id, string Name)[] files)
    {
        var request = new DownloadFilesRequest();
        request.FileIdentifiers.Add(files.Select(f => new FileInformation { FileIdentifier = f.Id, DestinationName = f.Name }));
        return standIns.Program.Stream<ProgressResponse>("FidoService", "DownloadFiles", request);
    }

    [Fact]
    public void DownloadFiles_SoapRestAndUrlIds_StoresTheServedBytes()
    {
        var url = $"http://127.0.22.1:5080/api/filedist/v1/content?fileId={FidoStandIns.RestId}";

        // One request mixes the three id forms: a SOAP id with no destination name, a REST id that
        // is renamed, and a full filedist URL.
        var responses = Download((FidoStandIns.SoapId, ""), (FidoStandIns.RestId, "renamed.vbf"), (url, "byurl.vbf"));

        Assert.Equal(100, responses.Last().Progress);
        Assert.Equal(standIns.SoapBytes, File.ReadAllBytes(standIns.Stored(FidoStandIns.SoapId)));
        Assert.Equal(standIns.RestBytes, File.ReadAllBytes(standIns.Stored("renamed.vbf")));
        Assert.Equal(standIns.RestBytes, File.ReadAllBytes(standIns.Stored("byurl.vbf")));
    }

    [Fact]
    public void DownloadFiles_UrlIdWithABlankDestinationName_StoresTheFileUnderItsId()
    {
        var url = $"http://127.0.22.1:5080/api/filedist/v1/content?fileId={FidoStandIns.RestId}";

        var stored = standIns.Stored(url.Replace('/', '_'));
        try
        {
            var responses = Download((url, " "));

            Assert.Equal(100, responses.Last().Progress);
            Assert.Equal(standIns.RestBytes, File.ReadAllBytes(stored));
            Assert.False(File.Exists(standIns.Stored(" ")));
        }
        finally
        {
            // Its name ends with the REST id, which the other downloads of this fixture look for.
            File.Delete(stored);
        }
    }

    [Fact]
    public void DownloadFiles_IdTheServerDoesNotHold_AnswersTheFidoError()
    {
        // An id that neither server holds ends the stream with the FIDO error in the last
        // response.
        var responses = Download(("ffffffffffffffffffffffffffffffff", ""));

        Assert.Contains("No information for file", responses.Last().Error.Message);
    }

    [Fact]
    public void WriteFile_ThenDeleteFiles_WritesTheContent_AndRemovesIt_AndNoFileWhoseNameEndsWithIt()
    {
        // "old-notes.txt" ends with "notes.txt", so deleting "notes.txt" must leave it in place.
        standIns.Program.Stream<ProgressResponse>("FidoService", "WriteFile", new WriteFileRequest { FileIdentifier = "notes.txt", Content = "hello" });
        standIns.Program.Stream<ProgressResponse>("FidoService", "WriteFile", new WriteFileRequest { FileIdentifier = "old-notes.txt", Content = "kept" });
        Assert.Equal("hello", File.ReadAllText(standIns.Stored("notes.txt")));

        var request = new DeleteFilesRequest();
        request.FileIdentifiers.Add("notes.txt");
        Assert.Equal(100, standIns.Program.Stream<ProgressResponse>("FidoService", "DeleteFiles", request).Last().Progress);
        Assert.False(File.Exists(standIns.Stored("notes.txt")));
        Assert.Equal("kept", File.ReadAllText(standIns.Stored("old-notes.txt")));
    }
}
