/*
 * Lets the user tick which of a given list of article instances to pass on, and optionally attach
 * an article condition to one row at a time. The instances are wrapped in selection helpers bound
 * to the grid. The edit command opens a condition dialog for the single highlighted row and
 * records newly created conditions in PreCreatedArticleConditions, which a caller can seed through
 * the constructor. Saving requires at least one ticked row, copies the ticked instances into
 * SelectedArticleInstances, sets Saved and closes the window, so callers read those public members
 * once the window has closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Models;
using System.Windows.Controls;

namespace IxriNo.Visuals.Handler
{
    public partial class ProcessArticleReceiptReturnDefectArticleHandler : IxrinoWindow
    {
        /// <summary>
        /// Set only by the save button after Save succeeds; it stays false when the window is
        /// closed any other way.
        /// </summary>
        public bool Saved { get; set; }
        /// <summary>
        /// Command behind the edit-condition button; it is bound in HandleCommandBindings, so the
        /// button's enabled state follows CommandEditArticleCondition_CanExecute.
        /// </summary>
        private RoutedCommand CommandEditArticleCondition = new RoutedCommand();

        /// <summary>
        /// Keyed by article instance; never null after construction, because a null argument is
        /// replaced by an empty dictionary, so the later TryGetValue and Add calls have a
        /// dictionary to work on.
        /// </summary>
        public Dictionary<ArticleInstance, ArticleCondition> PreCreatedArticleConditions;
        /// <summary>
        /// Null until Save passes validation; it then holds the ticked instances in grid order.
        /// </summary>
        public List<ArticleInstance> SelectedArticleInstances;

        private DataCollection _dataCollection;
        private List<SelectionHelper<ArticleInstance>> _articleInstanceSelectionHelper;

        public ProcessArticleReceiptReturnDefectArticleHandler(
            DataCollection dataCollection, 
            List<ArticleInstance> articleInstances, 
            Dictionary<ArticleInstance, ArticleCondition> preCreatedArticleConditions = null)
        {
            #region Initialize Componenets

            InitializeComponent();
            Initialize(dataCollection, articleInstances, preCreatedArticleConditions);
            #endregion
        }

        private void Initialize(
            DataCollection dataCollection, 
            List<ArticleInstance> articleInstances,
            Dictionary<ArticleInstance, ArticleCondition> preCreatedArticleConditions = null)
        {
            _dataCollection = dataCollection;
            // Both predicates accept every instance, so each article instance passed in becomes a
            // row.
            _articleInstanceSelectionHelper = articleInstances.CreateSelectableObjectList(ai => { return true; }, ai => { return true; });

            PreCreatedArticleConditions = preCreatedArticleConditions == null 
                ? new Dictionary<ArticleInstance, ArticleCondition>() 
                : preCreatedArticleConditions;

            #region Initialize Data Grid Articles

            // The columns come from the configuration's ArticleReceiptReturnDefectArticleColumns
            // and are built before the rows are bound.
            InitializeDataGridArticles();
            RerenderDataGridArticles();

            #endregion

            // Parameterless overload, run only after the data and the grid have been set up.
            Initialize();
        }

        protected override void TranslateControls()
        {
            var translator = ControlTranslator.Instance(_dataCollection);

            translator.TranslateWindow(this, "WindowProcessArticleReceiptReturnDefectArticleHandlerTitle");
            translator.TranslateLabel(LabelSelectArticles, "InfoNoticeSelectDevicesToCreateServiceProcess");
            translator.TranslateButton(ButtonEditArticleCondition, "ButtonEditArticleCondition");
            translator.TranslateButton(ButtonSave, "ButtonSave");
        }

        protected override void HandleCommandBindings()
        {
            base.HandleCommandBindings();

            var cb = new CommandBinding(CommandEditArticleCondition,
                CommandEditArticleCondition_Executed,
                CommandEditArticleCondition_CanExecute);
            this.CommandBindings.Add(cb);

            ButtonEditArticleCondition.Command = CommandEditArticleCondition;
        }

        private void CommandEditArticleCondition_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only when exactly one row is highlighted; zero or several highlighted rows
            // disable the button.
            e.CanExecute = DataGridArticleInstances.SelectedItems.Count == 1;
        }

        private void CommandEditArticleCondition_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var selection = DataGridArticleInstances.SelectedItem as SelectionHelper<ArticleInstance>;

                if (selection != null)
                {
                    ArticleConditionHandler dlg;

                    ArticleCondition ac;
                    // An existing condition for this instance is passed in so the dialog starts
                    // from it; otherwise the dialog starts without one. When the lookup fails, ac
                    // is left null, which the check after the dialog relies on.
                    if (PreCreatedArticleConditions.TryGetValue(selection.Content, out ac))
                    {
                        dlg = new ArticleConditionHandler(Di.Get<IProcessHandlerManager>(), _dataCollection, selection.Content, ac);
                    }
                    else
                    {
                        dlg = new ArticleConditionHandler(Di.Get<IProcessHandlerManager>(), _dataCollection, selection.Content);
                    }

                    dlg.Owner = this;
                    dlg.HideProcessSelection();
                    dlg.ShowDialog();

                    // Only a newly created condition is added; an entry that already existed is
                    // not replaced, and a dialog closed without saving adds nothing.
                    if (dlg.Saved && ac == null)
                    {
                        PreCreatedArticleConditions.Add(selection.Content, dlg.ArticleCondition);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged rather than shown, and the window stays open.
                ex.Log();
            }
        }

        private void InitializeDataGridArticles()
        {
            DataGridArticleInstances.Columns.Clear();

            DataGridControls.RenderDataGridColumns(
                DataGridArticleInstances,
                _dataCollection.Configuration.ArticleReceiptReturnDefectArticleColumns);
        }

        private void RerenderDataGridArticles()
        {
            // Resetting to null first makes the grid rebind even though the same list instance is
            // assigned again.
            DataGridArticleInstances.ItemsSource = null;
            DataGridArticleInstances.ItemsSource = _articleInstanceSelectionHelper;
        }

        private bool IsValid(ref string errorMessage)
        {
            var validated = true;
            // Starts from the incoming text (a null start gives an empty builder) and appends one
            // line per failed rule, here the message key for an empty selection.
            var error = new StringBuilder(errorMessage);

            if (!_articleInstanceSelectionHelper.Any(sh => sh.IsSelected))
            {
                error.AppendLine("ErrorMessageSelectAtLeastOneDevice");
                validated = false;
            }

            errorMessage = error.ToString();
            return validated;
        }

        public void SelectAllArticleInstances()
        {
            // Public so a caller can tick every row at once.
            _articleInstanceSelectionHelper.ForEach(sh => { sh.IsSelected = true; });
        }

        public bool Save()
        {
            var saved = false;
            var errorMessage = (string)null;

            if (IsValid(ref errorMessage))
            {
                // A snapshot of the ticked rows; ticking or unticking rows afterwards does not
                // change this list.
                SelectedArticleInstances = _articleInstanceSelectionHelper.Where(sh => sh.IsSelected).Select(sh => sh.Content).ToList();

                saved = true;
            }
            else
            {
                // On failure the collected messages are shown and SelectedArticleInstances keeps
                // its previous value.
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }

            return saved;
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    Saved = true;
                    // Closing only after a successful Save means a failed validation leaves the
                    // window open and Saved false.
                    Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
