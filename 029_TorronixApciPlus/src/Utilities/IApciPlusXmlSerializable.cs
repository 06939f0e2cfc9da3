using System.Xml;

namespace Torronix.ApciPlus.Utilities;

/// <summary>
/// Interface for serialization and deserialization of complex objects to and from XML strings.
/// </summary>
public interface IApciPlusXmlSerializable
{
    /// <summary>
    /// Reads this object's state back from XML written by WriteXml, so the two methods must agree
    /// on element names and order.
    /// </summary>
    void ReadXml(XmlReader reader);
    /// <summary>
    /// Writes this object's state as XML in a form ReadXml can consume.
    /// </summary>
    void WriteXml(XmlWriter writer);
}
