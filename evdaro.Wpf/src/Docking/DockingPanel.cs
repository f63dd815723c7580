using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Syncfusion.Windows.Tools.Controls;

namespace evdaro.Wpf.Docking;

/// <summary>
/// Fills a docking host with the program's views, one tab each, and keeps their order and the
/// selected tab in a layout file. Views the file names come first, in its order; registered views
/// it lacks follow. A name the file has that no registered view has is mapped through the
/// namespace changes, or else dropped.
/// </summary>
public abstract class DockingPanel
{
	private readonly DockingManager _manager;
	private NamespaceChange[] _namespaceChanges = [];
	private Type[] _viewTypes = [];
	private string _filename;

	protected DockingPanel(DockingManager manager)
	{
		_manager = manager;
	}

	public abstract void Show();

	public void SetNamespaceChanges(NamespaceChange[] namespaceChanges)
	{
		_namespaceChanges = namespaceChanges;
	}

	/// <param name="filename">The layout file; read now and written by <see cref="Close"/>.</param>
	/// <param name="viewTypes">Every view type that may be shown, each a UIElement and IDockingView.</param>
	public void Show(string filename, Type[] viewTypes)
	{
		_filename = filename;
		_viewTypes = viewTypes;

		var selectedIndex = 0;
		var types = new List<Type>();
		if (File.Exists(filename))
		{
			var layout = XDocument.Load(filename).Root;
			selectedIndex = (int?)layout.Attribute("Selected") ?? 0;
			types.AddRange(layout.Elements("View").Select(v => Resolve((string)v.Attribute("Type"))).Where(t => t != null));
		}
		types = types.Distinct().ToList();
		types.AddRange(viewTypes.Except(types));

		foreach (var type in types)
			Open(type);

		if (selectedIndex >= 0 && selectedIndex < _manager.Items.Count)
			_manager.SelectedIndex = selectedIndex;
	}

	/// <summary>
	/// Writes the layout file and tells every view that it closes.
	/// </summary>
	public void Close()
	{
		var layout = new XElement("DockingState", new XAttribute("Selected", _manager.SelectedIndex),
			Views.Select(v => new XElement("View", new XAttribute("Type", v.GetType().FullName))));
		Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_filename)));
		new XDocument(layout).Save(_filename);

		CloseViews();
	}

	/// <summary>
	/// Forgets the saved layout (deletes the file) and shows every registered view afresh.
	/// </summary>
	public void ResetDockingState(string filename)
	{
		if (File.Exists(filename))
			File.Delete(filename);

		CloseViews();
		Show(filename, _viewTypes);
	}

	private IEnumerable<IDockingView> Views => _manager.Items.OfType<TabItem>().Select(t => t.Content).OfType<IDockingView>();

	private void Open(Type type)
	{
		var view = (IDockingView)Activator.CreateInstance(type);

		var header = new StackPanel { Orientation = Orientation.Horizontal };
		if (view.Icon != null)
			header.Children.Add(new Image { Source = view.Icon, Width = 16, Height = 16, Margin = new Thickness(0, 0, 4, 0) });
		header.Children.Add(new TextBlock { Text = view.Title });

		_manager.Items.Add(new TabItem { Header = header, Content = view });
		view.OnOpened();
	}

	private void CloseViews()
	{
		foreach (var view in Views.ToList())
			view.OnClosed();

		_manager.Items.Clear();
	}

	private Type Resolve(string typeName)
	{
		var type = _viewTypes.FirstOrDefault(t => t.FullName == typeName);
		if (type != null || string.IsNullOrEmpty(typeName) || !typeName.Contains('.'))
			return type;

		var namespaces = typeName.Substring(0, typeName.LastIndexOf('.')).Split('.');
		return _namespaceChanges.FirstOrDefault(c => namespaces.Contains(c.Namespace))?.Type;
	}
}
