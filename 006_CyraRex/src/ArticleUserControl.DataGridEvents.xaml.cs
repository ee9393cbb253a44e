/*
 * Event handlers for the article grid and its ribbon. A warehouse filter change reloads the grid
 * behind a splash screen. A selection change updates the archive, unarchive and convert buttons,
 * the details expander and the selection text. Double-click and the F7/F8 keys trigger commands,
 * and a cleanup step releases context menu commands and sidebar details. Most handlers do nothing
 * until _dataCollection is set, and UI texts come from its configuration's translations.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Resources;
using IxriNo.Visuals.Sidebar;
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Controller;
using CyraRex.Ribbon;
using CyraRex.Sidebar;
using Microsoft.Win32;
using Microsoft.Extensions.DependencyInjection;
using IxriNo.DataWarehouse.Controller.Export;

namespace CyraRex
{
    public partial class ArticleUserControl : UserControl, INotifyPropertyChanged, ITabUserControl
    {
        /// <summary>
        /// Rebuilds the grid only when data is loaded and a warehouse is selected; any exception is
        /// logged rather than rethrown.
        /// </summary>
        private void Ribbon_ComboBoxFilterWarehouseStoragePlaceChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Clearing the selection in the combo box also raises this event, so a null
                // selection skips the reload.
                if (this._dataCollection != default(DataCollection) && Ribbon.ComboBoxFilterWarehouse.SelectedItem != null)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.DebugPreview);

                    SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

                    ReRenderDataGrid();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                // Runs on every path, including when the guard above skipped showing the splash
                // screen.
                SplashScreenFactory.StopSplashScreen();
            }
        }

        private void DataGridArticle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // An empty selection or missing data falls through to the else branch, which
                // clears the expander and the selection text.
                if (_dataCollection != default(DataCollection) && DataGridArticle.SelectedItem != null)
                {
                    // This compares exact types, so any selected item that is not exactly an
                    // ArticleSummary is cast to ArticleInstance in the else branch.
                    if (DataGridArticle.SelectedItem.GetType() == typeof(ArticleSummary))
                    {
                        var summary = (ArticleSummary)DataGridArticle.SelectedItem;
                        Ribbon.UnarchiveButton.Visibility = summary.IsArchived ? Visibility.Visible : Visibility.Collapsed;
                        Ribbon.ArchiveButton.Visibility = !summary.IsArchived ? Visibility.Visible : Visibility.Collapsed;

                        Ribbon.ConvertButton.IsEnabled = false;

                        RenderExpanderContent((ArticleSummary)DataGridArticle.SelectedItem);

                        // Summary rows report the total Amount across all selected rows. For
                        // example, two summaries with Amount 3 and 5 show the "FormSelected"
                        // translation followed by 8.
                        SetSelectedTextes(DataGridArticle.SelectedItems.Cast<ArticleSummary>().ToList().Sum(s=>s.Amount));
                    }

                    else
                    {
                        Ribbon.ConvertButton.IsEnabled = true;
                        var instance = (ArticleInstance)DataGridArticle.SelectedItem;
                        Ribbon.UnarchiveButton.Visibility = instance.IsArchived ? Visibility.Visible : Visibility.Collapsed;
                        Ribbon.ArchiveButton.Visibility = !instance.IsArchived ? Visibility.Visible : Visibility.Collapsed;

                        RenderExpanderContent(instance.Summary, instance);

                        // Instance rows report how many rows are selected, not an amount.
                        SetSelectedTextes(DataGridArticle.SelectedItems.Count);

                    }
                }
                else
                {
                    ResetExpander();
                    ResetSelectedTextes();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void SetSelectedTextes(decimal count)
        {
            // The count is appended after the translated label, separated by a space.
            TextBlockSelectedAmount.Text = $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormSelected")} {count}";
        }
        private void ResetSelectedTextes()
        {
            TextBlockSelectedAmount.Text = "";
        }
        private void DataGridArticle_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var element = e.MouseDevice.DirectlyOver;

                // Edit runs only when the element under the mouse sits inside a ListViewItem, so
                // double-clicks elsewhere in the control are ignored.
                if (element != default(IInputElement) && (element is FrameworkElement) && (element as FrameworkElement).FindAncestor<ListViewItem>() != default(ListViewItem))
                {
                    CommandEdit.Execute(null, null);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        public void SelectArticleInGrid(ArticleInstance article)
        {
        }

        public void SelectArticleInGrid(ArticleSummary summary)
        {
        }

        private void DataGridArticle_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // F7 and F8 act as shortcuts for the short barcode print export and the short
                // print export; other keys pass through untouched.
                if (e.Key == Key.F7)
                {
                    CommandExportPrintBarcodeShort.Execute(null, null);
                }

                else if(e.Key==Key.F8)
                {
                    CommandExportPrintShort.Execute(null, null);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Strips commands from every registered context menu's item tree, then lets both sidebar
        /// detail views do their own cleanup.
        /// </summary>
        public void CleanUpGarbage()
        {
            foreach (var item in _contextMenus)
            {
                Auxiliaries.ClearCommandsForItemCollectionRecursive(item.Items);
            }
            // Emptying the list means a second call does not walk menus that were already cleared.
            _contextMenus.Clear();


            ArticlePiecesSidebarDetails.CleanUpGarbage();
            ProcessesSidebarDetails.CleanUpGarbage();
        }

    }
}
