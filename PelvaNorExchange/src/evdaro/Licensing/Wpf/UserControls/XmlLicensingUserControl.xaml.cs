using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using evdaro.Extensions;
using evdaro.Licensing.Xml;

namespace evdaro.Licensing.Wpf.UserControls;

/// <summary>
/// Control that displays the current licensing information for the XML file licensing.
/// </summary>
internal partial class XmlLicensingUserControl : UserControl
{
    public XmlLicensingUserControl() => InitializeComponent();
    
    /// <summary>
    /// This uses the button's DataContext rather than the control's, so each listed license opens
    /// its own file.
    /// </summary>
    private void OnSelectButtonClick(object sender, RoutedEventArgs e)
    {
        //  get the license this dialog is referring to
        if (((FrameworkElement) sender).DataContext is not XmlLicense license) return;

        //  ask OS to open explorer with that file selected
        license.Filename.OpenExplorerWithFileSelected();
    }

    /// <summary>
    /// Opens the folder of the entry assembly, which is the program folder. The null-forgiving
    /// operators assume an entry assembly with a file location.
    /// </summary>
    private void OnOpenFolderButtonClick(object o, RoutedEventArgs routedEventArgs)
    {
        //  get the application folder
        string folder = Path.GetDirectoryName(Assembly.GetEntryAssembly()!.Location)!;

        //  ask OS to open this folder
        folder.OpenExplorerWithFolder();
    }
}
