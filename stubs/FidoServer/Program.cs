// Stand-in for the FIDO file server that the program reaches through -fidoEndpointUrl. It is no product code:
// it answers the two SOAP services that ElvaRo.Infrastructure's SoapFidoDownloadStrategy calls, GetDownloadDetails (name, size
// and CRC32 of each file asked for) and DownloadFile (the file from the byte asked for, as an MTOM reply), from
// the files of a folder; a file's name is its id (32 hex characters).
//   dotnet stubs/FidoServer/bin/Debug/net10.0/FidoServer.dll --urls http://127.0.0.3:5090 --files FOLDER
// and the server started with -fidoEndpointUrl http://127.0.0.3:5090. It stops when its standard input closes.
using System.IO.Hashing;
using System.Text;
using System.Text.RegularExpressions;

var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();
var folder = new DirectoryInfo(builder.Configuration["files"] ?? Directory.GetCurrentDirectory());

// The ids asked for are the arr:string elements of the request's FileNames; files the folder lacks are left out.
app.MapPost("/TorronixIt.Fido.Server.InformationService.svc", async (HttpRequest request) =>
{
    var body = await new StreamReader(request.Body).ReadToEndAsync();
    var details = Regex.Matches(body, @"<(?:\w+:)?string>([^<]*)</")
        .Select(m => FindFile(m.Groups[1].Value)).OfType<FileInfo>()
        .Select(f => $"<DownloadDetailsType><FileName>{f.Name}</FileName><FileSize>{f.Length}</FileSize>" +
                     $"<Checksum>{(int)Crc32.HashToUInt32(File.ReadAllBytes(f.FullName))}</Checksum></DownloadDetailsType>");
    return Results.Text(Envelope($"<GetDownloadDetailsResponse xmlns=\"http://torronix.net/fido\"><DownloadDetails>{string.Concat(details)}</DownloadDetails></GetDownloadDetailsResponse>"), "text/xml");
});

// The request is an MTOM message whose envelope names FileName and ResumeByte; the reply is an MTOM message
// too: the envelope part, then the file's bytes from ResumeByte on as the octet-stream part, then the closing
// boundary.
app.MapPost("/TorronixIt.Fido.Server.DownloadService.svc", async (HttpContext context) =>
{
    var body = await new StreamReader(context.Request.Body).ReadToEndAsync();
    var file = FindFile(Regex.Match(body, "<FileName>([^<]*)</FileName>").Groups[1].Value);
    if (file is null)
    {
        context.Response.StatusCode = 500;
        await context.Response.WriteAsync(Envelope("<s:Fault><faultcode>s:Client</faultcode><faultstring>File not found.</faultstring></s:Fault>"));
        return;
    }

    var resume = int.TryParse(Regex.Match(body, "<ResumeByte>(\\d+)</ResumeByte>").Groups[1].Value, out var r) ? r : 0;
    var boundary = "uuid:" + Guid.NewGuid();
    context.Response.ContentType = $"multipart/related; type=\"application/xop+xml\";start=\"<http://tempuri.org/0>\";boundary=\"{boundary}\";start-info=\"text/xml\"";
    await context.Response.WriteAsync(
        $"--{boundary}\r\nContent-ID: <http://tempuri.org/0>\r\nContent-Transfer-Encoding: 8bit\r\n" +
        "Content-Type: application/xop+xml;charset=utf-8;type=\"text/xml\"\r\n\r\n" +
        Envelope("<RemoteFileInfo xmlns=\"http://torronix.net/fido\"><FileByteStream><xop:Include href=\"cid:file\" " +
                 "xmlns:xop=\"http://www.w3.org/2004/08/xop/include\"/></FileByteStream></RemoteFileInfo>") +
        $"\r\n--{boundary}\r\nContent-ID: <file>\r\nContent-Transfer-Encoding: binary\r\n" +
        "Content-Type: application/octet-stream\r\n\r\n", Encoding.UTF8);
    var bytes = File.ReadAllBytes(file.FullName);
    await context.Response.Body.WriteAsync(bytes.AsMemory(Math.Min(resume, bytes.Length)));
    await context.Response.WriteAsync($"\r\n--{boundary}--\r\n");
});

Task.Run(() => { while (Console.In.ReadLine() != null) { } app.StopAsync(); });
app.Run();

FileInfo? FindFile(string id) =>
    Regex.IsMatch(id, "^[0-9a-fA-F]{32}$") ? folder.GetFiles().FirstOrDefault(f => f.Name.Equals(id, StringComparison.OrdinalIgnoreCase)) : null;

static string Envelope(string body) =>
    $"<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>{body}</s:Body></s:Envelope>";
