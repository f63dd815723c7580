/*
 * Code-behind for the new-raw-data trigger editor. Its button asks for a contest, starting from
 * the bound trigger's ContestId, and stores the chosen one there.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelvaNorExchange.TriggeredActions
{
    /// <summary>
    /// Interaction logic for NewRawDataTriggerUserControl.xaml
    /// </summary>
    public partial class NewRawDataTriggerUserControl : UserControl
    {
        public NewRawDataTriggerUserControl()
        {
            InitializeComponent();
        }

        private async void Button_Click(object sender, RoutedEventArgs e)
        {
            var entity = DataContext as NewRawDataTriggerEntity;
            // The dialog's result replaces ContestId, and the setter notifies bindings.
            entity.ContestId = await Dialogs.SelectContestDialog.ShowAsync(entity.ContestId);
        }
    }
}
