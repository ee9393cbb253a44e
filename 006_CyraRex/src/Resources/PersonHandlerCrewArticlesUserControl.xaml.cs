/*
 * Shows the articles whose Person is one given crew and lets the user create, edit and delete them
 * through three routed commands bound to the buttons. Initialize must run after construction: it
 * stores the crew, the shared DataCollection and the owner window, then translates captions, wires
 * the commands and builds and fills the grid. Each command changes data through a dialog or the
 * shared collection, then refreshes the article tab of the TabManager and this grid.
 * Double-clicking the grid starts edit or new, depending on what lies under the mouse.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using CyraRex.Handler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaktionslogik für PersonHandlerCrewArticlesUserControl.xaml
    /// </summary>
    public partial class PersonHandlerCrewArticlesUserControl : UserControl
    {
        /// <summary>
        /// Set only by Initialize; RerenderDataGrid lists only articles whose Person is this exact
        /// object.
        /// </summary>
        public Crew Crew { get; private set; }

        // commands
        private RoutedCommand CommandNewCrewArticle = new RoutedCommand();
        /// <summary>
        /// Each command is a new RoutedCommand per control and is bound only in this control's
        /// CommandBindings by HandleCommandBindings.
        /// </summary>
        private RoutedCommand CommandEditCrewArticle = new RoutedCommand();
        private RoutedCommand CommandDeleteCrewArticle = new RoutedCommand();

        // container-var
        private DataCollection _dataCollection;
        private Window _owner;

        public PersonHandlerCrewArticlesUserControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Crew, _dataCollection and _owner are assigned first because translation, the can-execute
        /// checks and the grid steps below all read them.
        /// </summary>
        public void Initialize(Window owner, Crew crew)
        {
            this.Crew = crew;

            // assure data
            this._dataCollection = DataCollection.CurrentInstance;
            _owner = owner;

            TranslateControls();
            HandleCommandBindings();

            // Columns are built before the first fill, because RerenderDataGrid reads the sort
            // column from the grid.
            this.InitializeDataGrid();
            RerenderDataGrid();
        }

        private void TranslateControls()
        {
            ControlTranslator translator = ControlTranslator.Instance(_dataCollection);
            
            this.ButtonNewCrewArticle.Text = translator.TranslateCode("ButtonNew");
            this.ButtonEditCrewArticle.Text = translator.TranslateCode("ButtonEdit");
            this.ButtonDeleteCrewArticle.Text = translator.TranslateCode("ButtonDelete");
           
            // The label text is the translation for empty results.
            translator.TranslateLabel(this.NoDataLabelCrewArticles, "NoDataFound");
        }

        /// <summary>
        /// Each binding pairs a command with its executed and can-execute handlers; assigning the
        /// command to a button makes that button's enabled state follow the can-execute result.
        /// </summary>
        private void HandleCommandBindings()
        {
            //// Artikel anlegen
            CommandBinding cb6 = new CommandBinding(this.CommandNewCrewArticle, Command_NewCrewArticle_Executed, CanCreateCrewArticle);
            this.CommandBindings.Add(cb6);
            this.ButtonNewCrewArticle.Command = CommandNewCrewArticle;

            //// Artikel bearbeiten
            CommandBinding cb7 = new CommandBinding(this.CommandEditCrewArticle, Command_EditCrewArticle_Executed, CanEditCrewArticle);
            this.CommandBindings.Add(cb7);
            this.ButtonEditCrewArticle.Command = CommandEditCrewArticle;

            //// Artikel löschen
            CommandBinding cb8 = new CommandBinding(this.CommandDeleteCrewArticle, Command_DeleteCrewArticle_Executed, CanDeleteCrewArticle);
            this.CommandBindings.Add(cb8);
            this.ButtonDeleteCrewArticle.Command = CommandDeleteCrewArticle;
        }

        private void CanCreateCrewArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            // Creating needs only the CREATE right on articles; no selection is required.
            e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Article, "CREATE");
        }

        private void CanEditCrewArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            // Edit needs exactly one selected row, so selecting two rows disables it even with the
            // EDIT right.
            e.CanExecute = this.DataGridCrewArticles.SelectedItems != null 
                && this.DataGridCrewArticles.SelectedItems.Count == 1
                && UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Article, "EDIT");
        }

        private void CanDeleteCrewArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            // Delete accepts one or more selected rows, all removed after a single confirmation.
            e.CanExecute = this.DataGridCrewArticles.SelectedItems != null 
                && this.DataGridCrewArticles.SelectedItems.Count >= 1
                && UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Article, "DELETE");
        }

        private void InitializeDataGrid()
        {
            // Clearing first keeps repeated calls from adding duplicate columns.
            this.DataGridCrewArticles.Columns.Clear();

            DataGridControls.RenderDataGridColumns(this.DataGridCrewArticles, this._dataCollection.Configuration.ArticleColumns, true);
        }

        private void RerenderDataGrid()
        {
            // Sort column and direction are read before ItemsSource is replaced, because a new
            // source brings a new view without the old sorting.
            string sort = DataGridFactory.GetDataGridSortColumn(this.DataGridCrewArticles);
            System.ComponentModel.ListSortDirection direction = DataGridFactory.GetDataGridSortDirection(this.DataGridCrewArticles);

            // The selection is copied out, since replacing ItemsSource discards it.
            object[] objectArray = new Object[this.DataGridCrewArticles.SelectedItems.Count];
            this.DataGridCrewArticles.SelectedItems.CopyTo(objectArray, 0);

            this.DataGridCrewArticles.ItemsSource = null;
            // ToList makes a snapshot, so the grid does not follow later changes to
            // ArticleInstances until this method runs again; a null Crew yields an empty list.
            this.DataGridCrewArticles.ItemsSource = 
                this._dataCollection.ArticleInstances.Where(a => this.Crew != null && object.ReferenceEquals(a.Person, this.Crew)).ToList();

            this.DataGridCrewArticles.SelectedItems.Clear();
            // Only previously selected items still in the new list are reselected; if A and B were
            // selected and B was deleted, only A is selected again.
            for (int i = 0; i < objectArray.Length; i++)
            {
                if (this.DataGridCrewArticles.Items.Contains(objectArray[i]))
                {
                    this.DataGridCrewArticles.SelectedItems.Add(objectArray[i]);
                }
            }

            // Reapplies the sort captured at the start.
            DataGridFactory.SortDataGrid(this.DataGridCrewArticles, sort, direction);
        }

        private void Command_NewCrewArticle_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Summary and instance are linked both ways, and the instance gets this crew as
                // Person so it passes this grid's filter once saved.
                ArticleSummary newArticleSummary = new ArticleSummary();
                ArticleInstance newArticleInstance = new ArticleInstance() { Person = this.Crew };
                newArticleInstance.Summary = newArticleSummary;
                newArticleSummary.ArticleInstances.Add(newArticleInstance);

                ArticleCrewSummaryHandler handler = new CyraRex.Handler.ArticleCrewSummaryHandler(
                    this._dataCollection,
                    newArticleSummary);

                handler.Owner = this._owner;
                // Modal, so the code below runs only after the dialog closes.
                handler.ShowDialog();

                // Grids are refreshed only when the dialog reports a save.
                if (handler.Saved)
                {
                    // refresh own tab
                    TabManager.Instance(this._owner, null, this._dataCollection).RefreshDataGrid(TabManagerTabs.Article);

                    this.RerenderDataGrid();

                    // select the created one
                    if (this.DataGridCrewArticles.Items.Contains(handler.CurrentStorable))
                    {
                        this.DataGridCrewArticles.SelectedItem = handler.CurrentStorable;
                    }
                }

                // The info message is a translation key and is shown whether or not the dialog
                // saved.
                if (!string.IsNullOrEmpty(handler.InfoMessage))
                {
                    PopupControls.InformationDialogue(
                        this._owner,
                        this._dataCollection.Configuration,
                        this._dataCollection.Configuration.TranslationCollection.GetTranslation(handler.InfoMessage),
                        this._dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionInfo"));
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so the grid keeps its previous contents.
                ex.Log();
            }
        }

        private void Command_EditCrewArticle_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The result is null when nothing is selected or the row is not an
                // ArticleInstance, and then nothing happens.
                ArticleInstance projectPart = this.DataGridCrewArticles.SelectedItem as ArticleInstance;

                if (projectPart != null)
                {
                    // main handler
                    TabManager.EditArticle(this._owner, this._dataCollection, projectPart);

                    // refresh own tab and this handler ...
                    TabManager.Instance(this._owner, null, this._dataCollection).RefreshDataGrid(TabManagerTabs.Article);
                    // Both grids are refreshed after the edit dialog returns, whether or not
                    // anything changed.
                    this.RerenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Command_DeleteCrewArticle_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.DataGridCrewArticles.SelectedItems != null)
                {
                    
                    // Dialog zum Löschen anzeigen
                    if (PopupControls.DialogueDeleteObject(this._owner, this._dataCollection.Configuration, OwnerType.ArticleInstance.DisplayName) == MessageBoxResult.OK)
                    {
                        List<History> histories = new List<History>();
                        // Indexing SelectedItems stays stable while removing from _dataCollection,
                        // because the grid still holds its snapshot list until RerenderDataGrid
                        // runs below.
                        for (int i = 0; i < this.DataGridCrewArticles.SelectedItems.Count; i++)
                        {
                            ArticleInstance articlePart = this.DataGridCrewArticles.SelectedItems[i] as ArticleInstance;

                            // nicht wirklich löschen, sondern markieren und Objekt in den Background (für Speicherung)
                            articlePart.IsDeleted = true;
                            // Removal from the shared collection takes the article out of the
                            // filter result on the next re-render.
                            this._dataCollection.Remove(articlePart);
                            // The storing processor receives the instance with IsDeleted set.
                            StoringProcessor.HandleStorable(articlePart);

                            // List for History
                            histories.Add(HistoryHandlerController.PrepareHistoryDeleted(
                                this._dataCollection, HistoryParticipatorType.Article, articlePart));
                        }

                        // Histories are collected in the loop and written in one call only after
                        // both grids are refreshed.
                        this.RerenderDataGrid();

                        // refresh own tab
                        TabManager.Instance(this._owner, null, this._dataCollection).RefreshDataGrid(TabManagerTabs.Article);

                        HistoryHandlerController.AddHistories(this._dataCollection, histories);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void DataGridCrewArticles_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DirectlyOver is the element right under the mouse, such as the text inside a
                // cell.
                IInputElement sobj = e.MouseDevice.DirectlyOver;
                if (sobj != null && sobj is FrameworkElement)
                {
                    // A click whose element sits directly inside a DataGridCell edits that row; a
                    // click anywhere else in the grid, such as an empty area, starts a new
                    // article.
                    if (((FrameworkElement)sobj).Parent is DataGridCell)
                    {
                        this.CommandEditCrewArticle.Execute(null, null);
                    }
                    else
                    {
                        this.CommandNewCrewArticle.Execute(null, null);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
