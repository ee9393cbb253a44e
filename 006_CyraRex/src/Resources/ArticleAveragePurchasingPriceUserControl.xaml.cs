/*
 * A form section that shows and edits three money amounts of an article summary (average purchase
 * price, replacement price and insurance value) and a purchase-equals-sales flag. The host calls
 * Initialize once with the owner window, data collection and article type, which wires input
 * validation, translated labels, the calculate command and restriction checks. AugmentForm then
 * loads a summary into the inputs and remembers it, and Save writes the edited values back into a
 * summary passed in. The calculate command recomputes the purchase price from the remembered
 * summary, and EnableReadOnlyForm toggles editing and re-runs the restriction checks.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static IxriNo.DataWarehouse.Controller.Extensions;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for ArticleAveragePurchasingPriceUserControl.xaml
    /// </summary>
    public partial class ArticleAveragePurchasingPriceUserControl : UserControl
    {
        //Variables
        private Window _owner;
        private DataCollection _dataCollection;
        private ArticleType _type;
        /// <summary>
        /// Set by AugmentForm; the calculate command does nothing while it is null.
        /// </summary>
        private ArticleSummary _currentSummary;

        /// <summary>
        /// Public so the button can bind to it; HandleCommandBindings attaches its handlers to this
        /// control's CommandBindings.
        /// </summary>
        public RoutedCommand CommandCalculateAveragePurchasePrice = new RoutedCommand();

        public ArticleAveragePurchasingPriceUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must run before AugmentForm or any use of the command, because the command binding and
        /// _dataCollection are only set up here. Only the purchase price box is limited to positive
        /// decimals; the other two boxes accept any decimal.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, ArticleType type)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _type = type;

            ValidationController.EnableTextBoxValidationPositiveDecimal(TextBoxAveragePurchasePrice);
            ValidationController.EnableTextBoxValidationDecimal(TextBoxAverageReplacementPrice);
            ValidationController.EnableTextBoxValidationDecimal(TextBoxAverageInsuranceValue);

            TranslateControls(dataCollection);
            HandleCommandBindings();

            //Security
            EnableRestrictionChecks();
        }

        /// <summary>
        /// Registers each label, input, unit and (for the purchase price) button with the
        /// restriction controller under the ArticleSummary property it shows, grouped per property
        /// so that all controls of one field share the same key.
        /// </summary>
        private void EnableRestrictionChecks()
        {
            IxriNo.DataWarehouse.Controller.RestrictionController.EnableRestrictionChecks(LabelAveragePurchasePrice, OwnerType.ArticleSummary, "AveragePurchasePrice");
            IxriNo.DataWarehouse.Controller.RestrictionController.EnableRestrictionChecks(TextBoxAveragePurchasePrice, OwnerType.ArticleSummary, "AveragePurchasePrice");
            IxriNo.DataWarehouse.Controller.RestrictionController.EnableRestrictionChecks(ButtonCalculateAveragePurchasePrice, OwnerType.ArticleSummary, "AveragePurchasePrice");
            IxriNo.DataWarehouse.Controller.RestrictionController.EnableRestrictionChecks(UnitAveragePurchasePrice, OwnerType.ArticleSummary, "AveragePurchasePrice");

            IxriNo.DataWarehouse.Controller.RestrictionController.EnableRestrictionChecks(LabelAverageReplacementPrice, OwnerType.ArticleSummary, nameof(ArticleSummary.AverageReplacementPrice));
            IxriNo.DataWarehouse.Controller.RestrictionController.EnableRestrictionChecks(TextBoxAverageReplacementPrice, OwnerType.ArticleSummary, nameof(ArticleSummary.AverageReplacementPrice));
            IxriNo.DataWarehouse.Controller.RestrictionController.EnableRestrictionChecks(UnitAverageReplacementPrice, OwnerType.ArticleSummary, nameof(ArticleSummary.AverageReplacementPrice));

            IxriNo.DataWarehouse.Controller.RestrictionController.EnableRestrictionChecks(LabelAverageInsuranceValue, OwnerType.ArticleSummary, nameof(ArticleSummary.AverageInsuranceValue));
            IxriNo.DataWarehouse.Controller.RestrictionController.EnableRestrictionChecks(TextBoxAverageInsuranceValue, OwnerType.ArticleSummary, nameof(ArticleSummary.AverageInsuranceValue));
            IxriNo.DataWarehouse.Controller.RestrictionController.EnableRestrictionChecks(UnitAverageInsuranceValue, OwnerType.ArticleSummary, nameof(ArticleSummary.AverageInsuranceValue));

            IxriNo.DataWarehouse.Controller.RestrictionController.EnableRestrictionChecks(LabelPurchaseQuantityEqualsSalesQuantity, OwnerType.ArticleSummary, nameof(ArticleSummary.PurchaseQuantityEqualsSalesQuantity));
            IxriNo.DataWarehouse.Controller.RestrictionController.EnableRestrictionChecks(CheckBoxPurchaseQuantityEqualsSalesQuantity, OwnerType.ArticleSummary, nameof(ArticleSummary.PurchaseQuantityEqualsSalesQuantity));
            IxriNo.DataWarehouse.Controller.RestrictionController.EnableRestrictionChecks(InfoPurchaseQuantityEqualsSalesQuantity, OwnerType.ArticleSummary, nameof(ArticleSummary.PurchaseQuantityEqualsSalesQuantity));
        }
        public bool IsReadOnly { get; private set; }
        /// <summary>
        /// Sets the flag that CanExecute reads, so the calculate button is disabled both directly
        /// and through the command.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;

            //Apply to restrictable controls
            TextBoxAveragePurchasePrice.IsReadOnly = isReadOnly;
            ButtonCalculateAveragePurchasePrice.IsEnabled = !isReadOnly;
            TextBoxAverageReplacementPrice.IsReadOnly = isReadOnly;
            TextBoxAverageInsuranceValue.IsReadOnly = isReadOnly;

            // Runs after the read-only values are set, so the restriction checks are applied after
            // them rather than before.
            EnableRestrictionChecks();
        }
        private void TranslateControls(DataCollection dataCollection)
        {
            var controlTranslator = ControlTranslator.Instance(dataCollection);

            // Translate Static Content of Form-Elements
            if (_type != null && _type.In(ArticleType.Rental, ArticleType.Crew, ArticleType.Transport)) // MIETARTIKEL: Die Anschaffungskosten sind hier die Durchschnittliche Charter
            {
                // Rental, crew and transport articles get charter wording for the purchase label
                // and button tooltip; every other type, including a null type, gets purchase
                // wording.
                LabelAveragePurchasePrice.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("FormAverageCharterPrice");
                ButtonCalculateAveragePurchasePrice.ToolTip = dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipCalculateAverageCharterPriceBasedOnOrders");
            }
            else
            {
                LabelAveragePurchasePrice.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("FormAveragePurchasePrice");
                ButtonCalculateAveragePurchasePrice.ToolTip = dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipCalculateAveragePurchasePriceBasedOnOrders");
            }

            controlTranslator.TranslateLabel(LabelAverageReplacementPrice, "FormAverageReplacementPrice");
            controlTranslator.TranslateLabel(LabelAverageInsuranceValue, "FormAverageInsuranceValue");


            //Translate tooltips
            controlTranslator.TranslateLabel(LabelPurchaseQuantityEqualsSalesQuantity, "FormPurchaseQuantityEqualsSalesQuantity");
            // One tooltip text is shared by the label and the info element next to the checkbox.
            string tooltip = dataCollection.GetTranslation("InfoPurchaseQuantityEqualsSalesQuantity");
            LabelPurchaseQuantityEqualsSalesQuantity.ToolTip = tooltip;
            InfoPurchaseQuantityEqualsSalesQuantity.ToolTip = tooltip;

            // Each amount's unit label shows the ISO code of the default currency, e.g. EUR.
            UnitAveragePurchasePrice.Content = dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;
            UnitAverageReplacementPrice.Content = dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;
            UnitAverageInsuranceValue.Content = dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;
        }
        private void HandleCommandBindings()
        {
            // Binds the command to its executed and can-execute handlers on this control, then
            // points the button at the command so WPF enables it according to CanExecute.
            CommandBinding commandBindingCalculateAveragePurchasePrice = new CommandBinding(CommandCalculateAveragePurchasePrice, Command_CalculateAveragePurchasePrice_Executed, Command_CalcualteAveragePurchasePrice_CanExecute);
            this.CommandBindings.Add(commandBindingCalculateAveragePurchasePrice);
            ButtonCalculateAveragePurchasePrice.Command = CommandCalculateAveragePurchasePrice;
        }

        private void Command_CalcualteAveragePurchasePrice_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Keeps the calculate button disabled while the form is read-only.
            e.CanExecute = !IsReadOnly;
        }

        private void Command_CalculateAveragePurchasePrice_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Nothing happens before AugmentForm has supplied a summary.
                if (_currentSummary != null)
                {
                    // Recomputes the price from the summary's article type and hash code and
                    // writes it only to the text box; the summary gets it on Save. N2 uses the
                    // current culture, e.g. 1234.5 becomes 1,234.50 under en-US.
                    TextBoxAveragePurchasePrice.Text = ArticleController.CalculateAveragePurchasePrice(_dataCollection.Client, _dataCollection.Configuration, _currentSummary.ArticleType, _currentSummary.Hashcode).ToString("N2");
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and the box keeps its previous text.
                ExceptionLogExtensions.Log(ex, null);
            }
        }

        /// <summary>
        /// Keeps the summary for the calculate command and shows each amount with two decimals.
        /// </summary>
        public void AugmentForm(ArticleSummary summary)
        {
            _currentSummary = summary;

            TextBoxAveragePurchasePrice.Text = summary.AveragePurchasingPriceNormalized.ToString("N2");
            TextBoxAverageReplacementPrice.Text = summary.AverageReplacementPrice.ToString("N2");
            TextBoxAverageInsuranceValue.Text = summary.AverageInsuranceValue.ToString("N2");

            CheckBoxPurchaseQuantityEqualsSalesQuantity.IsChecked = summary.PurchaseQuantityEqualsSalesQuantity;
        }

        public bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// Writes the box texts back as decimals into the given summary; an indeterminate (null)
        /// checkbox state is saved as false.
        /// </summary>
        public void Save(ArticleSummary summary)
        {
            summary.AveragePurchasingPriceNormalized = TextBoxAveragePurchasePrice.Text.ToDecimal();
            summary.AverageReplacementPrice = TextBoxAverageReplacementPrice.Text.ToDecimal();
            summary.AverageInsuranceValue = TextBoxAverageInsuranceValue.Text.ToDecimal();
            summary.PurchaseQuantityEqualsSalesQuantity = CheckBoxPurchaseQuantityEqualsSalesQuantity.IsChecked.GetValueOrDefault();
        }
    }
}
