/*
 * Settings panel for time trials, working on the displayboard bound as DataContext of the sender.
 * Two browse buttons pick the passing and the announcement timing points the same way: keep an
 * enclosing popup open, show the picker seeded with the current name, store the result, then let
 * the popup close again. Typing a bib and pressing Enter fetches that bib's passing with templates
 * from the app's API server and adds it to the board.
 */
using evdaro.Wpf.Extensions;
using PelvaNorExchange.Communication;
using PelvaNorExchange.Dialogs;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelvaNorExchange.Displayboards
{
    public partial class TimeTrialModeSettingsUserControl : UserControl
    {
        public TimeTrialModeSettingsUserControl()
        {
            InitializeComponent();
        }

        private async void btnBrowsePelvaNorTimingPoint_Click(object sender, RoutedEventArgs e)
        {
            var popup = this.FindVisualParent<System.Windows.Controls.Primitives.Popup>();
            if (popup != null)
                popup.StaysOpen = true;
            var displayboard = (sender as FrameworkElement).DataContext as Displayboard;
            var baseSettings = displayboard.BaseSettings;
            var name = await SelectTimingPointDialog.ShowWeb(displayboard.BaseSettings.PelvaNorTimingPointName);
            baseSettings.PelvaNorTimingPointName = name;
            if (popup != null)
                popup.StaysOpen = false;
        }

        /// <summary>
        /// Picks the announcement timing point.
        /// </summary>
        private async void btnBrowsePelvaNorAnnouncementTimingPoint_Click(object sender, RoutedEventArgs e)
        {
            var popup = this.FindVisualParent<System.Windows.Controls.Primitives.Popup>();
            if (popup != null)
                popup.StaysOpen = true;
            var displayboard = (sender as FrameworkElement).DataContext as Displayboard;
            var baseSettings = displayboard.BaseSettings;
            var name = await SelectTimingPointDialog.ShowWeb(displayboard.BaseSettings.PelvaNorAnnoucementTimingPointName);
            baseSettings.PelvaNorAnnoucementTimingPointName = name;
            if (popup != null)
                popup.StaysOpen = false;
        }
        private async void txtTimeTrialBib_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Enter)
                return;
            var displayboard = (sender as FrameworkElement).DataContext as Displayboard;
            var tb = sender as TextBox;
            // Non-numeric input is selected for retyping and nothing is fetched.
            if (!int.TryParse(tb.Text, out var bib))
            {
                tb.SelectAll();
                return;
            }
            // A bib already waiting in NextForPassings is not requested or added again.
            if (displayboard.NextForPassings.FirstOrDefault(p => p.Bib == bib) != null)
            {
                tb.SelectAll();
                return;
            }

            // The request carries the current time and the announcement timing point, not the
            // passing timing point.
            var passing = new ExporterPassing()
            {
                ReceivedAt = DateTimeOffset.Now,
                TimingPointName = displayboard.BaseSettings.PelvaNorAnnoucementTimingPointName,
                Bib = bib
            };
            var passingWithTemplates = await (App.Current as App).ApiServer.GetPassingWithTemplatesAsync(passing);
            // A null reply adds nothing; in every case that reaches here the text is selected so
            // the next bib typed replaces it.
            if (passingWithTemplates != null)
                displayboard.AddPassing(passingWithTemplates);
            tb.SelectAll();

        }
    }
}
