/*
 * Holds two protocol buffer message types, ConnectionSpeed and ConnectionMode. Each carries at
 * most one sub-message chosen from a fixed set, kept in one object slot beside an enum that
 * records which case is active. The property setters are what change that pair, so setting one
 * case drops whatever another case held. Writing runs from WriteTo through the library's raw
 * writer into InternalWriteTo, and parsing runs from MergeFrom(CodedInputStream) into
 * InternalMergeFrom. CalculateSize must agree byte for byte with what InternalWriteTo emits.
 * Fields the parser does not handle are kept in an unknown-field set and written back out after
 * the known field.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Dordera.ProdCom.Proto {

#region Messages
[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
public sealed partial class ConnectionSpeed : pb::IMessage<ConnectionSpeed>
    , pb::IBufferMessage
{
    /// <summary>
    /// Shared parser whose factory builds an empty ConnectionSpeed for each parse, which
    /// InternalMergeFrom then fills.
    /// </summary>
    private static readonly pb::MessageParser<ConnectionSpeed> _parser = new pb::MessageParser<ConnectionSpeed>(() => new ConnectionSpeed());
    /// <summary>
    /// Stays null until parsing or merging meets a field this type does not handle; WriteTo and
    /// CalculateSize skip it while it is null.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<ConnectionSpeed> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Index 3 picks this message from the file descriptor's top-level message list, so it has to
      // stay in step with the order in which the messages are declared in the schema held by
      // ConnectionReflection.
      get { return global::Dordera.ProdCom.Proto.ConnectionReflection.Descriptor.MessageTypes[3]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ConnectionSpeed() {
      // Calls the partial OnConstruction hook, which does nothing unless another part of this
      // partial class implements it.
      OnConstruction();
    }

    partial void OnConstruction();

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ConnectionSpeed(ConnectionSpeed other) : this() {
      // Copies only the active case, deep-copying it with Clone so the new message shares no
      // sub-message with the source; when the source case is None nothing is assigned and the copy
      // stays empty. The source must not be null, because its case is read at once.
      switch (other.ConnectionSpeedCase) {
        case ConnectionSpeedOneofCase.Iso14229ConnectionSpeed:
          Iso14229ConnectionSpeed = other.Iso14229ConnectionSpeed.Clone();
          break;
        case ConnectionSpeedOneofCase.J1587ConnectionSpeed:
          J1587ConnectionSpeed = other.J1587ConnectionSpeed.Clone();
          break;
        case ConnectionSpeedOneofCase.J1939ConnectionSpeed:
          J1939ConnectionSpeed = other.J1939ConnectionSpeed.Clone();
          break;
      }

      // Unknown fields are cloned as well, so data kept from an earlier parse survives a copy and
      // is written out again.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ConnectionSpeed Clone() {
      // Deep copy through the copy constructor above.
      return new ConnectionSpeed(this);
    }

    /// <summary>
    /// Field number 1 on the wire; with the length-delimited wire type 2 it gives tag 10 (1
    /// &lt;&lt; 3 | 2), the value used in InternalWriteTo and InternalMergeFrom.
    /// </summary>
    public const int Iso14229ConnectionSpeedFieldNumber = 1;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Dordera.ProdCom.Proto.Iso14229ConnectionSpeed Iso14229ConnectionSpeed {
      // Returns the stored object only while this case is active and null otherwise, so reading an
      // inactive case never casts the wrong sub-message type.
      get { return connectionSpeedCase_ == ConnectionSpeedOneofCase.Iso14229ConnectionSpeed ? (global::Dordera.ProdCom.Proto.Iso14229ConnectionSpeed) connectionSpeed_ : null; }
      set {
        // Writing a value into the shared slot replaces any sub-message of another case; writing
        // null sets the case to None, which clears the whole oneof and not just this member.
        connectionSpeed_ = value;
        connectionSpeedCase_ = value == null ? ConnectionSpeedOneofCase.None : ConnectionSpeedOneofCase.Iso14229ConnectionSpeed;
      }
    }

    /// <summary>
    /// Field number 2, wire tag 18 (2 &lt;&lt; 3 | 2).
    /// </summary>
    public const int J1587ConnectionSpeedFieldNumber = 2;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Dordera.ProdCom.Proto.J1587ConnectionSpeed J1587ConnectionSpeed {
      get { return connectionSpeedCase_ == ConnectionSpeedOneofCase.J1587ConnectionSpeed ? (global::Dordera.ProdCom.Proto.J1587ConnectionSpeed) connectionSpeed_ : null; }
      set {
        connectionSpeed_ = value;
        connectionSpeedCase_ = value == null ? ConnectionSpeedOneofCase.None : ConnectionSpeedOneofCase.J1587ConnectionSpeed;
      }
    }

    /// <summary>
    /// Field number 3, wire tag 26 (3 &lt;&lt; 3 | 2).
    /// </summary>
    public const int J1939ConnectionSpeedFieldNumber = 3;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Dordera.ProdCom.Proto.J1939ConnectionSpeed J1939ConnectionSpeed {
      get { return connectionSpeedCase_ == ConnectionSpeedOneofCase.J1939ConnectionSpeed ? (global::Dordera.ProdCom.Proto.J1939ConnectionSpeed) connectionSpeed_ : null; }
      set {
        connectionSpeed_ = value;
        connectionSpeedCase_ = value == null ? ConnectionSpeedOneofCase.None : ConnectionSpeedOneofCase.J1939ConnectionSpeed;
      }
    }

    /// <summary>
    /// Single slot shared by all three cases; its runtime type matches connectionSpeedCase_ because
    /// the setters and ClearConnectionSpeed are what write it.
    /// </summary>
    private object connectionSpeed_;
    /// <summary>Enum of possible cases for the "ConnectionSpeed" oneof.</summary>
    public enum ConnectionSpeedOneofCase {
      /// <summary>
      /// Enum values equal the field numbers, and GetHashCode folds them in through the cast to
      /// int; None (0) means no case is set.
      /// </summary>
      None = 0,
      Iso14229ConnectionSpeed = 1,
      J1587ConnectionSpeed = 2,
      J1939ConnectionSpeed = 3,
    }
    private ConnectionSpeedOneofCase connectionSpeedCase_ = ConnectionSpeedOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ConnectionSpeedOneofCase ConnectionSpeedCase {
      get { return connectionSpeedCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearConnectionSpeed() {
      // Resets the case and the slot together, so no stale sub-message is kept alive or returned.
      connectionSpeedCase_ = ConnectionSpeedOneofCase.None;
      connectionSpeed_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      // An argument that is not a ConnectionSpeed becomes null through the as cast and so compares
      // unequal.
      return Equals(other as ConnectionSpeed);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(ConnectionSpeed other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Each getter yields null for an inactive case, so two messages pass these lines only when
      // the same case holds equal sub-messages; the case and the unknown fields are then compared
      // as well.
      if (!object.Equals(Iso14229ConnectionSpeed, other.Iso14229ConnectionSpeed)) return false;
      if (!object.Equals(J1587ConnectionSpeed, other.J1587ConnectionSpeed)) return false;
      if (!object.Equals(J1939ConnectionSpeed, other.J1939ConnectionSpeed)) return false;
      if (ConnectionSpeedCase != other.ConnectionSpeedCase) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // Starts from 1, XORs in the hash of the one active sub-message and then the case number.
      // For example, with J1939 active and a sub-message hash h, the result before unknown fields
      // is 1 ^ h ^ 3.
      int hash = 1;
      if (connectionSpeedCase_ == ConnectionSpeedOneofCase.Iso14229ConnectionSpeed) hash ^= Iso14229ConnectionSpeed.GetHashCode();
      if (connectionSpeedCase_ == ConnectionSpeedOneofCase.J1587ConnectionSpeed) hash ^= J1587ConnectionSpeed.GetHashCode();
      if (connectionSpeedCase_ == ConnectionSpeedOneofCase.J1939ConnectionSpeed) hash ^= J1939ConnectionSpeed.GetHashCode();
      hash ^= (int) connectionSpeedCase_;
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      // Renders the message as diagnostic JSON, which is also what the debugger display attribute
      // on the class shows.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // Hands the message to the library's raw writer, which calls InternalWriteTo below.
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // At most one of these branches runs, since only one case can be active; each writes the
      // one-byte tag and then the sub-message with its length prefix. Nothing is written for a
      // None case.
      if (connectionSpeedCase_ == ConnectionSpeedOneofCase.Iso14229ConnectionSpeed) {
        output.WriteRawTag(10);
        output.WriteMessage(Iso14229ConnectionSpeed);
      }
      if (connectionSpeedCase_ == ConnectionSpeedOneofCase.J1587ConnectionSpeed) {
        output.WriteRawTag(18);
        output.WriteMessage(J1587ConnectionSpeed);
      }
      if (connectionSpeedCase_ == ConnectionSpeedOneofCase.J1939ConnectionSpeed) {
        output.WriteRawTag(26);
        output.WriteMessage(J1939ConnectionSpeed);
      }
      // Unknown fields are written after the known field, so data from fields this type does not
      // handle is kept.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      // Each active sub-message costs one tag byte plus ComputeMessageSize, which counts the
      // length varint and the body. A 4-byte body gives 1 + (1 + 4) = 6 bytes, and a None case
      // with no unknown fields gives 0.
      int size = 0;
      if (connectionSpeedCase_ == ConnectionSpeedOneofCase.Iso14229ConnectionSpeed) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Iso14229ConnectionSpeed);
      }
      if (connectionSpeedCase_ == ConnectionSpeedOneofCase.J1587ConnectionSpeed) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(J1587ConnectionSpeed);
      }
      if (connectionSpeedCase_ == ConnectionSpeedOneofCase.J1939ConnectionSpeed) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(J1939ConnectionSpeed);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(ConnectionSpeed other) {
      // A null source is ignored, leaving this message unchanged.
      if (other == null) {
        return;
      }
      // When the source has a case, the sub-message of that case here is merged field by field. If
      // this message holds another case, the getter returns null, so a fresh sub-message is set
      // and the old case is dropped. A source case of None leaves the oneof here untouched.
      switch (other.ConnectionSpeedCase) {
        case ConnectionSpeedOneofCase.Iso14229ConnectionSpeed:
          if (Iso14229ConnectionSpeed == null) {
            Iso14229ConnectionSpeed = new global::Dordera.ProdCom.Proto.Iso14229ConnectionSpeed();
          }
          Iso14229ConnectionSpeed.MergeFrom(other.Iso14229ConnectionSpeed);
          break;
        case ConnectionSpeedOneofCase.J1587ConnectionSpeed:
          if (J1587ConnectionSpeed == null) {
            J1587ConnectionSpeed = new global::Dordera.ProdCom.Proto.J1587ConnectionSpeed();
          }
          J1587ConnectionSpeed.MergeFrom(other.J1587ConnectionSpeed);
          break;
        case ConnectionSpeedOneofCase.J1939ConnectionSpeed:
          if (J1939ConnectionSpeed == null) {
            J1939ConnectionSpeed = new global::Dordera.ProdCom.Proto.J1939ConnectionSpeed();
          }
          J1939ConnectionSpeed.MergeFrom(other.J1939ConnectionSpeed);
          break;
      }

      // Unknown fields from both messages are combined into this one.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // Passes the stream to the library's raw reader, which calls InternalMergeFrom below.
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // Reads tags until ReadTag returns 0, which marks the end of the input or of the enclosing
      // length-limited sub-message.
      while ((tag = input.ReadTag()) != 0U) {
      // The low three bits of a tag hold the wire type; wire type 4 ends a group, so reading stops
      // and returns to the caller that opened it.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Any tag not matched below, including a known field number with an unexpected wire
            // type, goes into the unknown-field set instead of failing.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // A fresh sub-message is first filled from the current value when this case is already
            // active, then the wire bytes are merged over it, so a field repeated in the input
            // merges rather than replaces. Assigning it switches the case and drops any other case
            // read earlier.
            global::Dordera.ProdCom.Proto.Iso14229ConnectionSpeed subBuilder = new global::Dordera.ProdCom.Proto.Iso14229ConnectionSpeed();
            if (connectionSpeedCase_ == ConnectionSpeedOneofCase.Iso14229ConnectionSpeed) {
              subBuilder.MergeFrom(Iso14229ConnectionSpeed);
            }
            input.ReadMessage(subBuilder);
            Iso14229ConnectionSpeed = subBuilder;
            break;
          }
          case 18: {
            // Same merge-then-assign steps for tag 18; an earlier Iso14229 or J1939 value is
            // replaced.
            global::Dordera.ProdCom.Proto.J1587ConnectionSpeed subBuilder = new global::Dordera.ProdCom.Proto.J1587ConnectionSpeed();
            if (connectionSpeedCase_ == ConnectionSpeedOneofCase.J1587ConnectionSpeed) {
              subBuilder.MergeFrom(J1587ConnectionSpeed);
            }
            input.ReadMessage(subBuilder);
            J1587ConnectionSpeed = subBuilder;
            break;
          }
          case 26: {
            // Same steps for tag 26; this is the last known field number, so any higher number
            // falls to the default branch.
            global::Dordera.ProdCom.Proto.J1939ConnectionSpeed subBuilder = new global::Dordera.ProdCom.Proto.J1939ConnectionSpeed();
            if (connectionSpeedCase_ == ConnectionSpeedOneofCase.J1939ConnectionSpeed) {
              subBuilder.MergeFrom(J1939ConnectionSpeed);
            }
            input.ReadMessage(subBuilder);
            J1939ConnectionSpeed = subBuilder;
            break;
          }
        }
      }
    }
}

[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
public sealed partial class ConnectionMode : pb::IMessage<ConnectionMode>
    , pb::IBufferMessage
{
    /// <summary>
    /// Shared parser whose factory supplies the empty ConnectionMode that each parse fills.
    /// </summary>
    private static readonly pb::MessageParser<ConnectionMode> _parser = new pb::MessageParser<ConnectionMode>(() => new ConnectionMode());
    /// <summary>
    /// Null until an unknown field is parsed or merged in; the write and size paths skip it while
    /// it is null.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<ConnectionMode> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Index 4 selects this type among the file descriptor's top-level messages and must follow
      // the schema's declaration order.
      get { return global::Dordera.ProdCom.Proto.ConnectionReflection.Descriptor.MessageTypes[4]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ConnectionMode() {
      OnConstruction();
    }

    partial void OnConstruction();

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ConnectionMode(ConnectionMode other) : this() {
      // Deep-copies only the active one of the four cases; with None the copy starts with no case
      // set. The source must not be null, because its case is read at once.
      switch (other.ConnectionTypeCase) {
        case ConnectionTypeOneofCase.TorronixGroup:
          TorronixGroup = other.TorronixGroup.Clone();
          break;
        case ConnectionTypeOneofCase.NonTorronixGroup:
          NonTorronixGroup = other.NonTorronixGroup.Clone();
          break;
        case ConnectionTypeOneofCase.StandaloneTorronixGroup:
          StandaloneTorronixGroup = other.StandaloneTorronixGroup.Clone();
          break;
        case ConnectionTypeOneofCase.StandaloneNonTorronixGroup:
          StandaloneNonTorronixGroup = other.StandaloneNonTorronixGroup.Clone();
          break;
      }

      // Unknown fields are copied, so the copy writes them out again.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ConnectionMode Clone() {
      return new ConnectionMode(this);
    }

    /// <summary>
    /// Field 1, tag 10 on the wire (1 &lt;&lt; 3 | 2).
    /// </summary>
    public const int TorronixGroupFieldNumber = 1;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Dordera.ProdCom.Proto.TorronixGroupConnectionMode TorronixGroup {
      // Null unless this case is active, so the cast only ever sees the matching type.
      get { return connectionTypeCase_ == ConnectionTypeOneofCase.TorronixGroup ? (global::Dordera.ProdCom.Proto.TorronixGroupConnectionMode) connectionType_ : null; }
      set {
        // Setting any of the four members overwrites the shared slot and switches the case; null
        // clears the whole oneof to None.
        connectionType_ = value;
        connectionTypeCase_ = value == null ? ConnectionTypeOneofCase.None : ConnectionTypeOneofCase.TorronixGroup;
      }
    }

    /// <summary>
    /// Field 2, tag 18 (2 &lt;&lt; 3 | 2).
    /// </summary>
    public const int NonTorronixGroupFieldNumber = 2;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Dordera.ProdCom.Proto.NonTorronixGroupConnectionMode NonTorronixGroup {
      get { return connectionTypeCase_ == ConnectionTypeOneofCase.NonTorronixGroup ? (global::Dordera.ProdCom.Proto.NonTorronixGroupConnectionMode) connectionType_ : null; }
      set {
        connectionType_ = value;
        connectionTypeCase_ = value == null ? ConnectionTypeOneofCase.None : ConnectionTypeOneofCase.NonTorronixGroup;
      }
    }

    /// <summary>
    /// Field 3, tag 26 (3 &lt;&lt; 3 | 2).
    /// </summary>
    public const int StandaloneTorronixGroupFieldNumber = 3;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Dordera.ProdCom.Proto.StandaloneTorronixGroupConnectionMode StandaloneTorronixGroup {
      get { return connectionTypeCase_ == ConnectionTypeOneofCase.StandaloneTorronixGroup ? (global::Dordera.ProdCom.Proto.StandaloneTorronixGroupConnectionMode) connectionType_ : null; }
      set {
        connectionType_ = value;
        connectionTypeCase_ = value == null ? ConnectionTypeOneofCase.None : ConnectionTypeOneofCase.StandaloneTorronixGroup;
      }
    }

    /// <summary>
    /// Field 4, tag 34 (4 &lt;&lt; 3 | 2), the largest tag in this type; all four tags still fit in
    /// one byte, which the 1 added per field in CalculateSize relies on.
    /// </summary>
    public const int StandaloneNonTorronixGroupFieldNumber = 4;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Dordera.ProdCom.Proto.StandaloneNonTorronixGroupConnectionMode StandaloneNonTorronixGroup {
      get { return connectionTypeCase_ == ConnectionTypeOneofCase.StandaloneNonTorronixGroup ? (global::Dordera.ProdCom.Proto.StandaloneNonTorronixGroupConnectionMode) connectionType_ : null; }
      set {
        connectionType_ = value;
        connectionTypeCase_ = value == null ? ConnectionTypeOneofCase.None : ConnectionTypeOneofCase.StandaloneNonTorronixGroup;
      }
    }

    /// <summary>
    /// One slot for all four cases, kept in step with connectionTypeCase_ by the setters and
    /// ClearConnectionType.
    /// </summary>
    private object connectionType_;
    /// <summary>Enum of possible cases for the "ConnectionType" oneof.</summary>
    public enum ConnectionTypeOneofCase {
      /// <summary>
      /// Values match the field numbers; None (0) means no connection type is set.
      /// </summary>
      None = 0,
      TorronixGroup = 1,
      NonTorronixGroup = 2,
      StandaloneTorronixGroup = 3,
      StandaloneNonTorronixGroup = 4,
    }
    private ConnectionTypeOneofCase connectionTypeCase_ = ConnectionTypeOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ConnectionTypeOneofCase ConnectionTypeCase {
      get { return connectionTypeCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearConnectionType() {
      // Clears the case and the slot together, so neither can point at a stale sub-message.
      connectionTypeCase_ = ConnectionTypeOneofCase.None;
      connectionType_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      // A non-ConnectionMode argument turns into null through the as cast and compares unequal.
      return Equals(other as ConnectionMode);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(ConnectionMode other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Getters return null for inactive cases, so only the same active case with equal contents
      // passes these checks before the case and unknown fields are compared.
      if (!object.Equals(TorronixGroup, other.TorronixGroup)) return false;
      if (!object.Equals(NonTorronixGroup, other.NonTorronixGroup)) return false;
      if (!object.Equals(StandaloneTorronixGroup, other.StandaloneTorronixGroup)) return false;
      if (!object.Equals(StandaloneNonTorronixGroup, other.StandaloneNonTorronixGroup)) return false;
      if (ConnectionTypeCase != other.ConnectionTypeCase) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // Same scheme as ConnectionSpeed: start at 1, XOR the active sub-message hash, then XOR the
      // case. With StandaloneNonTorronixGroup active and a sub-message hash h, that is 1 ^ h ^ 4.
      int hash = 1;
      if (connectionTypeCase_ == ConnectionTypeOneofCase.TorronixGroup) hash ^= TorronixGroup.GetHashCode();
      if (connectionTypeCase_ == ConnectionTypeOneofCase.NonTorronixGroup) hash ^= NonTorronixGroup.GetHashCode();
      if (connectionTypeCase_ == ConnectionTypeOneofCase.StandaloneTorronixGroup) hash ^= StandaloneTorronixGroup.GetHashCode();
      if (connectionTypeCase_ == ConnectionTypeOneofCase.StandaloneNonTorronixGroup) hash ^= StandaloneNonTorronixGroup.GetHashCode();
      hash ^= (int) connectionTypeCase_;
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // Hands the message to the library's raw writer, which calls InternalWriteTo below.
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Only one branch can run; a None case writes nothing before the unknown fields.
      if (connectionTypeCase_ == ConnectionTypeOneofCase.TorronixGroup) {
        output.WriteRawTag(10);
        output.WriteMessage(TorronixGroup);
      }
      if (connectionTypeCase_ == ConnectionTypeOneofCase.NonTorronixGroup) {
        output.WriteRawTag(18);
        output.WriteMessage(NonTorronixGroup);
      }
      if (connectionTypeCase_ == ConnectionTypeOneofCase.StandaloneTorronixGroup) {
        output.WriteRawTag(26);
        output.WriteMessage(StandaloneTorronixGroup);
      }
      if (connectionTypeCase_ == ConnectionTypeOneofCase.StandaloneNonTorronixGroup) {
        output.WriteRawTag(34);
        output.WriteMessage(StandaloneNonTorronixGroup);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      // The active case costs one tag byte plus the length-prefixed sub-message; an empty
      // sub-message gives 1 + 1 = 2 bytes.
      int size = 0;
      if (connectionTypeCase_ == ConnectionTypeOneofCase.TorronixGroup) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(TorronixGroup);
      }
      if (connectionTypeCase_ == ConnectionTypeOneofCase.NonTorronixGroup) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(NonTorronixGroup);
      }
      if (connectionTypeCase_ == ConnectionTypeOneofCase.StandaloneTorronixGroup) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(StandaloneTorronixGroup);
      }
      if (connectionTypeCase_ == ConnectionTypeOneofCase.StandaloneNonTorronixGroup) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(StandaloneNonTorronixGroup);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(ConnectionMode other) {
      // A null source is ignored.
      if (other == null) {
        return;
      }
      // Sub-messages of the same case merge. A different case here is replaced by a new
      // sub-message merged from the source, and a source with None leaves this oneof as it is.
      switch (other.ConnectionTypeCase) {
        case ConnectionTypeOneofCase.TorronixGroup:
          if (TorronixGroup == null) {
            TorronixGroup = new global::Dordera.ProdCom.Proto.TorronixGroupConnectionMode();
          }
          TorronixGroup.MergeFrom(other.TorronixGroup);
          break;
        case ConnectionTypeOneofCase.NonTorronixGroup:
          if (NonTorronixGroup == null) {
            NonTorronixGroup = new global::Dordera.ProdCom.Proto.NonTorronixGroupConnectionMode();
          }
          NonTorronixGroup.MergeFrom(other.NonTorronixGroup);
          break;
        case ConnectionTypeOneofCase.StandaloneTorronixGroup:
          if (StandaloneTorronixGroup == null) {
            StandaloneTorronixGroup = new global::Dordera.ProdCom.Proto.StandaloneTorronixGroupConnectionMode();
          }
          StandaloneTorronixGroup.MergeFrom(other.StandaloneTorronixGroup);
          break;
        case ConnectionTypeOneofCase.StandaloneNonTorronixGroup:
          if (StandaloneNonTorronixGroup == null) {
            StandaloneNonTorronixGroup = new global::Dordera.ProdCom.Proto.StandaloneNonTorronixGroupConnectionMode();
          }
          StandaloneNonTorronixGroup.MergeFrom(other.StandaloneNonTorronixGroup);
          break;
      }

      // Both unknown-field sets are combined.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // Passes the stream to the library's raw reader, which calls InternalMergeFrom below.
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // Loops until ReadTag returns 0 at the end of the input or of the current length limit.
      while ((tag = input.ReadTag()) != 0U) {
      // Wire type 4 in the low three bits ends a group, so parsing returns at once.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Unrecognised tags are kept, so they can be written back unchanged.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // Merges into a copy of the current TorronixGroup only if it is already active, then
            // reads the wire bytes over it and assigns it, switching the case.
            global::Dordera.ProdCom.Proto.TorronixGroupConnectionMode subBuilder = new global::Dordera.ProdCom.Proto.TorronixGroupConnectionMode();
            if (connectionTypeCase_ == ConnectionTypeOneofCase.TorronixGroup) {
              subBuilder.MergeFrom(TorronixGroup);
            }
            input.ReadMessage(subBuilder);
            TorronixGroup = subBuilder;
            break;
          }
          case 18: {
            // Tag 18 follows the same steps; any other active case is replaced by the parsed
            // NonTorronixGroup.
            global::Dordera.ProdCom.Proto.NonTorronixGroupConnectionMode subBuilder = new global::Dordera.ProdCom.Proto.NonTorronixGroupConnectionMode();
            if (connectionTypeCase_ == ConnectionTypeOneofCase.NonTorronixGroup) {
              subBuilder.MergeFrom(NonTorronixGroup);
            }
            input.ReadMessage(subBuilder);
            NonTorronixGroup = subBuilder;
            break;
          }
          case 26: {
            // Tag 26 follows the same steps for StandaloneTorronixGroup.
            global::Dordera.ProdCom.Proto.StandaloneTorronixGroupConnectionMode subBuilder = new global::Dordera.ProdCom.Proto.StandaloneTorronixGroupConnectionMode();
            if (connectionTypeCase_ == ConnectionTypeOneofCase.StandaloneTorronixGroup) {
              subBuilder.MergeFrom(StandaloneTorronixGroup);
            }
            input.ReadMessage(subBuilder);
            StandaloneTorronixGroup = subBuilder;
            break;
          }
          case 34: {
            // Tag 34 is handled the same way: an active StandaloneNonTorronixGroup is carried
            // over, and otherwise the parsed value replaces whatever case was set.
            global::Dordera.ProdCom.Proto.StandaloneNonTorronixGroupConnectionMode subBuilder = new global::Dordera.ProdCom.Proto.StandaloneNonTorronixGroupConnectionMode();
            if (connectionTypeCase_ == ConnectionTypeOneofCase.StandaloneNonTorronixGroup) {
              subBuilder.MergeFrom(StandaloneNonTorronixGroup);
            }
            input.ReadMessage(subBuilder);
            StandaloneNonTorronixGroup = subBuilder;
            break;
          }
        }
      }
    }

}

#endregion

}

#endregion Designer generated code
