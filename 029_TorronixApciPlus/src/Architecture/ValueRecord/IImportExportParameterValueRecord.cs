using System.Collections.Generic;
using System.Xml.Linq;



namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    #region IImportExportParameterValueRecord Interface
    /// <summary>
    /// XML import and export of a parameter's value, definition and referenced global objects.
    /// </summary>
    internal interface IImportExportParameterValueRecord
    {
        #region Export methods
        /// <summary>
        /// Export a parameter value item (XElement)
        /// </summary>
        XElement ExportValueItem();

        /// <summary>
        /// Export a parameter value item (XElement) and use the 
        /// default caption when there is no caption value
        /// </summary>
        XElement ExportValueItem(bool useDefaultCaptions);
        /// <summary>
        /// Reads the value back from an element produced by ExportValueItem.
        /// </summary>
        void ImportValueItem(XElement item);
        /// <summary>
        /// Export a parameter definition item (XML)
        /// </summary>
        XElement ExportDefinitionItem();
        /// <summary>
        /// Export the objetcs refferenced in the record (if any)
        /// </summary>
        IEnumerable<XElement> ExportGlobalObjectsFromRecord();
        #endregion Export methods
    }
    #endregion IImportExportParameterValueRecord Interface
}
