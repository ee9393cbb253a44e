/*
 * Handles commands and UI events for the positions grid. Two comment commands open a text dialog
 * prefilled from the first selected position. On save, they write the entered text to every
 * selected position, store those positions only when position-only editing is on, and refresh the
 * grid. A settings command edits the summary suggestion settings in the shared configuration and
 * reloads the suggestions. Expander buttons act as a group in which a click switches off every
 * other button, and the configuration records the active button's name. After a successful move to
 * a new service process, the selected positions are removed from this view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controls;
using IxriNo.Visuals.Handler;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaktionslogik für ProcessHandlerPositionsTabUserControl.xaml
    /// </summary>
    public partial class ProcessHandlerPositionsTabUserControl : UserControl, INotifyPropertyChanged, ICommandPostProcessor
    {
        #region PositionCommands
        private void CommandEditPositionComment_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Snapshot of the selection taken before the dialog opens; the dialog's getter
                // shows the first item's Comment, or null when nothing is selected.
                var selectedItems = DataGridArticles.SelectedItems.Cast<Position>().ToList();
                // Filled only through the setter callback given to the dialog, so it stays null if
                // the dialog never calls it.
                string newComment = null;
                var commentDialog = new SimpleTextHandler(_dataCollection.GetTranslation("WindowEditCommentTitle"), _dataCollection.GetTranslation("FormComment"), () => selectedItems.FirstOrDefault()?.Comment, s => newComment = s)
                {
                    Owner = _owner
                };

                commentDialog.ShowDialog();

                // Only a saved dialog applies changes; cancelling leaves the positions and the
                // grid untouched.
                if (commentDialog.Saved)
                {
                    // Example: with three rows selected, the entered text replaces the Comment of
                    // all three, not only the first row whose value was shown.
                    selectedItems.ForEach(p => p.Comment = newComment);
                    // Without position-only editing, the new comments stay on the objects and are
                    // not passed to StoringProcessor here.
                    if (PositionOnlyEditingEnabled)
                    {
                        StoringProcessor.HandleStorable(selectedItems);
                    }

                    RefreshDataGridPositions();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so a failing command does not escape the
                // handler.
                ex.Log();
            }
        }
        /// <summary>
        /// Same flow as the Comment command but reads and writes Comment2 and uses its own dialog
        /// texts.
        /// </summary>
        private void CommandEditPositionComment2_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var selectedItems = DataGridArticles.SelectedItems.Cast<Position>().ToList();
                string newComment = null;
                var commentDialog = new SimpleTextHandler(_dataCollection.GetTranslation("WindowEditComment2Title"), _dataCollection.GetTranslation("FormComment2"), () => selectedItems.FirstOrDefault()?.Comment2, s => newComment = s)
                {
                    Owner = _owner
                };

                commentDialog.ShowDialog();

                if (commentDialog.Saved)
                {
                    selectedItems.ForEach(p => p.Comment2 = newComment);
                    if (PositionOnlyEditingEnabled)
                    {
                        StoringProcessor.HandleStorable(selectedItems);
                    }

                    RefreshDataGridPositions();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion
        private void CommandQuickAddSettings_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var handler = new SummarySuggestionSettingsHandler(_dataCollection)
                {
                    Owner = _owner
                };

                // Existing settings prefill the form; when they are null, the dialog opens without
                // prefill.
                if (_dataCollection.Configuration.SummarySuggestionSettings != null)
                {
                    handler.AugmentForm(_dataCollection.Configuration.SummarySuggestionSettings);
                }

                handler.ShowDialog();

                if (handler.Saved)
                {
                    // The saved settings object replaces the configuration value before the
                    // suggestions are rebuilt for the current process type.
                    _dataCollection.Configuration.SummarySuggestionSettings = handler.CurrentStorable;
                    RefreshSummarySuggestions(_dataCollection, CurrentProcessType);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        private List<ExpanderButton> GetAllPositionExpanderButtons()
        {
            return GridPositionExpanderButtons.Children.OfType<ExpanderButton>().ToList();
        }
        private void PositionExpanderButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is ExpanderButton current)
            {
                // ToList gives a separate list, so removing the clicked button does not change the
                // grid's children.
                var all = GetAllPositionExpanderButtons();
                // The clicked button is excluded so its own toggled state is kept while every
                // other button is switched off.
                all.Remove(current);
                foreach (var other in all)
                {
                    other.IsActive = false;
                }

                // The configuration holds the name of the active button, or null when the click
                // left no button active.
                if (current.IsActive)
                {
                    _dataCollection.Configuration.ProcessHandlerPositionsTabUserControlCurrentPositionExpanderButton = current.Name;
                }
                else
                {
                    _dataCollection.Configuration.ProcessHandlerPositionsTabUserControlCurrentPositionExpanderButton = null;
                }
            }
        }

        private void ExpanderButtonArticleSelectionGroups_OnIsActiveChanged(object sender, bool isActive)
        {
            try
            {
                // Collapsed rather than Hidden, so the grid takes no layout space while the
                // expander is inactive.
                GridArticleSelectionGroups.Visibility = isActive ? Visibility.Visible : Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public void OnAfterCommandExecuted(ICommand command, CommandPostProcessorArgs e)
        {
            if (command == PositionCommands.MoveServicePositionToNewServiceProcess)
            {
                // Only a successful run whose data context is a Process triggers removal; other
                // commands pass through unchanged.
                if (e.Successfull && e.DataContext is IxriNo.DataWarehouse.Models.Storable.Process)
                {
                    // The selection is copied first, so removing positions during the loop does
                    // not alter the list being iterated.
                    var selectedPositions = DataGridArticles.SelectedItems.OfType<Position>().ToList();
                    foreach (var position in selectedPositions)
                    {
                        RemovePositionRecursive(position, true, false);
                        RefreshDataGridPositions();
                    }
                }
            }
        }
    }
}
