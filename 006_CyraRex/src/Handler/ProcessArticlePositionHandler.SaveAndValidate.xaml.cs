/*
 * Copies the edit window's controls and backing fields onto the edited position, and fills the
 * disposal, reservation and serial views for that position. Save first runs ValidateForm, which
 * gathers translated error lines, and shows them in a validation popup when any check fails. When
 * the charged amount has changed, a reminder call runs before anything else is copied; if it
 * fails, the old amount is restored everywhere and Save stops. RenderDisposalOverview and
 * SetArticleSummaryReservationCounts turn the disposed article list and the article summary into
 * grid rows and label texts for the current working days. The command handlers open article,
 * overview, replacement and serial dialogs and refresh these views when a dialog reports Saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Resources;

namespace CyraRex.Handler
{
    public partial class ProcessArticlePositionHandler
    {
        /// <summary>
        /// Returns true only when the position was updated. Every change lands on _position; the
        /// position itself is not handed to a store here, and only a newly picked image goes to
        /// StoringProcessor.HandleStorable.
        /// </summary>
        public bool Save(bool ignoreValidation = false){
            bool result = false;
            string errorMessage = string.Empty;

            // The OR short-circuits, so with ignoreValidation true ValidateForm is never called
            // and errorMessage stays empty.
            if (ignoreValidation || ValidateForm(ref errorMessage))
            {
                // The reminder is sent only when the amount really differs, so saving with an
                // unchanged amount triggers no reminder.
                if (_position.ChargedAmount != _chargedAmount)
                {
                    var oldChargedAmount = _position.ChargedAmount;

                    // The new amount goes onto the position before the reminder call, so the
                    // reminder controller sees the changed value; the catch below puts the old
                    // value back.
                    _position.ChargedAmount = _chargedAmount;

                    try
                    {
                        // Only InvalidOperationException is handled here; any other exception
                        // leaves Save with the new amount already on the position.
                        Controller.ReminderController.SendReminderAmountChangedForRequestedPosition(_dataCollection, _position.Process, _position);
                    }
                    catch (InvalidOperationException ex)
                    {
                        _position.ChargedAmount = oldChargedAmount;

                        // The user sees the exception's own message text in the error dialog.
                        IxriNo.Visuals.Controller.PopupControls.ErrorDialogue(this, _dataCollection.Configuration, ex.Message, "Error");
                        _position.ChargedAmount = oldChargedAmount;
                        // The backing field and the amount control are reset as well, so the
                        // window again shows the amount that is still on the position.
                        _chargedAmount = oldChargedAmount;
                        NumericUpDownAmount.FloatValue = (float)oldChargedAmount;

                        // Returning here skips every assignment below, so none of the window's
                        // other edits reach the position.
                        return false;
                    }
               }

               // Only confirmation and offer processes keep a reserved quantity. Any other
               // variation, or a position without a process, gets a DisposedQuantity of 0.
               if (Position.Process != null)
               {
                    if (Position.Process.ProcessVariation == ProcessVariation.Confirmation || Position.Process.ProcessVariation == ProcessVariation.Offer)
                    {
                        decimal value = (decimal)NumericUpDownReservedQuantity.FloatValue;

                        // The reserved quantity is capped at the charged amount: reserved 8 with
                        // charged 5 stores 5, while reserved 3 with charged 5 stays 3.
                        if(value > _chargedAmount)
                        {
                            value = _chargedAmount;
                        }

                        _position.DisposedQuantity = value;
                    }
                    else
                    {
                        _position.DisposedQuantity = 0;
                    }
               } else {
                     _position.DisposedQuantity = 0;
               }
                
               
               // From here on the control values are copied one by one; the order only matters
               // where a later step reads a value set earlier, such as Image and IsStored.
               _position.MarkedForInvoiceAmount = NumericUpDownMarkedForInvoiceAmount.Value;
               _position.NameTranslated = NameTextBox.GetPlainText();
               _position.FormattedNameTranslated = NameTextBox.GetRtfText();
               _position.Comment = TextBoxComment.Text;
               _position.Comment2 = TextBoxComment2.Text;
               // For a position not yet stored, when the UI language is not the default, the base
               // Name and FormattedText get the same text as the translated fields. A stored
               // position keeps its existing base name.
               if (!_position.IsStored)
               {
                    if ((TranslationController.CurrentUILanguage != TranslationController.DefaultUILanguage))
                    {
                        _position.Name = NameTextBox.GetPlainText();
                        _position.FormattedText = NameTextBox.GetRtfText();
                    }
               }
               
               _position.Manufacturer = TextBoxManufacturer.Text;
               _position.ManufacturerName = TextBoxManufacturerName.Text;
               // The as cast stores null when no unit is selected or the selection is not a Unit.
               _position.Unit = ComboBoxUnit.SelectedItem as Unit;
               _position.SecondaryUnit = ComboBoxSecondaryUnit.SelectedItem as Unit;
               _position.SecondaryUnitExchangeFactor = NumericTextBoxSecondaryUnitExchangeFactor.Value;
               _position.UseSecondaryUnit = CheckBoxUseSecondaryUnit.IsChecked.GetValueOrDefault();
               _position.ArticleNumber = ArticleNumberTextBox.Text;
               _position.PerformancePeriod = PerformancePeriodTextBox.Text;
               _position.IsCharged = _isCharged;
               _position.AddPriceToBasePosition = _addPriceToBasePosition;
               _position.MultiplyPriceByBasePositionAmount = _multiplyPriceByBasePositionAmount;
               _position.ShowPrices = _showPrices;
               _position.ShowOnPacklist = _showOnPacklist;
               _position.IsDisposed = _isDisposed;
               _position.DayFactorArticleVisibility = _dayFactorArticleVisibility;
               _position.ArticleSummary = _anonymousSummaryArticle;
               _position.BrokenQuantity = TextBoxBrokenQuantity.Text.ToDecimal();
               // Both the subgroup object and its hashcode are written; with no subgroup the
               // null-conditional gives a null hashcode.
               _position.SubGroupHashcode = _positionSubGroup?.Hashcode;
               _position.PositionSubGroup = _positionSubGroup;
               _position.WorkingDays = _workingDays;
               _position.PlannedRuntimeStart = DatePickerPlannedRuntimeStart.GetDateTime();
               _position.PlannedRuntimeEnd = DatePickerPlannedRuntimeEnd.GetDateTime();
               _position.RentalScale = _rentalScale;
               _position.DayFactor = _dayFactor;
               _position.DayFactorType = _dayFactorType;
               _position.DayFactorOverrideValue = _dayFactorOverrideValue;
               _position.BillingType = (BillingType)ComboBoxBillingType.SelectedItem;
               // ValidateForm rejects an empty price group, but only when validation was not
               // skipped through ignoreValidation.
               _position.PriceGroup = (PriceGroup)ComboBoxPriceGroup.SelectedItem;
               _position.PricePresentation = (PricePresentation)ComboBoxNetGross.SelectedItem;
               _position.DynamicAmount = _dynamicAmount;
               _position.DynamicUnit = _dynamicUnit;
               _position.CalculationBase = (CalculationBase)ComboBoxCalculationBase.SelectedItem;
               _position.Currency = _currency;
               _position.CurrencyExchangeFactor = _currencyExchangefactor;
               _position.FreezeExchangeFactor = CheckBoxFreezeExchangeFactor.IsChecked.Value;
               _position.SinglePrice = _singlePrice;
               _position.DailyFlatRate = _dailyFlatRate;
               _position.PacklistNetValue = TextBoxPacklistNetValue.Value;
               _position.PurchasingPriceNormalized = TextBoxPurchasingPriceNormalized.Value;
               _position.PurchasingPriceDayFactor = TextBoxPurchasingPriceDayFactor.Value;
               _position.PurchasingAmount = (decimal)NumericUpDownPurchasingAmount.FloatValue;
               _position.PurchasingPriceSyncToOrder = CheckBoxPurchasingPriceSyncToOrder.IsChecked.GetValueOrDefault(false);
               _position.PurchaseQuantityEqualsSalesQuantity = CheckBoxPurchaseQuantityEqualsSalesQuantity.IsChecked.GetValueOrDefault(false);
               _position.TargetMargin = TextBoxTargetMargin.Value;
               _position.UseTargetMargin = _useTargetMargin;

               // With the installation-date acceptance workflow on and a date already planned, the
               // picked date is stored only as a suggestion, with the current user as suggester,
               // and PlannedInstallationDate is left as it is. Otherwise the picked date,
               // including null, is written straight into PlannedInstallationDate.
               if (_dataCollection.IxriNoSettings.InstallationdatesAcceptionWorkflow && _position.PlannedInstallationDate != null)
               {
                    _position.SuggestedPlannedInstallationDate = DatePickerPlannedInstallationDate.SelectedDate;
                    _position.PlannedInstallationDateSuggestedByHashcode = _dataCollection.CurrentUser.Hashcode;
               }
               else
               {
                    _position.PlannedInstallationDate = DatePickerPlannedInstallationDate.SelectedDate;
               }


               _position.Discount = _discount;
               _position.Skonto = CheckBoxSkonto.IsChecked.Value;
               _position.UseTransportInsurance = CheckBoxUseTransportInsurance.IsChecked.Value;
               _position.IsDirectDelivery = CheckBoxIsDirectDelivery.IsChecked.Value;
               _position.IsSecondHand = CheckBoxIsSecondHand.IsChecked.Value;
               _position.IsGeneralKickbackable = CheckBoxIsGeneralKickbackable.IsChecked.Value;
               _position.IgnoreForDispo = CheckBoxIgnoreForDispo.IsChecked;
               _position.IgnoreForDelivery = CheckBoxIgnoreForDelivery.IsChecked;
               _position.UseCentralizedOrderPosition = CheckBoxUseCentralizedOrderPosition.IsChecked.Value;
               _position.IsCentralizedOrderPosition = CheckBoxIsCentralizedOrderPosition.IsChecked.Value;
               _position.OptionalPosition = CheckBoxOptionalPosition.IsChecked;
               _position.SetTax(ComboBoxTax.SelectedItem as Tax);
               _position.ProjectNumber = ProjectNumberTextBox.Text;
               // Each of the three info boxes is stored twice, as plain text and as RTF, in the
               // translated fields.
               _position.InfoTranslated = TextBoxInfo.GetPlainText(); 
	       _position.Info2Translated = TextBoxInfo2.GetPlainText();
	       _position.Info3Translated = TextBoxInfo3.GetPlainText();
               _position.FormattedInfoTranslated = TextBoxInfo.GetRtfText();
               _position.FormattedInfo2Translated = TextBoxInfo2.GetRtfText();
               _position.FormattedInfo3Translated = TextBoxInfo3.GetRtfText();
               _position.StatusChecked = false;
               _position.DeliveryDate = DatePickerDeliveryDate.SelectedDate;

               // A picked image is linked by object and by Hashcode, made owned by the position,
               // and handed to the storing processor at once. Without a pick, the first image
               // flagged IsDefault in the images control is used, or null if there is none.
               if (ImagePicker.SelectedImage != null)
               {
                    _position.Image = ImagePicker.SelectedImage;
                    _position.ImageHashcode = ImagePicker.SelectedImage.Hashcode;
                    _position.Image.OwnerHashcode = _position.Hashcode;
                    StoringProcessor.HandleStorable(_position.Image);
               }
               else
               {
                    _position.Image = ImagesUserControl.Images.FirstOrDefault(i => i.IsDefault);
               }

               // ShowImage is only ever switched on here, so a position without an image keeps
               // whatever ShowImage value it had before.
               if(_position.Image != null)
               {
                    _position.ShowImage = true;
               }

               // Runs after the image step and before the user hashcodes are set, with the already
               // updated position.
               SaveDirectoryDocuments(_position);

               // The creator is recorded only while the position is not stored yet; the last
               // modifier is replaced on every successful save.
               if(!_position.IsStored)
               {
                    _position.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
               }

               _position.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
               _position.CostCenter = ComboBoxCostCenter.SelectedItem as CostCenter;
               _position.CounterCostCenter = ComboBoxCounterCostCenter.SelectedItem as CostCenter;
               _position.SetAccount(ComboBoxAccount.SelectedItem as Account);
               _position.IsAccountFromArticle = _isAccountFromArticle;
               _position.StatusChecked = false;
               _position.IsRoom = CheckBoxIsRoom.IsChecked.GetValueOrDefault(false);
               _position.Activity = TextBoxActivity.Text;
               _position.Taric = TextBoxTaric.Text;
               _position.CountryOfOrigin = ComboBoxCountryOfOrigin.SelectedItem as Country;

	       // Reached only when validation passed or was skipped and no reminder failed.
	       result = true;
            }
            else
            {
                // The popup shows the lines collected by ValidateForm; result stays false and no
                // field of the position has been touched.
                IxriNo.Visuals.Controller.PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false);
            }

            return result;
        }


        /// <summary>
        /// Checkt alle Felder des Fensters auf erfolgreiche Validation
        /// </summary>
        /// <returns>Returns true wenn alle Felder des Fensters gültig sind</returns>
        private bool ValidateForm(ref string errorMessage)
        {
            // Every check runs even after an earlier one fails, so the message holds one
            // translated line per failed check and result is false if any check failed.
            bool result = true;
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            
            // The name counts as missing when the plain text of the name box is null or empty;
            // formatting alone does not satisfy it.
            if (String.IsNullOrEmpty(NameTextBox.GetPlainText()))
            {
                result = false;
                stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation( "ErrorMessageInvalidName"));
            }

            if (ComboBoxPriceGroup.SelectedItem == null)
            {
                result = false;
                stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation( "ErrorMessageInvalidPriceGroup"));
            }

            // Working days are required only when RentalWithoutWorkingDays is off, a process type
            // is set and is one of the five listed types, the list is null or empty, and the
            // position reports CanHaveWorkingDays. Example: a service-process position with an
            // empty list and CanHaveWorkingDays true fails, while the same position passes once
            // the setting is on.
            if (!_dataCollection.IxriNoSettings.RentalWithoutWorkingDays && _processType != null)
            {
                if (_processType == ProcessType.RentalProcess || _processType == ProcessType.InstallationProcess || _processType == ProcessType.ManufacturingProcess || _processType == ProcessType.CharterProcess || _processType == ProcessType.ServiceProcess)
                {
                    if (_workingDays == null || _workingDays.Count == 0)
                    {
                        if (Position.CanHaveWorkingDays)
                        {
                            result = false;
                            stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation( "ErrorMessageInvalidWorkingDays"));
                        }
                        
                    }
                }
            }

            if (ComboBoxTax.SelectedItem == null)
            {
                result = false;
                stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation( "ErrorMessageInvalidTax"));
            }

            // This check uses the amount currently in the numeric control, converted from float to
            // decimal, not _chargedAmount; with no position, a null hashcode is passed.
            if (ArticleDeliveryController.DeliveredAmountIsBiggerThanChargedAmount(_dataCollection, _process, _position?.Hashcode, (decimal)NumericUpDownAmount.FloatValue))
            {
                result = false;
                stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation( "ErrorMessageDeliveredAmountCannotBeBiggerThanChargedAmount"));
            }

            // With the cash register active and a tax selected, the cash register tax check
            // supplies a message line and, through its out parameter, a result that is combined
            // with the earlier checks.
            if (_dataCollection.IxriNoSettings.CashRegisterActivated && ComboBoxTax.SelectedItem is Tax tax)
            {
                stringBuilder.AppendLine(CashRegisterController.ValidatePositionTaxes(_dataCollection, _position, tax, out bool taxResult));
                result = result && taxResult;
            }

            // errorMessage is overwritten on every call, including calls where every check passes.
            errorMessage = stringBuilder.ToString();
            return result;
        }


        /// <summary>
        /// Zeigt die Übersichtsangabe über die Menge an Positionen die bereits auf Auftrag sind an.
        /// </summary>
        private void RenderDisposalOverview()
        {
            // The splash screen stays up while the grids are filled; the finally block stops it
            // even when an exception has been logged.
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Information, 
                                                     infoMessage: _dataCollection.Configuration.TranslationCollection.GetTranslation( "InfoMessageLoad") );

                #region Validation Errors
                // Items.Refresh makes the grid re-read the list even when the same collection
                // instance was already its source.
                DataGridDisposal.ItemsSource = _position.ValidationErrors;
                DataGridDisposal.Items.Refresh();
                #endregion

                #region Articles

                // The grid is cleared first, so it stays empty when there are no disposed
                // articles, the list is null, or an exception interrupts filling it.
                DataGridSelectedArticles.ItemsSource = null;

                if (_disposedArticles != null)
                {
                    List<PositionArticleViewModel> positionArticles = new List<PositionArticleViewModel>();

                    foreach (var disposedArticle in _disposedArticles)
                    {
                        var model = new PositionArticleViewModel();

                        // ArticleIsDelivered is true only when ArticleIsAvailable returns false
                        // and also yields a non-null status. The status is stored as
                        // LastDeliveryADSH in every case.
                        model.ArticleIsDelivered = ArticleDeliveryController.ArticleIsAvailable(_dataCollection, disposedArticle, out var status) == false && status != null;
                        model.LastDeliveryADSH = status;
                        model.Article = disposedArticle;

                        positionArticles.Add(model);
                    }
                    // Shows the article count next to the charged amount; for example, 3 disposed
                    // articles with a charged amount of 5 show "3 (5 " followed by the translated
                    // caption.
                    LabelSelectedArticlesAmount.Content = $"{_disposedArticles.Count.ToString()} ({_chargedAmount.ToString()} {_dataCollection.Configuration.TranslationCollection.GetTranslation( "CaptionCalculated")})";

                    // With an empty list the grid keeps the null source set above, although the
                    // labels are still updated.
                    if (_disposedArticles.Count > 0)
                    {
                        DataGridSelectedArticles.ItemsSource = positionArticles;
                    }

                    // The translated text is a format string that receives the number of disposed
                    // articles marked IsExternal.
                    LabelExternalArticlesAmount.Content = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("PositionHandlerExternalArticlesCount"), _disposedArticles.Count(da => da.IsExternal));
                }

             
                #endregion
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(true, this);
            }
        }

        /// <summary>
        /// The edit command runs only when the element under the pointer lies inside a DataGridRow,
        /// so double clicks on headers or empty grid space do nothing.
        /// </summary>
        private void DataGridSelectedArticles_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                IInputElement element = e.MouseDevice.DirectlyOver;
                if (element != null && element is FrameworkElement && IxriNo.Visuals.Controller.Extensions.FindAncestor<DataGridRow>((FrameworkElement)element) != null)
                {
                    // Item
                    CommandEditInstanceArticle.Execute(null, null);
                }
            }
            catch(Exception e1)
            {
                e1.Log();
            }
        }

        /// <summary>
        /// The `as` cast and null-conditional pass a null article when the selected row is not a
        /// PositionArticleViewModel.
        /// </summary>
        private void CommandEditInstanceArticleExecuted(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridSelectedArticles.SelectedItem != null)
                {
                    ArticleHandlerManager.Instance.OpenArticle(this, _dataCollection, (DataGridSelectedArticles.SelectedItem as PositionArticleViewModel)?.Article);
                }
            }
            catch(Exception e1)
            {
                e1.Log();
            }
        }

        /// <summary>
        /// Works on the selected row only. Before the replacement dialog opens, an owning
        /// ProcessHandler or PlanningProcessHandler applies its changes, and the method stops if
        /// that apply leaves Saved false. With any other owner no apply runs.
        /// </summary>
        private void CommandReplaceDisposedArticle_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var selectedArticle = DataGridSelectedArticles.SelectedItem as PositionArticleViewModel;

                if (selectedArticle != null)
                {
                    if (Owner is ProcessHandler processHandler)
                    {
                        processHandler.CommandApply_Executed(this, null);

                        if (processHandler.Saved == false)
                            return;
                    }
                    else
                    {
                        if (Owner is PlanningProcessHandler planningProcessHandler)
                        {
                            planningProcessHandler.CommandApply_Executed(this, null);

                            if (planningProcessHandler.Saved == false)
                                return;
                        }
                    }

                    // The replacement dialog is modal and owned by this window, so the code below
                    // runs after it closes.
                    var handler = new PositionDeviceReplacementHandler(_dataCollection, _process, _position, selectedArticle.Article);
                    handler.Owner = this;
                    handler.ShowDialog();

                    // After a saved replacement, the disposed list is rebuilt from the position's
                    // current Articles and the overview is redrawn. A delivery process window
                    // created by the dialog is then brought to the front.
                    if (handler.Saved)
                    {
                        _disposedArticles = _position.Articles.Select(pa => pa.Article).ToList();

                        RenderDisposalOverview();

                        if (handler.NewDeliveryProcessHandler != null)
                        {
                            handler.NewDeliveryProcessHandler.Activate();
                        }
                    }
                }
            }
            catch (Exception e1)
            {
                e1.Log();
            }
        }

        /// <summary>
        /// The single summary is wrapped in a list for the controller, which fills its counts for
        /// the working days and revision. Then available = CountNotBroken − BookedSummaryAmount, so
        /// 10 unbroken with 4 booked gives 6 available and 4 booked. The same instance is returned.
        /// A null position or summary leaves both fields unchanged.
        /// </summary>
        private ArticleSummary CalculateSummaryReserverations(ArticleSummary summary)
        {
            if(_position != null && summary != null)
            {
                var articleSummaries = new List<ArticleSummary>();
                articleSummaries.Add(summary);

                DisposalController.CalculateSummaryReservationsMaxValue(_dataCollection.Configuration, _dataCollection.Client, articleSummaries, _workingDays, _process.RevisionBaseName, _process.Revision);

                _amountAvailableTotal = summary.CountNotBroken - summary.BookedSummaryAmount;
                _amountBookedTotal = summary.BookedSummaryAmount;
            }

            return summary;
        }

        private void SetArticleSummaryReservationCounts()
        {
            // The −1 defaults remain whenever the calculation below is skipped. A summary that
            // exists with no working days therefore shows −1 in the total, booked and available
            // labels.
            decimal chargedAmount = _position != null ? _position.ChargedAmount : 0;

            decimal totalAmount = -1;
            decimal availableAmount = -1;
            decimal bookedAmount = -1;

            if (_position != null && _workingDays != null && _workingDays.Count > 0)
            {
                // The summary is calculated first through CalculateSummaryReserverations and again
                // below, after its key dates have been set to the start and end of the working
                // days.
                _articleSummary = this.CalculateSummaryReserverations(_articleSummary);


                if (_articleSummary != null)
                {
                    List<ArticleSummary> articleSummaries = new List<ArticleSummary>();
                    articleSummaries.Add(_articleSummary);

                    _articleSummary.CountKeyDateStart = WorkingDayController.GetStartTime(_workingDays);
                    _articleSummary.CountKeyDateEnd   = WorkingDayController.GetEndTime(_workingDays);

                    DisposalController.CalculateSummaryReservationsMaxValue(_dataCollection.Configuration, _dataCollection.Client, articleSummaries, _workingDays, _process.RevisionBaseName, _process.Revision);

                    // total = CountNotBroken − Offset, booked is truncated to a whole number, and
                    // available = total − booked. Example: 12 unbroken, offset 2, booked 4.6 gives
                    // total 10, booked 4 and available 6.
                    totalAmount = _articleSummary.CountNotBroken - _articleSummary.Offset;
                    bookedAmount = (int)_articleSummary.BookedSummaryAmount;
                    availableAmount = totalAmount - bookedAmount;
                }
            }

            string chargedAmountString = chargedAmount.ToString();
            string totalAmountString = _articleSummary != null ? totalAmount.ToString() : string.Empty;
            string availableAmountString = _articleSummary != null ? availableAmount.ToString() : string.Empty;
            string bookedAmountString = _articleSummary != null ? bookedAmount.ToString() : string.Empty;

            // The first matching branch wins. An unmanaged non-container shows ∞ for total and
            // available and keeps the booked count. IgnoreForDispo blanks everything except the
            // charged amount. An unmanaged container is computed by ArticleController over the
            // working days. Because of this order, an unmanaged non-container with IgnoreForDispo
            // still shows ∞.
            if (_articleSummary != null && _articleSummary.ManagementType == ArticleManagementType.NoManagement && _articleSummary.ArticleVariation != ArticleVariation.Container)
            {
                chargedAmountString = chargedAmount.ToString();
                availableAmountString = "∞";
                totalAmountString = "∞";
            }
            else if (_position != null && _position.IgnoreForDispo)
            {
                chargedAmountString = chargedAmount.ToString();
                availableAmountString = "";
                totalAmountString = "";
                bookedAmountString = "";
            }
            else if (_articleSummary != null && _articleSummary.ManagementType == ArticleManagementType.NoManagement && _articleSummary.ArticleVariation == ArticleVariation.Container)
            {
                // One snapshot of all article summaries feeds both the available and the booked
                // container calculations.
                var allArticleSummaries = _dataCollection.ArticleSummaries.ToList();

                var containerTotal = ArticleController.CalculateTotalContainerAmount(_articleSummary, WorkingDayController.GetStartTime(_workingDays), WorkingDayController.GetEndTime(_workingDays));

                totalAmountString = containerTotal.ToString();

                decimal containerUsed = ArticleController.CalculateAvailableContainerAmount(_dataCollection.Configuration, _dataCollection.Client, allArticleSummaries, _workingDays, _articleSummary);

                availableAmountString = containerUsed.ToString();
                
                bookedAmountString = ArticleController.CalculateBookedContainerAmount(_dataCollection.Configuration, _dataCollection.Client, allArticleSummaries, _workingDays, _articleSummary).ToString();

            }

            LabelReservationSummaryChargedAmountValue.Content = chargedAmountString;
            LabelReservationSummaryTotalAmountValue.Content = totalAmountString;
            LabelReservationSummaryBookedAmountValue.Content = bookedAmountString;
            LabelReservationSummaryAvailableAmountValue.Content = availableAmountString;
        }

        /// <summary>
        /// Only an article summary on the position can be shown. With working days the overview
        /// constructor that takes them is used; otherwise the one without them. With no summary an
        /// information dialog appears, and a null position does nothing.
        /// </summary>
        private void CommandProcessOverview_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_position != null)
                {
                    var article = _position.ArticleSummary;

                    if (article != null)
                    {
                        if (_workingDays != null && _workingDays.Count > 0)
                        {
                            ArticleProcessOverviewHandler handler = new ArticleProcessOverviewHandler(_dataCollection, article, _processType, _workingDays, _process.RevisionBaseName, _process.Revision);
                            handler.Owner = this;
                            handler.ShowDialog();
                        }
                        else
                        {
                            ArticleProcessOverviewHandler handler = new ArticleProcessOverviewHandler(_dataCollection, article, _processType, _process.RevisionBaseName, _process.Revision);
                            handler.Owner = this;
                            handler.ShowDialog();
                        }
                    }
                    else
                    {
                        IxriNo.Visuals.Controller.PopupControls.OkDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation( "InfoMessageNoArticle"), _dataCollection.Configuration.TranslationCollection.GetTranslation( "InfoTitleNoArticle"));
                    }
                }
            }
            catch(Exception e1)
            {
                e1.Log();
            }
        }

        /// <summary>
        /// Shows only the non-deleted serials whose summary hashcode matches, sorted by serial
        /// number. The LINQ query is deferred, so _position.Serials is read when the grid
        /// enumerates it. A null summary or one without UseSerials leaves the grid's previous
        /// source in place.
        /// </summary>
        private void RefreshSerials(ArticleSummary selectedArticle)
        {
            if (selectedArticle != null && selectedArticle.UseSerials)
            {
                DataGridSerials.ItemsSource = _position.Serials.Where(s => s.Summary?.Hashcode == selectedArticle.Hashcode && !s.IsDeleted).OrderBy(s => s.SerialNumber);
            }
        }

        /// <summary>
        /// The dialog gets the window's summary, or the position's own summary when that is null;
        /// the grid is refreshed only when the dialog reports Saved.
        /// </summary>
        private void AddSerialToPosition()
        {
            var handler = new SerialChooseHandler(_dataCollection, _position, _articleSummary ?? _position.ArticleSummary);
            handler.Owner = this;
            handler.ShowDialog();

            if (handler.Saved)
            {
                this.RefreshSerials(_articleSummary ?? _position.ArticleSummary);
            }
        }

        /// <summary>
        /// Each serial is removed only when SerialDeliveryController allows it. Its hashcode is
        /// then added to RemovedSerialHashcodes and HasChanged is set. A null serial or a refused
        /// removal marks the batch, and one information dialog is shown after the loop.
        /// </summary>
        private void DeleteSerialsFromPosition(List<Serial> serials)
        {
            var serialInUse = false;
            foreach (var serial in serials)
            {
                if (serial !=null && SerialDeliveryController.CanRemoveSerial(_dataCollection.Client, serial, _process))
                {
                    _position.Serials.Remove(serial);
                    _position.RemovedSerialHashcodes.Add(serial.Hashcode);
                    _position.HasChanged = true;
                }
                else 
                {
                    serialInUse = true;
                }

                
            }
            // Redraws the grid with the window's summary, without the position-summary fallback
            // used in AddSerialToPosition.
            this.RefreshSerials(_articleSummary);
            // The precalculated serials text is rebuilt from the serials that remain on the
            // position.
            _position.SerialsPrecalculated = Serial.GetSerialsString(_position.Serials);

            if (serialInUse)
            {
                PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation( "ValidationErrorSerialInUse"), _dataCollection.Configuration.TranslationCollection.GetTranslation( "Error"));
            }
        }

        /// <summary>
        /// The three expanders take their initial states from the configuration; any exception is
        /// only logged.
        /// </summary>
        private void InitializeExpanderExpandedCollapsed()
        {
            try
            {
                ExpanderContentInfo1.IsExpanded = _dataCollection.Configuration.ExpanderPositionInfoIsExpanded;
                ExpanderContentInfo2.IsExpanded = _dataCollection.Configuration.ExpanderPositionInfo2IsExpanded;
                ExpanderContentInfo3.IsExpanded = _dataCollection.Configuration.ExpanderPositionInfo3IsExpanded;
            }
            catch(Exception e)
            {
                e.Log();
            }
        }

        /// <summary>
        /// Collapse events raised before the window is initialized are ignored. Afterwards the
        /// expander taken from OriginalSource is passed with false to SetExpanderContent_Expanded;
        /// a source that is not an Expander throws and is logged.
        /// </summary>
        private void ExpanderContent_Collapsed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.IsInitialized)
                {
                    this.SetExpanderContent_Expanded((Expander)e.OriginalSource, false);
                }
            }
            catch(Exception e1)
            {
                e1.Log();
            }
           
        }
    }
}
