using System.Windows;
using System.Windows.Controls;
using evdaro.Extensions;
using evdaro.Licensing.Xml;

namespace evdaro.Licensing.Wpf.UserControls;

/// <summary>
/// Interaction logic for XmlFileUserControl.xaml
/// </summary>
internal partial class XmlFileUserControl : UserControl
{
    public XmlFileUserControl() => InitializeComponent();

    /// <summary>
    /// The license is taken from the clicked element's own DataContext, so it works for item
    /// templates. A non-XmlLicense context is ignored.
    /// </summary>
    private void OnSelectButtonClick (object sender, RoutedEventArgs e)
    {
        //  get the license this dialog is referring to
        if (((FrameworkElement) sender).DataContext is not XmlLicense license) return;

        //  ask OS to open explorer with that file selected
        license.Filename.OpenExplorerWithFileSelected();
    }
}
