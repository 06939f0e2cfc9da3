/*
 * Converts objects to and from JSON and XML strings; JSON output is indented unless isIndented is
 * false, generic reads return a nullable T and Type-based reads return object.
 */
namespace ElvaRo.Core.Interfaces;

public interface ISerializer
{
  #region Json

  string SerializeToJson(object obj, bool isIndented = true);

  T? DeserializeFromJson<T>(string json);

  object DeserializeFromJson(Type type, string json);

  #endregion Json

  #region Xml

  string SerializeToXml(object obj);

  T? DeserializeFromXml<T>(string xml);

  object DeserializeFromXml(Type type, string xml);

  #endregion Xml
}
