/*
 * Fetches file details and file content through two SOAP services under
 * DownloadOptions.FidoServerUrl. GetFileInformation posts a single batched request for all files.
 * It then matches each returned entry to a requested file by case-insensitive id, dropping entries
 * nobody asked for, and leaves the download URL null. GetDownloadStream posts a download request
 * with a resume offset and receives a multipart response. It reads past the part headers so the
 * returned stream starts at the file's bytes.
 */
using ElvaRo.Core.Domain;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.FileAggregate;
using ElvaRo.Infrastructure.Domain.Fido;
using ElvaRo.Infrastructure.Domain.Fido.SoapFido;
using ElvaRo.Infrastructure.Interfaces.Fido;
using System.Net.Http.Headers;

namespace ElvaRo.Infrastructure.Services.Fido;

internal class SoapFidoDownloadStrategy : DownloadStrategyBase, ISoapDownloadStrategy
{
    public SoapFidoDownloadStrategy(DownloadOptions options, ICrc32Service crc32Service, ILogService logger)
        : base(options, logger, crc32Service)
    {
    }

    public override IReadOnlyList<FidoFile> GetFileInformation(IReadOnlyList<IFileInformation> fileIds)
    {
        try
        {
            using var httpClient = new HttpClient();
            // All files go in one request, labelled by their names joined with ", ". The result
            // can be shorter than fileIds, and FirstOrDefault means that when "A" and "a" were
            // both requested, returned entry "A" takes the first one's DestinationName.
            return new InformationServiceResponse(SendRetriableHttpRequest(httpClient, () => GetInformationServiceRequest(fileIds),
                    string.Join(", ", fileIds.Select(f => string.IsNullOrWhiteSpace(f.DestinationName) ? f.FileIdentifier : f.DestinationName)),
                    HttpCompletionOption.ResponseContentRead).Content.ReadAsStringAsync().Result).Files
                             .Select(f => new { f, fileId = fileIds.FirstOrDefault(fi => fi.FileIdentifier.Equals(f.Id, StringComparison.OrdinalIgnoreCase)) })
                             .Where(c => c.fileId is not null)
                             .Select(c => new FidoFile(c.f.Id, c.f.Size, c.f.Crc32Checksum, c.fileId.DestinationName, null)).ToList();
        }
        catch (FidoException ex)
        {
            Logger.Error($"Error occurred when retrieving file information for file [{ex.FileId}].");
            throw;
        }
        catch (Exception ex)
        {
            Logger.Error($"Error occurred when retrieving file information. {ex.Message}");
            throw;
        }
    }

    private HttpRequestMessage GetInformationServiceRequest(IReadOnlyList<IFileInformation> fileIds)
    {
        // Blank identifiers are dropped. Distinct uses ordinal, case-sensitive equality, so "A"
        // and "a" are both sent.
        var request = new InformationServiceRequest(fileIds.Select(f => f.FileIdentifier).Where(fi => !string.IsNullOrWhiteSpace(fi)).Distinct().ToList()).ToString();

        var httpRequest = CreateHttpRequestMessage(HttpMethod.Post, DownloadOptions.FidoServerUrl + "/TorronixIt.Fido.Server.InformationService.svc");
        httpRequest.Content = new StringContent(request);
        httpRequest.Content.Headers.Add("SOAPAction", "http://vendor.example/fido/InformationContract/GetDownloadDetails");
        httpRequest.Content.Headers.ContentType = new MediaTypeHeaderValue("text/xml");

        return httpRequest;
    }

    private HttpRequestMessage GetDownloadRequest(string fileId, int resumeByte)
    {
        var downloadRequest = new DownloadFileRequest(fileId, resumeByte);
        var httpRequest = CreateHttpRequestMessage(HttpMethod.Post, DownloadOptions.FidoServerUrl + "/TorronixIt.Fido.Server.DownloadService.svc");

        httpRequest.Content = new StringContent(downloadRequest.ToString());
        httpRequest.Content.Headers.Add("SOAPAction", "http://vendor.example/fido/DownloadContract/DownloadFile");
        // StringContent already sets a text/plain Content-Type, so it is removed first to avoid
        // two values. TryAddWithoutValidation lets the multipart value, with its start and
        // start-info parameters and the request's Separator as boundary, through unparsed.
        httpRequest.Content.Headers.Remove("Content-Type");
        httpRequest.Content.Headers.TryAddWithoutValidation("Content-Type", $"multipart/related; type=\"application/xop+xml\";start=\"<http://tempuri.org/0>\";boundary=\"{downloadRequest.Separator}\";start-info=\"text/xml\"");

        return httpRequest;
    }

    public override Stream GetDownloadStream(int resumeByte, string fileId, HttpClient httpClient, string downloadUrl)
    {
        var stream = SendRetriableHttpRequest(httpClient, () => GetDownloadRequest(fileId, resumeByte), 
                    fileId, HttpCompletionOption.ResponseHeadersRead).Content.ReadAsStreamAsync().Result;
        if (stream.CanTimeout)
        {
            stream.ReadTimeout = (int)DownloadOptions.Timeout.TotalMilliseconds;
        }
        // Running after the timeout is set means the byte-by-byte search below is also bounded by
        // ReadTimeout.
        MoveStreamPositionToBinaryData(stream);
        return stream;
    }

    /// <summary>
    /// Reads one byte at a time without seeking, so it works on non-seekable network streams, and
    /// it stops right after the marker's blank line. Each char is cast to a byte, so the marker is
    /// ASCII. If the stream ends first, InvalidDataException is thrown.
    /// </summary>
    private static void MoveStreamPositionToBinaryData(Stream stream)
    {
        var binaryMarker = "Content-Type: application/octet-stream\r\n\r\n".ToCharArray().Select(c => (byte)c).ToList();

        var bytes = new List<byte>();
        while (!FinishWithBinaryMarker(bytes, binaryMarker))
        {
            var value = stream.ReadByte();
            if (value < 0)
            {
                throw new InvalidDataException("Binary data marker not found in download response.");
            }
            bytes.Add((byte)value);
        }
    }

    /// <summary>
    /// Compares the tail of bytes with the marker. For a 42-byte marker and 50 bytes read, index
    /// runs from 8 to 49 and maps to marker positions 0 to 41. Each call costs one pass over the
    /// marker length.
    /// </summary>
    private static bool FinishWithBinaryMarker(IReadOnlyList<byte> bytes, IReadOnlyList<byte> binaryMarker)
    {
        if (bytes.Count < binaryMarker.Count)
        {
            return false;
        }
        for (var index = bytes.Count - binaryMarker.Count; index < bytes.Count; index++)
        {
            if (bytes[index] != binaryMarker[index - bytes.Count + binaryMarker.Count])
            {
                return false;
            }
        }
        return true;
    }
}
