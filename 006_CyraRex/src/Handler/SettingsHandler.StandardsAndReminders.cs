/*
 * Loads and saves the settings window's defaults for cost centers, the collective-payment bank
 * account and reminder notifications. Each render method fills a combo box through
 * AddItemsForComboBox with a blank first entry, then selects the object that matches the hashcode
 * stored in Settings. The matching save method reads SelectedItem back, casts it and stores its
 * Hashcode, or null when the blank entry is chosen. Each reminder control is initialized with the
 * shared _dataCollection and a SettingsReminderSettingName. Reminders are saved only when
 * _userWasInRemindersSettings is set, and the ArticleUsedAsPosition reminder also carries an
 * article picker whose choice is handed to its Save.
 */
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Windows = System.Windows;
using ComboBox = System.Windows.Controls.ComboBox;

namespace CyraRex.Handler
{
    public partial class SettingsHandler : System.Windows.Window
    {
        /// <summary>
        /// Fills fourteen combo boxes, a standard and a counter cost center for each of seven
        /// process kinds. Every box gets the same candidates: cost centers with no Warehouse,
        /// sorted by Number as strings, so "100" comes before "20". The query is rebuilt for each
        /// box, so every box owns a separate list. Each fill has to come before its selection,
        /// because AddItemsForComboBox clears Items and would otherwise drop the selected item.
        /// </summary>
        private void RenderFormCostCenterStandards(Settings settings)
        {
            // The trailing true adds a blank entry at index 0, which lets the user leave this
            // default unset.
            this.AddItemsForComboBox(this.ComboBoxCostCenterStandardRentalProcess, this._dataCollection.CostCenters.Where<CostCenter>(c => c.Warehouse == null).OrderBy<CostCenter, string>(c => c.Number).ToList<CostCenter>(), true);
            // GetCostCenter resolves the stored hashcode to the object that becomes the selection.
            this.ComboBoxCostCenterStandardRentalProcess.SelectedItem = this._dataCollection.GetCostCenter(settings.CostCenterStandardRentalProcess);
            this.AddItemsForComboBox(this.ComboBoxCostCenterStandardSellingProcess, this._dataCollection.CostCenters.Where<CostCenter>(c => c.Warehouse == null).OrderBy<CostCenter, string>(c => c.Number).ToList<CostCenter>(), true);
            this.ComboBoxCostCenterStandardSellingProcess.SelectedItem = this._dataCollection.GetCostCenter(settings.CostCenterStandardSellingProcess);
            this.AddItemsForComboBox(this.ComboBoxCostCenterStandardCharterProcess, this._dataCollection.CostCenters.Where<CostCenter>(c => c.Warehouse == null).OrderBy<CostCenter, string>(c => c.Number).ToList<CostCenter>(), true);
            this.ComboBoxCostCenterStandardCharterProcess.SelectedItem = this._dataCollection.GetCostCenter(settings.CostCenterStandardCharterProcess);
            this.AddItemsForComboBox(this.ComboBoxCostCenterStandardPurchaseProcess, this._dataCollection.CostCenters.Where<CostCenter>(c => c.Warehouse == null).OrderBy<CostCenter, string>(c => c.Number).ToList<CostCenter>(), true);
            this.ComboBoxCostCenterStandardPurchaseProcess.SelectedItem = this._dataCollection.GetCostCenter(settings.CostCenterStandardPurchaseProcess);
            this.AddItemsForComboBox(this.ComboBoxCostCenterStandardServiceProcess, this._dataCollection.CostCenters.Where<CostCenter>(c => c.Warehouse == null).OrderBy<CostCenter, string>(c => c.Number).ToList<CostCenter>(), true);
            this.ComboBoxCostCenterStandardServiceProcess.SelectedItem = this._dataCollection.GetCostCenter(settings.CostCenterStandardServiceProcess);
            this.AddItemsForComboBox(this.ComboBoxCostCenterStandardInstallationProcess, this._dataCollection.CostCenters.Where<CostCenter>(c => c.Warehouse == null).OrderBy<CostCenter, string>(c => c.Number).ToList<CostCenter>(), true);
            this.ComboBoxCostCenterStandardInstallationProcess.SelectedItem = this._dataCollection.GetCostCenter(settings.CostCenterStandardInstallationProcess);
            this.AddItemsForComboBox(this.ComboBoxCostCenterStandardManufacturingProcess, this._dataCollection.CostCenters.Where<CostCenter>(c => c.Warehouse == null).OrderBy<CostCenter, string>(c => c.Number).ToList<CostCenter>(), true);
            this.ComboBoxCostCenterStandardManufacturingProcess.SelectedItem = this._dataCollection.GetCostCenter(settings.CostCenterStandardManufacturingProcess);
            // The counter cost center boxes repeat the same pattern and candidate filter as the
            // seven standard boxes above.
            this.AddItemsForComboBox(this.ComboBoxCounterCostCenterStandardRentalProcess, this._dataCollection.CostCenters.Where<CostCenter>(c => c.Warehouse == null).OrderBy<CostCenter, string>(c => c.Number).ToList<CostCenter>(), true);
            this.ComboBoxCounterCostCenterStandardRentalProcess.SelectedItem = this._dataCollection.GetCostCenter(settings.CounterCostCenterStandardRentalProcess);
            this.AddItemsForComboBox(this.ComboBoxCounterCostCenterStandardSellingProcess, this._dataCollection.CostCenters.Where<CostCenter>(c => c.Warehouse == null).OrderBy<CostCenter, string>(c => c.Number).ToList<CostCenter>(), true);
            this.ComboBoxCounterCostCenterStandardSellingProcess.SelectedItem = this._dataCollection.GetCostCenter(settings.CounterCostCenterStandardSellingProcess);
            this.AddItemsForComboBox(this.ComboBoxCounterCostCenterStandardCharterProcess, this._dataCollection.CostCenters.Where<CostCenter>(c => c.Warehouse == null).OrderBy<CostCenter, string>(c => c.Number).ToList<CostCenter>(), true);
            this.ComboBoxCounterCostCenterStandardCharterProcess.SelectedItem = this._dataCollection.GetCostCenter(settings.CounterCostCenterStandardCharterProcess);
            this.AddItemsForComboBox(this.ComboBoxCounterCostCenterStandardPurchaseProcess, this._dataCollection.CostCenters.Where<CostCenter>(c => c.Warehouse == null).OrderBy<CostCenter, string>(c => c.Number).ToList<CostCenter>(), true);
            this.ComboBoxCounterCostCenterStandardPurchaseProcess.SelectedItem = this._dataCollection.GetCostCenter(settings.CounterCostCenterStandardPurchaseProcess);
            this.AddItemsForComboBox(this.ComboBoxCounterCostCenterStandardServiceProcess, this._dataCollection.CostCenters.Where<CostCenter>(c => c.Warehouse == null).OrderBy<CostCenter, string>(c => c.Number).ToList<CostCenter>(), true);
            this.ComboBoxCounterCostCenterStandardServiceProcess.SelectedItem = this._dataCollection.GetCostCenter(settings.CounterCostCenterStandardServiceProcess);
            this.AddItemsForComboBox(this.ComboBoxCounterCostCenterStandardInstallationProcess, this._dataCollection.CostCenters.Where<CostCenter>(c => c.Warehouse == null).OrderBy<CostCenter, string>(c => c.Number).ToList<CostCenter>(), true);
            this.ComboBoxCounterCostCenterStandardInstallationProcess.SelectedItem = this._dataCollection.GetCostCenter(settings.CounterCostCenterStandardInstallationProcess);
            this.AddItemsForComboBox(this.ComboBoxCounterCostCenterStandardManufacturingProcess, this._dataCollection.CostCenters.Where<CostCenter>(c => c.Warehouse == null).OrderBy<CostCenter, string>(c => c.Number).ToList<CostCenter>(), true);
            this.ComboBoxCounterCostCenterStandardManufacturingProcess.SelectedItem = this._dataCollection.GetCostCenter(settings.CounterCostCenterStandardManufacturingProcess);
        }

        /// <summary>
        /// Writes back all fourteen selections that RenderFormCostCenterStandards loaded, each into
        /// the Settings property it was read from.
        /// </summary>
        private void SaveCostCenterStandards(Configuration configuration, Settings settings)
        {
            // The blank entry is a string, so the as-cast gives null and ?. stores null rather
            // than throwing. Choosing the blank entry therefore clears the stored default.
            settings.CostCenterStandardRentalProcess = (this.ComboBoxCostCenterStandardRentalProcess.SelectedItem as CostCenter)?.Hashcode;
            settings.CostCenterStandardSellingProcess = (this.ComboBoxCostCenterStandardSellingProcess.SelectedItem as CostCenter)?.Hashcode;
            settings.CostCenterStandardCharterProcess = (this.ComboBoxCostCenterStandardCharterProcess.SelectedItem as CostCenter)?.Hashcode;
            settings.CostCenterStandardPurchaseProcess = (this.ComboBoxCostCenterStandardPurchaseProcess.SelectedItem as CostCenter)?.Hashcode;
            settings.CostCenterStandardServiceProcess = (this.ComboBoxCostCenterStandardServiceProcess.SelectedItem as CostCenter)?.Hashcode;
            settings.CostCenterStandardInstallationProcess = (this.ComboBoxCostCenterStandardInstallationProcess.SelectedItem as CostCenter)?.Hashcode;
            settings.CostCenterStandardManufacturingProcess = (this.ComboBoxCostCenterStandardManufacturingProcess.SelectedItem as CostCenter)?.Hashcode;
            settings.CounterCostCenterStandardRentalProcess = (this.ComboBoxCounterCostCenterStandardRentalProcess.SelectedItem as CostCenter)?.Hashcode;
            settings.CounterCostCenterStandardSellingProcess = (this.ComboBoxCounterCostCenterStandardSellingProcess.SelectedItem as CostCenter)?.Hashcode;
            settings.CounterCostCenterStandardCharterProcess = (this.ComboBoxCounterCostCenterStandardCharterProcess.SelectedItem as CostCenter)?.Hashcode;
            settings.CounterCostCenterStandardPurchaseProcess = (this.ComboBoxCounterCostCenterStandardPurchaseProcess.SelectedItem as CostCenter)?.Hashcode;
            settings.CounterCostCenterStandardServiceProcess = (this.ComboBoxCounterCostCenterStandardServiceProcess.SelectedItem as CostCenter)?.Hashcode;
            settings.CounterCostCenterStandardInstallationProcess = (this.ComboBoxCounterCostCenterStandardInstallationProcess.SelectedItem as CostCenter)?.Hashcode;
            settings.CounterCostCenterStandardManufacturingProcess = (this.ComboBoxCounterCostCenterStandardManufacturingProcess.SelectedItem as CostCenter)?.Hashcode;
        }

        /// <summary>
        /// Offers every bank account, with no filter, sorted by Name and with a blank first entry,
        /// then selects the account whose hashcode is stored for collective payments.
        /// </summary>
        private void RenderFormAccountStandards(Settings settings)
        {
            this.AddItemsForComboBox(this.ComboBoxAccountStandardCollectivePayment, this._dataCollection.BankAccounts.OrderBy<BankAccount, string>(c => c.Name).ToList<BankAccount>(), true);
            this.ComboBoxAccountStandardCollectivePayment.SelectedItem = this._dataCollection.GetBankAccount(settings.AccountStandardCollectivePayment);
        }

        /// <summary>
        /// Same null rule as the cost centers: the blank entry fails the BankAccount cast and
        /// clears the setting.
        /// </summary>
        private void SaveAccountStandards(Configuration configuration, Settings settings) => settings.AccountStandardCollectivePayment = (this.ComboBoxAccountStandardCollectivePayment.SelectedItem as BankAccount)?.Hashcode;

        /// <summary>
        /// Takes a non-generic IList so that both List&lt;CostCenter&gt; and
        /// List&lt;BankAccount&gt; can be passed. When insertEmptyEntry is true, every real item
        /// sits one index later than it does in items. An empty list leaves only the blank entry,
        /// or nothing at all when no blank entry is requested.
        /// </summary>
        private void AddItemsForComboBox(
          ComboBox comboBox,
          IList items,
          bool insertEmptyEntry = false)
        {
            // Clearing first means a repeated render replaces the entries instead of adding
            // duplicates.
            comboBox.Items.Clear();
            // The blank entry is string.Empty, not null, which is why the save methods use
            // as-casts to tell it apart from a real item.
            if (insertEmptyEntry)
                comboBox.Items.Add(string.Empty);
            // Items are added one by one in list order, so the sort applied by the caller is kept.
            for (int index = 0; index < items.Count; ++index)
                comboBox.Items.Add(items[index]);
        }
        /// <summary>
        /// Binds twenty-two reminder controls, each to its own SettingsReminderSettingName, and
        /// passes every control the same _dataCollection. The ArticleUsedAsPosition reminder is set
        /// up last in InitializeRemindersSettingsSpecial because it also needs an article picker.
        /// Control and enum names are paired here by hand, so a new reminder needs both a line here
        /// and a matching Save call in SaveRemindersSettings.
        /// </summary>
        private void InitializeRemindersSettings()
        {
            this.SettingsReminderOrdersWithoutConfirmations.Initialize(this._dataCollection, SettingsReminderSettingName.OrderWithoutOrderConfirmation);
            this.SettingsReminderArticleTranslation.Initialize(this._dataCollection, SettingsReminderSettingName.ArticleTranslation);
            this.SettingsReminderReleaseStatusChanged.Initialize(this._dataCollection, SettingsReminderSettingName.ReleaseStatusChanged);
            this.SettingsReminderOrderChanged.Initialize(this._dataCollection, SettingsReminderSettingName.OrderChanged);
            this.SettingsReminderTransportTimelineChanged.Initialize(this._dataCollection, SettingsReminderSettingName.TransportTimelineChanged);
            this.SettingsReminderTransportPackageStatusChanged.Initialize(this._dataCollection, SettingsReminderSettingName.TransportPackageStatusChanged);
            this.SettingsReminderDeliveryDateSupplyPositionChanged.Initialize(this._dataCollection, SettingsReminderSettingName.DeliveryDateSupplyPositionChanged);
            this.SettingsReminderPositionIsRequestable.Initialize(this._dataCollection, SettingsReminderSettingName.PositionIsRequestable);
            this.SettingsReminderAmountChangeRequestedPosition.Initialize(this._dataCollection, SettingsReminderSettingName.AmountChangeRequestedPosition);
            this.SettingsReminderOpenReminderTimeTracking.Initialize(this._dataCollection, SettingsReminderSettingName.OpenReminderTimeTracking);
            this.SettingsReminderCrewPositionCreatedUpdated.Initialize(this._dataCollection, SettingsReminderSettingName.CrewPositionCreatedUpdated);
            this.SettingsReminderTransportPositionCreatedUpdated.Initialize(this._dataCollection, SettingsReminderSettingName.TransportPositionCreatedUpdated);
            this.SettingsReminderDispositionError.Initialize(this._dataCollection, SettingsReminderSettingName.DispositionError);
            this.SettingsReminderCrewTransportRequestAnswer.Initialize(this._dataCollection, SettingsReminderSettingName.CrewTransportRequestAnswer);
            this.SettingsReminderCheckMinimumStocks.Initialize(this._dataCollection, SettingsReminderSettingName.CheckMinimumStocks);
            this.SettingsReminderPersonArchiveProposal.Initialize(this._dataCollection, SettingsReminderSettingName.PersonArchiveProposal);
            this.SettingsReminderRestrictedArticleDisposed.Initialize(this._dataCollection, SettingsReminderSettingName.RestrictedArticleDisposed);
            this.SettingsReminderOfferToConfirmationConversion.Initialize(this._dataCollection, SettingsReminderSettingName.OfferToConfirmationConversion);
            this.SettingsReminderConfirmationCancellation.Initialize(this._dataCollection, SettingsReminderSettingName.ConfirmationCancellation);
            this.SettingsReminderProcessAccessRequest.Initialize(this._dataCollection, SettingsReminderSettingName.ProcessAccessRequest);
            // This control name and the enum member differ in spelling. They are still paired here
            // and must stay paired.
            this.SettingsReminderProcessReturnDeliveryOverdureAutomation.Initialize(this._dataCollection, SettingsReminderSettingName.ProcessReturnDeliveryOverdue);
            this.SettingsReminderProcessOrderExpiringAutomation.Initialize(this._dataCollection, SettingsReminderSettingName.ProcessOrderExpiring);
            this.InitializeRemindersSettingsSpecial();
        }

        /// <summary>
        /// Saves the reminder controls in the same order they were initialized, then the special
        /// reminder.
        /// </summary>
        private void SaveRemindersSettings(Configuration configuration)
        {
            // Returns early when _userWasInRemindersSettings is false. Then no reminder control is
            // saved, the special one included.
            if (!this._userWasInRemindersSettings)
                return;
            this.SettingsReminderOrdersWithoutConfirmations.Save();
            this.SettingsReminderArticleTranslation.Save();
            this.SettingsReminderReleaseStatusChanged.Save();
            this.SettingsReminderOrderChanged.Save();
            this.SettingsReminderTransportTimelineChanged.Save();
            this.SettingsReminderTransportPackageStatusChanged.Save();
            this.SettingsReminderDeliveryDateSupplyPositionChanged.Save();
            this.SettingsReminderPositionIsRequestable.Save();
            this.SettingsReminderAmountChangeRequestedPosition.Save();
            this.SettingsReminderOpenReminderTimeTracking.Save();
            this.SettingsReminderCrewPositionCreatedUpdated.Save();
            this.SettingsReminderTransportPositionCreatedUpdated.Save();
            this.SettingsReminderDispositionError.Save();
            this.SettingsReminderCrewTransportRequestAnswer.Save();
            this.SettingsReminderCheckMinimumStocks.Save();
            this.SettingsReminderPersonArchiveProposal.Save();
            this.SettingsReminderRestrictedArticleDisposed.Save();
            this.SettingsReminderOfferToConfirmationConversion.Save();
            this.SettingsReminderConfirmationCancellation.Save();
            this.SettingsReminderProcessAccessRequest.Save();
            this.SettingsReminderProcessReturnDeliveryOverdureAutomation.Save();
            this.SettingsReminderProcessOrderExpiringAutomation.Save();
            // Runs last and under the same guard as the other reminders.
            this.SaveRemindersSettingsSpecial();
        }

        /// <summary>
        /// Sets up the ArticleUsedAsPosition reminder and its article picker, then preselects the
        /// article stored as the reminder's owner. The stored record is looked up before either
        /// control is initialized.
        /// </summary>
        private void InitializeRemindersSettingsSpecial()
        {
            // A single local holds the setting name, so the lookup lambda and Initialize are
            // guaranteed to use the same value.
            SettingsReminderSettingName settingName = SettingsReminderSettingName.ArticleUsedAsPosition;
            // FirstOrDefault takes the first record with this setting name, or null when none
            // exists yet.
            SettingsReminderSettings settingsReminderSettings = this._dataCollection.SettingsReminderSettings.FirstOrDefault<SettingsReminderSettings>(s => s.SettingName == settingName);
            this.SettingsReminderArticleUsedAsPosition.Initialize(this._dataCollection, settingName);
            // The picker receives this window, the data collection, null and a list holding only
            // ArticleType.Stockless.
            this.ArticleSelectionArticleUsedAsPosition.Initialize(this, this._dataCollection, null, new List<ArticleType>()
      {
        ArticleType.Stockless
      });
            // Covers a missing record, handled by ?., and a record with a null or empty
            // OwnerHashcode. In both cases the picker stays without a preset article.
            if (string.IsNullOrEmpty(settingsReminderSettings?.OwnerHashcode))
                return;
            // Resolves the stored owner hashcode through the ArticleSummaries indexer and shows
            // that summary in the picker.
            ArticleSummary articleSummary = this._dataCollection.ArticleSummaries[settingsReminderSettings.OwnerHashcode];
            this.ArticleSelectionArticleUsedAsPosition.CurrentArticleSummary = articleSummary;
        }

        /// <summary>
        /// Passes the chosen article's Hashcode to the reminder's Save overload when the picker
        /// holds an article. Otherwise it calls the parameterless Save.
        /// </summary>
        private void SaveRemindersSettingsSpecial()
        {
            if (this.ArticleSelectionArticleUsedAsPosition.CurrentArticle != null)
                this.SettingsReminderArticleUsedAsPosition.Save(this.ArticleSelectionArticleUsedAsPosition.CurrentArticle.Hashcode);
            else
                this.SettingsReminderArticleUsedAsPosition.Save();
        }
    }
}
