/*
 * Builds compiled XML schema sets and exposes schema text kept as string resources. GetSchemaSet
 * hands the resolver from ResourceXmlResolver to a new XmlSchemaSet, so the named schema and every
 * import or include it pulls in are read from assembly resources and never from the network. The
 * string properties give direct access to the same resource strings that the resolver falls back
 * to by name.
 */
using System.Xml.Schema;

namespace Torronix.ApciPlus.Schemas
{
    internal static class XsdSchemas
    {
 
        // Get single parameter schema from properties object
        internal static string GetSchema(string schemaName)
        {
            // The resource manager returns null for an unknown name, so a missing schema comes
            // back as an empty string and callers cannot tell it apart from an empty resource.
            return Properties.Resources.ResourceManager.GetString(schemaName) ?? string.Empty;
        }

        /// <summary>
        /// Each property reads one resource string through the generated Resources accessor.
        /// </summary>
        internal static string ApciPlus_1_0 => Properties.Resources.ApciPlus_1_0;

        internal static string ApciPlus_1_1 => Properties.Resources.ApciPlus_1_1;

        internal static string ApciPlus_1_2 => Properties.Resources.ApciPlus_1_2;

        internal static string ApciPlus_1_3 => Properties.Resources.ApciPlus_1_3;

        internal static string ApciPlus_1_4 => Properties.Resources.ApciPlus_1_4;

        internal static string ApciPlus_1_5 => Properties.Resources.ApciPlus_1_5;

        internal static string ApciPlus_1_6 => Properties.Resources.ApciPlus_1_6;

        internal static string ApciPlus_1_7 => Properties.Resources.ApciPlus_1_7;

        internal static string ApciPlus_1_8 => Properties.Resources.ApciPlus_1_8;

        internal static string ApciPlus_1_9 => Properties.Resources.ApciPlus_1_9;

        internal static string Caption => Properties.Resources.Caption;

        internal static string NodeName => Properties.Resources.NodeName;

        /// <summary>
        /// The resolver maps a reference without ".xsd" to these names by turning dots and dashes
        /// into underscores, so "Value-1.0.5-Final" resolves to Value_1_0_5_Final.
        /// </summary>
        internal static string CommonTypes_1_1_3_Final => Properties.Resources.CommonTypes_1_1_3_Final;

        internal static string CommonTypes_1_1_2_Final => Properties.Resources.CommonTypes_1_1_2_Final;

        internal static string DataDefinition_1_1_0_Final => Properties.Resources.DataDefinition_1_1_0_Final;

        internal static string DataDefinition_1_2_5_Final_Rev1 => Properties.Resources.DataDefinition_1_2_5_Final_Rev1;

        internal static string DataDefinition_1_2_5_Final => Properties.Resources.DataDefinition_1_2_5_Final;

        internal static string DataDefinition_1_3_0_Final => Properties.Resources.DataDefinition_1_3_0_Final;

        internal static string DataDefinitionElement_1_0_0_Final => Properties.Resources.DataDefinitionElement_1_0_0_Final;

        internal static string DiagnosticObjectGlobalData => Properties.Resources.DiagnosticObjectGlobalData;

        internal static string DiagnosticObjectGlobalData_1_3_5_Final => Properties.Resources.DiagnosticObjectGlobalData_1_3_5_Final;

        internal static string DTCImplementationInfo_1_1_0_Final => Properties.Resources.DTCImplementationInfo_1_1_0_Final;

        internal static string DTCImplementationInfo_1_0_0_Final => Properties.Resources.DTCImplementationInfo_1_0_0_Final;

        internal static string DTCMetadata => Properties.Resources.DTCMetadata;

        internal static string GenericItemGroup_1_1_0_Final => Properties.Resources.GenericItemGroup_1_1_0_Final;

        internal static string MeasurementSystem_1_0_0_Final => Properties.Resources.MeasurementSystem_1_0_0_Final;

        internal static string ParameterMetadata_2_2_8_Final => Properties.Resources.ParameterMetadata_2_2_8_Final;

        internal static string ParameterValue_2_1_3_Final => Properties.Resources.ParameterValue_2_1_3_Final;

        internal static string Routine_1_2_5_Final => Properties.Resources.Routine_1_2_5_Final;

        internal static string Routine_1_3_0_Final => Properties.Resources.Routine_1_3_0_Final;

        internal static string Tea2DataDefinition_1_0_0_Final => Properties.Resources.Tea2DataDefinition_1_0_0_Final;

        internal static string Tea2GlobalData_1_0_0_Final => Properties.Resources.Tea2GlobalData_1_0_0_Final;

        internal static string Tea2ParameterMetadata_1_0_0_Final => Properties.Resources.Tea2ParameterMetadata_1_0_0_Final;

        internal static string TEA2ParameterValue_1_0_0_Final => Properties.Resources.TEA2ParameterValue_1_0_0_Final;

        internal static string Value_1_0_5_Final => Properties.Resources.Value_1_0_5_Final;

        // Get schema set
        internal static XmlSchemaSet GetSchemaSet(string schemaName)
        {
            // The resolver must be set before Add, because Add loads the schema and resolves its
            // references at that moment.
            XmlSchemaSet schemaSet = new()
            {
                XmlResolver = new ResourceXmlResolver()
            };

            // The schema name is treated as a URI and reduced to its file name. A name containing
            // ".xsd" is read from the manifest resource "Torronix.ApciPlus.Schemas.Resources."
            // plus that name. Any other name is read as an underscored resource string and encoded
            // as ASCII.
            schemaSet.Add(
                null, // Target namespace taken from the schema itself
                schemaUri: schemaName);

            // Compile the schemaSet for use
            schemaSet.Compile();

            // Each call builds and compiles a fresh set, so callers do not share schema state.
            return schemaSet;
        }
    }
}
