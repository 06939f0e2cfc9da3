/*
 * Holds one node record as a protobuf message: four singular submessages, four repeated lists of
 * Software or Hardware, two bootloader Software entries, a connection submessage and two optional
 * bool flags whose presence is tracked in _hasBits0. Bytes come in through Parser or
 * MergeFrom(CodedInputStream), which pass control to InternalMergeFrom to send each wire tag to
 * its field. Bytes go out through WriteTo, which reaches InternalWriteTo, and CalculateSize must
 * report exactly what InternalWriteTo writes. The copy constructor, Equals, GetHashCode and
 * MergeFrom(Iso14229Node) each walk the same thirteen fields plus the unknown-field set, so a new
 * field has to be added to all of them. A null submessage means the field is absent, and it is not
 * written.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Dordera.ProdCom.Proto {

  #region Messages

  /// <summary>
  /// The DebuggerDisplay attribute shows the JSON text from ToString in debugger windows instead of
  /// the type name.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class Iso14229Node : pb::IMessage<Iso14229Node>
      , pb::IBufferMessage
  {
    /// <summary>
    /// One shared parser serves every parse; it builds each result from a fresh empty Iso14229Node
    /// made by the lambda, so parsed instances never share state.
    /// </summary>
    private static readonly pb::MessageParser<Iso14229Node> _parser = new pb::MessageParser<Iso14229Node>(() => new Iso14229Node());
    /// <summary>
    /// Holds fields whose tags InternalMergeFrom did not recognise. It stays null until the first
    /// such field arrives, and it is written back after the known fields so unknown data survives a
    /// round trip.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    /// <summary>
    /// Presence bits for the two bool fields: bit value 1 marks is_doip_supported as set and 2
    /// marks is_doip_present. Message and list fields need no bit, because null already means
    /// absent for a submessage.
    /// </summary>
    private int _hasBits0;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<Iso14229Node> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // The descriptor is taken by position from the shared NodesReflection descriptor, so the
      // index has to stay in step with the order of messages there.
      get { return global::Dordera.ProdCom.Proto.NodesReflection.Descriptor.MessageTypes[9]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public Iso14229Node() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public Iso14229Node(Iso14229Node other) : this() {
      // Copying the mask keeps presence for both flags, so the copy reports HasIsDoipSupported and
      // HasIsDoipPresent exactly as the source did.
      _hasBits0 = other._hasBits0;
      // Each submessage gets its own Clone instead of the same reference, so editing the copy's
      // NodeIdentifier does not reach the source; a null stays null.
      nodeIdentifier_ = other.nodeIdentifier_ != null ? other.nodeIdentifier_.Clone() : null;
      productIdentifier_ = other.productIdentifier_ != null ? other.productIdentifier_.Clone() : null;
      mainSoftware_ = other.mainSoftware_ != null ? other.mainSoftware_.Clone() : null;
      mainHardware_ = other.mainHardware_ != null ? other.mainHardware_.Clone() : null;
      // Lists are created by their field initialisers and are never null, so they are cloned
      // without a null check.
      dataList_ = other.dataList_.Clone();
      subHardwareList_ = other.subHardwareList_.Clone();
      primaryBootloader_ = other.primaryBootloader_ != null ? other.primaryBootloader_.Clone() : null;
      secondaryBootloader_ = other.secondaryBootloader_ != null ? other.secondaryBootloader_.Clone() : null;
      complementarySoftwareList_ = other.complementarySoftwareList_.Clone();
      dataPatchList_ = other.dataPatchList_.Clone();
      connectionInformation_ = other.connectionInformation_ != null ? other.connectionInformation_.Clone() : null;
      isDoipSupported_ = other.isDoipSupported_;
      isDoipPresent_ = other.isDoipPresent_;
      // Unknown fields are copied as well, so the clone writes the same bytes as its source.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public Iso14229Node Clone() {
      return new Iso14229Node(this);
    }

    /// <summary>Field number for the "node_identifier" field.</summary>
    public const int NodeIdentifierFieldNumber = 1;
    /// <summary>
    /// Null means field 1 is absent: InternalWriteTo, CalculateSize, GetHashCode and MergeFrom all
    /// skip it, and the setter accepts null to clear it.
    /// </summary>
    private global::Dordera.ProdCom.Proto.Iso14229NodeIdentifier nodeIdentifier_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Dordera.ProdCom.Proto.Iso14229NodeIdentifier NodeIdentifier {
      get { return nodeIdentifier_; }
      set {
        nodeIdentifier_ = value;
      }
    }

    /// <summary>Field number for the "product_identifier" field.</summary>
    public const int ProductIdentifierFieldNumber = 2;
    private global::Dordera.ProdCom.Proto.ProductIdentifier productIdentifier_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Dordera.ProdCom.Proto.ProductIdentifier ProductIdentifier {
      get { return productIdentifier_; }
      set {
        productIdentifier_ = value;
      }
    }

    /// <summary>Field number for the "main_software" field.</summary>
    public const int MainSoftwareFieldNumber = 3;
    /// <summary>
    /// The same Software type also fills primary_bootloader, secondary_bootloader and three lists,
    /// so only the field number tells them apart on the wire.
    /// </summary>
    private global::Dordera.ProdCom.Proto.Software mainSoftware_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Dordera.ProdCom.Proto.Software MainSoftware {
      get { return mainSoftware_; }
      set {
        mainSoftware_ = value;
      }
    }

    /// <summary>Field number for the "main_hardware" field.</summary>
    public const int MainHardwareFieldNumber = 4;
    /// <summary>
    /// Hardware is shared with sub_hardware_list: the main entry is written under field 4 with tag
    /// 34, and list entries under field 6 with tag 50.
    /// </summary>
    private global::Dordera.ProdCom.Proto.Hardware mainHardware_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Dordera.ProdCom.Proto.Hardware MainHardware {
      get { return mainHardware_; }
      set {
        mainHardware_ = value;
      }
    }

    /// <summary>Field number for the "data_list" field.</summary>
    public const int DataListFieldNumber = 5;
    /// <summary>
    /// Codec for list entries. Tag 42 is field 5 shifted left by three bits plus wire type 2
    /// (length-delimited), that is 5*8+2 = 42, and Software.Parser builds each entry.
    /// </summary>
    private static readonly pb::FieldCodec<global::Dordera.ProdCom.Proto.Software> _repeated_dataList_codec
        = pb::FieldCodec.ForMessage(42, global::Dordera.ProdCom.Proto.Software.Parser);
    /// <summary>
    /// Readonly and exposed only through a getter, so callers add, remove or clear entries in place
    /// instead of replacing the list.
    /// </summary>
    private readonly pbc::RepeatedField<global::Dordera.ProdCom.Proto.Software> dataList_ = new pbc::RepeatedField<global::Dordera.ProdCom.Proto.Software>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Dordera.ProdCom.Proto.Software> DataList {
      get { return dataList_; }
    }

    /// <summary>Field number for the "sub_hardware_list" field.</summary>
    public const int SubHardwareListFieldNumber = 6;
    /// <summary>
    /// Tag 50 = 6*8+2, for field 6 as a length-delimited Hardware message.
    /// </summary>
    private static readonly pb::FieldCodec<global::Dordera.ProdCom.Proto.Hardware> _repeated_subHardwareList_codec
        = pb::FieldCodec.ForMessage(50, global::Dordera.ProdCom.Proto.Hardware.Parser);
    private readonly pbc::RepeatedField<global::Dordera.ProdCom.Proto.Hardware> subHardwareList_ = new pbc::RepeatedField<global::Dordera.ProdCom.Proto.Hardware>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Dordera.ProdCom.Proto.Hardware> SubHardwareList {
      get { return subHardwareList_; }
    }

    /// <summary>Field number for the "primary_bootloader" field.</summary>
    public const int PrimaryBootloaderFieldNumber = 7;
    private global::Dordera.ProdCom.Proto.Software primaryBootloader_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Dordera.ProdCom.Proto.Software PrimaryBootloader {
      get { return primaryBootloader_; }
      set {
        primaryBootloader_ = value;
      }
    }

    /// <summary>Field number for the "secondary_bootloader" field.</summary>
    public const int SecondaryBootloaderFieldNumber = 8;
    private global::Dordera.ProdCom.Proto.Software secondaryBootloader_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Dordera.ProdCom.Proto.Software SecondaryBootloader {
      get { return secondaryBootloader_; }
      set {
        secondaryBootloader_ = value;
      }
    }

    /// <summary>Field number for the "complementary_software_list" field.</summary>
    public const int ComplementarySoftwareListFieldNumber = 9;
    /// <summary>
    /// Tag 74 = 9*8+2, for field 9 as a length-delimited Software message.
    /// </summary>
    private static readonly pb::FieldCodec<global::Dordera.ProdCom.Proto.Software> _repeated_complementarySoftwareList_codec
        = pb::FieldCodec.ForMessage(74, global::Dordera.ProdCom.Proto.Software.Parser);
    private readonly pbc::RepeatedField<global::Dordera.ProdCom.Proto.Software> complementarySoftwareList_ = new pbc::RepeatedField<global::Dordera.ProdCom.Proto.Software>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Dordera.ProdCom.Proto.Software> ComplementarySoftwareList {
      get { return complementarySoftwareList_; }
    }

    /// <summary>Field number for the "data_patch_list" field.</summary>
    public const int DataPatchListFieldNumber = 10;
    /// <summary>
    /// Tag 82 = 10*8+2. data_list, complementary_software_list and data_patch_list share the
    /// Software type but stay separate because each codec carries its own tag.
    /// </summary>
    private static readonly pb::FieldCodec<global::Dordera.ProdCom.Proto.Software> _repeated_dataPatchList_codec
        = pb::FieldCodec.ForMessage(82, global::Dordera.ProdCom.Proto.Software.Parser);
    private readonly pbc::RepeatedField<global::Dordera.ProdCom.Proto.Software> dataPatchList_ = new pbc::RepeatedField<global::Dordera.ProdCom.Proto.Software>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Dordera.ProdCom.Proto.Software> DataPatchList {
      get { return dataPatchList_; }
    }

    /// <summary>Field number for the "connection_information" field.</summary>
    public const int ConnectionInformationFieldNumber = 11;
    /// <summary>
    /// Field 11 is held as an Iso14229ConnectionSpeed message and written with tag 90 = 11*8+2.
    /// </summary>
    private global::Dordera.ProdCom.Proto.Iso14229ConnectionSpeed connectionInformation_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Dordera.ProdCom.Proto.Iso14229ConnectionSpeed ConnectionInformation {
      get { return connectionInformation_; }
      set {
        connectionInformation_ = value;
      }
    }

    /// <summary>Field number for the "is_doip_supported" field.</summary>
    public const int IsDoipSupportedFieldNumber = 12;
    /// <summary>
    /// The getter returns this while bit 1 is clear, so reading an unset flag gives false without
    /// marking it set.
    /// </summary>
    private readonly static bool IsDoipSupportedDefaultValue = false;

    /// <summary>
    /// The stored value counts only while bit 1 of _hasBits0 is set. ClearIsDoipSupported leaves
    /// the stored value in place, but the getter then ignores it.
    /// </summary>
    private bool isDoipSupported_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool IsDoipSupported {
      get { if ((_hasBits0 & 1) != 0) { return isDoipSupported_; } else { return IsDoipSupportedDefaultValue; } }
      set {
        // Any assignment, even false, sets bit 1, so HasIsDoipSupported becomes true and the field
        // is then written to the wire.
        _hasBits0 |= 1;
        isDoipSupported_ = value;
      }
    }
    /// <summary>Gets whether the "is_doip_supported" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool HasIsDoipSupported {
      get { return (_hasBits0 & 1) != 0; }
    }
    /// <summary>Clears the value of the "is_doip_supported" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearIsDoipSupported() {
      // ~1 clears only bit 1 and leaves bit 2, which belongs to is_doip_present, untouched.
      _hasBits0 &= ~1;
    }

    /// <summary>Field number for the "is_doip_present" field.</summary>
    public const int IsDoipPresentFieldNumber = 13;
    /// <summary>
    /// The getter returns this for is_doip_present while bit 2 is clear.
    /// </summary>
    private readonly static bool IsDoipPresentDefaultValue = false;

    private bool isDoipPresent_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool IsDoipPresent {
      get { if ((_hasBits0 & 2) != 0) { return isDoipPresent_; } else { return IsDoipPresentDefaultValue; } }
      set {
        // Bit 2 is this flag's own presence bit, which keeps its Has state independent of
        // is_doip_supported.
        _hasBits0 |= 2;
        isDoipPresent_ = value;
      }
    }
    /// <summary>Gets whether the "is_doip_present" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool HasIsDoipPresent {
      get { return (_hasBits0 & 2) != 0; }
    }
    /// <summary>Clears the value of the "is_doip_present" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearIsDoipPresent() {
      // ~2 clears only bit 2 and leaves is_doip_supported's bit 1 as it was.
      _hasBits0 &= ~2;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      // An argument of another type becomes null through as, so the typed overload returns false.
      return Equals(other as Iso14229Node);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(Iso14229Node other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // object.Equals treats two nulls as equal and one null as unequal before it calls the
      // submessage's own Equals.
      if (!object.Equals(NodeIdentifier, other.NodeIdentifier)) return false;
      if (!object.Equals(ProductIdentifier, other.ProductIdentifier)) return false;
      if (!object.Equals(MainSoftware, other.MainSoftware)) return false;
      if (!object.Equals(MainHardware, other.MainHardware)) return false;
      // RepeatedField.Equals compares entries in order, so the same entries in a different order
      // make the messages unequal.
      if(!dataList_.Equals(other.dataList_)) return false;
      if(!subHardwareList_.Equals(other.subHardwareList_)) return false;
      if (!object.Equals(PrimaryBootloader, other.PrimaryBootloader)) return false;
      if (!object.Equals(SecondaryBootloader, other.SecondaryBootloader)) return false;
      if(!complementarySoftwareList_.Equals(other.complementarySoftwareList_)) return false;
      if(!dataPatchList_.Equals(other.dataPatchList_)) return false;
      if (!object.Equals(ConnectionInformation, other.ConnectionInformation)) return false;
      // Compared through the getters, so an unset flag equals one set to false, even though only
      // the set one is written to the wire.
      if (IsDoipSupported != other.IsDoipSupported) return false;
      if (IsDoipPresent != other.IsDoipPresent) return false;
      // Unknown fields count too; this two-argument call is the static object.Equals, which
      // handles either set being null.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // Starts at 1 and XORs in each present field's hash. A flag set to false XORs in
      // false.GetHashCode(), which is 0, so it hashes like an unset flag, as Equals requires.
      int hash = 1;
      if (nodeIdentifier_ != null) hash ^= NodeIdentifier.GetHashCode();
      if (productIdentifier_ != null) hash ^= ProductIdentifier.GetHashCode();
      if (mainSoftware_ != null) hash ^= MainSoftware.GetHashCode();
      if (mainHardware_ != null) hash ^= MainHardware.GetHashCode();
      // Lists are always hashed, whether or not they are empty.
      hash ^= dataList_.GetHashCode();
      hash ^= subHardwareList_.GetHashCode();
      if (primaryBootloader_ != null) hash ^= PrimaryBootloader.GetHashCode();
      if (secondaryBootloader_ != null) hash ^= SecondaryBootloader.GetHashCode();
      hash ^= complementarySoftwareList_.GetHashCode();
      hash ^= dataPatchList_.GetHashCode();
      if (connectionInformation_ != null) hash ^= ConnectionInformation.GetHashCode();
      if (HasIsDoipSupported) hash ^= IsDoipSupported.GetHashCode();
      if (HasIsDoipPresent) hash ^= IsDoipPresent.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      // Produces the JSON diagnostic form that the DebuggerDisplay attribute on the class shows.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // WriteRawMessage routes into InternalWriteTo below through the IBufferMessage interface.
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Fields are written in field-number order, each present submessage as its tag followed by a
      // length-prefixed body; tag 10 = 1*8+2.
      if (nodeIdentifier_ != null) {
        output.WriteRawTag(10);
        output.WriteMessage(NodeIdentifier);
      }
      if (productIdentifier_ != null) {
        output.WriteRawTag(18);
        output.WriteMessage(ProductIdentifier);
      }
      if (mainSoftware_ != null) {
        output.WriteRawTag(26);
        output.WriteMessage(MainSoftware);
      }
      if (mainHardware_ != null) {
        output.WriteRawTag(34);
        output.WriteMessage(MainHardware);
      }
      // An empty list writes nothing; otherwise each entry is written with the codec's tag, once
      // per entry.
      dataList_.WriteTo(ref output, _repeated_dataList_codec);
      subHardwareList_.WriteTo(ref output, _repeated_subHardwareList_codec);
      if (primaryBootloader_ != null) {
        output.WriteRawTag(58);
        output.WriteMessage(PrimaryBootloader);
      }
      if (secondaryBootloader_ != null) {
        output.WriteRawTag(66);
        output.WriteMessage(SecondaryBootloader);
      }
      complementarySoftwareList_.WriteTo(ref output, _repeated_complementarySoftwareList_codec);
      dataPatchList_.WriteTo(ref output, _repeated_dataPatchList_codec);
      if (connectionInformation_ != null) {
        output.WriteRawTag(90);
        output.WriteMessage(ConnectionInformation);
      }
      // Flags are written only when their presence bit is set. Tag 96 = 12*8+0, where wire type 0
      // marks a varint bool.
      if (HasIsDoipSupported) {
        output.WriteRawTag(96);
        output.WriteBool(IsDoipSupported);
      }
      if (HasIsDoipPresent) {
        // Tag 104 = 13*8+0, a varint bool for field 13.
        output.WriteRawTag(104);
        output.WriteBool(IsDoipPresent);
      }
      // Unknown fields always go last, after all known fields, whatever position they had when
      // they were read.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      // Must add up to exactly the bytes InternalWriteTo emits under the same conditions, because
      // an enclosing message's ComputeMessageSize uses this value as the length prefix.
      int size = 0;
      if (nodeIdentifier_ != null) {
        // The 1 counts the tag byte. Field numbers here are at most 13, so tags reach at most 104,
        // below 128, and each fits one varint byte; ComputeMessageSize adds the length prefix and
        // the body.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(NodeIdentifier);
      }
      if (productIdentifier_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ProductIdentifier);
      }
      if (mainSoftware_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(MainSoftware);
      }
      if (mainHardware_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(MainHardware);
      }
      size += dataList_.CalculateSize(_repeated_dataList_codec);
      size += subHardwareList_.CalculateSize(_repeated_subHardwareList_codec);
      if (primaryBootloader_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(PrimaryBootloader);
      }
      if (secondaryBootloader_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(SecondaryBootloader);
      }
      size += complementarySoftwareList_.CalculateSize(_repeated_complementarySoftwareList_codec);
      size += dataPatchList_.CalculateSize(_repeated_dataPatchList_codec);
      if (connectionInformation_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ConnectionInformation);
      }
      if (HasIsDoipSupported) {
        // One tag byte plus one value byte, since a varint 0 or 1 takes a single byte.
        size += 1 + 1;
      }
      if (HasIsDoipPresent) {
        size += 1 + 1;
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(Iso14229Node other) {
      // A null source is ignored instead of throwing.
      if (other == null) {
        return;
      }
      // A submessage merges field by field into the existing value instead of replacing it; an
      // empty instance is created first when this side has none.
      if (other.nodeIdentifier_ != null) {
        if (nodeIdentifier_ == null) {
          NodeIdentifier = new global::Dordera.ProdCom.Proto.Iso14229NodeIdentifier();
        }
        NodeIdentifier.MergeFrom(other.NodeIdentifier);
      }
      if (other.productIdentifier_ != null) {
        if (productIdentifier_ == null) {
          ProductIdentifier = new global::Dordera.ProdCom.Proto.ProductIdentifier();
        }
        ProductIdentifier.MergeFrom(other.ProductIdentifier);
      }
      if (other.mainSoftware_ != null) {
        if (mainSoftware_ == null) {
          MainSoftware = new global::Dordera.ProdCom.Proto.Software();
        }
        MainSoftware.MergeFrom(other.MainSoftware);
      }
      if (other.mainHardware_ != null) {
        if (mainHardware_ == null) {
          MainHardware = new global::Dordera.ProdCom.Proto.Hardware();
        }
        MainHardware.MergeFrom(other.MainHardware);
      }
      // Lists are appended, not replaced, so merging the same source twice doubles its entries: 2
      // entries become 4.
      dataList_.Add(other.dataList_);
      subHardwareList_.Add(other.subHardwareList_);
      if (other.primaryBootloader_ != null) {
        if (primaryBootloader_ == null) {
          PrimaryBootloader = new global::Dordera.ProdCom.Proto.Software();
        }
        PrimaryBootloader.MergeFrom(other.PrimaryBootloader);
      }
      if (other.secondaryBootloader_ != null) {
        if (secondaryBootloader_ == null) {
          SecondaryBootloader = new global::Dordera.ProdCom.Proto.Software();
        }
        SecondaryBootloader.MergeFrom(other.SecondaryBootloader);
      }
      complementarySoftwareList_.Add(other.complementarySoftwareList_);
      dataPatchList_.Add(other.dataPatchList_);
      if (other.connectionInformation_ != null) {
        if (connectionInformation_ == null) {
          ConnectionInformation = new global::Dordera.ProdCom.Proto.Iso14229ConnectionSpeed();
        }
        ConnectionInformation.MergeFrom(other.ConnectionInformation);
      }
      // Flags are copied only when set on the source, so an unset source flag leaves this one,
      // including its presence bit, as it was.
      if (other.HasIsDoipSupported) {
        IsDoipSupported = other.IsDoipSupported;
      }
      if (other.HasIsDoipPresent) {
        IsDoipPresent = other.IsDoipPresent;
      }
      // Unknown fields from both sides are combined into one set.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // ReadRawMessage reads through InternalMergeFrom below. Reading into a message that already
      // holds data merges into it instead of resetting it.
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of input, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
      // The low three bits hold the wire type, for example 104 & 7 = 0; a value of 4 marks an
      // end-group tag.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // A tag with no case is kept in _unknownFields instead of being dropped. This includes
            // a known field number with an unexpected wire type: field 12 as wire type 2 gives tag
            // 98, not 96.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          // A repeated tag 10 merges into the existing NodeIdentifier instead of replacing it,
          // which is protobuf's rule for singular message fields.
          case 10: {
            if (nodeIdentifier_ == null) {
              NodeIdentifier = new global::Dordera.ProdCom.Proto.Iso14229NodeIdentifier();
            }
            input.ReadMessage(NodeIdentifier);
            break;
          }
          case 18: {
            if (productIdentifier_ == null) {
              ProductIdentifier = new global::Dordera.ProdCom.Proto.ProductIdentifier();
            }
            input.ReadMessage(ProductIdentifier);
            break;
          }
          case 26: {
            if (mainSoftware_ == null) {
              MainSoftware = new global::Dordera.ProdCom.Proto.Software();
            }
            input.ReadMessage(MainSoftware);
            break;
          }
          case 34: {
            if (mainHardware_ == null) {
              MainHardware = new global::Dordera.ProdCom.Proto.Hardware();
            }
            input.ReadMessage(MainHardware);
            break;
          }
          case 42: {
            // Each tag 42 occurrence adds entries to the end of the list, and entries already
            // present stay.
            dataList_.AddEntriesFrom(ref input, _repeated_dataList_codec);
            break;
          }
          case 50: {
            subHardwareList_.AddEntriesFrom(ref input, _repeated_subHardwareList_codec);
            break;
          }
          case 58: {
            if (primaryBootloader_ == null) {
              PrimaryBootloader = new global::Dordera.ProdCom.Proto.Software();
            }
            input.ReadMessage(PrimaryBootloader);
            break;
          }
          case 66: {
            if (secondaryBootloader_ == null) {
              SecondaryBootloader = new global::Dordera.ProdCom.Proto.Software();
            }
            input.ReadMessage(SecondaryBootloader);
            break;
          }
          case 74: {
            complementarySoftwareList_.AddEntriesFrom(ref input, _repeated_complementarySoftwareList_codec);
            break;
          }
          case 82: {
            dataPatchList_.AddEntriesFrom(ref input, _repeated_dataPatchList_codec);
            break;
          }
          case 90: {
            if (connectionInformation_ == null) {
              ConnectionInformation = new global::Dordera.ProdCom.Proto.Iso14229ConnectionSpeed();
            }
            input.ReadMessage(ConnectionInformation);
            break;
          }
          case 96: {
            // Assigns through the setter, so even a false read from the wire sets bit 1 and marks
            // the flag present.
            IsDoipSupported = input.ReadBool();
            break;
          }
          case 104: {
            IsDoipPresent = input.ReadBool();
            break;
          }
        }
      }
    }
  }

  #endregion

}

#endregion Designer generated code
