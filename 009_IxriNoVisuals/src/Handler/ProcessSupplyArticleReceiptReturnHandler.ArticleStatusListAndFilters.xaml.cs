/*
 * Builds the article status list for a source process, filters it into DataGridPositions and
 * reacts to edits and filter changes in the window. GetArticleStatusList loads every process
 * sharing the source process's root hashcode and builds the helpers. PrepareArticleStatusList then
 * applies the preselections from _options to them, subscribes to their changes and drops unwanted
 * helpers. FilterDataGrid reads the stored _articleStatusList together with the search box, trade
 * combo box, check boxes and selected process, and rebinds the grid. The filter event handlers
 * call it unless _preventFilterEvents is set, and GetLambdaFilter restricts which rental processes
 * the process chooser offers.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Ribbon.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für ProcessSupplyArticleReceiptReturnHandler.xaml
    /// </summary>
    public partial class ProcessSupplyArticleReceiptReturnHandler : Window
    {
        #region [  >>  Prepare  ]

        /// <summary>
        /// Changes every helper of the input list in place, then returns a new filtered list, so
        /// helpers removed by the filters are still changed and subscribed. A null process returns
        /// the input list untouched.
        /// </summary>
        private List<ArticleDeliveryStatusHelper> PrepareArticleStatusList(IxriNo.DataWarehouse.Models.Storable.Process process, List<ArticleDeliveryStatusHelper> articleStatusList)
        {
            if (process == null)
            {
                return articleStatusList;
            }

            // useBuy is false only for purchase processes and is handed on to the storage place
            // preparation for non-instance helpers.
            var useBuy = true;
            if (process.ProcessType != null && process.ProcessType.Value == "PURCHASEPROCESS")
            {
                useBuy = false;
            }

            // The preselected hashcodes go into hash sets so each storage place article is checked
            // with one lookup.
            var preSelectedArticles = _options.PreSelectedArticles.Select(a => a.Hashcode).ToHashSet();
            var preSelectedDefectArticles = _options.PreSelectedDefectArticles.Select(a => a.Hashcode).ToHashSet();
            // Copied so the remaining quantity per summary can be reduced without changing
            // _options; e.g. 5 preselected, and a first place that takes 3 leaves 2 for the next
            // place.
            var preSelectedMassArticleQuantity = new Dictionary<string, decimal>(_options.PreSelectedMassArticleQuantity);

            foreach (var status in articleStatusList)
            {
                // Quantity-managed helpers get their receival storage places prepared before their
                // storage place articles are read below.
                if (!status.InstanceEnabled)
                {
                    ArticleReceiptController.PrepareReceivalWarehouseStoragePlacesForSellingStatus(_dataCollection, status, useBuy);
                }

                if (status.IsHelperPosition)
                {
                    status.ShowHelperPosition = false;
                }

                if (status.WarehouseStoragePlaceArticles != null)
                {
                    foreach (var wsa in status.WarehouseStoragePlaceArticles)
                    {
                        if (wsa.ArticleInstance != null)
                        {
                            // With the setting on, every article instance is marked broken;
                            // otherwise only instances preselected as defect are.
                            if (_dataCollection.IxriNoSettings.MarkArticleDefectOnReturn || preSelectedDefectArticles.Contains(wsa.ArticleInstance?.Hashcode))
                            {
                                wsa.IsBroken = true;
                            }
                            // Instance-managed helpers select single selectable instances by
                            // hashcode, while quantity helpers share out the preselected mass
                            // quantity over their places.
                            if (status.InstanceEnabled)
                            {
                                if (wsa.IsSelectable)
                                {
                                    if (preSelectedArticles.Contains(wsa.ArticleInstance?.Hashcode))
                                    {
                                        wsa.IsSelected = true;
                                    }
                                }
                            }
                            else
                            {
                                decimal preSelectedQuantit;
                                if (preSelectedMassArticleQuantity.TryGetValue(status.Article?.SummaryHashcode, out preSelectedQuantit))
                                {
                                    // Once the remaining quantity for the summary is zero or
                                    // below, later places get nothing entered.
                                    if (preSelectedQuantit > 0m)
                                    {
                                        SetEnteredQuantityToWarehouseStoragePlace(status, wsa, preSelectedQuantit);
                                        // Subtracts the quantity stored on the storage place
                                        // article after the setter ran, not the requested amount,
                                        // so the next place only receives what is still open.
                                        preSelectedMassArticleQuantity[status.Article?.SummaryHashcode] = preSelectedMassArticleQuantity[status.Article?.SummaryHashcode] - wsa.SelectedQuantity;
                                    }
                                }
                            }
                            // A default target place from the options overrides the place of every
                            // article instance.
                            if (_options.DefaultTargetWarehouseStoragePlace != null)
                            {
                                wsa.WarehouseStoragePlace = _options.DefaultTargetWarehouseStoragePlace;
                            }
                        }
                    }
                    // The helper's selected quantity is the number of selected instances when
                    // instances are enabled, and the sum of entered quantities otherwise; e.g.
                    // places with 2 and 3 give 5.
                    if (status.InstanceEnabled)
                    {
                        status.SelectedQuantity = status.WarehouseStoragePlaceArticles.Count(w => w.IsSelected);
                    }
                    else
                    {
                        status.SelectedQuantity = status.WarehouseStoragePlaceArticles.Sum(w => w.SelectedQuantity);
                    }
                }
                // Subscribed so a change to a container's selected quantity is passed on to its
                // child positions.
                status.PropertyChanged += ArticleDeliveryStatusHelper_PropertyChanged;
            }

            // Keeps helpers without a summary and helpers whose summary has an article type.
            articleStatusList = articleStatusList
                .Where(adsh => adsh.Summary == null || adsh.Summary.ArticleType != null)
                .ToList();

            // With a filter warehouse set, only positions targeting that warehouse remain, and
            // helpers without a position are dropped.
            if (_options.FilterWarehouse != null)
            {
                articleStatusList = articleStatusList.Where(adsh => adsh.Position?.TargetWarehouse == _options.FilterWarehouse).ToList();
            }

            return articleStatusList;
        }

        #endregion 

        #region [  >>  Fill  ]

        /// <summary>
        /// Returns an empty list for a null process. Otherwise it loads the related processes
        /// first, so the controller can build helpers over the whole process tree.
        /// </summary>
        private List<ArticleDeliveryStatusHelper> GetArticleStatusList(IxriNo.DataWarehouse.Models.Storable.Process process)
        {
            
            if (process == null)
            {
                return new List<ArticleDeliveryStatusHelper>();
            }

            var useBuy = true;
            if (process.ProcessType != null && process.ProcessType.Value == "PURCHASEPROCESS")
            {
                useBuy = false;
            }
            // Appends every process with the same root process hashcode, doubling backslashes and
            // single quotes so the hashcode cannot end the quoted value early.
            _dataCollection.AppendProcesses($" `RootProcessHashcode`='{process.RootProcessHashcode?.Replace("\\", "\\\\").Replace("'", "''")}'");
            return ArticleDeliveryController.CreateArticleDeliveryStatusHelperForSourceProcess(_dataCollection, process, true, true, true, useBuy);
        }
        #endregion

        #region [  >>  FillListView  ]

        /// <summary>
        /// Shows all source processes, with no filter applied, ordered by Identifier and displayed
        /// by EventName.
        /// </summary>
        private void FillListViewProcesses()
        {
            var filteredProcesses = _allSourceProcesses.ToList();
            
            ListViewProcesses.ItemsSource = filteredProcesses.OrderBy(p => p.Identifier);
            ListViewProcesses.DisplayMemberPath = "EventName";
        }

        /// <summary>
        /// A null session leaves the list as it is. Users still working come first, because false
        /// sorts before true, then users are ordered by username.
        /// </summary>
        private void FillListViewUser(PreparingArticleDeliveryStatusHelperSession session)
        {
            if (session != null)
            {
                var users = session.PreparingArticleDeliveryStatusHelperUser.ToList();
                ListViewUser.ItemsSource = null;
                ListViewUser.ItemsSource = users.OrderBy(u => u.HasFinishedWork).ThenBy(u => u.PersonUser?.Username);
                ListViewUser.DisplayMemberPath = "Display";
            }
        }

        #endregion

        #region [  >>  Filter  ]

        /// <summary>
        /// Rebuilds the grid from _articleStatusList on each call, applying the filters one after
        /// another to a copy. Does nothing while the list is null.
        /// </summary>
        private void FilterDataGrid()
        {

            if (_articleStatusList == null)
            {
                return;
            }

            // Mass and unmanaged articles are made selectable again on every pass, before the lock
            // calls below run on the same list.
            _articleStatusList.Where(status => status.Summary?.ManagementType == ArticleManagementType.MassArticle || status.Summary?.ManagementType == ArticleManagementType.NoManagement).ToList().ForEach(status =>
            {
                status.WarehouseStoragePlaceArticles.ForEach(wspa =>
                {
                    wspa.IsSelectable = true;
                });
            });

            if (_dataCollection.IxriNoSettings.InventoryLockArticleMovement)
            {
                ArticleDeliveryInventoryController.LockInventoryInstances(_dataCollection, _articleStatusList);
            }

            ArticleDeliveryInventoryController.LockSummariesNotInCurrentWarehouse(_dataCollection, _articleStatusList);

            // For order processes the hide-fully-received box is cleared and hidden, so its filter
            // below has no effect.
            if (SourceProcess != null && SourceProcess.ProcessVariation == ProcessVariation.Order)
            {
                CheckBoxHideFullyReceived.IsChecked = false;
                CheckBoxHideFullyReceived.Visibility = Visibility.Collapsed;
            }

            var positions = _articleStatusList.ToList();

            // The search text is matched as a wildcard against position values, and helpers
            // without a position are excluded.
            if (!String.IsNullOrEmpty(FilterTextBoxSearch.Text))
            {
                var wildcard = new Wildcard(FilterTextBoxSearch.Text);
                positions = positions.Where(adsh => adsh.Position?.PositionContainValue(wildcard) ?? false).ToList();
            }

            var trade = FilterComboBoxTrade.SelectedItem as Trade;
            if (trade != null)
            {
                positions = positions.Where(adsh => adsh.Position?.ArticleSummary?.Trade == trade).ToList();
            }

            // Keeps positions that are not fully received and have a delivered quantity other than
            // zero; e.g. wanted 10 and retrieved 10 is hidden, and wanted 10, retrieved 4,
            // delivered 0 is hidden too.
            if (CheckBoxHideFullyReceived.IsChecked.Value)
            {
                positions = positions.Where(a => a.RetrievedQuantity != a.WantedQuantity && a.DeliveredQuantity != 0m).ToList();
            }

            if (CheckBoxHideHelperPositions.IsChecked.Value)
            {
                positions = positions.Where(a => !a.IsHelperPosition).ToList();
            }

            // A selected process limits the grid to positions of its root process.
            if (ListViewProcesses.SelectedItem != null)
            {
                var process = ListViewProcesses.SelectedItem as Process;
                if (process != null)
                {
                    positions = positions.Where(a => a.RootProcessHashcode == process.RootProcessHashcode).ToList();
                }
            }

            // The source is cleared before the new list is set so the grid binds afresh, and the
            // first row is selected if none is.
            DataGridPositions.ItemsSource = null;
            DataGridPositions.ItemsSource = positions;
            if (DataGridPositions.SelectedItem == null)
            {
                DataGridPositions.SelectedIndex = 0;
            }
        }

        #endregion

        #region [  >>  Events  ]

        /// <summary>
        /// When a container helper's SelectedQuantity changes, each child position whose parent
        /// hashcode matches has instances selected up to the child quantity times the container's
        /// quantity. E.g. child quantity 2 and container quantity 3 select the first 6 selectable
        /// instances and deselect the rest.
        /// </summary>
        private void ArticleDeliveryStatusHelper_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                var helper = sender as ArticleDeliveryStatusHelper;
                if (e.PropertyName == "SelectedQuantity")
                {
                    if (helper.Summary != null && helper.Summary.ArticleVariation == ArticleVariation.Container)
                    {
                        foreach (var adsh in _articleStatusList.Where(ah => ah.Position.ParentPositionHashcode == helper.Position.Hashcode).ToList())
                        {
                            var cacQuantity = helper.Summary.ContainerArticleChildren.FirstOrDefault(cac => cac.ChildSummary == adsh.Position.ArticleSummary).Quantity * helper.SelectedQuantity;

                            decimal selectedQuantity = 0;
                            // Instances are walked in list order, and instances that are not
                            // selectable are always deselected.
                            foreach (var instance in adsh.WarehouseStoragePlaceArticles)
                            {
                                if (selectedQuantity < cacQuantity && instance.IsSelectable)
                                {
                                    instance.IsSelected = true;
                                    selectedQuantity++;
                                }
                                else
                                {
                                    instance.IsSelected = false;
                                }
                            }
                            // The child's selected quantity is recomputed the same way as during
                            // preparation.
                            if (adsh.InstanceEnabled)
                            {
                                adsh.SelectedQuantity = adsh.WarehouseStoragePlaceArticles.Count(w => w.IsSelected);
                            }
                            else
                            {
                                adsh.SelectedQuantity = adsh.WarehouseStoragePlaceArticles.Sum(w => w.SelectedQuantity);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #region  --  Filter  --

        /// <summary>
        /// Like the other filter handlers, this skips filtering while _preventFilterEvents is set.
        /// </summary>
        private void FilterTextBoxSearch_OnEnter_KeyDown(object sender, EventArgs e)
        {
            try
            {
                if (!_preventFilterEvents)
                {
                    this.FilterDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void FilterComboBoxTrade_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!_preventFilterEvents)
                {
                    this.FilterDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The flag stops the text and combo box changes from each starting a filter pass, so the
        /// grid is filtered once. It is reset in finally even if filtering throws.
        /// </summary>
        private void FilterButtonReset_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _preventFilterEvents = true;
                this.FilterTextBoxSearch.Text = null;
                this.FilterComboBoxTrade.SelectedItem = null;
                this.FilterDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                _preventFilterEvents = false;
            }
        }

        /// <summary>
        /// The search button filters regardless of _preventFilterEvents.
        /// </summary>
        private void FilterButtonSearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.FilterDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CheckBoxHideFullyDisposed_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                this.FilterDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CheckBoxHideHelperPositions_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                this.FilterDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #region  --  Buttons -- 

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The window closes only when Save sets Saved, so a failed save keeps the user's input.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Save();
                if (this.Saved)
                {
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #region  -- Process Choose -- 

        /// <summary>
        /// Builds the predicate for choosable processes: rental, not archived, not cancelled, and
        /// not already in _allSourceProcesses. Without a source process only confirmations pass;
        /// with one, the variation and customer must match it.
        /// </summary>
        private Func<IxriNo.DataWarehouse.Models.Storable.Process, bool> GetLambdaFilter()
        {
            var allowedVariation = new List<ProcessVariation>();
            if (SourceProcess == null)
            {
                allowedVariation.Add(ProcessVariation.Confirmation);
            }
            else
            {
                allowedVariation.Add(SourceProcess.ProcessVariation);
            }

            Func<IxriNo.DataWarehouse.Models.Storable.Process, bool> lambdaFilter = null;
            if (SourceProcess == null)
            {
                lambdaFilter = (p) => p.ProcessType == ProcessType.RentalProcess && allowedVariation.Contains(p.ProcessVariation) && !_allSourceProcesses.Contains(p) && !p.IsArchived && !p.IsCancelled;
            }
            else
            {
                lambdaFilter = (p) => p.ProcessType == ProcessType.RentalProcess && allowedVariation.Contains(p.ProcessVariation) && !_allSourceProcesses.Contains(p) && !p.IsArchived && !p.IsCancelled && SourceProcess.CustomerHashcode == p.CustomerHashcode;
            }
            return lambdaFilter;
        }

        /// <summary>
        /// GetLambdaFilter returns a single lambda, so the loop runs once. Each pass replaces
        /// result, so with more delegates only the last one's result would be returned.
        /// </summary>
        private List<Process> FilterProcessesWithLambda(List<Process> processes)
        {
            List<Process> result = new List<Process>();
            foreach (Func<IxriNo.DataWarehouse.Models.Storable.Process,bool> lambdaFilterCondition in this.GetLambdaFilter().GetInvocationList())
            {
                result = processes.Where(lambdaFilterCondition).ToList();
            }
            return result;
        }

        /// <summary>
        /// Returns true when the process, as a one-element list, passes the filter; null returns
        /// false.
        /// </summary>
        private bool CheckProcessWithLambda(IxriNo.DataWarehouse.Models.Storable.Process process)
        {
            if (process == null)
            {
                return false;
            }
            return this.FilterProcessesWithLambda(process.ToList()).Count == 1;
        }

        

        /// <summary>
        /// Opens the process chooser with its property filter hidden and adds this window's
        /// predicate before Filter() runs, so the list is already restricted. A saved choice is
        /// passed to AddProcess.
        /// </summary>
        private void ImageChooseProcess_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                var processWindow = Di.Get<IProcessChooseHandler>();
                processWindow.FilterGridProperty.Visibility = Visibility.Collapsed;

                processWindow.LambdaFilter += this.GetLambdaFilter();

                processWindow.Filter();

                processWindow.Owner = this;
                processWindow.ShowDialog();

                if (processWindow.Saved)
                {
                    var process = processWindow.SelectedItem;
                    AddProcess(process);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion



        #region  -- DatG Quantity-- 
        /// <summary>
        /// Applies the typed quantity to the currently selected position and storage place article,
        /// then writes back the returned value so the box shows what was actually applied. Text
        /// that does not parse is left unchanged.
        /// </summary>
        private void QuantityLostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = e.OriginalSource as TextBox;
            

            var selectedHelperPosition = (ArticleDeliveryStatusHelper)this.DataGridPositions.SelectedItem;
            var selectedWarehouseStoragePlaceArticle = (WarehouseStoragePlaceArticle)this.DataGridWarehouseStoragePlaceArticles.SelectedItem;
            decimal quantity = 0;
            if (decimal.TryParse(textBox.Text, out quantity))
            {
                var q = this.SetEnteredQuantityToWarehouseStoragePlace(selectedHelperPosition, selectedWarehouseStoragePlaceArticle, quantity);
                textBox.Text = q.ToString();
            }
           
        }
        #endregion

        #endregion
    }
}
