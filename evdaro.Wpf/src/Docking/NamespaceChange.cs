namespace evdaro.Wpf.Docking;

/// <summary>
/// A view that a saved layout names under a namespace called <paramref name="Namespace"/>
/// (e.g. "BulkSending" in "Old.BulkSending.SomeView") and that no longer exists under that name
/// opens as <paramref name="Type"/>.
/// </summary>
public record NamespaceChange(string Namespace, Type Type);
