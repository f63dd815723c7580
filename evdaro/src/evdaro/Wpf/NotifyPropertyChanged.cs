using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace evdaro.Wpf;

/// <summary>
/// Base for models that tell bindings about changed properties. It needs no WPF, so the core
/// library's models can use it.
/// </summary>
public abstract class NotifyPropertyChanged : INotifyPropertyChanged
{
	public event PropertyChangedEventHandler PropertyChanged;

	public void OnPropertyChanged([CallerMemberName] string propertyName = null)
	{
		this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
	}
}
