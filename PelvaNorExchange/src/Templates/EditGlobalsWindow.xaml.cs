/*
 * Provides a window for editing the global variables, lists and HTTP requests kept in the
 * converter configuration, plus a script tab bound to the API server. It also defines a script
 * subclass that copies script log output into the application log and gives scripts the API server
 * under the name "Converter". The static Instance points to the window from construction until it
 * starts closing. The add and delete handlers treat the DataContext as a PelvaNorConfig, which
 * Window_Initialized sets only after the lists have been refreshed.
 */
using evdaro.Wpf.Extensions;
using PelvaNorExchange.Communication;
using PelvaNorExchange.Templates.PelvaNorLists;
using PelvaNorExchange.Templates.Variables;
using System.Windows;
using System.Windows.Controls;

namespace PelvaNorExchange.Templates;

public partial class EditGlobalsWindow : Window
{
    /// <summary>
    /// Assigned in the constructor and reset to null in Window_Closing, so it refers to the window
    /// while one is open.
    /// </summary>
    public static EditGlobalsWindow Instance { get; set; }
    App App;

    public EditGlobalsWindow()
    {
        Instance = this;
        App = Application.Current as App;
        this.SetTheme();
        // Owning the window to the main window lets CenterOwner place it over the main window.
        Owner = Application.Current.MainWindow;
        WindowStartupLocation = WindowStartupLocation.CenterOwner;

        InitializeComponent();
    }

    private async void Window_Initialized(object sender, EventArgs e)
    {
        // The refresh is awaited before the DataContext is set, so the bindings first see the
        // refreshed lists; until then the DataContext is not set.
        await this.App.ApiServer.RefreshListsAsync();

        DataContext = App.AppHelper.Config.Value.Converter;
        // The script tab binds to the API server rather than to the configuration.
        JintScriptTabItem.DataContext = App.ApiServer;


    }

    private void Button_Variables_Add(object sender, RoutedEventArgs e)
    {
        (DataContext as PelvaNorConfig).GlobalVariables.Add(new GlobalVariable());
    }

    private void Button_Variables_Delete(object sender, RoutedEventArgs e)
    {
        // Each delete button sits in a row whose DataContext is the item that row shows, which is
        // the item removed.
        GlobalVariable glob = (sender as Button).DataContext as GlobalVariable;
        (DataContext as PelvaNorConfig).GlobalVariables.Remove(glob);
    }

    private void Button_PelvaNorList_Add(object sender, RoutedEventArgs e)
    {
        (DataContext as PelvaNorConfig).GlobalPelvaNorLists.Add(new PelvaNorList());
    }

    private void Button_PelvaNorList_Delete(object sender, RoutedEventArgs e)
    {
        PelvaNorList? list = (sender as Button).DataContext as PelvaNorList;
        (DataContext as PelvaNorConfig).GlobalPelvaNorLists.Remove(list);
    }

    private void Button_PelvaNorList_Edit(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
        PelvaNorList? list = (sender as FrameworkElement).DataContext as PelvaNorList;
    }


    private void Button_Requests_Add(object sender, RoutedEventArgs e)
    {
        (DataContext as PelvaNorConfig).GlobalHttpRequests.Add(new GlobalHttpRequest());
    }

    private void Button_Requests_Delete(object sender, RoutedEventArgs e)
    {
        GlobalHttpRequest glob = (sender as Button).DataContext as GlobalHttpRequest;
        (DataContext as PelvaNorConfig).GlobalHttpRequests.Remove(glob);
    }

    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
        Instance = null;
    }
}

public class JintScript : evdaro.Scripting.Jint.JintScript
{
    /// <summary>
    /// The script settings are passed through, with null as the second base argument.
    /// </summary>
    public JintScript(evdaro.Scripting.Jint.JintScriptSettings jintScript) : base(jintScript, null)
    {

    }

    protected override void Log(object obj)
    {
        base.Log(obj);
        App App = Application.Current as App;
        // When Application.Current is not an App, the message still goes to the base log but is
        // not copied.
        if (App is null)
            return;

        App.Log.Log($"Script log: {obj}");
    }

    protected override void SetInititalValues(Jint.Engine engine)
    {
        base.SetInititalValues(engine);
    }

    protected override void OnScriptStarted()
    {
        App App = Application.Current as App;
        // The API server is published to the script as "Converter" before the base start logic
        // runs.
        SetValue("Converter", App.ApiServer);
        base.OnScriptStarted();
    }
}
