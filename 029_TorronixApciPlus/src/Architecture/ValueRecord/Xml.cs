/*
 * Moves value records to and from XML strings, leaving item-level work to each record's
 * IImportExportParameterValueRecord implementation. ImportValue feeds the single child of a Value
 * root to the record, and ExportValue wraps the record's item in a new Value element.
 * GetGlobalData merges several records' global objects into one versioned document without
 * repeated ids.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;
using XmlDefinition = Torronix.ApciPlus.Tea2Plus.ValueRecord.XmlDefinition;

namespace Torronix.ApciPlus.Architecture.ValueRecord;

public static class Xml
{
    private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(Xml)));

    /// <summary>
    /// Imports a value from a string in XML format.
    /// </summary>
    /// <param name="valueRecord"></param>
    /// <param name="xmlValue"></param>
    /// <exception cref="ImportValueXMLException"></exception>
    public static void ImportValue(IValueRecord valueRecord, string xmlValue)
    {
        // Parsing comes before any check, so malformed XML fails inside XDocument.Load rather than
        // with ImportValueXMLException.
        var doc = XDocument.Load(new StringReader(xmlValue));
        var rootElement = doc.Root;
        // The root must be the Value element, and Single below then requires exactly one child
        // element, so an empty Value or one with two children throws.
        if (!rootElement.Name.Equals(XmlDefinition.Value.Elem.Value))
        {
            throw log.Error(new ImportValueXMLException("The root tag Value is missing."));
        }

        (valueRecord as IImportExportParameterValueRecord).ImportValueItem(rootElement.Elements().Single());
    }

    /// <summary>
    /// Export value record to XML.
    /// </summary>
    /// <param name="valueRecord"></param>
    /// <returns>XML for the value</returns>
    /// <exception cref="ValueExportNotPossible"></exception>
    public static string ExportValue(IValueRecord valueRecord)
    {
        // Only a record holding a value can be exported, and this is checked before the interface
        // cast.
        if (!valueRecord.HasValue)
        {
            throw log.privateLog.Error(new ValueExportNotPossible("valueRecord.HasValue == false"));
        }

        var value = new XElement(XmlDefinition.Value.Elem.Value);
        var ieRecord = valueRecord as IImportExportParameterValueRecord;
        Check.NotNull.Assert(log, ieRecord, "If value exists it shall always implement IImportExportParameterValueRecord");

        value.Add(ieRecord.ExportValueItem());

        return value.ToString();
    }

    public static string GetDataDefinition(IValueRecord valueRecord)
    {
        // Unlike ExportValue, this does not require the record to hold a value.
        var ieRecord = valueRecord as IImportExportParameterValueRecord;
        var xmlDoc = new XDocument(
            new XElement(
                XmlDefinition.DataDefElement.Elem.DataDefinition,
                ieRecord.ExportDefinitionItem()));

        return xmlDoc.ToString();
    }

    /// <summary>
    /// Two elements are equal only when both carry the same id attribute. An element without an id
    /// equals nothing, not even itself, so Distinct keeps every id-less element.
    /// </summary>
    class globalIdComparer : IEqualityComparer<XElement>
    {
        public bool Equals(XElement x, XElement y)
        {
            var xId = (string)x.Attribute(XmlDefinition.GlbData1_3.Attr.id);
            var yId = (string)y.Attribute(XmlDefinition.GlbData1_3.Attr.id);
            if (xId == null || yId == null)
            {
                return false;
            }
            return xId.Equals(yId);
        }

        public int GetHashCode(XElement obj)
        {
            var id = (string)obj.Attribute(XmlDefinition.GlbData1_3.Attr.id);
            if (id == null)
            {
                return 0;
            }
            return id.GetHashCode();
        }
    }


    /// <summary>
    /// Exports the global data section for given records.
    /// </summary>
    /// <param name="valueRecord">Value records to export global values from.</param>
    /// <returns>
    /// null in the case there is no global data.
    /// XML string with global data otherwise.
    /// </returns>
    public static string GetGlobalData(
        params IValueRecord[] valueRecord
        )
    {
        List<XElement> globalElements = new List<XElement>();

        // Null entries in the array are skipped. Each non-null record must implement the
        // import/export interface, and a null list of exports adds nothing.
        foreach (IValueRecord processValueRecord in valueRecord)
        {
            if (processValueRecord == null)
            {
                continue;
            }

            var exportRecord = processValueRecord as IImportExportParameterValueRecord;
            Check.NotNull.Require(log, exportRecord, nameof(exportRecord));
            var exportValues = exportRecord.ExportGlobalObjectsFromRecord();
            if (exportValues != null)
            {
                globalElements.AddRange(exportValues);
            }

        }
        // No global elements at all gives null instead of an empty document.
        if (globalElements.Count == 0)
        {
            return null;
        }

        // do not allow duplicate id:s
        globalElements = globalElements.Distinct(new globalIdComparer()).ToList();

        // Distinct keeps the first element seen for each id, in record order: records exporting
        // ids x,y and then y,z give x and y from the first record, and z.
        var exportDoc = new XElement(XmlDefinition.GlbData1_3.Elem.DiagnosticObjectGlobalData,
            new XAttribute(XmlDefinition.GlbData1_3.Attr.schemaVersion, "1.3"),
            globalElements);

        return exportDoc.ToString();
    }
}
