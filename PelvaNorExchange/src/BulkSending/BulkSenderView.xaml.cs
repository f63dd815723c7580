/*
 * A docking panel for managing bulk-sending templates and their queued items, all held by the bulk
 * sender of the app's API server. OnOpened captures the App, exposes its ApiServer as Converter,
 * binds the view to itself and toggles the debug and demo panels. Every handler goes through _app
 * or Converter, so OnOpened must run before any of them. Template handlers add, duplicate or
 * remove templates and then select the result in the template grid. Item handlers find their
 * template through the clicked element's DataContext or reach the item grid through the context
 * menu's PlacementTarget. Longer work is wrapped in RunAsync with the triggering element.
 */
using evdaro.Extensions;
using evdaro.Wpf.Docking;
using PelvaNorExchange.Communication;
using PelvaNorExchange.Licensing;
using System;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using evdaro.Wpf.Extensions;
using Syncfusion.UI.Xaml.Grid;
using evdaro.PelvaNor.WebServer.Event;
using System.Linq;
using PelvaNorExchange.Localization;
using Button = System.Windows.Controls.Button;

namespace PelvaNorExchange.BulkSending
{
    public partial class BulkSenderView : UserControl, IDockingView
    {
        /// <summary>
        /// Stays null until OnOpened runs.
        /// </summary>
        private App _app;
        public Communication.PelvaNor Converter { get; private set; }

        public string Title => Strings.Sender;
        public ImageSource Icon => null;

        public BulkSenderView()
        {
            InitializeComponent();
        }

        public async void OnOpened()
        {
            _app = Application.Current as App;

            // Converter and _app.ApiServer are the same object, so the handlers below use either
            // one to reach BulkSender.
            Converter = _app.ApiServer;
            // Binding to the view itself lets the XAML reach Converter and the other view
            // properties.
            DataContext = this;

            DebugPanel.Visibility = System.Diagnostics.Debugger.IsAttached ? Visibility.Visible : Visibility.Collapsed;

            // The demo panel shows only when the license lacks the PassingsSending feature.
            DemoPanel.Visibility = !_app.License.IsFeatureEnabled(LicensesFeatures.PassingsSending) ? Visibility.Visible : Visibility.Collapsed;
        }

        public void OnClosed()
        {
        }

        void ShowConfigDialog(object sender, RoutedEventArgs e)
        {
            _app.ApiServer.BulkSender.Settings.ShowSettingsWindow();
        }

        async void BulkSenderView_Initialized(object sender, EventArgs e)
        {
        }

        void OpenMenu(object sender, RoutedEventArgs e)
        {
            (sender as Button).OpenContextMenu(null);
        }

        void AddHttpPostTemplate(object sender, RoutedEventArgs e)
        {
            // POST and PUT templates are both HttpPostTemplate instances and differ only in
            // Method.
            var template = new HttpPostTemplate(_app.ApiServer.BulkSender) { Method = "POST" };

            _app.ApiServer.BulkSender.Add(template);

            TemplatesDataGrid.SelectedItem = template;
        }

        void AddHttpPutTemplate(object sender, RoutedEventArgs e)
        {
            var template = new HttpPostTemplate(_app.ApiServer.BulkSender) { Method = "PUT" };

            _app.ApiServer.BulkSender.Add(template);

            TemplatesDataGrid.SelectedItem = template;
        }

        void RemoveTemplateMenuItem_Tap(object sender, RoutedEventArgs e)
        {
            // The selection is copied first, so removing templates during the loop does not change
            // the collection being enumerated.
            foreach (var o in TemplatesDataGrid.SelectedItems.Cast<BaseTemplate>().ToList())
            {
                _app.ApiServer.BulkSender.Templates.Remove(o);
            }
        }

        void DuplicateTemplateMenuItem_Tap(object sender, RoutedEventArgs e)
        {
            // This runs only when the selected item is a BaseTemplate. With no selection or
            // another item type, the handler does nothing.
            if (TemplatesDataGrid.SelectedItem is not BaseTemplate template) return;

            var clone = template.Clone();

            Converter.BulkSender.Add(clone);

            TemplatesDataGrid.SelectedItem = clone;
        }

        async void RefreshTemplate_Click(object sender, RoutedEventArgs e)
        {
            // The clicked element's DataContext is the template row it sits in.
            await (((sender as FrameworkElement).DataContext as BaseTemplate).RefreshAsync()).RunAsync(sender as FrameworkElement);
        }

        async void ResetAllCheckFields(object sender, RoutedEventArgs e)
        {
            var template = (sender as FrameworkElement).DataContext as BaseTemplate;
            var items = ((sender as FrameworkElement).DataContext as BaseTemplate).Items;

            await Task.Run(async () =>
            {
                // Builds one (Bib, CheckField, false) tuple per item. For example, three items
                // with bibs 5, 7 and 9 give three updates that all clear the template's check
                // field.
                var fields = items.ToList().Select(i => (i.Bib, template.CheckField, (object)false)).ToList();

                var client = await _app.ApiServer.GetEventClientAsync(false);
                await client.SetFieldsAsync(fields);

                // Local flags are cleared only after SetFieldsAsync returns. If the server call
                // throws, the items keep their old values.
                foreach (var item in items.ToList())
                {
                    item.CheckFieldValue = false;
                }
            }).RunAsync(sender as FrameworkElement);
        }

        async void SendAllItems(object sender, RoutedEventArgs e)
        {
            await (((sender as FrameworkElement).DataContext as BaseTemplate).SendAllItems()).RunAsync(sender as FrameworkElement);
        }

        async void SendSelectedItems(object sender, RoutedEventArgs e)
        {
            // The menu's PlacementTarget is the item grid that opened it. Its selection is copied
            // before the background task starts.
            var items = ((((sender as MenuItem).Parent as ContextMenu).PlacementTarget) as SfDataGrid).SelectedItems.Cast<BaseSendingItem>().ToList();

            await Task.Run(async () =>
            {
                foreach (var i in items)
                {
                    // Items are sent one after another, and each send is awaited before the next
                    // one starts.
                    await i.SendAsync();
                }
            }).RunAsync(sender as MenuItem);
        }

        void RemoveItemsMenuItem_Tap(object sender, RoutedEventArgs e)
        {
            foreach (var o in ((((sender as MenuItem).Parent as ContextMenu).PlacementTarget) as SfDataGrid).SelectedItems.Cast<BaseSendingItem>().ToList())
            {
                // Each item is removed through its own Template reference.
                o.Template.Items.Remove(o);
            }
        }

        void EmulateNewPassing_Click(object sender, RoutedEventArgs e)
        {
            var template = (sender as FrameworkElement).DataContext as BaseTemplate;

            var random = new Random();

            var count = 0;
            // Holding Left Shift while clicking emulates 200 passings instead of one.
            while (count < (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftShift) ? 200 : 1))
            {
                var passing = new ExporterPassing()
                {
                    ReceivedAt = DateTimeOffset.Now,
                    TimingPointName = template.TimingPointName,

                    Bib = RandomExtensions.Get(1, 3)
                };

                // The fake passing is fed in through the same OnPassingReceived entry point used
                // for received passings.
                Converter.OnPassingReceived(passing);

                count++;
            }
        }
    }
}
