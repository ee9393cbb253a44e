/*
 * Runs the quick-add panel of the positions tab and the notification for planned installation date
 * suggestions. InitializeQuickAdd hides or sets up the panel for the process type, fills the
 * article type filter, builds the suggestion lists through RefreshSummarySuggestions, and then
 * hands the shared _summarySuggestions instance to the popup search and attaches the key handlers.
 * RefreshSummarySuggestions clears and refills that same instance rather than replacing it.
 * OnQuickAddItemSelected keeps the picked summary in _selectedSummarySuggestionItem and
 * _summaryToAdd and sets the day factor counter.
 * PlannedInstallationDateSuggestionAcceptedNotification sends a reminder to whoever suggested a
 * date and then drops the suggestion from the position.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Resources;
using Microsoft.Extensions.DependencyInjection;
using CyraRex.Controller;
using CyraRex.Models;
using Application = System.Windows.Application;
using Brushes = System.Windows.Media.Brushes;
using Button = System.Windows.Controls.Button;
using CheckBox = System.Windows.Controls.CheckBox;
using Clipboard = System.Windows.Clipboard;
using ColorConverter = System.Windows.Media.ColorConverter;
using ComboBox = System.Windows.Controls.ComboBox;
using DataFormats = System.Windows.DataFormats;
using DataGrid = System.Windows.Controls.DataGrid;
using DataObject = System.Windows.DataObject;
using DragDropEffects = System.Windows.DragDropEffects;
using DragEventArgs = System.Windows.DragEventArgs;
using FontWeights = System.Windows.FontWeights;
using TextBox = System.Windows.Controls.TextBox;
using DataGridCellInfo = System.Windows.Controls.DataGridCellInfo;
using DataTemplate = System.Windows.DataTemplate;
using MessageBox = System.Windows.MessageBox;
using DataGridCell = System.Windows.Controls.DataGridCell;
using ListBox = System.Windows.Controls.ListBox;
using System.CodeDom;
using IxriNo.Visuals;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System.Data;
using DataGridColumn = System.Windows.Controls.DataGridColumn;

namespace CyraRex.Resources
{
    public partial class ProcessHandlerPositionsTabUserControl : System.Windows.Controls.UserControl, INotifyPropertyChanged, ICommandPostProcessor
    {
        /// <summary>
        /// Builds an accepted or declined reminder for the user who suggested the date, depending
        /// on accepted. It does nothing unless a suggested date exists and the position is already
        /// stored.
        /// </summary>
        private void PlannedInstallationDateSuggestionAcceptedNotification(Position position, bool accepted = true)
        {
            var notificationSubject = "";
            var notificationText = "";

            if (position.SuggestedPlannedInstallationDate != null && position.IsStored)
            {
                var recieversList = new StorableDictionary<PersonUser>();
                // The user is looked up by the stored hashcode and added even if the lookup yields
                // null. The null check further down then skips the reminder.
                recieversList.Add(_dataCollection.PersonUser[position.PlannedInstallationDateSuggestedByHashcode]);

                if (accepted)
                {
                    // The subject template gets the process as {0}. The details template gets the
                    // date change as {0}, the process identifier as {1} and the position name as
                    // {2}.
                    notificationSubject = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("ReminderSuggestedInstallationDateChangedAcceptedSubject"), position.Process);
                    // The change text reads as the current planned date, an arrow and a literal
                    // tab, then the suggested date, for example "01.03. → 05.03.", with the tab
                    // after the arrow.
                    notificationText = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("ReminderSuggestedInstallationDateChangedAcceptedDetails"), $@"{position.PlannedInstallationDate} →	{position.SuggestedPlannedInstallationDate}", position.Process.Identifier, position.Name);
                }
                else
                {
                    notificationSubject = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("ReminderSuggestedInstallationDateChangedDeclinedSubject"), position.Process);
                    notificationText = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("ReminderSuggestedInstallationDateChangedDeclinedDetails"), $@"{position.PlannedInstallationDate} →	{position.SuggestedPlannedInstallationDate}", position.Process.Identifier, position.Name);
                }

                // If the suggesting user could not be found, no reminder is sent and the
                // suggestion stays on the position.
                if (!recieversList.Any(p => p == null) && !string.IsNullOrEmpty(notificationSubject))
                {
                    ReminderController.CreateAndStoreReminder(_dataCollection, ReminderType.Notification, notificationSubject, DateTime.Now,
                        notificationText, recieversList, process: position.Process);

                    // The suggestion is cleared only after the reminder is stored, and only on the
                    // in-memory position. Saving it is left to the caller.
                    position.PlannedInstallationDateSuggestedByHashcode = null;
                    position.SuggestedPlannedInstallationDate = null;
                }
            }
        }

        /// <summary>
        /// Refreshes the PopUpList for Suggestions onto the Articles
        /// </summary>
        private void RefreshSummarySuggestions(DataCollection dataCollection, ProcessType processType)
        {
            var articleTypes = new List<ArticleType>();

            // When nothing is ticked in the type filter, every article type allowed for the
            // process type is offered instead.
            if (ComboBoxFilterTypeQuickAdd.SelectedItems != null && ComboBoxFilterTypeQuickAdd.SelectedItems.Cast<ArticleType>().Count() > 0)
            {
                articleTypes = ComboBoxFilterTypeQuickAdd.SelectedItems.Cast<ArticleType>().ToList();
            }
            else
            {
                articleTypes = ArticleType.GetArticleTypesForProcessType(processType);
            }

            // A copy is taken so that applying client overrides and filtering do not change
            // dataCollection.ArticleSummaries itself.
            var listCache = dataCollection.ArticleSummaries.ToList();

            // Client override data is applied to the copied summaries before accessories are
            // filtered out.
            ArticleSummaryController.SetClientOverrideData(dataCollection, listCache, CurrentClient);

            // With the main-article-only setting, accessory summaries never show up as
            // suggestions.
            if (_dataCollection.Configuration.MainArticleOnly)
            {
                listCache = listCache.Where(s => s.IsAccessories == false).ToList();
            }

            _summarySuggestions.Clear();

            var hasClient = CurrentClient != null;
            // This prefix labels the client-specific entries, so a company "X" gives labels such
            // as "X " plus the translated field name. It is only used when hasClient is true.
            var preClientString = CurrentClient?.Company + " ";

            // Maps summary hashcodes, ignoring case, to that client's override. Overrides without
            // a summary hashcode are dropped, and when several share a hashcode the first one
            // wins. The map is null when there is no client, which is safe because it is only read
            // inside the hasClient branch.
            var clientOverrideLookup = hasClient
                ? dataCollection.GetArticleSummaryClientOverrides(CurrentClient)
                    .Where(t => t.ArticleSummary?.Hashcode != null)
                    .ToLookup(t => t.ArticleSummary.Hashcode, StringComparer.OrdinalIgnoreCase)
                    .ToDictionary(kl => kl.Key, kl => kl.First())
                : null;

            // Falls back to a freshly created settings object when the configuration has none.
            var suggestionSettings = new SummarySuggestionSettings();

            if (dataCollection.Configuration.SummarySuggestionSettings != null)
            {
                suggestionSettings = dataCollection.Configuration.SummarySuggestionSettings;
            }

            // Only visible, unarchived summaries of the selected types are offered, grouped by
            // article type through the ordering.
            foreach (var sum in listCache.Where(summary => articleTypes.Contains(summary.ArticleType) && !summary.IsNotVisible && !summary.IsArchived).OrderBy(summary => summary.ArticleType).ToList())
            {
                List<PopUpSuggestionEntry> results = new List<PopUpSuggestionEntry>();

                if (suggestionSettings.Name)
                {
                    // Line breaks in the common name become spaces, so a multi-line name shows on
                    // one line of the popup.
                    results.Add(new PopUpSuggestionEntry("FormName", sum.CommonName?
                        .Replace('\r', ' ')
                        .Replace('\n', ' '), true));
                }

                if (suggestionSettings.Barcode)
                {
                    results.Add(new PopUpSuggestionEntry("FormBarcode", sum.Barcode));
                }

                if (suggestionSettings.Scancode)
                {
                    // Collects the summary's own scan codes as plain values, then appends each
                    // instance's scan codes tagged with that instance. This lets a match on an
                    // instance code point back to the instance.
                    var scanCodeEntry = new PopUpSuggestionEntry("FormScanCode",
                        sum.ScanCodes.Select(sc => new PopUpSuggestionValue(sc.ToString())).ToList());

                    foreach (var instance in sum.ArticleInstances)
                    {
                        scanCodeEntry.Values.AddRange(instance.ScanCodes.Select(sc => new PopUpSuggestionValue<ArticleInstance>(instance, sc.ToString())).ToList());
                    }
                    results.Add(scanCodeEntry);
                }

                if (suggestionSettings.Identifier)
                {
                    // Adds one value per article instance, its article number, tagged with the
                    // instance. A summary without instances gives an empty entry.
                    var articleNumbers = new List<PopUpSuggestionValue>(sum.ArticleInstances.Select(instance =>
                            new PopUpSuggestionValue<ArticleInstance>(instance, instance.ArticleNumber))
                        .ToList());
                    results.Add(new PopUpSuggestionEntry("FormIdentifier", articleNumbers));
                }

                if (suggestionSettings.Shortname)
                {
                    results.Add(new PopUpSuggestionEntry("FormShortname", sum.Shortname));
                }

                if (suggestionSettings.Manufacturer)
                {
                    results.Add(new PopUpSuggestionEntry("FormManufacturer", sum.Manufacturer));
                }

                if (suggestionSettings.ManufacturerName)
                {
                    results.Add(new PopUpSuggestionEntry("FormManufacturerName", sum.ManufacturerName));
                }

                if (suggestionSettings.Addition)
                {
                    results.Add(new PopUpSuggestionEntry("FormAddition", sum.Addition));
                }

                if (suggestionSettings.Addition2)
                {
                    results.Add(new PopUpSuggestionEntry("FormAddition2", sum.Addition2));
                }

                if (suggestionSettings.Addition3)
                {
                    results.Add(new PopUpSuggestionEntry("FormAddition3", sum.Addition3));
                }

                if (suggestionSettings.Details)
                {
                    results.Add(new PopUpSuggestionEntry("FormDetails", sum.Details));
                }

                if (suggestionSettings.Info)
                {
                    results.Add(new PopUpSuggestionEntry("FormInfo", sum.Info));
                }

                if (suggestionSettings.Info2)
                {
                    results.Add(new PopUpSuggestionEntry("FormInfo2", sum.Info2));
                }

                if (suggestionSettings.Info3)
                {
                    results.Add(new PopUpSuggestionEntry("FormInfo3", sum.Info3));
                }

                if (suggestionSettings.SortingNumber)
                {
                    // A missing sorting number gives a null value rather than an empty string.
                    results.Add(new PopUpSuggestionEntry("FormSortingNumber", sum.SortingNumber?.ToString()));
                }

                // Client-specific rows are added for name, barcode and the three info fields when
                // those settings are on. Their value is null when the summary has no override for
                // this client.
                if (hasClient)
                {
                    if (suggestionSettings.Name)
                    {
                        results.Add(new PopUpSuggestionEntry(preClientString + _dataCollection.GetTranslation("FormName"), clientOverrideLookup.GetValueOrDefault(sum?.Hashcode)?.Name));
                    }

                    if (suggestionSettings.Barcode)
                    {
                        results.Add(new PopUpSuggestionEntry(preClientString + _dataCollection.GetTranslation("FormBarcode"), clientOverrideLookup.GetValueOrDefault(sum?.Hashcode)?.Barcode));
                    }

                    if (suggestionSettings.Info)
                    {
                        results.Add(new PopUpSuggestionEntry(preClientString + _dataCollection.GetTranslation("FormInfo"), clientOverrideLookup.GetValueOrDefault(sum?.Hashcode)?.Info));
                    }

                    if (suggestionSettings.Info2)
                    {
                        results.Add(new PopUpSuggestionEntry(preClientString + _dataCollection.GetTranslation("FormInfo2"), clientOverrideLookup.GetValueOrDefault(sum?.Hashcode)?.Info2));
                    }

                    if (suggestionSettings.Info3)
                    {
                        results.Add(new PopUpSuggestionEntry(preClientString + _dataCollection.GetTranslation("FormInfo3"), clientOverrideLookup.GetValueOrDefault(sum?.Hashcode)?.Info3));
                    }

                }

                // Each summary maps to its entries in the order built above: the general fields
                // first, then the client rows.
                _summarySuggestions.Add(sum, results);
            }
        }

        private void InitializeQuickAdd(DataCollection dataCollection, ProcessType processType)
        {
            // Charter and purchase processes get no quick-add at all. Returning here means no
            // suggestions are built and no handlers are attached.
            if (processType == ProcessType.CharterProcess || processType == ProcessType.PurchaseProcess)
            {
                PanelQuickAdd.Visibility = System.Windows.Visibility.Collapsed;
                return;
            }

            // Selling and service processes hide the day factor counter.
            if (processType.In(ProcessType.SellingProcess, ProcessType.ServiceProcess))
            {
                NumCounterQuickDayFactor.Visibility = System.Windows.Visibility.Collapsed;
            }

            // The quantity counter accepts any int, including negative values.
            NumCounterQuickAdd.MaxValue = Int32.MaxValue;
            NumCounterQuickAdd.MinValue = Int32.MinValue;

            this.CheckBoxFilterShowMainArticleOnly.IsChecked = _dataCollection.Configuration.MainArticleOnly;

            // The day factor starts at 1 until an article selection changes it.
            this.NumCounterQuickDayFactor.Value = 1;

            var articleTypes = ArticleType.GetArticleTypesForProcessType(processType);

            this.ComboBoxFilterTypeQuickAdd.ItemsSource = articleTypes;

            // The suggestions must be filled before the popup search is enabled, because the popup
            // receives this same _summarySuggestions instance.
            RefreshSummarySuggestions(dataCollection, processType);

            ValidationController.EnableSuggestionPopUpSearch(TextBoxQuickAdd, _summarySuggestions, "SuggestionName",
                OnQuickAddItemSelected, (DataTemplate)FindResource("PopupSuggestionArticleSummary"));

            // The handlers are attached after the filter's ItemsSource is set, so filling the
            // filter does not trigger a refresh.
            ComboBoxFilterTypeQuickAdd.SelectionChanged += ComboBoxFilterType_Checked;
            TextBoxQuickAdd.KeyUp += QuickAdd_KeyUp;
            NumCounterQuickAdd.txtNum.KeyUp += QuickAdd_KeyUp;
            NumCounterQuickDayFactor.KeyUp += QuickAdd_KeyUp;
        }

        private void OnQuickAddItemSelected(object sender, PopUpSuggestionListItem<ArticleSummary> summarySuggestion)
        {
            // A null suggestion, such as a cleared selection, leaves _summaryToAdd null and takes
            // the reset branch below.
            _selectedSummarySuggestionItem = summarySuggestion;

            _summaryToAdd = summarySuggestion?.Content;

            if (_summaryToAdd != null)
            {
                // These article types always use a fixed day factor of 1, and the counter is
                // locked.
                if (_summaryToAdd.ArticleType.In(ArticleType.Selling, ArticleType.Consumable,
                    ArticleType.Transport, ArticleType.Crew))
                {
                    this.NumCounterQuickDayFactor.Value = 1;
                    this.NumCounterQuickDayFactor.IsEnabled = false;
                }
                else
                {
                    this.NumCounterQuickDayFactor.IsEnabled = true;

                    // A factor is only calculated for summaries with a rental scale while the day
                    // factor type is Default. Otherwise the counter keeps its current value but
                    // can be edited.
                    if (_summaryToAdd.RentalScale != null &&
                        CurrentDayFactorType == PositionDayFactorType.Default)
                    {
                        var positionWorkingDays = WorkingDays;

                        // The first selected subgroup's working days override the tab-wide
                        // WorkingDays, but only when that list is non-empty.
                        if (SelectedSubGroups.FirstOrDefault()?.WorkingDays?.Count > 0)
                        {
                            positionWorkingDays = SelectedSubGroups.FirstOrDefault()?.WorkingDays;
                        }

                        // A rental scale linked to the process's person takes precedence over the
                        // summary's own scale. Without a person, a null hashcode is passed.
                        var personalizedRentalScale = _dataCollection.GetRentalScale(_process.Person
                            ?.RentalScaleHashcode);

                        this.NumCounterQuickDayFactor.Value = RentalScale.CalculateFactor(
                            personalizedRentalScale == null
                                ? _summaryToAdd.RentalScale
                                : personalizedRentalScale, positionWorkingDays, 0);
                    }
                }
            }
            else
            {
                // With no summary chosen, the counter goes back to the default day factor.
                UpdateDefaultQuickAddDayFactor();
            }
        }
    }
}
