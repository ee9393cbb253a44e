/*
 * Shows cockpit articles in a data grid and lets the user edit, from a context menu, either the
 * notice or the working days of the process behind the selected row. Both edit paths open a modal
 * handler window owned by the supplied window, and they act only when that window reports Saved.
 * Every saved notice passes through HandleSavedNotice, which stores it and updates the row. The
 * working-days path reloads positions and replaces the working days of the process and its
 * positions, and does the same for a confirmation source process. It then stores everything,
 * recomputes the row's delivery data and may offer to record a confirmed return date as a notice.
 * Each event handler logs and swallows its exceptions.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for CockpitExpanderUserControl.xaml
    /// </summary>
    public partial class CockpitExpanderUserControl : UserControl
    {
        private DataCollection _dataCollection;
        private ScrollViewer _scrollViewer;
        private Window _owner;
        /// <summary>
        /// Day thresholds handed to CockpitArticleController when row data is recomputed: the first
        /// goes with confirmation infos, the second with delivery and return-delivery infos.
        /// </summary>
        int _daysDeliveryDateBlinking;
        int _daysReturnDeliveryDateBlinking;

        public CockpitExpanderUserControl(DataCollection dataCollection, Window owner, ScrollViewer scrollViewer, int daysDeliveryDateBlinking, int daysReturnDeliveryDateBlinking)
        {
            InitializeComponent();

            _dataCollection = dataCollection;
            _owner = owner;
            _scrollViewer = scrollViewer;
            _daysDeliveryDateBlinking = daysDeliveryDateBlinking;
            _daysReturnDeliveryDateBlinking = daysReturnDeliveryDateBlinking;

            // Menu headers are translated once here, so a later language change does not reach
            // them.
            MenuItemEditNotice.Header = dataCollection.GetTranslation("CockpitContextChangeNotice");
            MenuItemEditProcessWorkingdays.Header = dataCollection.GetTranslation("CockpitContextChangeWorkingDays");
        }

        private void DataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                // Forwards the wheel to the outer scroll viewer at a third of the delta, with
                // integer division: one notch of +120 lowers the offset by 40, so the view scrolls
                // up. A null viewer makes this a no-op.
                _scrollViewer?.ScrollToVerticalOffset(_scrollViewer.VerticalOffset - (e.Delta / 3));
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void EditNotice_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var cockpitArticle = DataGrid.SelectedItem as CockpitArticle;
                // Rows without a process are ignored, the same condition that
                // DataGrid_ContextMenuOpening uses to enable the menu item.
                if (cockpitArticle != null && cockpitArticle.ProcessIsSet)
                {
                    var window = new Handler.NoticeHandler(_dataCollection, cockpitArticle.Notice, false);
                    window.Owner = _owner;
                    window.ShowDialog();
                    if (window.Saved)
                    {
                        HandleSavedNotice(window.Notice, cockpitArticle);
                        // Refresh redraws the rows so the changed notice fields show without
                        // rebinding the grid.
                        DataGrid.Items.Refresh();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void EditProcessWorkingdays_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var cockpitArticle = DataGrid.SelectedItem as CockpitArticle;
                if (cockpitArticle != null && cockpitArticle.ProcessIsSet &&
                    cockpitArticle.Process != null)
                {
                    // Positions must be loaded before the dialog, because the save path below
                    // walks Process.Positions. The splash is stopped again before the modal dialog
                    // opens.
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                    Position.LoadPositionsForProcess(_dataCollection.Configuration, _dataCollection.Client, cockpitArticle.Process, false, false, true);

                    SplashScreenFactory.StopSplashScreen();
                    var window = new Handler.WorkingDayHandler(_dataCollection, cockpitArticle.Process.Client, cockpitArticle.Process.Person, cockpitArticle.Process.WorkingDays, false);
                    window.Owner = _owner;
                    window.ShowDialog();
                    if (window.Saved)
                    {
                        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                        // The old process working days are deleted before the reference is
                        // replaced with a clone of the dialog's list, so the dialog's own list is
                        // not kept by the process.
                        WorkingDayController.DeleteWorkingDays(cockpitArticle.Process.WorkingDays, WorkingDayDeleteType.Process);
                        cockpitArticle.Process.WorkingDays = WorkingDayController.CloneWorkingDays(window.WorkingDays);
                        cockpitArticle.Process.HasChanged = true;
                        foreach (Position position in cockpitArticle.Process.Positions)
                        {
                            WorkingDayController.DeleteWorkingDays(position.WorkingDays, WorkingDayDeleteType.Position);
                            // Each position gets the same list instance as the process and is
                            // switched to using the process working days. Its day factor is then
                            // recomputed from its rental scale and the dialog's days.
                            position.WorkingDays = cockpitArticle.Process.WorkingDays;
                            position.WorkingDaysUsageVariation = WorkingDaysUsageVariation.UseProcessWorkingDays;
                            position.DayFactor = RentalScale.CalculateFactor(position.RentalScale, window.WorkingDays, 0);

                            position.HasChanged = true;
                        }
                        StoringProcessor.HandleStorable(cockpitArticle.Process);

                        // When the source process is a confirmation, it receives an identical
                        // update and store, so both processes end up with matching working days.
                        Process originalProcess = cockpitArticle.Process.SourceProcessBiased;
                        if (originalProcess != null && originalProcess.ProcessVariation == ProcessVariation.Confirmation)
                        {
                            Position.LoadPositionsForProcess(_dataCollection.Configuration, _dataCollection.Client, originalProcess, false, false, true);
                            WorkingDayController.DeleteWorkingDays(originalProcess.WorkingDays, WorkingDayDeleteType.Process);
                            originalProcess.WorkingDays = WorkingDayController.CloneWorkingDays(window.WorkingDays);
                            originalProcess.HasChanged = true;
                            foreach (Position position in originalProcess.Positions)
                            {
                                WorkingDayController.DeleteWorkingDays(position.WorkingDays, WorkingDayDeleteType.Position);
                                position.WorkingDays = originalProcess.WorkingDays;
                                position.WorkingDaysUsageVariation = WorkingDaysUsageVariation.UseProcessWorkingDays;
                                position.DayFactor = RentalScale.CalculateFactor(position.RentalScale, window.WorkingDays, 0);

                                position.HasChanged = true;
                            }
                            StoringProcessor.HandleStorable(originalProcess);
                        }

                        Di.Get<ITabManager>().RefreshDataGrid(TabManagerTabs.Process);

                        cockpitArticle.ProcessLastModifiedBy = _dataCollection.CurrentUser.FirstnameLastname;
                        cockpitArticle.ProcessChanged = DateTime.Now;
                        // The row's cached confirmation and delivery data are recomputed from the
                        // updated process, with the matching blinking thresholds.
                        CockpitArticleController.SetConfirmationProcessInfos(ref cockpitArticle, cockpitArticle.Process, _daysDeliveryDateBlinking);
                        CockpitArticleController.SetDeliveryProcessInfos(ref cockpitArticle, cockpitArticle.Process, _daysReturnDeliveryDateBlinking);

                        SplashScreenFactory.StopSplashScreen();
                        // The category is found by its exact name. If no category has that name,
                        // the confirmation prompt is skipped entirely.
                        var category = _dataCollection.NoticeCategories.FirstOrDefault(c => c.Name == "Bestätigtes Rückholdatum");
                        if (category != null)
                        {
                            var question = _dataCollection.GetTranslation("QuestionConfirmReturnDate");
                            var title = _dataCollection.GetTranslation("ConfirmedReturnDate");
                            if (PopupControls.YesNoDialogue(_owner, _dataCollection.Configuration, question, title) == MessageBoxResult.Yes)
                            {
                                // Reuses the process's existing notice of that category if there
                                // is one. Otherwise a new process-owned notice is created, with
                                // its subject and category prefilled.
                                var notice = cockpitArticle.Process.Notices.FirstOrDefault(n => n.NoticeCategory == category);
                                Handler.NoticeHandler handler = null;
                                if (notice == null)
                                {
                                    handler = new Handler.NoticeHandler(_dataCollection, DataWarehouse.Models.Enum.OwnerType.Process);
                                }
                                else
                                {
                                    handler = new Handler.NoticeHandler(_dataCollection, notice, false);
                                }
                                handler.Owner = _owner;
                                if (notice == null)
                                {
                                    handler.TextBoxSubject.Text = category.Name;
                                    handler.SimpleRessourceCategory.ComboBox.SelectedItem = category;
                                }
                                // In both cases the date field starts at the row's return delivery
                                // date.
                                handler.DatePicker.SelectedDate = cockpitArticle.ReturnDeliveryDate;
                                handler.ShowDialog();
                                // The handler's notice is added and stored only when the dialog
                                // was saved.
                                if (handler.Saved)
                                {
                                    // Only a newly created notice is added to the process list; an
                                    // existing one is already in it.
                                    if (notice == null)
                                    {
                                        cockpitArticle.Process.Notices.Add(handler.Notice);
                                    }
                                    this.HandleSavedNotice(handler.Notice, cockpitArticle);
                                }
                            }
                        }
                        DataGrid.Items.Refresh();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                // Runs on success, on early exit and on exception, so a splash opened at either
                // point above is always closed.
                SplashScreenFactory.StopSplashScreen(topMostWindow: _owner);
            }
        }

        /// <summary>
        /// Binds the notice to the row's process through its hashcode, stores it and makes it the
        /// row's notice. For a notice with the confirmed-return-date category and a date, it copies
        /// the date to ConfirmedReturnDate, resets the row to white, non-red and non-blinking, and
        /// then recomputes the delivery infos.
        /// </summary>
        private void HandleSavedNotice(Notice notice, CockpitArticle ca)
        {
            notice.OwnerHashcode = ca.Process.Hashcode;
            StoringProcessor.HandleStorable(notice);
            ca.Notice = notice;
            if (ca.Notice.NoticeCategory != null && ca.Notice.NoticeCategory.Name == "Bestätigtes Rückholdatum")
            {
                if (ca.Notice.Date.HasValue)
                {
                    ca.ConfirmedReturnDate = ca.Notice.Date;
                    ca.IsRed = false;
                    ca.IsWhite = true;
                    ca.DaysTilReturnDeliveryDateBlinking = false;
                    CockpitArticleController.SetDeliveryProcessInfos(ref ca, ca.Process, _daysReturnDeliveryDateBlinking);
                }
            }
        }

        private void DataGrid_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            try
            {
                var cockpitArticle = DataGrid.SelectedItem as CockpitArticle;
                // Both menu items are enabled or disabled together, based on whether a row with a
                // process is selected.
                if (cockpitArticle != null && cockpitArticle.ProcessIsSet)
                {
                    MenuItemEditNotice.IsEnabled = true;
                    MenuItemEditProcessWorkingdays.IsEnabled = true;
                }
                else
                {
                    MenuItemEditNotice.IsEnabled = false;
                    MenuItemEditProcessWorkingdays.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
