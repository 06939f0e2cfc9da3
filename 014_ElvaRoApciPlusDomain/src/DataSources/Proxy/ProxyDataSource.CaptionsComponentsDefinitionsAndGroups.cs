namespace ElvaRo.ApciPlus.Domain.DataSources.Proxy;

internal partial class ProxyDataSource
{
    /// <summary>
    /// Get captions
    /// </summary>
    /// <returns>system texts i.e. captions for parameters in system</returns>
    public global::System.Collections.Generic.Dictionary<global::Torronix.ApciPlus.Tea2Plus.Entities.NodeName, global::Torronix.ApciPlus.Tea2Plus.Entities.NodeNameCaptions> GetCaptions(global::System.Collections.Generic.IEnumerable<global::Torronix.ApciPlus.Tea2Plus.Entities.NodeName> nodeNames) => this.ExecuteDataSourceExpression(s => s.GetCaptions(nodeNames));

    /// <summary>
    /// Get captions
    /// </summary>
    public global::Torronix.ApciPlus.Tea2Plus.Entities.NodeNameCaptions GetCaptions(global::Torronix.ApciPlus.Tea2Plus.Entities.NodeName nodeName) => this.ExecuteDataSourceExpression(s => s.GetCaptions(nodeName));

    /// <summary>
    /// Retrieve all Test captions matching criteria in given filter
    /// </summary>
    /// <param name="filter">Filtering based on criteria</param>
    /// <param name="node">Used to get a localized caption</param>
    /// <returns>Dictionary of test captions</returns>
    public global::System.Collections.Generic.IDictionary<string, global::Torronix.ApciPlus.Architecture.ITestCaption> GetCaptions(global::Torronix.ApciPlus.Architecture.FilterExpression<global::Torronix.ApciPlus.Architecture.ITestFilter> filter, global::Torronix.ApciPlus.Architecture.Entities.INode node) => this.ExecuteDataSourceExpression(s => s.GetCaptions(filter, node));

    /// <summary>
    /// Overload for component captions; unlike the test-caption overload it takes no node, so no
    /// localization node is passed on. The filter and result are passed through unchanged, like
    /// every member of this partial class: each call is wrapped as a lambda over the data source
    /// and handed to ExecuteDataSourceExpression, which chooses how and where it runs. The lambda
    /// captures the filter, so what the filter holds when ExecuteDataSourceExpression evaluates the
    /// expression is what reaches the data source. This proxy adds no null or empty checks of its
    /// own, so the data source alone decides what a null or empty filter returns. A new overload on
    /// the data source needs a matching forwarding member here, or callers of the proxy cannot
    /// reach it.
    /// </summary>
    public global::System.Collections.Generic.IDictionary<string, global::Torronix.ApciPlus.Architecture.IComponentCaption> GetCaptions(global::Torronix.ApciPlus.Architecture.FilterExpression<global::Torronix.ApciPlus.Architecture.IComponentFilter> filter) => this.ExecuteDataSourceExpression(s => s.GetCaptions(filter));

    /// <summary>
    /// retrieve parameter captions and descriptions
    /// </summary>
    public global::System.Collections.Generic.List<global::Torronix.ApciPlus.Tea2.Tea2ParameterPresentation> GetCaptionsAndDescriptions(global::System.Collections.Generic.List<string> parameterCodes) => this.ExecuteDataSourceExpression(s => s.GetCaptionsAndDescriptions(parameterCodes));

    /// <summary>
    /// Returns Components sorted orderNo
    /// </summary>
    public global::System.Collections.Generic.IDictionary<ushort, global::Torronix.ApciPlus.Tea2Plus.FailureComponentData> GetComponents(string msw, global::Torronix.ApciPlus.Tea2Plus.Entities.NodeName nodeName, global::System.Collections.Generic.IEnumerable<ushort> failureComponentIdentifiers, bool translatedTexts) => this.ExecuteDataSourceExpression(s => s.GetComponents(msw, nodeName, failureComponentIdentifiers, translatedTexts));

    /// <summary>
    /// Returns Components sorted orderNo
    /// </summary>
    /// <param name="msw">Message serial Number (often called MsgOrderNo)</param>
    /// <param name="nodeName">The NodeName (for example EditSetting if nodeFamily or name are not given)</param>
    /// <param name="translatedTexts">If false the failurecode text will be in various languages, the text is in the nodes default language if true.</param>
    /// <returns>A list, one FailureComponentData element per line in the filter view</returns>
    public global::System.Collections.Generic.List<global::Torronix.ApciPlus.Tea2Plus.FailureComponentData> GetComponents(string msw, global::Torronix.ApciPlus.Tea2Plus.Entities.NodeName nodeName, bool translatedTexts) => this.ExecuteDataSourceExpression(s => s.GetComponents(msw, nodeName, translatedTexts));

    /// <summary>
    /// Returns Components, will retrieve all node names and use the translations for the default node if more than one is returned
    /// </summary>
    public global::System.Collections.Generic.List<global::Torronix.ApciPlus.Tea2Plus.FailureComponentData> GetComponents(string msw, ushort nodeFamily, bool translatedTexts) => this.ExecuteDataSourceExpression(s => s.GetComponents(msw, nodeFamily, translatedTexts));

    /// <summary>
    /// Old way of getting the components for a node.
    /// </summary>
    public string GetComponentsXml(string msw, ushort nodeFamily) => this.ExecuteDataSourceExpression(s => s.GetComponentsXml(msw, nodeFamily));

    /// <summary>
    /// Retrieve all Test definitions matching criteria in given filter
    /// </summary>
    /// <param name="filter">Filtering based on criteria</param>
    /// <returns>Dictionary of test definitions</returns>
    public global::System.Collections.Generic.IDictionary<string, global::Torronix.ApciPlus.Architecture.ITestDefinition> GetDefinitions(global::Torronix.ApciPlus.Architecture.FilterExpression<global::Torronix.ApciPlus.Architecture.ITestFilter> filter) => this.ExecuteDataSourceExpression(s => s.GetDefinitions(filter));

    /// <summary>
    /// Retrieve all Test definitions matching criteria in given filter
    /// </summary>
    /// <param name="filter">Filtering based on criteria</param>
    /// <param name="node">node</param>
    /// <returns>Dictionary of test definitions</returns>
    public global::System.Collections.Generic.IDictionary<string, global::Torronix.ApciPlus.Architecture.ITestDefinition> GetDefinitions(global::Torronix.ApciPlus.Architecture.FilterExpression<global::Torronix.ApciPlus.Architecture.ITestFilter> filter, global::Torronix.ApciPlus.Architecture.Entities.INode node) => this.ExecuteDataSourceExpression(s => s.GetDefinitions(filter, node));

    /// <summary>
    /// Returns Diagnostic Object Groups matching criteria
    /// </summary>
    /// <returns>Torronix.ApciPlus.Tea2Plus.DiagnosticObjectGroupCollection</returns>
    public global::Torronix.ApciPlus.Tea2Plus.DiagnosticObjectGroupCollection GetDiagnosticObjectGroups() => this.ExecuteDataSourceExpression(s => s.GetDiagnosticObjectGroups());

    /// <summary>
    /// Returns Diagnostic Object Groups matching criteria
    /// </summary>
    /// <returns>Torronix.ApciPlus.Tea2Plus.DiagnosticObjectGroupCollection</returns>
    public global::Torronix.ApciPlus.Tea2Plus.DiagnosticObjectGroupCollection GetDiagnosticObjectGroups(global::System.Collections.Generic.IList<global::Torronix.ApciPlus.Architecture.Entities.IParameter> parameters) => this.ExecuteDataSourceExpression(s => s.GetDiagnosticObjectGroups(parameters));

    /// <summary>
    /// Returns Diagnostic Object Groups matching criteria
    /// </summary>
    /// <param name="MSWs">MSW</param>
    /// <returns>Torronix.ApciPlus.Tea2Plus.DiagnosticObjectGroupCollection</returns>
    public global::Torronix.ApciPlus.Tea2Plus.DiagnosticObjectGroupCollection GetDiagnosticObjectGroups(global::System.Collections.Generic.IList<string> MSWs) => this.ExecuteDataSourceExpression(s => s.GetDiagnosticObjectGroups(MSWs));

    /// <summary>
    /// Returns Diagnostic Object Groups matching criteria
    /// </summary>
    /// <param name="parameterCode">Parametercode</param>
    /// <returns>Torronix.ApciPlus.Tea2Plus.DiagnosticObjectGroupCollection</returns>
    public global::Torronix.ApciPlus.Tea2Plus.DiagnosticObjectGroupCollection GetDiagnosticObjectGroups(string parameterCode) => this.ExecuteDataSourceExpression(s => s.GetDiagnosticObjectGroups(parameterCode));
}
