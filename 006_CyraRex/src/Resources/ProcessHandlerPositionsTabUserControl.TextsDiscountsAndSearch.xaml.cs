/*
 * Runs the positions tab's commands that insert text, subtotal, horizontal-line and page-wrap
 * positions. It also applies discounts to the selected grid rows, sets article conditions on
 * service positions, and filters the positions grid by search text. Every insertion command first
 * passes a working-days gate: it is allowed when the settings permit rental without working days,
 * for selling, service and purchase processes, or for rental, installation, manufacturing and
 * charter processes that have working days. Dialog commands open a modal handler owned by _owner,
 * and only act when it reports Saved. Every _Executed handler catches and logs its exceptions.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Rtf.Export;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Controls;
using IxriNo.Visuals.Handler;
using CyraRex.Handler;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls.Ribbon.Primitives;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for ProcessHandlerPositionsTabUserControl.xaml
    /// </summary>
    public partial class ProcessHandlerPositionsTabUserControl : UserControl, INotifyPropertyChanged, ICommandPostProcessor
    {
        #region Event Handling
        /// <summary>
        /// Opens the text/subtotal dialog in Text mode and inserts the position it built when the
        /// user saves.
        /// </summary>
        private void CommandAddText_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // The null checks come before Count, so a null WorkingDays fails the clause
                // instead of throwing. Example: a RentalProcess with WorkingDays null and
                // RentalWithoutWorkingDays false fails every clause and shows the popup. A
                // SellingProcess passes whatever WorkingDays holds.
                if (_dataCollection.IxriNoSettings.RentalWithoutWorkingDays ||
                    CurrentProcessType == ProcessType.SellingProcess ||
                    CurrentProcessType == ProcessType.ServiceProcess ||
                    CurrentProcessType == ProcessType.PurchaseProcess ||
                    (CurrentProcessType == ProcessType.RentalProcess && WorkingDays != null && WorkingDays.Count > 0) ||
                    (CurrentProcessType == ProcessType.InstallationProcess && WorkingDays != null && WorkingDays.Count > 0) ||
                    (CurrentProcessType == ProcessType.ManufacturingProcess && WorkingDays != null && WorkingDays.Count > 0) ||
                    (CurrentProcessType == ProcessType.CharterProcess && WorkingDays != null && WorkingDays.Count > 0))
                {
                    // Receives the result of WorkingDayController.CloneWorkingDays(WorkingDays)
                    // rather than the control's own list. When the gate passed through the setting
                    // or a non-rental-style process type, WorkingDays may still be null or empty
                    // here.
                    ProcessArticleSubtotalTextHandler ProcessArticleSubtotalTextHandler = new ProcessArticleSubtotalTextHandler(_dataCollection, CurrentProcessType, PositionType.Text, WorkingDayController.CloneWorkingDays(WorkingDays));
                    ProcessArticleSubtotalTextHandler.Owner = _owner;
                    ProcessArticleSubtotalTextHandler.ShowDialog();
                    // Cancelling the dialog leaves Saved false, so nothing is inserted and the
                    // grid is not refreshed.
                    if (ProcessArticleSubtotalTextHandler.Saved)
                    {
                        this.InsertNewPosition(ProcessArticleSubtotalTextHandler.Position);
                        // The language combo box is reset to the current UI language after the
                        // insert and before the refresh; the other insertion commands in this file
                        // do not do this.
                        ComboBoxLanguage.SelectedItem = TranslationController.CurrentUILanguage;
                        this.RefreshDataGridPositions();
                    }
                }
                else
                {
                    // One shared translation key is used for every gate failure in this file,
                    // regardless of which process type failed.
                    PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageChooseWorkingDays"), false);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so a failure inside the dialog or the
                // insert does not escape the command.
                ex.Log();
            }
        }

        /// <summary>
        /// Lets the user pick a stored text block for CurrentClient and turns it into a new Text
        /// position, behind the same working-days gate as adding free text.
        /// </summary>
        private void CommandSelectText_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_dataCollection.IxriNoSettings.RentalWithoutWorkingDays ||
                    CurrentProcessType == ProcessType.SellingProcess ||
                    CurrentProcessType == ProcessType.ServiceProcess ||
                    CurrentProcessType == ProcessType.PurchaseProcess ||
                    (CurrentProcessType == ProcessType.RentalProcess && WorkingDays != null && WorkingDays.Count > 0) ||
                    (CurrentProcessType == ProcessType.InstallationProcess && WorkingDays != null && WorkingDays.Count > 0) ||
                    (CurrentProcessType == ProcessType.ManufacturingProcess && WorkingDays != null && WorkingDays.Count > 0) ||
                    (CurrentProcessType == ProcessType.CharterProcess && WorkingDays != null && WorkingDays.Count > 0))
                {
                    TextBlockChooseHandler TextBlockChooseHandler = new TextBlockChooseHandler(_dataCollection, CurrentClient);
                    TextBlockChooseHandler.Owner = _owner;
                    TextBlockChooseHandler.ShowDialog();
                    if (TextBlockChooseHandler.Saved)
                    {
                        // The position is assembled here, not returned by the dialog. It is marked
                        // IsLoaded like the other positions this file creates.
                        Position position = new Position();
                        position.PositionType = PositionType.Text;
                        position.IsLoaded = true;
                        // Each translation of the chosen text block becomes one PositionText: Text
                        // goes to Name and TextFormatted goes to FormattedText. Example: a block
                        // with German and English translations yields a list of two entries.
                        position.Translations =
                            TextBlockChooseHandler
                                .Current
                                .Translations
                                .Select(textBlockTranslation =>
                                    new PositionText
                                    {
                                        Name = textBlockTranslation.Text,
                                        FormattedText = textBlockTranslation.TextFormatted
                                    }).ToList();
                        
                        // Inserted as a single position; no subgroup is assigned here, unlike the
                        // subtotal command.
                        this.InsertNewPosition(position);
                        this.RefreshDataGridPositions();
                    }
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageChooseWorkingDays"), false);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Adds a subtotal, optionally followed by a line and a page break, and ties all of them to
        /// the first selected subgroup when one is selected.
        /// </summary>
        private void CommandAddSubtotal_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Null when no subgroup is selected. The gate and the assignment loop below both
                // handle that case through null checks.
                var firstSubGroup = SelectedSubGroups.FirstOrDefault();
                // Unlike the other gates, the four working-day process types also pass when only
                // the first selected subgroup has working days. Example: a RentalProcess with an
                // empty WorkingDays but a selected subgroup holding three working days passes.
                if (_dataCollection.IxriNoSettings.RentalWithoutWorkingDays ||
                    CurrentProcessType == ProcessType.SellingProcess ||
                    CurrentProcessType == ProcessType.ServiceProcess ||
                    CurrentProcessType == ProcessType.PurchaseProcess ||
                    (CurrentProcessType.In(ProcessType.RentalProcess, ProcessType.InstallationProcess, ProcessType.ManufacturingProcess, ProcessType.CharterProcess) &&
                        (
                            (WorkingDays != null && WorkingDays.Count > 0) ||
                            (firstSubGroup?.WorkingDays != null &&
                             firstSubGroup.WorkingDays.Count > 0)
                        )
                    )
                )
                {
                    // Defaults to the control's working days. The subgroup's own list replaces it
                    // only when that subgroup's variation is UseOwnWorkingDays and the list is
                    // non-empty. A subgroup with working days but another variation therefore
                    // still yields the control's list, even if the gate passed only because of
                    // that subgroup.
                    List<WorkingDay> workingDays = WorkingDays;
                    if (firstSubGroup != null && firstSubGroup.WorkingDaysUsageVariation == WorkingDaysUsageVariation.UseOwnWorkingDays && firstSubGroup.WorkingDays != null && firstSubGroup.WorkingDays.Count > 0) 
                    {
                        workingDays = firstSubGroup.WorkingDays;
                    }
                    // This CloneWorkingDays call passes an explicit second argument of null,
                    // unlike the single-argument calls elsewhere in this file.
                    ProcessArticleSubtotalTextHandler ProcessArticleSubtotalTextHandler = new ProcessArticleSubtotalTextHandler(_dataCollection, CurrentProcessType, PositionType.SubTotal, WorkingDayController.CloneWorkingDays(workingDays, null));
                    ProcessArticleSubtotalTextHandler.Owner = _owner;
                    ProcessArticleSubtotalTextHandler.ShowDialog();
                    if (ProcessArticleSubtotalTextHandler.Saved)
                    {
                        // The order of this list is the insertion order: the subtotal first, then
                        // the optional line, then the optional page break.
                        List<Position> positionsToInsert = new List<Position>();

                        // add subtotal
                        positionsToInsert.Add(ProcessArticleSubtotalTextHandler.Position);

                        // add line?
                        if (_dataCollection.IxriNoSettings.DefaultSubtotalCreateLineAfter)
                        {
                            // Uses PositionController.CreateAddPositionLine with the data
                            // collection, not this control's own CreateAddPositionLine method.
                            positionsToInsert.Add(PositionController.CreateAddPositionLine(_dataCollection));
                        }

                        // add pagebreak?
                        if (_dataCollection.IxriNoSettings.DefaultSubtotalCreatePagebreakAfter)
                        {
                            positionsToInsert.Add(PositionController.CreateAddPositionWrap(_dataCollection));
                        }

                        // Every position in the batch gets both the subgroup object and its
                        // hashcode. Example: a subtotal with line and page break gives three
                        // positions in the same subgroup. With no subgroup selected, both fields
                        // stay as the new positions were created.
                        if (firstSubGroup != null)
                        {
                            foreach (Position position in positionsToInsert)
                            {
                                position.PositionSubGroup = firstSubGroup;
                                position.SubGroupHashcode = firstSubGroup.Hashcode;
                            }
                        }

                        // The batch goes in through one InsertNewPositions call, followed by a
                        // single refresh instead of one per position.
                        this.InsertNewPositions(positionsToInsert);
                        this.RefreshDataGridPositions();
                    }
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageChooseWorkingDays"), false);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Inserts a horizontal-line position directly, without a dialog, once the working-days
        /// gate passes.
        /// </summary>
        private void CommandAddLine_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_dataCollection.IxriNoSettings.RentalWithoutWorkingDays ||
                    CurrentProcessType == ProcessType.SellingProcess ||
                    CurrentProcessType == ProcessType.ServiceProcess ||
                    CurrentProcessType == ProcessType.PurchaseProcess ||
                    (CurrentProcessType == ProcessType.RentalProcess && WorkingDays != null && WorkingDays.Count > 0) ||
                    (CurrentProcessType == ProcessType.InstallationProcess && WorkingDays != null && WorkingDays.Count > 0) ||
                    (CurrentProcessType == ProcessType.ManufacturingProcess && WorkingDays != null && WorkingDays.Count > 0) ||
                    (CurrentProcessType == ProcessType.CharterProcess && WorkingDays != null && WorkingDays.Count > 0))
                {
                    // Both flags are true, so the line is inserted and the grid refreshed
                    // immediately.
                    CreateAddPositionLine(true, true);
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageChooseWorkingDays"), false);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Builds a Line position named from the "HorizontalLine" translation and saves its name
        /// translations. The insert and refreshPositions flags let a caller build the position
        /// without adding it or without redrawing. The new position is returned in every case. Its
        /// FormattedText is RtfController.RtfPageBreak, the same value used for wraps.
        /// </summary>
        private Position CreateAddPositionLine(bool insert, bool refreshPositions)
        {
            Position position = new Position();
            position.PositionType = PositionType.Line;
            position.IsLoaded = true;
            position.Name = _dataCollection.Configuration.TranslationCollection.GetTranslation("HorizontalLine");
            // NameTranslated starts equal to Name, so both hold the current translation of the
            // key.
            position.NameTranslated = position.Name;
            position.FormattedText = RtfController.RtfPageBreak;
            // Name translations are saved before the optional insert, so they are in place whether
            // or not the position is inserted.
            ProcessController.SaveNameTranslationsForAuxiliaryPosition(_dataCollection, position, position.Name);
            if (insert)
            {
                this.InsertNewPosition(position);
            }
            // Refresh is independent of insert; a caller batching several inserts can skip it
            // until the end.
            if (refreshPositions)
            {
                this.RefreshDataGridPositions();
            }
            return position;
        }

        /// <summary>
        /// Inserts a page-wrap position directly, without a dialog, once the working-days gate
        /// passes.
        /// </summary>
        private void CommandAddWrap_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_dataCollection.IxriNoSettings.RentalWithoutWorkingDays ||
                    CurrentProcessType == ProcessType.SellingProcess ||
                    CurrentProcessType == ProcessType.ServiceProcess ||
                    CurrentProcessType == ProcessType.PurchaseProcess ||
                    (CurrentProcessType == ProcessType.RentalProcess && WorkingDays != null && WorkingDays.Count > 0) ||
                    (CurrentProcessType == ProcessType.InstallationProcess && WorkingDays != null && WorkingDays.Count > 0) ||
                    (CurrentProcessType == ProcessType.ManufacturingProcess && WorkingDays != null && WorkingDays.Count > 0) ||
                    (CurrentProcessType == ProcessType.CharterProcess && WorkingDays != null && WorkingDays.Count > 0))
                {
                    this.CreateAddPositionWrap(true, true);
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageChooseWorkingDays"), false);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Works like CreateAddPositionLine but builds a Wrap position from the "Wrap" translation.
        /// It also copies in the control's working days.
        /// </summary>
        private Position CreateAddPositionWrap(bool insert, bool refreshPositions)
        {
            Position position = new Position();
            position.PositionType = PositionType.Wrap;
            position.IsLoaded = true;
            // Only the wrap takes working days; the line built above does not set WorkingDays.
            position.WorkingDays = WorkingDayController.CloneWorkingDays(WorkingDays);
            position.Name = _dataCollection.Configuration.TranslationCollection.GetTranslation("Wrap");
            position.NameTranslated = position.Name;
            position.FormattedText = RtfController.RtfPageBreak;
            ProcessController.SaveNameTranslationsForAuxiliaryPosition(_dataCollection, position, position.Name);
            if (insert)
            {
                this.InsertNewPosition(position);
            }
            if (refreshPositions)
            {
                this.RefreshDataGridPositions();
            }
            return position;
        }

        /// <summary>
        /// Opens the day-factor discount dialog for the selected Article and Service rows. Any
        /// other selection does nothing and shows no message.
        /// </summary>
        private void CommandDayFactorDiscountPositions_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridArticles.SelectedItems != null && DataGridArticles.SelectedItems.Count > 0)
                {
                    // Cast<Position> requires every selected item to be a Position; any other item
                    // throws InvalidCastException, which the catch below logs.
                    List<Position> selectedPositions = DataGridArticles.SelectedItems.Cast<Position>().ToList();
                    selectedPositions =
                        selectedPositions.Where(p => p.PositionType.In(PositionType.Article, PositionType.Service)).ToList();
                    // The filter can leave zero rows. Example: selecting only a text row and a
                    // subtotal row gives an empty list, so no dialog opens.
                    if (selectedPositions != null && selectedPositions.Count > 0)
                    {
                        ProcessDayFactorDiscountHandler ProcessDayFactorDiscountHandler = new ProcessDayFactorDiscountHandler(_dataCollection, selectedPositions);
                        ProcessDayFactorDiscountHandler.Owner = _owner;
                        ProcessDayFactorDiscountHandler.ShowDialog();
                        if (ProcessDayFactorDiscountHandler.Saved)
                        {
                            // The grid is refreshed only after a save; this command inserts or
                            // removes no positions itself.
                            this.RefreshDataGridPositions();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens the discount-to-price dialog for the selected rows, passing CurrentDate and
        /// CurrentCustomer along with them. Unlike the day-factor and warranty commands, it also
        /// accepts SupplyArticle rows.
        /// </summary>
        private void CommandDiscountToPrice_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridArticles.SelectedItems != null && DataGridArticles.SelectedItems.Count > 0)
                {
                    List<Position> selectedPositions = DataGridArticles.SelectedItems.Cast<Position>().ToList();
                    selectedPositions =
                        selectedPositions.Where(p => p.PositionType.In(PositionType.Article, PositionType.SupplyArticle, PositionType.Service)).ToList();
                    if (selectedPositions != null && selectedPositions.Count > 0)
                    {
                        ProcessDiscountHandler ProcessDiscountHandler = new ProcessDiscountHandler(_dataCollection, selectedPositions, CurrentDate, CurrentCustomer);
                        ProcessDiscountHandler.Owner = _owner;
                        ProcessDiscountHandler.ShowDialog();
                        if (ProcessDiscountHandler.Saved)
                        {
                            this.RefreshDataGridPositions();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens the target-discount dialog with its final flag false for selected Article,
        /// SupplyArticle and Service rows. The warranty command reuses the same handler with the
        /// flag true.
        /// </summary>
        private void CommandPositionDiscount_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridArticles.SelectedItems != null && DataGridArticles.SelectedItems.Count > 0)
                {
                    List<Position> selectedPositions = DataGridArticles.SelectedItems.Cast<Position>().ToList();
                    selectedPositions =
                        selectedPositions.Where(p => p.PositionType.In(PositionType.Article, PositionType.SupplyArticle, PositionType.Service)).ToList();
                    if (selectedPositions != null && selectedPositions.Count > 0)
                    {
                        ProcessTargetDiscountHandler ProcessTargetDiscountHandler = new ProcessTargetDiscountHandler(_dataCollection, selectedPositions, CurrentDate, CurrentCustomer, false);
                        ProcessTargetDiscountHandler.Owner = _owner;
                        ProcessTargetDiscountHandler.ShowDialog();
                        if (ProcessTargetDiscountHandler.Saved)
                        {
                            this.RefreshDataGridPositions();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Edits the discount for the whole process and needs no grid selection. It starts the
        /// dialog from the _processDiscount field with a third argument of 0.
        /// </summary>
        private void CommandProcessDiscount_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                ProcessTargetProcessDiscountHandler ProcessTargetProcessDiscountHandler = new ProcessTargetProcessDiscountHandler(_dataCollection, _processDiscount, 0);
                ProcessTargetProcessDiscountHandler.Owner = _owner;
                ProcessTargetProcessDiscountHandler.ShowDialog();
                if (ProcessTargetProcessDiscountHandler.Saved)
                {
                    // The saved value is written through the ProcessDiscount property, not the
                    // field. No grid refresh follows, unlike the per-position discount commands.
                    this.ProcessDiscount = ProcessTargetProcessDiscountHandler.TargetDiscount;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens the target-discount dialog in warranty mode (final flag true) for selected Article
        /// and Service rows; SupplyArticle rows are filtered out.
        /// </summary>
        private void CommandWarrantyDiscount_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridArticles.SelectedItems != null && DataGridArticles.SelectedItems.Count > 0)
                {
                    List<Position> selectedPositions = DataGridArticles.SelectedItems.Cast<Position>().ToList();
                    selectedPositions =
                        selectedPositions.Where(p => p.PositionType.In(PositionType.Article, PositionType.Service)).ToList();
                    if (selectedPositions != null && selectedPositions.Count > 0)
                    {
                        ProcessTargetDiscountHandler ProcessTargetDiscountHandler = new ProcessTargetDiscountHandler(_dataCollection, selectedPositions, CurrentDate, CurrentCustomer, true);
                        // AugmentForm(100) is called after construction and before ShowDialog, on
                        // this warranty path only.
                        ProcessTargetDiscountHandler.AugmentForm(100);
                        ProcessTargetDiscountHandler.Owner = _owner;
                        ProcessTargetDiscountHandler.ShowDialog();
                        if (ProcessTargetDiscountHandler.Saved)
                        {
                            this.RefreshDataGridPositions();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// For a selected Service position, asks for an article condition on each of its articles
        /// and stores the results when position-only editing is enabled.
        /// </summary>
        private void CommandArticleCondition_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridArticles.SelectedItem != null)
                {
                    // Only the single SelectedItem is used here, not SelectedItems, so a multi-row
                    // selection acts on just that item.
                    Position position = (Position)DataGridArticles.SelectedItem;
                    if (position.PositionType == PositionType.Service)
                    {
                        List<ArticleCondition> article_conditions = new List<ArticleCondition>();
                        foreach (PositionArticle article in position.Articles)
                        {

                            // Called once per article with a null last argument. A null result is
                            // skipped, so the list holds only conditions that came back non-null.
                            ArticleCondition condition = ProcessUIController.SetArticleCondition(
                                _owner,
                                _dataCollection,
                                CurrentProcess,
                                article,
                                null
                            );
                            if (condition != null)
                                article_conditions.Add(condition);
                        }
                        // When PositionOnlyEditingEnabled is false, nothing gathered in the loop
                        // above is added to the data collection or stored by this method.
                        if (PositionOnlyEditingEnabled)
                        {
                            // The conditions are added to the shared collection through
                            // AddUniqueRange first. Then the conditions and the position's
                            // articles are each passed to StoringProcessor, in that order.
                            _dataCollection.ArticleConditions.AddUniqueRange(article_conditions);
                            StoringProcessor.HandleStorable(article_conditions);
                            StoringProcessor.HandleStorable(
                                position
                                .Articles
                            );
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

        /// <summary>
        /// Enter or Return in the search box runs the same search command as the toolbar. The key
        /// event is not marked handled.
        /// </summary>
        private void TextBoxPositionsSearch_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                // Executes the command with a null parameter and a null target.
                this.CommandFilterPositionsSearch.Execute(null, null);
            }
        }

        /// <summary>
        /// Moves keyboard focus into the search box.
        /// </summary>
        private void CommandFilterPositionsFocusSearch_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                this.TextBoxPositionsSearch.Focus();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Clears the subgroup selection first, so the refresh runs with only the typed search
        /// text.
        /// </summary>
        private void CommandFilterPositionsSearch_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                SelectedSubGroups.Clear();
                this.RefreshDataGridPositions(this.TextBoxPositionsSearch.Text);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Clears the subgroup selection, the search text and the grid filter, then drops the grid
        /// selection.
        /// </summary>
        private void CommandFilterPositionsReset_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                SelectedSubGroups.Clear();
                this.TextBoxPositionsSearch.Text = string.Empty;
                this.RefreshDataGridPositions(string.Empty);
                // The selection is cleared after the refresh, so it also covers a row still
                // selected once the unfiltered list is shown.
                this.DataGridArticles.SelectedItem = null;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
