/*
 * Shows the chosen article or article summary as a label and lets the user pick one through a
 * chooser dialog or open it in a tab for editing. Initialize stores the owner window, data
 * collection and lookup lists, then registers the select and edit command bindings, and both
 * command handlers read those stored fields. The two Current properties write the same label, so
 * whichever was set last decides the text. A chosen summary raises ArticleSummaryChanged, while a
 * chosen plain article raises nothing.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Generic;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using System.Windows;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using IxriNo.Visuals.Models;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für ArticleSelectionUserControl.xaml
    /// </summary>
    public partial class ArticleSelectionUserControl : UserControl
    {
        public ArticleSelectionUserControl()
        {
            InitializeComponent();
        }

        private ArticleSummary _currentArticleSummary = null;
        public ArticleSummary CurrentArticleSummary
        {
            get { return _currentArticleSummary; }
            set
            {
                _currentArticleSummary = value;
                // A summary shows its Name and null shows an empty string, overwriting any text
                // written by CurrentArticle.
                if (_currentArticleSummary != null)
                    this.TextBoxArticleName.Content = _currentArticleSummary.Name;
                else
                    this.TextBoxArticleName.Content = string.Empty;
            }
        }

        
        /// <summary>
        /// Raised by ChooseArticle only after a saved dialog returned a summary, with that summary
        /// as the argument.
        /// </summary>
        public event EventHandler<ArticleSummary> ArticleSummaryChanged;

        private ArticleInstance _currentArticle = null;
        public ArticleInstance CurrentArticle
        {
            get { return _currentArticle; }
            set
            {
                _currentArticle = value;
                // Any non-null instance needs a non-null Summary, since the label shows
                // Summary.Name.
                if (_currentArticle != null)
                    this.TextBoxArticleName.Content = _currentArticle.Summary.Name;
                else
                    this.TextBoxArticleName.Content = string.Empty;
            }
        }

        /// <summary>
        /// When true, CanSelectArticle reports the select command as unavailable and disables its
        /// button; editing is not affected.
        /// </summary>
        public bool LockSelection { get; set; }

        /// <summary>
        /// True if the selection of an article should lead to a storage in ClientArticleGroup - ArticleSummary
        /// </summary>
        public bool SummarizeArticle { get; set; }

        #region Commands
        public RoutedCommand CommandSelect = new RoutedCommand();
        public RoutedCommand CommandEdit = new RoutedCommand();

        /// <summary>
        /// Binds each command to its execute and can-execute handlers on this control and assigns
        /// it to the matching button, so the button's enabled state follows the can-execute result.
        /// </summary>
        public void HandleCommandBindings()
        {
            // Selection
            var cbinSave = new CommandBinding(CommandSelect, ChooseArticle, CanSelectArticle);
            this.CommandBindings.Add(cbinSave);
            this.ButtonSelectArticle.Command = CommandSelect;

            // Edit
            var cbinEdit = new CommandBinding(CommandEdit, OpenArticle, CanEditArticle);
            this.CommandBindings.Add(cbinEdit);
            this.ButtonEditArticle.Command = CommandEdit;
        }

        private void CanSelectArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !LockSelection;
            this.ButtonSelectArticle.IsEnabled = e.CanExecute;
        }

        private void CanEditArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            // Editing depends only on the current user holding the EDIT right for ARTICLE, not on
            // whether anything is chosen; OpenArticle itself does nothing when nothing is chosen.
            e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "EDIT");
        }
        #endregion

        private Window _owner;
        private List<ArticleVariation> _articleVariations;
        private List<ArticleType> _articleTypes;
        private DataCollection _dataCollection;

        public void Initialize(Window owner, DataCollection dataCollection, List<ArticleVariation> articleVariations, List<ArticleType> articleTypes)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _articleVariations = articleVariations;
            _articleTypes = articleTypes;


            // Bindings are registered only after _dataCollection is stored, because CanEditArticle
            // dereferences it as soon as WPF queries the command.
            HandleCommandBindings();
            this.TextBoxArticleName.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("ChooseArticle");
        }

        public void TranslateControls(DataCollection dataCollection)
        {
            var ct = ControlTranslator.Instance(dataCollection);
            ct.TranslateToolTipOfButton(this.ButtonEditArticle, "ToolTipButtonEditArticle");
            ct.TranslateToolTipOfButton(this.ButtonSelectArticle, "ToolTipButtonSelectArticle");
        }

        private void ChooseArticle(object sender, RoutedEventArgs e)
        {
            try
            {
                var articleChooseManager = Di.Get<IArticleChooseManager>();

                // The lookup lists and the SummarizeArticle flag go to the chooser handler, and
                // the dialog is modal, so its result is read after ShowDialog returns.
                var handler = articleChooseManager.CreateNewArticleChooseHandler(this._dataCollection, this._articleVariations, this._articleTypes, this.SummarizeArticle);
                handler.Owner = _owner;
                handler.ShowDialog();

                if (handler.Saved)
                {
                    // A returned summary takes precedence over a returned article; a saved dialog
                    // with neither set changes nothing.
                    if (handler.CurrentSummary != null)
                    {
                        this.CurrentArticleSummary = handler.CurrentSummary;
                        this.ArticleSummaryChanged?.Invoke(this, this.CurrentArticleSummary);
                    }
                    else if (handler.CurrentArticle != null)
                    {
                        // Clearing the summary first makes OpenArticle take its article branch,
                        // and the label ends up showing the article's summary name.
                        this.CurrentArticleSummary = null;
                        this.CurrentArticle = handler.CurrentArticle;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void OpenArticle(object sender, RoutedEventArgs e)
        {
            try
            {
                // The summary branch runs only in summarize mode with a summary chosen; otherwise
                // the chosen article is opened, and with neither the command does nothing.
                if (this.SummarizeArticle && CurrentArticleSummary != null)
                {
                    var tabManager = Di.Get<ITabManager>();
                    // After the tab is opened, the following self-assignment reruns the setter,
                    // which rewrites the label from the summary name.
                    tabManager.EditObject(this._owner, this._dataCollection, CurrentArticleSummary);

                    // To open the Tabcontrol, the current tab displays the Article Summary, even though we need to display the article
                    CurrentArticleSummary = this.CurrentArticleSummary;
                }
                else if (CurrentArticle != null)
                {
                    var tabManager = Di.Get<ITabManager>();
                    // Here the self-assignment afterwards reruns the CurrentArticle setter, so the
                    // label again shows the instance's Summary.Name.
                    tabManager.EditObject(this._owner, this._dataCollection, CurrentArticle);

                    // To open the Tabcontrol, the current tab displays the Article Summary, even though we need to display the article
                    CurrentArticle = this.CurrentArticle;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
