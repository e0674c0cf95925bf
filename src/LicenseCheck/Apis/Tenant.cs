/*
 * Defines the Protocol Buffers schema and the TenantCheckRequest message for the tenant service.
 * TenantReflection decodes an embedded serialized file descriptor once and pairs each message type
 * with its CLR class, parser and property names. TenantCheckRequest carries one string field,
 * hostname, and implements equality, hashing, cloning, merging, size calculation and binary
 * reading and writing. CodedOutputStream.WriteRawMessage and CodedInputStream.ReadRawMessage call
 * back into the IBufferMessage methods InternalWriteTo and InternalMergeFrom. Fields not
 * recognised while parsing are kept in an unknown-field set so they are written back out.
 */
#pragma warning disable 1591, 0612, 3021, 8981

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Valrabex.LicenseCheck.Apis {

  /// <summary>
  /// Holds the file descriptor that each message's Descriptor property indexes into; the order of
  /// the type list below fixes those indexes, so TenantCheckRequest, listed first, is
  /// MessageTypes[0].
  /// </summary>
  public static class TenantReflection {

    #region Descriptor
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The static constructor runs once, before Descriptor is first read, so the descriptor is
    /// built before any message asks for it.
    /// </summary>
    static TenantReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChNQcm90b3MvdGVuYW50LnByb3RvEgZ0ZW5hbnQiJgoSVGVuYW50Q2hlY2tS",
            "ZXF1ZXN0EhAKCGhvc3RuYW1lGAEgASgJIrIBChBUZW5hbnRDaGVja1JlcGx5",
            "Eg4KBnN0YXR1cxgBIAEoCRITCgt0ZW5hbnRfY29kZRgCIAEoCRIVCg1jdXN0",
            "b21lcl9uYW1lGAMgASgJEhIKCmlzc3VlX2RhdGUYBCABKAkSFAoMZXhwaXJl",
            "c19kYXRlGAUgASgJEhQKDGxpY2Vuc2VfdHlwZRgGIAEoCRISCgpjb21wb25l",
            "bnRzGAcgASgJEg4KBnF1b3RhcxgIIAEoCSIpChJUZW5hbnRNb25nb1JlcXVl",
            "c3QSEwoLdGVuYW50X2NvZGUYASABKAkiTwoQVGVuYW50TW9uZ29SZXBseRIO",
            "CgZzdGF0dXMYASABKAkSGQoRY29ubmVjdGlvbl9zdHJpbmcYAiABKAkSEAoI",
            "ZGF0YWJhc2UYAyABKAkiKwoUVGVuYW50U3RvcmFnZVJlcXVlc3QSEwoLdGVu",
            "YW50X2NvZGUYASABKAkiggEKElRlbmFudFN0b3JhZ2VSZXBseRIOCgZzdGF0",
            "dXMYASABKAkSEgoKaXNfZ3JhbnRlZBgCIAEoCBILCgN1cmwYAyABKAkSDgoG",
            "YnVja2V0GAQgASgJEgsKA3NzbBgFIAEoCBIOCgZhY2Nlc3MYBiABKAkSDgoG",
            "c2VjcmV0GAcgASgJIicKEFRlbmFudElhbVJlcXVlc3QSEwoLdGVuYW50X2Nv",
            "ZGUYASABKAkiTwoOVGVuYW50SWFtUmVwbHkSDgoGc3RhdHVzGAEgASgJEg0K",
            "BXJlYWxtGAIgASgJEg4KBmNsaWVudBgDIAEoCRIOCgZzZWNyZXQYBCABKAki",
            "dQoZVGVuYW50UmVzZXJ2ZVF1b3RhUmVxdWVzdBITCgt0ZW5hbnRfY29kZRgB",
            "IAEoCRIqCglyZXNvdXJjZXMYAiADKAsyFy50ZW5hbnQuUmVzZXJ2ZVJlc291",
            "cmNlEhcKD2lkZW1wb3RlbmN5X2tleRgDIAEoCSIzCg9SZXNlcnZlUmVzb3Vy",
            "Y2USEAoIcmVzb3VyY2UYASABKAkSDgoGYW1vdW50GAIgASgBIksKF1RlbmFu",
            "dFJlc2VydmVRdW90YVJlcGx5Eg8KB3N1Y2Nlc3MYASABKAgSDQoFdG9rZW4Y",
            "AiABKAkSEAoIZXhjZWVkZWQYAyABKAkiVAoYVGVuYW50Q29tbWl0UXVvdGFS",
            "ZXF1ZXN0Eg0KBXRva2VuGAEgASgJEikKCHJlc291cmNlGAIgASgLMhcudGVu",
            "YW50LlJlc2VydmVSZXNvdXJjZSIrChpUZW5hbnRSb2xsYmFja1F1b3RhUmVx",
            "dWVzdBINCgV0b2tlbhgBIAEoCSIiCg9UZW5hbnRCYXNlUmVwbHkSDwoHc3Vj",
            "Y2VzcxgBIAEoCDLhAwoGVGVuYW50Ej0KBUNoZWNrEhoudGVuYW50LlRlbmFu",
            "dENoZWNrUmVxdWVzdBoYLnRlbmFudC5UZW5hbnRDaGVja1JlcGx5Ej0KBU1v",
            "bmdvEhoudGVuYW50LlRlbmFudE1vbmdvUmVxdWVzdBoYLnRlbmFudC5UZW5h",
            "bnRNb25nb1JlcGx5EkMKB1N0b3JhZ2USHC50ZW5hbnQuVGVuYW50U3RvcmFn",
            "ZVJlcXVlc3QaGi50ZW5hbnQuVGVuYW50U3RvcmFnZVJlcGx5EjcKA0lhbRIY",
            "LnRlbmFudC5UZW5hbnRJYW1SZXF1ZXN0GhYudGVuYW50LlRlbmFudElhbVJl",
            "cGx5Ek0KB1Jlc2VydmUSIS50ZW5hbnQuVGVuYW50UmVzZXJ2ZVF1b3RhUmVx",
            "dWVzdBofLnRlbmFudC5UZW5hbnRSZXNlcnZlUXVvdGFSZXBseRJDCgZDb21t",
            "aXQSIC50ZW5hbnQuVGVuYW50Q29tbWl0UXVvdGFSZXF1ZXN0GhcudGVuYW50",
            "LlRlbmFudEJhc2VSZXBseRJHCghSb2xsYmFjaxIiLnRlbmFudC5UZW5hbnRS",
            "b2xsYmFja1F1b3RhUmVxdWVzdBoXLnRlbmFudC5UZW5hbnRCYXNlUmVwbHlC",
            "GKoCFUVjcS5MaWNlbnNlQ2hlY2suQXBpc2IGcHJvdG8z"));
      // There are no dependency files and no top-level enums or extensions; each entry gives a
      // message class, its parser and its property names in field order, and the four trailing
      // nulls mean no oneofs, nested enums, extensions or nested types.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Valrabex.LicenseCheck.Apis.TenantCheckRequest), global::Valrabex.LicenseCheck.Apis.TenantCheckRequest.Parser, new[]{ "Hostname" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Valrabex.LicenseCheck.Apis.TenantCheckReply), global::Valrabex.LicenseCheck.Apis.TenantCheckReply.Parser, new[]{ "Status", "TenantCode", "CustomerName", "IssueDate", "ExpiresDate", "LicenseType", "Components", "Quotas" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Valrabex.LicenseCheck.Apis.TenantMongoRequest), global::Valrabex.LicenseCheck.Apis.TenantMongoRequest.Parser, new[]{ "TenantCode" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Valrabex.LicenseCheck.Apis.TenantMongoReply), global::Valrabex.LicenseCheck.Apis.TenantMongoReply.Parser, new[]{ "Status", "ConnectionString", "Database" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Valrabex.LicenseCheck.Apis.TenantStorageRequest), global::Valrabex.LicenseCheck.Apis.TenantStorageRequest.Parser, new[]{ "TenantCode" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Valrabex.LicenseCheck.Apis.TenantStorageReply), global::Valrabex.LicenseCheck.Apis.TenantStorageReply.Parser, new[]{ "Status", "IsGranted", "Url", "Bucket", "Ssl", "Access", "Secret" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Valrabex.LicenseCheck.Apis.TenantIamRequest), global::Valrabex.LicenseCheck.Apis.TenantIamRequest.Parser, new[]{ "TenantCode" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Valrabex.LicenseCheck.Apis.TenantIamReply), global::Valrabex.LicenseCheck.Apis.TenantIamReply.Parser, new[]{ "Status", "Realm", "Client", "Secret" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Valrabex.LicenseCheck.Apis.TenantReserveQuotaRequest), global::Valrabex.LicenseCheck.Apis.TenantReserveQuotaRequest.Parser, new[]{ "TenantCode", "Resources", "IdempotencyKey" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Valrabex.LicenseCheck.Apis.ReserveResource), global::Valrabex.LicenseCheck.Apis.ReserveResource.Parser, new[]{ "Resource", "Amount" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Valrabex.LicenseCheck.Apis.TenantReserveQuotaReply), global::Valrabex.LicenseCheck.Apis.TenantReserveQuotaReply.Parser, new[]{ "Success", "Token", "Exceeded" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Valrabex.LicenseCheck.Apis.TenantCommitQuotaRequest), global::Valrabex.LicenseCheck.Apis.TenantCommitQuotaRequest.Parser, new[]{ "Token", "Resource" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Valrabex.LicenseCheck.Apis.TenantRollbackQuotaRequest), global::Valrabex.LicenseCheck.Apis.TenantRollbackQuotaRequest.Parser, new[]{ "Token" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Valrabex.LicenseCheck.Apis.TenantBaseReply), global::Valrabex.LicenseCheck.Apis.TenantBaseReply.Parser, new[]{ "Success" }, null, null, null, null)
          }));
    }
    #endregion

  }
#region Messages
[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
public sealed partial class TenantCheckRequest : pb::IMessage<TenantCheckRequest>
    , pb::IBufferMessage
{
    /// <summary>
    /// The parser's factory creates an empty instance for each parse, which the read path then
    /// fills in.
    /// </summary>
    private static readonly pb::MessageParser<TenantCheckRequest> _parser = new pb::MessageParser<TenantCheckRequest>(() => new TenantCheckRequest());
    /// <summary>
    /// Keeps wire fields that have no case in InternalMergeFrom; stays null until one is read.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<TenantCheckRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Index 0 matches this type's position in the TenantReflection type list.
      get { return global::Valrabex.LicenseCheck.Apis.TenantReflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public TenantCheckRequest() {
      OnConstruction();
    }

    partial void OnConstruction();

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public TenantCheckRequest(TenantCheckRequest other) : this() {
      hostname_ = other.hostname_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public TenantCheckRequest Clone() {
      // Goes through the copy constructor, so the clone gets its own unknown-field set.
      return new TenantCheckRequest(this);
    }

    /// <summary>Field number for the "hostname" field.</summary>
    public const int HostnameFieldNumber = 1;
    /// <summary>
    /// Starts empty, not null, which lets the size, write and merge code test Length without null
    /// checks.
    /// </summary>
    private string hostname_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string Hostname {
      get { return hostname_; }
      set {
        // Null is rejected with an ArgumentNullException, keeping the never-null rule the other
        // methods rely on.
        hostname_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      // Anything that is not a TenantCheckRequest becomes null here and compares unequal.
      return Equals(other as TenantCheckRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(TenantCheckRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Ordinal string comparison; the unknown fields must also match, so the same hostname with
      // different unrecognised data is unequal.
      if (Hostname != other.Hostname) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // Starts at 1 and XORs in only non-default parts, so a fresh message with an empty hostname
      // and no unknown fields hashes to 1.
      int hash = 1;
      if (Hostname.Length != 0) hash ^= Hostname.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      // Renders diagnostic JSON, which the class's DebuggerDisplay attribute shows in the
      // debugger.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // Hands the message to the buffer-based writer, which calls InternalWriteTo.
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // An empty hostname is left out of the output; a reader then keeps its empty default, so the
      // result is the same.
      if (Hostname.Length != 0) {
        // Tag 10 is field 1 with wire type 2, length-delimited: (1 << 3) | 2 = 10.
        output.WriteRawTag(10);
        output.WriteString(Hostname);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (Hostname.Length != 0) {
        // One byte for tag 10 plus the length prefix and the UTF-8 bytes; for "ab" that is 1 + 1 +
        // 2 = 4.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Hostname);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(TenantCheckRequest other) {
      // Merging null changes nothing.
      if (other == null) {
        return;
      }
      // Only a non-empty incoming hostname overwrites, so merging a message that has the default
      // value keeps the current hostname.
      if (other.Hostname.Length != 0) {
        Hostname = other.Hostname;
      }
      // Unknown fields from both messages are combined, not replaced.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // Reads through the buffer-based parser, which calls InternalMergeFrom.
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
      // Wire type 4 marks the end of a group, so returning here hands control back to the code
      // that opened that group.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Any tag other than 10 is stored in the unknown-field set, and InternalWriteTo writes
            // it back after the hostname.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // A repeated field 1 overwrites the earlier value, so the last hostname read wins.
            Hostname = input.ReadString();
            break;
          }
        }
      }
    }
  }
#endregion
}
