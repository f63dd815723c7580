/*
 * Modal dialog for entering a bib and a time. The bib box takes focus on load, and Return there
 * moves focus to the time box. Return in the time box, or Ok, closes the dialog with DialogResult
 * true, while Cancel closes it with false.
 */
using evdaro.Wpf.Extensions;
using System.Windows;
using System.Windows.Input;

namespace PelvaNorExchange.Dialogs
{
    public partial class AddBibTimeDialog : Window
    {
        public AddBibTimeDialog()
        {
            this.SetLanguage();
            this.SetTheme();
            InitializeComponent();
        }

        void BibTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            BibTextBox.Focus();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            base.DialogResult = true;
            this.Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            base.DialogResult = false;
            this.Close();
        }

        private void TimeTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                base.DialogResult = true;
                this.Close();
            }
        }

        private void BibTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                this.TimeTextBox.Focus();
        }
    }
}
