/*
 * Handles the activate and deactivate buttons of a licensing control whose DataContext is expected
 * to be an Activator. Each click runs the activator call through TaskExtensions.RunAsync, passing
 * callbacks that disable the clicked button before the call and re-enable it afterwards. The
 * result is shown in a message box whose text is extended according to the ActivationMessages
 * value. Deactivation also refreshes the key code text box from its binding once it completes.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using evdaro.Extensions;
using evdaro.Licensing.Activation;
using Activator = evdaro.Licensing.Activation.Activator;
using evdaro.Wpf.Extensions;

namespace evdaro.Licensing.Wpf.UserControls;

internal partial class ActivationUserControl : UserControl
{
	public ActivationUserControl()
	{
		InitializeComponent();
	}

	private async void ActivateButton_Click(object sender, RoutedEventArgs e)
	{
		// When the DataContext is not an Activator, the click does nothing.
		if (this.DataContext is not Activator activation)
			return;

		// The enclosing window is found by walking up the visual tree so the result boxes can use
		// it as their owner.
		var window = this.FindVisualParent<Window>();

		await
			evdaro.Extensions.TaskExtensions
				.RunAsync(async () =>
				{
					var ar = await activation.ActivateAsync(true);

					if (ar.IsSuccess)
					{
						var m = $"Activation: {ar.Message}";

						// Only these two success messages get extra text; any other success shows
						// the message alone.
						if (ar.Message == ActivationMessages.Activated_NewActivation)
						{
							m += " Enjoy your license.";
						}
						else if (ar.Message == ActivationMessages.Activated_DeactivatedAnotherMachine)
						{
							m += $" Another machine: {ar.OtherMachineId}.";
						}

						System.Windows.MessageBox.Show(window, m, "License Activation", MessageBoxButton.OK, MessageBoxImage.Information);
					}
					else
					{
						var m = $"Activation Failed: {ar.Message}";

						if (ar.Message == ActivationMessages.KeyCodeNotFound)
						{
							m += $" [{activation.Settings.KeyCode}]. Please make sure you entered the correct key.";
						}
						else if (ar.Message == ActivationMessages.Failed_LicenseExpired)
						{
							m += $" Please contact support to get a new license key.";
						}
						else if (ar.Message == ActivationMessages.Failed_LicenseRevoked)
						{
							m += $" Reason: {ar.RevocationReason}.";
						}
						else if (ar.Message == ActivationMessages.Failed_TooManyActivations)
						{
							// TotalHours prints the duration in hours, so a two-day
							// MaxActivationDuration appears as 48.
							m += $" License is already activated on another machine.\r\nMachineId: {ar.OtherMachineId}.\r\nThe unused activation will be released if not used within {Activator.MaxActivationDuration.TotalHours} hours.";
						}
						else if (ar.Message == ActivationMessages.HttpException)
						{
							// The null-forgiving operator assumes an HttpException result always
							// carries its Exception.
							m += $" Failed to activate license. Error: {ar.Exception!.Message}. Please try again later.";
						}

						System.Windows.MessageBox.Show(window, m, "License Activation", MessageBoxButton.OK, MessageBoxImage.Warning);
					}
				},
				() => (sender as Button)!.IsEnabled = false,
				() => (sender as Button)!.IsEnabled = true);
	}

	private async void DeactivateButton_Click(object sender, RoutedEventArgs e)
	{
		if (this.DataContext is not Activator activation)
			return;

		await
			evdaro.Extensions.TaskExtensions
				.RunAsync(async () =>
				{
					var ar = await activation.DeactivateAsync(true);

					if (ar.IsSuccess)
					{
						// Unlike the activation boxes, these are shown without an owner window.
						System.Windows.MessageBox.Show($"Deactivation: {ar.Message}", "License Deactivation", MessageBoxButton.OK, MessageBoxImage.Information);
					}
					else
					{
						System.Windows.MessageBox.Show($"Deactivation Failed: {ar.Message}", "License Deactivation", MessageBoxButton.OK, MessageBoxImage.Warning);
					}
				},
				() => (sender as Button)!.IsEnabled = false,
				() => (sender as Button)!.IsEnabled = true);

		// Runs after RunAsync has finished and re-enabled the button; UpdateTarget copies the
		// bound source value back into the text box, replacing anything typed there.
		KeyCodeTextBox.GetBindingExpression(TextBox.TextProperty).UpdateTarget();
	}
}
