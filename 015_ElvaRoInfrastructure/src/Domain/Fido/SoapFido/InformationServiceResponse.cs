/*
 * Parses a SOAP download-details reply into FidoFile records as soon as it is constructed, reading
 * a name, size and checksum from each DownloadDetailsType element in document order.
 */
using System.Xml;

namespace ElvaRo.Infrastructure.Domain.Fido.SoapFido;

internal class InformationServiceResponse
{
    public InformationServiceResponse(string response)
    {
        ArgumentNullException.ThrowIfNull(response, nameof(response));

        ParseXml(response);
    }

    private void ParseXml(string xml)
    {
        try
        {
            List<FidoFile> fileList = [];

            using var stringReader = new StringReader(xml);
            using var reader = XmlReader.Create(stringReader);
            {
                while (reader.Read())
                {
                    // Only detect start elements.
                    if (reader.Name == "DownloadDetailsType" && reader.NodeType != XmlNodeType.EndElement)
                    {
                        // Moves to the FileName child and reads it, which leaves the reader on the
                        // node after that element.
                        reader.ReadToDescendant("FileName");
                        var filename = reader.ReadElementContentAsString();

                        // The previous read may already sit on FileSize; searching siblings only
                        // when it does not avoids skipping past it.
                        if (reader.Name != "FileSize")
                        {
                            reader.ReadToNextSibling("FileSize");
                        }
                        var fileSize = reader.ReadElementContentAsLong();

                        if (reader.Name != "Checksum")
                        {
                            reader.ReadToNextSibling("Checksum");
                        }
                        // Checksum is read as a signed int and reinterpreted, so -1 becomes
                        // 4294967295.
                        var checksum = (uint)int.Parse(reader.ReadElementContentAsString());

                        fileList.Add(new(filename, fileSize, checksum));
                    }

                }

                Files = fileList;
            }
        }
        catch (Exception ex)
        {
            // Any failure, such as a missing element, is rethrown as XmlException carrying the
            // whole response and the original exception.
            throw new XmlException($"Unable to parse information service response from {xml}. {ex}");
        }
    }

    public IReadOnlyList<FidoFile> Files { get; private set; }
}
