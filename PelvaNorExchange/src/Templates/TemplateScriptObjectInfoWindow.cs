/*
 * Window listing the functions and variables of a ScribanContext. The lists are read on
 * construction and again on each button click. Double-clicking a function shows its documentation
 * summary in a message box.
 */
using evdaro.Scriban;
using evdaro.Wpf.Extensions;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

// ReSharper disable ParameterHidesMember

namespace PelvaNorExchange.Templates {
    /// <summary>
    /// Interaction logic for TemplateScriptObjectInfoWindow.xaml
    /// </summary>
    public partial class TemplateScriptObjectInfoWindow : Window {
        private ScribanContext _scribanContext;

        public TemplateScriptObjectInfoWindow(ScribanContext scribanContext) {
            this.SetTheme();
            _scribanContext = scribanContext;

            InitializeComponent();
            Update();
        }

        /// <summary>
        /// Functions and Variables raise no change notification, so DataContext is cleared and set
        /// again to make every binding read the new lists.
        /// </summary>
        private void Update() {
            Functions = _scribanContext.GetFunctionInformation();
            Variables = _scribanContext.GetVariableInformation();

            DataContext = null;
            DataContext = this;
        }

        public List<ScribanFunctionInformation> Functions { get; set; }
        public List<ScribanVariableInformation> Variables { get; set; }

        private void Button_Click(object sender, RoutedEventArgs e) {
            Update();
        }

        private void ListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            // Only ScribanFunctionInformation items react; double-clicking a variable entry shows
            // nothing.
            if ((sender as System.Windows.Controls.ListBox)?.SelectedItem is ScribanFunctionInformation functionInformation) {
                MessageBox.Show(functionInformation.Method.GetDocumentationSummary());
            }
        }
    }
}
