/*
 * Lets the user enter a target total for a set of positions and spreads the needed reduction
 * across them as per-position discount percentages. The constructor shows the current subtotal and
 * the lowest reachable total from CalculateCheapestPrice, and that lowest total also bounds the
 * input in Validate. On save, CalculateDiscount builds one helper per position with its discount
 * cap and grows all discounts in equal fractions of their caps until the reduction is reached.
 * Save then writes the percentages back into the positions. Saved exposes whether that happened,
 * and it also stops the closing question from repeating.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using CyraRex.Buttons;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaction logic for ProcessDiscountHandler.xaml
    /// </summary>
    public partial class ProcessDiscountHandler : Window
    {
        /// <summary>
        /// Supplies the configuration, the translations and the current user's rights bitmask used
        /// by the cap calculations.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Set after a successful save so Window_Closing does not ask the save question again when
        /// Close follows.
        /// </summary>
        private bool _saved;
        private bool _isInitialized;
        /// <summary>
        /// Rebuilt by each CalculateDiscount call with one entry per position; Save reads it right
        /// afterwards to apply the discounts.
        /// </summary>
        private List<PositionDiscountCalculationHelper> _helpers;

        public bool Saved { get { return _saved; } }
        public decimal TargetPrice { get; set; }
        public decimal Discount { get; set; }
        public DateTime? Date { get; set; }
        public Person Customer { get; set; }
        /// <summary>
        /// Edited in place: Save writes each computed percentage into these Position objects.
        /// </summary>
        public List<Position> Positions { get; set; }

        #region Construktor

        /// <summary>
        /// positions must not be null, since its Count is read directly; the properties are
        /// assigned before the calculations because CalculateCheapestPrice reads Positions, Date,
        /// Customer and _dataCollection.
        /// </summary>
        public ProcessDiscountHandler(DataCollection dataCollection, List<Position> positions, DateTime? date, Person customer)
        {
            InitializeComponent();

            Positions = positions;
            _dataCollection = dataCollection;
            Date = date;
            Customer = customer;

            TranslateControls(dataCollection);

            HandleCommandBindings();
            decimal subtotal = Process.CalculateSubtotal(positions);

            LabelBeforeValue.Content = subtotal.ToString("N2");
            // This is the lowest total the user may enter; Save computes it again rather than
            // reusing this label.
            LabelMinimumValue.Content = CalculateCheapestPrice().ToString("N2");

            if (positions.Count == 1)
            {
                TextBlockDescription.Text = string.Format(dataCollection.Configuration.TranslationCollection.GetTranslation("PositionDiscountHandlerDescriptionSingle"));
            }
            else
            {
                // The multiple-position text receives the position count as its format argument;
                // the single-position text gets no arguments.
                TextBlockDescription.Text = string.Format(dataCollection.Configuration.TranslationCollection.GetTranslation("PositionDiscountHandlerDescriptionMultiple"), positions.Count);
            }

            ValidationController.EnableTextBoxValidationPositiveDecimal(TextBoxTarget);

            // Prefills the target with the current subtotal, a target that removes nothing.
            TextBoxTarget.Text = subtotal.ToString("N2");

            _isInitialized = true;
        }
        #endregion Construktor

        #region Translation

        private void TranslateControls(DataCollection dataCollection)
        {
            CultureControls.InitializeCulture(dataCollection);
            var translator = ControlTranslator.Instance(dataCollection);

            ImageInfo.ToolTip = translator.TranslateCode("ToolTipHelpPositionDiscountToPriceHandler");

            translator.TranslateWindow(this, "ProcessDiscountHandler");
            translator.TranslateLabel(LabelBefore, "FormInvoiceTotal");
            translator.TranslateLabel(LabelTarget, "FormTargetInvoiceTotal");

            translator.TranslateButton(ButtonSave, "ButtonSave");
            translator.TranslateButton(ButtonCancel, "ButtonCancel");
        }
        #endregion Translation

        #region Calculation

        /// <summary>
        /// Spreads valueToDiscount in proportion to each helper's MaxDiscountValue: every outer
        /// pass adds one millionth of its cap to each helper still below its cap, so every cap is
        /// used up after exactly 1,000,000 passes, which matches maxIterations. Example: caps 20
        /// and 50 with valueToDiscount 14 add 0.00007 per pass, and after 200,000 passes the sum is
        /// 14, giving discount values of 4 and 10.
        /// </summary>
        private void CalculateDiscount(decimal valueToDiscount)
        {
            _helpers = new List<PositionDiscountCalculationHelper>();

            foreach (var pos in Positions)
            {
                if (pos.PositionType == PositionType.SupplyArticle)
                {
                    CalculateDiscountForSupplyPosition(valueToDiscount, pos);
                }
                else
                {
                    CalculateDiscountForPositions(valueToDiscount, pos);
                }
            }

            // Sorting by cap descending means that when the target is reached partway through a
            // pass, the final steps have gone to the positions with the largest caps.
            _helpers = _helpers.OrderByDescending(h => h.MaxDiscountValue).ToList();

            decimal discountSum = 0m;
            int maxIterations = 1000000;
            decimal stepSize = 0.000001m;

            for (int i = 0; i < maxIterations; i++)
            {
                for (int j = 0; j < _helpers.Count; j++)
                {
                    //Process step
                    if (_helpers[j].DiscountValue < _helpers[j].MaxDiscountValue)
                    {
                        decimal step = _helpers[j].MaxDiscountValue * stepSize;
                        discountSum += step;
                        _helpers[j].DiscountValue += step;
                        if (_helpers[j].UndiscountedValue > 0)
                        {
                            // Percentage of the undiscounted value, e.g. 10 off a subtotal of 50
                            // gives 20; the guard avoids dividing by a zero subtotal.
                            _helpers[j].Discount = (_helpers[j].DiscountValue / _helpers[j].UndiscountedValue) * 100;
                        }

                        // Checked after the addition, so the sum can exceed valueToDiscount by at
                        // most the last step; this break leaves only the inner loop.
                        if (discountSum >= valueToDiscount)
                        {
                            break;
                        }
                    }
                }
                // Leaves the outer loop once the inner loop stopped at the target.
                if (discountSum >= valueToDiscount)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Caps an ordinary position at its whole subtotal when it has no article summary,
        /// otherwise at the article's maximum discount for the client unless the user holds the
        /// override right. A non-discountable price forces the cap to zero even with that right.
        /// Example: subtotal 80 with maximum 25 gives a cap of 20.
        /// </summary>
        private void CalculateDiscountForPositions(decimal valueToDiscount, Position pos)
        {
            PositionDiscountCalculationHelper helper = new PositionDiscountCalculationHelper();
            helper.Position = pos;
            helper.Identifier = pos.Pos.ToString();
            helper.UndiscountedValue = pos.Subtotal;
            decimal maxDiscount = 100;
            decimal maxDiscountValue = pos.Subtotal;

            if (pos.ArticleSummary != null)
            {
                if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "OVERWRITE_MAIXMUMDISCOUNT"))
                {
                    maxDiscount = pos.ArticleSummary.GetMaximumDiscount(pos.Process?.Client);
                    maxDiscountValue = pos.Subtotal * (maxDiscount / 100);
                }
                if (pos.PriceGroup != null)
                {
                    Price price = pos.ArticleSummary.GetPrice(Date, pos.CalculationBase, pos.PriceGroup, Customer, pos.Process?.Client, pos.ChargedAmount);
                    if (price != null && !price.IsDiscountable)
                    {
                        maxDiscount = 0m;
                        maxDiscountValue = 0m;
                    }
                }
            }

            helper.MaxDiscount = maxDiscount;
            helper.MaxDiscountValue = maxDiscountValue;
            // Holds the article's own maximum regardless of the user right, or 100 without an
            // article summary, so Save can tell when an override pushed a position past it.
            helper.OriginalMaxDiscount = pos.ArticleSummary?.GetMaximumDiscount(pos.Process?.Client) ?? 100m;
            _helpers.Add(helper);
        }

        /// <summary>
        /// Supply article positions are not limited by article rules: their cap is the whole
        /// subtotal.
        /// </summary>
        private void CalculateDiscountForSupplyPosition(decimal valueToDiscount, Position pos)
        {
            PositionDiscountCalculationHelper helper = new PositionDiscountCalculationHelper();
            helper.Position = pos;
            helper.Identifier = pos.Pos.ToString();
            helper.UndiscountedValue = pos.Subtotal;
            helper.MaxDiscount = 100;
            helper.MaxDiscountValue = pos.Subtotal;
            _helpers.Add(helper);
        }

        /// <summary>
        /// Adds up the lowest total each position can reach: the full subtotal for a
        /// non-discountable price, otherwise subtotal × (1 − maximum/100), and nothing for
        /// positions without an article summary. Example: subtotal 200 with maximum 15 gives (0.15
        /// − 1) × 200 × −1 = 170. The client of the first position's process is used for every
        /// position.
        /// </summary>
        private decimal CalculateCheapestPrice()
        {
            decimal cheapestPrice = 0m;
            if (Positions != null)
            {
                Process proc = Positions.FirstOrDefault()?.Process;
                foreach (var pos in Positions)
                {
                    if (pos.ArticleSummary != null)
                    {
                        decimal value = pos.Subtotal;

                        if (pos.PriceGroup != null)
                        {
                            Price price = pos.ArticleSummary.GetPrice(Date, pos.CalculationBase, pos.PriceGroup, Customer, proc?.Client, pos.ChargedAmount);
                            if (price != null && !price.IsDiscountable)
                            {
                                cheapestPrice += value;
                                continue;
                            }
                        }

                        decimal maxDiscount = 100;

                        if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "OVERWRITE_MAIXMUMDISCOUNT"))
                        {
                            maxDiscount = pos.ArticleSummary.GetMaximumDiscount(proc?.Client);
                        }

                        decimal max = maxDiscount / 100;
                        cheapestPrice += (max - 1) * value * -1;
                    }
                }
            }

            return cheapestPrice;
        }
        #endregion Calculation

        #region Form Event Handlers

        /// <summary>
        /// _saved is set before Close so Window_Closing skips its question; a thrown exception is
        /// logged and the window stays open.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    _saved = true;
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Returns true only when the text parses, lies within the allowed range and the user
        /// accepts any exceeded article maximum; on false the window stays open.
        /// </summary>
        private bool Save()
        {
            string errorMessage = string.Empty;

            bool success = false;
            decimal input = 0m;
            decimal subtotal = Process.CalculateSubtotal(Positions);
            decimal cheapestPrice = CalculateCheapestPrice();
            if (decimal.TryParse(TextBoxTarget.Text, out input) && Validate(subtotal, cheapestPrice, input, ref errorMessage))
            {
                // The amount to remove, e.g. subtotal 300 and target 270 give 30.
                decimal value = subtotal - input;
                CalculateDiscount(value);

                MessageBoxResult result = MessageBoxResult.Yes;
                // This can only happen when the override right lifted a cap above the article's
                // own maximum.
                if (_helpers.Any(h => h.Discount > h.OriginalMaxDiscount))
                {
                    result = PopupControls.YesNoDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionMaximumDiscountExceeded"), _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionMaximumDiscountExceededHeadline"));
                }

                if (result == MessageBoxResult.Yes)
                {
                    foreach (var helper in _helpers)
                    {
                        helper.Position.Discount = helper.Discount;
                        // Only positions already stored are flagged as changed.
                        if (helper.Position.IsStored)
                        {
                            helper.Position.HasChanged = true;
                        }
                    }
                    success = true;
                }
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }

            return success;
        }

        /// <summary>
        /// Accepts the inclusive range from cheapestPrice to startPrice, e.g. with 255 and 300 both
        /// ends are valid; the message is appended to errorMessage, not assigned.
        /// </summary>
        private bool Validate(decimal startPrice, decimal cheapestPrice, decimal input, ref string errorMessage)
        {
            bool valid = true;
            StringBuilder validationResult = new StringBuilder();

            if (input > startPrice || input < cheapestPrice)
            {
                validationResult.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidDiscountPrice"));
                valid = false;
            }

            errorMessage += validationResult.ToString();
            return valid;
        }

        /// <summary>
        /// Hides the splash screen and brings this window to the front once it is loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();
                this.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Hands focus back to the window that opened this one, if any.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Asks only while saving is enabled, the user wants the question and nothing was saved
        /// yet. Yes saves and keeps the window open if Save fails, No closes without saving, and
        /// Cancel keeps the window open.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                    if (result == MessageBoxResult.Yes)
                    {
                        if (!Save())
                        {
                            e.Cancel = true;
                        }
                        else
                        {
                            _saved = true;
                        }
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion Form Event Handler

        #region Keyboard Commands

        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();

        /// <summary>
        /// Both buttons route through command bindings, so clicks and key gestures share the same
        /// handlers: Ctrl+S and Ctrl+Enter save, Escape cancels. This runs after
        /// InitializeComponent because it references the buttons.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding buttonSaveCommand = new CommandBinding(CommandSave, ButtonSave_Click);
            this.CommandBindings.Add(buttonSaveCommand);
            ButtonSave.Command = CommandSave;

            CommandBinding buttonCancelCommand = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(buttonCancelCommand);
            ButtonCancel.Command = CommandCancel;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }
        #endregion Keyboard Commands
    }
}
