using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaction logic for ShortPositionArticleHandler.xaml
    /// </summary>
    public partial class ShortPositionArticleHandler : Window
    {
        #region Properties
        /// <summary>
        /// Null until AugmentForm is called. Save and the totals require it to be set first.
        /// </summary>
        private Position _position;
        #endregion

        #region Constructor
        /// <summary>
        ///  Standard Constructor
        /// </summary>
        public ShortPositionArticleHandler(DataCollection dataCollection)
        {
            //Inititliaze
            InitializeComponent();
            //Initilaize useful stuff
            this.Initialize(dataCollection);
        }

        /// <summary>
        /// Initializes object
        /// </summary>
        /// <param name="dataCollection">Data connection</param>
        private void Initialize(DataCollection dataCollection)
        {
            // Both price boxes accept any decimal, including negative values.
            ValidationController.EnableTextBoxValidationDecimal(TextBoxPurchasingPrice, decimal.MinValue, decimal.MaxValue);
            ValidationController.EnableTextBoxValidationDecimal(TextBoxSellingPrice, decimal.MinValue, decimal.MaxValue);

            ComboBoxUnit.ItemsSource = Unit.GetUnits();

            Translate(dataCollection);

            // Without the single-price right the sale price is shown but cannot be edited, and
            // Save still writes back its displayed value.
            if (!UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", nameof(IxriNo.DataWarehouse.Models.UserRight.EDITPOSITION_SINGLEPRICE)))
            {
                TextBoxSellingPrice.IsEnabled = false;
            }
        }

        #endregion

        #region Augmenting
        /// <summary>
        /// Augments the form for the given position.
        /// </summary>
        /// <param name="position">The position.</param>
        public void AugmentForm(Position position)
        {
            this._position = position;
            TextBoxSelectedArticle.Text = _position.ArticleSummary?.ToString();
            // Without an article summary, decimal quantities are allowed.
            NumericUpDownAmount.EnableFloat = _position.ArticleSummary == null || _position.ArticleSummary.CanUseDecimalQuantities();
            NumericUpDownAmount.FloatValue = (float)_position.ChargedAmount;
            TextBoxPurchasingPrice.Text = _position.PurchasingPriceNormalized.ToString("N2");
            TextBoxSellingPrice.Text = _position.SinglePrice.ToString("N2");
            // Totals are computed only when the form is filled. Editing the fields does not
            // refresh them until apply calls this method again. Example: 2.5 × 12.00 gives 30.00.
            TextBoxTotalPurchasingPrice.Text = (_position.PurchasingPriceNormalized * _position.ChargedAmount).ToString("N2");
            TextBoxTotalSellingPrice.Text = (_position.SinglePrice * _position.ChargedAmount).ToString("N2");
            // The unit is only selected if it is among the items from Unit.GetUnits(). Otherwise
            // the combo box stays empty, and Save then stores null.
            if (position.Unit != null && ComboBoxUnit.Items.Contains(position.Unit))
            {
                ComboBoxUnit.SelectedItem = position.Unit;
            }
        }
        #endregion

        #region Translate
        /// <summary>
        /// Translates the specified data collection.
        /// </summary>
        /// <param name="dataCollection">The data collection.</param>
        private void Translate(DataCollection dataCollection)
        {
            ControlTranslator translator = ControlTranslator.Instance(dataCollection);
            this.Title = dataCollection.Configuration.TranslationCollection.GetTranslation("TitleArticlePositionHandler");
            translator.TranslateLabel(PurchisingPriceLabel, "FormExpenses");
            translator.TranslateLabel(SellingingPriceLabel, "FormIncome");
            translator.TranslateLabel(PurchasingPriceTotalLabel, "FormTotalExpenses");
            translator.TranslateLabel(SeelingTotalPriceLabel, "FormTotalRevenue");
            translator.TranslateLabel(LabelUnit, "FormUnit");

            translator.TranslateButton(SaveButton, "ButtonSave");
            translator.TranslateButton(CancelButton, "ButtonCancel");
            translator.TranslateButton(ApplyButton, "ButtonApply");
        }
        #endregion

        #region Event Handling
        /// <summary>
        /// Closing the window
        /// </summary>
        /// <param name="sender">The object where the event handler is attached</param>
        /// <param name="e">The event data</param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }

        /// <summary>
        /// Window has been loaded
        /// </summary>
        /// <param name="sender">The object where the event handler is attached</param>
        /// <param name="e">The event data</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        ///  Window has been lclosed
        /// </summary>
        /// <param name="sender">The object where the event handler is attached</param>
        /// <param name="e">The event data</param>
        private void Window_Closed(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Locks the window
        /// </summary>
        private void LockWindow()
        {

        }

        /// <summary>
        /// Releases the window
        /// </summary>
        private void ReleaseWindow()
        {

        }

        /// <summary>
        /// Cleans up garbage
        /// </summary>
        private void CleanUpGarbage()
        {
            // Not called anywhere in this class.
            CleanUpCommandBindings();
        }

        /// <summary>
        /// Cleans up command bindings for buttons
        /// </summary>
        private void CleanUpCommandBindings()
        {
            Auxiliaries.ClearCommandsForButton(this.SaveButton);
            Auxiliaries.ClearCommandsForButton(this.CancelButton);
            Auxiliaries.ClearCommandsForButton(this.ApplyButton);
        }
        #endregion

        #region Save
        /// <summary>
        /// Applys the settings to the provided position
        /// </summary>
        private void Save()
        {
            // The quantity goes through float, so large or very precise values can lose digits
            // before becoming a decimal.
            _position.ChargedAmount = (decimal)NumericUpDownAmount.FloatValue;
            // Convert.ToDecimal uses the current culture, matching the N2 text written by
            // AugmentForm. Text that cannot be parsed throws, and the caller logs it without
            // saving.
            _position.PurchasingPriceNormalized = Convert.ToDecimal(TextBoxPurchasingPrice.Text);
            // The day factor is reset to 1, so the purchase price entered here counts as is,
            // without day scaling.
            _position.PurchasingPriceDayFactor = 1.0m;
            // By default the purchase quantity follows the charged quantity.
            _position.PurchasingAmount = _position.ChargedAmount;

            if (_position.ArticleSummary != null && _position.ArticleSummary.ArticleType.In(ArticleType.Rental, ArticleType.Transport))
            {
                // Rental and transport articles whose purchase and sales quantities differ get no
                // purchase quantity from this dialog.
                if (_position.ArticleSummary.PurchaseQuantityEqualsSalesQuantity == false)
                {
                    _position.PurchasingAmount = 0.0m;
                }
            }

            _position.SinglePrice = Convert.ToDecimal(TextBoxSellingPrice.Text);
            _position.Unit = ComboBoxUnit.SelectedItem as Unit;

            // Any non-zero sale price, including a negative one, marks the line as charged. Only
            // an exact zero makes it not charged.
            if (_position.SinglePrice == decimal.Zero)
            {
                _position.IsCharged = false;
            }
            else
            {
                _position.IsCharged = true;
            }

            // On failure, the position fields above are already changed in memory even though
            // storing did not complete.
            StoringProcessor.HandleStorable(_position);


        }

        /// <summary>
        ///  Updates the position and closes the window.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached</param>
        /// <param name="e">The event data</param>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Save();
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log(_position);
            }
        }

        /// <summary>
        /// Updates position and do not close
        /// </summary>
        /// <param name="sender">The object where the event handler is attached</param>
        /// <param name="e">The event data</param>
        private void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Save();
                // The form is refilled after applying, so the totals and formatted values reflect
                // what was stored.
                AugmentForm(_position);
            }
            catch (Exception ex)
            {
                ex.Log(_position);
            }
        }

        /// <summary>
        ///  Simply close the handler
        /// </summary>
        /// <param name="sender">The object where the event handler is attached</param>
        /// <param name="e">The event data</param>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log(_position);
            }
        }
        #endregion
    }
}
