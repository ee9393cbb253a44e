/*
 * Edits the web-shop side of an article summary: shop visibility, web name, descriptions, SEO
 * fields, web-shop groups, per-variation prices and gallery images. Initialize must run first to
 * store the owner window and data collection, translate labels, add decimal validation and bind
 * the new-group command. AugmentForm then loads one summary into the fields, and Save writes them
 * back, adds, re-prices or deletes variation records and stores the gallery images. The variation
 * combo decides which price grids are shown and which variations may be picked together. Gallery
 * images load lazily the first time the control becomes visible, using the article that
 * AugmentForm stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Handler;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für ArticleSummaryWebShopUserControl.xaml
    /// </summary>
    public partial class ArticleSummaryWebShopUserControl : UserControl
    {
        /// <summary>
        /// Owner window and data collection are set by Initialize and used by the price, group,
        /// rights and image logic, so those paths need Initialize to have run.
        /// </summary>
        private Window _owner = null;
        private DataCollection _dataCollection = null;
        /// <summary>
        /// The summary last passed to AugmentForm; group rendering, the load-price buttons, the
        /// variation handler and the image loader read it.
        /// </summary>
        private ArticleSummary _article = null;
        /// <summary>
        /// When true, Save skips adding, re-pricing and deleting variation records and stores only
        /// the summary fields and images.
        /// </summary>
        private bool isSummary = false;
        public bool IsReadOnly { get; private set; }
        /// <summary>
        /// Each control instance gets its own routed command; Initialize binds it to the new-group
        /// button so WPF enables the button through CanCreateNewWebShopGroup.
        /// </summary>
        public RoutedCommand CommandNewWebShopGroup = new RoutedCommand();
        public ArticleSummaryWebShopUserControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Must run before AugmentForm, Save or any handler, because they all read _owner or
        /// _dataCollection, which start as null.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            Translate(dataCollection);
            ValidationController.EnableTextBoxValidationDecimal(TextBoxPrice);
            ValidationController.EnableTextBoxValidationDecimal(TextBoxPriceRental);
            ValidationController.EnableTextBoxValidationDecimal(TextBoxPriceBuyNew);
            ValidationController.EnableTextBoxValidationDecimal(TextBoxPriceBuyUsed);
            ValidationController.EnableTextBoxValidationDecimal(TextBoxPriceBuyRefurbished);
            ValidationController.EnableTextBoxValidationDecimal(TextBoxPriceBuyFairBudget);
            ImageUserControl.Initialize(_dataCollection, _owner, OwnerType.ArticleSummary);
            // Hides the image control's info grid in this web-shop gallery.
            ImageUserControl.GridInfo.Visibility = Visibility.Hidden;

            // The binding comes after _dataCollection is set because CanCreateNewWebShopGroup
            // reads the current user from it whenever WPF re-queries the command.
            CommandBinding commandBindingNewWebShopGroup = new CommandBinding(CommandNewWebShopGroup, CommandNewWebShopGroupExecute, CanCreateNewWebShopGroup);
            this.CommandBindings.Add(commandBindingNewWebShopGroup);
            ButtonNewWebShopGroup.Command = CommandNewWebShopGroup;
        }
        private void CanCreateNewWebShopGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            // The button is enabled only when the user's combined rights bitmask grants CREATE on
            // WEBSHOPGROUP under the loaded configuration.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "WEBSHOPGROUP", "CREATE");
        }
        /// <summary>
        /// Locks only the shop checkbox, web name, simple price, both descriptions, the image
        /// control and the group combo; the variation combo, the other five price boxes and the SEO
        /// boxes keep their editable state.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;
            CheckBoxIsWebShop.IsEnabled = !isReadOnly;
            TextBoxNameWeb.IsReadOnly = IsReadOnly;
            TextBoxPrice.IsReadOnly = isReadOnly;
            TextBoxInfoWeb1.IsReadOnly = IsReadOnly;
            TextBoxInfoWeb2.IsReadOnly = IsReadOnly;
            ImageUserControl.EnableReadOnlyForm(isReadOnly);
            ComboBoxWebShopGroup.IsEnabled = !isReadOnly;
        }
        /// <summary>
        /// Fills label and button texts from the configuration's translation collection.
        /// </summary>
        private void Translate(DataCollection dataCollection)
        {
            LabelArticleNumber.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("FormBarcode");
            LabelInfoWeb1.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("FormProductDescription");
            LabelInfoWeb2.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("FormProductShortDescription");
            LabelIsWebShop.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("FormIsWebShop");
            LabelVariations.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("FormVariations");
            LabelName.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("FormName");
            LabelNameWeb.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("FormNameWeb");
            // Price labels take their keys from the matching WebShopVariation, so each price row
            // is captioned by its own variation.
            LabelPrice.Content = dataCollection.Configuration.TranslationCollection.GetTranslation(WebShopVariation.SimpleProduct.LabelPriceTranslationKey);
            LabelPriceRental.Content = dataCollection.Configuration.TranslationCollection.GetTranslation(WebShopVariation.Rent.LabelPriceTranslationKey);
            LabelPriceBuyNew.Content = dataCollection.Configuration.TranslationCollection.GetTranslation(WebShopVariation.BuyNew.LabelPriceTranslationKey);
            LabelPriceBuyUsed.Content = dataCollection.Configuration.TranslationCollection.GetTranslation(WebShopVariation.BuyUsed.LabelPriceTranslationKey);
            LabelPriceBuyRefurbished.Content = dataCollection.Configuration.TranslationCollection.GetTranslation(WebShopVariation.BuyRefurbished.LabelPriceTranslationKey);
            LabelPriceBuyFairBudget.Content = dataCollection.Configuration.TranslationCollection.GetTranslation(WebShopVariation.BuyFairBudget.LabelPriceTranslationKey);
            // All six load-price buttons share one translation key.
            ButtonLoadPrice.Text = dataCollection.Configuration.TranslationCollection.GetTranslation("LoadDefaultPrice");
            ButtonLoadPriceRental.Text = dataCollection.Configuration.TranslationCollection.GetTranslation("LoadDefaultPrice");
            ButtonLoadPriceBuyNew.Text = dataCollection.Configuration.TranslationCollection.GetTranslation("LoadDefaultPrice");
            ButtonLoadPriceBuyUsed.Text = dataCollection.Configuration.TranslationCollection.GetTranslation("LoadDefaultPrice");
            ButtonLoadPriceBuyRefurbished.Text = dataCollection.Configuration.TranslationCollection.GetTranslation("LoadDefaultPrice");
            ButtonLoadPriceBuyFairBudget.Text = dataCollection.Configuration.TranslationCollection.GetTranslation("LoadDefaultPrice");
            LabelProductGallery.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("FormProductGallery");
            LabelWebShopGroup.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("FormProductCategories");
            LabelSeoFocusKeyphrase.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("FormSeoFocusKeyphrase");
            LabelSeoTitle.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("FormSeoTitle");
            LabelSeoMetaDescription.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("FormSeoMetaDescription");
        }
        /// <summary>
        /// Stores the summary first, because RenderWebShopGroups and later event handlers read
        /// _article.
        /// </summary>
        public void AugmentForm(ArticleSummary summary)
        {
            _article = summary;
            // Only variations allowed for this article type are offered.
            ComboBoxVariations.ItemsSource = WebShopVariation.GetWebShopVariationsByArticleType(summary.ArticleType);
            List<ArticleWebShopVariation> articleWebShopVariations = _dataCollection.GetArticleWebShopVariations(summary.Hashcode).ToList();
            // The stored variation records decide which variations start selected.
            ComboBoxVariations.SelectedItems = articleWebShopVariations.Select(a => a.WebShopVariation);
            // Boxes for variations without a stored record keep whatever text they already held.
            AugmentPrices(articleWebShopVariations);
            CheckBoxIsWebShop.IsChecked = summary.IsVisibleInWebShop;
            TextBoxName.Text = summary.Name;
            TextBoxNameWeb.Text = summary.WebShopName;
            TextBoxArticleNumber.Text = summary.Barcode;
            TextBoxInfoWeb1.Text = summary.WebShopDescription;
            TextBoxInfoWeb2.Text = summary.WebShopDescription2;
            TextBoxSeoFocusKeyphrase.Text = summary.SeoFocusKeyphrase;
            TextBoxSeoTitle.Text = summary.SeoTitle;
            TextBoxSeoMetaDescription.Text = summary.SeoMetaDescription;
            RenderWebShopGroups();
        }
        /// <summary>
        /// Rebuilds the web-shop group choices for the article's type and reselects the groups
        /// stored on _article.
        /// </summary>
        private void RenderWebShopGroups()
        {
            // Clearing the source first makes the multi-select combo drop the old item list before
            // the rebuilt one is attached.
            ComboBoxWebShopGroup.ItemsSource = null;
            // The hierarchy helper fills a ComboBox, so a throwaway combo is filled and its Items
            // collection becomes the real combo's source.
            ComboBox temporaryCombo = new ComboBox();
            BaseArticleGroupHierachyController.AugmentHierachicalComboBoxByGroups(
                temporaryCombo,
                BaseArticleGroupController.GetBaseArticleGroupsForType<BaseArticleGroup>(
                    _article.ArticleType, WebShopGroup.AllGroups).ToList(),
                    false,
                    false);
            ComboBoxWebShopGroup.ItemsSource = temporaryCombo.Items;
            // Selection comes from the article's stored hashcode list, so after a re-render any
            // unsaved group choices made in the combo are replaced by the stored ones.
            ComboBoxWebShopGroup.SelectedItems = _dataCollection.WebShopGroups[_article.WebShopGroupHashcodeList];
        }
        /// <summary>
        /// Writes the form back into the given summary; the caller persists the summary itself,
        /// while variation records and images are stored from here.
        /// </summary>
        public void Save(ArticleSummary summary)
        {
            summary.IsVisibleInWebShop = CheckBoxIsWebShop.IsChecked.GetValueOrDefault();
            summary.WebShopName = TextBoxNameWeb.Text;
            summary.WebShopDescription = TextBoxInfoWeb1.Text;
            summary.WebShopDescription2 = TextBoxInfoWeb2.Text;
            summary.SeoFocusKeyphrase = TextBoxSeoFocusKeyphrase.Text;
            summary.SeoTitle = TextBoxSeoTitle.Text;
            summary.SeoMetaDescription = TextBoxSeoMetaDescription.Text;
            // Group membership is stored as the hashcodes of the items selected in the
            // multi-select combo.
            summary.WebShopGroupHashcodeList = BaseArticleGroupController.GetSelectedGroupHashcodesFromMultiComboBox(ComboBoxWebShopGroup.SelectedItems);
            if (!isSummary)
            {
                SaveArticleWebShopVariations(summary);
            }
            // Every gallery image is bound to this summary's hashcode and marked as a web-shop
            // image before storing, whatever owner it had.
            ImageUserControl.Images.ForEach(i => i.OwnerHashcode = summary.Hashcode);
            ImageUserControl.Images.ForEach(i => i.OwnerType = OwnerType.WebShopImage);
            // Removed images are flagged deleted before the delete call.
            ImageUserControl.RemovedImages.ForEach(i => i.IsDeleted = true);
            StoringHelper.StoreStorables(ImageUserControl.Images);
            StoringHelper.DeleteStorables(ImageUserControl.RemovedImages);
        }
        /// <summary>
        /// Syncs stored variation records with the combo selection in two passes. Example: stored
        /// Rent and BuyNew, selected BuyNew and BuyUsed: Rent is flagged deleted, BuyNew gets the
        /// price from its box, and a new BuyUsed record is created.
        /// </summary>
        public void SaveArticleWebShopVariations(ArticleSummary summary)
        {
            List<ArticleWebShopVariation> articleWebShopVariations = _dataCollection.GetArticleWebShopVariations(summary.Hashcode);
            List<WebShopVariation> actualWebShopVariations = ComboBoxVariations.SelectedItems.OfType<WebShopVariation>().ToList();
            // First pass: each existing record is either re-priced or flagged deleted and dropped
            // from the in-memory collection; either way it is marked changed and handed to the
            // storing processor.
            foreach (ArticleWebShopVariation variation in articleWebShopVariations)
            {
                if (actualWebShopVariations.Contains(variation.WebShopVariation))
                {
                    variation.Price = AssignPrice(variation.WebShopVariation);
                }
                else
                {
                    variation.IsDeleted = true;
                    _dataCollection.ArticleWebShopVariations.Remove(variation);
                }
                variation.HasChanged = true;
                StoringProcessor.HandleStorable(variation);
            }
            // Second pass: a record is created only for a selected variation with no existing
            // record, so a variation is never stored twice for one summary.
            foreach (WebShopVariation variation in actualWebShopVariations)
            {
                if (!articleWebShopVariations.Any(v => v.WebShopVariation == variation))
                {
                    ArticleWebShopVariation articleWebShopVariation = new ArticleWebShopVariation();
                    articleWebShopVariation.ArticleSummaryHashcode = summary.Hashcode;
                    articleWebShopVariation.Price = AssignPrice(variation);
                    articleWebShopVariation.WebShopVariation = variation;
                    articleWebShopVariation.IsLoaded = true;
                    // The new record is added to the shared collection so later lookups by summary
                    // hashcode find it.
                    _dataCollection.ArticleWebShopVariations.Add(articleWebShopVariation);
                    StoringProcessor.HandleStorable(articleWebShopVariation);
                }
            }
        }
        /// <summary>
        /// Parses the price box that matches the variation; a variation outside these six yields 0.
        /// </summary>
        private decimal AssignPrice(WebShopVariation variation)
        {
            decimal price = 0;
            if (variation == WebShopVariation.SimpleProduct)
            {
                price = TextBoxPrice.Text.ToDecimal();
            }
            else if (variation == WebShopVariation.Rent)
            {
                price = TextBoxPriceRental.Text.ToDecimal();
            }
            else if (variation == WebShopVariation.BuyNew)
            {
                price = TextBoxPriceBuyNew.Text.ToDecimal();
            }
            else if (variation == WebShopVariation.BuyUsed)
            {
                price = TextBoxPriceBuyUsed.Text.ToDecimal();
            }
            else if (variation == WebShopVariation.BuyRefurbished)
            {
                price = TextBoxPriceBuyRefurbished.Text.ToDecimal();
            }
            else if (variation == WebShopVariation.BuyFairBudget)
            {
                price = TextBoxPriceBuyFairBudget.Text.ToDecimal();
            }
            return price;
        }
        /// <summary>
        /// Inverse of AssignPrice: copies each stored price into its variation's box, using decimal
        /// ToString in the current culture.
        /// </summary>
        private void AugmentPrices(List<ArticleWebShopVariation> articleWebShopVariations)
        {
            foreach (ArticleWebShopVariation articleWebShopVariation in articleWebShopVariations)
            {
                if (articleWebShopVariation.WebShopVariation == WebShopVariation.SimpleProduct)
                {
                    TextBoxPrice.Text = articleWebShopVariation.Price.ToString();
                }
                else if (articleWebShopVariation.WebShopVariation == WebShopVariation.Rent)
                {
                    TextBoxPriceRental.Text = articleWebShopVariation.Price.ToString();
                }
                else if (articleWebShopVariation.WebShopVariation == WebShopVariation.BuyNew)
                {
                    TextBoxPriceBuyNew.Text = articleWebShopVariation.Price.ToString();
                }
                else if (articleWebShopVariation.WebShopVariation == WebShopVariation.BuyUsed)
                {
                    TextBoxPriceBuyUsed.Text = articleWebShopVariation.Price.ToString();
                }
                else if (articleWebShopVariation.WebShopVariation == WebShopVariation.BuyRefurbished)
                {
                    TextBoxPriceBuyRefurbished.Text = articleWebShopVariation.Price.ToString();
                }
                else if (articleWebShopVariation.WebShopVariation == WebShopVariation.BuyFairBudget)
                {
                    TextBoxPriceBuyFairBudget.Text = articleWebShopVariation.Price.ToString();
                }
            }
        }
        /// <summary>
        /// Copies the article's general price into the simple price box; any exception, for example
        /// before AugmentForm has set _article, is logged instead of thrown.
        /// </summary>
        private void ButtonGetPrice_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBoxPrice.Text = _article.Price1GeneralPrice.ToString();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// The same copy of the general price, for the rental box.
        /// </summary>
        private void ButtonGetPriceRental_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBoxPriceRental.Text = _article.Price1GeneralPrice.ToString();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        private void ButtonGetPriceBuyNew_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBoxPriceBuyNew.Text = _article.Price1GeneralPrice.ToString();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        private void ButtonGetPriceBuyUsed_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBoxPriceBuyUsed.Text = _article.Price1GeneralPrice.ToString();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        private void ButtonGetPriceBuyRefurbished_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBoxPriceBuyRefurbished.Text = _article.Price1GeneralPrice.ToString();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// The same copy of the general price, for the fair-budget box.
        /// </summary>
        private void ButtonGetPriceBuyFairBudget_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBoxPriceBuyFairBudget.Text = _article.Price1GeneralPrice.ToString();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        
        /// <summary>
        /// Opens the group dialog for web-shop groups and re-renders the combo only when the dialog
        /// reports a save, so a new group shows up at once.
        /// </summary>
        private void CommandNewWebShopGroupExecute(object sender, RoutedEventArgs e)
        {
            try
            {
                BaseArticleGroupingHandler handler = new BaseArticleGroupingHandler(_owner, _dataCollection, OwnerType.WebShopGroup, WebShopGroup.AllGroups, true);
                handler.ShowDialog();
                if (handler.Saved)
                {
                    RenderWebShopGroups();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Makes the gallery load only once per control instance, on the first time it becomes
        /// visible.
        /// </summary>
        private bool _seen = false;
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // Runs only on a change to visible, and only before the first load.
                if ((bool)e.NewValue == true && !_seen)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                    // Replaces the image control's list with the web-shop images stored for the
                    // current article's hashcode.
                    ImageUserControl.Images = IxriNo.DataWarehouse.Models.Storable.Image.LoadWebShopImagesForArticleSummary(_dataCollection.Configuration, _dataCollection.Client, _article.Hashcode);
                    _seen = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                // In finally, so the splash screen is stopped on every visibility change, even
                // when nothing was loaded or loading threw.
                SplashScreenFactory.StopSplashScreen(true, _owner);
            }
        }
        /// <summary>
        /// Keeps SimpleProduct exclusive and shows one price grid per selected variation.
        /// </summary>
        private void ComboBoxVariations_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // With SimpleProduct selected, every other variation for this article type is
                // disabled; with only other variations selected, SimpleProduct is disabled; with
                // nothing selected, nothing is disabled.
                if (ComboBoxVariations.SelectedItems.OfType<WebShopVariation>().ToList().Contains(WebShopVariation.SimpleProduct))
                {
                    ComboBoxVariations.DisabledItems = WebShopVariation.GetWebShopVariationsByArticleTypeExcludeSimpleProduct(_article.ArticleType);
                }
                else if(ComboBoxVariations.SelectedItems.OfType<WebShopVariation>().ToList().Count > 0)
                {
                    ComboBoxVariations.DisabledItems = WebShopVariation.SimpleProduct.SingleObjectToList();
                } 
                else
                {
                    ComboBoxVariations.DisabledItems = null;
                }

                // All six grids are hidden first so deselected variations lose their price rows
                // before the selected ones are shown again.
                GridSimple.Visibility = Visibility.Hidden;
                GridRental.Visibility = Visibility.Hidden;
                GridBuyNew.Visibility = Visibility.Hidden;
                GridBuyUsed.Visibility = Visibility.Hidden;
                GridBuyRefurbished.Visibility = Visibility.Hidden;
                GridBuyFairBudget.Visibility = Visibility.Hidden;

                foreach (WebShopVariation variation in ComboBoxVariations.SelectedItems.OfType<WebShopVariation>().ToList())
                {
                    if (variation == WebShopVariation.SimpleProduct)
                    {
                        GridSimple.Visibility = Visibility.Visible;
                    }
                    if (variation == WebShopVariation.Rent)
                    {
                        GridRental.Visibility = Visibility.Visible;
                    }
                    if (variation == WebShopVariation.BuyNew)
                    {
                        GridBuyNew.Visibility = Visibility.Visible;
                    }
                    if (variation == WebShopVariation.BuyUsed)
                    {
                        GridBuyUsed.Visibility = Visibility.Visible;
                    }
                    if (variation == WebShopVariation.BuyRefurbished)
                    {
                        GridBuyRefurbished.Visibility = Visibility.Visible;
                    }
                    if (variation == WebShopVariation.BuyFairBudget)
                    {
                        GridBuyFairBudget.Visibility = Visibility.Visible;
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
