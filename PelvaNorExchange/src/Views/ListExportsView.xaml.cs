/*
 * A docked WPF view for editing list export groups and their sets, and for running exports from
 * them. OnOpened re-sorts the configured groups, and each group's sets, by Order. It then takes
 * the API server as Converter and binds the view to itself. Toolbar handlers add, duplicate or
 * delete groups and sets, choose a group's output folder, refresh lists and contests, and export a
 * whole group or a single set. Lists or contests dragged in as an ObservableCollection<object>
 * either become new sets in the selected group or fill the set row they are dropped on.
 */
using evdaro.Extensions;
using evdaro.Wpf.Docking;
using evdaro.Wpf.Extensions;
using PelvaNorExchange.ListsExporter;
using PelvaNorExchange.Localization;
using PelvaNorExchange.Models;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.Grid.Helpers;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Button = System.Windows.Controls.Button;
using DataObject = System.Windows.DataObject;
using DragDropEffects = System.Windows.DragDropEffects;
using DragEventArgs = System.Windows.DragEventArgs;
using UserControl = System.Windows.Controls.UserControl;

namespace PelvaNorExchange.Views
{
    /// <summary>
    /// Interaction logic for ListExportsView.xaml
    /// </summary>
    public partial class ListExportsView : UserControl, IDockingView
    {
        #region Private Properties
        /// <summary>
        /// Cached from Application.Current in the constructor and used for configuration, the wait
        /// overlay and the API server.
        /// </summary>
        private App app;
        private Point? startDragPoint = null;

        #endregion Private Properties

        #region Public Properties
        public string Title => Strings.Lists;

        public ImageSource? Icon => null;

        /// <summary>
        /// Assigned only in OnOpened, so every handler that reaches ResultBooks or refreshes lists
        /// depends on OnOpened having run first.
        /// </summary>
        public Communication.PelvaNor Converter { get; set; }
        #endregion Public Properties

        #region Constructors

        public ListExportsView()
        {
            app = Application.Current as App;
            InitializeComponent();
        }

        #endregion Constructors

        #region Public Methods
        /// <summary>
        /// Builds new collections instead of sorting in place, so the grids show groups and sets in
        /// ascending Order; for example, orders 3, 1, 2 appear as 1, 2, 3. OrderBy is stable, so
        /// equal orders keep their configured sequence. DataContext is set last, so bindings
        /// resolve only after Converter is assigned.
        /// </summary>
        public async void OnOpened()
        {
            app.AppHelper.Config.Value.Lists.ExportGroups = new ObservableCollection<ListsExportGroup>(app.AppHelper.Config.Value.Lists.ExportGroups.OrderBy(g => g.Order));

            foreach (var group in app.AppHelper.Config.Value.Lists.ExportGroups)
            {
                group.Sets = new(group.Sets.OrderBy(s => s.Order));
            }

            Converter = app.ApiServer;
            DataContext = this;
        }

        public void OnClosed()
        {
        }

        #endregion Public Methods

        #region Private Methods
        private async void RefreshLists_Click(object sender, RoutedEventArgs e)
        {
            await Converter.RefreshListsAsync().RunAsync(sender as FrameworkElement);
        }

        private async void RefreshContests_Click(object sender, RoutedEventArgs e)
        {
            await app.ApiServer.RefreshContestsAsync().RunAsync(sender as FrameworkElement);
        }

        private void AddGroup_Click(object sender, RoutedEventArgs e)
        {
            // The new group gets the localized default name and is selected right away, so AddSet
            // and the other selection-based handlers act on it.
            var template = new ListsExportGroup()
            {
                Name = Strings.NewExportGroup
            };

            Converter.ResultBooks.Settings.ExportGroups.Add(template);
            ExportTemplateGroupsDataGrid.SelectedItem = template;
        }

        private void AddSet_Click(object sender, RoutedEventArgs e)
        {
            // Sets always belong to the group selected in the groups grid; with no selection, the
            // click does nothing.
            if (ExportTemplateGroupsDataGrid.SelectedItem is not ListsExportGroup group)
            {
                return;
            }

            // Order is one past the current count, so a group with 3 sets gives the new set Order
            // 4; existing orders are never renumbered.
            var set = new ListsExportSet()
            {
                Order = group.Sets.Count + 1,
            };
            group.Sets.Add(set);
            ExportTemplateSetsDataGrid.SelectedItem = set;
        }

        private void OnLeftMouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Passing null measures the press relative to the root element rather than to the grid
            // that raised the event.
            this.startDragPoint = e.GetPosition(null);
        }

        /// <summary>
        /// Each output stays null when no group is selected or the drag payload is missing or
        /// empty. The lists output is set only when at least one item is a PelvaNorList, and the
        /// contests output only when at least one item is a PelvaNorContest. Callers treat a null
        /// group, or null for both, as "not a usable drop".
        /// </summary>
        private void GetDragData(DragEventArgs e, out ListsExportGroup group, out IEnumerable<PelvaNorList> lists, out IEnumerable<PelvaNorContest> contests)
        {
            group = null;
            lists = null;
            contests = null;

            group = ExportTemplateGroupsDataGrid.SelectedItem as ListsExportGroup;
            if (group is null)
            {
                return;
            }

            var items = e.Data.GetData(typeof(ObservableCollection<object>)) as ObservableCollection<object>;
            if (items is null || !items.Any())
            {
                return;
            }

            lists = items.Any(r => r is PelvaNorList) ? items.Cast<PelvaNorList>() : null;
            contests = items.Any(r => r is PelvaNorContest) ? items.Cast<PelvaNorContest>() : null;
            if (lists is null && contests is null)
            {
                return;
            }
        }

        private void ExportSetsDataGrid_PreviewDragOver(object sender, DragEventArgs e)
        {
            // The default is None, so the pointer shows a no-drop cursor unless the payload passes
            // the same checks the drop handlers apply.
            e.Effects = DragDropEffects.None;

            GetDragData(e, out var group, out var lists, out var contests);
            if (group is null || (lists is null && contests is null))
            {
                return;
            }

            e.Effects = DragDropEffects.Copy;
        }

        private void AddSetsDropArea_PreviewDrop(object sender, DragEventArgs e)
        {
            GetDragData(e, out var group, out var lists, out var contests);
            if (group is null || (lists is null && contests is null))
            {
                return;
            }

            // A null target set means dropped lists are always appended as new sets; contests
            // dropped here change nothing, because SetContest needs a target set.
            UpdateTemplateSet(group, lists, contests, null);
        }

        private void ExportSetsDataGrid_PreviewDrop(object sender, DragEventArgs e)
        {
            GetDragData(e, out var group, out var lists, out var contests);
            if (group is null || (lists is null && contests is null))
            {
                return;
            }

            // Converts the drop point into the grid's visual container coordinates and then into a
            // row index. That index is resolved to a record index, which is negative when the
            // point is not over a data row.
            var container = GridHelper.GetVisualContainer(this.ExportTemplateSetsDataGrid);
            var hitTestPoint = e.GetPosition((IInputElement)container);
            var rowColumnIndex = container.PointToCellRowColumnIndex(hitTestPoint);
            var hittest_row_index = GridIndexResolver.ResolveToRecordIndex(ExportTemplateSetsDataGrid, rowColumnIndex.RowIndex);
            // A drop outside any record gives a null target, so lists are appended instead of
            // overwriting a row.
            var selectedSet = hittest_row_index >= 0 ? ExportTemplateSetsDataGrid.View.Records.GetRecord(hittest_row_index).Data as ListsExportSet : null;

            UpdateTemplateSet(group, lists, contests, selectedSet);
        }

        /// <summary>
        /// Lists take precedence over contests when both are present, and empty sequences are
        /// ignored.
        /// </summary>
        private void UpdateTemplateSet(ListsExportGroup group, IEnumerable<PelvaNorList>? lists, IEnumerable<PelvaNorContest>? contests, ListsExportSet? selectedSet)
        {
            if (lists is not null && lists.Any())
            {
                SetList(group, lists, selectedSet);
            }
            else if (contests is not null)
            {
                if (contests.Any())
                {
                    SetContest(group, contests, selectedSet);
                }
            }
        }

        private void SetContest(ListsExportGroup group, IEnumerable<PelvaNorContest> contests, ListsExportSet? selectedSet)
        {
            // A contest needs an existing row to attach to, so it cannot create a set on its own.
            if (selectedSet is null)
            {
                return;
            }

            // Only the first dropped contest is used, and its Id is stored as a string.
            selectedSet.ContestId = contests.First().Id.ToString();
            // An empty property name tells bindings that every property of the set may have
            // changed.
            selectedSet.OnPropertyChanged("");
        }

        /// <summary>
        /// Several lists, or a drop with no target row, create one new set per list with
        /// consecutive orders. For example, 3 lists dropped on a group of 2 sets add orders 3, 4
        /// and 5 and leave the row under the pointer unchanged. A single list dropped on a row
        /// overwrites that set's ListGroup and ListName.
        /// </summary>
        private void SetList(ListsExportGroup group, IEnumerable<PelvaNorList> lists, ListsExportSet? selectedSet)
        {
            if (selectedSet is null || lists.Count() > 1)
            {
                foreach (var list in lists)
                {
                    selectedSet = new ListsExportSet()
                    {
                        Order = group.Sets.Count + 1,
                    };
                    selectedSet.ListGroup = list.Group;
                    selectedSet.ListName = list.Name;

                    group.Sets.Add(selectedSet);
                }
            }
            else
            {
                selectedSet.ListGroup = lists.First().Group;
                selectedSet.ListName = lists.First().Name;
            }

            // After the loop this is the last set created, so only that set, or the overwritten
            // target, gets the refresh notification.
            selectedSet.OnPropertyChanged("");
        }

        private async void ExportGroup_Click(object sender, RoutedEventArgs e)
        {
            // Commits any cell still being edited in either grid, so values the user typed are in
            // the models before the export reads them.
            ExportTemplateGroupsDataGrid.SelectionController.CurrentCellManager.EndEdit();
            ExportTemplateSetsDataGrid.SelectionController.CurrentCellManager.EndEdit();

            // The group comes from the clicked button's row DataContext, not from the grid
            // selection.
            if ((sender as FrameworkElement).DataContext is not ListsExportGroup group)
            {
                return;
            }

            await Converter.ResultBooks.Export(group);
        }

        private async void ExportSelectedSet_Click(object sender, RoutedEventArgs e)
        {
            // The set comes from the button's row, but its group comes from the groups grid
            // selection.
            if ((sender as FrameworkElement).DataContext is not ListsExportSet set)
            {
                return;
            }

            if (ExportTemplateGroupsDataGrid.SelectedItem is not ListsExportGroup group)
            {
                return;
            }

            app.ShowWait(Strings.ExportingSet.Format(set.Name));

            try
            {
                // Any exception is shown in a message box. Because the catch covers every
                // Exception, HideWait below is reached on both success and failure.
                await Converter.ResultBooks.Export(group, set, set.GetFilename(group, true), false);
            }
            catch (Exception ex)
            {
                MessageBox.Show(Strings.ErrorDownloadingFile.Format(ex.Message), Strings.Error, MessageBoxButton.OK, MessageBoxImage.Error);
            }

            app.HideWait();
        }

        private void ExportTemplateSetsDataGrid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        private void DuplicateGroup_Click(object sender, RoutedEventArgs e)
        {
            // The selection is copied into a list first, because assigning SelectedItem inside the
            // loop changes SelectedItems.
            var groups = ExportTemplateGroupsDataGrid.SelectedItems.OfType<ListsExportGroup>().ToList();
            if (!groups.Any())
            {
                return;
            }

            foreach (var template in groups)
            {
                var duplicate = template.Duplicate(app.AppHelper.Config.Value.Lists);
                Converter.ResultBooks.Settings.ExportGroups.Add(duplicate);
                // Each duplicate is selected in turn, so the last duplicate ends up as the
                // selected group.
                ExportTemplateGroupsDataGrid.SelectedItem = duplicate;
            }
        }

        private void DeleteGroup_Click(object sender, RoutedEventArgs e)
        {
            var groups = ExportTemplateGroupsDataGrid.SelectedItems.OfType<ListsExportGroup>().ToList();
            if (!groups.Any())
            {
                return;
            }

            // Cancel is the default answer, and only an explicit OK deletes the groups, whose
            // names are listed comma-separated in the prompt.
            if (MessageBox.Show(Strings.DeleteGroupsConfirmation.Format(string.Join(",", groups.Select(g => g.Name))), Strings.Delete, MessageBoxButton.OKCancel, MessageBoxImage.Warning, MessageBoxResult.Cancel) != MessageBoxResult.OK)
            {
                return;
            }

            foreach (var group in groups)
            {
                Converter.ResultBooks.Settings.ExportGroups.Remove(group);
            }
        }

        private void DuplicateSet_Click(object sender, RoutedEventArgs e)
        {
            if (ExportTemplateGroupsDataGrid.SelectedItem is not ListsExportGroup group)
            {
                return;
            }
            // A snapshot of the selection, so the added copies do not alter the sequence being
            // iterated.
            List<ListsExportSet> sets = ExportTemplateSetsDataGrid.SelectedItems.OfType<ListsExportSet>().ToList();
            if (!sets.Any())
            {
                return;
            }

            foreach (var template in sets)
            {
                group.Sets.Add(template.Duplicate(group));
            }
        }

        private void DeleteSet_Click(object sender, RoutedEventArgs e)
        {
            if (ExportTemplateGroupsDataGrid.SelectedItem is not ListsExportGroup group)
            {
                return;
            }
            List<ListsExportSet> sets = ExportTemplateSetsDataGrid.SelectedItems.OfType<ListsExportSet>().ToList();
            if (!sets.Any())
            {
                return;
            }

            // The prompt lists the sets by ListName; anything other than OK leaves the group
            // unchanged.
            if (MessageBox.Show(Strings.DeleteSetsConfirmation.Format(string.Join(",", sets.Select(s => s.ListName))), Strings.Delete, MessageBoxButton.OKCancel, MessageBoxImage.Warning, MessageBoxResult.Cancel) != MessageBoxResult.OK)
            {
                return;
            }

            foreach (var template in sets)
            {
                group.Sets.Remove(template);
            }
        }

        #endregion Private Methods

        /// <summary>
        /// Commits pending cell edits in both grids before the view closes, so the typed values are
        /// kept.
        /// </summary>
        public void OnClosing()
        {
            ExportTemplateGroupsDataGrid.SelectionController.CurrentCellManager.EndEdit();
            ExportTemplateSetsDataGrid.SelectionController.CurrentCellManager.EndEdit();
        }

        private void ChangeFolder_Click(object sender, RoutedEventArgs e)
        {
            if (ExportTemplateGroupsDataGrid.SelectedItem is not ListsExportGroup group)
            {
                return;
            }

            // Falls back to the folder holding the configuration file when the group's stored
            // directory does not exist.
            var result_book_folder = Path.GetDirectoryName(app.AppHelper.Config.Filename);
            var folder = group.Directory;
            if (!Path.Exists(folder))
            {
                folder = result_book_folder;
            }

            var fbd = new System.Windows.Forms.FolderBrowserDialog()
            {
                SelectedPath = folder,
            };

            if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The chosen path is passed through GetRelativePathOrFullPath against the
                // configuration folder before it is stored. The explicit notification then
                // refreshes any binding on Directory.
                folder = fbd.SelectedPath.GetRelativePathOrFullPath(result_book_folder);
                group.Directory = folder;
                group.OnPropertyChanged(nameof(group.Directory));
            }
        }
    }
}
