/*
 * Starts the WPF application and supplies the wait overlay used while work runs. Startup runs in a
 * fixed order: it installs an exception handler and an assembly resolver, stops if another
 * instance is running, then shows a splash screen. Next it finds the timing types, loads the two
 * JSON files with converters and text migrations, and applies the saved locale and theme. After
 * opening two logs it creates the shared services and shows the main window. ShowWait and HideWait
 * switch the wait panel on that window.
 */
using evdaro.Communication.AlgeTimyUsb;
using evdaro.Communication.Timing;
using evdaro.Communication.Timing.Alge;
using evdaro.EntityFramework;
using evdaro.Extensions;
using evdaro.Wpf.Extensions;
using PelvaNorExchange.Communication;
using PelvaNorExchange.EntityFramework;
using PelvaNorExchange.Templates;
using PelvaNorExchange.Views;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;

namespace PelvaNorExchange
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : System.Windows.Application
	{
		internal System.Windows.SplashScreen SplashScreen;
		public List<Type> RegisteredTimingSettingsTypes { get; private set; }
		public List<Type> RegisteredTimingTypes { get; private set; }
		internal evdaro.Wpf.Application.ApplicationHelper<Settings, Config> AppHelper = null;
		internal evdaro.Logging.Logging Log { get; set; } = null;
		internal evdaro.Logging.Logging ApiLog = null;
		internal Communication.PelvaNor ApiServer = null;
		internal Licensing.VirtualLicenseManager License = null;
		internal DockingPanel Docking = null;
		internal RabbitMq RabbitMq = null;
		internal Tcp TcpServer = null;
		public KeyboardBindings CommandBindings { get; set; }
		internal SlimDatabaseContextLoader<DatabaseContext> DbLoader = null;
		/// <summary>
		/// The commands views bind through the application: Res.Command.OpenOutputFile opens the file
		/// given as its parameter.
		/// </summary>
		public object Res { get; } = new { Command = new { OpenOutputFile = new evdaro.Wpf.Commands.RelayCommand( filename => ( filename as string )?.StartProcess() ) } };

		protected override async void OnStartup( StartupEventArgs e )
		{
			this.AttachExceptionHandler();
			// The resolver is attached before the timing types are scanned below, so assemblies
			// that AlgeTimyUsb can resolve are found when those types load.
			AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
			{
				return AlgeTimyUsb.ResolveAssembly( sender, args );
			};

			// When this is not the only instance, startup returns before any splash, settings or
			// window is created.
			if( this.EnsureIsSingleInstance() == false )
			{
				return;
			}

			SplashScreen = new System.Windows.SplashScreen( "Resources/logo.png" );
			SplashScreen.Show( false );

			// Registers the legacy code-page encodings, which .NET does not provide by default, so
			// later code can use them.
			Encoding.RegisterProvider( CodePagesEncodingProvider.Instance );

			// These type lists feed JsonTimingSettingsConverter, so they must exist before
			// AppHelper reads the settings.
			RegisteredTimingSettingsTypes = ITimingSettings.GetAllTimingSettingsTypes( typeof( evdaro.Communication.Timing.TimingSettings ).Assembly, typeof( AlgeTimyUsbTimingSettings ).Assembly );
			RegisteredTimingTypes = ITiming.GetAllTimingTypes( typeof( evdaro.Communication.Timing.Timing ).Assembly, typeof( AlgeTimyUsb ).Assembly );

			AppHelper = new evdaro.Wpf.Application.ApplicationHelper<Settings, Config>( "Settings.json", "Config.json", e.Args, null, [
				new ScribanScriptJsonConverter(),
				new evdaro.Communication.Timing.JsonTimingSettingsConverter( RegisteredTimingSettingsTypes ),
				new evdaro.Communication.Display.JsonDisplaySettingsConverter(),
				new evdaro.Settings.CustomJsonConverter<PelvaNorExchange.Displayboards.DisplayboardSettings>( [typeof( PelvaNorExchange.Displayboards.Fds.FdsMledDisplayboardSettings ), typeof( PelvaNorExchange.Displayboards.AlgeTiming.AlgeDlineDisplayboardSettings ), typeof( PelvaNorExchange.Displayboards.Screens.ScreensDisplayboardSettings ), typeof( PelvaNorExchange.Displayboards.Custom.CustomDisplayboardSettings )] ),
			],
			( filename ) =>
			{
				// migrate
				string json = File.ReadAllText( filename );
				// Plain text replacement matches only this exact spacing and key order; a color
				// object written any other way is left as it is.
				json = json.Replace( """
				{ "B": 0, "G": 120, "R": 0 }
				""", """
				"#FF008000"
				""" );
				// The quotes are part of the match, so a key or a string value equal to this name
				// is renamed, but longer names that contain it are not.
				json = json.Replace( """
				"StartListDirectory"
				""", """
				"ValueDirectory"
				""" );


				// The file is written back even when no replacement matched.
				File.WriteAllText( filename, json );
			},
			( filename ) =>
			{
				// migrate
				string json = File.ReadAllText( filename );
				// The old comparison names become their operators: "leq" "<=", "geq" ">=", "neq" "<>".
				json = json.Replace( """
				"leq"
				""", """
				"<="
				""" );
				json = json.Replace( """
				"geq"
				""", """
				">="
				""" );
				json = json.Replace( """
				"neq"
				""", """
				"<>"
				""" );


				// As above, any quoted value that equals one of these names is rewritten too, not
				// just comparison fields.
				File.WriteAllText( filename, json );
			} );

			// Reads AppHelper.Settings, so it must follow the helper's construction.
			this.SetLanguage( AppHelper.Settings.Value.Locale );

			Log = await AppHelper.GetLoggingAsync( "execution.log" );
			ApiLog = await AppHelper.GetLoggingAsync( "api.log" );


			// Only a first argument ending in "json", in any case, is kept: "Race.JSON" stays,
			// while "race.txt" becomes null.
			var fileName = e.Args.FirstOrDefault();
			if( fileName != null && !fileName.EndsWith( "json", StringComparison.CurrentCultureIgnoreCase ) )
			{
				fileName = null;
			}

			this.SetTheme( AppHelper.Settings.Value.Theme );

			this.CommandBindings = new PelvaNorExchange.Views.KeyboardBindings();

			RabbitMq = new RabbitMq();
			DbLoader = new SlimDatabaseContextLoader<DatabaseContext>();
			License = new Licensing.VirtualLicenseManager();
			this.MainWindow = new MainWindow();

			this.MainWindow.Show();
			base.OnStartup( e );
		}

		/// <summary>
		/// Does nothing unless MainWindow is this app's MainWindow; a null title shows empty text.
		/// </summary>
		public void ShowWait( string title = null )
		{
			if( MainWindow is not MainWindow window )
				return;
			window.BusyIndicator.IsBusy = true;
			window.WaitTextBlock.Text = title ?? "";
			window.WaitPanel.Visibility = Visibility.Visible;
			window.WaitPanel.Focus();
		}

		/// <summary>
		/// Leaves the wait text in place; the next ShowWait overwrites it.
		/// </summary>
		public void HideWait()
		{
			if( MainWindow is not MainWindow window )
				return;

			window.WaitPanel.Visibility = Visibility.Collapsed;
			window.BusyIndicator.IsBusy = false;
		}

		protected override async void OnExit( ExitEventArgs e )
		{
			base.OnExit( e );
		}
	}
}
