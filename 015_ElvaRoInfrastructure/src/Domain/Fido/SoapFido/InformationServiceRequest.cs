/*
 * Turns a list of file ids into a SOAP GetDownloadDetails envelope, placing the header that the
 * inherited BuildHeader supplies and wrapping each id in an array string element.
 */
using ElvaRo.Core.Interfaces;

namespace ElvaRo.Infrastructure.Domain.Fido.SoapFido;

internal class InformationServiceRequest(IReadOnlyList<string> fileIds) : FidoRequest
{
    /// <summary>
    /// A null list is rejected when the object is constructed.
    /// </summary>
    private readonly IReadOnlyList<string> fileIds = fileIds ?? throw new ArgumentNullException(nameof(fileIds));

    public override string ToString()
    {
        // Ids are joined one per line, and an empty list yields an empty FileNames element.
        var xmlRequest = @$"
<soapenv:Envelope xmlns:soapenv=""http://schemas.xmlsoap.org/soap/envelope/"" xmlns:fido=""http://torronix.net/fido"" xmlns:arr=""http://schemas.microsoft.com/2003/10/Serialization/Arrays"">
	<soapenv:Header>
		{BuildHeader()}
	</soapenv:Header>
	<soapenv:Body>
		<fido:GetDownloadDetailsRequest>
			<fido:FileNames>
				{string.Join("\n\t\t\t\t", fileIds.Select(s => "<arr:string>" + s + "</arr:string>"))}
			</fido:FileNames>
		</fido:GetDownloadDetailsRequest>
	</soapenv:Body>
</soapenv:Envelope>";

        return CleanString(xmlRequest);
    }
}
