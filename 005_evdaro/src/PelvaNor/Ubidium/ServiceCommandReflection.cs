#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace PelvaNor.Ubidium {
/// <summary>Holder for reflection information generated from service_command.proto</summary>
public static class ServiceCommandReflection {
  #region Descriptor
  /// <summary>File descriptor for service_command.proto</summary>
  public static pbr::FileDescriptor Descriptor {
    // Message descriptors and parsers reach the schema through this property. The first read from
    // any thread triggers the static initialization.
    get { return descriptor; }
  }
  /// <summary>
  /// This field is assigned only in the static constructor. After that it is read-only in practice,
  /// so concurrent readers see the same instance without locking.
  /// </summary>
  private static pbr::FileDescriptor descriptor;

  /// <summary>
  /// The static constructor runs once, before the first access to Descriptor. Any failure here is
  /// rethrown as TypeInitializationException, and later accesses keep failing for the life of the
  /// process. CommonReflection.Descriptor and DurationReflection.Descriptor are read first, so
  /// their own static constructors run before this one completes.
  /// </summary>
  static ServiceCommandReflection() {
    // The base64 text is the serialized FileDescriptorProto for the whole schema. It must be
    // regenerated from the .proto together with the message classes and never edited by hand,
    // because the bytes and the CLR type list below must agree exactly.
    byte[] descriptorData = global::System.Convert.FromBase64String(
        string.Concat(
          "ChVzZXJ2aWNlX2NvbW1hbmQucHJvdG8SEnJhY2VyZXN1bHQudWJpZGl1bRoe",
          "Z29vZ2xlL3Byb3RvYnVmL2R1cmF0aW9uLnByb3RvGgxjb21tb24ucHJvdG8i",
          "ogMKDkNvbW1hbmRSZXF1ZXN0EgoKAmlkGAEgASgNEjIKCG5ld19maWxlGAsg",
          "ASgLMh4ucmFjZXJlc3VsdC51YmlkaXVtLkNtZE5ld0ZpbGVIABIyCghzZXRf",
          "dGltZRgMIAEoCzIeLnJhY2VyZXN1bHQudWJpZGl1bS5DbWRTZXRUaW1lSAAS",
          "NgoKZ2V0X3NjcmVlbhgOIAEoCzIgLnJhY2VyZXN1bHQudWJpZGl1bS5DbWRH",
          "ZXRTY3JlZW5IABI0CglwcmVzc19rZXkYDyABKAsyHy5yYWNlcmVzdWx0LnVi",
          "aWRpdW0uQ21kUHJlc3NLZXlIABI6CgxnZXRfc2V0dGluZ3MYECABKAsyIi5y",
          "YWNlcmVzdWx0LnViaWRpdW0uQ21kR2V0U2V0dGluZ3NIABI6CgxzZXRfc2V0",
          "dGluZ3MYESABKAsyIi5yYWNlcmVzdWx0LnViaWRpdW0uQ21kU2V0U2V0dGlu",
          "Z3NIABIvCgZyZWJvb3QYEiABKAsyHS5yYWNlcmVzdWx0LnViaWRpdW0uQ21k",
          "UmVib290SABCBQoDY21kItMECg9Db21tYW5kUmVzcG9uc2USEgoKcmVxdWVz",
          "dF9pZBgBIAEoDRIqCgVlcnJvchgGIAEoCzIZLnJhY2VyZXN1bHQudWJpZGl1",
          "bS5FcnJvckgAEkMKEW5ld19maWxlX3Jlc3BvbnNlGAsgASgLMiYucmFjZXJl",
          "c3VsdC51YmlkaXVtLkNtZE5ld0ZpbGVSZXNwb25zZUgAEkMKEXNldF90aW1l",
          "X3Jlc3BvbnNlGAwgASgLMiYucmFjZXJlc3VsdC51YmlkaXVtLkNtZFNldFRp",
          "bWVSZXNwb25zZUgAEkcKE2dldF9zY3JlZW5fcmVzcG9uc2UYDiABKAsyKC5y",
          "YWNlcmVzdWx0LnViaWRpdW0uQ21kR2V0U2NyZWVuUmVzcG9uc2VIABJFChJw",
          "cmVzc19rZXlfcmVzcG9uc2UYDyABKAsyJy5yYWNlcmVzdWx0LnViaWRpdW0u",
          "Q21kUHJlc3NLZXlSZXNwb25zZUgAEksKFWdldF9zZXR0aW5nc19yZXNwb25z",
          "ZRgQIAEoCzIqLnJhY2VyZXN1bHQudWJpZGl1bS5DbWRHZXRTZXR0aW5nc1Jl",
          "c3BvbnNlSAASSwoVc2V0X3NldHRpbmdzX3Jlc3BvbnNlGBEgASgLMioucmFj",
          "ZXJlc3VsdC51YmlkaXVtLkNtZFNldFNldHRpbmdzUmVzcG9uc2VIABJACg9y",
          "ZWJvb3RfcmVzcG9uc2UYEiABKAsyJS5yYWNlcmVzdWx0LnViaWRpdW0uQ21k",
          "UmVib290UmVzcG9uc2VIAEIKCghyZXNwb25zZSIMCgpDbWROZXdGaWxlIiUK",
          "EkNtZE5ld0ZpbGVSZXNwb25zZRIPCgdmaWxlX25vGAEgASgNItQBCgpDbWRT",
          "ZXRUaW1lEjoKCWF1dG9tYXRpYxgBIAEoDjIlLnJhY2VyZXN1bHQudWJpZGl1",
          "bS5DbWRTZXRUaW1lLlNvdXJjZUgAEioKBm1hbnVhbBgCIAEoCzIYLnJhY2Vy",
          "ZXN1bHQudWJpZGl1bS5UaW1lSAAiVwoGU291cmNlEhYKElNPVVJDRV9VTlNQ",
          "RUNJRklFRBAAEhUKEVNPVVJDRV9HUFNfT1JfTlRQEAESDgoKU09VUkNFX0dQ",
          "UxACEg4KClNPVVJDRV9OVFAQA0IFCgNjbWQi0AEKEkNtZFNldFRpbWVSZXNw",
          "b25zZRImCgR0aW1lGAEgASgLMhgucmFjZXJlc3VsdC51YmlkaXVtLlRpbWUS",
          "PQoGc291cmNlGAIgASgOMi0ucmFjZXJlc3VsdC51YmlkaXVtLkNtZFNldFRp",
          "bWVSZXNwb25zZS5Tb3VyY2UiUwoGU291cmNlEhYKElNPVVJDRV9VTlNQRUNJ",
          "RklFRBAAEhEKDVNPVVJDRV9NQU5VQUwQARIOCgpTT1VSQ0VfR1BTEAISDgoK",
          "U09VUkNFX05UUBADIg4KDENtZEdldFNjcmVlbiIlChRDbWRHZXRTY3JlZW5S",
          "ZXNwb25zZRINCgVpbWFnZRgBIAEoDCIzCgtDbWRQcmVzc0tleRIkCgNrZXkY",
          "ASABKA4yFy5yYWNlcmVzdWx0LnViaWRpdW0uS2V5IhUKE0NtZFByZXNzS2V5",
          "UmVzcG9uc2UiHgoOQ21kR2V0U2V0dGluZ3MSDAoEa2V5cxgBIAMoCSJHChZD",
          "bWRHZXRTZXR0aW5nc1Jlc3BvbnNlEi0KCHNldHRpbmdzGAEgAygLMhsucmFj",
          "ZXJlc3VsdC51YmlkaXVtLlNldHRpbmciPwoOQ21kU2V0U2V0dGluZ3MSLQoI",
          "c2V0dGluZ3MYASADKAsyGy5yYWNlcmVzdWx0LnViaWRpdW0uU2V0dGluZyJH",
          "ChZDbWRTZXRTZXR0aW5nc1Jlc3BvbnNlEi0KCHNldHRpbmdzGAEgAygLMhsu",
          "cmFjZXJlc3VsdC51YmlkaXVtLlNldHRpbmciCwoJQ21kUmVib290IhMKEUNt",
          "ZFJlYm9vdFJlc3BvbnNlIo8BCgdTZXR0aW5nEgsKA2tleRgBIAEoCRIRCgdp",
          "bnRfdmFsGAIgASgFSAASFAoKc3RyaW5nX3ZhbBgDIAEoCUgAEhIKCGJvb2xf",
          "dmFsGAQgASgISAASMQoMZHVyYXRpb25fdmFsGAUgASgLMhkuZ29vZ2xlLnBy",
          "b3RvYnVmLkR1cmF0aW9uSABCBwoFdmFsdWUqwgEKA0tleRITCg9LRVlfVU5T",
          "UEVDSUZJRUQQABIKCgZLRVlfT0sQHBIMCghLRVlfQkFDSxAOEgoKBktFWV9V",
          "UBBnEgwKCEtFWV9ET1dOEGwSDAoIS0VZX0xFRlQQaRINCglLRVlfUklHSFQQ",
          "ahIQCgxLRVlfU0NSRUVOXzEQOxIQCgxLRVlfU0NSRUVOXzIQPBIQCgxLRVlf",
          "U0NSRUVOXzMQPRIQCgxLRVlfU0NSRUVOXzQQPhINCglLRVlfU1RBUlQQWEIp",
          "WhJyYWNlcmVzdWx0L3ViaWRpdW2qAhJSYWNlUmVzdWx0LlViaWRpdW1iBnBy",
          "b3RvMw=="));
    // The dependency array must list every file that service_command.proto imports, and in import
    // order: Duration, then common. A missing entry makes FromGeneratedCode fail in the static
    // constructor, so every type in this file becomes unusable. The nested type-info list must
    // match the message order inside the descriptor, with Key as the only top-level enum. Each
    // array of property names must follow field-number order. A mismatch surfaces only at runtime,
    // as a broken reflection binding, not as a compile error.
    descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
        new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.DurationReflection.Descriptor, global::PelvaNor.Ubidium.CommonReflection.Descriptor, },
        new pbr::GeneratedClrTypeInfo(new[] {typeof(global::PelvaNor.Ubidium.Key), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::PelvaNor.Ubidium.CommandRequest), global::PelvaNor.Ubidium.CommandRequest.Parser, new[]{ "Id", "NewFile", "SetTime", "GetScreen", "PressKey", "GetSettings", "SetSettings", "Reboot" }, new[]{ "Cmd" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PelvaNor.Ubidium.CommandResponse), global::PelvaNor.Ubidium.CommandResponse.Parser, new[]{ "RequestId", "Error", "NewFileResponse", "SetTimeResponse", "GetScreenResponse", "PressKeyResponse", "GetSettingsResponse", "SetSettingsResponse", "RebootResponse" }, new[]{ "Response" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PelvaNor.Ubidium.CmdNewFile), global::PelvaNor.Ubidium.CmdNewFile.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PelvaNor.Ubidium.CmdNewFileResponse), global::PelvaNor.Ubidium.CmdNewFileResponse.Parser, new[]{ "FileNo" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PelvaNor.Ubidium.CmdSetTime), global::PelvaNor.Ubidium.CmdSetTime.Parser, new[]{ "Automatic", "Manual" }, new[]{ "Cmd" }, new[]{ typeof(global::PelvaNor.Ubidium.CmdSetTime.Types.Source) }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PelvaNor.Ubidium.CmdSetTimeResponse), global::PelvaNor.Ubidium.CmdSetTimeResponse.Parser, new[]{ "Time", "Source" }, null, new[]{ typeof(global::PelvaNor.Ubidium.CmdSetTimeResponse.Types.Source) }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PelvaNor.Ubidium.CmdGetScreen), global::PelvaNor.Ubidium.CmdGetScreen.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PelvaNor.Ubidium.CmdGetScreenResponse), global::PelvaNor.Ubidium.CmdGetScreenResponse.Parser, new[]{ "Image" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PelvaNor.Ubidium.CmdPressKey), global::PelvaNor.Ubidium.CmdPressKey.Parser, new[]{ "Key" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PelvaNor.Ubidium.CmdPressKeyResponse), global::PelvaNor.Ubidium.CmdPressKeyResponse.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PelvaNor.Ubidium.CmdGetSettings), global::PelvaNor.Ubidium.CmdGetSettings.Parser, new[]{ "Keys" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PelvaNor.Ubidium.CmdGetSettingsResponse), global::PelvaNor.Ubidium.CmdGetSettingsResponse.Parser, new[]{ "Settings" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PelvaNor.Ubidium.CmdSetSettings), global::PelvaNor.Ubidium.CmdSetSettings.Parser, new[]{ "Settings" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PelvaNor.Ubidium.CmdSetSettingsResponse), global::PelvaNor.Ubidium.CmdSetSettingsResponse.Parser, new[]{ "Settings" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PelvaNor.Ubidium.CmdReboot), global::PelvaNor.Ubidium.CmdReboot.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PelvaNor.Ubidium.CmdRebootResponse), global::PelvaNor.Ubidium.CmdRebootResponse.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PelvaNor.Ubidium.Setting), global::PelvaNor.Ubidium.Setting.Parser, new[]{ "Key", "IntVal", "StringVal", "BoolVal", "DurationVal" }, new[]{ "Value" }, null, null, null)
          }));
  }
  #endregion

}
}
#endregion Designer generated code
