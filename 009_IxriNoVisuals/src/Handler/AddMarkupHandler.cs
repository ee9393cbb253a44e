/*
 * A WPF dialog that asks for a markup name and a non-negative percentage for a given list of
 * positions, and shows a live money preview of that percentage. The constructor sets up the window
 * first: translation, input validation and command bindings. It then shows the positions in the
 * grid, sets the percentage to "0" and runs the preview calculation once. Saving through the
 * button, Ctrl+S or Ctrl+Return validates the form and copies the inputs into Text and Value.
 * After a valid save it sets Saved and closes; otherwise it shows a popup listing the errors. The
 * caller reads Saved, Text and Value after the window closes.
 */
#pragma warning disable CS1591
#pragma warning disable CS0108

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Controls;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Handler
{
    public partial class AddMarkupHandler : Window
    {
        #region Fields

        private DataCollection _dataCollection;
        /// <summary>
        /// Stays false unless a save passes validation, so closing through Cancel, Escape or the
        /// window frame leaves it false.
        /// </summary>
        private bool _saved;
        private ControlTranslator _controlTranslator;
        /// <summary>
        /// Kept for the preview in TextBoxValue_KeyUp, which sums over these positions on every key
        /// release.
        /// </summary>
        private List<Position> _positions;

        #endregion

        #region Properties
        public bool Saved { get { return _saved; } }

        public string Text { get; set; }
        /// <summary>
        /// Set only by Save from the percentage text box, so it holds the percentage as typed (for
        /// example 10 for ten percent), not a fraction.
        /// </summary>
        public decimal Value { get; set; }

        #endregion

        #region Commands

        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();

        #endregion

        #region Constructors

        public AddMarkupHandler(DataCollection dataCollection, List<Position> positions)
        {
            Initialize(dataCollection);

            // The grid and the preview share this same list instance.
            this.DataGridArticles.ItemsSource = positions;
            // Must be assigned before the preview call below, because that call sums over this
            // field.
            _positions = positions;
            DataGridControls.RenderDataGridColumns(this.DataGridArticles, dataCollection.Configuration.MarkupPositionColumns, true, 0);

            this.TextBoxValue.Text = "0";
            // Computes the starting preview; the handler ignores its arguments, so passing nulls
            // is fine.
            this.TextBoxValue_KeyUp(null, null);

        }

        #endregion
        #region Methods

        #region Initialization

        /// <summary>
        /// Binds both commands to their handlers and buttons, then adds keyboard shortcuts: Ctrl+S
        /// and Ctrl+Return save, Escape cancels.
        /// </summary>
        public void HandleCommandBindings()
        {
            // Create a CommandBinding for the new functionality
            CommandBinding commandBindingSave = new CommandBinding(
                CommandSave,
                new ExecutedRoutedEventHandler(ButtonSave_Click));

            // Register the command binding with the Window
            this.CommandBindings.Add(commandBindingSave);

            // Tie the execution of the command to a button
            ButtonSave.Command = CommandSave;

            CommandBinding commandBindingCancel = new CommandBinding(
                CommandCancel,
                new ExecutedRoutedEventHandler(ButtonCancel_Click));

            // Register the command binding with the Window
            this.CommandBindings.Add(commandBindingCancel);

            // Tie the execution of the command to a button
            ButtonCancel.Command = CommandCancel;

            // Handle the key gestures
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void Initialize(DataCollection dataCollection)
        {
            // Must run first, because the named controls used by the following steps exist only
            // after it.
            InitializeComponent();
            _dataCollection = dataCollection;
            CultureControls.InitializeCulture(dataCollection);
            _controlTranslator = ControlTranslator.Instance(dataCollection);
            TranslateControls();
            ValidationController.EnableTextBoxValidationPositiveDecimal(TextBoxValue);

            HandleCommandBindings();
        }

        private void TranslateControls()
        {
            _controlTranslator.TranslateWindow(this, "TitleAddMarkupHandler");
            _controlTranslator.TranslateLabel(this.LabelInternalName, "FormName");
            _controlTranslator.TranslateLabel(this.LabelPercentage, "FormPercentage");

            _controlTranslator.TranslateButton(this.ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(this.ButtonCancel, "ButtonCancel");
        }

        #endregion

        #region Form Handling

        /// <summary>
        /// Checks every field instead of stopping at the first failure, so the message gathers one
        /// translated line per invalid field.
        /// </summary>
        private bool FormIsValid(ref string errorMessage)
        {
            bool valid = true;
            StringBuilder errorMessageBuilder = new StringBuilder();

            if (string.IsNullOrEmpty(this.TextBoxName.Text))
            {
                valid = false;
                errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
            }

            decimal percentage = 0;
            // The empty check short-circuits before parsing; zero passes, but negative or
            // unparsable text fails.
            if (string.IsNullOrEmpty(this.TextBoxValue.Text) || !decimal.TryParse(this.TextBoxValue.Text, out percentage)|| percentage < 0)
            {
                valid = false;
                errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidPercentage"));
            }

            errorMessage = errorMessageBuilder.ToString();
            return valid;
        }

        #endregion

        #endregion

        #region EventHandlers

        #region Buttons

        /// <summary>
        /// The window closes only after a successful save; on failure Save has already shown the
        /// errors and the dialog stays open.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if(Save())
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

        private bool Save()
        {
            bool result = false;
            string errorMessage = string.Empty;
            if (FormIsValid(ref errorMessage))
            {
                Text = this.TextBoxName.Text;
                // Reaching this line means FormIsValid has already parsed this text as a
                // non-negative decimal.
                Value = TextBoxValue.Text.ToDecimal();
                result = true;
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }
            return result;
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion



        #region Commands

        /// <summary>
        /// Saves like the Save button but keeps the window open.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if(Save())
                {
                    _saved = true;
                }
          
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }



        #endregion
        #endregion

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen(true);
                this.Activate();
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
                // Gives focus back to the owner window, if there is one, once this dialog has
                // gone.
                if (this.Owner != null)
                {
                    this.Owner.Activate();
                }

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void TextBoxValue_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // The total is the sum of quantity times discounted unit price; for example, 2 at
                // 50 plus 1 at 100 gives 200.
                var total = _positions.Sum(p => p.MarkedForInvoiceAmount * p.SinglePriceDiscounted);

                // With a total of 200 and an input of 10, this gives 200 × 0.10 = 20, shown with
                // two decimals as "20.00". Any exception leaves the previous preview unchanged.
                this.TextBoxMonetaryValue.Text = (total * (TextBoxValue.Text.ToDecimal() / 100)).ToString("N2");

            }
            catch (Exception)
            {
            }
        }
    }
}
