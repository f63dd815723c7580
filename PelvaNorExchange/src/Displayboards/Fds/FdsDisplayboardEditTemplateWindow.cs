using PelvaNorExchange.Templates;
using System;
using System.Collections.Generic;
using evdaro.Wpf.Extensions;

namespace PelvaNorExchange.Displayboards.Fds
{
	public partial class FdsDisplayboardEditTemplateWindow : System.Windows.Window
	{
		public FdsMledDisplayboardTemplate FdsMledTemplate { get; set; }

		private readonly FdsMledDisplayboard? fdsMledDisplayboard;

		public FdsDisplayboardEditTemplateWindow(FdsMledDisplayboard fdsMledDisplayboard, FdsMledDisplayboardTemplate template)
		{
			this.fdsMledDisplayboard = fdsMledDisplayboard;
			this.SetTheme();
			this.FdsMledTemplate = template;
			Owner = System.Windows.Application.Current.MainWindow;
			InitializeComponent();
		}
		private void Window_Initialized(object sender, EventArgs e)
		{
		}

		private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
		{
			this.DataContext = this;
		}

		private void btnCancel_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			// DialogResult is true even on Close, because edits were already made directly on the
			// template.
			this.DialogResult = true;
			this.Close();
		}

		private void AddProperty_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			// Numbers the new line one past the highest, for example lines 1 and 3 give line 4.
			// Removing a line does not renumber the others.
			FdsMledDisplayboardLine property = new(fdsMledDisplayboard, FdsMledTemplate.Lines.Select(l => l.LineNumber).DefaultIfEmpty().Max()+1, "");
			FdsMledTemplate.Lines.Add(property);
		}

		private void RemoveProperty_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			var property = (sender as System.Windows.FrameworkElement).DataContext as FdsMledDisplayboardLine;
			this.FdsMledTemplate.Lines.Remove(property);
		}

		private void testRegex_Click(object sender, System.Windows.RoutedEventArgs e)
		{
            // The function reference (the regex functions among them) opens with this window as its owner.
            fdsMledDisplayboard.ScribanContext.ShowDocumentation(this);
		}
	}
}
