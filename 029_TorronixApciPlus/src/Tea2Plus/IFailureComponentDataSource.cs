/*
 * Data source for the failure components of an MSW, looked up by identifiers with a node name, by
 * node name alone, or by node family, each with a choice of translated texts. It also reports
 * whether one DTC or fault code, or a list of them, is supported by an MSW, and builds a
 * byte-keyed DTC dictionary from a DOID filter and a list of nodes.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Tea2Plus;

public interface IFailureComponentDataSource : IDataSource
{
    IDictionary<ushort, FailureComponentData> GetComponents(
        string msw, NodeName nodeName, IEnumerable<ushort> failureComponentIdentifiers, bool translatedTexts);

    List<FailureComponentData> GetComponents(
        string msw, NodeName nodeName, bool translatedTexts);

    List<FailureComponentData> GetComponents(
        string msw, ushort nodeFamily, bool translatedTexts);

    /// <summary>
    /// Returns the component data as an XML string, not as objects.
    /// </summary>
    string GetComponentsXml(string msw, ushort nodeFamily);

    bool IsDtcSupportedByMsw(Dtc dtc, string msw);
    bool IsDtcSupportedByMsw(ushort faultCode, string msw);
    bool AreDtcsSupportedByMsw(List<Dtc> dtcs, string msw);
    bool AreDtcsSupportedByMsw(List<ushort> faultCodes, string msw);

    Dictionary<byte, Dtc> GetFailureComponentDictionary(
        DoidFilter doidFilter,
        List<Tea2PlusNode> nodes);
}
