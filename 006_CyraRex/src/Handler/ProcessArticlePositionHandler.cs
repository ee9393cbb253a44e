/*
 * Manages the editing state of a window for one article position of a process, and keeps its
 * commands and controls in step with that state. HandleCommandBindings wires each command to its
 * Executed handler, its CanExecute predicate, a button and the keyboard shortcuts.
 * EnableReadOnlyForm stores IsReadOnly and locks or unlocks the fields. The CanExecute predicates
 * read IsReadOnly, _processVariation, the export, cancel and archive flags of _process, settings
 * from _dataCollection and the current user's rights, so they follow whatever EnableReadOnlyForm
 * last set. DisablePrices and SetFullEditStatus only change single controls and undo part of what
 * EnableReadOnlyForm did, so they belong after it. A language change sets the global UI language
 * and redraws the translated texts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using CyraRex.Models;

namespace CyraRex.Handler
{
	using ContextMenu = System.Windows.Controls.ContextMenu;
	public partial class ProcessArticlePositionHandler : Window, INotificationWindow, IResizableWindow
	{
		/// <summary>
		/// Multi-value visibility rule: Visible as soon as one input is Visibility.Visible,
		/// otherwise Collapsed. Inputs that are not a Visibility are skipped, so [Collapsed, "x",
		/// Visible] gives Visible, while an empty array or [Collapsed, Hidden] gives Collapsed.
		/// </summary>
		private object MultiVisibilityConvert(object[] values, Type targetType, object paramaeter)
		{
			if ((from v in values.OfType<Visibility>()
			where v == Visibility.Visible
			select v).Any<Visibility>())
			{
				return Visibility.Visible;
			}
			return Visibility.Collapsed;
		}

		/// <summary>
		/// Visible when at least one restriction is null or has a NumericValue other than 2; an
		/// empty list, or one where every entry has value 2, gives Collapsed. For a null entry the
		/// lifted comparison null != 2 is true, so a null entry counts as showing the border.
		/// </summary>
		private Visibility CheckBorderContentRestrictions(List<InterfaceRestriction> restrictions)
		{
			if ((from r in restrictions.Where(delegate(InterfaceRestriction r)
			{
				return ((r != null) ? new int?(r.NumericValue) : null) != 2;
			})
			select r).Any<InterfaceRestriction>())
			{
				return Visibility.Visible;
			}
			return Visibility.Collapsed;
		}

		/// <summary>
		/// A null selection, such as when the combo box is cleared, leaves both languages as they
		/// are. Any exception is logged and not rethrown, so a failed switch does not close the
		/// window.
		/// </summary>
		private void ComboBoxLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				if (this.ComboBoxLanguage.SelectedItem != null)
				{
					// Changes the language for the whole UI, not only for this window, and then
					// sets the process's target language to the same collection.
					TranslationController.CurrentUILanguage = (TranslationCollection)this.ComboBoxLanguage.SelectedItem;
					this._process.TargetLanguage = (TranslationCollection)this.ComboBoxLanguage.SelectedItem;
					if (this._position != null)
					{
						// Redraws the four RTF boxes from the position's translated text so they
						// show the new language. Dispatcher.Invoke runs synchronously, so the
						// boxes are updated before the handler returns.
						base.Dispatcher.Invoke(new Action(delegate()
						{
							this.NameTextBox.SetRtfText(this._position.FormattedNameTranslated);
							this.TextBoxInfo.SetRtfText(this._position.FormattedInfoTranslated);
							this.TextBoxInfo2.SetRtfText(this._position.FormattedInfo2Translated);
							this.TextBoxInfo3.SetRtfText(this._position.FormattedInfo3Translated);
						}), new object[0]);
					}
				}
			}
			catch (Exception ex)
			{
				ex.Log(null);
			}
		}

		/// <summary>
		/// Enables or disables only the source-article and amount controls, apart from IsReadOnly.
		/// EnableReadOnlyForm sets ImageChooseSourceArticle.IsEnabled as well, so whichever of the
		/// two runs last decides that image's state.
		/// </summary>
		public void SetFullEditStatus(bool fullEdit)
		{
			this.LabelSourceArticle.IsEnabled = fullEdit;
			this.TextBoxSourceArticle.IsEnabled = fullEdit;
			this.ImageChooseSourceArticle.IsEnabled = fullEdit;
			this.LabelAmount.IsEnabled = fullEdit;
			this.NumericUpDownAmount.IsEnabled = fullEdit;
		}

		/// <summary>
		/// Needs the command fields and _dataCollection to be set first, and should run once,
		/// because each call adds another set of bindings and gestures.
		/// </summary>
		public void HandleCommandBindings()
		{
			CommandBinding saveBinding = new CommandBinding(this.CommandSave, this.SaveButton_Click_1, this.CanSave);
			this.SaveButton.Command = this.CommandSave;
			this.CommandBindings.Add(saveBinding);

			CommandBinding cancelBinding = new CommandBinding(this.CommandCancel, this.CancelButton_Click_1);
			this.CancelButton.Command = this.CommandCancel;
			this.CommandBindings.Add(cancelBinding);

			CommandBinding applyBinding = new CommandBinding(this.CommandApply, this.CommandApply_Executed, this.CanApply);
			this.CommandBindings.Add(applyBinding);
			this.ApplyButton.Command = this.CommandApply;

			CommandBinding addSerialBinding = new CommandBinding(this.CommandAddSerial, this.ButtonAddSerial_Click, this.CanAddSerial);
			this.ButtonNewSerial.Command = this.CommandAddSerial;
			this.CommandBindings.Add(addSerialBinding);

			CommandBinding removeSerialBinding = new CommandBinding(this.CommandRemoveSerial, this.ButtonDeleteSerial_Click, this.CanRemoveSerial);
			this.ButtonDeleteSerial.Command = this.CommandRemoveSerial;
			this.CommandBindings.Add(removeSerialBinding);

			CommandBinding workingDaysBinding = new CommandBinding(this.CommandSelectWorkingDays, this.ButtonChooseWorkingDays_Click);
			this.ButtonChooseWorkingDays.Command = this.CommandSelectWorkingDays;
			this.CommandBindings.Add(workingDaysBinding);

			// Only this command depends on exactly one row being selected in
			// DataGridSelectedArticles (see CanEditArticle).
			CommandBinding editInstanceArticleBinding = new CommandBinding(this.CommandEditInstanceArticle, this.CommandEditInstanceArticleExecuted, this.CanEditArticle);
			this.ButtonEditArticle.Command = this.CommandEditInstanceArticle;
			this.CommandBindings.Add(editInstanceArticleBinding);

			CommandBinding processOverviewBinding = new CommandBinding(this.CommandProcessOverview, this.CommandProcessOverview_Executed);
			this.CommandBindings.Add(processOverviewBinding);
			this.ButtonArticleProcessOverview.Command = this.CommandProcessOverview;
			// Both process-overview buttons share one command and one handler.
			this.ButtonArticleProcessOverviewSelling.Command = this.CommandProcessOverview;

			CommandBinding newAccountBinding = new CommandBinding(this.CommandNewAccount, this.ImageNewAccount_MouseLeftButtonUp, this.CanCreateAccount);
			this.CommandBindings.Add(newAccountBinding);
			this.ImageNewAccount.Command = this.CommandNewAccount;

			CommandBinding newCostCenterBinding = new CommandBinding(this.CommandNewCostCenter, this.CommandNewCostCenter_Executed, this.CanCreateCostCenter);
			this.CommandBindings.Add(newCostCenterBinding);
			this.ImageNewCostCenter.Command = this.CommandNewCostCenter;

			// The counter cost center uses the same CanCreateCostCenter check as the normal cost
			// center.
			CommandBinding newCounterCostCenterBinding = new CommandBinding(this.CommandNewCounterCostCenter, this.CommandNewCounterCostCenter_Executed, this.CanCreateCostCenter);
			this.CommandBindings.Add(newCounterCostCenterBinding);
			this.ImageNewCounterCostCenter.Command = this.CommandNewCounterCostCenter;

			CommandBinding connectedPositionBinding = new CommandBinding(this.CommandSelectConnectedPosition, this.CommandSelectConnectedPosition_Executed);
			this.CommandBindings.Add(connectedPositionBinding);
			this.ButtonSelectConnectedPosition.Command = this.CommandSelectConnectedPosition;

			CommandBinding editArticleBinding = new CommandBinding(this.CommandEditArticle, this.CommandEditArticle_Executed, this.CanEditSourceArticle);
			this.CommandBindings.Add(editArticleBinding);
			this.ImageEditArticle.Command = this.CommandEditArticle;

			// This command has no button. Users reach it only through the context menu on the
			// selected-articles grid that is built below.
			CommandBinding replaceDisposedBinding = new CommandBinding(this.CommandReplaceDisposedArticle, this.CommandReplaceDisposedArticle_Executed, this.CanReplaceDisposedArticle);
			this.CommandBindings.Add(replaceDisposedBinding);

			// Ctrl+S runs Apply, Ctrl+Enter runs Save and Escape runs Cancel. Each goes through
			// the same CanExecute checks as the buttons.
			Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, this.CommandApply);
			Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, this.CommandSave);
			Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, this.CommandCancel);

			ContextMenu contextMenu = new ContextMenu();
			MenuItem replaceDisposedItem = new MenuItem();
			// The header text is looked up once, in the language that is active now. A later
			// language change does not update it.
			replaceDisposedItem.Header = this._dataCollection.GetTranslation("ContextMenuReplaceDisposedArticle");
			replaceDisposedItem.Command = this.CommandReplaceDisposedArticle;
			// Setting CommandTarget to the window makes the menu item's command reach the window's
			// CommandBindings, since a context menu sits outside the window's visual tree.
			replaceDisposedItem.CommandTarget = this;
			contextMenu.Items.Add(replaceDisposedItem);
			this.DataGridSelectedArticles.ContextMenu = contextMenu;
		}

		/// <summary>
		/// Save is allowed when the form is editable, for an invoice that is neither exported nor
		/// cancelled, for any confirmation while PartialRuntimeInvoices is on, or for a
		/// confirmation that is neither cancelled nor archived. Example: a read-only confirmation
		/// that is archived can still be saved if PartialRuntimeInvoices is true, but a read-only,
		/// exported invoice cannot.
		/// </summary>
		private void CanSave(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = !this.IsReadOnly
				|| (this._processVariation == ProcessVariation.Invoice && !this._process.IsExported && !this._process.IsCancelled)
				|| (this._processVariation == ProcessVariation.Confirmation && this._dataCollection.IxriNoSettings.PartialRuntimeInvoices)
				|| (this._processVariation == ProcessVariation.Confirmation && !this._process.IsCancelled && !this._process.IsArchived);
		}

		/// <summary>
		/// Uses the same conditions as CanSave, so Apply and Save are always enabled together.
		/// </summary>
		private void CanApply(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = !this.IsReadOnly
				|| (this._processVariation == ProcessVariation.Invoice && !this._process.IsExported && !this._process.IsCancelled)
				|| (this._processVariation == ProcessVariation.Confirmation && this._dataCollection.IxriNoSettings.PartialRuntimeInvoices)
				|| (this._processVariation == ProcessVariation.Confirmation && !this._process.IsCancelled && !this._process.IsArchived);
		}

		private void CanAddSerial(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = !this.IsReadOnly;
		}

		private void CanRemoveSerial(object sender, CanExecuteRoutedEventArgs e)
		{
			// Removing serials needs an editable form and at least one selected serial row.
			e.CanExecute = !this.IsReadOnly && this.DataGridSerials.SelectedItems.Count > 0;
		}

		private void CanEditArticle(object sender, CanExecuteRoutedEventArgs e)
		{
			// With two rows selected this is false even when the user has the ARTICLE EDIT right.
			e.CanExecute = !this.IsReadOnly
				&& this.DataGridSelectedArticles.SelectedItems.Count == 1
				&& UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "EDIT");
		}

		private void CanEditSourceArticle(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = !this.IsReadOnly
				&& UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "EDIT");
		}

		private void CanCreateAccount(object sender, CanExecuteRoutedEventArgs e)
		{
			// The account is editable when the form is editable, or, when it is read-only, for an
			// invoice that is neither exported nor cancelled where the settings or the PROCESS
			// ALLOWEDITPOSITIONACCOUNT right allow account changes. Either way the user must also
			// hold ACCOUNT CREATE.
			bool accountEditable = !this.IsReadOnly
				|| (this._processVariation == ProcessVariation.Invoice && !this._process.IsExported && !this._process.IsCancelled
					&& (this._dataCollection.IxriNoSettings.AllowEditPositionAccount
						|| UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "ALLOWEDITPOSITIONACCOUNT")));
			e.CanExecute = accountEditable
				&& UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "ACCOUNT", "CREATE");
		}

		private void CanCreateCostCenter(object sender, CanExecuteRoutedEventArgs e)
		{
			// Checks only the right and ignores IsReadOnly. In read-only mode the cost-center
			// images are disabled through IsEnabled in EnableReadOnlyForm.
			e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.CostCenter, "CREATE");
		}

		private void CanReplaceDisposedArticle(object sender, CanExecuteRoutedEventArgs e)
		{
			bool canReplace = false;
			if (!this.IsReadOnly)
			{
				// SelectedItem is the first selected row, so with several rows selected only that
				// row decides. Rows that are not a PositionArticleViewModel keep the command
				// disabled.
				PositionArticleViewModel article = this.DataGridSelectedArticles.SelectedItem as PositionArticleViewModel;
				if (article != null && article.ArticleIsDelivered)
				{
					canReplace = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "FREE_ARTICLE_RECEIVAL");
				}
			}
			e.CanExecute = canReplace;
		}

		/// <summary>
		/// Set only through EnableReadOnlyForm. All CanExecute predicates above read it.
		/// </summary>
		public bool IsReadOnly { get; private set; }

		public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
		{
			this.IsReadOnly = isReadOnly;
			this.LabelInfoNotice.Content = readOnlyMessage;
			this.ComboBoxLanguage.IsEnabled = !isReadOnly;
			this.NameTextBox.IsReadOnly = isReadOnly;
			this.TextBoxManufacturer.IsReadOnly = isReadOnly;
			this.TextBoxManufacturerName.IsReadOnly = isReadOnly;
			this.ComboBoxUnit.IsEnabled = !isReadOnly;
			this.CheckBoxUseSecondaryUnit.IsEnabled = !isReadOnly;
			this.TextBoxBrokenQuantity.IsReadOnly = isReadOnly;
			this.ArticleNumberTextBox.IsReadOnly = isReadOnly;
			this.PerformancePeriodTextBox.IsReadOnly = isReadOnly;
			this.ButtonGetPerformancePeriod.IsEnabled = !isReadOnly;

			// A confirmation that is neither archived nor cancelled keeps its purchasing fields
			// and comments editable even when the rest of the form is read-only.
			bool confirmationEditable = this._processVariation == ProcessVariation.Confirmation && !this._process.IsArchived && !this._process.IsCancelled;
			bool purchaseReadOnly = confirmationEditable ? false : isReadOnly;

			this.TextBoxPurchasingPriceNormalized.IsReadOnly = purchaseReadOnly;
			this.TextBoxPurchasingPriceDayFactor.IsReadOnly = purchaseReadOnly;
			this.NumericUpDownPurchasingAmount.IsReadOnly = purchaseReadOnly;
			this.CheckBoxPurchasingPriceSyncToOrder.IsEnabled = !purchaseReadOnly;
			this.CheckBoxPurchaseQuantityEqualsSalesQuantity.IsEnabled = !purchaseReadOnly;
			this.NumericUpDownReservedQuantity.IsReadOnly = purchaseReadOnly;
			this.TextBoxComment.IsReadOnly = purchaseReadOnly;
			this.TextBoxComment2.IsReadOnly = purchaseReadOnly;

			this.TextBoxPacklistNetValue.IsReadOnly = isReadOnly;
			this.DatePickerDeliveryDate.IsEnabled = !isReadOnly;
			this.DatePickerPlannedInstallationDate.IsEnabled = !isReadOnly;
			this.TextBoxDiscount.IsReadOnly = isReadOnly;
			this.ProjectNumberTextBox.IsReadOnly = isReadOnly;
			this.TextBoxInfo.IsReadOnly = isReadOnly;
			this.TextBoxInfo2.IsReadOnly = isReadOnly;
			this.TextBoxInfo3.IsReadOnly = isReadOnly;
			this.TextBoxSinglePrice.IsReadOnly = isReadOnly;
			this.TextBoxExchangePrice.IsReadOnly = isReadOnly;
			this.TextBoxDailyFlatRate.IsReadOnly = isReadOnly;
			this.TextBoxExchangeDailyFlatRate.IsReadOnly = isReadOnly;
			this.CheckBoxCharge.IsEnabled = !isReadOnly;
			this.CheckBoxHidePrices.IsEnabled = !isReadOnly;
			this.CheckBoxHideOnPacklist.IsEnabled = !isReadOnly;
			this.CheckBoxFreezeExchangeFactor.IsEnabled = !isReadOnly;
			this.ComboBoxRentalScale.IsEnabled = !isReadOnly;
			this.ComboBoxDayFactorType.IsEnabled = !isReadOnly;
			this.TextBoxFactor.IsEnabled = !isReadOnly;
			this.NumericUpDownDynamicAmount.IsReadOnly = isReadOnly;
			this.NumericUpDownAmount.IsReadOnly = isReadOnly;

			bool invoiceEditable = this._processVariation == ProcessVariation.Invoice && !this._process.IsExported && !this._process.IsCancelled;
			// The non-short-circuit | gives the same result as ||. Unlike CanSave, this does not
			// include the PartialRuntimeInvoices case for confirmations.
			this.SaveButton.IsEnabled = (!isReadOnly | confirmationEditable) || invoiceEditable;
			this.ApplyButton.IsEnabled = (!isReadOnly | confirmationEditable) || invoiceEditable;

			this.ComboBoxCalculationBase.IsEnabled = !isReadOnly;
			this.ComboBoxNetGross.IsEnabled = !isReadOnly;
			this.ComboBoxPriceGroup.IsEnabled = !isReadOnly;
			this.ComboBoxCostCenter.IsEnabled = !isReadOnly;
			this.ImageNewCostCenter.IsEnabled = !isReadOnly;
			this.ComboBoxCounterCostCenter.IsEnabled = !isReadOnly;
			this.ImageNewCounterCostCenter.IsEnabled = !isReadOnly;
			// Same rule as the first part of CanCreateAccount: read-only invoices that are neither
			// exported nor cancelled can still change the account if the settings or the user's
			// right allow it.
			this.ComboBoxAccount.IsEnabled = !isReadOnly
				|| (invoiceEditable
					&& (this._dataCollection.IxriNoSettings.AllowEditPositionAccount
						|| UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "ALLOWEDITPOSITIONACCOUNT")));
			this.ComboBoxTax.IsEnabled = !isReadOnly;
			this.ImageChooseSourceArticle.IsEnabled = !isReadOnly;
			this.ImageEditArticle.IsEnabled = !isReadOnly;
			this.ImageNewAccount.IsEnabled = !isReadOnly
				|| (invoiceEditable
					&& (this._dataCollection.IxriNoSettings.AllowEditPositionAccount
						|| UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "ALLOWEDITPOSITIONACCOUNT")));
			this.ImageNewTax.IsEnabled = !isReadOnly;
			this.ButtonChooseWorkingDays.IsEnabled = !isReadOnly;
			this.CheckBoxUseCentralizedOrderPosition.IsEnabled = !isReadOnly;
			this.CheckBoxIsCentralizedOrderPosition.IsEnabled = !isReadOnly;
			this.CheckBoxOptionalPosition.IsEnabled = !isReadOnly;
			this.CheckBoxSkonto.IsEnabled = !isReadOnly;
			this.CheckBoxUseTransportInsurance.IsEnabled = !isReadOnly;
			this.CheckBoxIsDirectDelivery.IsEnabled = !isReadOnly;
			this.CheckBoxIsSecondHand.IsEnabled = !isReadOnly;
			this.CheckBoxIsGeneralKickbackable.IsEnabled = !isReadOnly;
			this.CheckBoxIgnoreForDispo.IsEnabled = !isReadOnly;
			this.CheckBoxIgnoreForDelivery.IsEnabled = !isReadOnly;
			this.DirectoryDocumentsUserControl.IsReadOnly = isReadOnly;
			this.TextBoxTargetMargin.IsEnabled = !isReadOnly;
			this.CheckBoxUseTargetMargin.IsEnabled = !isReadOnly;
			// Passes the read-only state on to the image picker, which keeps its own editing
			// state.
			this.ImagePicker.EnableReadOnlyForm(isReadOnly);
			// Only when the target margin is used is IsEnabled of the normalized purchasing price
			// set here. Otherwise it keeps its previous value. Its IsReadOnly was already set from
			// purchaseReadOnly above.
			if (this.CheckBoxUseTargetMargin.IsChecked.Value)
			{
				this.TextBoxPurchasingPriceNormalized.IsEnabled = !isReadOnly;
			}
			this.ComboBoxBillingType.IsEnabled = !isReadOnly;
			this.CheckBoxIsRoom.IsEnabled = !isReadOnly;
			this.TextBoxActivity.IsEnabled = !isReadOnly;
			this.TextBoxTaric.IsReadOnly = isReadOnly;
			this.ComboBoxCountryOfOrigin.IsEnabled = !isReadOnly;
		}

		/// <summary>
		/// Sets the price and amount controls to read-only one way only; nothing here enables them
		/// again. A later EnableReadOnlyForm(false) would unlock them, so this has to run after it.
		/// </summary>
		public void DisablePrices()
		{
			this.TextBoxSinglePrice.IsReadOnly = true;
			this.TextBoxExchangePrice.IsReadOnly = true;
			this.TextBoxDailyFlatRate.IsReadOnly = true;
			this.TextBoxExchangeDailyFlatRate.IsReadOnly = true;
			this.ComboBoxRentalScale.IsEnabled = false;
			this.ComboBoxDayFactorType.IsEnabled = false;
			this.TextBoxFactor.IsEnabled = false;
			this.NumericUpDownDynamicAmount.IsReadOnly = true;
			this.NumericUpDownAmount.IsReadOnly = true;
			this.ButtonChooseWorkingDays.IsEnabled = false;
			this.TextBoxTargetMargin.IsEnabled = false;
			this.CheckBoxUseTargetMargin.IsEnabled = false;
		}
	}
}
