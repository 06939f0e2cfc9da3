/*
 * Models one Tea2Plus parameter: an identifier, a value record that holds both the data definition
 * and the current bytes, a binding that says how the value is read and written on a node,
 * presentation texts and flags, and policy data. The constructors and the Fill methods build or
 * merge these parts, and each constructor that attaches a value record points the record's
 * Parameter back at the new instance. Setting ParameterBinding switches the record's byte layout
 * to the binding's read layout. GetRawWriteData switches it to a write layout only while the bytes
 * are copied out, then switches it back. The XML methods export the definition, the value and the
 * referenced global diagnostic object groups, import a value in either the current or the older
 * Tea2 value format, and build a whole parameter from a metadata document.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Contracts.Data;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.ValueRecord.XmlDefinition;
using Torronix.ApciPlus.Tools;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    /// <summary>
    /// Implements both the general parameter contract and the Tea2Plus data contract. Several
    /// members, such as Value, AccessMode, RawData and IsComplex, throw InvalidOperationException
    /// while no value record is attached, so check HasDefinition first.
    /// </summary>
    public class Tea2PlusParameter : IParameterEx, IDataTea2PlusParameter
    {
        /// <summary>
        /// Shared logger for the class. Its Error methods return the exception they are given,
        /// which is why calls are written as "throw log.Error(...)".
        /// </summary>
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(Tea2PlusParameter)));

        /// <summary>
        /// Equality on global data elements by their id attribute, used with Distinct when
        /// exporting global objects.
        /// </summary>
        private sealed class GlobalIdComparer : IEqualityComparer<XElement>
        {
            public bool Equals(XElement x, XElement y)
            {
                // The null-conditional reads let a null element count as having no id instead of
                // throwing.
                var xId = (string?)x?.Attribute(GlbData1_3.Attr.id);
                var yId = (string?)y?.Attribute(GlbData1_3.Attr.id);
                // An element without an id never equals anything, not even itself. Distinct
                // therefore keeps every id-less element: for ids "a", "a", "b" and one missing id,
                // the result has "a", "b" and the id-less one.
                if (xId == null || yId == null)
                    return false;
                // Ordinal, case-sensitive comparison, so "A" and "a" are different groups.
                return xId.Equals(yId);
            }

            public int GetHashCode(XElement obj)
            {
                var id = (string?)obj.Attribute(GlbData1_3.Attr.id);
                // Id-less elements all hash to 0. That is consistent with Equals, because they are
                // never judged equal to anything.
                return id?.GetHashCode() ?? 0;
            }
        }

        /// <summary>
        /// GUIVisible
        /// </summary>
        public bool GUIVisible
        {
            // Defaults to true. No constructor or Fill method copies it, so a copied parameter
            // starts visible again.
            get; set;
        } = true;

        /// <summary>
        /// Backing field for AccessMode. It is returned only while a definition is attached;
        /// otherwise the getter throws.
        /// </summary>
        private AccessModeType accessMode;
        private string displayCondition = "";
        /// <summary>
        /// Identity of the parameter. Equality starts from it and the hash code uses it alone.
        /// </summary>
        private readonly Tea2PlusParameterId id;
        /// <summary>
        /// The value record. It carries the data definition and, once loaded, the value bytes. Null
        /// means the parameter has no definition.
        /// </summary>
        private IValueRecord? definition;
        /// <summary>
        /// How the value is accessed on the node. It decides the byte layout used to read and write
        /// the record's data.
        /// </summary>
        private IParameterBinding? binding;
        /// <summary>
        /// Maps each source node to the parameter instance for that node. The copy constructor can
        /// make an entry point at the owning instance itself.
        /// </summary>
        internal IDictionary<Tea2PlusNodeId, Tea2PlusParameter> nodeParameters = new Dictionary<Tea2PlusNodeId, Tea2PlusParameter>();


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="other"></param>
        public Tea2PlusParameter(Tea2PlusParameter other)
        {
            // The id and binding references are shared first. The binding is replaced further down
            // by a clone through the ParameterBinding setter.
            this.id = other.id;
            this.binding = other.binding;
            if (other.definition != null)
            {
                // The record is cloned so the copy has its own value, and its back-reference is
                // re-pointed so the clone does not report the source parameter as its owner.
                this.definition = (IValueRecord)other.definition.Clone();
                ((Tea2PlusValueRecord)definition).Parameter = this;
            }

            if (other.nodeParameters != null)
            {
                foreach (var kvp in other.nodeParameters)
                {
                    // This is a reference comparison, because the class overrides Equals but
                    // defines no == operator. An entry that refers to the source object is mapped
                    // to the new copy; any other entry gets its own deep copy.
                    if (kvp.Value == other)
                        nodeParameters.Add(new KeyValuePair<Tea2PlusNodeId, Tea2PlusParameter>(kvp.Key.Clone(), this));
                    else
                        nodeParameters.Add(new KeyValuePair<Tea2PlusNodeId, Tea2PlusParameter>(kvp.Key.Clone(), new Tea2PlusParameter(kvp.Value)));
                }
            }

            Presentation = other.Presentation;
            PolicyFlags = other.PolicyFlags;
            PresentationFlags = other.PresentationFlags;
            // AccessMode is copied only when the source has a definition, because its getter
            // throws otherwise.
            if (other.HasDefinition)
            {
                AccessMode = other.AccessMode;
            }
            this.IsControllable = other.IsControllable;
            this.IsResetToDefaultSupported = other.IsResetToDefaultSupported;
            this.DiagnosticObjectGroups = other.DiagnosticObjectGroups;
            this.displayCondition = other.displayCondition;
            // Assigning through the property, not the field, also re-applies the read data layout
            // to the cloned record when a definition exists.
            if (other.ParameterBinding != null)
            {
                ParameterBinding = other.ParameterBinding.Clone() as IParameterBinding;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parameterId"></param>
        /// <param name="definition"></param>
        /// <param name="binding"></param>
        /// <param name="nodeValue"></param>
        public Tea2PlusParameter(Tea2PlusParameterId parameterId, IParameterDefinition definition, IParameterBinding binding, byte[] nodeValue)
            : this(parameterId, definition, binding, nodeValue, null)
        {
        }

        /// <summary>
        /// Builds a one-entry map from a source node to its binding.
        /// </summary>
        private static IDictionary<Tea2PlusNodeId, IParameterBinding> AddSourceNodeAndBinding(Tea2PlusNodeId nodeId,
            IParameterBinding parameterBinding)
        {
            return new Dictionary<Tea2PlusNodeId, IParameterBinding> { { nodeId, parameterBinding } };
        }

        /// <summary>
        /// Main constructor for a parameter loaded from a node. It copies policy, presentation and
        /// control flags from the definition, adopts the definition's value record, then loads
        /// nodeValue using the binding's read layout.
        /// </summary>
        internal Tea2PlusParameter(Tea2PlusParameterId parameterId, IParameterDefinition definition, IParameterBinding binding, byte[] nodeValue, DiagnosticObjectGroupCollection? groups)
        {
            // Both definition and binding are required here; the binding is also dereferenced a
            // few lines below for its display condition.
            Check.NotNull.Require(log, definition);
            Check.NotNull.Require(log, binding);
            this.id = parameterId;
            if (definition != null)
            {
                this.PolicyFlags = definition.ParameterPolicyFlags;
                this.PresentationFlags = definition.ParameterPresentationFlags;
                this.IsControllable = definition.IsControllable;
                // Reset-to-default support is known only for Tea2Plus definitions; any other
                // definition type leaves it false.
                if (definition is Tea2PlusParameterDefinition p2pDef)
                    this.IsResetToDefaultSupported = p2pDef.IsResetToDefaultSupported;
                else
                    this.IsResetToDefaultSupported = false;
                // The definition's ValueRecord becomes this parameter's record, and the next line
                // claims it. The cast requires a Tea2PlusValueRecord and throws
                // InvalidCastException for any other record type.
                this.definition = definition.ValueRecord;
                ((Tea2PlusValueRecord)this.definition).Parameter = this;
                AccessMode = definition.AccessMode;
            }
            DiagnosticObjectGroups = groups;
            this.binding = binding;
            this.displayCondition = binding.DisplayCondition;
            // Loading comes last because it needs both the record and the binding set. It throws
            // if the binding's current read access type has no layout, for example NoAccess.
            SetParameterData(nodeValue);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parameterId"></param>
        /// <param name="definition"></param>
        /// <param name="binding"></param>
        public Tea2PlusParameter(Tea2PlusParameterId parameterId, IParameterDefinition definition, IParameterBinding binding)
            : this(parameterId, definition, binding, (byte[])null)
        {
        }

        /// <summary>
        /// Same setup as the constructor that loads node data, but no bytes are loaded, so the
        /// record's value stays as the definition supplied it.
        /// </summary>
        internal Tea2PlusParameter(Tea2PlusParameterId parameterId, IParameterDefinition definition, IParameterBinding binding, DiagnosticObjectGroupCollection? groups)
        {
            Check.NotNull.Require(log, definition);
            Check.NotNull.Require(log, binding);
            this.id = parameterId;
            if (definition != null)
            {
                this.PolicyFlags = definition.ParameterPolicyFlags;
                this.PresentationFlags = definition.ParameterPresentationFlags;
                this.IsControllable = definition.IsControllable;
                if (definition is Tea2PlusParameterDefinition p2pDef)
                    this.IsResetToDefaultSupported = p2pDef.IsResetToDefaultSupported;
                else
                    this.IsResetToDefaultSupported = false;
                this.definition = definition.ValueRecord;
                ((Tea2PlusValueRecord)this.definition).Parameter = this;
                AccessMode = definition.AccessMode;
            }
            DiagnosticObjectGroups = groups;
            this.binding = binding;
            this.displayCondition = binding.DisplayCondition;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parameterId"></param>
        /// <param name="definition"></param>
        internal Tea2PlusParameter(Tea2PlusParameterId parameterId, IParameterDefinition definition)
            : this(parameterId, definition, (IParameterBinding)null)
        {
        }

        /// <summary>
        /// Builds a parameter from a definition alone. With no binding, no read layout is applied
        /// and the display condition stays at its default empty string.
        /// </summary>
        internal Tea2PlusParameter(Tea2PlusParameterId parameterId, IParameterDefinition definition, DiagnosticObjectGroupCollection? groups)
        {
            Check.NotNull.Require(log, definition);
            this.id = parameterId;
            if (definition != null)
            {
                this.PolicyFlags = definition.ParameterPolicyFlags;
                this.PresentationFlags = definition.ParameterPresentationFlags;
                this.IsControllable = definition.IsControllable;
                if (definition is Tea2PlusParameterDefinition p2pDef)
                    this.IsResetToDefaultSupported = p2pDef.IsResetToDefaultSupported;
                else
                    this.IsResetToDefaultSupported = false;
                AccessMode = definition.AccessMode;
                this.definition = definition.ValueRecord;
                ((Tea2PlusValueRecord)this.definition).Parameter = this;
            }
            DiagnosticObjectGroups = groups;
            // No binding is attached here, so RawData layout changes and GetRawWriteData cannot be
            // used until ParameterBinding is set.
            binding = null;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parameterId"></param>
        public Tea2PlusParameter(Tea2PlusParameterId parameterId)
        {
            // Id-only parameter. With no definition, HasDefinition is false and Value, AccessMode
            // and RawData throw until Fill supplies a definition.
            id = parameterId;
            definition = null;
            binding = null;
        }

        /// <summary>
        /// Takes its id from the presentation's parameter code. PresentationFlags is not set here
        /// and keeps its default until Fill(presentation) runs.
        /// </summary>
        internal Tea2PlusParameter(IParameterPresentation presentation, DiagnosticObjectGroupCollection? groups)
        {
            Check.NotNull.Require(log, presentation);
            id = new Tea2PlusParameterId(presentation.ParameterCode);
            Presentation = presentation;
            DiagnosticObjectGroups = groups;
            definition = null;
            binding = null;
        }

        /// <summary>
        /// Placeholder parameter known only by code and diagnostic object groups. A definition can
        /// be merged in later through Fill.
        /// </summary>
        internal Tea2PlusParameter(string parameterCode, DiagnosticObjectGroupCollection? groups)
        {
            Check.NotNull.Require(log, groups);
            id = new Tea2PlusParameterId(parameterCode);
            DiagnosticObjectGroups = groups;
            definition = null;
            binding = null;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="presentation"></param>
        public Tea2PlusParameter(IParameterPresentation presentation)
            : this(presentation, null)
        {
        }

        /// <summary>
        /// Constructor without set value
        /// </summary>
        public Tea2PlusParameter(Tea2PlusParameterId id, IValueRecord valueRecord, PolicyFlags policyFlags, IParameterPresentation presentation, DiagnosticObjectGroupCollection? groups, bool isControllable, bool isResetToDefaultSuported, AccessModeType accessMode)
        {
            // Complete constructor used by XML creation. PresentationFlags comes from
            // presentation.Flags, and no binding is attached. valueRecord must be a
            // Tea2PlusValueRecord, because the last line casts it to set the back-reference.
            this.id = id;
            Presentation = presentation;
            PolicyFlags = policyFlags;
            PresentationFlags = presentation.Flags;
            definition = valueRecord;
            DiagnosticObjectGroups = groups;
            IsControllable = isControllable;
            this.IsResetToDefaultSupported = isResetToDefaultSuported;
            AccessMode = accessMode;
            ((Tea2PlusValueRecord)definition).Parameter = this;
        }

        /// <summary>
        /// Gets the value
        /// </summary>
        public IValueRecord Value
        {
            get
            {
                // Value is the single guarded accessor to the record, so every member that reads
                // Value inherits this exception when the parameter has no definition.
                if (definition == null)
                    throw new System.InvalidOperationException("no parameter definition");
                return definition;
            }
        }

        public PrimitiveValue? PrimitiveValue
        {
            get
            {
                Check.Assert(log, (this.Value is IPrimitiveRecord), "Value must be of type IPrimitiveRecord.");
                // The "as" cast yields null for a non-primitive record once past the assert, so
                // the getter returns null in that case.
                return (this.Value as IPrimitiveRecord)?.Value;
            }

            set
            {
                // The setter writes straight into the primitive record, so the value is changed in
                // place on the shared record.
                Check.Assert(log, (this.Value is IPrimitiveRecord), "Value must be of type IPrimitiveRecord.");
                (this.Value as IPrimitiveRecord)!.Value = value;
            }
        }

        /// <summary>
        /// Gets if there are definition
        /// </summary>
        public bool HasDefinition
        {
            // True once any record is attached. A record without loaded data still counts, so also
            // check Value.HasValue before reading bytes.
            get { return definition is not null; }
        }

        /// <summary>
        /// Two parameters are equal when they share id, definition, binding, caption and
        /// description. The Value check is the same comparison as the definition check, since Value
        /// returns the definition field.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is Tea2PlusParameter rhs)
            {
                // The reference check sits after the type test, so a null or foreign object still
                // returns false.
                if (ReferenceEquals(this, obj))
                {
                    return true;
                }

                if (!id.Equals(rhs.id))
                {
                    return false;
                }

                if (!EqualsWithNull(definition, rhs.definition))
                {
                    return false;
                }

                if (!EqualsWithNull(binding, rhs.binding))
                {
                    return false;
                }

                // Guarded because Value throws when no definition is attached. When this side has
                // a definition, the earlier definition check already made sure the other side has
                // an equal one.
                if (HasDefinition)
                {
                    if (!EqualsWithNull(Value, rhs.Value))
                    {
                        return false;
                    }
                }

                if (!EqualsWithNull(Caption, rhs.Caption))
                {
                    return false;
                }

                if (!EqualsWithNull(Description, rhs.Description))
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Using only the id keeps hashing consistent with Equals, because equal parameters
            // always share their id.
            return id.GetHashCode();
        }

        /// <summary>
        /// Gets whether the parameter has changed
        /// </summary>
        public bool Changed
        {
            get
            {
                // A parameter without a record or without loaded data never counts as changed,
                // even if a changed flag was set earlier.
                if (definition == null || definition.HasValue == false)
                    return false;
                return Value.IsValueChanged;
            }
        }

        /// <summary>
        /// Resets state of parameter, i.e not changed
        /// </summary>
        public void ResetChanged()
        {
            // The null-conditional does not protect against a missing definition, because the
            // Value getter throws InvalidOperationException first.
            Value?.ResetValueChanged();
        }

        /// <summary>
        /// Sets parameter to changed
        /// </summary>
        public void SetChanged()
        {
            // Marks the record as changed. The explicit RawData setter calls this after every
            // write, so raw writes through the interface always mark the parameter changed.
            Value?.SetValueChanged();
        }

        /// <summary>
        /// Gets the caption
        /// </summary>
        public string? Caption
        {
            // Null when no presentation is attached; the text property is converted through its
            // explicit string cast.
            get => (string?)Presentation?.Caption;
        }

        /// <summary>
        /// Gets the description
        /// </summary>
        public string? Description
        {
            get => (string?)Presentation?.Description;
        }

        /// <summary>
        /// Supplies caption, description and code texts. It can be replaced by Fill.
        /// </summary>
        internal IParameterPresentation Presentation
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the parameter policy
        /// </summary>
        public PolicyFlags PolicyFlags
        {
            // Get-only, so it is fixed once a constructor runs. Fill does not update it.
            get;
        }

        /// <summary>
        /// Gets if this parameter is controllable
        /// </summary>
        public bool IsControllable
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets if this parameter supports reset as default values
        /// </summary>
        public bool IsResetToDefaultSupported
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets if the parameter value is a complex structure (array, struct, axis, blob, bit field or matrix)
        /// </summary>
        public bool IsComplex
        {
            get
            {
                // Any one of the six structural kinds makes the parameter complex. Throws when
                // there is no definition, through Value.
                return (Value.IsArray || Value.IsStruct || Value.IsAxis || Value.IsBlob || Value.IsBitField || Value.IsMatrix);
            }
        }

        /// <summary>
        /// Gets the display condition. Empty string is default.
        /// </summary>
        public string DisplayCondition
        {
            get
            {
                // Normalizes a null display condition, for example one passed through the internal
                // setter, to the empty string.
                return displayCondition ?? "";
            }
            internal set
            {
                displayCondition = value;
            }
        }

        /// <summary>
        /// Gets the audiences
        /// </summary>
        public AudienceFlags Audiences
        {
            // Not set by any constructor. Definition export rewrites a zero value to Development,
            // and that value stays set afterwards.
            get;
            private set;
        }

        /// <summary>
        /// Gets/sets if the Captions and Descriptions are translatable.  
        /// </summary>
        public bool AreTextsTranslated
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the presentation flags
        /// </summary>
        public PresentationFlags PresentationFlags
        {
            get;
            private set;
        }


        /// <summary>
        /// Marks that the parameter is present on more than one node. The source nodes themselves
        /// are kept in nodeParameters.
        /// </summary>
        internal bool IsOnMultipleNodes { get; set; }

        /// <summary>
        /// Gets the access mode
        /// </summary>
        public AccessModeType AccessMode
        {
            get
            {
                // Reading the access mode without a definition is an error, not a default, so
                // callers must check HasDefinition.
                if (definition == null)
                {
                    throw new System.InvalidOperationException("No access mode available.");
                }
                return accessMode;
            }

            private set { accessMode = value; }
        }


        /// <summary>
        /// Merges another parameter with the same code into this one. A record with a value wins
        /// over this one, a binding is adopted when present, and a presentation replaces the
        /// current one.
        /// </summary>
        internal void Fill(IParameter parameter)
        {
            if (parameter == null)
                throw log.privateLog.Error(new ArgumentNullException(nameof(parameter)));
            if (parameter is not Tea2PlusParameter fillingParameter)
                throw log.privateLog.Error(new ArgumentOutOfRangeException(nameof(parameter), "Mmust be Tea2PlusParameter."));
            // Codes are compared as strings, so two different parameter types with the same code
            // pass this check but fail the type check above.
            if (parameter.Id.Code != Id.Code)
                throw log.privateLog.Error(new ArgumentOutOfRangeException(nameof(parameter), "Not same parameter codes."));

            // Definitions are compatible when either side lacks one or both describe the same
            // data.
            if (!CheckDefinition(fillingParameter))
                throw log.privateLog.Error(new ArgumentOutOfRangeException(nameof(parameter), "Definitions do not match."));

            // Keeps this record unless it is missing or the other one holds a value. Example: this
            // has a value and the other has only a definition, so this record stays. The adopted
            // record's Parameter still points at fillingParameter.
            if (definition == null || (fillingParameter.definition != null && fillingParameter.Value.HasValue))
                definition = fillingParameter.definition;

            // The binding field is assigned directly, so the layout update of the ParameterBinding
            // setter does not run. The layout is re-applied below only when the other parameter
            // has no value.
            if (CheckBinding(fillingParameter))
            {
                binding = fillingParameter.binding;
                if (fillingParameter.Value.HasValue == false)
                {
                    ((Tea2PlusValueRecord)definition!).ChangeDataLayout(GetReadDataLayout());
                }
            }

            // A null presentation on the other side leaves the current one in place;
            // PresentationFlags is not refreshed here.
            if (fillingParameter.Presentation != null)
                Presentation = fillingParameter.Presentation;
        }

        public DiagnosticObjectGroupCollection? DiagnosticObjectGroups { get; internal set; }

        private bool CheckBinding(Tea2PlusParameter T2PParameter)
        {
            // A binding is adopted only when the other parameter has one, so Fill never clears an
            // existing binding.
            return T2PParameter.binding != null;
        }

        private bool CheckDefinition(Tea2PlusParameter T2Parameter)
        {
            // Returns true when either side has no definition, because there is nothing to
            // conflict; otherwise the records compare their data definitions.
            return definition == null || T2Parameter.definition == null || definition.DefinitionEquals(T2Parameter.definition);
        }

        internal void Fill(IParameterPresentation presentation)
        {
            if (presentation == null)
                throw log.privateLog.Error(new ArgumentNullException(nameof(presentation)));

            // A presentation with a different code is ignored without error, so a mismatch leaves
            // the parameter unchanged.
            if (presentation.ParameterCode == Id.Code)
            {
                Presentation = presentation;
                PresentationFlags = presentation.Flags;
            }
        }

        #region Node

        IIndexable<INodeId>? IParameter.SourceNodes
        {
            get
            {
                // The source node ids are the keys of nodeParameters, exposed as the general node
                // id interface.
                return nodeParameters?.Keys.Cast<INodeId>().ToIndexable();
            }
        }

        public IIndexable<Tea2PlusNodeId>? SourceNodes
        {
            get
            {
                // Same keys as the interface version, typed as Tea2Plus node ids.
                return nodeParameters?.Keys.ToIndexable();
            }
        }

        internal void Fill(IParameterPresentation presentation, DiagnosticObjectGroupCollection? groups)
        {
            // The groups are replaced even when the presentation is then ignored because its code
            // differs.
            DiagnosticObjectGroups = groups;
            Fill(presentation);
        }

        #endregion



        #region Architecture Parameters holder

        IParameterId IParameter.Id
        {
            get { return Id; }
        }

        public Tea2PlusParameterId Id
        {
            get { return id; }
        }

        #endregion

        #region ParameterEx

        IParameterBinding? IParameterEx.ParameterBinding
        {
            get
            {
                // Each interface accessor authorizes its own operation before the internal member
                // is used.
                ApiAuthorizer.Authorize(MethodAuthorization.GetParameterBinding);
                return ParameterBinding;
            }
        }

        IReadOnlyDictionary<Tea2PlusNodeId, IParameterBinding>? IParameterEx.SourceNodesAndBindings
        {
            get
            {
                ApiAuthorizer.Authorize(MethodAuthorization.SourceNodesAndBindings);
                // Pairs each source node with the binding of the parameter instance for that node,
                // which can be this parameter itself.
                return nodeParameters?.ToDictionary(n => n.Key, p => p.Value.ParameterBinding).ToReadOnlyDictionary();
            }
        }

        internal IParameterBinding? ParameterBinding
        {
            get
            {
                return binding;
            }
            set
            {
                // The field is set first because GetReadDataLayout reads it. Setting a binding
                // whose current read access is NoAccess throws when a definition exists.
                binding = value;
                if (HasDefinition)
                {
                    ((Tea2PlusValueRecord)definition!).ChangeDataLayout(GetReadDataLayout());
                }
            }
        }

        byte[] IParameterEx.RawData
        {
            get
            {
                ApiAuthorizer.Authorize(MethodAuthorization.GetRawData);
                return this.RawData;
            }
            set
            {
                ApiAuthorizer.Authorize(MethodAuthorization.SetRawData);
                this.RawData = value;
                SetChanged();
            }
        }

        internal byte[] RawData
        {
            get
            {
                if ((definition == null) || !definition.HasValue)
                    throw new System.InvalidOperationException("Parameter has no value");
                // The record returns its bytes together with the layout they are in. Only the
                // bytes are used here.
                var everything = ((Tea2PlusValueRecord)definition).GetData(out DataLayout layout);
                // A copy is returned, so changing the array does not change the record.
                return (byte[])everything.Clone();
            }
            set
            {
                if (definition == null)
                    throw new System.InvalidOperationException("Parameter has no definition");
                // The current layout is read back so the new bytes are stored in the same layout
                // they are assumed to be in.
                var valueRecord = (Tea2PlusValueRecord)definition!;
                var everything = valueRecord.GetData(out DataLayout layout);
                ArgumentNullException.ThrowIfNull(value);
                // The length must match the bytes already held. Example: a record holding 4 bytes
                // rejects a 2-byte array. When the record holds no data yet, any length is
                // accepted.
                if ((everything != null) && (everything.Length != value.Length))
                    throw new System.ArgumentOutOfRangeException(nameof(value), "invalid data length");
                valueRecord.SetData(value, layout);
            }
        }

        DataLayout IParameterEx.RawDataLayout
        {
            get
            {
                ApiAuthorizer.Authorize(MethodAuthorization.GetRawDataLayout);
                return this.RawDataLayout;
            }
        }

        internal DataLayout RawDataLayout
        {
            get
            {
                // Requires loaded data, like RawData, since the layout comes back from the same
                // GetData call.
                if ((definition == null) || !definition.HasValue)
                    throw new System.InvalidOperationException("Parameter has no value");
                ((Tea2PlusValueRecord)definition).GetData(out DataLayout layout);
                return layout;
            }
        }

        public byte[] GetRawWriteData(ParameterAccessType preferredWriteAccess)
        {
            ApiAuthorizer.Authorize(MethodAuthorization.GetRawWriteData);
            return GetRawWriteData(preferredWriteAccess, out _);
        }

        /// <summary>
        /// Returns the value bytes in the layout of the chosen write access. The record is switched
        /// to the write layout, copied out through RawData, and then switched back to the read
        /// layout, so later reads see the usual layout.
        /// </summary>
        internal byte[] GetRawWriteData(ParameterAccessType preferredWriteAccess, out DataLayout layout)
        {
            Check.NotNull.Assert(log, definition, "definition");
            Check.AsExpected.Assert(log, definition.HasValue, true, definition.HasValue, "Parameter has no value");

            layout = GetWriteDataLayout(preferredWriteAccess);
            ((Tea2PlusValueRecord)Value).ChangeDataLayout(layout);
            byte[] result = RawData;
            ((Tea2PlusValueRecord)Value).ChangeDataLayout(GetReadDataLayout());
            return result;
        }

        /// <summary>
        /// Picks the requested access type when the binding allows it for writing, otherwise falls
        /// back to the binding's full set of write types. Example: writes allowed by address only
        /// and DID requested, so the address layout is used.
        /// </summary>
        private DataLayout GetWriteDataLayout(ParameterAccessType access)
        {
            Check.NotNull.Assert(log, binding, "binding");
            ParameterAccessType typeToUse;
            // When the fallback set holds both Address and DID, the combined case below throws
            // NotSupportedException.
            if ((binding.WriteAccessTypes & access) > 0)
                typeToUse = access;
            else
                typeToUse = binding.WriteAccessTypes;
            switch (typeToUse)
            {
                case ParameterAccessType.AddressParameter:
                    var addressBinding = binding.GetAddressBinding();
                    // Address access takes byte order plus the 2-, 4- and 8-byte and struct
                    // alignments from the address binding.
                    return new DataLayout(addressBinding.IsBigEndian, addressBinding.Alignment2, addressBinding.Alignment4, addressBinding.Alignment8, addressBinding.StructAlignment);

                case ParameterAccessType.DIDParameter:
                    // DID access defines only byte order; no alignment values are passed.
                    return new DataLayout(binding.GetDIDBinding().IsBigEndian);

                case ParameterAccessType.AddressParameter | ParameterAccessType.DIDParameter:
                    throw new System.NotSupportedException("Currently not supported");

                case ParameterAccessType.NoAccess:
                    throw log.Error(new ParameterNoWriteAccessException(Id.Code));

                default:
                    throw new System.InvalidOperationException("Cannot get data layout");
            }
        }

        private DataLayout GetReadDataLayout()
        {
            Check.NotNull.Assert(log, binding, "binding");
            // Reads follow the binding's current read access type. Unlike the write path there is
            // no combined Address and DID case, so such a value reaches the default branch.
            switch (binding.CurrentReadAccessType)
            {
                case ParameterAccessType.AddressParameter:
                    var addressBinding = binding.GetAddressBinding();
                    return new DataLayout(addressBinding.IsBigEndian, addressBinding.Alignment2, addressBinding.Alignment4, addressBinding.Alignment8, addressBinding.StructAlignment);

                case ParameterAccessType.DIDParameter:
                    return new DataLayout(binding.GetDIDBinding().IsBigEndian);

                case ParameterAccessType.NoAccess:
                    throw log.Error(new ParameterNoReadAccessException(Id.Code));

                default:
                    throw new System.InvalidOperationException("Cannot get data layout");
            }
        }

        /// <summary>
        /// Loads node bytes in the binding's read layout. It needs both a record and a binding.
        /// </summary>
        internal void SetParameterData(byte[] nodeValue)
        {
            ((Tea2PlusValueRecord)definition!).SetData(nodeValue, GetReadDataLayout());
        }

        #endregion

        /// <summary>
        /// Null-aware equality: two nulls are equal, and a single null never equals a value.
        /// </summary>
        private static bool EqualsWithNull(object my, object other)
        {
            if (my == null)
            {
                return (other == null);
            }

            return (my.Equals(other));
        }

        /// <summary>
        /// Return an XML containing DiagnosticObjectGlobalData for the global objects that are used in the parameter
        /// </summary>
        /// <returns></returns>
        public string? ExportGlobalObjectsToXml()
        {
            // Every value record must support import and export here; the Require check enforces
            // that before use.
            var exportRecord = Value as IImportExportParameterValueRecord;
            Check.NotNull.Require(log, exportRecord);
            var globalIds = new List<XElement>();
            var globalIdsFromVariantCoding = exportRecord.ExportGlobalObjectsFromRecord();
            if (globalIdsFromVariantCoding != null)
            {
                // Duplicates are removed within each source separately, so an id found both in the
                // record and in the diagnostic groups appears twice in the result.
                globalIdsFromVariantCoding = globalIdsFromVariantCoding.Distinct(new GlobalIdComparer());
                globalIds.AddRange(globalIdsFromVariantCoding);
            }
            var globalIdsFromDiagnosticGroups = ExportDiagnosticObjectGroup();
            if (globalIdsFromDiagnosticGroups != null)
            {
                globalIdsFromDiagnosticGroups = globalIdsFromDiagnosticGroups.Distinct(new GlobalIdComparer());
                globalIds.AddRange(globalIdsFromDiagnosticGroups);
            }

            // Returns null instead of an empty document when neither the record nor the groups
            // reference global objects.
            if (globalIds.Count.Equals(0))
            {
                return null;
            }
            // All collected elements are wrapped in one DiagnosticObjectGlobalData root with
            // schema version 1.3.
            return (new XElement(GlbData1_3.Elem.DiagnosticObjectGlobalData,
                new XAttribute(GlbData1_3.Attr.schemaVersion, "1.3"),
                globalIds).ToString());
        }

        private IEnumerable<XElement>? ExportDiagnosticObjectGroup()
        {
            // No groups, or an empty collection, yields null so the caller can skip this source.
            if (DiagnosticObjectGroups == null || DiagnosticObjectGroups.Count.Equals(0))
            {
                return null;
            }
            var globalObjectsUsed = new List<XElement>();

            foreach (var group in DiagnosticObjectGroups)
            {
                // Each group becomes a DiagnosticObjectGroup element carrying its id, and its type
                // only when one is set.
                var temp = new XElement(GlbData1_3.Elem.DiagnosticObjectGroup,
                    new XAttribute(GlbData1_3.Attr.id, group.Id));
                if (group.Type != null)
                {
                    temp.Add(new XAttribute(GlbData1_3.Attr.type, group.Type));
                }
                // The Name holds the group's caption reference and its default caption text.
                var name = new XElement(GlbData1_3.Elem.Name,
                    new XElement(GlbData1_3.Elem.CaptionRef, group.caption.CaptionRef),
                    new XElement(GlbData1_3.Elem.Caption, group.Caption));
                temp.Add(name);
                globalObjectsUsed.Add(temp);
            }
            return globalObjectsUsed;
        }

        /// <summary>
        /// Export Parameter definition as XML fragment on NS 2.3
        /// </summary>
        /// <returns></returns>
        public string ExportDefinitionToXml()
        {
            // The public export always writes the 2.3 metadata format.
            return ExportDefinitionToXml(ParameterMetadataVersion.V23);
        }

        /// <summary>
        /// The 2.2 format is available only inside the library.
        /// </summary>
        internal string ExportDefinitionToNs22Xml()
        {
            return ExportDefinitionToXml(ParameterMetadataVersion.V22);
        }


        /// <summary>
        /// Builds the parameter metadata XML in the namespace of the given version. The Parameter
        /// root holds Metadata, which contains Presentation, Policy, DataDefinition and
        /// DiagnosticObjectGroups in that order.
        /// </summary>
        private string ExportDefinitionToXml(XmlVersion parameterMetadataVersion)
        {
            if (!HasDefinition)
            {
                throw new System.InvalidOperationException("This parameter does not have a definition.");
            }

            // Every element name is qualified with the version's namespace through this helper.
            var namespaceAppender = new NamespaceAppender(parameterMetadataVersion.Namespace);
            // Caption and description are written with CaptionRef "0" and the current texts; a
            // null caption gives an empty element.
            var presentation = new XElement(namespaceAppender.Get("Presentation"),
                new XElement(namespaceAppender.Get("Texts"),
                    new XElement(namespaceAppender.Get("Text"),
                        new XAttribute(ParameterMetadata2_2.Attr.type, "caption"),
                        new XElement(namespaceAppender.Get("TextData"),
                            new XElement(namespaceAppender.Get("CaptionRef"), "0"),
                            new XElement(namespaceAppender.Get("Caption"), Caption))
                    ),
                    new XElement(namespaceAppender.Get("Text"),
                        new XAttribute(ParameterMetadata2_2.Attr.type, "description"),
                        new XElement(namespaceAppender.Get("TextData"),
                            new XElement(namespaceAppender.Get("CaptionRef"), "0"),
                            new XElement(namespaceAppender.Get("Caption"), Description))
                    )
                ));


            // The flags element is attached first and filled later. LINQ to XML attaches an
            // element that has no parent rather than copying it, so later additions still appear
            // in the output.
            var presentationFlags = new XElement(namespaceAppender.Get("PresentationFlags"));
            presentation.Add(presentationFlags);
            // Tests the seven single-bit flag values 1, 2, 4 up to 64. Example: flags 5 writes the
            // entries for bits 1 and 4 only; bits above 64 are never written.
            for (var flag = 1;
                 flag <= 64;
                 flag <<= 1)
            {
                PresentationFlags pf = (PresentationFlags)flag;
                if ((PresentationFlags & pf) > 0)
                {
                    presentationFlags.Add(new XElement(namespaceAppender.Get("PresentationFlag"),
                    new XAttribute(ParameterMetadata2_2.Attr.name, PresentationFlagStrings.StringFromEnum(pf)),
                        new XAttribute(ParameterMetadata2_2.Attr.value, "true")
                    ));
                }
            }

            var policy = new XElement(namespaceAppender.Get("Policy"));

            var audiences = new XElement(namespaceAppender.Get("Audiences"));
            policy.Add(audiences);
            // Writing the default back through the property means export changes the parameter:
            // after the first export Audiences is Development instead of zero.
            if (Audiences == 0) Audiences = AudienceFlags.Development;
            if ((Audiences & AudienceFlags.Aftermarket) > 0)
            {
                audiences.Add(new XElement(namespaceAppender.Get("Audience"),
                    new XAttribute(ParameterMetadata2_2.Attr.name, "aftermarket"),
                    new XAttribute(ParameterMetadata2_2.Attr.value, "true")
                ));
            }
            if ((Audiences & AudienceFlags.Development) > 0)
            {
                audiences.Add(new XElement(namespaceAppender.Get("Audience"),
                    new XAttribute(ParameterMetadata2_2.Attr.name, "development"),
                    new XAttribute(ParameterMetadata2_2.Attr.value, "true")
                ));
            }
            if ((Audiences & AudienceFlags.LegislatedODB) > 0)
            {
                audiences.Add(new XElement(namespaceAppender.Get("Audience"),
                    new XAttribute(ParameterMetadata2_2.Attr.name, "legislatedObd"),
                    new XAttribute(ParameterMetadata2_2.Attr.value, "true")
                ));
            }
            if ((Audiences & AudienceFlags.Manufacturing) > 0)
            {
                audiences.Add(new XElement(namespaceAppender.Get("Audience"),
                    new XAttribute(ParameterMetadata2_2.Attr.name, "manufacturing"),
                    new XAttribute(ParameterMetadata2_2.Attr.value, "true")
                ));
            }


            // Both allowed parameter types, identifier and address, are always written as true,
            // whatever the binding allows.
            var allowedParameterTypes = new XElement(namespaceAppender.Get("AllowedParameterTypes"));
            policy.Add(allowedParameterTypes);
            allowedParameterTypes.Add(new XElement(namespaceAppender.Get("AllowedParameterType"),
                new XAttribute(ParameterMetadata2_2.Attr.name, "identifier"),
                new XAttribute(ParameterMetadata2_2.Attr.value, "true")
            ));
            allowedParameterTypes.Add(new XElement(namespaceAppender.Get("AllowedParameterType"),
                new XAttribute(ParameterMetadata2_2.Attr.name, "address"),
                new XAttribute(ParameterMetadata2_2.Attr.value, "true")
            ));

            var policyFlags = new XElement(namespaceAppender.Get("PolicyFlags"));
            policy.Add(policyFlags);
            // Tests the sixteen bit values 1 to 32768, each written under its flag name when set.
            for (var flag = 1;
                 flag < 65536;
                 flag <<= 1)
            {
                PolicyFlags pf = (PolicyFlags)flag;
                if ((PolicyFlags & pf) > 0)
                {
                    policyFlags.Add(new XElement(namespaceAppender.Get("PolicyFlag"),
                        new XAttribute(ParameterMetadata2_2.Attr.name, PolicyFlagStrings.StringFromEnum(pf)),
                        new XAttribute(ParameterMetadata2_2.Attr.value, "true")
                    ));
                }
            }

            // Starts at "ReadOnly", so any other access mode value is also exported as ReadOnly.
            // AccessMode throws here if there is no definition, but HasDefinition was checked
            // above.
            string accessModeString = "ReadOnly";
            if (AccessMode.Equals(AccessModeType.ReadOnly))
                accessModeString = "ReadOnly";
            if (AccessMode.Equals(AccessModeType.WriteOnly))
                accessModeString = "WriteOnly";
            if (AccessMode.Equals(AccessModeType.ReadWrite))
                accessModeString = "ReadWrite";
            policy.Add(new XElement(namespaceAppender.Get("AccessMode"), accessModeString)
            );
            // The Controllable element exists only for controllable parameters, and then always
            // states SupportsResetToDefault as "true" or "false".
            if (IsControllable)
            {
                if (IsResetToDefaultSupported)
                {
                    var controllable = new XElement(namespaceAppender.Get("Controllable"),
                        new XElement(namespaceAppender.Get("SupportsResetToDefault"), "true"));
                    policy.Add(controllable);
                }
                else
                {
                    var controllable = new XElement(namespaceAppender.Get("Controllable"),
                        new XElement(namespaceAppender.Get("SupportsResetToDefault"), "false"));
                    policy.Add(controllable);
                }
            }
            var value = (Tea2PlusValueRecord)Value;

            // The record writes its own data definition in the data definition version that
            // matches the chosen metadata version.
            var dataDefinition = new XElement(namespaceAppender.Get("DataDefinition"),
                value.ExportDefinitionItem(ParameterMetadataVersion.GetDataDefinitionVersion(parameterMetadataVersion)));

            var metadata = new XElement(namespaceAppender.Get("Metadata"), presentation, policy, dataDefinition);

            // The parameter code and the version string become attributes of the root.
            var parameterTag = new XElement(
                namespaceAppender.Get("Parameter"),
                new XAttribute(ParameterMetadata2_2.Attr.parameterCode, id.Code),
                new XAttribute(ParameterMetadata2_2.Attr.schemaVersion, parameterMetadataVersion.Version),
                metadata
            );
            // The groups element is always written and is empty when there are no groups. Each
            // child refers to a global group only by its id.
            XElement diagnosticObjectGroups = new XElement(namespaceAppender.Get("DiagnosticObjectGroups"));
            if (DiagnosticObjectGroups != null)
            {
                foreach (var group in DiagnosticObjectGroups)
                {
                    var diagnosticObjectGroup = new XElement(namespaceAppender.Get("DiagnosticObjectGroup"),
                        new XAttribute(ParameterMetadata2_2.Attr.globalDataRef, group.Id));
                    diagnosticObjectGroups.Add(diagnosticObjectGroup);
                }
            }

            // Appended after the Parameter element was built. Because metadata was attached rather
            // than copied, this still lands in the exported text.
            metadata.Add(diagnosticObjectGroups);

            return parameterTag.ToString();
        }

        /// <summary>
        /// Export the value to XML
        /// </summary>
        /// <returns></returns>
        public string ExportValueToXml()
        {
            return ExportValueToXml(false);
        }

        /// <summary>
        /// Export the value to XML
        /// </summary>
        /// <returns></returns>
        public string ExportValueToXml(bool useDefaultCaptions)
        {
            // Export needs both a definition and loaded data, and reports each case with its own
            // message.
            if (!HasDefinition)
            {
                throw log.privateLog.Error(new ParameterExportNotPossible("HasDefinition == false"));
            }
            if (!Value.HasValue)
            {
                throw log.privateLog.Error(new ParameterExportNotPossible("Value.HasValue == false"));
            }

            // Wraps the record's value item in Parameter and Value elements with schema version
            // 2.1 and the parameter code.
            var parameter = new XElement(ParameterValue.Elem.Parameter,
                new XAttribute(ParameterValue.Attr.schemaVersion, "2.1"),
                new XAttribute(ParameterValue.Attr.parameterCode, id.Code));
            var value = new XElement(ParameterValue.Elem.Value);
            var exportRecord = Value as IImportExportParameterValueRecord;
            Check.NotNull.Assert(log, exportRecord, "If value exists it shall always implement IImportExportValuRecord");
            // useDefaultCaptions is passed straight to the record, which decides how captions are
            // written.
            value.Add(exportRecord.ExportValueItem(useDefaultCaptions));
            parameter.Add(value);
            return parameter.ToString();
        }

        /// <summary>
        /// Import an value from XML
        /// </summary>
        /// <param name="parameterValue"></param>
        /// <returns></returns>
        public void ImportValueFromXml(string parameterValue)
        {
            // Parses the whole string as a document. Malformed XML throws from the loader before
            // any check here.
            XDocument xmlDoc = XDocument.Load(new StringReader(parameterValue));
            XElement xmlElem = xmlDoc.Root;
            // A root that is not the current Parameter element is tried against the older Tea2
            // Parameter element, and only if that also fails is the import rejected.
            if (!xmlElem.Name.Equals(ParameterValue.Elem.Parameter))
            {
                if (xmlElem.Name.Equals(Tea2.ValueRecord.XmlDefinition.ParameterValue1_0.Elem.Parameter))
                {
                    ImportValueFromTea2Xml(xmlDoc);
                    return;
                }
                else
                {
                    throw log.Error(new ImportXmlParseException("The root tag Parameter is missing."));
                }
            }

            var parameterCode = (string?)xmlElem.Attribute(ParameterValue.Attr.parameterCode);
            if (parameterCode == null)
            {
                throw log.Error(new ImportXmlParseException("The Attribute parameterCode is missing."));
            }
            // The value is imported only into the parameter whose code matches; any other code
            // throws a mismatch exception.
            if (parameterCode.Equals(Id.Code))
            {
                if (!HasDefinition)
                {
                    throw log.privateLog.Error(new ParameterHasNoDefinitionException("HasDefinition == false"));
                }

                var changedValueRecordPrevious = false;
                // A record without data gets a zero-filled buffer of its DataSize to import into.
                // Example: DataSize 8 gives 8 zero bytes, which the imported value then
                // overwrites.
                if (!Value.HasValue)
                {
                    byte[] everything = new byte[Value.DataSize];
                    ((Tea2PlusValueRecord)definition!).SetData(everything, false);
                    changedValueRecordPrevious = true;
                }

                var exportRecord = Value as IImportExportParameterValueRecord;
                Check.NotNull.Assert(log, exportRecord, "If value exists it shall always implement IImportExportValuRecord");

                var value = xmlElem.Element(ParameterValue.Elem.Value);
                if (value == null)
                {
                    throw log.Error(new System.InvalidOperationException("Xml Parameter must contain Value"));
                }

                try
                {
                    // Single requires exactly one child under Value; none or several throw before
                    // anything is imported.
                    exportRecord.ImportValueItem(value.Elements().Single());
                }
                catch
                {
                    // On any failure the zero-filled buffer is dropped again so the record goes
                    // back to having no data, then the exception is rethrown.
                    if (changedValueRecordPrevious)
                        ((Tea2PlusValueRecord)definition)!.SetData(null, false);
                    throw;
                }

                // A value imported into a record that had no data is marked changed, since it did
                // not come from the node.
                if (changedValueRecordPrevious)
                {
                    ((Tea2PlusValueRecord)definition!).SetValueChanged();
                }
            }
            else
            {
                throw log.Error(new ParameterDefinitionAndXmlMissmatchException("Parameter codes differs in import XML and parameter"));
            }
        }

        private void ImportValueFromTea2Xml(XDocument xmlDoc)
        {
            XElement xmlElem = xmlDoc.Root;

            // Same checks as the current format, but using the older format's attribute and
            // element names.
            var parameterCode = (string?)xmlElem.Attribute(Tea2.ValueRecord.XmlDefinition.ParameterValue1_0.Attr.parameterCode);
            if (parameterCode == null)
            {
                throw log.Error(new ImportXmlParseException("The Attribute parameterCode is missing."));
            }

            if (parameterCode.Equals(Id.Code))
            {
                if (!HasDefinition)
                {
                    throw log.Error(new ParameterHasNoDefinitionException("HasDefinition == false"));
                }

                // Records whether the record had no data before import. This decides both the
                // zero-filled buffer and the changed flag below.
                var setDefaultUnitWhenValue = !Value.HasValue;

                var exportRecord = Value as IImportExportParameterValueRecord;
                Check.NotNull.Assert(log, exportRecord, "If value exists it shall always implement IImportExportValuRecord");

                var value = xmlElem.Element(Tea2.ValueRecord.XmlDefinition.ParameterValue1_0.Elem.Value);
                if (value == null)
                {
                    throw log.Error(new System.InvalidOperationException("Xml Parameter must contain Value"));
                }
                // As in the newer format, an empty record gets a zero-filled buffer to import into,
                // which is dropped again if the import fails.
                if (setDefaultUnitWhenValue)
                {
                    ((Tea2PlusValueRecord)definition!).SetData(new byte[Value.DataSize], false);
                }
                try
                {
                    exportRecord.ImportValueItem(value.Elements().Single());
                }
                catch
                {
                    if (setDefaultUnitWhenValue)
                        ((Tea2PlusValueRecord)definition!).SetData(null, false);
                    throw;
                }
                // Marks the value changed only when it was created by this import, matching the
                // newer format's handling.
                if (setDefaultUnitWhenValue)
                {
                    Value.SetValueChanged();
                }
            }
            else
            {
                throw log.Error(new ParameterDefinitionAndXmlMissmatchException("Parameter codes differs in import XML and parameter"));
            }
        }
        #region CreateEncoding
        /// <summary>
        /// Create a T2+Parameter from xml fragment
        /// </summary>
        /// <param name="parameterDefinition"></param>
        /// <param name="diagnosticObjectGlobalData"></param>
        /// <param name="binding"></param>
        /// <returns></returns>
        public static Tea2PlusParameter CreateFromXmlDefinition(string parameterDefinition, string diagnosticObjectGlobalData, IParameterBinding binding)
        {
            // Parses both strings; the global data string feeds the version 1.3 global data source
            // that resolves group references.
            XDocument xParameterDef = XDocument.Parse(parameterDefinition);
            var globals = new DiagnosticObjectGlobalDataSource1_3(diagnosticObjectGlobalData);
            return CreateFromXmlDefinition(xParameterDef, globals, binding);
        }

        #pragma warning disable CA1822
        /// <summary>
        /// Only forwards to the metadata reader.
        /// </summary>
        public static Tea2PlusParameter CreateFromXmlDefinition(XDocument xParameterDef, DiagnosticObjectGlobalDataSource1_3 globals, IParameterBinding? binding)
        {
            return CreateUsingParameterMetadataXml(xParameterDef, globals, binding);
        }

        /// <summary>
        /// Create a T2+Parameter from xml fragment
        /// </summary>
        /// <param name="parameterDefinition"></param>
        /// <param name="diagnosticObjectGlobalData"></param>
        /// <returns></returns>
        public static Tea2PlusParameter CreateFromXmlDefinition(string parameterDefinition, string diagnosticObjectGlobalData)
        {
            // Creates the parameter without a binding, so the record's layout is not changed until
            // a binding is set.
            return CreateFromXmlDefinition(parameterDefinition, diagnosticObjectGlobalData, null);
        }

        /// <summary>
        /// Reads a 2.2 or 2.3 parameter metadata document into a parameter. Texts, policy flags,
        /// presentation flags, access mode, the controllable settings and the diagnostic object
        /// groups become constructor arguments, and the DataDefinition element becomes the value
        /// record.
        /// </summary>
        private static Tea2PlusParameter CreateUsingParameterMetadataXml(XDocument xParameterDef, IDiagnosticObjectGlobalDataSource globals, IParameterBinding? binding)
        {
            if (xParameterDef.Root == null)
            {
                throw new XmlException("No root element found in XML definition.");
            }
            var namespaceString = xParameterDef.Root!.Name.NamespaceName;
            // Only the two supported metadata namespaces are accepted; the detected namespace then
            // qualifies every element lookup.
            if (!namespaceString.Equals(ParameterMetadataVersion.V22.Namespace) &&
                !namespaceString.Equals(ParameterMetadataVersion.V23.Namespace))
            {
                throw new XmlException("Unsupported namespace in XML definition.");
            }

            var namespaceAppender = new NamespaceAppender(namespaceString);
            var metadata = namespaceAppender.ExistingElement(xParameterDef.Root!, "Metadata");
            var presentation = namespaceAppender.ExistingElement(metadata, "Presentation");
            var policy = namespaceAppender.ExistingElement(metadata, "Policy");
            var dataDefinition = namespaceAppender.ExistingElement(metadata, "DataDefinition");
            var diagnosticObjectGroupElement = namespaceAppender.ExistingElement(metadata, "DiagnosticObjectGroups");
            var texts = namespaceAppender.ExistingElement(presentation, "Texts");
            var textsList = namespaceAppender.Elements(texts, "Text");
            string? captionData = null;
            uint defaultCaptionRef = 0;
            string? descriptionData = null;
            uint defaultDescriptionRef = 0;
            // Texts are matched by their type attribute; when several share a type, the last one
            // wins. A missing Caption element gives an empty string.
            foreach (var text in textsList)
            {
                var type = (string?)text.Attribute(ParameterMetadata2_2.Attr.type);
                var textData = namespaceAppender.ExistingElement(text, "TextData");
                var captionDataElement = namespaceAppender.PotentialElement(textData, "Caption");
                // Equals is called on the type attribute, so every Text element must carry one.
                if (type.Equals("caption"))
                {
                    captionData = captionDataElement != null ? (string)captionDataElement : "";
                    // CaptionRef is converted with the XElement uint cast, which parses the
                    // element text as a number.
                    defaultCaptionRef = (uint)namespaceAppender.ExistingElement(textData, "CaptionRef");
                }
                if (type.Equals("description"))
                {
                    descriptionData = captionDataElement != null ? (string)captionDataElement : "";
                    defaultDescriptionRef = (uint)namespaceAppender.ExistingElement(textData, "CaptionRef");
                }

            }

            var parameterCode = (string?)xParameterDef.Root!.Attribute(ParameterMetadata2_2.Attr.parameterCode);
            // Collects the names of all policy flags whose value is "true", in any letter case,
            // and converts them to one flag set.
            var policyFlags = Conversions.GetPolicyFlags(namespaceAppender.ExistingElement(policy, "PolicyFlags").Elements()
                .Where(x => ((string)x.Attribute(ParameterMetadata2_2.Attr.value)).Equals("true", System.StringComparison.OrdinalIgnoreCase))
                .Select(x => (string)x.Attribute(ParameterMetadata2_2.Attr.name))
                .ToArray());

            // Presentation flags are combined one at a time by OR, starting from NoFlags.
            var presentationFlags = PresentationFlags.NoFlags;
            foreach (var element in namespaceAppender.ExistingElement(presentation, "PresentationFlags").Elements())
            {
                if (((string)element.Attribute(ParameterMetadata2_2.Attr.value)).Equals("true", System.StringComparison.OrdinalIgnoreCase))
                {
                    presentationFlags |= Conversions.GetPresentationFlag((string)element.Attribute(ParameterMetadata2_2.Attr.name));
                }
            }


            // The DataDefinition element is turned into a value record, with global data available
            // to resolve references.
            var dataDefinitionBuilder = new DataDefinitionBuilder1_2(dataDefinition, globals);
            IValueRecord definition = dataDefinitionBuilder.GetValueRecord();
            var para = new ParameterPresentation(
                new TextPropertyValue(captionData, defaultCaptionRef),
                new TextPropertyValue(descriptionData, defaultDescriptionRef),
                parameterCode, presentationFlags);

            var isControllable = false;
            var isResetToDefaultSupported = false;
            // The Controllable element alone makes the parameter controllable. Reset-to-default
            // stays false unless SupportsResetToDefault is present and true.
            var controllable = namespaceAppender.PotentialElement(policy, "Controllable");
            if (controllable != null)
            {
                isControllable = true;
                var supportsResetToDefault = namespaceAppender.PotentialElement(controllable, "SupportsResetToDefault");
                if (supportsResetToDefault != null)
                {
                    // The XElement bool cast accepts "true", "false", "1" and "0"; other text
                    // throws a FormatException.
                    isResetToDefaultSupported = (bool)supportsResetToDefault;
                }
            }

            // Unknown access mode strings leave the parameter ReadOnly, matching the export
            // default.
            var accessMode = AccessModeType.ReadOnly;
            var accessModeString = (string)namespaceAppender.ExistingElement(policy, "AccessMode");
            if (accessModeString.Equals("ReadOnly"))
                accessMode = AccessModeType.ReadOnly;
            if (accessModeString.Equals("WriteOnly"))
                accessMode = AccessModeType.WriteOnly;
            if (accessModeString.Equals("ReadWrite"))
                accessMode = AccessModeType.ReadWrite;

            // Each group reference is resolved through the global data source to its type, default
            // caption and caption id.
            var diagnosticObjectGroupElements = namespaceAppender.Elements(diagnosticObjectGroupElement, "DiagnosticObjectGroup");
            var auxDiagnosticObjectGroups = new List<DiagnosticObjectGroup>();
            foreach (var diagnosticObjectGroup in diagnosticObjectGroupElements)
            {
                string globalDataRef = (string)diagnosticObjectGroup.Attribute(ParameterMetadata2_2.Attr.globalDataRef);
                var dogType = globals.GetDiagnosticObjectGroupType(globalDataRef);
                var dogCaption = globals.GetDiagnosticObjectGroupDefaultCaption(globalDataRef);
                var dogCaptionId = globals.GetDiagnosticObjectGroupCaptionId(globalDataRef);
                // An empty type string from the global data is stored as null, so export omits the
                // type attribute.
                auxDiagnosticObjectGroups.Add(new DiagnosticObjectGroup(globalDataRef, dogType != "" ? dogType : null, new TextPropertyValue(dogCaption, dogCaptionId)));
            }
            var diagnosticObjectGroups = new DiagnosticObjectGroupCollection(auxDiagnosticObjectGroups);
            // The parameter code is used without a null check; a missing parameterCode attribute
            // leads to a null code.
            var parameter = new Tea2PlusParameter(new Tea2PlusParameterId(parameterCode!), definition, policyFlags, para, diagnosticObjectGroups, isControllable, isResetToDefaultSupported, accessMode);
            // Setting the binding through the property also applies the binding's read layout to
            // the new record.
            if (binding != null)
            {
                parameter.ParameterBinding = binding;
            }
            return parameter;
        }
        #pragma warning restore CA1822
        #endregion CreateEncoding
        public override string ToString()
        {
            // Shows the parameter code, falling back to the default object text, then to an empty
            // string.
            return id.Code ?? base.ToString() ?? "";
        }
    }

}
