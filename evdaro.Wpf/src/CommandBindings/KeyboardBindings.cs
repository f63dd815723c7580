using System.IO;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

namespace evdaro.Wpf.CommandBindings;

/// <summary>
/// The program's command bindings. Start takes the defaults, puts over them what the bindings
/// file keeps (matched by Name), and listens: a global binding's keys are registered with the
/// system (they fire in any program), the others fire while the window has the focus. An impulse
/// passed to OnTimingChannel fires the bindings of its channel. Every binding runs
/// OnProcessBinding on the window's thread.
/// </summary>
public abstract class KeyboardBindings
{
	private const int WM_HOTKEY = 0x0312;
	private const uint MOD_NOREPEAT = 0x4000;

	private readonly Dictionary<int, KeyboardBinding> _registered = new Dictionary<int, KeyboardBinding>();
	private string _filename;
	private Window _window;
	private HwndSource _source;

	public List<KeyboardBinding> Bindings { get; private set; } = [];

	public abstract List<KeyboardBinding> GetDefaultBindings();

	public abstract void OnProcessBinding(KeyboardBinding binding);

	public void Start(string filename, Window window)
	{
		_filename = filename;
		_window = window;
		Bindings = GetDefaultBindings();
		Load();

		window.PreviewKeyDown += OnPreviewKeyDown;
		if (new WindowInteropHelper(window).Handle != IntPtr.Zero)
			RegisterGlobalBindings();
		else
			window.SourceInitialized += (sender, e) => RegisterGlobalBindings();
		window.Closed += (sender, e) => UnregisterGlobalBindings();
	}

	/// <summary>
	/// Fires the bindings of the channel (and of the port, where a binding names one). A release
	/// fires nothing.
	/// </summary>
	public void OnTimingChannel(string channel, int? portNr, bool isReleased)
	{
		if (isReleased)
			return;

		foreach (var binding in Bindings.Where(b => !string.IsNullOrEmpty(b.TimingChannel)
			&& string.Equals(b.TimingChannel, channel, StringComparison.OrdinalIgnoreCase)
			&& (b.TimingPortNr == null || b.TimingPortNr == portNr)).ToList())
		{
			Process(binding);
		}
	}

	/// <summary>
	/// Writes the bindings to the file and registers the global ones anew.
	/// </summary>
	public void Save()
	{
		var entries = Bindings.Select(b => new BindingEntry(b.Name, b.Modifiers, b.Key, b.IsGlobalBinding, b.TimingChannel, b.TimingPortNr)).ToList();
		File.WriteAllText(_filename, JsonSerializer.Serialize(entries, JsonOptions));

		if (_source != null)
		{
			UnregisterGlobalBindings();
			RegisterGlobalBindings();
		}
	}

	private static JsonSerializerOptions JsonOptions => new JsonSerializerOptions { WriteIndented = true, Converters = { new JsonStringEnumConverter() } };

	private void Load()
	{
		if (!File.Exists(_filename))
			return;

		var entries = JsonSerializer.Deserialize<List<BindingEntry>>(File.ReadAllText(_filename), JsonOptions) ?? [];
		foreach (var entry in entries)
		{
			var binding = Bindings.FirstOrDefault(b => b.Name == entry.Name);
			if (binding == null)
				continue;

			binding.Modifiers = entry.Modifiers;
			binding.Key = entry.Key;
			binding.IsGlobalBinding = entry.IsGlobalBinding;
			binding.TimingChannel = entry.TimingChannel;
			binding.TimingPortNr = entry.TimingPortNr;
		}
	}

	private void OnPreviewKeyDown(object sender, KeyEventArgs e)
	{
		var key = e.Key == Key.System ? e.SystemKey : e.Key;
		var binding = Bindings.FirstOrDefault(b => !_registered.ContainsValue(b) && b.Matches(Keyboard.Modifiers, key));
		if (binding == null)
			return;

		e.Handled = true;
		Process(binding);
	}

	private void Process(KeyboardBinding binding)
	{
		if (_window == null)
			OnProcessBinding(binding);
		else
			_window.Dispatcher.InvokeAsync(() => OnProcessBinding(binding));
	}

	/// <summary>
	/// A global binding whose keys another program holds works only while the window has the
	/// focus.
	/// </summary>
	private void RegisterGlobalBindings()
	{
		_source = HwndSource.FromHwnd(new WindowInteropHelper(_window).Handle);
		_source.AddHook(WndProc);

		var id = 1;
		foreach (var binding in Bindings.Where(b => b.IsGlobalBinding && b.Key != Key.None))
		{
			if (RegisterHotKey(_source.Handle, id, (uint)binding.Modifiers | MOD_NOREPEAT, (uint)KeyInterop.VirtualKeyFromKey(binding.Key)))
				_registered[id] = binding;
			id++;
		}
	}

	private void UnregisterGlobalBindings()
	{
		if (_source == null)
			return;

		foreach (var id in _registered.Keys)
			UnregisterHotKey(_source.Handle, id);

		_registered.Clear();
		_source.RemoveHook(WndProc);
	}

	private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
	{
		if (msg == WM_HOTKEY && _registered.TryGetValue(wParam.ToInt32(), out var binding))
		{
			handled = true;
			Process(binding);
		}
		return IntPtr.Zero;
	}

	[DllImport("user32.dll", SetLastError = true)]
	private static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);

	[DllImport("user32.dll", SetLastError = true)]
	private static extern bool UnregisterHotKey(IntPtr hWnd, int id);

	private record BindingEntry(string Name, ModifierKeys Modifiers, Key Key, bool IsGlobalBinding, string TimingChannel, int? TimingPortNr);
}
