/*
 * Sets up the application's docked tool windows on a Syncfusion DockingManager. The constructor
 * takes the running App and registers one namespace change tied to BulkSenderView. Show then hands
 * the base panel the window layout filename from the app helper together with the seven view types
 * the panel may host.
 */
using evdaro.Extensions;
using evdaro.Wpf.Application;
using evdaro.Wpf.CommandBindings;
using evdaro.Wpf.Docking;
using PelvaNorExchange.BulkSending;
using PelvaNorExchange.Displayboards;
using PelvaNorExchange.Localization;
using PelvaNorExchange.TriggeredActions;
using PelvaNorExchange.Views;
using System.Text.Json;
using Resources = PelvaNorExchange.Localization.Strings;


namespace PelvaNorExchange
{
    class DockingPanel : evdaro.Wpf.Docking.DockingPanel
    {
        private App app;

        public DockingPanel(Syncfusion.Windows.Tools.Controls.DockingManager manager)
            : base(manager)
        {
            // The cast yields null when the current WPF application is not an App, and Show
            // dereferences app without a check, so an App instance must be running.
            app = System.Windows.Application.Current as App;
            this.SetNamespaceChanges(new NamespaceChange[]
            {
                new(nameof(PelvaNorExchange.BulkSending),typeof(BulkSenderView))
            });
        }

        public override void Show()
        {
            // The first argument is the saved layout file path; the list names every view type the
            // base panel is given for this layout.
            base.Show(app.AppHelper.GetWindowLayoutFilename(), [
                typeof(LogView),
                typeof(PhotofinishSyncView),
                typeof(ImpulsesView),
                typeof(ListExportsView),
                typeof(BulkSenderView),
                typeof(DisplayBoardView),
                typeof(TriggersView)
            ]);
        }

    }
}
