/*
 * A WPF user control that lets a user link spare part position articles of a process to its
 * service articles. Initialize must run first, because every other member reads the data
 * collection and the grids need their columns. AugmentForm then splits the positions into the
 * service article list and the spare part position list. Choosing a row in each of those two grids
 * builds the third grid of checkable SelectionHelper rows, and checking a row writes the chosen
 * service article's hashcode onto that position article. Two commands let the user split a row's
 * quantity or edit the chosen service article's condition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using MenuItem = System.Windows.Controls.MenuItem;

namespace IxriNo.Visuals.Resources
{
    using ContextMenu = System.Windows.Controls.ContextMenu;
    /// <summary>
    /// Interaktionslogik für ServicePositionsSparePartsAssignmentUserControl.xaml
    /// </summary>
    public partial class ServicePositionsSparePartsAssignmentUserControl
    {
        /// <summary>
        /// Die aktuelle Datensammlung.
        /// </summary>
        private DataCollection _dataCollection;

        /// <summary>
        /// The window which owns this one.
        /// </summary>
        private Window _owner;

        /// <summary>
        /// The <see cref="Process"/>-Objekt, auf welche diese Maske aufgerufen wurde.
        /// </summary>
        private Process _process;

        /// <summary>
        /// The list of service position articles.
        /// </summary>
        private List<PositionArticle> _servicePositionArticles;

        /// <summary>
        /// The list of spare part positions.
        /// </summary>
        private List<Position> _sparePartPositions;

        /// <summary>
        /// Service article chosen in the first grid, or null when no row is chosen; it gates the
        /// edit condition command and is the target hashcode written when a spare part row is
        /// checked.
        /// </summary>
        private PositionArticle _selectedServiceArticle;

        /// <summary>
        /// Spare part position chosen in the second grid, or null; its Articles list is the source
        /// of the third grid and receives newly assigned or split position articles.
        /// </summary>
        private Position _selectedSparePartPosition;

        // Routed User Interface Events

        /// <summary>
        /// Das Routed User Interface Kommando zum Öffnen der Service Modell Fehlerlösungsübersicht.
        /// </summary>
        private readonly System.Windows.Input.RoutedCommand CommandServiceModelErrorSolutionBrowser = new System.Windows.Input.RoutedCommand();

        /// <summary>
        /// Das Routed User Interface Kommando zum Bearbeiten der Artikel-Zustände.
        /// </summary>
        private readonly System.Windows.Input.RoutedCommand CommandEditArticleCondition = new System.Windows.Input.RoutedCommand();

        /// <summary>
        /// Das Routed User Interface Kommando zum Teilen einer Ersatzteilposition.
        /// </summary>
        private readonly System.Windows.Input.RoutedCommand CommandSplitSparePartPositionArticle = new System.Windows.Input.RoutedCommand();

        /// <summary>
        /// Standardkonstruktor.
        /// </summary>
        public ServicePositionsSparePartsAssignmentUserControl()
        {
            // Only builds the XAML tree; Initialize must follow before any other member is used,
            // since they all dereference the data collection.
            InitializeComponent();
        }

        /// <summary>
        /// Initilisiert dieses <see cref="ServicePositionsSparePartsAssignmentUserControl"/>-Objekt.
        /// </summary>
        /// <param name="owner">Das besitzende <see cref="Window"/> dieses <see cref="ServicePositionsSparePartsAssignmentUserControl"/>-Objektes.</param>
        /// <param name="dataCollection">Die aktuelle Datensammlung.</param>
        public void Initialize(Window owner, DataCollection dataCollection)
        {
            // Both fields are stored before the embedded condition control is set up, because its
            // Initialize call receives them.
            _dataCollection = dataCollection;
            _owner = owner;

            // The embedded article condition control only displays the condition of the chosen
            // service article here, so its images, article grid, process and template selection
            // are hidden and its form is switched to read-only.
            ArticleConditionUserControl.Initialize(_owner, _dataCollection, Di.Get<Models.IProcessHandlerManager>());
            ArticleConditionUserControl.HideTabItemImages();
            ArticleConditionUserControl.HideArticleGrid();
            ArticleConditionUserControl.HideProcessSelection();
            ArticleConditionUserControl.HideTemplateSelection();
            ArticleConditionUserControl.EnableReadOnlyForm(true);

            // Columns, translations and command bindings all read the configuration of the data
            // collection stored above, so they have to come after it is set.
            InitializeDataGridServicePositionArticles();
            InitializeDataGridSparePartPositions();
            InitializeDataGridSparePartPositionArticles();
            TranslateControls();
            HandleCommandBindings();
        }

        /// <summary>
        /// Initilisiert die service <see cref="PositionArticle"/>-Tabelle.
        /// </summary>
        public void InitializeDataGridServicePositionArticles()
        {
            // Clearing first keeps the columns from being added twice if this method runs again.
            DataGridServicePositionArticles.Columns.Clear();

            // The column set comes from the configuration entry for service position articles, so
            // the grid layout is changed in configuration and not here.
            DataGridControls.RenderDataGridColumns(DataGridServicePositionArticles, _dataCollection.Configuration.ServicePositionPartsAssignmentPositionArticleColumns, true);
        }

        /// <summary>
        /// Initilisiert die spare part <see cref="Position"/>-Tabelle.
        /// </summary>
        public void InitializeDataGridSparePartPositions()
        {
            DataGridSparePartPositions.Columns.Clear();

            DataGridControls.RenderDataGridColumns(DataGridSparePartPositions, _dataCollection.Configuration.ServicePositionPartsAssignmentSparePartPositionColumns, true);
        }

        /// <summary>
        /// Initilisiert die spare part <see cref="PositionArticle"/>-Tabelle.
        /// </summary>
        public void InitializeDataGridSparePartPositionArticles()
        {
            DataGridSparePartPositionArticles.Columns.Clear();

            DataGridControls.RenderDataGridColumns(DataGridSparePartPositionArticles, _dataCollection.Configuration.ServicePositionPartsAssignmentSparePartPositionArticleColumns, true);
        }

        /// <summary>
        /// Übersetzt die einzelnen Controls.
        /// </summary>
        public void TranslateControls()
        {
            // One translator instance serves the search box, the three buttons and the three
            // empty-grid labels below.
            var translator = ControlTranslator.Instance(_dataCollection);

            TextBoxSearchSerialnumber.TranslateControls(_dataCollection, translator.TranslateCode("GridSerialNumber"));

            translator.TranslateButton(ButtonSearchDeviceErrorSolution, "FormShowErrorSolutions");
            translator.TranslateButton(ButtonEditArticleCondition, "ButtonEditArticleCondition");
            translator.TranslateButton(ButtonSplitSparePartPositionArticle, "ButtonSplitEntry");
            
            translator.TranslateLabel(NoDataLabelServicePositionArticles, "NoDataFound");
            translator.TranslateLabel(NoDataLabelSparePartPositions, "NoDataFound");
            translator.TranslateLabel(NoDataLabelSparePartPositionArticles, "NoDataFound");
        }

        /// <summary>
        /// Initilisiert die Bindungen für die RoutedUserInterfaceCommands.
        /// </summary>
        public void HandleCommandBindings()
        {
            // Servicemodel Fehlerlösung
            // Befehl mit Befehlsverbindung verknüpfen
            System.Windows.Input.CommandBinding commandBindingServiceModelErrorSolutionBrowser = new System.Windows.Input.CommandBinding(
            CommandServiceModelErrorSolutionBrowser,
            ServiceModelErrorSolutionBrowser_Executed,
            delegate(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
            {
                // The error solution browser is available only while the current user's combined
                // rights grant READ on the service model error solution right container; WPF asks
                // this again whenever it requeries commands.
                e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ServiceModelErrorSolution, "READ");
            });
            // The binding lives on this control, so the button command below finds its handlers by
            // routing up from the button.
            CommandBindings.Add(commandBindingServiceModelErrorSolutionBrowser);
            ButtonSearchDeviceErrorSolution.Command = CommandServiceModelErrorSolutionBrowser;
            
            // Artikelzustand
            System.Windows.Input.CommandBinding commandBindingEditArticleCondition = new System.Windows.Input.CommandBinding(CommandEditArticleCondition, CommandEditArticleCondition_Executed, CommandEditArticleCondition_CanExecute);
            // The condition command is enabled only while a service article is chosen; see its
            // CanExecute handler.
            CommandBindings.Add(commandBindingEditArticleCondition);

            // Artikelzustand bearbeiten
            ButtonEditArticleCondition.Command = CommandEditArticleCondition;

            // Eintrag teilen
            System.Windows.Input.CommandBinding commandBindingSplitSparePartPositionArticle = new System.Windows.Input.CommandBinding(CommandSplitSparePartPositionArticle, CommandSplitSparePartPositionArticle_Executed, CommandSplitSparePartPositionArticle_CanExecute);
            // The split command is bound to both the button and the grid's context menu item
            // below.
            CommandBindings.Add(commandBindingSplitSparePartPositionArticle);

            ButtonSplitSparePartPositionArticle.Command = CommandSplitSparePartPositionArticle;

            // A context menu on the spare part article grid offers the same split command as the
            // button.
            ContextMenu cm = new ContextMenu();
            MenuItem mi = new MenuItem();
            // The menu item text is given an explicit black brush.
            mi.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 0, 0));
            mi.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuSplitSparePartPositionArticle");
            mi.Command = CommandSplitSparePartPositionArticle;
            // Setting this control as the command target makes the context menu item reach the
            // split binding registered on this control and evaluate its CanExecute against the
            // third grid's selection.
            mi.CommandTarget = this;
            cm.Items.Add(mi);
            this.DataGridSparePartPositionArticles.ContextMenu = cm;
        }

        /// <summary>
        /// Opens the article condition editor for the chosen service article and then shows the
        /// returned condition in the read-only form, or clears the form when no condition comes
        /// back.
        /// </summary>
        private void CommandEditArticleCondition_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            try
            {
                // The command can be invoked only with a chosen service article, but the check
                // also guards direct invocation.
                if (_selectedServiceArticle != null)
                {
                    var articleCondition = ProcessUIController.SetArticleCondition(_owner, _dataCollection,
                        _process, _selectedServiceArticle);

                    if (articleCondition != null)
                    {
                        ArticleConditionUserControl.AugmentForm(_selectedServiceArticle.Article, articleCondition);
                    }
                    else
                    {
                        ArticleConditionUserControl.ClearForm();
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed so a failure in the editor does not bring
                // down the control.
                ex.Log();
            }
        }

        private void CommandEditArticleCondition_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // Enabled exactly when a service article is chosen in the first grid.
            e.CanExecute = _selectedServiceArticle != null;
        }

        /// <summary>
        /// Wird aufgerufen, wenn die Split-Anfrage verfügbar ist.
        /// </summary>
        /// <param name="sender">Das sendende <see cref="object"/>-Objekt.</param>
        /// <param name="e">Die <see cref="System.Windows.Input.CanExecuteRoutedEventArgs"/>-Klasse.</param>
        private void CommandSplitSparePartPositionArticle_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // Splitting needs a SelectionHelper row whose quantity is above one, so both parts can
            // keep a positive amount; a row with quantity 1 cannot be split.
            e.CanExecute = DataGridSparePartPositionArticles.SelectedItem is SelectionHelper<PositionArticle> sh && sh.Content.Quantity > 1;
        }

        /// <summary>
        /// Zeigt die übergebenen Informationen (Artikelzustände) auf der Maske an.
        /// </summary>
        /// <param name="process">Der <see cref="Process"/>.</param>
        /// <param name="positions">Die <see cref="Position"/>-Objekte.</param>
        public void AugmentForm(Process process, IEnumerable<Position> positions)
        {
            // The process is kept for the condition editor, which receives it when the edit
            // command runs.
            _process = process;

            // Both lists are rebuilt from scratch on each call, so calling again replaces the
            // previous content instead of appending to it.
            _servicePositionArticles = new List<PositionArticle>();
            _sparePartPositions = new List<Position>();

            // Positions are walked in Pos order, so service articles appear grouped by their
            // position in ascending order.
            foreach (var position in positions.OrderBy(pos => pos.Pos))
            {
                // A service position contributes all of its articles as separate rows; for
                // example, positions 1 (service, two articles) and 2 (service, one article) give
                // three rows.
                if (position.PositionType == PositionType.Service)
                {
                    _servicePositionArticles.AddRange(position.Articles);
                }
                else if (position.PositionType == PositionType.Article && position.ArticleSummary != null && position.ArticleSummary.ArticleType.In(ArticleType.Selling, ArticleType.Consumable))
                {
                    _sparePartPositions.Add(position);
                }
            }

            // The third grid is not rebuilt here; it refreshes when the selection in either of the
            // first two grids changes.
            RerenderDataGridServicePositionArticles();
            RerenderDataGridSparePartPositions();
        }

        /// <summary>
        /// Aktualisiert die Service <see cref="PositionArticle"/>-Tabelle.
        /// </summary>
        public void RerenderDataGridServicePositionArticles()
        {
            // Before AugmentForm has run the list is null and the grid is left as it is.
            if (_servicePositionArticles != null)
            {
                var positionArticles = _servicePositionArticles;

                // An empty search text shows the full service article list without filtering.
                if (!string.IsNullOrEmpty(TextBoxSearchSerialnumber.Text))
                {
                    var filterWildcard = new Wildcard(TextBoxSearchSerialnumber.Text);

                    // A row stays when the pattern matches its article number, its serial number
                    // or any of its article's scan codes.
                    positionArticles = _servicePositionArticles.Where(pa =>
                    filterWildcard.IsMatch(pa.Article?.ArticleNumber)
                    || filterWildcard.IsMatch(pa.Article?.SerialNumber)
                    || pa.Article.ScanCodes.Any(sc => filterWildcard.IsMatch(sc.Code))).ToList();
                }

                // Filtering yields a new list, so the stored service article list itself is never
                // reduced by a search.
                DataGridServicePositionArticles.ItemsSource = (positionArticles);
            }
        }

        /// <summary>
        /// Aktualisiert die spare part <see cref="Position"/>-Tabelle.
        /// </summary>
        public void RerenderDataGridSparePartPositions()
        {
            if (_servicePositionArticles != null)
            {
                // The spare part positions are shown in ascending Pos order, as a new list each
                // time.
                DataGridSparePartPositions.ItemsSource = (_sparePartPositions.OrderBy(pos => pos.Pos).ToList());
            }
        }

        /// <summary>
        /// Wird aufgerufen, wenn auf den Suchknopf geklickt wird.
        /// </summary>
        /// <param name="sender">Das sendende <see cref="object"/>-Objekt.</param>
        /// <param name="e">Die <see cref="RoutedEventArgs"/>-Klasse.</param>
        private void ButtonSearchServicePositionArticle_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The search button simply reapplies the search text filter to the service article
                // grid.
                RerenderDataGridServicePositionArticles();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Wird aufgerufen, wenn die Entereingabe im Suchfeld benutzt wird.
        /// </summary>
        /// <param name="sender">Das sendende <see cref="object"/>-Objekt.</param>
        /// <param name="e">Die <see cref="System.EventArgs"/>-Klasse.</param>
        private void TextBoxSearchSerialnumber_OnEnter_KeyDown(object sender, EventArgs e)
        {
            try
            {
                // Enter in the search box does the same filtering as the search button.
                RerenderDataGridServicePositionArticles();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Öffnet die Service Modell Fehlerlösungsübersicht.
        /// </summary>
        /// <param name="sender">Das sendende <see cref="object"/>-Objekt.</param>
        /// <param name="e">Die <see cref="System.Windows.Input.ExecutedRoutedEventArgs"/>-Klasse.</param>
        private void ServiceModelErrorSolutionBrowser_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            try
            {
                // The browser window gets the owner window and is opened without blocking, so this
                // control stays usable while it is open.
                var formServiceModelErrorSolutionBrowser = new Handler.ServiceModelErrorSolutionBrowser(_dataCollection);
                formServiceModelErrorSolutionBrowser.Owner = _owner;
                formServiceModelErrorSolutionBrowser.Show();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Wird aufgerufen, wenn die Auswahl eines anderen Dienstleistungsartikels erfolgt.
        /// </summary>
        /// <param name="sender">Das sendende <see cref="object"/>-Objekt.</param>
        /// <param name="e">Die <see cref="RoutedEventArgs"/>-Klasse.</param>
        private void DataGridServicePositionArticles_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                // A PositionArticle row becomes the chosen service article and its stored
                // condition, if any, fills the read-only form; any other selection clears both.
                if (DataGridServicePositionArticles.SelectedItem is PositionArticle positionArticle)
                {
                    _selectedServiceArticle = positionArticle;

                    if (positionArticle.ArticleCondition != null)
                    {
                        ArticleConditionUserControl.AugmentForm(positionArticle.Article, positionArticle.ArticleCondition);
                    }
                    else
                    {
                        ArticleConditionUserControl.ClearForm();
                    }
                }
                else
                {
                    _selectedServiceArticle = null;
                    ArticleConditionUserControl.ClearForm();
                }

                // The spare part article grid depends on both selections, so it is rebuilt after
                // every change of the service article.
                RerenderDataGridSparePartPositionArticles(_selectedServiceArticle, _selectedSparePartPosition);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Wird aufgerufen, wenn die Auswahl einer anderen Ersatzteilposition erfolgt.
        /// </summary>
        /// <param name="sender">Das sendende <see cref="object"/>-Objekt.</param>
        /// <param name="e">Die <see cref="RoutedEventArgs"/>-Klasse.</param>
        private void DataGridSparePartPositions_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                // Any selection that is not a Position, including none, resets the chosen spare
                // part position to null.
                if (DataGridSparePartPositions.SelectedItem is Position position)
                {
                    _selectedSparePartPosition = position;
                }
                else
                {
                    _selectedSparePartPosition = null;
                }

                // Rebuilt with the current service article so the check marks reflect assignments
                // to that article.
                RerenderDataGridSparePartPositionArticles(_selectedServiceArticle, _selectedSparePartPosition);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Aktualisiert die Ersatzteil <see cref="PositionArticle"/>-Tabelle.
        /// </summary>
        /// <param name="serviceArticle">Der ausgesuchte Dienstleistungsartikel.</param>
        /// <param name="sparePartPosition">Die ausgesuchte Ersatzteilposition.</param>
        private void RerenderDataGridSparePartPositionArticles(PositionArticle serviceArticle, Position sparePartPosition)
        {
            // Rows are built only when both a service article and a spare part position are
            // chosen; otherwise the grid is emptied below.
            if (serviceArticle != null && sparePartPosition != null)
            {
                var selectionHelpers = new List<SelectionHelper<PositionArticle>>();

                // Serial articles are handled one row per position article, with no leftover row
                // for quantity not yet covered by position articles.
                if (sparePartPosition.ArticleSummary.ManagementType == ArticleManagementType.Instance) // SERIAL ARTICLE
                {
                    foreach (var pa in sparePartPosition.Articles)
                    {
                        var selectionHelper = new SelectionHelper<PositionArticle>();

                        selectionHelper.Content = pa;
                        selectionHelper.IsSelectable = true;

                        // A position article already assigned to the chosen service article is
                        // listed checked.
                        if (pa.SparePartOfArticleInstanceHashcode == serviceArticle.Article.Hashcode)
                        {
                            selectionHelper.IsSelected = true;
                            selectionHelpers.Add(selectionHelper);
                        }
                        else if (string.IsNullOrEmpty(pa.SparePartOfArticleInstanceHashcode) || !_servicePositionArticles.Any(serv => serv.Article.Hashcode == pa.SparePartOfArticleInstanceHashcode))
                        {
                            selectionHelper.IsSelected = false;
                            selectionHelpers.Add(selectionHelper);
                        }
                    }
                }
                else // NON SERIAL ARTICLE
                {
                    // Sums the quantity of position articles assigned to other current service
                    // articles, which are hidden from the grid but still use up the charged
                    // amount.
                    decimal alreadyUsedUnassignedAmount = 0;

                    foreach (var pa in sparePartPosition.Articles)
                    {
                        var selectionHelper = new SelectionHelper<PositionArticle>();
                        selectionHelper.Content = pa;
                        selectionHelper.IsSelectable = true;


                        // The same three-way split as for serial articles: checked if assigned
                        // here, unchecked if free, otherwise hidden and counted.
                        if (pa.SparePartOfArticleInstanceHashcode == serviceArticle.Article.Hashcode)
                        {
                            selectionHelper.IsSelected = true;
                            selectionHelpers.Add(selectionHelper);
                        }
                        else if (string.IsNullOrEmpty(pa.SparePartOfArticleInstanceHashcode) || !_servicePositionArticles.Any(serv => serv.Article.Hashcode == pa.SparePartOfArticleInstanceHashcode))
                        {
                            selectionHelper.IsSelected = false;
                            selectionHelpers.Add(selectionHelper);
                        }
                        else
                        {
                            alreadyUsedUnassignedAmount += pa.Quantity;
                        }
                    }

                    // Charged amount minus everything covered by position articles. Example:
                    // charged 5, listed rows 1 and 1, hidden 2 gives unused 5 - (2 + 2) = 1.
                    var unusedAmount = sparePartPosition.ChargedAmount - (selectionHelpers.Sum(sh => sh.Content.Quantity) + alreadyUsedUnassignedAmount);

                    // Only a positive remainder produces an extra row; zero or negative leaves the
                    // list as it is.
                    if (unusedAmount > 0)
                    {
                        var selectionHelper = new SelectionHelper<PositionArticle>();

                        // A new position article carrying the remainder, tied to the position by
                        // hashcode; it enters the position's Articles list only when the user
                        // checks it.
                        var unusedPositionArticle = new PositionArticle();
                        unusedPositionArticle.PositionHashcode = sparePartPosition.Hashcode;
                        unusedPositionArticle.ArticleSummary = sparePartPosition.ArticleSummary;
                        unusedPositionArticle.Quantity = unusedAmount;

                        selectionHelper = new SelectionHelper<PositionArticle>();
                        selectionHelper.Content = unusedPositionArticle;
                        selectionHelper.IsSelectable = true;
                        selectionHelper.IsSelected = false;

                        selectionHelpers.Add(selectionHelper);
                    }
                }

                // Each rebuild creates new helper objects, so every helper is subscribed exactly
                // once.
                foreach (var sh in selectionHelpers)
                {
                    sh.PropertyChanged += SparePartPositionArticle_PropertyChanged;
                }

                // The helper list itself is the items source; checking a box raises
                // PropertyChanged on the helper, which writes the assignment.
                DataGridSparePartPositionArticles.ItemsSource = (selectionHelpers);
            }
            else
            {
                // Without both selections the grid shows nothing.
                DataGridSparePartPositionArticles.ItemsSource = (null);
            }
        }

        /// <summary>
        /// Wird aufgerufen, wenn eine Änderung in den <see cref="SelectionHelper{PositionArticle}"/>-Tabelle eintritt und sich die Eigenschaft geändert hat.
        /// </summary>
        /// <param name="sender">Das sendende <see cref="object"/>-Objekt.</param>
        /// <param name="e">Die <see cref="System.ComponentModel.PropertyChangedEventArgs"/>-Klasse.</param>
        private void SparePartPositionArticle_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                // Reacts to any property change on a helper row and writes the row state directly
                // onto its position article.
                if (sender is SelectionHelper<PositionArticle> sh)
                {
                    if (sh.IsSelectable)
                    {
                        // Checking assigns the position article to the chosen service article;
                        // both selections are set here because rows exist only while both are
                        // chosen.
                        if (sh.IsSelected)
                        {
                            sh.Content.SparePartOfArticleInstanceHashcode = _selectedServiceArticle.Article.Hashcode;

                            // A synthetic remainder article is added to the position's Articles
                            // list the first time it is checked; the lookup by Hashcode keeps an
                            // article from being added twice.
                            if (!_selectedSparePartPosition.Articles.Any(pa => pa.Hashcode == sh.Content.Hashcode))
                            {
                                _selectedSparePartPosition.Articles.Add(sh.Content);
                            }
                        }
                        else
                        {
                            // Unchecking only removes the assignment; the article stays in the
                            // position's Articles list.
                            sh.Content.SparePartOfArticleInstanceHashcode = null;
                        }
                    }
                    else
                    {
                        // For rows with a quantity entry, SelectedQuantity is clamped to the range
                        // from zero to the row quantity; for quantity 3, an entry of 5 becomes 3
                        // and -1 becomes 0.
                        if (sh.SelectedQuantity < 0)
                            sh.SelectedQuantity = 0;

                        if (sh.SelectedQuantity > sh.Content.Quantity)
                            sh.SelectedQuantity = sh.Content.Quantity;

                        // Any positive selected quantity assigns the whole position article to the
                        // chosen service article, and zero removes the assignment.
                        if (sh.SelectedQuantity > 0)
                        {
                            sh.Content.SparePartOfArticleInstanceHashcode = _selectedServiceArticle.Article.Hashcode;

                            if (!_selectedSparePartPosition.Articles.Any(pa => pa.Hashcode == sh.Content.Hashcode))
                            {
                                _selectedSparePartPosition.Articles.Add(sh.Content);
                            }
                        }
                        else
                        {
                            sh.Content.SparePartOfArticleInstanceHashcode = null;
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
        /// Wird aufgerufen, wenn das Kommando <see cref="CommandSplitSparePartPositionArticle"/> ausgeführt wird.
        /// </summary>
        /// <param name="sender">Das sendende <see cref="object"/>-Objekt.</param>
        /// <param name="e">Die <see cref="System.Windows.Input.ExecutedRoutedEventArgs"/>-Klasse.</param>
        private void CommandSplitSparePartPositionArticle_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            try
            {
                // The selection is read again because the command can arrive from the button or
                // the context menu.
                var dataGridItem = DataGridSparePartPositionArticles.SelectedItem;

                if (dataGridItem is SelectionHelper<PositionArticle> sh && sh.Content.Quantity > 1)
                {
                    decimal splitAmount = new decimal();
                    // The dialog's value getter starts from the current quantity, the predicate
                    // accepts only values below it, and the decimal count is the configured
                    // default when the article summary allows decimal quantities, otherwise zero.
                    var simpleNumberDecimalHandler = new Handler.SimpleNumberDecimalHandler(_dataCollection.GetTranslation("WindowSplitPositionArticleTitle"), _dataCollection.GetTranslation("FormQuantity"), () => sh.Content.Quantity, (d) => splitAmount = d, (d) => d < sh.Content.Quantity, sh.Content.ArticleSummary != null && sh.Content.ArticleSummary.CanUseDecimalQuantities() ? _dataCollection.IxriNoSettings.DefaultDecimals : 0, 1, sh.Content.Quantity - 1);
                    simpleNumberDecimalHandler.Owner = _owner;
                    // Modal, so the entered amount is in splitAmount before Saved is checked.
                    simpleNumberDecimalHandler.ShowDialog();

                    if (simpleNumberDecimalHandler.Saved)
                    {
                        var positionArticle = new PositionArticle();

                        // The new position article starts as a copy of the selected one and then
                        // takes only the split-off amount.
                        sh.Content.Clone(ref positionArticle);

                        // The quantity moves from the original to the copy. Example: quantity 5
                        // split by 2 leaves 3 on the original and gives the copy 2.
                        sh.Content.Quantity -= splitAmount;
                        positionArticle.Quantity = splitAmount;

                        // The copy joins the chosen spare part position, and the rebuild below
                        // lists it as its own row.
                        _selectedSparePartPosition.Articles.Add(positionArticle);

                        RerenderDataGridSparePartPositionArticles(_selectedServiceArticle, _selectedSparePartPosition);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from the dialog or the split are logged and the grid is left as it was.
                ex.Log(); 
            }
        }

        /// <summary>
        /// Persistiert die Daten.
        /// </summary>
        /// <param name="positions">Die einzelnen Positionen.</param>
        /// <returns>Bei Erfolg <c>True</c>, andernfalls <c>False</c>.</returns>
        public bool Save(StorableDictionary<Position> positions)
        {
            // Returns true for any input; assignments are written onto the position articles as
            // rows are checked, not collected here.
            return true;
        }
    }
}
