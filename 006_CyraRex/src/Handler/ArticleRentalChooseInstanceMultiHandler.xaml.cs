/*
 * Offers a choice between two editors for a rental article: the single-instance editor, opened
 * with the regular variation, and the multi editor. Either button opens its editor as a modal
 * dialog owned by this window and closes this window once that dialog returns. If ForContainer was
 * called before the click, the chosen editor is first switched to the container variation and
 * given the blueprint flag. The editor's current article, if it already has one, takes the
 * supplied child entries and is exposed through CurrentStorable. Escape or the cancel command
 * closes the window, and closing hands focus back to the owner.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaktionslogik für ArticleRentalChooseInstanceMultiHandler.xaml
    /// </summary>
    public partial class ArticleRentalChooseInstanceMultiHandler : Window
    {
        /// <summary>
        /// Shared data passed to the translator and to whichever editor is opened from here.
        /// </summary>
        private DataCollection _dataCollection;

        /// <summary>
        /// Stays null until ForContainer is called; while null, both buttons open their editor as a
        /// plain, non-container article.
        /// </summary>
        private List<ContainerArticleChild> _containerChildren;

        private bool _IsBlueprintContainer;

        #region Propereties
        /// <summary>
        /// Set only in PrepareForContainer, and only when the editor already had a current article;
        /// otherwise it stays null.
        /// </summary>
        public ArticleSummary CurrentStorable { get; private set; }

        public RoutedCommand CommandCancel = new RoutedCommand();

        #endregion



        public ArticleRentalChooseInstanceMultiHandler(DataCollection dataCollection)
        {
            // Must run before Translate, which writes to the named controls created here.
            InitializeComponent();
            _dataCollection = dataCollection;
            Translate(dataCollection);
            HandleCommandBindings();
        }

        private void Translate(DataCollection dataCollection)
        {
            var unit = ControlTranslator.Instance(dataCollection);
            unit.TranslateWindow(this, "TitleChooseRentalType");
            TextBlockInfo.Text = unit.TranslateCode("InfoTextChooseRentalInstanceMulti");
            unit.TranslateButton(ButtonInstance, "ButtonInstance");
            unit.TranslateButton(ButtonMulti, "ButtonMulti");
        }

        public void HandleCommandBindings()
        {
            // Close window
            CommandBinding cbCancel = new CommandBinding(CommandCancel, CancelButton_Click);
            CommandBindings.Add(cbCancel);
            // Escape with no modifier raises CommandCancel, which the binding above routes to
            // CancelButton_Click.
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }


        #region Event Handlers
        private void ButtonInstance_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                ArticleSummaryHandler Handler = new ArticleSummaryHandler(_dataCollection, ArticleType.Rental, ArticleVariation.Regular);
                Handler.Owner = this;

                // Fill with container data in case of constructing a container
                if(_containerChildren != null)
                {
                    PrepareForContainer(Handler);
                }

                // ShowDialog blocks until the editor closes, so this chooser remains its owner the
                // whole time and closes only afterwards.
                Handler.ShowDialog();
                Close();

            }
            catch(Exception exception)
            {
                // Failures are logged and not rethrown, so the chooser stays open.
                exception.Log();
            }
        }

        private void ButtonMulti_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                ArticleRentalFullMultiHandler Handler = new ArticleRentalFullMultiHandler(_dataCollection, ArticleType.Rental);
                Handler.Owner = this;

                // Fill with container data in case of constructing a container
                if (_containerChildren != null)
                {
                    PrepareForContainer(Handler);
                }

                Handler.ShowDialog();
                Close();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
        #endregion


        #region Container
        /// <summary>
        /// Must be called before either button is clicked to take effect; the list is kept by
        /// reference, and the blueprint flag defaults to false.
        /// </summary>
        public void ForContainer(List<ContainerArticleChild> children, bool IsBlueprintContainer = false)
        {
            _containerChildren = children;

            _IsBlueprintContainer = IsBlueprintContainer;
        }

        private void PrepareForContainer(IStorableHandlerUserControl<ArticleSummary> handler)
        {
            if (handler.CurrentStorable != null)
            {
                // Each child gets the editor's article as its parent and is appended to that
                // article's children.
                _containerChildren.ForEach(cc => { cc.ParentSummary = handler.CurrentStorable; handler.CurrentStorable.ContainerArticleChildren.Add(cc); });

                CurrentStorable = handler.CurrentStorable;
            }

            // The comparison is on the exact type, so a subclass of either editor matches neither
            // branch. Such an editor receives only the child attachment above. Of the two editors,
            // only the multi one also has its pieces form augmented with the article.
            if (handler.GetType() == typeof(ArticleRentalFullMultiHandler))
            {
                (handler as ArticleRentalFullMultiHandler).ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.SelectedItem = ArticleVariation.Container;
                (handler as ArticleRentalFullMultiHandler).ArticleHandlerDimensionsUserControl.CheckBoxIsBlueprintContainer.IsChecked = _IsBlueprintContainer;
                (handler as ArticleRentalFullMultiHandler).ArticleHandlerPiecesUserControl.AugmentForm(handler.CurrentStorable);
            }
            else if (handler.GetType() == typeof(ArticleSummaryHandler))
            {
                (handler as ArticleSummaryHandler).ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.SelectedItem = ArticleVariation.Container;
                (handler as ArticleSummaryHandler).ArticleHandlerDimensionsUserControl.CheckBoxIsBlueprintContainer.IsChecked = _IsBlueprintContainer;
            }
        }
        #endregion


        #region Command Handler
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
        #endregion


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Once the window has loaded, the splash screen is stopped and the chooser is
                // brought to the front.
                IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen(true, null);
                Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // When the window was shown without an owner, nothing is reactivated.
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
    }
}
