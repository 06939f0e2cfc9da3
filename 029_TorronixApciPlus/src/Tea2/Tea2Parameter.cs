namespace Torronix.ApciPlus.Tea2
{
  using System;
  using System.Xml.Linq;
  using System.Xml;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Diagnostics.CodeAnalysis;
  using System.IO;
  using System.Linq;
  using Torronix.ApciPlus.Architecture.ValueRecord;
  using Torronix.ApciPlus.Logging;
  using Torronix.ApciPlus.Tea2.DataSource;
  using Torronix.ApciPlus.Tea2.ValueRecord;
  using Torronix.ApciPlus.Tea2.ValueRecord.XmlDefinition;
  using Torronix.ApciPlus.Architecture.Entities;
  using Torronix.ApciPlus.Checking;
  using Torronix.ApciPlus.Error;
  using Torronix.ApciPlus.Tools;
  using Torronix.ApciPlus.Utilities;
  using IParameterEx = Torronix.ApciPlus.Tea2.Entities.IParameterEx;

  /// <summary>
  /// An TEA2 parameter.
  /// </summary>
  public abstract class Tea2Parameter : IParameterEx
  {
    private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(Tea2Parameter)));

    internal IValueRecord IncompleteValueRecord;
    internal IValueRecord value;
    internal Tea2ParameterId id;
    internal ParameterBinding parameterBinding;
    internal string displayCondition = string.Empty;

    private AccessModeType? accessMode;
    internal bool guiVisible = true;

    /// <summary>
    /// The source node:s for this parameter.
    /// </summary>
    internal Dictionary<Tea2NodeId, Tea2Parameter> nodeParameters = new Dictionary<Tea2NodeId, Tea2Parameter>();

    /// <summary>
    /// Initializes a new instance of the <see cref="Tea2Parameter"/> class. 
    /// </summary>
    public Tea2Parameter()
      : this(string.Empty, string.Empty, null, string.Empty, null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Torronix.ApciPlus.Tea2.Tea2Parameter"/> class.
    /// </summary>
    /// <param name="code">
    /// The code.
    /// </param>
    /// <param name="parameterBinding">
    /// The dst.
    /// </param>
    /// <param name="caption">
    /// The caption.
    /// </param>
    /// <param name="description">
    /// The description.
    /// </param>
    /// <param name="globalData">
    /// The global data.
    /// </param>
    /// <param name="accessMode">
    /// The AM.
    /// </param>
    public Tea2Parameter(string code, ParameterBinding parameterBinding, string caption, string description, IGlobalData globalData, AccessModeType? accessMode)
      : this(code, parameterBinding, caption, description, globalData, GetLength(parameterBinding), accessMode)
    {
    }

    private static int GetLength(ParameterBinding parameterBinding)
    {
      if (parameterBinding.PidStruct != null)
      {
        // The low byte of the number selects the transfer type and so the data length. For
        // example, a number of 300 gives 300 % 256 = 44, which is below 128, so the length is 1
        // byte.
        var transferType = parameterBinding.PidStruct.sPIDNumber % 256;
        // Transfer types 0 to 127 carry one byte.
        if (transferType >= 0 && transferType < 128)
        {
          return 1;
        }
        // Transfer types 128 to 191 carry two bytes. Higher types fall through to the PPID check
        // and then to 0.
        if (transferType <= 191)
        {
          return 2;
        }
      }

      if (parameterBinding.PpidStruct != null)
      {
        // PPID numbers use the same low-byte split as PIDs: 0 to 127 gives 1 byte, and 128 to 191
        // gives 2 bytes.
        var transferType = parameterBinding.PpidStruct.SPPIDNumber % 256;
        if (transferType >= 0 && transferType < 128)
        {
          return 1;
        }
        if (transferType <= 191)
        {
          return 2;
        }
        // The four-byte length applies only to PPID 250 when the binding's Mid is 140. This needs
        // MidMswDst1Tuple to be set whenever that PPID number occurs.
        if (parameterBinding.PpidStruct.SPPIDNumber == 250 && parameterBinding.MidMswDst1Tuple.Mid == 140)
        {
          return 4;
        }
      }

      // A length of 0 means the size is unknown. The main constructor treats a PID or PPID with
      // size 0 as incomplete.
      return 0;
    }
    
    /// <summary>
    /// Initializes a new instance of the <see cref="Torronix.ApciPlus.Tea2.Tea2Parameter"/> class.
    /// </summary>
    /// <param name="code">
    /// The Parameter Code.
    /// </param>
    /// <param name="parameterBinding">
    /// The dst.
    /// </param>
    /// <param name="caption">
    /// The caption.
    /// </param>
    /// <param name="description">
    /// The description.
    /// </param>
    /// <param name="globalData">
    /// The global data.
    /// </param>
    /// <param name="size">
    /// The size.
    /// </param>
    /// <param name="accessMode">
    /// The access Mode.
    /// </param>
    public Tea2Parameter(string code, ParameterBinding parameterBinding, string caption, string description, IGlobalData globalData, int size, AccessModeType? accessMode)
    {
      this.id = new Tea2ParameterId(code);
      this.parameterBinding = parameterBinding;
      this.Caption = caption;
      this.Description = description;

      // Wild read message have all null structs
      bool readAll = (parameterBinding.ParameterStruct == null && parameterBinding.PidStruct == null && parameterBinding.PpidStruct == null);

      // Incomplete PPID is a PPID data that is undefined in size dependet on input values
      bool incompletePpid = ((parameterBinding.PidStruct != null || parameterBinding.PpidStruct != null) && size == 0);
      // This is set only for PPID formats whose full size depends on the first data element. After
      // that it may be cleared by the builder result.
      bool incomplete = false;

      // Without global data, or for a wild read binding, no value record is built, so
      // HasDefinition stays false.
      if (globalData != null && !readAll)
      {
        // The struct checks run in a fixed order: configuration parameter, then PID, then PPID.
        // Only the first non-null struct decides the record.
        if (this.parameterBinding.ParameterStruct != null && !incompletePpid)
        {
          ValueRecordBuilder vrBuilder = new ValueRecordBuilder(parameterBinding.ParameterStruct, globalData);
          this.value = vrBuilder.GetValueRecord();
        }
        else if (this.parameterBinding.PidStruct != null && !incompletePpid)
        {
          ValueRecordBuilder vrBuilder = new ValueRecordBuilder(parameterBinding.PidStruct, globalData, size);
          this.value = vrBuilder.GetValueRecord();
        }
        else if (this.parameterBinding.PpidStruct != null)
        {
          // Special portion of incomplete PPID
          if (incompletePpid)
          {
            // For an incomplete PPID, BFormat picks a provisional size before the record is built.
            // Other BFormat values keep size 0.
            if (parameterBinding.PpidStruct.BFormat == 0)
            {
              // Only the indicator element is known at this point. The record is kept aside until
              // the real size is known.
              size = 1; // First PPID data element is an indicator
              incomplete = true;
            }
            else if (parameterBinding.PpidStruct.BFormat == 1)
            {
              // A size of 255 leaves room for user-supplied data, and the record stays complete
              // and settable.
              size = 255; // Size defined by user input
            }
            else if (parameterBinding.PpidStruct.BFormat == 2)
            {
              size = 1; // Depends on first data element
              incomplete = true;
            }
          }

          // PPID with undefined length is private to PPIDs. Cannot be used with PIDs
          ValueRecordBuilder vrBuilder = new ValueRecordBuilder(parameterBinding.PpidStruct, globalData, size);
          // The builder reports whether it produced an undefined-size record. In that case the
          // parameter is not treated as incomplete.
          bool undefinedSize;
          this.value = vrBuilder.GetValueRecord(out undefinedSize);
          // Incomplete is true only when the format asked for it and the builder did not report an
          // undefined size.
          incomplete = incomplete && !undefinedSize;
        }

        // The back-reference to this parameter is set before the record may be moved to
        // IncompleteValueRecord. This way both paths point to their owner.
        if (this.value != null)
        {
          (this.value as ValueRecord.ValueRecord).Parameter = this;

          if (incomplete)
          {
            // The record is moved here rather than dropped, so callers can still read the
            // indicator element. Value and HasDefinition then report no definition.
            this.IncompleteValueRecord = this.value;
            this.value = null; // Not possible to set value on incomplete value records
          }
        }
      }

      this.accessMode = accessMode;
    }

    /// <summary>
    /// This constructor is used when building from XML or from a parameter type. No binding is
    /// stored, so GetSpecificsElement returns null for these parameters.
    /// </summary>
    internal Tea2Parameter(string caption, string description, IValueRecord value, string code, AccessModeType? accessMode)
    {
      this.Caption = caption;
      this.Description = description;
      this.value = value;
      this.id = new Tea2ParameterId(code);
      // A null value is allowed. It leaves the parameter without a definition.
      if (this.value != null)
      {
        (this.value as ValueRecord.ValueRecord).Parameter = this;
      }

      this.accessMode = accessMode;
    }

    /// <summary>
    /// Gets Value.
    /// </summary>
    public IValueRecord Value
    {
      get { return this.value; }
    }

    /// <summary>
    /// Gets or sets the primitive value.
    /// </summary>
    public PrimitiveValue PrimitiveValue
    {
      get
      {
        // This throws on a parameter without a definition, because value is null.
        if (this.value.IsPrimitive)
        {
          return (this.value as IPrimitiveRecord).Value;
        }

        throw new InvalidOperationException("Not a primitive record.");
      }

      set
      {
        if (this.value.IsPrimitive)
        {
          (this.value as IPrimitiveRecord).Value = value;
        }
        else
        {
          throw new InvalidOperationException("Not a primitive record.");
        }
      }
    }

    /// <summary>
    /// Gets a value indicating whether this parameter has definition, 
    /// i.e. that the value is what the parameter defines.
    /// </summary>
    public bool HasDefinition
    {
      get { return this.value != null; }
    }

    /// <summary>
    /// Gets AccessMode.
    /// </summary>
    public AccessModeType AccessMode
    {
      get
      {
        if (!this.accessMode.HasValue)
        {
          throw new InvalidOperationException("No access mode available.");
        }

        return this.accessMode.Value;
      }
    }

    /// <summary>
    /// Gets a value indicating whether Changed.
    /// </summary>
    /// <remarks>
    /// Is of interest only when reading values from an ECU.
    /// When parameter values read them will be marked changed or unchanged,
    /// meaning that the value has indeed been updated by the ECU.
    /// </remarks>
    public bool Changed
    {
      get
      {
        // A record with no value is never reported as changed, whatever its flag says.
        return this.value != null
               && this.value.HasValue
               && this.value.IsValueChanged;
      }
    }

    /// <summary>
    /// Reset the change flag. Can be used to reset the change flag after reading value.
    /// </summary>
    public void ResetChanged()
    {
      // Records without a value are left as they are, so there is nothing to reset.
      if (this.value != null && this.value.HasValue)
      {
        this.value.ResetValueChanged();
      }
    }

    /// <summary>
    /// Set the change flag. Can be used to force writing of value.
    /// </summary>
    public void SetChanged()
    {
      if (this.value != null && this.value.HasValue)
      {
        this.value.SetValueChanged();
      }
    }

    /// <summary>
    /// Gets or sets Caption.
    /// </summary>
    public string Caption { get; set; }

    /// <summary>
    /// Gets the source nodes.
    /// </summary>
    public IIndexable<INodeId> SourceNodes
    {
      get
      {
        // The keys come from nodeParameters, so each source node appears at most once.
        return this.nodeParameters.Keys.Cast<INodeId>().ToIndexable<INodeId>();
      }
    }

    /// <summary>
    /// Gets the parameter id.
    /// </summary>
    IParameterId IParameter.Id
    {
      get
      {
        return this.id;
      }
    }

    public Tea2ParameterId Id
    {
      get { return this.id; }
    }

    /// <summary>
    /// Gets or sets Description.
    /// </summary>
    public string Description { get; set; }

    /// <summary>
    /// Gets a value indicating whether AreTextsTranslated.
    /// </summary>
    public bool AreTextsTranslated
    {
      // This is true when either text is non-null. An empty string still counts as translated.
      get { return this.Caption != null || this.Description != null; }
    }

    public bool GUIVisible
    {
      get { return guiVisible; }
      set { guiVisible = value; }
    }

    /// <summary>
    /// Gets a value indicating the DisplayCondition.
    /// </summary>
    public string DisplayCondition
    {
      get { return displayCondition; }
      internal set { displayCondition = value; }
    }

    /// <summary>
    /// Create a TEA2 parameter from a xml definition.
    /// Intended to be used to define a parameter. 
    /// </summary>
    /// <param name="parameterDefinition">
    /// The parameter Definition.
    /// </param>
    /// <param name="diagnosticObjectGlobalData">
    /// The diagnostic Object Global Data.
    /// </param>
    /// <returns>
    /// A created Tea2Parameter.
    /// </returns>
    public static Tea2Parameter CreateFromXmlDefinition(string parameterDefinition, string diagnosticObjectGlobalData)
    {
      XmlGlobalData globals = new XmlGlobalData(diagnosticObjectGlobalData);
      // Global data is parsed first, so malformed global data fails before the definition is read.
      XDocument xParameterDef = XDocument.Parse(parameterDefinition);

      // Only the ParameterMetadata 1.0 namespace is accepted. Any other root namespace is
      // rejected.
      if (xParameterDef.Root.Name.NamespaceName.Equals(ParameterMetadata1_0.Namespace.NamespaceName))
      {
        return Tea2Parameter.CreateUsingParameterMetaData1_0(xParameterDef, globals);
      }
      else
      {
        throw new XmlException("Unknown namespace in xml document.");
      }
    }

    private static Tea2Parameter CreateUsingParameterMetaData1_0(XDocument xParameterDef, XmlGlobalData globals)
    {
      XElement xParam = xParameterDef.Root;

      if (!xParam.Name.Equals(ParameterMetadata1_0.Elem.Parameter))
      {
        throw log.Error(new ArgumentException("Xml is not valid."));
      }

      string parameterCode = (string)xParameterDef.Root.Attribute(ParameterMetadata1_0.Attr.parameterCode);
      XElement xMetadata = xParam.Element(ParameterMetadata1_0.Elem.Metadata);
      string caption = (string)xMetadata.Element(ParameterMetadata1_0.Elem.Caption);
      string description = (string)xMetadata.Element(ParameterMetadata1_0.Elem.Description);
      XElement xSpecifics = xMetadata.Element(ParameterMetadata1_0.Elem.ParameterSpecifics);
      XElement xConfig = xSpecifics.Element(ParameterMetadata1_0.Elem.ConfigurationParameter);
      XElement xPID = xSpecifics.Element(ParameterMetadata1_0.Elem.PID);
      XElement xPPID = xSpecifics.Element(ParameterMetadata1_0.Elem.PPID);
      XElement xDatadef = xMetadata.Element(ParameterMetadata1_0.Elem.DataDefinition);

      Tea2Parameter parameter;

      // Only the first child of DataDefinition describes the value. Any further children are
      // ignored.
      ValueRecordBuilder builder = new ValueRecordBuilder(xDatadef.Elements().First(), globals);
      IValueRecord valueRecord = builder.GetValueRecord();

      // An EditLevel element marks an address parameter. It takes precedence over PID and PPID
      // elements.
      XElement xEditLevel = xConfig != null ? xConfig.Element(ParameterMetadata1_0.Elem.EditLevel) : null;

      if (xEditLevel != null)
      {
        // The text must exactly match an AccessModeType name, or Enum.Parse throws.
        // ExportDefinitionToXml writes these names through EditLevelToString.
        AccessModeType accessMode = (AccessModeType)Enum.Parse(typeof(AccessModeType), xEditLevel.Value);
        parameter = new AddressParameter(caption, description, valueRecord, parameterCode, accessMode);
      }
      else if (xPID != null)
      {
        parameter = new PidParameter(caption, description, valueRecord, parameterCode);
      }
      else if (xPPID != null)
      {
        short ppidNumber;

        // A PPID number that does not fit in a short makes the method return null instead of
        // throwing.
        if (short.TryParse(xPPID.Element(ParameterMetadata1_0.Elem.PpidNumber).Value, out ppidNumber))
        {
          parameter = new PpidParameter(caption, description, valueRecord, parameterCode, ppidNumber);
        }
        else
        {
          parameter = null;
        }
      }
      else
      {
        // When none of EditLevel, PID or PPID is present, the caller gets null, not an exception.
        parameter = null;
      }

      return parameter;
    }

    /// <summary>
    /// Export global object from a Tea2Parameter to Xml.
    /// </summary>
    /// <returns>
    /// The Parameter as an Xml Document.
    /// </returns>
    public string ExportGlobalObjectsToXml()
    {
      var record = this.Value as IImportExportParameterValueRecord;
      // The value must implement the import/export record interface. A null value fails this check
      // as well.
      Check.NotNull.Require(log, record, "exportRecord");

      List<XElement> xGlobalObjects = new List<XElement>();
      var xRecordGlobalObjects = record.ExportGlobalObjectsFromRecord();

      // Add any globals needed by the parameteR:
      if (xRecordGlobalObjects != null)
      {
        // Units are deduplicated by id together with their physical dimension reference. Physical
        // dimensions and enums are deduplicated by id alone.
        var sameUnits = xRecordGlobalObjects.Where(x => x.Name.Equals(GlbData1_0.Elem.Unit)).Distinct(new unitComparer());   // Uniq'ify all new unit elements
        var samePhysDims = xRecordGlobalObjects.Where(x => x.Name.Equals(GlbData1_0.Elem.PhysicalDimension)).Distinct(new idComparer());    // Uniq'ify all new physdim elements
        var sameEnums = xRecordGlobalObjects.Where(x => x.Name.Equals(GlbData1_0.Elem.Enum)).Distinct(new idComparer());  // Uniq'ify all new enum elements

        // Output order is units, then physical dimensions, then enums, whatever order the record
        // returned them in.
        xGlobalObjects.AddRange(sameUnits);
        xGlobalObjects.AddRange(samePhysDims);
        xGlobalObjects.AddRange(sameEnums);
      }

      // END: Add any globals needed by the parameter

      if (xGlobalObjects.Count.Equals(0))
      {
        // When no global objects are needed, the result is null rather than an empty document.
        return null;
      }

      XElement root = new XElement(GlbData1_0.Elem.Tea2GlobalData, new XAttribute(GlbData1_0.Attr.schemaVersion, "1.0"), xGlobalObjects);
      return root.ToString();
    }

    /// <summary>
    /// Export a Tea2Paramter's definition to Xml.
    /// </summary>
    /// <returns>
    /// The Parameter as an Xml Document.
    /// </returns>
    public string ExportDefinitionToXml()
    {
      // A parameter with an incomplete record has no definition and cannot be exported.
      if (!this.HasDefinition)
      {
        throw log.privateLog.Error(new ParameterExportNotPossible("HasDefinition == false"));
      }

      var record = this.value as IImportExportParameterValueRecord;

      XElement datadefinition = new XElement(ParameterMetadata1_0.Elem.DataDefinition, record.ExportDefinitionItem());
      // Parameters created from XML have no binding, so the specifics element is left empty.
      XElement specifics = new XElement(ParameterMetadata1_0.Elem.ParameterSpecifics, this.GetSpecificsElement());
      XElement metadata = new XElement(
                            ParameterMetadata1_0.Elem.Metadata,
                            datadefinition,
                            specifics,
                            new XElement(ParameterMetadata1_0.Elem.Caption, this.Caption),
                            new XElement(ParameterMetadata1_0.Elem.Description, this.Description));
      XElement root = new XElement(
                        ParameterMetadata1_0.Elem.Parameter,
                        new XAttribute(ParameterMetadata1_0.Attr.parameterCode, this.Id.Code),
                        new XAttribute(ParameterMetadata1_0.Attr.schemaVersion, "1.0"),
                        metadata);

      return root.ToString();
    }

    private XElement GetSpecificsElement()
    {
      // Parameters created without a binding export no specifics.
      if (this.parameterBinding == null)
      {
        return null;
      }

      // This follows the same struct precedence as the constructor, so the exported element
      // matches the record that was built.
      if (this.parameterBinding.ParameterStruct != null)
      {
        return this.GetConfigurationParameterElement();
      }
      else if (this.parameterBinding.PidStruct != null)
      {
        return this.GetPidElement();
      }
      else if (this.parameterBinding.PpidStruct != null)
      {
        return this.GetPpidElement();
      }
      else
      {
        return null;
      }
    }

    private XElement GetPpidElement()
    {
      return new XElement(
               ParameterMetadata1_0.Elem.PPID,
               new XElement(ParameterMetadata1_0.Elem.PpidNumber, this.parameterBinding.PpidStruct.SPPIDNumber));
    }

    private XElement GetPidElement()
    {
      return new XElement(
               ParameterMetadata1_0.Elem.PID,
               new XElement(ParameterMetadata1_0.Elem.PidNumber, this.parameterBinding.PidStruct.sPIDNumber),
               new XElement(ParameterMetadata1_0.Elem.Priority, this.parameterBinding.PidStruct.bPriority));
    }

    private XElement GetConfigurationParameterElement()
    {
      return new XElement(
               ParameterMetadata1_0.Elem.ConfigurationParameter,
               new XElement(ParameterMetadata1_0.Elem.Level, this.parameterBinding.ParameterStruct.bLevel),
               new XElement(ParameterMetadata1_0.Elem.EditLevel, this.EditLevelToString(this.parameterBinding.ParameterStruct.bEditLevel)));
    }

    /// <summary>
    /// Any value other than 1 or 2 is exported as ReadOnly, including 0.
    /// </summary>
    private string EditLevelToString(byte bEditLevel)
    {
      // The strings returned here must be valid AccessModeType names so that
      // CreateFromXmlDefinition can parse them back.
      switch (bEditLevel)
      {
        case 1:
          return "ReadWrite";
        case 2:
          return "WriteOnly";

        default:
          return "ReadOnly";
      }
    }

    /// <summary>
    /// Export a Tea2Paramter value to Xml.
    /// </summary>
    /// <returns>
    /// The Parameter value as an Xml Document.
    /// </returns>
    public string ExportValueToXml()
    {
      if (!this.HasDefinition)
      {
        throw log.privateLog.Error(new ParameterExportNotPossible("HasDefinition == false"));
      }

      // A defined record with no value yet cannot be exported. Import it or read it first.
      if (!this.Value.HasValue)
      {
        throw log.privateLog.Error(new ParameterExportNotPossible("Value.HasValue == false"));
      }

      IImportExportParameterValueRecord record = this.value as IImportExportParameterValueRecord;

      XElement xValue = new XElement(ParameterValue1_0.Elem.Value, record.ExportValueItem());

      XElement root = new XElement(
                        ParameterValue1_0.Elem.Parameter,
                        new XAttribute(ParameterValue1_0.Attr.schemaVersion, "1.0"),
                        new XAttribute(ParameterValue1_0.Attr.parameterCode, this.id.Code),
                        xValue);

      return root.ToString();
    }

    /// <summary>
    /// Export a Tea2Paramter value to Xml.
    /// Captions can either contain the exported caption or, if enabled, the default captions
    /// </summary>
    /// <param name="useDefaultCaptions">
    /// Export Value using default captions for the values.
    /// </param>
    /// <returns>
    /// The Parameter value as an Xml Document.
    /// </returns>
    public string ExportValueToXml(bool useDefaultCaptions)
    {
      // Only the plain export is available for TEA2, so true always throws.
      if (useDefaultCaptions)
      {
        throw new NotSupportedException("ExportValueToXml with Default Captions is not supported for TEA2.");
      }

      return this.ExportValueToXml();
    }

    /// <summary>
    /// Import parameter value from an Xml document to the parameter.
    /// </summary>
    /// <param name="parameterValue">
    /// Xml document in text form containing an parameter value export.
    /// </param>
    public void ImportValueFromXml(string parameterValue)
    {
      // The root decides the format. The TEA2 1.0 value root is tried first, then the Tea2Plus
      // value root.
      XDocument xParameterValue = XDocument.Load(new StringReader(parameterValue));

      XElement xParam = xParameterValue.Root;

      if (!xParam.Name.Equals(ParameterValue1_0.Elem.Parameter))
      {
        if (xParam.Name.Equals(Tea2Plus.ValueRecord.XmlDefinition.ParameterValue.Elem.Parameter))
        {
          this.ImportValueFromTea2PlusXml(xParameterValue);
          return;
        }
        else
        {
          throw log.Error(new ImportXmlParseException("The root tag Parameter is missing."));
        }
      }

      string parameterCode = (string)xParam.Attribute(ParameterValue1_0.Attr.parameterCode);
      if (parameterCode == null)
      {
        throw log.Error(new ImportXmlParseException("The Attribute parameterCode is missing."));
      }

      // The code in the XML must equal this parameter's code exactly. Otherwise nothing is
      // imported.
      if (parameterCode.Equals(this.Id.Code))
      {
        if (!this.HasDefinition)
        {
          throw log.privateLog.Error(new ParameterHasNoDefinitionException("HasDefinition == false"));
        }

        // This is captured before import: a record with no value gets marked changed after its
        // first import, so it will be written.
        bool markAsChanged = !this.Value.HasValue;

        IImportExportParameterValueRecord record = this.Value as IImportExportParameterValueRecord;
        Check.NotNull.Assert(log, record, "If value exists it shall always implement IImportExportValuRecord");

        XElement xValue = xParam.Element(ParameterValue1_0.Elem.Value);
        if (xValue == null)
        {
          throw log.Error(new InvalidOperationException("Xml Parameter must contain Value"));
        }

        // The Value element must hold exactly one child, or Single throws before anything is
        // imported.
        record.ImportValueItem(xValue.Elements().Single());

        if (markAsChanged)
        {
          this.value.SetValueChanged();
        }
      }
      else
      {
        throw log.privateLog.Error(new ParameterDefinitionAndXmlMissmatchException("Parameter codes differs in import XML and parameter"));
      }
    }

    /// <summary>
    /// This mirrors ImportValueFromXml but reads the Tea2Plus element and attribute names. Both
    /// paths have to be kept in step.
    /// </summary>
    private void ImportValueFromTea2PlusXml(XDocument xmlDoc)
    {
      var xParam = xmlDoc.Root;
      var parameterCode = (string)xParam.Attribute(Tea2Plus.ValueRecord.XmlDefinition.ParameterValue.Attr.parameterCode);
      if (parameterCode == null)
      {
        throw log.Error(new ImportXmlParseException("The Attribute parameterCode is missing."));
      }

      if (parameterCode.Equals(this.Id.Code))
      {
        if (!this.HasDefinition)
        {
          throw log.privateLog.Error(new ParameterHasNoDefinitionException("HasDefinition == false"));
        }

        // This is captured before import, so only a previously empty record is forced to changed.
        bool markAsChanged = !this.Value.HasValue;

        var record = this.Value as IImportExportParameterValueRecord;
        Check.NotNull.Assert(log, record, "If value exists it shall always implement IImportExportValuRecord");

        var xValue = xParam.Element(Tea2Plus.ValueRecord.XmlDefinition.ParameterValue.Elem.Value);
        if (xValue == null)
        {
          throw log.Error(new InvalidOperationException("Xml Parameter must contain Value"));
        }

        record.ImportValueItem(xValue.Elements().Single());

        if (markAsChanged)
        {
          (this.value as ValueRecord.ValueRecord).SetValueChanged();
        }
      }
      else
      {
        throw log.privateLog.Error(new ParameterDefinitionAndXmlMissmatchException("Parameter codes differs in import XML and parameter"));
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Tea2Parameter"/> class.
    /// </summary>
    /// <param name="parameterCode">
    /// The parameter code.
    /// </param>
    public Tea2Parameter(string parameterCode)
    {
      this.id = new Tea2ParameterId(parameterCode);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Tea2Parameter"/> class.
    /// The new instance will be a copy of the given instance.
    /// </summary>
    /// <param name="other">
    /// The copy object.
    /// </param>
    public Tea2Parameter(Tea2Parameter other)
    {
      // The id is shared between copies, while the binding and value are cloned. The copy's value
      // keeps whatever Parameter reference its clone carries.
      this.id = other.id;
      this.Caption = other.Caption;
      this.Description = other.Description;

      this.parameterBinding = other.parameterBinding != null ? other.parameterBinding.Clone() as ParameterBinding : null;
      this.value = other.value != null ? other.value.Clone() as IValueRecord : null;
      this.accessMode = other.accessMode;
    }

    /// <summary>
    /// Gets ParameterBinding.
    /// </summary>
    internal ParameterBinding ParameterBinding
    {
      get { return this.parameterBinding; }
      set { this.parameterBinding = value; }
    }

    /// <summary>
    /// Gets Tea2Parameters parameter binding
    /// </summary>
    ParameterBinding IParameterEx.ParameterBinding
    {
      [ExcludeFromCodeCoverage]
      get
      {
        // Reading the binding through the interface requires authorization. Internal code uses the
        // ParameterBinding property and skips that check.
        ApiAuthorizer.Authorize(MethodAuthorization.GetParameterBinding);
        return this.ParameterBinding;
      }
    }

    /// <summary>
    /// Set the value as a double[] if possible.
    /// Used by the request reply handler.
    /// </summary>
    /// <param name="doubles">
    /// The new value.
    /// </param>
    internal void SetValue(double[] doubles)
    {
      // Records that do not implement IHaveStorage ignore the call silently.
      if (this.value is IHaveStorage store)
      {
        store.SetValue(doubles);
      }
    }

    /// <summary>
    /// Set the value as a string if possible.
    /// Used by the request reply handler.
    /// </summary>
    /// <param name="s">
    /// The new value.
    /// </param>
    internal void SetValue(string s)
    {
      // Only primitive string records take the value. Any other record type ignores the call.
      if (this.value.IsPrimitive && this.value is StringRecord stringRecord)
      {
        stringRecord.SetValue(s);
      }
    }

    /// <summary>
    /// String representation of object, will be the parameter code.
    /// </summary>
    /// <returns>
    /// The object as a sttring.
    /// </returns>
    public override string ToString()
    {
      return this.id.Code;
    }

    /// <summary>
    /// Create a new parameter of the same kind as a top clone of the given instance.
    /// </summary>
    /// <param name="parameter">
    /// The parameter to copy.
    /// </param>
    /// <returns>
    /// The Cloned TEA2 Parameter.
    /// </returns>
    public static Tea2Parameter CreateTea2Parameter(Tea2Parameter parameter)
    {
      // AddressParameter and PidParameter are checked first. Every other subtype is copied as a
      // PpidParameter.
      if (parameter is AddressParameter)
      {
        return new AddressParameter(parameter);
      }
      else if (parameter is PidParameter)
      {
        return new PidParameter(parameter);
      }
      else
      {
        return new PpidParameter(parameter);
      }
    }

    /// <summary>
    /// Create a TEA2 Parameter
    /// </summary>
    /// <param name="code">
    /// The parameter code
    /// </param>
    /// <param name="parameterBinding">
    /// The Data Block Storage Type
    /// </param>
    /// <param name="caption">
    ///  The caption of the parameter
    /// </param>
    /// <param name="description">
    ///  The description of the parameter
    /// </param>
    /// <param name="globalData">
    /// The Global data
    /// </param>
    /// <returns>
    /// The created TEA2 parameter class
    /// </returns>
    public static Tea2Parameter CreateTea2Parameter(string code, ParameterBinding parameterBinding, string caption, string description, IGlobalData globalData)
    {
      // The subclass is chosen by the same struct precedence as the constructor. A binding with
      // all structs null becomes a PpidParameter.
      if (parameterBinding.ParameterStruct != null)
      {
        return new AddressParameter(code, parameterBinding, caption, description, globalData);
      }
      else if (parameterBinding.PidStruct != null)
      {
        return new PidParameter(code, parameterBinding, caption, description, globalData);
      }
      else
      {
        return new PpidParameter(code, parameterBinding, caption, description, globalData);
      }      
    }

    /// <summary>
    /// Create a TEA2 Parameter
    /// </summary>
    /// <param name="code">
    /// The parameter code
    /// </param>
    /// <param name="parameterBinding">
    /// The Data Block Storage Type
    /// </param>
    /// <param name="caption">
    ///  The caption of the parameter
    /// </param>
    /// <param name="description">
    ///  The description of the parameter
    /// </param>
    /// <param name="globalData">
    /// The Global data
    /// </param>
    /// <param name="size">
    /// Size. Used for PPID parameter dynamic size. Not used for other</param>
    /// <returns>
    /// The created TEA2 parameter class
    /// </returns>
    public static Tea2Parameter CreateTea2Parameter(string code, ParameterBinding parameterBinding, string caption, string description, IGlobalData globalData, int size)
    {
      if (parameterBinding.ParameterStruct != null)
      {
        return new AddressParameter(code, parameterBinding, caption, description, globalData, size);
      }
      else if (parameterBinding.PidStruct != null)
      {
        return new PidParameter(code, parameterBinding, caption, description, globalData, size);
      }
      else
      {
        return new PpidParameter(code, parameterBinding, caption, description, globalData, size);
      }
    }

    /// <summary>
    /// Create a TEA2 Parameter
    /// </summary>
    /// <param name="parameterCode">
    /// The parameter code
    /// </param>
    /// <returns>
    /// The created TEA2 parameter class
    /// </returns>
    internal static Tea2Parameter CreateTea2Parameter(string parameterCode)
    {
      return new AddressParameter(parameterCode);
    }

    /// <summary>
    /// Create a TEA2 parameter
    /// </summary>
    /// <returns>
    /// An TEA2 parameter
    /// </returns>
    public static Tea2Parameter CreateTea2Parameter()
    {
      return new AddressParameter();
    }

    /// <summary>
    /// Create a TEA2 Parameter
    /// </summary>
    /// <param name="parameterCode">
    /// The parameter code
    /// </param>
    /// <param name="parameterType">
    /// The Parameter Type
    /// </param>
    /// <param name="caption">
    ///  The caption of the parameter
    /// </param>
    /// <param name="description">
    ///  The description of the parameter
    /// </param>
    /// <returns>
    /// The created TEA2 parameter class
    /// </returns>
    public static Tea2Parameter CreateTea2Parameter(string parameterCode, ParameterType parameterType, string caption, string description)
    {
      switch (parameterType)
      {
        case ParameterType.AddressParameter:
          // Parameters created here have no value record, so HasDefinition is false until a value
          // is assigned.
          return new AddressParameter(caption, description, null, parameterCode, null);
        case ParameterType.Pid:
          return new PidParameter(caption, description, null, parameterCode);
        case ParameterType.Ppid:
          return new PpidParameter(caption, description, null, parameterCode, null);
        default:
          throw new ArgumentOutOfRangeException(nameof(parameterType));
      }
    }
  }

  internal class unitComparer : IEqualityComparer<XElement>
  {
    public bool Equals(XElement x, XElement y)
    {
      // A cast to int throws when the id attribute or the PhysicalDimension reference is missing
      // or not numeric. Both elements must carry them.
      return (int)x.Attribute(GlbData1_0.Attr.id) == (int)y.Attribute(GlbData1_0.Attr.id)
        && (int)x.Element(GlbData1_0.Elem.PhysicalDimension).Attribute(GlbData1_0.Attr.globalDataRef) == (int)y.Element(GlbData1_0.Elem.PhysicalDimension).Attribute(GlbData1_0.Attr.globalDataRef);
    }

    public int GetHashCode(XElement obj)
    {
      int id;
      // The hash uses only the id, which stays consistent with Equals. A non-numeric id hashes to
      // 0 rather than throwing.
      return int.TryParse((string)obj.Attribute(GlbData1_0.Attr.id), out id) ? id : 0;
    }
  }

  internal class idComparer : IEqualityComparer<XElement>
  {
    public bool Equals(XElement x, XElement y)
    {
      // Elements are equal when their numeric ids match. The cast throws if an id is missing.
      return (int)x.Attribute(GlbData1_0.Attr.id) == (int)y.Attribute(GlbData1_0.Attr.id);
    }

    public int GetHashCode(XElement obj)
    {
      int id;
      return int.TryParse((string)obj.Attribute(GlbData1_0.Attr.id), out id) ? id : 0;
    }
  }
}
