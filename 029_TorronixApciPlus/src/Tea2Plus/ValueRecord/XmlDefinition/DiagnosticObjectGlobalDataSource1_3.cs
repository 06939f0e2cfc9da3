/*
 * Builds an index over global data XML and answers lookups for units, physical dimensions, enums,
 * formulas and diagnostic object groups. The constructor parses the text once and files each
 * direct child of the root into one of five dictionaries by its id attribute, keeping the XElement
 * itself. Each id-based getter looks the id up, throws KeyNotFoundException when it is missing,
 * and otherwise reads its answer from the stored element on every call. All element names come
 * from GlbData1_3, so they carry that namespace.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Torronix.ApciPlus.Architecture.ValueRecord;

namespace Torronix.ApciPlus.Tea2Plus.ValueRecord.XmlDefinition
{
    /// <summary>
    /// When built from null this behaves as a source with no definitions, so each id-based getter
    /// throws KeyNotFoundException rather than failing on a null field.
    /// </summary>
    public class DiagnosticObjectGlobalDataSource1_3 : IDiagnosticObjectGlobalDataSource
    {
        /// <summary>
        /// Each dictionary maps the id attribute of one kind of top-level element to that element.
        /// The constructor assigns all five, either empty or filled, so none is null afterwards,
        /// and no later code writes to them.
        /// </summary>
        private Dictionary<string, XElement> enums;
        private Dictionary<string, XElement> formulas;
        private Dictionary<string, XElement> physicalDimensions;
        private Dictionary<string, XElement> units;
        private Dictionary<string, XElement> diagnosticObjectGroups;

        public DiagnosticObjectGlobalDataSource1_3(string xml)
        {
            // A null string is treated as a document with no definitions rather than as an error.
            if (xml == null)
            {
                AddEmptyCollections();
                return;
            }
            // XDocument.Load throws XmlException on malformed or empty text, so a bad document
            // fails here at construction rather than at the first lookup.
            var doc = XDocument.Load(new StringReader(xml));
            var isCorrectNamespace = doc.Root.Name.NamespaceName.Equals(GlbData1_3.Namespace.NamespaceName);

            var root = doc.Root;

            // Only direct children of the root are indexed, and they are matched by
            // namespace-qualified name, so a root in another namespace leaves every dictionary
            // empty. The five calls are independent of each other, because no definition is
            // resolved against another while indexing.
            AddUnits(root.Elements(GlbData1_3.Elem.Unit));
            AddPhysicalDimensions(root.Elements(GlbData1_3.Elem.PhysicalDimension));
            AddFormulas(root.Elements(GlbData1_3.Elem.Formula));
            AddEnums(root.Elements(GlbData1_3.Elem.Enum));
            AddDiagnosticObjectGroups(root.Elements(GlbData1_3.Elem.DiagnosticObjectGroup));
        }

        /// <summary>
        /// Gives each field an empty dictionary, so the null-input object still answers each lookup
        /// with KeyNotFoundException.
        /// </summary>
        private void AddEmptyCollections()
        {
            enums = new Dictionary<string, XElement>();
            formulas = new Dictionary<string, XElement>();
            physicalDimensions = new Dictionary<string, XElement>();
            units = new Dictionary<string, XElement>();
            diagnosticObjectGroups = new Dictionary<string, XElement>();
        }

        /// <summary>
        /// Replaces the field with a new dictionary. Dictionary.Add throws ArgumentException when
        /// two elements share an id. It throws ArgumentNullException when an element lacks the id
        /// attribute, because the string cast of a missing attribute yields null. Either failure
        /// aborts construction.
        /// </summary>
        private void AddEnums(IEnumerable<XElement> enums)
        {
            this.enums = new Dictionary<string, XElement>();
            foreach (var x in enums)
            {
                var id = (string)x.Attribute(GlbData1_3.Attr.id);
                this.enums.Add(id, x);
            }
        }

        /// <summary>
        /// Same rules as AddEnums: a duplicate or missing id throws during construction.
        /// </summary>
        private void AddFormulas(IEnumerable<XElement> formulas)
        {
            this.formulas = new Dictionary<string, XElement>();
            foreach (var x in formulas)
            {
                var id = (string)x.Attribute(GlbData1_3.Attr.id);
                this.formulas.Add(id, x);
            }
        }

        /// <summary>
        /// Same rules as AddEnums: a duplicate or missing id throws during construction.
        /// </summary>
        private void AddPhysicalDimensions(IEnumerable<XElement> physicalDimensions)
        {
            this.physicalDimensions = new Dictionary<string, XElement>();
            foreach (var x in physicalDimensions)
            {
                var id = (string)x.Attribute(GlbData1_3.Attr.id);
                this.physicalDimensions.Add(id, x);
            }
        }

        /// <summary>
        /// Same rules as AddEnums: a duplicate or missing id throws during construction.
        /// </summary>
        private void AddUnits(IEnumerable<XElement> units)
        {
            this.units = new Dictionary<string, XElement>();
            foreach (var x in units)
            {
                var id = (string)x.Attribute(GlbData1_3.Attr.id);
                this.units.Add(id, x);
            }
        }

        /// <summary>
        /// Same rules as AddEnums: a duplicate or missing id throws during construction.
        /// </summary>
        private void AddDiagnosticObjectGroups(IEnumerable<XElement> diagnosticObjectGroups)
        {
            this.diagnosticObjectGroups = new Dictionary<string, XElement>();
            foreach (var x in diagnosticObjectGroups)
            {
                var id = (string)x.Attribute(GlbData1_3.Attr.id);
                this.diagnosticObjectGroups.Add(id, x);
            }
        }

        #region Unit definition

        /// <summary>
        /// Returns 0 when the unit has no Name. Once Name is present, its CaptionRef is required.
        /// Empty text raises ArgumentException, and other text is parsed as an unsigned 32-bit
        /// number, so &lt;CaptionRef&gt;42&lt;/CaptionRef&gt; gives 42.
        /// </summary>
        public uint GetUnitCaptionId(string unitGlobalId)
        {
            XElement element;
            if (!this.units.TryGetValue(unitGlobalId, out element))
            {
                throw new KeyNotFoundException(string.Format("Unit with id {0} not found;", unitGlobalId));
            }

            var name = element.Element(GlbData1_3.Elem.Name);
            // Name element is optional
            if (name == null)
            {
                return 0;
            }
            // Unlike the physical dimension and group versions, an absent CaptionRef is not turned
            // into 0 here.
            var captionRef = name.Element(GlbData1_3.Elem.CaptionRef);

            // captionRef is mandatory, if there is no throw exception
            if (string.IsNullOrEmpty(captionRef.Value))
            {
                throw new ArgumentException(string.Format("CaptionRef must not be null or empty. Unit with id {0}", unitGlobalId));
            }

            return (uint)captionRef;
        }

        /// <summary>
        /// Returns "" when Name or Caption is absent, and a present but empty Caption also gives
        /// "", so callers cannot tell these cases apart.
        /// </summary>
        public string GetUnitDefaultCaption(string unitGlobalId)
        {
            XElement element;
            if (!this.units.TryGetValue(unitGlobalId, out element))
            {
                throw new KeyNotFoundException(string.Format("Unit with id {0} not found;", unitGlobalId));
            }

            var name = element.Element(GlbData1_3.Elem.Name);
            // Name element is optional
            if (name == null)
            {
                return "";
            }
            var caption = name.Element(GlbData1_3.Elem.Caption);
            // Caption is optional (captionRef most not be null or empty), by default return ""
            if (caption == null)
            {
                return "";
            }
            return (string)caption;
        }

        /// <summary>
        /// Returns the globalDataRef attribute of the unit's PhysicalDimension child, or null when
        /// that attribute is absent. The child element itself is required.
        /// </summary>
        public string GetUnitPhysicalDimension(string unitGlobalId)
        {
            XElement element;
            if (!this.units.TryGetValue(unitGlobalId, out element))
            {
                throw new KeyNotFoundException(string.Format("Unit with id {0} not found;", unitGlobalId));
            }

            return (string)element.Element(GlbData1_3.Elem.PhysicalDimension).Attribute(GlbData1_3.Attr.globalDataRef);
        }

        /// <summary>
        /// The double cast parses with XmlConvert in invariant culture: "1000" or "1E3" give 1000,
        /// while "1,5" throws FormatException. A missing element makes the cast throw
        /// ArgumentNullException.
        /// </summary>
        public double GetUnitFactorSiToUnit(string unitGlobalId)
        {
            XElement element;
            if (!this.units.TryGetValue(unitGlobalId, out element))
            {
                throw new KeyNotFoundException(string.Format("Unit with id {0} not found;", unitGlobalId));
            }

            return (double)element.Element(GlbData1_3.Elem.FactorSIToUnit);
        }

        /// <summary>
        /// Same parsing as the factor: invariant-culture text, and the element is required.
        /// </summary>
        public double GetUnitOffsetSiToUnit(string unitGlobalId)
        {
            XElement element;
            if (!this.units.TryGetValue(unitGlobalId, out element))
            {
                throw new KeyNotFoundException(string.Format("Unit with id {0} not found;", unitGlobalId));
            }

            return (double)element.Element(GlbData1_3.Elem.OffsetSIToUnit);
        }

        /// <summary>
        /// Parsed as a 32-bit integer, so text such as "-1" is accepted. The element is required.
        /// </summary>
        public int GetUnitDeltaNumberOfDecimals(string unitGlobalId)
        {
            XElement element;
            if (!this.units.TryGetValue(unitGlobalId, out element))
            {
                throw new KeyNotFoundException(string.Format("Unit with id {0} not found;", unitGlobalId));
            }

            return (int)element.Element(GlbData1_3.Elem.DeltaNumberOfDecimal);
        }

        /// <summary>
        /// Optional flag that defaults to false. Present text goes through the bool cast, which
        /// accepts forms such as "true", "false", "1" and "0" and throws FormatException for
        /// anything else.
        /// </summary>
        public bool GetUnitInvertCalculationSIToUnit(string unitGlobalId)
        {
            XElement element;
            if (!this.units.TryGetValue(unitGlobalId, out element))
            {
                throw new KeyNotFoundException(string.Format("Unit with id {0} not found;", unitGlobalId));
            }

            var invertCalculationSIToUnit = element.Element(GlbData1_3.Elem.InvertCalculationSIToUnit);
            // An absent element casts to null. Both null and empty text are treated as false
            // before the bool cast is reached.
            return !string.IsNullOrEmpty((string)invertCalculationSIToUnit) && (bool)invertCalculationSIToUnit;
        }

        #endregion

        #region PhysicalDimension definition

        /// <summary>
        /// Both Name and its CaptionRef are optional here, and either one missing gives 0. An empty
        /// CaptionRef still reaches the uint cast and throws FormatException.
        /// </summary>
        public uint GetPhysicalDimensionCaptionId(string pdGlobalId)
        {
            XElement element;
            if (!this.physicalDimensions.TryGetValue(pdGlobalId, out element))
            {
                throw new KeyNotFoundException(string.Format("PhysicalDimension with id {0} not found;", pdGlobalId));
            }

            var name = element.Element(GlbData1_3.Elem.Name);
            // Name element is optional
            if (name == null)
            {
                return 0;
            }
            var captionRef = name.Element(GlbData1_3.Elem.CaptionRef);
            // captionRef is optional by default return 0
            if (captionRef == null)
            {
                return 0;
            }

            return (uint)captionRef;
        }

        /// <summary>
        /// Same rules as GetUnitDefaultCaption: "" for a missing Name or Caption, otherwise the
        /// Caption text.
        /// </summary>
        public string GetPhysicalDimensionDefaultCaption(string pdGlobalId)
        {
            XElement element;
            if (!this.physicalDimensions.TryGetValue(pdGlobalId, out element))
            {
                throw new KeyNotFoundException(string.Format("PhysicalDimension with id {0} not found;", pdGlobalId));
            }

            var name = element.Element(GlbData1_3.Elem.Name);
            // Name element is optional
            if (name == null)
            {
                return "";
            }
            var caption = name.Element(GlbData1_3.Elem.Caption);
            // Caption is optional (captionRef most not be null or empty), by default return ""
            if (caption == null)
            {
                return "";
            }
            return (string)caption;
        }

        #endregion

        #region Enum definition

        /// <summary>
        /// DataSize is parsed as int and then narrowed to byte. In an unchecked context only the
        /// low 8 bits survive, so 300 would come back as 44. The element is required.
        /// </summary>
        public byte GetEnumDataSize(string enumGlobalId)
        {
            XElement element;
            if (!this.enums.TryGetValue(enumGlobalId, out element))
            {
                throw new KeyNotFoundException(string.Format("Enum with id {0} not found;", enumGlobalId));
            }

            return (byte)(int)element.Element(GlbData1_3.Elem.DataSize);
        }

        /// <summary>
        /// Counts the EnumValue children of InternalToPhys without building wrappers.
        /// InternalToPhys is required, and an empty one gives 0.
        /// </summary>
        public int GetEnumValuesCount(string enumGlobalId)
        {
            XElement element;
            if (!this.enums.TryGetValue(enumGlobalId, out element))
            {
                throw new KeyNotFoundException(string.Format("Enum with id {0} not found;", enumGlobalId));
            }
            return element.Element(GlbData1_3.Elem.InternalToPhys).Elements(GlbData1_3.Elem.EnumValue).Count();
        }

        /// <summary>
        /// The sequence is lazy and in document order. Wrappers are created anew on each
        /// enumeration, and a malformed EnumValue throws only when the affected property is read.
        /// </summary>
        public IEnumerable<IEnumValueData> GetEnumValues(string enumGlobalId)
        {
            XElement element;
            if (!this.enums.TryGetValue(enumGlobalId, out element))
            {
                throw new KeyNotFoundException(string.Format("Enum with id {0} not found;", enumGlobalId));
            }
            return element
                .Element(GlbData1_3.Elem.InternalToPhys)
                .Elements(GlbData1_3.Elem.EnumValue)
                .Select(x => (IEnumValueData)new EnumValueData(x));
        }

        /// <summary>
        /// Reads its EnumValue element on every property access, so nothing is checked when the
        /// wrapper is created.
        /// </summary>
        private class EnumValueData : IEnumValueData
        {
            XElement enumValue;
            public EnumValueData(XElement element)
            {
                enumValue = element;
            }

            /// <summary>
            /// Text is required by this property, CaptionId and Identifier. A missing Caption or
            /// Identifier under Text reads as null, while CaptionId needs its CaptionRef.
            /// </summary>
            public string DefaultCaption
            {
                get
                {
                    return (string)enumValue.Element(GlbData1_3.Elem.Text).Element(GlbData1_3.Elem.Caption);
                }
            }

            public uint CaptionId
            {
                get
                {
                    return (uint)enumValue.Element(GlbData1_3.Elem.Text).Element(GlbData1_3.Elem.CaptionRef);
                }
            }

            public ulong Value
            {
                get
                {
                    // The value attribute is parsed as an unsigned 64-bit number, so "255" gives
                    // 255. A missing attribute makes the cast throw ArgumentNullException.
                    return (ulong)enumValue.Attribute(GlbData1_3.Attr.value);
                }
            }

            public string Identifier
            {
                get
                {
                    return (string)enumValue.Element(GlbData1_3.Elem.Text).Element(GlbData1_3.Elem.Identifier);
                }
            }
        }

        /// <summary>
        /// Nothing is checked here. The Name element must exist for the returned wrapper's
        /// properties to be readable.
        /// </summary>
        public IEnumName GetEnumName(string enumGlobalId)
        {
            XElement element;
            if (!this.enums.TryGetValue(enumGlobalId, out element))
            {
                throw new KeyNotFoundException(string.Format("Enum with id {0} not found;", enumGlobalId));
            }
            return new EnumName(element.Element(GlbData1_3.Elem.Name));
        }

        /// <summary>
        /// Caption reads as null when it is absent. CaptionRef is required and parsed as uint.
        /// </summary>
        private class EnumName : IEnumName
        {
            XElement enumName;
            public EnumName(XElement element)
            {
                this.enumName = element;
            }

            public string Caption
            {
                get
                {
                    return (string)this.enumName.Element(GlbData1_3.Elem.Caption);
                }
            }

            public uint CaptionRef
            {
                get
                {
                    return (uint)this.enumName.Element(GlbData1_3.Elem.CaptionRef);
                }
            }
        }


        #endregion

        #region Formula definition

        /// <summary>
        /// Returns the Category text, or null when the element is absent.
        /// </summary>
        public string GetFormulaCategory(string formulaGlobalId)
        {
            XElement element;
            if (!this.formulas.TryGetValue(formulaGlobalId, out element))
            {
                throw new KeyNotFoundException(string.Format("Formula with id {0} not found;", formulaGlobalId));
            }

            return (string)element.Element(GlbData1_3.Elem.Category);
        }

        /// <summary>
        /// Reads a Formula child nested inside the top-level Formula element. The same qualified
        /// name serves both levels, and Element looks only at direct children. Returns null when
        /// the inner element is absent.
        /// </summary>
        public string GetFormulaExpression(string formulaGlobalId)
        {
            XElement element;
            if (!this.formulas.TryGetValue(formulaGlobalId, out element))
            {
                throw new KeyNotFoundException(string.Format("Formula with id {0} not found;", formulaGlobalId));
            }

            return (string)element.Element(GlbData1_3.Elem.Formula);
        }

        #endregion

        #region Caption definition

        public string GetCaption(uint captionId)
        {
            // We don't implement this
            return null;
        }

        #endregion

        #region DiagnosticObjectGroup definition

        /// <summary>
        /// Same optional Name and CaptionRef rules as GetPhysicalDimensionCaptionId: either one
        /// missing gives 0.
        /// </summary>
        public uint GetDiagnosticObjectGroupCaptionId(string diagObjectGroupGlobalId)
        {
            XElement element;
            if (!this.diagnosticObjectGroups.TryGetValue(diagObjectGroupGlobalId, out element))
            {
                throw new KeyNotFoundException(string.Format("DiagnosticObjectGroup with id {0} not found;", diagObjectGroupGlobalId));
            }

            var name = element.Element(GlbData1_3.Elem.Name);
            // Name element is optional
            if (name == null)
            {
                return 0;
            }
            var captionRef = name.Element(GlbData1_3.Elem.CaptionRef);
            // captionRef is optional by default return 0
            if (captionRef == null)
            {
                return 0;
            }

            return (uint)captionRef;
        }

        /// <summary>
        /// Same rules as the other default-caption getters.
        /// </summary>
        public string GetDiagnosticObjectGroupDefaultCaption(string diagObjectGroupGlobalId)
        {
            XElement element;
            if (!this.diagnosticObjectGroups.TryGetValue(diagObjectGroupGlobalId, out element))
            {
                throw new KeyNotFoundException(string.Format("DiagnosticObjectGroup with id {0} not found;", diagObjectGroupGlobalId));
            }

            var name = element.Element(GlbData1_3.Elem.Name);
            // Name element is optional
            if (name == null)
            {
                return "";
            }
            var caption = name.Element(GlbData1_3.Elem.Caption);
            // Caption is optional (captionRef most not be null or empty), by default return ""
            if (caption == null)
            {
                return "";
            }
            return (string)caption;
        }

        public string GetDiagnosticObjectGroupType(string diagObjectGroupGlobalId)
        {
            XElement element;
            if (!this.diagnosticObjectGroups.TryGetValue(diagObjectGroupGlobalId, out element))
            {
                throw new KeyNotFoundException(string.Format("DiagnosticObjectGroup with id {0} not found;", diagObjectGroupGlobalId));
            }
            // The type attribute is unqualified, as in GlbData1_3.Attr. A missing attribute is
            // turned into "" here, because the string cast would return null.
            var type = element.Attribute(GlbData1_3.Attr.type);
            if (type == null)
            {
                return "";
            }
            return (string)type;
        }
        #endregion

    }
}
