using pbr = global::Google.Protobuf.Reflection;

namespace PelvaNor.Ubidium {

  /// <summary>Holder for reflection information generated from service.proto</summary>
  public static class ServiceReflection {

    #region Descriptor
    /// <summary>File descriptor for service.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Written only by the static constructor, so it is never null once readable.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The static constructor runs once per process before Descriptor is first read. Reading it
    /// forces the four dependency reflection classes to initialize first, so a failure in any of
    /// them surfaces here as a TypeInitializationException.
    /// </summary>
    static ServiceReflection() {
      // The encoded descriptor is never decoded or altered by hand; it must stay byte-for-byte
      // what the schema tooling emits, or FromGeneratedCode throws during type initialization.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "Cg1zZXJ2aWNlLnByb3RvEhJyYWNlcmVzdWx0LnViaWRpdW0aFXNlcnZpY2Vf",
            "cGFzc2luZy5wcm90bxoVc2VydmljZV9wcmV3YXJuLnByb3RvGhRzZXJ2aWNl",
            "X3N0YXR1cy5wcm90bxoVc2VydmljZV9jb21tYW5kLnByb3RvMooICgxUaW1p",
            "bmdTeXN0ZW0SYgoRT3BlblBhc3NpbmdTdHJlYW0SIi5yYWNlcmVzdWx0LnVi",
            "aWRpdW0uUGFzc2luZ1JlcXVlc3QaIy5yYWNlcmVzdWx0LnViaWRpdW0uUGFz",
            "c2luZ1Jlc3BvbnNlIgAoATABEmAKEU9wZW5QcmV3YXJuU3RyZWFtEiIucmFj",
            "ZXJlc3VsdC51YmlkaXVtLlByZXdhcm5SZXF1ZXN0GiMucmFjZXJlc3VsdC51",
            "YmlkaXVtLlByZXdhcm5SZXNwb25zZSIAMAESXwoQT3BlblN0YXR1c1N0cmVh",
            "bRIhLnJhY2VyZXN1bHQudWJpZGl1bS5TdGF0dXNSZXF1ZXN0GiIucmFjZXJl",
            "c3VsdC51YmlkaXVtLlN0YXR1c1Jlc3BvbnNlIgAoATABEmIKEU9wZW5Db21t",
            "YW5kU3RyZWFtEiIucmFjZXJlc3VsdC51YmlkaXVtLkNvbW1hbmRSZXF1ZXN0",
            "GiMucmFjZXJlc3VsdC51YmlkaXVtLkNvbW1hbmRSZXNwb25zZSIAKAEwARJT",
            "CgdOZXdGaWxlEh4ucmFjZXJlc3VsdC51YmlkaXVtLkNtZE5ld0ZpbGUaJi5y",
            "YWNlcmVzdWx0LnViaWRpdW0uQ21kTmV3RmlsZVJlc3BvbnNlIgASUwoHU2V0",
            "VGltZRIeLnJhY2VyZXN1bHQudWJpZGl1bS5DbWRTZXRUaW1lGiYucmFjZXJl",
            "c3VsdC51YmlkaXVtLkNtZFNldFRpbWVSZXNwb25zZSIAElkKCUdldFNjcmVl",
            "bhIgLnJhY2VyZXN1bHQudWJpZGl1bS5DbWRHZXRTY3JlZW4aKC5yYWNlcmVz",
            "dWx0LnViaWRpdW0uQ21kR2V0U2NyZWVuUmVzcG9uc2UiABJWCghQcmVzc0tl",
            "eRIfLnJhY2VyZXN1bHQudWJpZGl1bS5DbWRQcmVzc0tleRonLnJhY2VyZXN1",
            "bHQudWJpZGl1bS5DbWRQcmVzc0tleVJlc3BvbnNlIgASXwoLU2V0U2V0dGlu",
            "Z3MSIi5yYWNlcmVzdWx0LnViaWRpdW0uQ21kU2V0U2V0dGluZ3MaKi5yYWNl",
            "cmVzdWx0LnViaWRpdW0uQ21kU2V0U2V0dGluZ3NSZXNwb25zZSIAEl8KC0dl",
            "dFNldHRpbmdzEiIucmFjZXJlc3VsdC51YmlkaXVtLkNtZEdldFNldHRpbmdz",
            "GioucmFjZXJlc3VsdC51YmlkaXVtLkNtZEdldFNldHRpbmdzUmVzcG9uc2Ui",
            "ABJQCgZSZWJvb3QSHS5yYWNlcmVzdWx0LnViaWRpdW0uQ21kUmVib290GiUu",
            "cmFjZXJlc3VsdC51YmlkaXVtLkNtZFJlYm9vdFJlc3BvbnNlIgAytwIKDFRp",
            "bWluZ1NlcnZlchJiChFPcGVuUGFzc2luZ1N0cmVhbRIjLnJhY2VyZXN1bHQu",
            "dWJpZGl1bS5QYXNzaW5nUmVzcG9uc2UaIi5yYWNlcmVzdWx0LnViaWRpdW0u",
            "UGFzc2luZ1JlcXVlc3QiACgBMAESXwoQT3BlblN0YXR1c1N0cmVhbRIiLnJh",
            "Y2VyZXN1bHQudWJpZGl1bS5TdGF0dXNSZXNwb25zZRohLnJhY2VyZXN1bHQu",
            "dWJpZGl1bS5TdGF0dXNSZXF1ZXN0IgAoATABEmIKEU9wZW5Db21tYW5kU3Ry",
            "ZWFtEiMucmFjZXJlc3VsdC51YmlkaXVtLkNvbW1hbmRSZXNwb25zZRoiLnJh",
            "Y2VyZXN1bHQudWJpZGl1bS5Db21tYW5kUmVxdWVzdCIAKAEwAUIpWhJyYWNl",
            "cmVzdWx0L3ViaWRpdW2qAhJSYWNlUmVzdWx0LlViaWRpdW1iBnByb3RvMw=="));
      // The dependency array must list each imported file's descriptor in the order the encoded
      // data declares its imports, since protobuf resolves dependencies by position; reordering or
      // dropping one makes construction fail.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::PelvaNor.Ubidium.ServicePassingReflection.Descriptor, global::PelvaNor.Ubidium.ServicePrewarnReflection.Descriptor, global::PelvaNor.Ubidium.ServiceStatusReflection.Descriptor, global::PelvaNor.Ubidium.ServiceCommandReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, null));
    }
    #endregion
  }
}
