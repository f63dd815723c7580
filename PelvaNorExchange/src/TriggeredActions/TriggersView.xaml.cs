/*
 * Shows a docked view of the triggered-action entities held by the API server's Triggers. Its
 * handlers add and remove entities, attach triggers and actions to the selected entity, and write
 * or remove log entries. App and Converter are assigned in OnOpened rather than in the
 * constructor, so any handler that uses App depends on OnOpened having run first. Each trigger or
 * action created here gets a TriggeredAction back-reference to its parent, and the delete handlers
 * use that reference to find the collection to remove it from.
 */
using evdaro.Logging;
using evdaro.Wpf.Controls;
using evdaro.Wpf.Docking;
using evdaro.Wpf.Extensions;
using PelvaNorExchange.Communication;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Syncfusion.UI.Xaml.Grid;

namespace PelvaNorExchange.TriggeredActions;

/// <summary>
/// Interaction logic for TriggersView.xaml
/// </summary>
public partial class TriggersView : UserControl, IDockingView
{
    /// <summary>
    /// Assigned in OnOpened; it is null before then.
    /// </summary>
    App App;

    public Communication.PelvaNor Converter { get; private set; }

    /// <summary>
    /// Title and Icon are what the docking host reads through IDockingView.
    /// </summary>
    public string Title => Localization.Strings.Triggers;

    public ImageSource? Icon => null;

    public TriggersView()
    {
        InitializeComponent();
    }


    public async void OnOpened()
    {
        App = Application.Current as App;
        Converter = App.ApiServer;
        // The view is its own DataContext, so XAML bindings reach the entities through Converter.
        DataContext = this;


        // The debug panel appears only when a debugger is attached at the moment the view opens.
        DebugPanel.Visibility = System.Diagnostics.Debugger.IsAttached ? Visibility.Visible : Visibility.Collapsed;
    }

    public void OnClosed()
    {

    }

    private async void UserControl_Initialized(object sender, EventArgs e)
    {
    }

    private void SettingsButton_Click(object sender, RoutedEventArgs e)
    {
        App.ApiServer.Triggers.Settings.ShowSettingsWindow(onlyEdit: true);
    }

    private void AddButton_Click(object sender, RoutedEventArgs e)
    {
        TriggeredActionEntity entity = new();
        App.ApiServer.Triggers.Add(entity);

        // Selecting the new entity makes it the target for the add-trigger and add-action handlers
        // straight away.
        ItemsDataGrid.SelectedItem = entity;
    }

    private void Delete_Click(object sender, RoutedEventArgs e)
    {
        // The selection is copied with ToList first, because removing items from the grid's source
        // can change SelectedItems while the loop is running.
        foreach (TriggeredActionEntity Entity in ItemsDataGrid.SelectedItems.Cast<TriggeredActionEntity>().ToList())
        {
            App.ApiServer.Triggers.Items.Remove(Entity);
        }
    }

    private void LogTextBox_TextChanged(object sender, RoutedEventArgs e)
    {

    }

    private async void WriteToLog_Click(object sender, RoutedEventArgs e)
    {
        // The context menu is placed on the grid that was clicked, so the selection comes from
        // that grid; it is copied to a list before the work moves to a worker thread.
        var items = (((sender as MenuItem).Parent as ContextMenu).PlacementTarget as SfDataGrid).SelectedItems.Cast<ActionModel>().ToList();

        await Task.Run(async () =>
        {
            foreach (var item in items)
            {
                await item.WriteToLogAsync();
            }
        }).RunAsync(sender as MenuItem);
    }

    private void DeleteLogEntries_Click(object sender, RoutedEventArgs e)
    {
        var items = (((sender as MenuItem).Parent as ContextMenu).PlacementTarget as SfDataGrid).SelectedItems.Cast<ActionModel>().ToList();
        // An empty selection returns here, because items.First() in the loop would throw on an
        // empty list.
        if (!items.Any())
            return;

        foreach (var item in items)
        {
            // Every selected entry is removed from the log of the first selected item's entity, so
            // all selected entries are expected to share one entity. The lock keeps the trigger
            // loop from reading the log while an entry is removed.
            lock (items.First().Entity.Log)
                items.First().Entity.Log.Remove(item);
        }
    }

    private void AddTriggerButton_Click(object sender, RoutedEventArgs e)
    {
        Button? button = sender as Button;
        button.OpenContextMenu();
    }

    private void AddActionButton_Click(object sender, RoutedEventArgs e)
    {
        Button? button = sender as Button;
        button.OpenContextMenu();
    }

    private void AddPrintCertificateAction_Click(object sender, RoutedEventArgs e)
    {
        // When no entity is selected, nothing is added.
        TriggeredActionEntity SelectedItem = ItemsDataGrid.SelectedItem as TriggeredActionEntity;
        if (SelectedItem == null)
            return;
        AddAction(SelectedItem, new PrintCertificateActionEntity());
    }

    void AddAction(TriggeredActionEntity triggeredActionEntity, ActionEntity actionEntity)
    {
        // The back-reference is set before the action is added, so Action_Delete_Click can later
        // reach the parent's Actions collection.
        actionEntity.TriggeredAction = triggeredActionEntity;
        triggeredActionEntity.Actions.Add(actionEntity);
    }

    private void AddTrigger_Click(object sender, RoutedEventArgs e)
    {
        TriggeredActionEntity SelectedItem = ItemsDataGrid.SelectedItem as TriggeredActionEntity;
        if (SelectedItem == null)
            return;
        AddTrigger(SelectedItem, new NewCompetitorTriggerEntity());
    }

    private void AddRawTrigger_Click(object sender, RoutedEventArgs e)
    {
        TriggeredActionEntity SelectedItem = ItemsDataGrid.SelectedItem as TriggeredActionEntity;
        if (SelectedItem == null)
            return;
        AddTrigger(SelectedItem, new NewRawDataTriggerEntity());
    }

    void AddTrigger(TriggeredActionEntity triggeredActionEntity, TriggerEntity triggerEntity)
    {
        // As with actions, the parent reference lets Trigger_Delete_Click find the Triggers
        // collection that holds this trigger.
        triggerEntity.TriggeredAction = triggeredActionEntity;
        triggeredActionEntity.Triggers.Add(triggerEntity);
    }

    private void Trigger_Delete_Click(object sender, RoutedEventArgs e)
    {
        // The menu item's DataContext is the trigger it was opened on; any other sender or context
        // is ignored.
        if (sender is not MenuItem menuItem || menuItem.DataContext is not TriggerEntity entity)
            return;

        entity.TriggeredAction.Triggers.Remove(entity);
    }

    private void Action_Delete_Click(object sender, RoutedEventArgs e)
    {
        if (sender is not MenuItem menuItem || menuItem.DataContext is not ActionEntity entity)
            return;

        entity.TriggeredAction.Actions.Remove(entity);
    }

    private void Settings_Click(object sender, RoutedEventArgs e)
    {
        // With no selected entity, no settings window opens.
        if (ItemsDataGrid.SelectedItem is not TriggeredActionEntity entity)
            return;
        entity.ShowSettingsWindow();
    }
}
