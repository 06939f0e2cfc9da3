using System.Xml;

namespace Torronix.ApciPlus.Data;

/// <summary>
/// XPath reads over an XML text with the given namespace prefixes, as Tea2PlusData reads the
/// language criteria of an update configuration. A null or empty text holds no nodes.
/// </summary>
internal class XmlUtility
{
    private readonly XmlDocument document = new XmlDocument();
    private readonly XmlNamespaceManager namespaces;

    public XmlUtility(string? xml, Dictionary<string, string> prefixes)
    {
        namespaces = new XmlNamespaceManager(document.NameTable);
        foreach (var prefix in prefixes)
            namespaces.AddNamespace(prefix.Key, prefix.Value);
        if (!string.IsNullOrEmpty(xml))
            document.LoadXml(xml);
    }

    public IEnumerable<XmlNode> GetAllNodes(string xpath)
    {
        if (document.DocumentElement == null)
            return [];
        return document.SelectNodes(xpath, namespaces)!.Cast<XmlNode>();
    }

    /// <summary>
    /// Text of the first node that the path selects from the given node, or an empty string.
    /// </summary>
    public string GetXpathValue(XmlNode node, string xpath)
    {
        return node.SelectSingleNode(xpath, namespaces)?.InnerText ?? string.Empty;
    }
}
