/*
 * Readers that take an XmlReader for hex data, binary data or binary archives, each in a plain
 * form and a stream form. Only the two hex readers also take a factory that builds the hex data.
 */
using System.Xml;

namespace Torronix.ApciPlus.Tea2Plus.Commands.SoftwareDownload;

interface IParseSoftwareXml
{
    void ReadHexDataStream(XmlReader reader, CreateHexDataDelegate createHexData);
    void ReadHexData(XmlReader reader, CreateHexDataDelegate createHexData);

    void ReadBinaryData(XmlReader reader);
    void ReadBinaryDataStream(XmlReader reader);

    void ReadBinaryArchive(XmlReader reader);
    void ReadBinaryArchiveStream(XmlReader reader);
}
