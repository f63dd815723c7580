using System.Windows.Input;

namespace evdaro.Wpf.CommandBindings;

/// <summary>
/// A command of the program, named by Name, fired by a key with modifiers (system-wide when
/// IsGlobalBinding) or by an impulse on a timing channel (optionally of one port only).
/// </summary>
public class KeyboardBinding : NotifyPropertyChanged
{
	private ModifierKeys _modifiers;
	private Key _key;
	private bool _isGlobalBinding;
	private string _timingChannel;
	private int? _timingPortNr;

	public string Name { get; }

	public string Label { get; }

	public ModifierKeys Modifiers
	{
		get => _modifiers;
		set { _modifiers = value; OnPropertyChanged(); OnPropertyChanged(nameof(Gesture)); }
	}

	public Key Key
	{
		get => _key;
		set { _key = value; OnPropertyChanged(); OnPropertyChanged(nameof(Gesture)); }
	}

	public bool IsGlobalBinding
	{
		get => _isGlobalBinding;
		set { _isGlobalBinding = value; OnPropertyChanged(); }
	}

	public string TimingChannel
	{
		get => _timingChannel;
		set { _timingChannel = value; OnPropertyChanged(); }
	}

	public int? TimingPortNr
	{
		get => _timingPortNr;
		set { _timingPortNr = value; OnPropertyChanged(); }
	}

	/// <summary>
	/// The keys as text, e.g. "Ctrl+Alt+Shift+F12".
	/// </summary>
	public string Gesture
	{
		get
		{
			var parts = new List<string>();
			if (Modifiers.HasFlag(ModifierKeys.Control)) parts.Add("Ctrl");
			if (Modifiers.HasFlag(ModifierKeys.Alt)) parts.Add("Alt");
			if (Modifiers.HasFlag(ModifierKeys.Shift)) parts.Add("Shift");
			if (Modifiers.HasFlag(ModifierKeys.Windows)) parts.Add("Win");
			if (Key != Key.None) parts.Add(Key.ToString());
			return string.Join("+", parts);
		}
	}

	public KeyboardBinding(KeyboardBindings owner, string name, string label, ModifierKeys modifiers, Key key)
	{
		Name = name;
		Label = label;
		_modifiers = modifiers;
		_key = key;
	}

	/// <summary>
	/// The enum value whose name is this binding's Name.
	/// </summary>
	public T GetCommand<T>() where T : struct, Enum
	{
		return Enum.Parse<T>(Name);
	}

	internal bool Matches(ModifierKeys modifiers, Key key)
	{
		return Key != Key.None && Key == key && Modifiers == modifiers;
	}
}
