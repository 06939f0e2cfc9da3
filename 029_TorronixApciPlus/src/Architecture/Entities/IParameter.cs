using Torronix.ApciPlus.Architecture.Commands.ParameterMonitoring;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Architecture.Entities;

/// <summary>
/// Represent a parameter
/// </summary>
public interface IParameter
{
    /// <summary>
    /// ID of this parameter
    /// </summary>
    IParameterId Id { get; }

    /// <summary>
    /// The current value of the parameter
    /// </summary>
    IValueRecord Value { get; }

    /// <summary>
    /// Describes how the parameter may be accessed; the values of AccessModeType are defined
    /// elsewhere.
    /// </summary>
    AccessModeType AccessMode { get; }

    /// <summary>
    /// Value of the parameter expressed as an instance of PrimitiveValue.
    /// When accessing this property an eventual description in terms of a computation method or axis
    /// will be resolved and taken into account.
    /// </summary>
    /// <exception cref="InvalidCastException">If the value of the parameter does not resolve to a primitive value</exception>
    PrimitiveValue PrimitiveValue { get; set; }

    /// <summary>
    /// States whether a definition was loaded for this parameter
    /// </summary>
    bool HasDefinition { get; }

    /// <summary>
    /// True once the parameter has been flagged as modified and not yet reset.
    /// </summary>
    bool Changed { get; }

    /// <summary>
    /// Clears the modified flag, for example after the change has been committed to the vehicle.
    /// </summary>
    void ResetChanged();

    /// <summary>
    /// Marks the parameter as modified so that it is reported among the pending changes.
    /// </summary>
    void SetChanged();

    /// <summary>
    /// The parameter caption
    /// </summary>
    string Caption { get; }

    /// <summary>
    /// The parameter description
    /// </summary>
    string Description { get; }

    /// <summary>
    /// States if the parameter definition (e.g. scale, captions) were properly translated if possible
    /// </summary>
    bool AreTextsTranslated { get; }

    /// <summary>
    /// Settable so the user interface can hide or show the parameter independently of its
    /// definition.
    /// </summary>
    bool GUIVisible { get; set; }

    string DisplayCondition { get; }

    /// <summary>
    /// Exports information about the parameter to XML snippets, loading appropriate
    /// definitions from text files if required.
    /// </summary>
    /// <returns>Concatenation of XML snippets representing the entire parameter</returns>
    string ExportGlobalObjectsToXml();

    /// <summary>
    /// Exports information about parameter definition, for example
    /// Code (in AddressAnnotations and/or Functions), CaptionCode, AccessLevel
    /// and ValueRecord content.
    /// </summary>
    /// <returns>Parameter definition as an XML snippet</returns>
    string ExportDefinitionToXml();

    /// <summary>
    /// Exports only the current value as an XML snippet, without the definition.
    /// </summary>
    string ExportValueToXml();

    /// <summary>
    /// Same as the parameterless overload, with the choice of whether default captions are used
    /// instead of translated ones.
    /// </summary>
    string ExportValueToXml(bool useDefaultCaptions);

    /// <summary>
    /// Reads a value previously written by ExportValueToXml back into this parameter.
    /// </summary>
    void ImportValueFromXml(string parameterValue);
    /// <summary>
    /// Nodes the parameter value originates from; a parameter may be sourced from more than one
    /// node.
    /// </summary>
    IIndexable<INodeId> SourceNodes { get; }
}
