/*
 * Window for editing a ScribanScript. The script is the DataContext, so the XAML bindings edit the
 * same object the caller passed in, and OK closes the window with DialogResult true.
 */
using System;
using System.Windows;
using evdaro.Wpf.Extensions;

namespace PelvaNorExchange.Templates {
    /// <summary>
    /// Interaction logic for ScribanEditTemplateWindow.xaml
    /// </summary>
    public partial class ScribanEditTemplateWindow : Window {
        public ScribanEditTemplateWindow(ScribanScript scribanScript) {
            this.SetTheme();
            this.Owner = (Application.Current as App)!.MainWindow;
            DataContext = scribanScript;
            InitializeComponent();
        }

        private void Window_Initialized(object sender, EventArgs e) {
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
        }

        private void OKButton_Click(object sender, RoutedEventArgs e) {
            // DialogResult can only be set on a window opened with ShowDialog, which is how
            // ScribanSyntaxEditorUserControl opens it.
            this.DialogResult = true;
            this.Close();
        }
    }
}
