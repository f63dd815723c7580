using System.Windows.Media;

namespace evdaro.Wpf.Docking;

/// <summary>
/// A view that a <see cref="DockingPanel"/> shows as a tab headed by its Title and Icon.
/// </summary>
public interface IDockingView
{
	string Title { get; }

	ImageSource Icon { get; }

	/// <summary>
	/// Called when the view has been put into the docking host.
	/// </summary>
	void OnOpened();

	/// <summary>
	/// Called when the host closes or resets.
	/// </summary>
	void OnClosed();
}
