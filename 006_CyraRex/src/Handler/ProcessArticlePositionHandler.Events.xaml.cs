/*
 * Handles the control events of the position editing window and holds a few helpers for the day
 * factor, the rental scale and the document directory. Almost every handler passes the work to a
 * helper on the same window, such as CalculatePrice, Save or SetCalculationBase, inside a
 * try/catch that logs the exception and leaves the window open. Many handlers check _isInitialized
 * first, so events raised while the form is being filled don't change position state. The nullable
 * flags _exchangePriceChanged and _exchangeDailyFlatRateChanged are set around CalculatePrice
 * calls, so a handler that fires while a flag has a value skips its own recalculation.
 */
using Devart.Data.MySql;
using Hardcodet.Wpf.TaskbarNotification;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using CyraRex;
using CyraRex.Controller;
using CyraRex.Models;
using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using SaasModels = RenreTra.TransferModels;


namespace CyraRex.Handler
{
    /// <summary>
    /// Interaction logic for ProcessArticlePositionHandler.xaml
    /// </summary>
    public partial class ProcessArticlePositionHandler : Window, IResizableWindow, INotificationWindow
    {
        #region member

          /// <summary>
          /// Stores the chosen day factor type and syncs the factor box with it. Only
          /// OverrideDayFactor makes the box editable and keeps whatever value the user typed.
          /// Default recomputes the factor from the current rental scale and working days, but only
          /// once a position is loaded. IgnoreDayFactor shows the number of charged days instead.
          /// The parameter carries any of these types, not just the ignore case.
          /// </summary>
          private void SetDayFactorType(PositionDayFactorType ignoreDayFactor)
        {
            _dayFactorType = ignoreDayFactor;

            bool isReadOnly = (_dayFactorType != PositionDayFactorType.OverrideDayFactor);
                

            TextBoxFactor.IsReadOnly = isReadOnly;

            // With Default and no position yet, the factor box keeps its previous value.
            if (_dayFactorType == PositionDayFactorType.Default && _position != null)
                TextBoxFactor.Value = RentalScale.CalculateFactor(_rentalScale, _workingDays, 0);
            else
            if (_dayFactorType == PositionDayFactorType.IgnoreDayFactor)
                TextBoxFactor.Value = WorkingDay.GetAmountChargedDays(_workingDays);

            // The price is recalculated for every type, including Override, so the totals always
            // follow the factor now shown.
            CalculatePrice();
        }

        /// <summary>
        /// Stores the scale first and then refreshes the working-days grid. It doesn't recalculate
        /// the price itself.
        /// </summary>
        private void SetRentalScale(RentalScale rentalScale)
        {
            _rentalScale = rentalScale;

            RefreshDataGridWorkingDays();
        }

        private void InitializeTabDirectoryDocuments()
        {
            // The edit flag passed to the documents control comes from the PROCESS/EDIT right, so
            // users without it get the control without edit rights.
            DirectoryDocumentsUserControl.Initialize(_dataCollection, this,
            UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT"));
        }

        /// <summary>
        /// Binds the documents control to the given position's path, its document list and the
        /// process's Sharepoint controller.
        /// </summary>
        private void AugmentFormDirectoryDocuments(Position position)
        {
            // A position with no directory of its own inherits the process directory, but only
            // when the process has a non-empty one.
            if (string.IsNullOrEmpty(position.DirectoryDocumentPath) == true && _process != null && string.IsNullOrEmpty(_process.DirectoryDocumentPath) == false)
                position.DirectoryDocumentPath = _process.DirectoryDocumentPath;


            DirectoryDocumentsUserControl.SelectedPath = position.DirectoryDocumentPath;
            DirectoryDocumentsUserControl.SharepointController = _process.SharepointController;
            DirectoryDocumentsUserControl.SourceDocuments = position.Documents;
            DirectoryDocumentsUserControl.Storable = position;
        }

        /// <summary>
        /// Merges the documents control's state back into the position and then resolves its final
        /// directory path. This method always returns true.
        /// </summary>
        private bool SaveDirectoryDocuments(Position position)
        {
            string newPath = position.DirectoryDocumentPath;
            // Add Documents to the original list
            foreach (var doc in DirectoryDocumentsUserControl.Documents)
            {
                // Documents are matched by Hashcode, so a document already on the position isn't
                // added twice. For example, position A,B plus control A,B,C yields A,B,C. Each
                // check scans the whole list.
                if (position.Documents.Count(d => d.Hashcode == doc.Hashcode) == 0)
                    position.Documents.Add(doc);
            }

            // Add removed Documents to the list of removed documents
            foreach (var doc in DirectoryDocumentsUserControl.RemovedDocuments)
            {
                // Removed documents are deduplicated by Hashcode in the same way. Nothing here
                // takes them out of position.Documents.
                if (position.RemovedDocuments.Count(d => d.Hashcode == doc.Hashcode) == 0)
                    position.RemovedDocuments.Add(doc);
            }

            // The controller receives both the stored path and the control's selected path, plus
            // the control's Sharepoint controller, and its result replaces the position's path.
            position.DirectoryDocumentPath = DirectoryDocumentController.GetDirectoryDocumentPath(_dataCollection, newPath, "", DirectoryDocumentsUserControl.SelectedPath, DirectoryDocumentsUserControl.SharepointController, position.DirectoryDocumentPath);

            return true;
        }

        #endregion

        #region events

        /// <summary>
        /// After initialization, the typed factor becomes the override value and is mirrored into
        /// the purchasing price day factor box. The price is recalculated even before
        /// initialization.
        /// </summary>
        private void TextBoxDayFactor_ValueChanged(object sender, RoutedEventArgs<decimal> d)
        {
            try
            {
                if (_isInitialized)
                {
                    _dayFactorOverrideValue = d.Value;
                    TextBoxPurchasingPriceDayFactor.Value = _dayFactorOverrideValue;
                }

                CalculatePrice();
            }
            catch (Exception e)
            {
                e.Log();
            }
        }

        /// <summary>
        /// All logic for amount changes lives in HandleAmountChanging.
        /// </summary>
        private void Amount_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                HandleAmountChanging();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Derives the performance period from the selected working days when the button is
        /// pressed.
        /// </summary>
        private void ButtonGetPerformancePeriod_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CalculatePerformancePeriodFromWorkingDays();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ImageChooseSourceArticle_MouseLeftButtonUp_1(object sender, RoutedEventArgs e)
        {
            try
            {
                ChooseSourceArticle();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandEditArticle_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                EditSourceArticle();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ImageCustomerArticlePriceHistory_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ShowCustomerArticlePriceHistory();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens the working-days selection through ChooseWorkingDays.
        /// </summary>
        private void ButtonChooseWorkingDays_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ChooseWorkingDays();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The dynamic amount only affects the price once the form is initialized. Changes made
        /// while it loads are ignored.
        /// </summary>
        private void DynamicAmount_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                    CalculatePrice();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Keeps the tax selection consistent with the chosen account. An account dictates its tax
        /// and locks the tax controls, while no account lets the user pick a tax.
        /// </summary>
        private void ComboBoxAccount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    var account = ComboBoxAccount.SelectedItem as Account;

                    // Choosing a different account applies that account's tax. Reselecting the
                    // position's stored account restores the position's own tax, so a reset
                    // doesn't overwrite a tax that differs from the account default.
                    if (account != null)
                    {
                        // set tax item to account when account changed, but to position when position is reset
                        if (account != _position.Account)
                            ComboBoxTax.SelectedItem = account.Tax;
                        else
                            ComboBoxTax.SelectedItem = _position.Tax;

                        ComboBoxTax.IsEnabled = false;
                        ImageNewTax.IsEnabled = false;
                    }
                    else
                    {
                        // Without an account, an empty tax selection falls back to _defaultTax,
                        // but an existing choice is kept.
                        if (ComboBoxTax.SelectedItem == null)
                        {
                            ComboBoxTax.SelectedItem = _defaultTax;
                        }

                        // The && binds tighter than ||. The tax stays editable when the window
                        // isn't read-only, or when it is an invoice that is neither exported nor
                        // cancelled. For example, a read-only, unexported, uncancelled invoice
                        // still allows a tax change.
                        ComboBoxTax.IsEnabled = !IsReadOnly || _processVariation == ProcessVariation.Invoice && _process.IsExported == false && _process.IsCancelled == false;
                        ImageNewTax.IsEnabled = !IsReadOnly || _processVariation == ProcessVariation.Invoice && _process.IsExported == false && _process.IsCancelled == false;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxPriceGroup_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // A null price group, as when the list is empty or being replaced, is ignored.
                // Otherwise the price is looked up for the anonymous summary article.
                if (_isInitialized && ComboBoxPriceGroup.SelectedItem != null)
                    GetPriceForPriceGroup(_anonymousSummaryArticle, (PriceGroup)ComboBoxPriceGroup.SelectedItem);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Recalculates after a price field change. The flag value false marks this field, while
        /// the exchange price handler sets true. Both are visible to CalculatePrice through the
        /// field.
        /// </summary>
        private void ValidateTextBoxDecimal_ValueChanged(object sender, RoutedEventArgs<decimal> e)
        {
            try
            {
                // If a flag already has a value, a recalculation is in progress and this event is
                // skipped.
                if (_exchangePriceChanged.HasValue == false)
                {
                    _exchangePriceChanged = false;
                    CalculatePrice();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                // The flag is reset on every exit, including when CalculatePrice throws. Otherwise
                // a failed recalculation would leave the guard set and block later edits.
                _exchangePriceChanged = null;
            }
        }

        
        /// <summary>
        /// Same guard as the price field, but it sets true to mark the change as coming from the
        /// exchange price field.
        /// </summary>
        private void ValidateTextBoxExchangePriceDecimal_ValueChanged(object sender, RoutedEventArgs<decimal> e)
        {
            try
            {
                if (_exchangePriceChanged.HasValue == false)
                {
                    _exchangePriceChanged = true;
                    CalculatePrice();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                _exchangePriceChanged = null;
            }
        }

        /// <summary>
        /// The daily flat rate uses its own flag, separate from the price flags, and this handler
        /// only ever sets it to true.
        /// </summary>
        private void ValidateTextBoxExchangeDailyFlatRateDecimal_ValueChanged(object sender, RoutedEventArgs<decimal> e)
        {
            try
            {
                if (_exchangeDailyFlatRateChanged.HasValue == false)
                {
                    _exchangeDailyFlatRateChanged = true;
                    CalculatePrice();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                _exchangeDailyFlatRateChanged = null;
            }
        }

        /// <summary>
        /// Enforces the article's maximum discount on every key release. The limit can depend on
        /// the process client, which may be null. A value above the limit is clamped unless the
        /// user holds the override right, e.g. a maximum of 10 turns an entered 15 into 10.
        /// </summary>
        private void TextBoxDiscount_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (_position != null && _position.ArticleSummary != null)
                {
                    decimal maxDiscount = _position.ArticleSummary.GetMaximumDiscount(_process?.Client);

                    if (TextBoxDiscount.Value > maxDiscount && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process,
                        "OVERWRITE_MAIXMUMDISCOUNT") == false)
                    {
                        TextBoxDiscount.Value = maxDiscount;

                        // The translated text is a format string that receives the limit,
                        // formatted with the configured default decimals format.
                        string errorMessage = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageMaxDiscount"),
                                                                                                                                maxDiscount.ToString(_dataCollection.IxriNoSettings.DefaultDecimalsFormat));
                        PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false, 0, 0);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The tax change is not guarded by _isInitialized, so selections made while the form loads
        /// also recalculate the price.
        /// </summary>
        private void ComboBoxTax_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                CalculatePrice();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ImageNewTax_MouseLeftButtonUp_1(object sender, RoutedEventArgs e)
        {
            try
            {
                AddNewTax();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ImageNewAccount_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                AddNewAccount();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Creates a cost center in a modal dialog. After a successful save, it reloads both cost
        /// center lists sorted by number and selects the new entry in the cost center list.
        /// </summary>
        private void CommandNewCostCenter_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                var newCostCenterHandler = new CostCenterHandler(_dataCollection);
                newCostCenterHandler.Owner = this;
                newCostCenterHandler.ShowDialog();
                if (newCostCenterHandler.Saved == true)
                {
                    AddItemsForComboBox(ComboBoxCostCenter, _dataCollection.CostCenters.OrderBy(c => c.Number).ToList(), true);
                    ComboBoxCostCenter.SelectedItem = newCostCenterHandler.CurrentStorable;

                    // The counter cost center selection is captured before its items are replaced,
                    // so the previous choice can be restored afterwards.
                    var selectedCounterCostCenter = ComboBoxCounterCostCenter.SelectedItem;
                    AddItemsForComboBox(ComboBoxCounterCostCenter, _dataCollection.CostCenters.OrderBy(c => c.Number).ToList(), true);
                    ComboBoxCounterCostCenter.SelectedItem = selectedCounterCostCenter;

                    // add new item to Ressources
                    ((RessourcesUserControl)TabManager.GetInstantiatedTabManager().GetLayoutDocument(TabManagerTabs.Ressources, false).Content).RefreshDataGridAll();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Mirror of the cost center command. The new entry is selected in the counter list, while
        /// the cost center list keeps its previous selection.
        /// </summary>
        private void CommandNewCounterCostCenter_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                var newCostCenterHandler = new CostCenterHandler(_dataCollection);
                newCostCenterHandler.Owner = this;
                newCostCenterHandler.ShowDialog();
                if (newCostCenterHandler.Saved == true)
                {
                    AddItemsForComboBox(ComboBoxCounterCostCenter, _dataCollection.CostCenters.OrderBy(c => c.Number).ToList(), true);
                    ComboBoxCounterCostCenter.SelectedItem = newCostCenterHandler.CurrentStorable;

                    var selectedCostCenter = ComboBoxCostCenter.SelectedItem;
                    AddItemsForComboBox(ComboBoxCostCenter, _dataCollection.CostCenters.OrderBy(c => c.Number).ToList(), true);
                    ComboBoxCostCenter.SelectedItem = selectedCostCenter;

                    // add new item to Ressources
                    ((RessourcesUserControl)TabManager.GetInstantiatedTabManager().GetLayoutDocument(TabManagerTabs.Ressources, false).Content).RefreshDataGridAll();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CancelButton_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closes without saving. Saved keeps whatever value an earlier Apply gave it.
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Apply saves and keeps the window open. Saved is only ever set to true here,
                // never back to false.
                if (Save(false) == true)
                    Saved = true;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void SaveButton_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                // The window closes only after a successful save. A failed save leaves it open
                // with the entered data.
                if (Save(false) == true)
                {
                    Saved = true;
                    Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ImageInvalidAmount_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Jumps to the disposal tab, which runs the tab selection handler and may render
                // the disposal overview.
                TabControl.SelectedItem = TabItemDisposal;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxCalculationBase_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // _refreshingComboBoxCalculationBase suppresses the event while the list is
                // refilled in code. The price group passed along may be null.
                if (_isInitialized && _refreshingComboBoxCalculationBase == false)
                    SetCalculationBase((CalculationBase)ComboBoxCalculationBase.SelectedItem, (PriceGroup)ComboBoxPriceGroup.SelectedItem);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void RadioButtonCharge_Checked_1(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                    SetPositionCharged(CheckBoxCharge.IsChecked);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CheckBoxHidePrices_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Hiding prices is inverted into a show flag, so checked means
                // SetShowPrices(false).
                if (_isInitialized)
                    SetShowPrices(!CheckBoxHidePrices.IsChecked);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CheckBoxHideOnPacklist_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Likewise inverted: a checked box means the position isn't shown on the packlist.
                if (_isInitialized)
                    SetShowOnPacklist(!CheckBoxHideOnPacklist.IsChecked);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Refuses to ignore a Crew or Transport position for disposition when disposed articles
        /// already exist. The user is told why and the box is unchecked again.
        /// </summary>
        private void CheckBoxIgnoreForDispo_OnCheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    if (CheckBoxIgnoreForDispo.IsChecked && _anonymousSummaryArticle != null &&
                        _anonymousSummaryArticle.ArticleType.In(ArticleType.Crew, ArticleType.Transport) && _disposedArticles != null && _disposedArticles.Count > 0)
                    {
                        PopupControls.OkDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDisposedArticlesInCrewOrTransportPositions"),
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDisposedArticlesInCrewOrTransportPositionsHeadline"));
                        CheckBoxIgnoreForDispo.IsChecked = false;
                    }

                    // Checked here means the box survived the check above. An ignored position
                    // then reserves nothing, so the reserved quantity is set to 0.
                    if (CheckBoxIgnoreForDispo.IsChecked == true)
                    {
                        NumericUpDownReservedQuantity.NumValue = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CheckBoxIgnoreForDelivery_OnCheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // The flag goes straight to SetIgnoreForDelivery once the form is initialized.
                if (_isInitialized)
                    SetIgnoreForDelivery(CheckBoxIgnoreForDelivery.IsChecked);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CheckBoxOptionalPosition_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    // Same rule as ignoring for disposition: a Crew or Transport position with
                    // disposed articles can't become optional. Only an allowed state reaches
                    // SetOptionalPosition.
                    if (CheckBoxOptionalPosition.IsChecked && _anonymousSummaryArticle != null &&
                        _anonymousSummaryArticle.ArticleType.In(ArticleType.Crew, ArticleType.Transport) && _disposedArticles != null && _disposedArticles.Count > 0)
                    {
                        PopupControls.OkDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDisposedArticlesInCrewOrTransportPositions"),
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDisposedArticlesInCrewOrTransportPositionsHeadline"));
                        CheckBoxOptionalPosition.IsChecked = false;
                    }
                    else
                    {
                        SetOptionalPosition(CheckBoxOptionalPosition.IsChecked);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The disposal overview is rendered the first time the disposal tab is selected. After
        /// that, any selection change triggers it, whatever tab is selected, but only when more
        /// than two seconds have passed since the last render. For example, a render at t=0 skips a
        /// change at t=1.5 and renders again at t=3.
        /// </summary>
        private void TabControl_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // SelectionChanged is a bubbling routed event, so selection changes in lists
                // inside the tabs can reach this handler too. The two-second window limits how
                // often the overview is rebuilt.
                if ((TabControl.SelectedItem == TabItemDisposal && _lastSelectionChanged.HasValue == false) ||
                    (_lastSelectionChanged.HasValue == true && (DateTime.Now - _lastSelectionChanged.Value).TotalSeconds > 2))
                {
                    RenderDisposalOverview();
                    _lastSelectionChanged = DateTime.Now;
                }
                else
                    e.Handled = true;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxDayFactorType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Not guarded by _isInitialized, so the day factor type is applied whenever the
                // selection changes.
                SetDayFactorType((PositionDayFactorType)ComboBoxDayFactorType.SelectedItem);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxRentalScale_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Like the day factor type, the rental scale is applied on every selection change.
                SetRentalScale((RentalScale)ComboBoxRentalScale.SelectedItem);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonAddSerial_Click(object sender, RoutedEventArgs a)
        {
            try
            {
                AddSerialToPosition();
            }
            catch (Exception e)
            {
                e.Log();
            }
        }

        private void ButtonDeleteSerial_Click(object sender, RoutedEventArgs a)
        {
            try
            {
                // Every selected grid row is treated as a Serial and removed in one call.
                DeleteSerialsFromPosition(DataGridSerials.SelectedItems.Cast<Serial>().ToList());
            }
            catch (Exception e)
            {
                e.Log();
            }
        }


        private void CheckBoxPurchaseQuantityEqualsSalesQuantity_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // While checked, the purchasing amount is locked. The sales amount is copied once,
                // at the moment of checking. Unchecking re-enables the field and keeps the copied
                // value.
                if (CheckBoxPurchaseQuantityEqualsSalesQuantity.IsChecked == true)
                {
                    NumericUpDownPurchasingAmount.IsEnabled = false;
                    NumericUpDownPurchasingAmount.NumValue = NumericUpDownAmount.NumValue;
                }
                else
                    NumericUpDownPurchasingAmount.IsEnabled = true;
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex, null);
            }
        }

        private void UseTargetMargin_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // In target margin mode, the margin box is editable unless the window is
                // read-only. The single price and the billing type are locked, so the margin
                // drives the price.
                _useTargetMargin = true;
                TextBoxSinglePrice.IsEnabled = false;
                TextBoxTargetMargin.IsEnabled = IsReadOnly == false;
                ComboBoxBillingType.IsEnabled = false;
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex, null);
            }
        }

        private void UseTargetMargin_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Leaving target margin mode gives control back to the single price and billing
                // type, still respecting read-only. Neither this handler nor the checked one
                // recalculates the price.
                _useTargetMargin = false;
                TextBoxSinglePrice.IsEnabled = IsReadOnly == false;
                TextBoxTargetMargin.IsEnabled = false;
                ComboBoxBillingType.IsEnabled = IsReadOnly == false;
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex, null);
            }
        }

        private void CommandSelectConnectedPosition_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // The chooser receives the current position as a one-element list. The connected
                // orders tab is refreshed only after the chooser is saved.
                var chooseHandler = new SelectLinkedOrderPositionChooseHandler(_dataCollection, _position.SingleObjectToList(), ProcessHandlerManager.Instance);
                chooseHandler.Owner = this;
                chooseHandler.ShowDialog();
                if (chooseHandler.Saved == true)
                {
                    ConnectedOrdersTabUserControl.AugmentForm(_position);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        private void ComboBoxBillingType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // A selection that isn't a BillingType, including null, leaves the billing type
                // and the price unchanged.
                var newBillingType = ComboBoxBillingType.SelectedItem as BillingType;
                if (newBillingType != null)
                {
                    _billingType = newBillingType;

                    // Flat rate swaps the single price panel for the daily flat rate panel. It
                    // locks target margin and forces prices hidden.
                    if (newBillingType == BillingType.FlatRate)
                    {
                        PanelDailyFlatRate.Visibility = Visibility.Visible;
                        PanelSinglePrice.Visibility = Visibility.Collapsed;

                        CheckBoxUseTargetMargin.IsEnabled = false;
                        CheckBoxHidePrices.IsEnabled = false;

                        CheckBoxHidePrices.IsChecked = true;

                        // An empty flat rate is seeded from the per-unit values, e.g. 12.50 × 4
                        // charged × 2 dynamic = 100. A rate already entered is kept.
                        if (TextBoxDailyFlatRate.Value == decimal.Zero)
                            TextBoxDailyFlatRate.Value = _singlePrice * _chargedAmount * _dynamicAmount;
                    }
                    else
                    {
                        PanelDailyFlatRate.Visibility = Visibility.Collapsed;
                        PanelSinglePrice.Visibility = Visibility.Visible;

                        CheckBoxUseTargetMargin.IsEnabled = (IsReadOnly == false);

                        // Hiding prices is disabled for every other type. Only the Normal branch
                        // re-enables it, and Free also forces it unchecked.
                        CheckBoxHidePrices.IsEnabled = false; 

                        if (newBillingType == BillingType.Free)
                        {
                            CheckBoxHidePrices.IsEnabled = false;
                            CheckBoxHidePrices.IsChecked = false;
                        }
                        else if (newBillingType == BillingType.Normal)
                        {
                            CheckBoxHidePrices.IsEnabled = !IsReadOnly;
                        }
                    }
                    // The price is recalculated after every valid billing type change, so totals
                    // match the new mode.
                    CalculatePrice();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion
    }
}
