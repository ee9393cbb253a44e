/*
 * Drives the article grid's filtering from the ribbon controls. The event handlers react to
 * search, checkbox and combo box changes. They update configuration flags or dependent combo
 * boxes, then call ReRenderDataGrid. The article-type handler rebuilds the variation and group
 * lists for the chosen type, and the warehouse handler loads that warehouse's storage places.
 * FilterArticleSummary and FilterArticle each read the current ribbon state, run an SQL-backed
 * filter over _dataCollection, narrow the result in memory, bind the sorted list to
 * DataGridArticle and return it; while _lockFilter is set both skip all of this and return null.
 * The two share the summaries' CountFilterWarehouse fields: FilterArticle sets them and
 * FilterArticleSummary clears them first.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.Visuals.Controls;
using IxriNo.Visuals.Resources;
using Microsoft.Win32;
using Newtonsoft.Json;
using CyraRex.Ribbon;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using nControl = System.Windows.Controls;
using IxriNo.Visuals;

namespace CyraRex {
    /// <summary>
    /// Interaktionslogik für ArticleUserControl.xaml
    /// </summary>
    public partial class ArticleUserControl: UserControl, INotifyPropertyChanged, ITabUserControl {

        #region events
        /// <summary>
        /// Re-renders only on Return, so typing in the search box does not refilter on every
        /// keystroke.
        /// </summary>
        private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e) {
            try {
                if (_dataCollection != null) {
                    if (e.Key == Key.Return) {
                        ReRenderDataGrid();
                    }
                }
            } catch (Exception ex) {
                ex.Log();
            }
        }

        private void Ribbon_CheckBoxHideArchivedChanged(object sender, EventArgs e) {
            try {
                // IsChecked.Value throws when the checkbox is in the indeterminate (null) state;
                // like any other exception here it is caught and logged, and the grid is then not
                // re-rendered.
                _dataCollection.Configuration.HideArchivedArticles = ((CheckBox) sender).IsChecked.Value;
               ReRenderDataGrid();
            } catch (Exception ex) {
                ex.Log();
            }
        }

        private void Ribbon_CheckBoxHideCheckedArticlesChanged(object sender, EventArgs e) {
            try {
                _dataCollection.Configuration.HideCheckedArticles = ((CheckBox) sender).IsChecked.Value;
                ReRenderDataGrid();
            } catch (Exception ex) {
                ex.Log();
            }
        }

        private void Ribbon_CheckBoxFilterHideFullyTranslatedChanged(object sender, EventArgs e) {
            try {
                _dataCollection.Configuration.HideFullyTranslatedArticles = ((CheckBox) sender).IsChecked.Value;
                ReRenderDataGrid();
            } catch (Exception ex) {
                ex.Log();
            }
        }

        /// <summary>
        /// Only refilters once a language is selected; a cleared selection leaves the grid as it
        /// is.
        /// </summary>
        private void Ribbon_CombokBoxFilterHideFullyTranslatedChanged(object sender, nControl.SelectionChangedEventArgs e) {
            try {
                if (_dataCollection != null) {
                    if (Ribbon.ComboBoxFilterLanguageMissingTranslation.SelectedItem != null) {
                       ReRenderDataGrid();
                    }
                }
            } catch (Exception ex) {
                ex.Log();
            }
        }

        private void Ribbon_AvailableStatusChanged(object sender, nControl.SelectionChangedEventArgs e) {
            try {
                if (_dataCollection != null) {
                    if (Ribbon.ComboBoxFilterAvailable.SelectedItem != null) {
                        ReRenderDataGrid();
                    }
                }
            } catch (Exception ex) {
                ex.Log();
            }
        }

        private void Ribbon_FilterComboBox_SelectionChanged(object sender, nControl.SelectionChangedEventArgs e) {
            try {
                if (_dataCollection != null) {
                    ReRenderDataGrid();
                }
            } catch (Exception ex) {
                ex.Log();
            }
        }

        /// <summary>
        /// Switching the type rebuilds both dependent combo boxes so they only offer variations and
        /// groups valid for that type, then refilters.
        /// </summary>
        private void Ribbon_ArticleTypeChanged(object sender, nControl.SelectionChangedEventArgs e) {
            try {
                if (_dataCollection != null) {
                    if (Ribbon.ComboBoxFilterArticleType.SelectedItem != null) {
                        ArticleType type = (ArticleType) Ribbon.ComboBoxFilterArticleType.SelectedItem;
                        
                        // Captured before ItemsSource is replaced, because assigning a new source
                        // drops the current selection.
                        ArticleVariation currentSelectedVariation = Ribbon.ComboBoxFilterArticleVariation.SelectedItem as ArticleVariation;

                        List<object> possibleVariations = new List<object>();
                        possibleVariations.AddRange(type.PossibleVariations);
                        // The translated string is an extra pseudo-variation; when it is chosen,
                        // SelectedItem is a string rather than an ArticleVariation, and both
                        // filter methods then keep only external entries.
                        possibleVariations.Add(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridIsExternal"));
                        Ribbon.ComboBoxFilterArticleVariation.ItemsSource = possibleVariations;

                        Ribbon.ComboBoxFilterArticleVariation.IsEnabled = true;
                        if (currentSelectedVariation != null) {
                            // Items.Contains uses equality, so the old variation is restored only
                            // if the new type still offers it; otherwise nothing is selected.
                            if (Ribbon.ComboBoxFilterArticleVariation.Items.Contains(currentSelectedVariation)) {
                                Ribbon.ComboBoxFilterArticleVariation.SelectedItem = currentSelectedVariation;
                            }
                        }

                        // Read before the box is cleared so the same group can be reselected in
                        // the rebuilt hierarchy.
                        ArticleGroup selectedGroup = BaseArticleGroupHierachyController.GetSelectedGroup<ArticleGroup>(Ribbon.ComboBoxFilterGroup, _dataCollection.ArticleGroups);
                        // WPF does not allow Items.Clear while ItemsSource is set, so the source
                        // is detached first.
                        Ribbon.ComboBoxFilterGroup.ItemsSource = null;
                        Ribbon.ComboBoxFilterGroup.Items.Clear();

                        BaseArticleGroupHierachyController.AugmentHierachicalComboBoxByGroups(Ribbon.ComboBoxFilterGroup, BaseArticleGroupController.GetBaseArticleGroupsForType(type, ArticleGroup.AllGroups).ToList(), true, true);
                        BaseArticleGroupHierachyController.SelectHierachicalComboBoxByGroup(Ribbon.ComboBoxFilterGroup, selectedGroup);
                        Ribbon.ComboBoxFilterGroup.IsEnabled = true;
                        ReRenderDataGrid();
                    }
                }
            } catch (Exception ex) {
                ex.Log();
            }
        }

        private void Ribbon_ArticleVariationChanged(object sender, nControl.SelectionChangedEventArgs e) {
            try {
                if (_dataCollection != null) {
                    if (Ribbon.ComboBoxFilterArticleVariation.SelectedItem != null) {
                        ReRenderDataGrid();
                    }
                }
            } catch (Exception ex) {
                ex.Log();
            }
        }

        private void Ribbon_ArticleGroupChanged(object sender, nControl.SelectionChangedEventArgs e) {
            try {
                if (_dataCollection != null) {
                    if (Ribbon.ComboBoxFilterGroup.SelectedItem != null) {
                        ReRenderDataGrid();
                    }
                }
            } catch (Exception ex) {
                ex.Log();
            }
        }

        private void Ribbon_ArticleSelectionGroupChanged(object sender, nControl.SelectionChangedEventArgs e) {
            try {
                if (_dataCollection != null) {
                    if (Ribbon.ComboBoxFilterArticleSelectionGroup.SelectedItem != null) {
                        ReRenderDataGrid();
                    }
                }
            } catch (Exception ex) {
                ex.Log();
            }
        }

        private void Ribbon_ComboBoxFilterWarehouseChanged(object sender, nControl.SelectionChangedEventArgs e) {
            try {
                if(_dataCollection != null) {
                    if(Ribbon.ComboBoxFilterWarehouse.SelectedItem != null) {
                        // The splash screen is stopped in the finally block, which runs on every
                        // path, including when a guard fails or an exception is logged.
                        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.InformationMessage);
                        SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

                        // Storage places are matched to the selected warehouse by Hashcode and
                        // listed in StoragePlace order; a place whose Warehouse is null yields a
                        // null left side through the ?. operator.
                        Ribbon.ComboBoxFilterWarehouseStoragePlace.ItemsSource = _dataCollection.WarehouseStoragePlaces.Where(whsp => whsp.Warehouse?.Hashcode == (Ribbon.ComboBoxFilterWarehouse.SelectedItem as Warehouse).Hashcode).OrderBy(wsp => wsp.StoragePlace);
                        Ribbon.ComboBoxFilterWarehouseStoragePlace.IsEnabled = true;
                        ReRenderDataGrid();
                    }
                }
            }
            catch(Exception ex) {
                ex.Log();
            }
            finally {
                SplashScreenFactory.StopSplashScreen();
            }
        }
        #endregion

        #region functions
        /// <summary>
        /// The SQL filter handles search, group, type, variation, availability, hide-checked, trade
        /// and selection group. Warehouse, management type, external, missing translation,
        /// hide-closed and client visibility are then applied in memory, in that order.
        /// </summary>
        private List<ArticleSummary> FilterArticleSummary() {
            List<ArticleSummary> articleSummaries = null;

            // While locked, the grid is left untouched and null is returned.
            if(!_lockFilter) {
                string searchTerm = string.Empty;

                ArticleGroup selectedGroup = BaseArticleGroupHierachyController.GetSelectedGroup<ArticleGroup>(Ribbon.ComboBoxFilterGroup, _dataCollection.ArticleGroups);
                ArticleSelectionGroup selectedSelectionGroup = Ribbon.ComboBoxFilterArticleSelectionGroup.SelectedItem as ArticleSelectionGroup;
                ArticleVariation articleVariation = Ribbon.ComboBoxFilterArticleVariation.SelectedItem as ArticleVariation;
                // With nothing selected this is null; the list passed below then holds one null
                // entry, whereas FilterArticle passes an empty list.
                ArticleType articleType = Ribbon.ComboBoxFilterArticleType.SelectedItem as ArticleType;

                List<WorkingDay> availableDate = null;
                AvailableStatus availableStatus = Ribbon.ComboBoxFilterAvailable.SelectedItem as AvailableStatus;

                Trade trade = Ribbon.ComboBoxFilterTrade.SelectedItem as Trade;

                // Clears warehouse markers that FilterArticle may have set on these summaries,
                // since this view narrows by warehouse through ArticleSummaryFilter instead.
                foreach(var artSum in _dataCollection.ArticleSummaries) {
                    artSum.CountFilterWarehouse = null;
                    artSum.CountFilterWarehouseStoragePlace = null;
                }

                if(!string.IsNullOrEmpty(Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text)) {
                    searchTerm = Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text;
                }
                // The date range applies only when both dates are set and start is not after end;
                // otherwise availableDate stays null.
                if(Ribbon.DatePickerFilterAvailableStart.SelectedDate != null && Ribbon.DatePickerFilterAvailableEnd.SelectedDate != null
                    && Ribbon.DatePickerFilterAvailableStart.SelectedDate <= Ribbon.DatePickerFilterAvailableEnd.SelectedDate) {
                    availableDate = WorkingDay.GetWorkingDaysFromDateTime(Ribbon.DatePickerFilterAvailableStart.SelectedDate.Value, Ribbon.DatePickerFilterAvailableEnd.SelectedDate.Value);
                }
                articleSummaries = ArticleSummarySqlFilter.Filter(_dataCollection, searchTerm, selectedGroup, 
                    null, new List<ArticleType> { articleType }, articleVariation, availableDate, 
                    availableStatus, Ribbon.CheckBoxFilterHideChecked.IsChecked.Value, trade, selectedSelectionGroup);

                // The storage place is only considered when a warehouse is also selected, because
                // it is nested inside this check.
                if(Ribbon.ComboBoxFilterWarehouse.SelectedItem != null) {
                    ArticleSummaryFilter filter = new ArticleSummaryFilter(_dataCollection);
                    filter.Reset(articleSummaries);
                    filter.FilterByWarehouse(((Warehouse) Ribbon.ComboBoxFilterWarehouse.SelectedItem));

                    if(Ribbon.ComboBoxFilterWarehouseStoragePlace.SelectedItem != null) {
                        filter.FilterByWarehouseStoragePlace(((WarehouseStoragePlace) Ribbon.ComboBoxFilterWarehouseStoragePlace.SelectedItem));
                    }

                    articleSummaries = filter.FinalFilteredList();
                }
                if(Ribbon.ComboBoxFilterArticleManagementType.SelectedItem != null) {
                    // SelectedItem is typed object, so == here compares references: only summaries
                    // holding that exact ManagementType instance are kept.
                    articleSummaries = articleSummaries.Where(sum => sum.ManagementType == Ribbon.ComboBoxFilterArticleManagementType.SelectedItem).ToList();
                }

                if(Ribbon.ComboBoxFilterArticleVariation.SelectedItem is string) {
                    articleSummaries = articleSummaries.Where(s => s.IsExternal).ToList();
                }

                // The current UI language is switched to the chosen one so the translation check
                // runs against it, then set back afterwards.
                if(Ribbon.ComboBoxFilterLanguageMissingTranslation.SelectedItem != null) {
                    List<ArticleSummary> completeTranslatedArts = new List<ArticleSummary>();
                    TranslationController.CurrentUILanguage = (TranslationCollection) Ribbon.ComboBoxFilterLanguageMissingTranslation.SelectedItem;

                    foreach(var artSum in articleSummaries) {
                        // Despite the list's name, it collects summaries whose check returns
                        // false, i.e. those still missing translations in the chosen language.
                        if(!artSum.CheckCompleteTranslationForCurrentLanguage()) {
                            completeTranslatedArts.Add(artSum);
                        }
                    }
                    articleSummaries = completeTranslatedArts;

                    // Restores the configured default UI language, not whatever language was
                    // current before the switch.
                    TranslationController.CurrentUILanguage = DataCollection.CurrentInstance.IxriNoSettings.DefaultUILanguage;
                }

                // GetValueOrDefault treats an indeterminate checkbox as unchecked.
                if(Ribbon.CheckBoxFilterHideClosed.IsChecked.GetValueOrDefault())
                    articleSummaries = articleSummaries.Where(s => !s.IsArchived).ToList();

                // Summaries without instances are kept; otherwise at least one instance must be
                // visible for the current client.
                articleSummaries = articleSummaries.Where(s => s.ArticleInstances.Count==0 || s.ArticleInstances.Any(a => a.IsVisibleForCurrentClient)).ToList();

                // Ordering by "is null" puts false first, so numbered summaries come before
                // unnumbered ones; for example numbers 2, null, 1 become 1, 2, null, with ties
                // broken by CommonName.
                DataGridArticle.ItemsSource = articleSummaries.OrderBy(s => s.SortingNumber is null).ThenBy(s => s.SortingNumber).ThenBy(s => s.CommonName);
                DataGridArticle.Items.Refresh();
            }

            return articleSummaries;
        }

        /// <summary>
        /// Per-instance counterpart of FilterArticleSummary: hide-closed and the client selection
        /// are passed to the SQL filter, while warehouse, storage place, external and visibility
        /// are applied in memory.
        /// </summary>
        private List<ArticleInstance> FilterArticle() {
            List<ArticleInstance> articles = null;

            if(!_lockFilter) {
                // Persists the selected clients' hash codes into the configuration before
                // filtering, or null when the combo box reports no selection collection.
                _dataCollection.Configuration.ArticleUserControlFilterClientSelected = Ribbon.ComboBoxFilterClient.SelectedItems != null ? Ribbon.ComboBoxFilterClient.SelectedItems.Cast<Client>().Select(pt => pt.Hashcode).ToList() : null;

                string searchTerm = string.Empty;

                ArticleGroup selectedGroup = BaseArticleGroupHierachyController.GetSelectedGroup<ArticleGroup>(Ribbon.ComboBoxFilterGroup, _dataCollection.ArticleGroups);
                ArticleSelectionGroup selectedSelectionGroup = Ribbon.ComboBoxFilterArticleSelectionGroup.SelectedItem as ArticleSelectionGroup;
                ArticleVariation articleVariation = Ribbon.ComboBoxFilterArticleVariation.SelectedItem as ArticleVariation;
                // An empty list is passed when no type is selected.
                List<ArticleType> articleType = new List<ArticleType>();
                if(Ribbon.ComboBoxFilterArticleType.SelectedItem is ArticleType type) {
                    articleType.Add(type);
                }

                List<WorkingDay> availableDate = null;
                AvailableStatus availableStatus = Ribbon.ComboBoxFilterAvailable.SelectedItem as AvailableStatus;

                Trade trade = Ribbon.ComboBoxFilterTrade.SelectedItem as Trade;

                var selectedClients = Ribbon.ComboBoxFilterClient.SelectedItems?.Cast<Client>().ToList();

                if(!string.IsNullOrEmpty(Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text)) {
                    searchTerm = Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text;
                }
                if(Ribbon.DatePickerFilterAvailableStart.SelectedDate != null && Ribbon.DatePickerFilterAvailableEnd.SelectedDate != null
                    && Ribbon.DatePickerFilterAvailableStart.SelectedDate <= Ribbon.DatePickerFilterAvailableEnd.SelectedDate) {
                    availableDate = WorkingDay.GetWorkingDaysFromDateTime(Ribbon.DatePickerFilterAvailableStart.SelectedDate.Value, Ribbon.DatePickerFilterAvailableEnd.SelectedDate.Value);
                }
                // The count returned through the out parameter is not used here.
                int dummy = 0;
                articles = ArticleSqlFilter.Filter(_dataCollection, searchTerm,
                    null, null, selectedGroup, articleType, articleVariation, availableDate,
                    availableStatus, Ribbon.CheckBoxFilterHideClosed.IsChecked.Value, 
                    Ribbon.CheckBoxFilterHideChecked.IsChecked.Value, false, 0,
                    trade, selectedSelectionGroup, out dummy, selectedClients);

                if(Ribbon.ComboBoxFilterWarehouse.SelectedItem != null) {
                    Warehouse warehouse = (Warehouse) Ribbon.ComboBoxFilterWarehouse.SelectedItem;
                    // Articles without a warehouse are dropped; matching is by Hashcode rather
                    // than by reference.
                    articles = articles.Where(art => art.Warehouse != null && art.Warehouse.Hashcode == warehouse.Hashcode).ToList();
                    // Marks each remaining article's summary with the warehouse and clears any
                    // storage place marker.
                    articles.ForEach(s => s.Summary.CountFilterWarehouse = warehouse);
                    articles.ForEach(s => s.Summary.CountFilterWarehouseStoragePlace = null);
                }
                // A storage place only narrows the result when a warehouse is selected as well.
                if(Ribbon.ComboBoxFilterWarehouseStoragePlace.SelectedItem != null && Ribbon.ComboBoxFilterWarehouse.SelectedItem != null) {
                    List<ArticleInstance> newList = new List<ArticleInstance>();

                    WarehouseStoragePlace warehouseStoragePlace = (WarehouseStoragePlace) Ribbon.ComboBoxFilterWarehouseStoragePlace.SelectedItem;

                    if(warehouseStoragePlace != null) {
                        foreach(var i in articles) {
                            // Articles are kept when their storage place equals the selected one
                            // under ==.
                            if(i.WarehouseStoragePlace == warehouseStoragePlace) {
                                newList.Add(i);
                            }
                        }
                    }

                    // These markers are written to the summaries of all articles in the warehouse,
                    // including those that do not match the storage place, before the list is
                    // narrowed below.
                    articles.ForEach(a => a.Summary.CountFilterWarehouse = null);
                    articles.ForEach(a => a.Summary.CountFilterWarehouseStoragePlace = warehouseStoragePlace);
                    articles = newList;
                }

                // The string entry is the translated "external" pseudo-variation added by
                // Ribbon_ArticleTypeChanged.
                if(Ribbon.ComboBoxFilterArticleVariation.SelectedItem is string) {
                    articles = articles.Where(a => a.IsExternal).ToList();
                }

                articles = articles.Where(art => art.IsVisibleForCurrentClient).ToList();

                // Same ordering as the summary view; an article with no Summary counts as
                // unnumbered and sorts after numbered ones, then by Name.
                DataGridArticle.ItemsSource = articles.OrderBy(s => s.Summary?.SortingNumber is null).ThenBy(s => s.Summary?.SortingNumber).ThenBy(s => s.Summary?.Name);
                DataGridArticle.Items.Refresh();
            }

            // Null when the filter is locked, otherwise the same list that was bound to the grid,
            // before sorting.
            return articles;
        }
        #endregion
    }
}
