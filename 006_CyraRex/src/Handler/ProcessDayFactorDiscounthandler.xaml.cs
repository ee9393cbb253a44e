using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;

namespace CyraRex.Handler
{
    /// <summary>
    /// This window shows the intended daysFactor and its calculated discount.
    /// </summary>
    public partial class ProcessDayFactorDiscountHandler
    {
        #region Comamnds

        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();

        /// <summary>
        /// Handles the command binding.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding commandSave = new CommandBinding(CommandSave, ButtonSave_Click);
            CommandBindings.Add(commandSave);
            ButtonSave.Command = CommandSave;
            CommandBinding commandCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(commandCancel);
            ButtonCancel.Command = CommandCancel;
            // Ctrl+S and Ctrl+Enter both save, and Escape cancels.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        #endregion

        #region Properties and Variables

        /// <summary>
        /// Indicates if the changes are saved.
        /// </summary>
        public bool Saved => _saved;

        /// <summary>
        /// The factor of the position.
        /// </summary>
        public decimal Factor { get; set; }

        /// <summary>
        /// The positions to be processed.
        /// </summary>
        public List<Position> Positions { get; set; }

        /// <summary>
        /// The data collection.
        /// </summary>
        private DataCollection _dataCollection;

        /// <summary>
        /// Is the form saved?
        /// </summary>
        private bool _saved;

        /// <summary>
        /// Is the window initialized?
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// The day factor of the first day.
        /// </summary>
        private decimal _firstDayFactor = 1;

        private decimal _dayFactor;
        private decimal _medialDays;
        private decimal _dayFactorDiscount;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessDayFactorDiscountHandler"/> class.
        /// </summary>
        /// <param name="dataCollection">The data collection to use.</param>
        public ProcessDayFactorDiscountHandler(DataCollection dataCollection, List<Position> positions)
        {
            InitializeComponent();
            Positions = positions;
            _dataCollection = dataCollection;
            TranslateControls(dataCollection);
            HandleCommandBindings();

            _isInitialized = true;
            if (positions != null && positions.Count > 0)
            {
                if (positions.Count == 1)
                {
                    // The single-position text takes no format arguments, while the
                    // multiple-position text receives the position count.
                    TextBlockDayFactorDescription.Text = string.Format(dataCollection.Configuration.TranslationCollection.GetTranslation("PositionDiscountHandlerDescriptionSingle"));
                }
                else
                {
                    TextBlockDayFactorDescription.Text = string.Format(dataCollection.Configuration.TranslationCollection.GetTranslation("PositionDiscountHandlerDescriptionMultiple"), positions.Count);
                }

                var recordCount = 0;

                _dayFactor = 0;
                _medialDays = 0;
                _dayFactorDiscount = 0;

                // The first-day factor comes from the index 1 entry of the default rental scale.
                // It stays 1 when there is no scale or no such entry.
                _firstDayFactor = 1;
                DayFactor firstDayFactor = null;
                var rentalScale = DataCollection.CurrentInstance.GetDefaultRentalScale();
                if (rentalScale != null)
                {
                    firstDayFactor = rentalScale.DayFactors.Where(df => df.Index == 1).FirstOrDefault();
                }

                if (firstDayFactor != null)
                {
                    _firstDayFactor = firstDayFactor.Factor;
                }

                List<decimal> dayFactors = new List<decimal>();
                List<decimal> medialDays = new List<decimal>();

                foreach (var position in positions)
                {
                    recordCount++;

                    dayFactors.Add(position.DayFactor);
                    if (position.WorkingDays != null &&  position.WorkingDays.Count> 0)
                    {
                        // Only event days count toward the days; other working days are ignored.
                        medialDays.Add(position.WorkingDays.Count(wd => wd.IsEventDay));
                    }
                }
                // recordCount equals positions.Count here, so it is never zero. Positions without
                // working days add nothing to the day sum but still count in the divisor, so they
                // pull the average days toward 0.
                _dayFactor = dayFactors.Sum() / recordCount;
                _medialDays = medialDays.Sum() / recordCount;
                _dayFactorDiscount = CalculateDayFactorDiscount(_dayFactor, _firstDayFactor, _medialDays);

                TextBoxFactor.Text = _dayFactor.ToString("N5");
                TextBoxDays.Text = _medialDays.ToString("N2");
                TextBoxDayFactorDiscount.Text = _dayFactorDiscount.ToString("N5");
            }

            ValidationController.EnableTextBoxValidationPositiveDecimalN5(TextBoxFactor);
            ValidationController.EnableTextBoxValidationPositiveDecimalN5(TextBoxDayFactorDiscount);

            // Each box recalculates the other one when it loses focus, so the factor and the
            // discount stay consistent with the fixed first-day factor and days.
            TextBoxFactor.LostFocus += TextBoxFactor_LostFocus;
            TextBoxDayFactorDiscount.LostFocus += TextBoxDayFactorDiscount_LostFocus;
        }

        /// <summary>
        /// Discount in percent for each day after the first: (1 - (factor - firstDayFactor) / (days
        /// - 1)) * 100. Example: factor 3.4, first day 1, days 4 gives 2.4 / 3 = 0.8 per extra day,
        /// so the discount is 20. With days at or below 1 it returns 0.
        /// </summary>
        private static decimal CalculateDayFactorDiscount(decimal dayFactor, decimal fistDayFactor, decimal days)
        {
            decimal dayFactorDiscount = 0;

            var dayFactorDiff = dayFactor - fistDayFactor;
            var daysDiff = days - 1;
            if (daysDiff > 0)
                dayFactorDiscount = ((dayFactorDiff / daysDiff) - 1) * -100;
            return dayFactorDiscount;
        }

        /// <summary>
        /// Inverse of CalculateDayFactorDiscount: firstDayFactor + (days - 1) * (1 - discount /
        /// 100). Example: discount 20, first day 1, days 4 gives 1 + 3 * 0.8 = 3.4. With days equal
        /// to 1 it returns the first-day factor whatever the discount.
        /// </summary>
        private static decimal CalculateDayFactor(decimal dayFactorDiscount, decimal fistDayFactor, decimal days)
        {
            var daysDiff = days - 1;
            return ((dayFactorDiscount / 100 * daysDiff - daysDiff) * decimal.MinusOne) + fistDayFactor;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Calculation manually changed day factors
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBoxFactor_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // If parsing throws, the exception is only logged. _dayFactor and the discount box
                // then keep their previous values.
                _dayFactor = TextBoxFactor.Text.ToDecimal();
                _dayFactorDiscount = CalculateDayFactorDiscount(_dayFactor, _firstDayFactor, _medialDays);
                TextBoxDayFactorDiscount.Text = _dayFactorDiscount.ToString("N5");
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }
        }

        /// <summary>
        /// Calculation manually changed discount
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBoxDayFactorDiscount_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // If parsing throws, _dayFactorDiscount and the factor box keep their previous
                // values.
                _dayFactorDiscount = TextBoxDayFactorDiscount.Text.ToDecimal();
                _dayFactor = CalculateDayFactor(_dayFactorDiscount, _firstDayFactor, _medialDays);
                TextBoxFactor.Text = _dayFactor.ToString("N5");
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }
        }

        /// <summary>
        /// Translates all visible controls to the current translation set.
        /// </summary>
        /// <param name="dataCollection">The data collection to which the translation set is saved.</param>
        private void TranslateControls(DataCollection dataCollection)
        {
            CultureControls.InitializeCulture(dataCollection);
            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);

            ImageInfo.ToolTip = controlTranslator.TranslateCode("ToolTipHelpPositionDayFactorDiscountHandler");
            controlTranslator.TranslateWindow(this, "ProcessDiscountHandler");
            controlTranslator.TranslateLabel(LabelFactor, "FormFactor");
            controlTranslator.TranslateLabel(LabelDays, "FormAmountDays");
            controlTranslator.TranslateLabel(LabelDayFactorDiscount, "FormDayFactorDiscountResidualDays");
            controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        /// <summary>
        /// The typical save button is executed. 
        /// </summary>
        /// <param name="sender">The object that is calling this event.</param>
        /// <param name="e">The event arguments.</param>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    // _saved is set before Close so that Window_Closing does not ask to save
                    // again.
                    _saved = true;
                    this.Close();
                }
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }
        }

        /// <summary>
        /// The typical cancel button is pressed.
        /// </summary>
        /// <param name="sender">The object that is calling this event.</param>
        /// <param name="e">The event arguments.</param>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }
        }

        /// <summary>
        /// The change are saved.
        /// </summary>
        /// <returns>Returns true if the save was successful.</returns>
        private bool Save()
        {
            // Take over a value that is still being edited in a focused box.
            if (TextBoxFactor.IsFocused)
                TextBoxFactor_LostFocus(TextBoxFactor, null);
            else if (TextBoxDayFactorDiscount.IsFocused)
                TextBoxDayFactorDiscount_LostFocus(TextBoxDayFactorDiscount, null);

            foreach (var position in this.Positions)
            {
                // Every position receives the same averaged factor as an override, and also as its
                // purchasing price day factor. Their individual factors are not kept.
                position.DayFactorType = PositionDayFactorType.OverrideDayFactor;
                position.DayFactorOverrideValue = _dayFactor;
                position.PurchasingPriceDayFactor = _dayFactor;
                // Only stored positions are marked as changed.
                if (position.IsStored)
                    position.HasChanged = true;
            }
            return true;
        }

        /// <summary>
        /// When the window was loaded the loading splash screen is closed.
        /// </summary>
        /// <param name="sender">The object that is calling this event.</param>
        /// <param name="e">The event arguments.</param>
        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen(true, null);
                this.Activate();
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }
        }

        /// <summary>
        /// Restores the owner if it exists.
        /// </summary>
        /// <param name="sender">The object that is calling this event.</param>
        /// <param name="e">The event arguments.</param>
        void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Closing this window returns activation to its owner window.
                if (this.Owner != null)
                    this.Owner.Activate();
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }
        }

        /// <summary>
        /// If the form is about to close and there are unsaved changes,
        /// the user will be asked if to save these changes.
        /// </summary>
        /// <param name="sender">The object that is calling this event.</param>
        /// <param name="e">The event arguments.</param>
        void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // The prompt appears only while saving is possible, the user has enabled the
                // question, nothing is saved yet and positions exist.
                if (this.ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved && Positions != null)
                {
                    var dialogueResult = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    if (dialogueResult == MessageBoxResult.Yes)
                    {
                        // Choosing Yes writes the values and lets the window close. Cancel keeps
                        // it open, and No closes it without writing.
                        if (this.Save())
                            _saved = true;
                        else
                            e.Cancel = true;
                    }
                    else if (dialogueResult == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }
        }

        #endregion
    }
}
