/*
 * Builds a filterable cockpit view of rental articles: a row of multi-select filters, one expander
 * per article group with its own grid, and overall totals. Initialize must run first: it stores
 * the shared data collection, owner window and managers, translates the labels, and fills the
 * combo boxes once the initial data load reports completion. Filter reads every filter control,
 * asks CockpitArticleController for grouped results and keeps them in _lastCockpitArticleParents,
 * which the CSV and Excel exports later flatten. User rights on the Cockpit container decide
 * whether the assignment filter is editable and whether counts are shown.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for CockpitUserControl.xaml
    /// </summary>
    public partial class CockpitUserControl : UserControl
    {
        #region private

        IArticleChooseManager _articleChooseManager;
        DataCollection _dataCollection;
        Window _owner;
        ITabManager _tabManager;
        /// <summary>
        /// Result of the most recent Filter call; it stays null until the first search, and the
        /// exports read it rather than the current filter state.
        /// </summary>
        List<CockpitArticleParent> _lastCockpitArticleParents;

        #endregion

        #region public

        public CockpitUserControl()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Must be called before any other member, since every handler reads _dataCollection. The
        /// reset at the end runs straight after the load callback is registered, without waiting
        /// for that callback to fill the combo boxes.
        /// </summary>
        public void Initialize(DataCollection dataCollection, Window owner, IArticleChooseManager articleChooseManager, ITabManager tabManager)
        {
            _dataCollection = dataCollection;
            _owner = owner;
            _articleChooseManager = articleChooseManager;
            _tabManager = tabManager;

            //AugmentControls is called in Delegate once data is loaded
            TranslateControls();
            InitialLoading.CheckLoaded(null, () => { return InitialLoading.AllLoaded; }, () =>
            {
                // Invoke marshals the fill onto this control's UI thread, which WPF requires
                // before ItemsSource can be set, whatever thread the load callback runs on.
                Dispatcher.Invoke(() =>
                {
                    AugmentControls();
                }
                );
            });
            ButtonReset_Click(null, null);
        }


        private void TranslateControls()
        {
            LabelDaysDeliveryDateBlinking.Content = _dataCollection.GetTranslation("FormDaysDeliveryDateBlinking");
            LabelDaysReturnDeliveryDateBlinking.Content = _dataCollection.GetTranslation("FormDaysReturnDeliveryDateBlinking");
            LabelOverallResult.Content = _dataCollection.GetTranslation("FormOverallResult");
            LabelExpandAll.Content = _dataCollection.GetTranslation("FormExpandAll");
            LabelShowBlinkingOnly.Content = _dataCollection.GetTranslation("FormShowBlinkingOnly");

            ButtonReset.Text = _dataCollection.GetTranslation("RibbonLargeReset");
            ButtonSearch.Text = _dataCollection.GetTranslation("RibbonLargeSearch");
            ComboBoxClients.DefaultText = $"{ _dataCollection.GetTranslation("Client")}...";
            ComboBoxCurrentClients.DefaultText = $"{ _dataCollection.GetTranslation("CurrentClient")}...";
            ComboBoxArticleGroups.DefaultText = $"{ _dataCollection.GetTranslation("ArticleGroup")}...";
            ComboBoxStatus.DefaultText = $"{ _dataCollection.GetTranslation("Status")}...";
            ComboBoxNotes.DefaultText = $"{ _dataCollection.GetTranslation("Note")}...";
            ComboBoxWarehouses.DefaultText = $"{ _dataCollection.GetTranslation("Warehouse")}...";
            ComboBoxAssignments.DefaultText = $"{ _dataCollection.GetTranslation("Assignment")}...";

            ImageInfoNotice.ToolTip = _dataCollection.GetTranslation("ClickForInfo");

        }

        private void AugmentControls()
        {
            ComboBoxClients.ItemsSource = ClientController.GetClientsByPersonUser(_dataCollection.CurrentUser).OrderBy(c => c.Company).ToList();
            ComboBoxCurrentClients.ItemsSource = ClientController.GetClientsByPersonUser(_dataCollection.CurrentUser).OrderBy(c => c.Company).ToList();

            // A throwaway ComboBox serves only as a target for the hierarchy helper; its Items
            // collection is then used directly as the item source of the multi-select box.
            ComboBox cbCategories = new ComboBox();
            BaseArticleGroupHierachyController.AugmentHierachicalComboBoxByGroups(cbCategories, _dataCollection.ArticleGroups.Where(a => a.ArticleType == ArticleType.Rental).OrderBy(o => o.Name).ToList<BaseArticleGroup>(), false, false);
            ComboBoxArticleGroups.ItemsSource = cbCategories.Items;

            ComboBoxStatus.ItemsSource = StaticTranslatableEnumCollection<CockpitArticleStatus>.GetObjects(null);
            ComboBoxNotes.ItemsSource = StaticTranslatableEnumCollection<CockpitArticleNote>.GetObjects(null);

            ComboBoxWarehouses.ItemsSource = _dataCollection.Warehouse.OrderBy(w => w.Name).ToList();

            AugmentComboBoxAssignments();
        }

        /// <summary>
        /// Runs at load time and again whenever the client selection changes, so the assignment
        /// list always reflects the currently selected clients.
        /// </summary>
        private void AugmentComboBoxAssignments()
        {
            List<Assignment> assignments = new List<Assignment>();
            // Each selected client's assignments are merged into one list with AddUniqueRange;
            // with no client selected, the list is empty.
            ComboBoxClients.SelectedItems.Cast<Client>().ToList().ForEach(c => assignments.AddUniqueRange(_dataCollection.GetAssignments(c)));
            ComboBoxAssignments.ItemsSource = assignments;

            // READ_ALL is checked first, so it wins over READ_ASSIGNMENT. A READ_ASSIGNMENT-only
            // user gets their own assignment preselected and locked, and a user with neither right
            // gets a disabled, unselected box.
            if (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Cockpit, "READ_ALL"))
            {
                ComboBoxAssignments.IsEnabled = true;
            }
            else if (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Cockpit, "READ_ASSIGNMENT"))
            {
                ComboBoxAssignments.SelectedItems = _dataCollection.CurrentUser.AssignedAssignment.SingleObjectToList();
                ComboBoxAssignments.IsEnabled = false;
            }
            else
            {
                ComboBoxAssignments.IsEnabled = false;
            }
        }


        public void Filter()
        {
            // The splash is stopped only by RenderComplete; if anything below throws, it is called
            // right away and the exception is passed on for the caller to log.
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
            try
            {
                CockpitContent.Children.Clear();

                List<Client> clients = ComboBoxClients.SelectedItems.Cast<Client>().ToList();
                List<Client> currentClients = ComboBoxCurrentClients.SelectedItems.Cast<Client>().ToList();
                List<BaseArticleGroup> baseArticleGroups = BaseArticleGroupController.GetSelectedGroupsFromMultiComboBox(ComboBoxArticleGroups.SelectedItems).ToList<BaseArticleGroup>();
                List<CockpitArticleStatus> cockpitArticleStatus = ComboBoxStatus.SelectedItems.Cast<CockpitArticleStatus>().ToList();
                List<CockpitArticleNote> cockpitArticleNotes = ComboBoxNotes.SelectedItems.Cast<CockpitArticleNote>().ToList();
                List<Warehouse> warehouses = ComboBoxWarehouses.SelectedItems.Cast<Warehouse>().ToList();
                List<Assignment> assignments = ComboBoxAssignments.SelectedItems.Cast<Assignment>().ToList();
                // An empty selection in a locked box is passed as null instead of an empty list,
                // so GenerateData can tell it apart from an editable box with nothing chosen.
                if (ComboBoxAssignments.IsEnabled == false && assignments.Count == 0) assignments = null;

                _lastCockpitArticleParents = CockpitArticleController.GenerateData(_dataCollection, clients, currentClients, baseArticleGroups, cockpitArticleStatus, cockpitArticleNotes, warehouses, assignments,
                    TextBoxTextSearch.Text, TextBoxSerialNumber.Text, NumericDaysDeliveryDateBlinking.Value, NumericDaysReturnDeliveryDateBlinking.Value, ChecklBoxShowBlinkingOnly.IsChecked.GetValueOrDefault());

                // The restricted view applies only when the user has READ_ASSIGNMENT without
                // READ_ALL; for example, holding both rights leaves onlyReadAssignment false.
                bool onlyReadAssignment = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Cockpit, "READ_ASSIGNMENT");
                if (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Cockpit, "READ_ALL")) onlyReadAssignment = false;
                if (onlyReadAssignment)
                {
                    LabelOverallResult.Visibility = Visibility.Collapsed;
                    LabelOverallResultValue.Visibility = Visibility.Collapsed;
                }

                foreach (CockpitArticleParent cockpitArticle in _lastCockpitArticleParents)
                {
                    // Each result group gets a fresh expander that is given the two blinking-day
                    // thresholds, and its grid columns come from the configured cockpit column
                    // set.
                    CockpitExpanderUserControl expander = new CockpitExpanderUserControl(_dataCollection, _owner, ScrollViewer, NumericDaysDeliveryDateBlinking.Value, NumericDaysReturnDeliveryDateBlinking.Value);
                    DataGridControls.RenderDataGridColumns(expander.DataGrid, _dataCollection.Configuration.CockpitArticleColumns, true);
                    expander.HeaderName.Text = cockpitArticle.ArticleName;
                    if (!onlyReadAssignment)
                    {
                        expander.HeaderCount.Text = "(" + cockpitArticle.ArticleCount.ToString() + "x)";
                        expander.HeaderDetails.Text = _dataCollection.GetTranslation("CockpitHeaderDetails");
                        // The translated template takes five values in this order: available, not
                        // available, commissioned, broken and overdue.
                        expander.HeaderDetails.Text = string.Format(expander.HeaderDetails.Text, cockpitArticle.AvailableCount, cockpitArticle.NotAvailableCount, cockpitArticle.ComissionedCount, cockpitArticle.BrokenCount, cockpitArticle.OverDueCount);
                    }
                    // The child count is read before this expander is added, so with Expand All
                    // checked only the first eleven expanders (counts 0 through 10) open.
                    expander.Expander.IsExpanded = ChecklBoxExpandAll.IsChecked.GetValueOrDefault() && (CockpitContent.Children.Count <= 10);
                    expander.DataGrid.ItemsSource = cockpitArticle.CockpitArticles;
                    CockpitContent.Children.Add(expander);
                }

                LabelOverallResultValue.Text = _dataCollection.GetTranslation("CockpitHeaderDetails");
                // Each figure is summed over all groups; for example, two groups with
                // AvailableCount 3 and 5 show 8 available. The totals are written even when the
                // restricted view has collapsed the labels.
                LabelOverallResultValue.Text = string.Format(LabelOverallResultValue.Text, _lastCockpitArticleParents.Sum(c => c.AvailableCount), _lastCockpitArticleParents.Sum(c => c.NotAvailableCount), _lastCockpitArticleParents.Sum(c => c.ComissionedCount), _lastCockpitArticleParents.Sum(c => c.BrokenCount), _lastCockpitArticleParents.Sum(c => c.OverDueCount));

                // ContextIdle priority defers stopping the splash until the dispatcher has handled
                // the queued layout and render work for the new expanders.
                Dispatcher.BeginInvoke(new Action(() =>
                    RenderComplete()
                ), DispatcherPriority.ContextIdle);
            }
            catch
            {
                RenderComplete();
                throw;
            }
        }


        private void ResetFilter()
        {
            CockpitContent.Children.Clear();
            // Looks up the default client in Clients using the key from the configuration, so that
            // key has to exist there for the reset to succeed.
            ComboBoxClients.SelectedItems = new List<Client>() { _dataCollection.Clients[_dataCollection.Configuration.DefaultClientHashcode] };
            ComboBoxCurrentClients.SelectedItems = new List<Client>();
            ComboBoxArticleGroups.SelectedItems = new List<AvailabilityGroup>();
            TextBoxTextSearch.Text = "";
            TextBoxSerialNumber.Text = "";
            ComboBoxStatus.SelectedItems = new List<CockpitArticleStatus>();
            ComboBoxNotes.SelectedItems = new List<CockpitArticleNote>();
            ComboBoxWarehouses.SelectedItems = new List<Warehouse>();
            // A locked assignment box keeps its selection, so the preselected assignment of a
            // READ_ASSIGNMENT-only user survives a reset.
            if (ComboBoxAssignments.IsEnabled) ComboBoxAssignments.SelectedItems = new List<Assignment>();
        }
        #endregion

        #region ButtonEvents

        /// <summary>
        /// Exceptions that Filter rethrows end here and are logged, so a failed search does not
        /// propagate out of the click handler.
        /// </summary>
        private void ButtonSearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Filter();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonReset_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ResetFilter();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #region TextBoxEvents

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Filtering starts when Return is released in either search text box.
                if (e.Key == Key.Return || e.Key == Key.Return)
                {
                    Filter();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #region HelperFunctions

        /// <summary>
        /// Stops the splash that Filter showed; an exception from stopping it is logged rather than
        /// rethrown, so the catch path in Filter still rethrows the original error.
        /// </summary>
        private void RenderComplete()
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #region Exporting

        private void ButtonExportCSV_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                ExportExecuted(false);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonExportExcel_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                ExportExecuted(true);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Does nothing until a search has run. The child articles of every group are combined into
        /// one IExportable list in group order, and the handler opens as a dialog owned by the
        /// cockpit's window.
        /// </summary>
        private void ExportExecuted(bool isExcelMode)
        {
            if (_lastCockpitArticleParents != null)
            {
                List<IExportable> elements = new List<IExportable>();
                foreach (var element in _lastCockpitArticleParents.SelectMany(c => c.CockpitArticles))
                {
                    elements.Add(element);
                }

                CSVAndExcelHandler handler = new CSVAndExcelHandler();
                if (isExcelMode) handler.InitializeExcelMode(_dataCollection, elements);
                else handler.InitializeCsvMode(_dataCollection, elements);
                handler.Owner = _owner;
                handler.ShowDialog();
            }
        }
        #endregion
        private void ImageInfoNotice_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                string title = _dataCollection.GetTranslation("Cockpit");
                // The info text is read from disk on every click, so a missing or unreadable file
                // is only logged and no dialog appears.
                string infoText = System.IO.File.ReadAllText(AppDataFiles.COCKPIT_INFO_FILE_PATH);
                PopupControls.OkDialogue(_owner, _dataCollection.Configuration, infoText, title, false, width: 1300, height: 800);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Rebuilding the assignment list would otherwise lose the user's choice. Earlier
        /// selections that still appear in the new list are kept; for example, selecting A1 and A2,
        /// then changing clients so the list holds A2 and A3, leaves only A2 selected.
        /// </summary>
        private void ComboBoxClients_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                List<Assignment> previousSelections = ComboBoxAssignments.SelectedItems.Cast<Assignment>().ToList();

                AugmentComboBoxAssignments();

                List<Assignment> newSelections = new List<Assignment>();
                foreach (Assignment previousSelection in previousSelections)
                {
                    // Contains compares by the Assignment type's equality, so a kept selection has
                    // to match an item of the rebuilt list under that comparison.
                    if (ComboBoxAssignments.ItemsSource.Cast<Assignment>().ToList().Contains(previousSelection))
                    {
                        newSelections.Add(previousSelection);
                    }
                }

                // When the box is locked, AugmentComboBoxAssignments has already set the
                // selection, so it is not overwritten here.
                if(ComboBoxAssignments.IsEnabled)ComboBoxAssignments.SelectedItems = newSelections;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion
    }
}
