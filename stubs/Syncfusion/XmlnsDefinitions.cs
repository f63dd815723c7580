// Stand-in for the Syncfusion WPF controls (not served): the XAML namespace the program's XAML
// files use, mapped to the stand-in's CLR namespaces.
using System.Windows.Markup;

[assembly: XmlnsDefinition( "http://schemas.syncfusion.com/wpf", "Syncfusion.Windows.Shared" )]
[assembly: XmlnsDefinition( "http://schemas.syncfusion.com/wpf", "Syncfusion.Windows.Tools.Controls" )]
[assembly: XmlnsDefinition( "http://schemas.syncfusion.com/wpf", "Syncfusion.UI.Xaml.Grid" )]
[assembly: XmlnsDefinition( "http://schemas.syncfusion.com/wpf", "Syncfusion.Windows.Edit" )]
