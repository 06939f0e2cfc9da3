namespace Torronix.ApciPlus.Tea2Plus.ValueRecord.XmlDefinition
{
    using System.Xml.Linq;

    /// <summary>
    /// Class used when working with the XML document DataDefinitionElement_1.0
    /// </summary>
    internal static class DataDefElement
    {
        /// <summary>
        /// Definition of the xml namespaces used in the document
        /// </summary>
        private static readonly XNamespace Namespace = "http://schemas.example/datadefinitionelement/1_0";

        /// <summary>
        /// XML elements
        /// </summary>
        public static class Elem
        {
            /// <summary> Gets DataDefinition XML element </summary>
            public static readonly XName DataDefinition = DataDefElement.Namespace + DataDefElement.Element.DataDefinition;
        }

        /// <summary>
        /// Class enclosing the relevant elements of the XML document, e.g. ValueRecord. 
        /// The elements are defined here in string format.
        /// </summary>
        private static class Element
        {
            /// <summary> DataDefinition element </summary>
            public const string DataDefinition = "DataDefinition";
        }
    }
}
