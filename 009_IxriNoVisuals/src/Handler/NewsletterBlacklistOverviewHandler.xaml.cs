/*
 * Lists the newsletter blacklist in a data grid, opens NewsletterBlacklistHandler dialogs to add
 * or edit entries, and deletes the selected entries. The constructor translates the controls,
 * wires the commands, builds the grid columns from configuration and binds the grid to the data
 * collection's blacklist. After a dialog reports Saved, or after a delete, ReRenderDataGrid
 * rebinds the grid so it shows the collection's current contents. A delete marks each selected
 * entry as deleted, removes it from the collection, passes it to StoringProcessor and records a
 * history entry.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für NewsletterBlacklistOverviewHandler.xaml
    /// </summary>
    public partial class NewsletterBlacklistOverviewHandler : Window
    {
        private DataCollection _dataCollection;
        readonly bool _isInitialized;
        public RoutedCommand CommandNew = new RoutedCommand();
        public RoutedCommand CommandEdit = new RoutedCommand();
        public RoutedCommand CommandDelete = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();

        public NewsletterBlacklistOverviewHandler(DataCollection dataCollection)
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            this.TranslateControls();
            HandleCommandBindings();
            // The columns come from the configured column list and are created before any items
            // are bound.
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.NewsletterBlacklistColumns, true);
            ReRenderDataGrid();
        }

        /// <summary>
        /// Clearing ItemsSource before assigning the collection again makes the grid re-read it, so
        /// entries that the dialogs added or the delete removed show up.
        /// </summary>
        public void ReRenderDataGrid()
        {
            DataGrid.ItemsSource = null;
            DataGrid.ItemsSource = _dataCollection.NewsletterBlacklist;
        }

        public void HandleCommandBindings()
        {
            // add new button functionality
            CommandBinding binding1 = new CommandBinding(CommandNew, CommandNew_Executed);
            CommandBindings.Add(binding1);
            this.ButtonNew.Command = CommandNew;

            // add edit button functionality
            CommandBinding binding2 = new CommandBinding(CommandEdit, CommandEdit_Executed);
            CommandBindings.Add(binding2);
            this.ButtonEdit.Command = CommandEdit;

            // add delete button functionality
            CommandBinding binding3 = new CommandBinding(CommandDelete, CommandDelete_Executed);
            CommandBindings.Add(binding3);
            this.ButtonDelete.Command = CommandDelete;

            // add cancel button functionality
            CommandBinding binding4 = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(binding4);
            this.ButtonClose.Command = CommandCancel;

            // Escape is the only key gesture here, and it closes the window.
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Here the culture is set inside TranslateControls, before the translator instance is
        /// fetched, and the title is set from TranslateCode.
        /// </summary>
        private void TranslateControls()
        {
            // title
            CultureControls.InitializeCulture(_dataCollection);
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);
            Title = controlTranslator.TranslateCode("TitleNewsletterBlacklist");
            controlTranslator.TranslateLabel(LabelBlacklist, "FormNewsletterBlacklist");
            controlTranslator.TranslateButton(ButtonNew, "ButtonNew");
            controlTranslator.TranslateButton(ButtonEdit, "ButtonEdit");
            controlTranslator.TranslateButton(ButtonDelete, "ButtonDelete");
            controlTranslator.TranslateButton(ButtonClose, "ButtonClose");
        }

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Read-only mode disables the grid, which also stops double-click editing, and the new,
        /// edit and delete buttons. The close button stays usable.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;

            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }

            DataGrid.IsEnabled = !isReadOnly;
            ButtonNew.IsEnabled = !isReadOnly;
            ButtonEdit.IsEnabled = !isReadOnly;
            ButtonDelete.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// ShowDialog blocks until the dialog closes; the grid is rebound only if the dialog saved
        /// at least once.
        /// </summary>
        private void CommandNew_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                var newsletterBlacklistHandler = new NewsletterBlacklistHandler(_dataCollection);
                newsletterBlacklistHandler.Owner = this;
                newsletterBlacklistHandler.ShowDialog();

                if (newsletterBlacklistHandler.Saved)
                {
                    ReRenderDataGrid();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Does nothing when no row is selected; otherwise only the grid's SelectedItem is edited.
        /// The dialog works on that same instance, so the rebound row shows the saved values.
        /// </summary>
        private void CommandEdit_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGrid.SelectedItem != null)
                {
                    var newsletterEntry = (NewsletterBlacklistEntry)DataGrid.SelectedItem;
                    var newsletterBlacklistHandler = new NewsletterBlacklistHandler(_dataCollection, newsletterEntry);
                    newsletterBlacklistHandler.Owner = this;
                    newsletterBlacklistHandler.ShowDialog();

                    if (newsletterBlacklistHandler.Saved)
                    {
                        ReRenderDataGrid();
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void CommandDelete_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // One confirmation covers the whole selection, and only OK goes on to delete.
                var result = PopupControls.DialogueDeleteObject(this, _dataCollection.Configuration, "BlacklistEntry");
                if (result == MessageBoxResult.OK)
                {
                    for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                    {
                        // Selected items that are not NewsletterBlacklistEntry objects come
                        // through the as-cast as null and are skipped.
                        NewsletterBlacklistEntry newsletterBlacklistEntry = DataGrid.SelectedItems[i] as NewsletterBlacklistEntry;
                        if (newsletterBlacklistEntry != null)
                        {
                            // The entry is flagged as deleted before StoringProcessor receives it,
                            // and the deletion is then recorded in the history.
                            newsletterBlacklistEntry.IsDeleted = true;
                            _dataCollection.NewsletterBlacklist.Remove(newsletterBlacklistEntry);
                            StoringProcessor.HandleStorable(newsletterBlacklistEntry);
                            HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.NewsletterBlacklistEntry, newsletterBlacklistEntry);
                        }
                    }
                    ReRenderDataGrid();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// A double-click opens the editor only when the element under the mouse sits inside a
        /// DataGridRow, so clicks on headers or empty space are ignored. CommandEdit then edits the
        /// current SelectedItem.
        /// </summary>
        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var row = e.MouseDevice.DirectlyOver;
                if (row != null)
                {
                    if (row is FrameworkElement)
                    {
                        var dataGridRow = ((FrameworkElement)row).FindAncestor<DataGridRow>();
                        if (dataGridRow != null)
                        {
                            CommandEdit.Execute(null, null);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Stops the splash screen and brings this window to the front once it has loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();
                Activate();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Gives focus back to the owner window, if there is one, after this window closes.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
    }
}
