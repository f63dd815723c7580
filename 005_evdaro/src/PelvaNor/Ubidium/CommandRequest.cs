#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;

using pbc = global::Google.Protobuf.Collections;

using pbr = global::Google.Protobuf.Reflection;

using scg = global::System.Collections.Generic;

namespace PelvaNor.Ubidium
{
/// <summary>
/// A command request holds a request number (Id) plus at most one command from the cmd oneof.
/// Unknown fields read from the wire are kept and written back.
/// </summary>
[global::System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
public sealed class CommandRequest : pb::IMessage<CommandRequest>
, pb::IBufferMessage

{
    /// <summary>
    /// The factory gives each parse a fresh, empty instance.
    /// </summary>
    private static readonly pb::MessageParser<CommandRequest> _parser = new pb::MessageParser<CommandRequest>(() => new CommandRequest());
    private pb::UnknownFieldSet _unknownFields;
    public const int IdFieldNumber = 1;
    private uint id_;
    public const int NewFileFieldNumber = 11;
    public const int SetTimeFieldNumber = 12;
    public const int GetScreenFieldNumber = 14;
    public const int PressKeyFieldNumber = 15;
    public const int GetSettingsFieldNumber = 16;
    public const int SetSettingsFieldNumber = 17;
    public const int RebootFieldNumber = 18;
    /// <summary>
    /// Holds the single command that is set, and cmdCase_ says which one it is. Every getter
    /// returns null unless the case matches, so at most one command is ever visible.
    /// </summary>
    private object cmd_;
    /// <summary>Enum of possible cases for the "cmd" oneof.</summary>
    public enum CmdOneofCase
    {
      /// <summary>
      /// Each case value equals the field number of its command. None (0) means no command is set.
      /// </summary>
      None = 0,
      NewFile = 11,
      SetTime = 12,
      GetScreen = 14,
      PressKey = 15,
      GetSettings = 16,
      SetSettings = 17,
      Reboot = 18,
    }

    private CmdOneofCase cmdCase_ = CmdOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<CommandRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor
    {
      // Index 0 ties this type to the first message declared in the file's descriptor, so it must
      // follow the declaration order.
      get { return ServiceCommandReflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor
    {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public CommandRequest()
    {
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public CommandRequest(CommandRequest other) : this()
    {
      id_ = other.id_;
      // The active command is cloned rather than shared, so later changes to the copy do not reach
      // other.
      switch (other.CmdCase)
      {
        case CmdOneofCase.NewFile:
          NewFile = other.NewFile.Clone();
          break;
        case CmdOneofCase.SetTime:
          SetTime = other.SetTime.Clone();
          break;
        case CmdOneofCase.GetScreen:
          GetScreen = other.GetScreen.Clone();
          break;
        case CmdOneofCase.PressKey:
          PressKey = other.PressKey.Clone();
          break;
        case CmdOneofCase.GetSettings:
          GetSettings = other.GetSettings.Clone();
          break;
        case CmdOneofCase.SetSettings:
          SetSettings = other.SetSettings.Clone();
          break;
        case CmdOneofCase.Reboot:
          Reboot = other.Reboot.Clone();
          break;
      }

      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public CommandRequest Clone()
    {
      return new CommandRequest(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public uint Id
    {
      get { return id_; }
      set
      {
        id_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public CmdNewFile NewFile
    {
      get { return cmdCase_ == CmdOneofCase.NewFile ? (CmdNewFile) cmd_ : null; }
      set
      {
        // Assigning a command overwrites cmd_, so any command set before is dropped. Assigning
        // null leaves no command at all, even if a different command was the active one. The other
        // command setters behave the same way.
        cmd_ = value;
        cmdCase_ = value == null ? CmdOneofCase.None : CmdOneofCase.NewFile;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public CmdSetTime SetTime
    {
      get { return cmdCase_ == CmdOneofCase.SetTime ? (CmdSetTime) cmd_ : null; }
      set
      {
        cmd_ = value;
        cmdCase_ = value == null ? CmdOneofCase.None : CmdOneofCase.SetTime;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public CmdGetScreen GetScreen
    {
      get { return cmdCase_ == CmdOneofCase.GetScreen ? (CmdGetScreen) cmd_ : null; }
      set
      {
        cmd_ = value;
        cmdCase_ = value == null ? CmdOneofCase.None : CmdOneofCase.GetScreen;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public CmdPressKey PressKey
    {
      get { return cmdCase_ == CmdOneofCase.PressKey ? (CmdPressKey) cmd_ : null; }
      set
      {
        cmd_ = value;
        cmdCase_ = value == null ? CmdOneofCase.None : CmdOneofCase.PressKey;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public CmdGetSettings GetSettings
    {
      get { return cmdCase_ == CmdOneofCase.GetSettings ? (CmdGetSettings) cmd_ : null; }
      set
      {
        cmd_ = value;
        cmdCase_ = value == null ? CmdOneofCase.None : CmdOneofCase.GetSettings;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public CmdSetSettings SetSettings
    {
      get { return cmdCase_ == CmdOneofCase.SetSettings ? (CmdSetSettings) cmd_ : null; }
      set
      {
        cmd_ = value;
        cmdCase_ = value == null ? CmdOneofCase.None : CmdOneofCase.SetSettings;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public CmdReboot Reboot
    {
      get { return cmdCase_ == CmdOneofCase.Reboot ? (CmdReboot) cmd_ : null; }
      set
      {
        cmd_ = value;
        cmdCase_ = value == null ? CmdOneofCase.None : CmdOneofCase.Reboot;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public CmdOneofCase CmdCase
    {
      get { return cmdCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearCmd()
    {
      cmdCase_ = CmdOneofCase.None;
      cmd_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other)
    {
      return Equals(other as CommandRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(CommandRequest other)
    {
      if (ReferenceEquals(other, null))
      {
        return false;
      }
      if (ReferenceEquals(other, this))
      {
        return true;
      }
      if (Id != other.Id) return false;
      // Getters of inactive commands return null, and object.Equals treats two nulls as equal. As
      // a result, only the active command of each side is compared.
      if (!object.Equals(NewFile, other.NewFile)) return false;
      if (!object.Equals(SetTime, other.SetTime)) return false;
      if (!object.Equals(GetScreen, other.GetScreen)) return false;
      if (!object.Equals(PressKey, other.PressKey)) return false;
      if (!object.Equals(GetSettings, other.GetSettings)) return false;
      if (!object.Equals(SetSettings, other.SetSettings)) return false;
      if (!object.Equals(Reboot, other.Reboot)) return false;
      if (CmdCase != other.CmdCase) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode()
    {
      int hash = 1;
      if (Id != 0) hash ^= Id.GetHashCode();
      // Only the active command contributes to the hash, in line with Equals.
      if (cmdCase_ == CmdOneofCase.NewFile) hash ^= NewFile.GetHashCode();
      if (cmdCase_ == CmdOneofCase.SetTime) hash ^= SetTime.GetHashCode();
      if (cmdCase_ == CmdOneofCase.GetScreen) hash ^= GetScreen.GetHashCode();
      if (cmdCase_ == CmdOneofCase.PressKey) hash ^= PressKey.GetHashCode();
      if (cmdCase_ == CmdOneofCase.GetSettings) hash ^= GetSettings.GetHashCode();
      if (cmdCase_ == CmdOneofCase.SetSettings) hash ^= SetSettings.GetHashCode();
      if (cmdCase_ == CmdOneofCase.Reboot) hash ^= Reboot.GetHashCode();
      hash ^= (int) cmdCase_;
      if (_unknownFields != null)
      {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString()
    {
      // The debugger display above the class shows this diagnostic JSON text.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output)
    {
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output)
    {
      // A zero Id is never written, so a reader sees 0 and absent alike. A request with Id 0 and
      // no command serializes to zero bytes.
      if (Id != 0) {
        // Tag 8 is field 1 with wire type 0 (varint): 1 << 3 | 0 = 8.
        output.WriteRawTag(8);
        output.WriteUInt32(Id);
      }
      if (cmdCase_ == CmdOneofCase.NewFile) {
        // Tag 90 is field 11 with wire type 2 (length-delimited): 11 << 3 | 2 = 90. Tags 98, 114
        // and 122 follow the same rule for fields 12, 14 and 15.
        output.WriteRawTag(90);
        output.WriteMessage(NewFile);
      }
      if (cmdCase_ == CmdOneofCase.SetTime) {
        output.WriteRawTag(98);
        output.WriteMessage(SetTime);
      }
      if (cmdCase_ == CmdOneofCase.GetScreen) {
        output.WriteRawTag(114);
        output.WriteMessage(GetScreen);
      }
      if (cmdCase_ == CmdOneofCase.PressKey) {
        output.WriteRawTag(122);
        output.WriteMessage(PressKey);
      }
      if (cmdCase_ == CmdOneofCase.GetSettings) {
        // Field 16 with wire type 2 gives tag 16 << 3 | 2 = 130. That is above 127, so the varint
        // tag takes two bytes: 130 with its high bit set, then 130 >> 7 = 1.
        output.WriteRawTag(130, 1);
        output.WriteMessage(GetSettings);
      }
      if (cmdCase_ == CmdOneofCase.SetSettings) {
        output.WriteRawTag(138, 1);
        output.WriteMessage(SetSettings);
      }
      if (cmdCase_ == CmdOneofCase.Reboot) {
        output.WriteRawTag(146, 1);
        output.WriteMessage(Reboot);
      }
      // Unknown fields are always written after all known fields, whatever their position in the
      // input.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize()
    {
      int size = 0;
      if (Id != 0) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Id);
      }
      if (cmdCase_ == CmdOneofCase.NewFile) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(NewFile);
      }
      if (cmdCase_ == CmdOneofCase.SetTime) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(SetTime);
      }
      if (cmdCase_ == CmdOneofCase.GetScreen) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(GetScreen);
      }
      if (cmdCase_ == CmdOneofCase.PressKey) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(PressKey);
      }
      if (cmdCase_ == CmdOneofCase.GetSettings) {
        // Fields 16 to 18 have tags of 130 and above, so their tag costs two bytes instead of one.
        // This must stay in step with the two-byte WriteRawTag calls.
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(GetSettings);
      }
      if (cmdCase_ == CmdOneofCase.SetSettings) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(SetSettings);
      }
      if (cmdCase_ == CmdOneofCase.Reboot) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(Reboot);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(CommandRequest other)
    {
      if (other == null)
      {
        return;
      }
      // A zero Id in other cannot reset this Id, because zero counts as unset.
      if (other.Id != 0)
      {
        Id = other.Id;
      }
      // When both sides hold the same command, the two are merged field by field. When they
      // differ, the getter here returns null, so a fresh instance replaces the current command. If
      // other has no command, this one is left as it is.
      switch (other.CmdCase)
      {
        case CmdOneofCase.NewFile:
          if (NewFile == null)
          {
            NewFile = new CmdNewFile();
          }
          NewFile.MergeFrom(other.NewFile);
          break;
        case CmdOneofCase.SetTime:
          if (SetTime == null)
          {
            SetTime = new CmdSetTime();
          }
          SetTime.MergeFrom(other.SetTime);
          break;
        case CmdOneofCase.GetScreen:
          if (GetScreen == null)
          {
            GetScreen = new CmdGetScreen();
          }
          GetScreen.MergeFrom(other.GetScreen);
          break;
        case CmdOneofCase.PressKey:
          if (PressKey == null)
          {
            PressKey = new CmdPressKey();
          }
          PressKey.MergeFrom(other.PressKey);
          break;
        case CmdOneofCase.GetSettings:
          if (GetSettings == null)
          {
            GetSettings = new CmdGetSettings();
          }
          GetSettings.MergeFrom(other.GetSettings);
          break;
        case CmdOneofCase.SetSettings:
          if (SetSettings == null)
          {
            SetSettings = new CmdSetSettings();
          }
          SetSettings.MergeFrom(other.SetSettings);
          break;
        case CmdOneofCase.Reboot:
          if (Reboot == null)
          {
            Reboot = new CmdReboot();
          }
          Reboot.MergeFrom(other.Reboot);
          break;
      }

      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input)
    {
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input)
    {
      uint tag;
      while ((tag = input.ReadTag()) != 0)
      {
        // Wire type 4 marks an end group. Reading stops at that tag and the rest of the input is
        // left to the caller.
        if ((tag & 7) == 4) {
          // Abort on any end group tag.
          return;
        }
        // The split at 114 only halves the comparisons; every known tag falls on exactly one side.
        if (tag <= 114) {
          if (tag == 8) {
            Id = input.ReadUInt32();
            continue;
          }
          if (tag == 90) {
            CmdNewFile subBuilder = new CmdNewFile();
            // If the same command already arrived earlier in the stream, its fields are merged
            // with this occurrence. A different command arriving replaces the current one, because
            // the setter switches the case.
            if (cmdCase_ == CmdOneofCase.NewFile) {
              subBuilder.MergeFrom(NewFile);
            }
            input.ReadMessage(subBuilder);
            NewFile = subBuilder;
            continue;
          }
          if (tag == 98) {
            CmdSetTime subBuilder = new CmdSetTime();
            if (cmdCase_ == CmdOneofCase.SetTime) {
              subBuilder.MergeFrom(SetTime);
            }
            input.ReadMessage(subBuilder);
            SetTime = subBuilder;
            continue;
          }
          if (tag == 114) {
            CmdGetScreen subBuilder = new CmdGetScreen();
            if (cmdCase_ == CmdOneofCase.GetScreen) {
              subBuilder.MergeFrom(GetScreen);
            }
            input.ReadMessage(subBuilder);
            GetScreen = subBuilder;
            continue;
          }
        } else {
          if (tag == 122) {
            CmdPressKey subBuilder = new CmdPressKey();
            if (cmdCase_ == CmdOneofCase.PressKey) {
              subBuilder.MergeFrom(PressKey);
            }
            input.ReadMessage(subBuilder);
            PressKey = subBuilder;
            continue;
          }
          // ReadTag returns the decoded tag value, so field 16 is matched as 130 here even though
          // it is written as the bytes 130, 1.
          if (tag == 130) {
            CmdGetSettings subBuilder = new CmdGetSettings();
            if (cmdCase_ == CmdOneofCase.GetSettings) {
              subBuilder.MergeFrom(GetSettings);
            }
            input.ReadMessage(subBuilder);
            GetSettings = subBuilder;
            continue;
          }
          if (tag == 138) {
            CmdSetSettings subBuilder = new CmdSetSettings();
            if (cmdCase_ == CmdOneofCase.SetSettings) {
              subBuilder.MergeFrom(SetSettings);
            }
            input.ReadMessage(subBuilder);
            SetSettings = subBuilder;
            continue;
          }
          if (tag == 146) {
            CmdReboot subBuilder = new CmdReboot();
            if (cmdCase_ == CmdOneofCase.Reboot) {
              subBuilder.MergeFrom(Reboot);
            }
            input.ReadMessage(subBuilder);
            Reboot = subBuilder;
            continue;
          }
        }
        // Any tag not matched above lands here, including a known field number with an unexpected
        // wire type. It is kept in _unknownFields, so CalculateSize and InternalWriteTo carry it
        // back out.
        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
      }
    }
}
}
#endregion
