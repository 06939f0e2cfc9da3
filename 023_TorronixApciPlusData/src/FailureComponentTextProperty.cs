using System.Xml.Linq;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Data;

/// <summary>
/// Caption of one failure component, keyed by its diagnostic object id, as Tea2PlusData.GetComponents collects them.
/// </summary>
internal record FailureComponentTextProperty(string DiagnosticObjectId, TextPropertyValue TextProperty);

/// <summary>
/// XML names of the failure component list that Tea2PlusData writes: the element and attribute
/// names are the member names the writer uses.
/// </summary>
internal static class Fail
{
    internal static class Elem
    {
        public static readonly XName FailureComponents = nameof(FailureComponents);
        public static readonly XName FailureComponent = nameof(FailureComponent);
        public static readonly XName FailureComponentIdentifier = nameof(FailureComponentIdentifier);
    }

    internal static class Attr
    {
        public static readonly XName diagnosticObjectId = nameof(diagnosticObjectId);
    }
}
