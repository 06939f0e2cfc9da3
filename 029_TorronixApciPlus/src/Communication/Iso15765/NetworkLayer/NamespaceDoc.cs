namespace Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;

/// <summary>
/// ApciPlus namespace
///
/// Namespace containing ISO 15765 network layer code
/// </summary>
class NamespaceDoc
{
}
