/*
 * Models one routine-control on-vehicle test for a TEA2 Plus module and converts it to and from a
 * namespaced Routine XML description. Every constructor funnels into the eleven-argument one,
 * which fixes the id, execution type, value records, texts and the list of accepted execution
 * status bytes. Fill later overlays caption texts for a matching test code. GetXmlDefinition
 * writes the state out as RoutineVersion.V13 XML, and CreateFromXmlDefinition reads V12 or V13 XML
 * back into a new instance, with record bodies handled by Tea2PlusValueRecord and
 * DataDefinitionBuilder1_2. Tea2PlusOnVehicleTestId wraps the string code that keys test equality
 * and hashing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.ValueRecord.XmlDefinition;
using Torronix.ApciPlus.Utilities;
using XmlDefinition = Torronix.ApciPlus.Tea2Plus.ValueRecord.XmlDefinition;

namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    /// <summary>
    /// This class defines an On-vehicle test that can be run on a module with diagnostic library TEA2 Plus.
    /// </summary>
    public class Tea2PlusOnVehicleTest : IOnVehicleTestDefinition
    {
        /// <summary>
        /// Shared by all instances; exceptions are passed through it so they are logged before
        /// being thrown.
        /// </summary>
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(Tea2PlusOnVehicleTest)));

        /// <summary>
        /// Nullable so the ExecutionType getter can refuse an unset value; each constructor here
        /// sets it from a non-nullable argument.
        /// </summary>
        private ExecutionType? executionType = null;
        private Tea2PlusOnVehicleTestId id;
        private TextPropertyValue caption;
        private TextPropertyValue description;

        /// <summary>
        /// Builds a test from caption data only: asynchronous, no automatic stop, no records or
        /// binding, and texts marked as translated; the caption's status texts become the
        /// ECU-specific statuses.
        /// </summary>
        internal Tea2PlusOnVehicleTest(ITestCaption caption)
            : this(new Tea2PlusOnVehicleTestId(caption.TestCode), false, ExecutionType.Asynchronous, null, null, null, null, caption.Caption, caption.Description, caption.EcuSpecificExecutionStatusCaptions, true)
        { }
        /// <summary>
        /// Shorthand with no records or binding; texts are marked untranslated and no caption,
        /// description or ECU-specific statuses are set.
        /// </summary>
        internal Tea2PlusOnVehicleTest(Tea2PlusOnVehicleTestId id, bool isAutomaticStop, ExecutionType type)
            : this(id, isAutomaticStop, type, null, null, null)
        { }
        internal Tea2PlusOnVehicleTest(Tea2PlusOnVehicleTestId id, bool isAutomaticStop, ExecutionType type, IValueRecord input, IValueRecord output, IValueRecord asyncStartOutput)
            : this(id, isAutomaticStop, type, input, output, asyncStartOutput, null, false)
        { }
        internal Tea2PlusOnVehicleTest(Tea2PlusOnVehicleTestId id, bool isAutomaticStop, ExecutionType type, IValueRecord input, IValueRecord output, IValueRecord asyncStartOutput, ITestBinding binding, bool translated)
            : this(id, isAutomaticStop, type, input, output, asyncStartOutput, binding, null, null, null, translated)
        { }
        /// <summary>
        /// Copies everything from an existing definition except the binding, which stays null; the
        /// definition's Definition text becomes the description.
        /// </summary>
        internal Tea2PlusOnVehicleTest(Tea2PlusOnVehicleTestId id, ITestDefinition definition, bool translated)
            : this(id, definition.IsAutomaticStop, definition.ExecutionType, definition.InputDataDefinition, definition.OutputDataDefinition, definition.AsyncStartOutputDataDefinition, null,
                definition.Caption, definition.Definition, definition.EcuSpecificExecutionStatusValues, translated)
        { }
        /// <summary>
        /// Same as the previous overload but keeps the given binding.
        /// </summary>
        internal Tea2PlusOnVehicleTest(Tea2PlusOnVehicleTestId id, ITestDefinition definition, ITestBinding binding, bool translated)
            : this(id, definition.IsAutomaticStop, definition.ExecutionType, definition.InputDataDefinition, definition.OutputDataDefinition, definition.AsyncStartOutputDataDefinition, binding,
                definition.Caption, definition.Definition, definition.EcuSpecificExecutionStatusValues, translated)
        { }
        internal Tea2PlusOnVehicleTest(Tea2PlusOnVehicleTestId id, bool isAutomaticStop, ExecutionType type, IValueRecord input, IValueRecord output, IValueRecord asyncStartOutput, ITestBinding binding, TextPropertyValue caption, TextPropertyValue description, Dictionary<byte, TextPropertyValue> ecuSpecificExecutionStatus, bool translated)
        {
            this.id = id;
            this.IsAutomaticStop = isAutomaticStop;
            this.executionType = type;
            this.Input = input;
            this.Output = output;
            this.AsyncStartOutput = asyncStartOutput;
            this.Binding = binding;
            this.caption = caption;
            this.description = description;
            // Statuses 0 and 1 are always accepted and ECU-specific keys are appended after them,
            // so a caption dictionary with keys 5 and 7 gives the list {0, 1, 5, 7}.
            List<byte> validExecutionStatusList = new List<byte>() { 0, 1 };
            if (ecuSpecificExecutionStatus != null)
            {
                validExecutionStatusList.AddRange(ecuSpecificExecutionStatus.Select(x => x.Key));
                // The caller's dictionary is kept by reference, so later Fill calls write into
                // that same dictionary.
                this.InternalEcuSpecificExecutionStatusCaption = ecuSpecificExecutionStatus;
            }
            else
            {
                // An empty dictionary instead of null lets Fill, the XML writer and the
                // EcuSpecificExecutionStatusCaption getter enumerate it without null checks.
                this.InternalEcuSpecificExecutionStatusCaption = new Dictionary<byte, TextPropertyValue>();
            }
            // Computed once here; Fill changes status captions but never refreshes this list.
            this.ValidExecutionStatusList = validExecutionStatusList.ToArray();
            this.AreTextsTranslated = translated;
        }

        #region IOnVehicleTestDefinition Member

        /// <summary>
        /// Explicit interface member returns the struct id boxed as IOnVehicleTestId.
        /// </summary>
        IOnVehicleTestId IOnVehicleTestDefinition.Id { get { return id; } }
        public Tea2PlusOnVehicleTestId Id { get { return id; } private set { id = value; } }
        /// <summary>
        /// Gets the value if this test is synchronous or not.
        /// </summary>
        public ExecutionType ExecutionType
        {
            get
            {
                if (!executionType.HasValue) { throw log.Error(new InvalidOperationException("ExecutionType is not defined.")); }
                return executionType.Value;
            }
        }
        public byte[] ValidExecutionStatusList { get; internal set; }

        /// <summary>
        /// Tests match on id, execution type, binding, input and output; captions,
        /// AsyncStartOutput, IsAutomaticStop and the status lists are not compared.
        /// </summary>
        public bool Equals(Tea2PlusOnVehicleTest other)
        {
            // The class defines no == operator, so this is a reference identity check.
            if (this == other) { return true; }
            if (other == null) { return false; }
            return Id.Equals(other.Id)
                && ExecutionType.Equals(other.ExecutionType)
                && EqualsWithNull(Binding, other.Binding)
                && EqualsWithNull(Input, other.Input)
                && EqualsWithNull(Output, other.Output);
        }
        /// <summary>
        /// Two nulls count as equal and a null against a non-null as different; otherwise the first
        /// value's Equals decides.
        /// </summary>
        private static bool EqualsWithNull(object my, object other)
        {
            if (my == null) { return other == null; }
            return my.Equals(other);
        }

        public override bool Equals(object obj)
        {
            Tea2PlusOnVehicleTest other = obj as Tea2PlusOnVehicleTest;
            return other != null && Equals(other);
        }

        /// <summary>
        /// Uses only fields that Equals also compares, so equal tests hash alike; binding and
        /// records are left out of the hash.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode() ^ ExecutionType.GetHashCode();
        }
        public string Caption { get { return this.caption; } }
        public string Description { get { return this.description; } }
        public bool AreTextsTranslated { get; protected set; }
        public bool IsAutomaticStop { get; internal set; }
        public Dictionary<byte, string> EcuSpecificExecutionStatusCaption
        {
            get
            {
                // Builds a fresh dictionary on each call with values turned to strings, so changes
                // to the result never reach the stored captions.
                return this.InternalEcuSpecificExecutionStatusCaption.ToDictionary(k => k.Key, v => v.Value.ToString());
            }
        }
        internal Dictionary<byte, TextPropertyValue> InternalEcuSpecificExecutionStatusCaption { get; set; }
        public IValueRecord Input { get; private set; }
        public IValueRecord Output { get; private set; }
        public IValueRecord AsyncStartOutput { get; private set; }
        internal ITestBinding Binding { get; private set; }

        /// <summary>
        /// Overlays texts only when the caption's TestCode equals this test's code; a mismatch
        /// returns silently and a null caption throws ArgumentNullException.
        /// </summary>
        public void Fill(ITestCaption caption)
        {
            if (caption == null) { throw log.privateLog.Error(new ArgumentNullException("caption")); }
            if (caption.TestCode != Id.Code)
            {
                return;
            }
            this.caption = caption.Caption;
            this.description = caption.Description;
            // Caption and description are already replaced at this point; missing status captions
            // leave the stored ones untouched.
            if (caption.EcuSpecificExecutionStatusCaptions == null) { return; }
            if (this.InternalEcuSpecificExecutionStatusCaption.Count == 0)
            {
                // With nothing stored yet, the incoming dictionary is adopted by reference rather
                // than copied.
                InternalEcuSpecificExecutionStatusCaption = caption.EcuSpecificExecutionStatusCaptions;
            }
            else
            {
                // Merges by key with incoming values winning: stored {2:A} with incoming {2:B,
                // 3:C} becomes {2:B, 3:C}; stored keys absent from the incoming set are kept.
                foreach (KeyValuePair<byte, TextPropertyValue> ecuSpecificExecutionStatusCaption in caption.EcuSpecificExecutionStatusCaptions)
                {
                    InternalEcuSpecificExecutionStatusCaption[ecuSpecificExecutionStatusCaption.Key] = ecuSpecificExecutionStatusCaption.Value;
                }
            }
        }
        public string GetXmlDefinition()
        {
            // Public export always uses RoutineVersion.V13.
            return GetXmlDefinition(RoutineVersion.V13);
        }
        private XElement GetValueRecordXml(XmlDefinition.XmlVersion xmlVersion, IValueRecord valueRecord)
        {
            // Only Tea2PlusValueRecord instances can be exported; null or any other IValueRecord
            // gives null, and the caller then leaves the matching record element out.
            Tea2PlusValueRecord tea2PlusValueRecord = valueRecord as Tea2PlusValueRecord;
            if (tea2PlusValueRecord == null) { return null; }
            return tea2PlusValueRecord.ExportDefinitionItem(xmlVersion);
        }
        /// <summary>
        /// Assembles a Routine element whose children come in a fixed order: Caption, Description,
        /// ExecutionType, ExecutionStatus, Subroutines and, when bound, EstimatedTime.
        /// </summary>
        private string GetXmlDefinition(XmlVersion routineVersion)
        {
            // Record definitions use the data-definition version paired with the routine version,
            // not the routine version itself.
            var routineDataVersion = RoutineVersion.GetDataDefinitionVersion(routineVersion);
            XElement xControlOptionRecord = GetValueRecordXml(routineDataVersion, this.Input);
            XElement xStatusRecord = GetValueRecordXml(routineDataVersion, this.Output);
            XElement xAsyncStartStatusRecord = GetValueRecordXml(routineDataVersion, this.AsyncStartOutput);
            NamespaceAppender appender = new NamespaceAppender(routineVersion.Namespace);
            XElement captionNode = new XElement(appender.Get("Caption"));
            // A missing caption writes CaptionRef 0 and no Caption text element; the description
            // below follows the same rule.
            captionNode.Add(new XElement(appender.Get("CaptionRef"), caption?.CaptionRef ?? 0));
            if (Caption != null) { captionNode.Add(new XElement(appender.Get("Caption"), Caption)); }
            XElement descriptionNode = new XElement(appender.Get("Description"));
            descriptionNode.Add(new XElement(appender.Get("CaptionRef"), description?.CaptionRef ?? 0));
            if (Description != null) { descriptionNode.Add(new XElement(appender.Get("Caption"), Description)); }
            XElement xType;
            // Synchronous routines carry no automaticStop attribute; any other type is written as
            // Asynchronous with automaticStop set to true or false.
            if (this.executionType == ExecutionType.Synchronous)
            {
                xType = new XElement(appender.Get("Synchronous"));
            }
            else
            {
                xType = new XElement(appender.Get("Asynchronous"),
                    IsAutomaticStop ? new XAttribute(Routine.Attr.automaticStop, "true") : new XAttribute(Routine.Attr.automaticStop, "false"));
            }
            XElement xExecutionType = new XElement(appender.Get("ExecutionType"), xType);
            // Only ECU-specific statuses are listed; the built-in 0 and 1 get no entries.
            XElement xExecutionStatusList = new XElement(appender.Get("ExecutionStatus"));
            foreach (KeyValuePair<byte, TextPropertyValue> ecuSpecificExecutionStatusCaption in this.InternalEcuSpecificExecutionStatusCaption)
            {
                XElement xEcuSpecificExecutionStatus = new XElement(appender.Get("ExecutionStatusText"));
                xEcuSpecificExecutionStatus.Add(new XElement(appender.Get("Id"), ecuSpecificExecutionStatusCaption.Key));
                XElement xEcuSpecificExecutionStatusText = new XElement(appender.Get("Text"));
                xEcuSpecificExecutionStatusText.Add(new XElement(appender.Get("CaptionRef"), ecuSpecificExecutionStatusCaption.Value.CaptionRef));
                xEcuSpecificExecutionStatusText.Add(new XElement(appender.Get("Caption"), ecuSpecificExecutionStatusCaption.Value));
                xEcuSpecificExecutionStatus.Add(xEcuSpecificExecutionStatusText);
                xExecutionStatusList.Add(xEcuSpecificExecutionStatus);
            }
            // Subroutine 1, the start step, is always written with a fixed description text and
            // reference.
            XElement xSubroutine1 = new XElement(appender.Get("Subroutine"),
                new XAttribute(Routine.Attr.subRoutineId, 1),
                new XElement(appender.Get("Description"),
                    new XElement(appender.Get("CaptionRef"), "73"),
                    new XElement(appender.Get("Caption"), "Start routine")));
            XElement xSubroutines = new XElement(appender.Get("Subroutines"), xSubroutine1);
            // Added before any StatusRecord so ControlOptionRecord comes first inside subroutine
            // 1.
            if (xControlOptionRecord != null) { xSubroutine1.Add(new XElement(appender.Get("ControlOptionRecord"), xControlOptionRecord)); }

            // Asynchronous routines add subroutine 2 (stop) and 3 (request result); Output goes
            // under 3 and AsyncStartOutput under 1. A synchronous routine puts Output under 1 and
            // writes no AsyncStartOutput.
            if (this.executionType.GetValueOrDefault() == ExecutionType.Asynchronous)
            {
                XElement xSubroutine2 = new XElement(appender.Get("Subroutine"),
                    new XAttribute(Routine.Attr.subRoutineId, 2),
                    new XElement(appender.Get("Description"),
                        new XElement(appender.Get("CaptionRef"), "79"),
                        new XElement(appender.Get("Caption"), "Stop routine")));
                XElement xSubrutine3 = new XElement(appender.Get("Subroutine"),
                    new XAttribute(Routine.Attr.subRoutineId, 3),
                    new XElement(appender.Get("Description"),
                        new XElement(appender.Get("CaptionRef"), "80"),
                        new XElement(appender.Get("Caption"), "Request routine result")));
                if (xStatusRecord != null)
                {
                    xSubrutine3.Add(new XElement(appender.Get("StatusRecord"), xStatusRecord));
                }
                if (xAsyncStartStatusRecord != null)
                {
                    xSubroutine1.Add(new XElement(appender.Get("StatusRecord"), xAsyncStartStatusRecord));
                }
                xSubroutines.Add(xSubroutine2);
                xSubroutines.Add(xSubrutine3);
            }
            else
            {
                if (xStatusRecord != null)
                {
                    xSubroutine1.Add(new XElement(appender.Get("StatusRecord"), xStatusRecord));
                }
            }
            XElement? xEstimatedTime = null;
            // EstimatedTime is written only when a binding is attached; without one the routine
            // has no EstimatedTime element.
            if (this.Binding != null)
            {
                xEstimatedTime = new XElement(appender.Get("EstimatedTime"), this.Binding.EstimatedTime);
            }
            // The diagnosticObjectId attribute carries the test code, which CreateUsingRoutineXml
            // reads back into the id.
            XElement xRoutine = new XElement(appender.Get("Routine"),
                new XAttribute(Routine.Attr.diagnosticObjectId, id.Code),
                new XAttribute(Routine.Attr.schemaVersion, routineVersion.Version));
            xRoutine.Add(captionNode);
            xRoutine.Add(descriptionNode);
            xRoutine.Add(xExecutionType);
            xRoutine.Add(xExecutionStatusList);
            xRoutine.Add(xSubroutines);
            if (xEstimatedTime != null) { xRoutine.Add(xEstimatedTime); }
            // XElement.ToString returns the element text without an XML declaration.
            return xRoutine.ToString();
        }
        public static Tea2PlusOnVehicleTest CreateFromXmlDefinition(string routineDefinition, string diagnosticObjectGlobalData, ITestBinding binding)
        {
            // The global data is parsed into a 1.3 data source that is passed to every record
            // builder; malformed routine text makes XDocument.Parse throw XmlException.
            DiagnosticObjectGlobalDataSource1_3 globals = new DiagnosticObjectGlobalDataSource1_3(diagnosticObjectGlobalData);
            return CreateUsingRoutineXml(XDocument.Parse(routineDefinition), globals, binding);
        }
        public static Tea2PlusOnVehicleTest CreateFromXmlDefinition(string routineDefinition, string diagnosticObjectGlobalData)
        {
            // Same as above with no binding, so an export of the result has no EstimatedTime.
            return CreateFromXmlDefinition(routineDefinition, diagnosticObjectGlobalData, null);
        }

        private static Tea2PlusOnVehicleTest CreateUsingRoutineXml(XDocument xRoutineDef, DiagnosticObjectGlobalDataSource1_3 globals, ITestBinding binding)
        {
            // A document without a root, or whose root namespace is neither V12 nor V13, is
            // rejected with XmlException.
            if (xRoutineDef.Root == null) { throw new System.Xml.XmlException("No root element found in XML definition."); }
            var routineNamespace = xRoutineDef.Root.Name.NamespaceName;
            if (!RoutineVersion.V12.Namespace.Equals(routineNamespace) && !RoutineVersion.V13.Namespace.Equals(routineNamespace))
            {
                throw new System.Xml.XmlException("Unsupported namespace in XML definition.");
            }
            // Child lookups use the root's own namespace, so V12 and V13 documents are read by the
            // same code.
            var appender = new NamespaceAppender(routineNamespace);
            var xCaption = appender.ExistingElement(xRoutineDef.Root, "Caption");
            var xCaptionRef = appender.ExistingElement(xCaption, "CaptionRef");
            var xCaptionPlain = appender.PotentialElement(xCaption, "Caption");
            var xDescription = appender.ExistingElement(xRoutineDef.Root, "Description");
            var xDescriptionRef = appender.ExistingElement(xDescription, "CaptionRef");
            var xDescriptionPlain = appender.PotentialElement(xDescription, "Caption");
            var xExecutionType = appender.ExistingElement(xRoutineDef.Root, "ExecutionType");
            var xExecutionStatus = appender.ExistingElement(xRoutineDef.Root, "ExecutionStatus");
            var xSubroutines = appender.ExistingElement(xRoutineDef.Root, "Subroutines");
            var xEstedTime = appender.PotentialElement(xRoutineDef.Root, "EstimatedTime");
            bool isAutomaticStop = false;
            // An Asynchronous element marks the routine asynchronous, and its automaticStop
            // attribute is cast to bool, which throws if the attribute is missing or not a
            // boolean. Synchronous routines get IsAutomaticStop true.
            var xUnconditional = appender.PotentialElement(xExecutionType, "Asynchronous");
            if (xUnconditional != null)
            {
                isAutomaticStop = (bool)xUnconditional.Attribute(Routine.Attr.automaticStop);
            }
            else
            {
                isAutomaticStop = true;
            }
            XElement xControlOptionRecord = null;
            XElement xStatusRecord = null;
            XElement xAsyncStartStatusRecord = null;
            // Records are picked by subroutine id: 1 gives the control option record plus the
            // synchronous output or the asynchronous start output, and 3 gives the output only for
            // asynchronous routines. Other ids are ignored, a missing id attribute makes the uint
            // cast throw, and a repeated id overwrites the earlier match.
            foreach (var xSubroutine in appender.Elements(xSubroutines, "Subroutine"))
            {
                if (((uint)xSubroutine.Attribute(Routine.Attr.subRoutineId)) == 1)
                {
                    xControlOptionRecord = appender.PotentialElement(xSubroutine, "ControlOptionRecord");
                    if (xUnconditional == null) { xStatusRecord = appender.PotentialElement(xSubroutine, "StatusRecord"); }
                    else { xAsyncStartStatusRecord = appender.PotentialElement(xSubroutine, "StatusRecord"); }
                }
                else if (((uint)xSubroutine.Attribute(Routine.Attr.subRoutineId)) == 3
                    && xUnconditional != null)
                {
                    xStatusRecord = appender.PotentialElement(xSubroutine, "StatusRecord");
                }
            }
            IValueRecord input = null;
            // Each present record is built by DataDefinitionBuilder1_2 against the shared globals;
            // absent ones stay null.
            if (xControlOptionRecord != null) { var ddb = new DataDefinitionBuilder1_2(xControlOptionRecord, globals); input = ddb.GetValueRecord(); }
            IValueRecord output = null;
            if (xStatusRecord != null) { var ddb = new DataDefinitionBuilder1_2(xStatusRecord, globals); output = ddb.GetValueRecord(); }
            IValueRecord asyncStartStatus = null;
            if (xAsyncStartStatusRecord != null) { var ddb = new DataDefinitionBuilder1_2(xAsyncStartStatusRecord, globals); asyncStartStatus = ddb.GetValueRecord(); }
            
            var ecuSpecificExecutionStatusCaption = new Dictionary<byte, TextPropertyValue>();
            var validExecutionStatusList = new List<byte>();
            // A missing Caption becomes an empty string, while a missing CaptionRef makes the uint
            // cast throw. Statuses whose Id is not a number from 0 to 255 are skipped silently,
            // and a repeated Id makes Dictionary.Add throw ArgumentException.
            foreach (var xElement in appender.Elements(xExecutionStatus, "ExecutionStatusText"))
            {
                var xText = appender.ExistingElement(xElement, "Text");
                var captionOptionalElement = appender.PotentialElement(xText, "Caption");
                string caption = captionOptionalElement != null ? (string)captionOptionalElement : "";
                uint captionRef = (uint)appender.ExistingElement(xText, "CaptionRef");
                byte id;
                if (byte.TryParse(appender.ExistingElement(xElement, "Id").Value, out id))
                {
                    validExecutionStatusList.Add(id);
                    ecuSpecificExecutionStatusCaption.Add(id, new TextPropertyValue(caption, captionRef));
                }
            }

            // Reading Value from a missing diagnosticObjectId attribute throws
            // NullReferenceException.
            string diagnosticObjectId = xRoutineDef.Root.Attribute(Routine.Attr.diagnosticObjectId).Value;
            Tea2PlusOnVehicleTestId testId = new Tea2PlusOnVehicleTestId(diagnosticObjectId);
            // Absent CaptionRef elements leave the caption and description references at 0.
            uint refCaption = 0;
            if (xCaptionRef != null) { refCaption = (uint)xCaptionRef; }
            uint refDescription = 0;
            if (xDescriptionRef != null) { refDescription = (uint)xDescriptionRef; }

            // Texts come straight from the XML, so the result is marked untranslated; the
            // constructor adds statuses 0 and 1 to the parsed keys.
            return new Tea2PlusOnVehicleTest(testId, isAutomaticStop, xUnconditional == null ? ExecutionType.Synchronous : ExecutionType.Asynchronous, input, output, asyncStartStatus, binding,
                new TextPropertyValue(xCaptionPlain != null ? xCaptionPlain.Value : "", refCaption),
                new TextPropertyValue(xDescriptionPlain != null ? xDescriptionPlain.Value : "", refDescription),
                ecuSpecificExecutionStatusCaption, false);
        }

        #endregion
    }
    /// <summary>
    /// A structure that implements any routine control operation. Works as a key.
    /// </summary>
    public struct Tea2PlusOnVehicleTestId : IOnVehicleTestId
    {
        /// <summary>
        /// Constructor that takes a <paramref name="code"/> value.
        /// </summary>
        /// <param name="code">A unique code that identifies a routine control command.</param>
        public Tea2PlusOnVehicleTestId(string code) : this() { this.Code = code; }
        /// <summary>
        /// Gets the value.
        /// </summary>
        public string Code { get; private set; }
        /// <summary>
        /// Converts this to its String equivalent.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // A default instance has a null Code, so this returns null.
            return Code;
        }
        /// <summary>
        /// Returns true if the obj is equal to this object.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Only another Tea2PlusOnVehicleTestId can match; codes are compared with string ==,
            // which is ordinal and case-sensitive, and two null codes count as equal.
            if (obj is Tea2PlusOnVehicleTestId)
            {
                Tea2PlusOnVehicleTestId iOVTestId = (Tea2PlusOnVehicleTestId)obj;
                return (Code == iOVTestId.Code);
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Returns the hash code of the current object
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Hashes only Code, matching Equals; a default instance with a null Code throws
            // NullReferenceException here.
            return Code.GetHashCode();
        }
    }
}
