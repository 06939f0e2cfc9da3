/*
 * Renders a SOAP request for one file by identifier, optionally starting at a resume byte offset.
 * ToString wraps the envelope in a multipart section delimited by Separator, takes its header from
 * the base class, and normalizes the result through CleanString.
 */
namespace ElvaRo.Infrastructure.Domain.Fido.SoapFido;

internal class DownloadFileRequest : FidoRequest
{
    private readonly string fileId;
    private readonly int resumeByte;

    /// <summary>
    /// A fresh GUID per request, used as the multipart boundary after the leading dashes.
    /// </summary>
    public string Separator { get; } = Guid.NewGuid().ToString();

    internal DownloadFileRequest(
        string fileId,
        int resumeByte = 0)
    {
        this.fileId = fileId ?? throw new ArgumentNullException(nameof(fileId));
        this.resumeByte = resumeByte;
    }

    public override string ToString()
    {
        /* SOAP 1.2 */
        var content = $@"
--{this.Separator}
Content-ID: <http://tempuri.org/0>
Content-Transfer-Encoding: 8bit
Content-Type: application/xop+xml;charset=utf-8;type=""text/xml""

<s:Envelope xmlns:s=""http://schemas.xmlsoap.org/soap/envelope/"">
	<s:Header>
		{this.BuildHeader()}
	</s:Header>
	<s:Body>
		<FileTransferInfo xmlns=""http://torronix.net/fido"" xmlns:i=""http://www.w3.org/2001/XMLSchema-instance"">
			<FileName>{this.fileId}</FileName>
			<ResumeByte>{this.resumeByte}</ResumeByte>
		</FileTransferInfo>
	</s:Body>
</s:Envelope>";

        // Trim removes the leading newline, so the text starts with the boundary line, and every
        // line ends in CRLF.
        return this.CleanString(content);
    }
}
