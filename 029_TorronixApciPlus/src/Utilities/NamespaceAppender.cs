/*
 * Wraps one XML namespace so callers can find, list and compare elements by local name without
 * qualifying each name themselves; every method builds the full name through Get.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace Torronix.ApciPlus.Utilities;

internal class NamespaceAppender
{
    private readonly XNamespace nameSpace;

    public NamespaceAppender(XNamespace nameSpace)
    {
        this.nameSpace = nameSpace;
    }

    public XName Get(string elementName)
    {
        return nameSpace + elementName;
    }

    /// <summary>
    /// Throws XmlException when the child is missing, whereas PotentialElement returns null in that
    /// case; both look only at direct children and return the first match.
    /// </summary>
    public XElement ExistingElement(XElement parent, string elementName)
    {
        var element = PotentialElement(parent, elementName);
        if (element == null)
        {
            throw new XmlException(
                $"""Expected element "{elementName}"not found in XML definition.""");
        }

        return element;
    }

    public XElement PotentialElement(XElement parent, string elementName)
    {
        return parent.Element(Get(elementName));
    }

    public IEnumerable<XElement> Elements(XElement parent, string elementName)
    {
        return parent.Elements(Get(elementName));
    }

    /// <summary>
    /// Unlike Elements, this searches the whole subtree below parent, not just its direct children.
    /// </summary>
    public IEnumerable<XElement> Descendants(XElement parent, string elementName)
    {
        return parent.Descendants(Get(elementName));
    }

    public bool AreEqual(XElement element, string elementName)
    {
        return element.Name.Equals(Get(elementName));
    }
}
