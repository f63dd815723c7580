using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using evdaro.Wpf.Docking;

namespace PelvaNorExchange.Views
{
    /// <summary>
    /// Docking view of the program's execution log (Logs/execution.log in the documents folder):
    /// read when the view opens and on Refresh.
    /// </summary>
    public partial class LogView : UserControl, IDockingView
    {
        public LogView()
        {
            InitializeComponent();
        }

        public string Title => "Log";

        public ImageSource? Icon => null;

        public void OnOpened()
        {
            LoadLog();
        }

        public void OnClosed()
        {
        }

        private void RefreshButton_Click(object sender, RoutedEventArgs e)
        {
            LoadLog();
        }

        private void LoadLog()
        {
            var app = Application.Current as App;
            var filename = app.AppHelper.GetFilename(app.AppHelper.GetDocumentsFilename("Logs"), "execution.log");
            if (!File.Exists(filename))
                return;

            // The log is appended to while the program runs: read it without locking it.
            using var stream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            using var reader = new StreamReader(stream);
            LogTextBox.Text = reader.ReadToEnd();
            LogTextBox.ScrollToEnd();
        }
    }
}
