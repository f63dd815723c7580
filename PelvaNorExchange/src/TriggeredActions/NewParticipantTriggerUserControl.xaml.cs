/*
 * Code-behind for the new-competitor trigger editor. Its button asks for a contest, starting from
 * the bound trigger's ContestId, and stores the chosen one there.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelvaNorExchange.TriggeredActions
{
    /// <summary>
    /// Interaction logic for NewParticipantTriggerUserControl.xaml
    /// </summary>
    public partial class NewParticipantTriggerUserControl : UserControl
    {
        public NewParticipantTriggerUserControl()
        {
            InitializeComponent();
        }

        private async void Button_Click(object sender, RoutedEventArgs e)
        {
            var entity = DataContext as NewCompetitorTriggerEntity;
            // Setting ContestId also raises a change for DisplayInfo.
            entity.ContestId = await Dialogs.SelectContestDialog.ShowAsync(entity.ContestId);
        }
    }
}
