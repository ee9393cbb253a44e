/*
 * Lets a form pick, show and open one ArticleSummary for the property named by BindingPath on a
 * target object. When a current DataCollection exists, the constructor wires two routed commands:
 * select opens an article chooser dialog and replaces Value if the user saved a choice, and edit
 * hands Value to the tab manager. The edit command is enabled only while an article is chosen and
 * the current user holds the ARTICLE/EDIT right. AugmentForm reads the property into Value and
 * Save writes it back. Every assignment to Value refreshes the caption, which falls back to the
 * translated "ChooseArticle" prompt when no article is set.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Models;

namespace IxriNo.Visuals.Handler.Generic.Elements
{
    /// <summary>
    /// Interaction logic for ArticleSummaryGenericUserControlElement.xaml
    /// </summary>
    public partial class ArticleSummaryGenericUserControlElement : UserControl, IGenericUserControlElement<ArticleSummary>
    {
        #region Attributes

        /// <summary>
        ///     The data collection
        /// </summary>
        private DataCollection _dataCollection;

        /// <summary>
        ///     The _owner
        /// </summary>
        private Window _owner;

        /// <summary>
        /// Backing field for Value; the caption is updated only through the Value setter, so assign
        /// the property rather than this field.
        /// </summary>
        private ArticleSummary _value;

        #endregion

        #region RoutedCommands

        /// <summary>
        ///     The command select
        /// </summary>
        public RoutedCommand CommandSelect = new RoutedCommand();

        /// <summary>
        ///     The command edit
        /// </summary>
        public RoutedCommand CommandEdit = new RoutedCommand();

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ArticleSummaryGenericUserControlElement"/> class.
        /// </summary>
        public ArticleSummaryGenericUserControlElement()
        {
            // Without a current DataCollection no command bindings are made, so both buttons stay
            // without commands and the caption keeps its XAML content.
            InitializeComponent();
            if (DataCollection.CurrentInstance != null)
            {
                _dataCollection = DataCollection.CurrentInstance;
                HandleCommandBindings();
                TextBoxArticleName.Content =
                    DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(
                        "ChooseArticle");
            }
        }

        /// <summary>
        /// Handles the command bindings.
        /// </summary>
        public void HandleCommandBindings()
        {
            var commandBindingSelect = new CommandBinding(CommandSelect, ChooseArticle);
            CommandBindings.Add(commandBindingSelect);

            ButtonSelectArticle.Command = CommandSelect;

            var commandBindingEdit = new CommandBinding(CommandEdit, OpenArticle, CanEditArticle);
            CommandBindings.Add(commandBindingEdit);
            ButtonEditArticle.Command = CommandEdit;
        }

        private void CanEditArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            // WPF queries this to enable the edit button, so it stays disabled until an article is
            // chosen, and also when the combined rights bitmask lacks ARTICLE/EDIT.
            e.CanExecute = Value != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                               _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "EDIT");
        }

        #region Methods

        /// <summary>
        /// Chooses the article.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void ChooseArticle(object sender, RoutedEventArgs e)
        {
            try
            {
                // When PossibleArticleTypes is null, the chooser is offered every type from
                // ArticleType.GetTypes(false).
                var handler = Di.Get<IArticleChooseManager>()?
                    .CreateNewArticleChooseHandler(_dataCollection,
                        PossibleArticleTypes ?? ArticleType.GetTypes(false), true);
                handler.Owner = Owner;
                handler.ShowDialog();
                // Cancelling, or saving without a summary, keeps the previous selection.
                if (handler.Saved && handler.CurrentSummary != null)
                {
                    Value = handler.CurrentSummary;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so a failed dialog leaves Value unchanged.
                ex.Log();
            }
        }

        /// <summary>
        /// Gets the owner.
        /// </summary>
        /// <value>The owner.</value>
        public Window Owner
        {
            get
            {
                // Resolved lazily because the control may not be in a window yet; while GetWindow
                // returns null nothing is cached and the lookup runs again on the next read.
                if (_owner == null)
                    _owner = Window.GetWindow(this);
                return _owner;
            }
            set => _owner = value;
        }

        /// <summary>
        /// Gets or sets the possible types.
        /// </summary>
        /// <value>The possible types.</value>
        public List<ArticleType> PossibleArticleTypes { get; set; }

        /// <summary>
        /// Opens the article.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OpenArticle(object sender, RoutedEventArgs e)
        {
            try
            {
                // The command only runs after CanEditArticle allowed it, so Value is non-null
                // here.
                Di.Get<ITabManager>()?.EditObject(Owner, _dataCollection, Value);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        /// <summary>
        /// Gets or sets the width of the label.
        /// </summary>
        /// <value>
        /// The width of the label.
        /// </value>
        public double LabelWidth { get; set; } = 140;

        /// <summary>
        /// LabelText is a translation key that Refresh resolves; TextBoxArticleNameWidth of zero or
        /// less leaves the XAML column width alone.
        /// </summary>
        public string LabelText { get; set; }
        public double TextBoxArticleNameWidth { get; set; }
        public string BindingPath { get; set; }

        public void AugmentForm(object target)
        {
            // A null target leaves the current selection untouched; otherwise the property at
            // BindingPath is cast to ArticleSummary.
            if (target != null)
                Value = (ArticleSummary) target.GetPropertyByPath(BindingPath);
        }

        public bool Validate(ref string errorMessage)
        {
            // No rule is checked, so an empty selection still passes.
            return true;
        }

        public void Save(object target)
        {
            // A null Value is written back as null.
            target.SetPropertyByPath(BindingPath, Value);
        }

        public void Refresh()
        {
            Label.Width = LabelWidth;
            Label.Content = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(LabelText);
            // With a width such as 200, the column gets both a fixed width and a maximum of 200
            // pixels, so the caption cannot widen it.
            if (TextBoxArticleNameWidth > 0)
            {
                ColumnTextBoxArticleName.MaxWidth = TextBoxArticleNameWidth;
                ColumnTextBoxArticleName.Width = new GridLength(TextBoxArticleNameWidth);

            }
        }

        public ArticleSummary Value
        {
            get => _value;
            set
            {
                _value = value;
                TextBoxArticleName.Content = _value?.Name ??
                                             DataCollection.CurrentInstance.Configuration.TranslationCollection
                                                 .GetTranslation("ChooseArticle");
            }
        }
    }
}
