/*
 * Defines four protobuf message classes, each holding one collection in field number 1.
 * BitfieldValue holds a string-to-int32 map, StructValue holds a string-to-Value map, and
 * ArrayValue and AxisValue each hold a list of Value messages with the same layout. In every
 * class, WriteTo and MergeFrom(CodedInputStream) pass the stream to the library, which calls back
 * into InternalWriteTo or InternalMergeFrom; those methods use a static codec shared by all
 * instances of the class. Fields the parser does not recognize go into _unknownFields and are
 * written out again after the known field, so they survive a read-then-write round trip.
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
  /// The debugger shows the JSON text from ToString for this message, without surrounding quotes.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class BitfieldValue : pb::IMessage<BitfieldValue>
      , pb::IBufferMessage
  {
    /// <summary>
    /// One parser is shared by all callers; its factory builds a fresh, empty BitfieldValue for
    /// each parse before merging bytes into it.
    /// </summary>
    private static readonly pb::MessageParser<BitfieldValue> _parser = new pb::MessageParser<BitfieldValue>(() => new BitfieldValue());
    /// <summary>
    /// Stays null until parsing meets a tag this class does not handle; the write, size, hash and
    /// merge methods all check for null before using it.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>
    /// Encodes each map entry as a nested message with key tag 10 (field 1, length-delimited
    /// string) and value tag 16 (field 2, varint int32); the final 10 is the tag of the map field
    /// itself, field 1 length-delimited, computed as (1 &lt;&lt; 3) | 2.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    private readonly static pbc::MapField<string, int>.Codec _map_valueMap_codec
        = new pbc::MapField<string, int>.Codec(pb::FieldCodec.ForString(10), pb::FieldCodec.ForInt32(16), 10);
    /// <summary>
    /// Readonly, so callers can change the map's contents but never replace the map; only the copy
    /// constructor assigns it again.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    private readonly pbc::MapField<string, int> valueMap_ = new pbc::MapField<string, int>();
    /// <summary>
    /// Must match the field number encoded in the codec tags above (tag 10 &gt;&gt; 3 = 1);
    /// changing one without the other would write bytes this class can no longer read back.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public const int ValueMapFieldNumber = 1;

    /// <summary>
    /// The parser can be used as BitfieldValue.Parser.ParseFrom(bytes); each call returns a new
    /// instance.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public static pb::MessageParser<BitfieldValue> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public static pbr::MessageDescriptor Descriptor {
      // Picks entry 4 from the message types listed in the ValuesReflection descriptor; the index
      // depends on where this message sits in that list, and a wrong index would describe another
      // message.
      get { return global::Dordera.ProdCom.Proto.ValuesReflection.Descriptor.MessageTypes[4]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      // Lets code holding only an IMessage reach the same static descriptor.
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public BitfieldValue() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public BitfieldValue(BitfieldValue other) : this() {
      // The `: this()` call has already run the field initializers, and this line then replaces
      // the empty map with a clone of the source map, so the copy and the source do not share one
      // collection.
      valueMap_ = other.valueMap_.Clone();
      // Clone of a null set gives null, so a source with no unknown fields yields a copy with
      // none.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public BitfieldValue Clone() {
      // Goes through the copy constructor, so the result has its own map and unknown-field set.
      return new BitfieldValue(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public pbc::MapField<string, int> ValueMap {
      // There is no setter; callers fill the message through this live map, e.g. msg.ValueMap["x"]
      // = 3.
      get { return valueMap_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public override bool Equals(object other) {
      // A null argument, or an object of another type, becomes null through the `as` cast and then
      // compares unequal in the typed overload.
      return Equals(other as BitfieldValue);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public bool Equals(BitfieldValue other) {
      // Null never equals an instance, so a.Equals(null) is false.
      if (ReferenceEquals(other, null)) {
        return false;
      }
      // Identity short-circuit: the same instance is equal without comparing contents.
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Map equality compares entries by key and value, not by insertion order, so {"a":1,"b":2}
      // equals {"b":2,"a":1}.
      if (!ValueMap.Equals(other.ValueMap)) return false;
      // Uses static object.Equals, so two messages that both have null unknown-field sets count as
      // equal at this step.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public override int GetHashCode() {
      // Starts at 1 and XORs in each part; equal messages give equal maps and unknown sets, so
      // they also hash equal, which keeps this consistent with Equals.
      int hash = 1;
      hash ^= ValueMap.GetHashCode();
      // Skipping the null set leaves the hash as 1 ^ map hash for messages with no unknown fields.
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public override string ToString() {
      // Returns a JSON rendering meant for logs and debugging, not a stable wire format.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public void WriteTo(pb::CodedOutputStream output) {
      // The stream calls back into InternalWriteTo below, so the known map is written before any
      // unknown fields.
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Writes one length-delimited entry with tag 10 per key; an empty map writes zero bytes, so
      // an empty BitfieldValue serializes to nothing.
      valueMap_.WriteTo(ref output, _map_valueMap_codec);
      // Unknown fields are written after field 1, in the order they were read.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public int CalculateSize() {
      int size = 0;
      // Worked size for {"a": 1}: the entry body is key tag 1 + length 1 + "a" 1 + value tag 1 +
      // varint 1 = 5 bytes, and the outer tag and length prefix add 2, giving 7.
      size += valueMap_.CalculateSize(_map_valueMap_codec);
      if (_unknownFields != null) {
        // The returned total must equal the number of bytes InternalWriteTo emits, because both
        // walk the same map with the same codec.
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public void MergeFrom(BitfieldValue other) {
      // Merging from null does nothing and does not throw.
      if (other == null) {
        return;
      }
      // Copies each entry of other into this map; a key present in both ends up with the value
      // from other, so {"a":1} merged with {"a":5,"b":2} gives {"a":5,"b":2}.
      valueMap_.MergeFrom(other.valueMap_);
      // Combines both unknown-field sets; the result stays null only when both inputs are null.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public void MergeFrom(pb::CodedInputStream input) {
      // Merges into the existing contents rather than clearing first, so keys already in the map
      // remain unless the input overwrites them.
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of this message's bytes, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
      // Wire type 4 marks an end-group tag; returning here hands the rest of the input back to
      // whoever is reading the enclosing group.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Any tag other than 10, such as a field added to the schema later, is kept in the
            // unknown set rather than dropped, so writing the message back preserves it.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          // Tag 10 is field 1 with the length-delimited wire type, one map entry per occurrence.
          case 10: {
            // Each entry adds or overwrites one key, so if a key appears twice in the bytes the
            // later entry wins.
            valueMap_.AddEntriesFrom(ref input, _map_valueMap_codec);
            break;
          }
        }
      }
    }
  }

  /// <summary>
  /// Has the same shape as BitfieldValue, but each map value is a nested Value message rather than
  /// an int32.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class StructValue : pb::IMessage<StructValue>
      , pb::IBufferMessage
  {
    /// <summary>
    /// The shared parser's factory creates an empty StructValue for each parse.
    /// </summary>
    private static readonly pb::MessageParser<StructValue> _parser = new pb::MessageParser<StructValue>(() => new StructValue());
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>
    /// The value codec uses tag 18 (field 2, length-delimited, (2 &lt;&lt; 3) | 2) because the
    /// values are embedded messages parsed with Value.Parser; keys still use tag 10.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    private readonly static pbc::MapField<string, global::Dordera.ProdCom.Proto.Value>.Codec _map_valueMap_codec
        = new pbc::MapField<string, global::Dordera.ProdCom.Proto.Value>.Codec(pb::FieldCodec.ForString(10), pb::FieldCodec.ForMessage(18, global::Dordera.ProdCom.Proto.Value.Parser), 10);
    /// <summary>
    /// Holds Value messages by reference; the getter below exposes this same map, so changes made
    /// through it affect serialization directly.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    private readonly pbc::MapField<string, global::Dordera.ProdCom.Proto.Value> valueMap_ = new pbc::MapField<string, global::Dordera.ProdCom.Proto.Value>();
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public const int ValueMapFieldNumber = 1;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public static pb::MessageParser<StructValue> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public static pbr::MessageDescriptor Descriptor {
      // Entry 5 of the ValuesReflection message types; this index and the 4, 6 and 7 in the
      // sibling classes must each point at their own message.
      get { return global::Dordera.ProdCom.Proto.ValuesReflection.Descriptor.MessageTypes[5]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public StructValue() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public StructValue(StructValue other) : this() {
      // Replaces the empty initializer map with a clone of the source's map, so adding or removing
      // keys on the copy does not change the source's map.
      valueMap_ = other.valueMap_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public StructValue Clone() {
      // The result has its own map; see the copy constructor.
      return new StructValue(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public pbc::MapField<string, global::Dordera.ProdCom.Proto.Value> ValueMap {
      // Callers add entries with a nested Value as the value, e.g. msg.ValueMap["k"] = someValue.
      get { return valueMap_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public override bool Equals(object other) {
      return Equals(other as StructValue);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public bool Equals(StructValue other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Entries are compared by key, and their Value messages by their own Equals, so nested
      // contents decide equality.
      if (!ValueMap.Equals(other.ValueMap)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public override int GetHashCode() {
      int hash = 1;
      // The map hash covers the nested Value messages, so changing a nested value after the
      // message is stored in a hashed collection changes its hash.
      hash ^= ValueMap.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public override string ToString() {
      // Nested Value messages show up inside the same JSON text.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Each entry writes its key and a length-prefixed nested Value; an empty map contributes no
      // bytes.
      valueMap_.WriteTo(ref output, _map_valueMap_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public int CalculateSize() {
      int size = 0;
      // Includes each nested Value's own size plus its length prefix, so a large nested value
      // makes this message larger by the same amount plus the prefix bytes.
      size += valueMap_.CalculateSize(_map_valueMap_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public void MergeFrom(StructValue other) {
      if (other == null) {
        return;
      }
      // For keys present in both maps, the Value from other takes the slot rather than being
      // merged field by field into the existing Value.
      valueMap_.MergeFrom(other.valueMap_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public void MergeFrom(pb::CodedInputStream input) {
      // Adds to whatever the map already holds; parse into a fresh instance, as Parser does, to
      // get only the input's entries.
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      // End-group wire type (tag & 7 == 4): stop and return control to the enclosing reader.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Unrecognized tags are kept for re-serialization rather than skipped.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // Reads one entry, parsing its nested Value through Value.Parser; a repeated key
            // replaces the earlier entry.
            valueMap_.AddEntriesFrom(ref input, _map_valueMap_codec);
            break;
          }
        }
      }
    }
  }

  /// <summary>
  /// Wraps an ordered list of Value messages in field 1; unlike the maps above, order and
  /// duplicates are kept.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class ArrayValue : pb::IMessage<ArrayValue>
      , pb::IBufferMessage
  {
    private static readonly pb::MessageParser<ArrayValue> _parser = new pb::MessageParser<ArrayValue>(() => new ArrayValue());
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>
    /// Tag 10 is field 1, length-delimited; each list element is written as its own tagged,
    /// length-prefixed Value.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    private readonly static pb::FieldCodec<global::Dordera.ProdCom.Proto.Value> _repeated_valueList_codec
        = pb::FieldCodec.ForMessage(10, global::Dordera.ProdCom.Proto.Value.Parser);
    /// <summary>
    /// Readonly list exposed through ValueList; order of insertion is the order written to the
    /// wire.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    private readonly pbc::RepeatedField<global::Dordera.ProdCom.Proto.Value> valueList_ = new pbc::RepeatedField<global::Dordera.ProdCom.Proto.Value>();
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public const int ValueListFieldNumber = 1;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public static pb::MessageParser<ArrayValue> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public static pbr::MessageDescriptor Descriptor {
      // Entry 6 of the ValuesReflection message types.
      get { return global::Dordera.ProdCom.Proto.ValuesReflection.Descriptor.MessageTypes[6]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public ArrayValue() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public ArrayValue(ArrayValue other) : this() {
      // Clones the source list so that appending to or removing from the copy leaves the source's
      // list untouched.
      valueList_ = other.valueList_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public ArrayValue Clone() {
      // The result has its own list; see the copy constructor.
      return new ArrayValue(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public pbc::RepeatedField<global::Dordera.ProdCom.Proto.Value> ValueList {
      // No setter: callers fill the message through this live list, e.g. msg.ValueList.Add(v).
      get { return valueList_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public override bool Equals(object other) {
      return Equals(other as ArrayValue);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public bool Equals(ArrayValue other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // List equality is element by element in order, so [a, b] and [b, a] are unequal, and lists
      // of different lengths are unequal.
      if(!valueList_.Equals(other.valueList_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public override int GetHashCode() {
      int hash = 1;
      // The list hash depends on element order, matching the ordered Equals above.
      hash ^= valueList_.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Writes one tag-10 record per element, in list order; an empty list writes nothing, so an
      // empty ArrayValue is zero bytes long.
      valueList_.WriteTo(ref output, _repeated_valueList_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public int CalculateSize() {
      int size = 0;
      // Adds tag, length prefix and body size for each element; for example, three elements that
      // each encode to 4 bytes cost 3 × (1 + 1 + 4) = 18 bytes.
      size += valueList_.CalculateSize(_repeated_valueList_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public void MergeFrom(ArrayValue other) {
      if (other == null) {
        return;
      }
      // Appends other's elements after the existing ones rather than replacing them, so [a] merged
      // with [b, c] gives [a, b, c].
      valueList_.Add(other.valueList_);
      // The unknown sets are combined; the result is null only if both were null.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public void MergeFrom(pb::CodedInputStream input) {
      // Parsing appends to the current list; reading the same bytes twice into one instance
      // doubles the elements.
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      // End-group wire type: return so the enclosing reader can consume the closing tag.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Other tags are preserved in the unknown set and written back later.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // Each tag-10 record adds one parsed Value to the end of the list, so the wire order
            // becomes the list order.
            valueList_.AddEntriesFrom(ref input, _repeated_valueList_codec);
            break;
          }
        }
      }
    }
  }

  /// <summary>
  /// Its field layout, field 1 as a list of Value messages with tag 10, matches ArrayValue exactly,
  /// so bytes written by either class parse into the other with the same elements.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class AxisValue : pb::IMessage<AxisValue>
      , pb::IBufferMessage
  {
    /// <summary>
    /// The shared parser's factory creates an empty AxisValue for each parse.
    /// </summary>
    private static readonly pb::MessageParser<AxisValue> _parser = new pb::MessageParser<AxisValue>(() => new AxisValue());
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>
    /// Same codec as in ArrayValue: tag 10, elements parsed with Value.Parser.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    private readonly static pb::FieldCodec<global::Dordera.ProdCom.Proto.Value> _repeated_valueList_codec
        = pb::FieldCodec.ForMessage(10, global::Dordera.ProdCom.Proto.Value.Parser);
    /// <summary>
    /// Ordered and allowing duplicates, exposed through ValueList.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    private readonly pbc::RepeatedField<global::Dordera.ProdCom.Proto.Value> valueList_ = new pbc::RepeatedField<global::Dordera.ProdCom.Proto.Value>();
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public const int ValueListFieldNumber = 1;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public static pb::MessageParser<AxisValue> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public static pbr::MessageDescriptor Descriptor {
      // Entry 7 of the ValuesReflection message types, which is how reflection tells this class
      // apart from the otherwise identical ArrayValue.
      get { return global::Dordera.ProdCom.Proto.ValuesReflection.Descriptor.MessageTypes[7]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public AxisValue() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public AxisValue(AxisValue other) : this() {
      // The copy gets its own clone of the list, so list changes on the copy do not reach the
      // source.
      valueList_ = other.valueList_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public AxisValue Clone() {
      // The result has its own list; see the copy constructor.
      return new AxisValue(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public pbc::RepeatedField<global::Dordera.ProdCom.Proto.Value> ValueList {
      // Live list; callers fill it directly, since there is no setter.
      get { return valueList_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public override bool Equals(object other) {
      return Equals(other as AxisValue);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public bool Equals(AxisValue other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Ordered, element-by-element comparison; an AxisValue never equals an ArrayValue with the
      // same elements, because the object overload's `as AxisValue` cast gives null for them.
      if(!valueList_.Equals(other.valueList_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public override int GetHashCode() {
      int hash = 1;
      // Order-dependent hash, consistent with the ordered Equals.
      hash ^= valueList_.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public override string ToString() {
      // JSON rendering for logs and debugging.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // One tag-10 record per element, in list order; an empty list contributes no bytes.
      valueList_.WriteTo(ref output, _repeated_valueList_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public int CalculateSize() {
      int size = 0;
      // The same per-element sum as ArrayValue: tag plus length prefix plus body for each Value.
      size += valueList_.CalculateSize(_repeated_valueList_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public void MergeFrom(AxisValue other) {
      if (other == null) {
        return;
      }
      // Appends other's elements after the existing ones; nothing is replaced or deduplicated.
      valueList_.Add(other.valueList_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    public void MergeFrom(pb::CodedInputStream input) {
      // Appends parsed elements to whatever the list already holds.
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Generated code.")]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      // End-group wire type: stop here and let the enclosing reader continue.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Unrecognized tags go into the unknown set so they are written back unchanged.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // Each tag-10 record appends one parsed Value, so the list keeps the order found on
            // the wire.
            valueList_.AddEntriesFrom(ref input, _repeated_valueList_codec);
            break;
          }
        }
      }
    }
  }

  #endregion

}

#endregion Designer generated code
