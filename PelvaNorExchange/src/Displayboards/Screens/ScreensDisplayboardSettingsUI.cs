/*
 * Two WPF dialogs that edit screens displayboard templates in place. Each window is its own
 * DataContext, set on Loaded, and adds or removes properties on the template's live
 * ObservableCollection. Edits therefore show at once and stay when the window is closed. The
 * passing window also chooses which global list feeds the scrolling passings and writes its name
 * into the displayboard settings.
 */
using evdaro.Wpf.Extensions;
using PelvaNorExchange.Templates.PelvaNorLists;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PelvaNorExchange.Templates;

namespace PelvaNorExchange.Displayboards.Screens
{
	public partial class ScreensDisplayboardEditPassingTemplateWindow : Window
	{
		public ScreensDisplayboardPassingTemplate PassingTemplate { get; set; } 
		public ScreensDisplayboardSettings Settings { get; }
		
		private readonly ScreensDisplayboard displayboard;

		/// <summary>
		/// GlobalPelvaNorLists is set before InitializeComponent because the combo box binds to
		/// it through the window.
		/// </summary>
		public ScreensDisplayboardEditPassingTemplateWindow(ScreensDisplayboard displayboard, ScreensDisplayboardPassingTemplate templates)
		{
			this.displayboard = displayboard;
			this.SetTheme();
			this.PassingTemplate = templates;
			this.Settings = displayboard.Settings;
			// The lists come from the application config, so the combo box offers the same global
			// lists that the converter holds.
			this.GlobalPelvaNorLists = (System.Windows.Application.Current as App).AppHelper.Config.Value.Converter.GlobalPelvaNorLists;
			Owner = System.Windows.Application.Current.MainWindow;
			InitializeComponent();
		}

		public ObservableCollection<PelvaNorList> GlobalPelvaNorLists { get; set; }

		private void Window_Initialized(object sender, EventArgs e)
		{
			// Matches the saved list by name. With no match, FirstOrDefault gives null and nothing
			// is selected. With a match, SelectionChanged fires and writes the same name back.
			PelvaNorListNameComboBox.SelectedItem = GlobalPelvaNorLists.FirstOrDefault(l => l.Name == this.Settings.ScrollPassingsPelvaNorList);
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			this.DataContext = this;
		}

		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			// Cancel only closes; changes already made to the shared property collection are not
			// undone.
			this.Close();
		}

		private void AddProperty_Click(object sender, RoutedEventArgs e)
		{
            // The new row starts with placeholder element and property names and an empty script
            // compiled against this displayboard.
            ScreensDisplayboardProperty property = new(displayboard, "ElementName", "PropertyName", "");
			this.PassingTemplate.Properties.Add(property);
		}

		private void RemoveProperty_Click(object sender, RoutedEventArgs e)
		{
			// The clicked button's DataContext is the row it sits in. If it is not a property,
			// Remove gets null, finds nothing and leaves the list unchanged.
			var property = (sender as FrameworkElement)?.DataContext as ScreensDisplayboardProperty;
			this.PassingTemplate.Properties.Remove(property);
		}

		private void PelvaNorListNameComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var pelvaNorList = PelvaNorListNameComboBox.SelectedItem as PelvaNorList;

            // Clearing the selection stores an empty string, not null.
            Settings.ScrollPassingsPelvaNorList = pelvaNorList?.Name ?? "";
		}
	}

	public partial class ScreensDisplayboardEditTemplateWindow : Window
	{
		public ScreensDisplayboardTemplate DisplayboardTemplate { get; set; }

		private readonly ScreensDisplayboard displayboard;

		public ScreensDisplayboardEditTemplateWindow(ScreensDisplayboard displayboard, ScreensDisplayboardTemplate templates)
		{
			this.displayboard = displayboard;
			this.SetTheme();
			this.DisplayboardTemplate = templates;
			Owner = System.Windows.Application.Current.MainWindow;
			InitializeComponent();
		}
		private void Window_Initialized(object sender, EventArgs e)
		{
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			this.DataContext = this;
		}

		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void AddProperty_Click(object sender, RoutedEventArgs e)
		{
            ScreensDisplayboardProperty property = new(displayboard, "ElementName", "PropertyName", "");
			DisplayboardTemplate.Properties.Add(property);
		}

		private void RemoveProperty_Click(object sender, RoutedEventArgs e)
		{
			var property = (sender as FrameworkElement)?.DataContext as ScreensDisplayboardProperty;
			this.DisplayboardTemplate.Properties.Remove(property);
		}
	}
}
