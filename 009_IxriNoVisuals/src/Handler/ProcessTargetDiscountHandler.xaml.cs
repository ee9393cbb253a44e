using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using Process = IxriNo.DataWarehouse.Models.Storable.Process;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Eine Klasse zur Bearbeitung der Auftragspositionen
    /// </summary>
    public partial class ProcessTargetDiscountHandler : Window
    {
        #region Fields (2)

        /// <summary>
        /// Source of configuration, translations and the current user's rights for the discount
        /// checks.
        /// </summary>
        private readonly DataCollection _dataCollection;

        /// <summary>
        /// Set only after a successful Save, so Window_Closing does not ask to save a second time.
        /// </summary>
        private bool _saved;

        private bool _isInitialized;

        /// <summary>
        /// Built anew on every Save attempt; Save writes the discounts back from it.
        /// </summary>
        private List<PositionDiscountCalculationHelper> _helpers;

        /// <summary>
        /// For warranty orders, the user-rights cap, the non-discountable price rule and the
        /// confirmation prompt do not apply.
        /// </summary>
        private readonly bool _isWarrantyDiscount;

        #endregion


        #region Constructors (1)

        /// <summary>
        /// Erzeugt eine neue Instanz von <see cref="ProcessTargetDiscountHandler"/>
        /// </summary>
        /// <param name="dataCollection"></param>
        /// <param name="positions"></param>
        /// <param name="date">Datum an dem der Preis und der max. Rabatt gelten</param>
        /// <param name="customer">Kunde für die Preisbestimmung und den max. Rabatt.</param>
        /// <param name="isWarrantyDiscount">Fall, dass ein Rabatt bei Garantieaufträgen gewährt werden soll.</param>
        public ProcessTargetDiscountHandler(DataCollection dataCollection, List<Position> positions, DateTime? date, Person customer, bool isWarrantyDiscount = false)
        {
            InitializeComponent();
            Positions = positions;
            _dataCollection = dataCollection;
            Date = date;
            Customer = customer;
            _isWarrantyDiscount = isWarrantyDiscount;

            TranslateControls(dataCollection);
            HandleCommandBindings();

            // A single position shows its current discount as the starting value, while several
            // positions start with an empty field and report their count in the description.
            if (positions.Count == 1)
            {
                TextBlockDescription.Text = string.Format(dataCollection.Configuration.TranslationCollection.GetTranslation("PositionDiscountHandlerDescriptionSingle"));
                // Five decimals match the N5 validation attached to the same text box below.
                TextBoxTarget.Text = positions.First().Discount.ToString("N5");
            }
            else
            {
                TextBlockDescription.Text = string.Format(dataCollection.Configuration.TranslationCollection.GetTranslation("PositionDiscountHandlerDescriptionMultiple"), positions.Count);
            }

            // Validation is attached after the initial text is set, so the prefilled value is not
            // treated as user input.
            ValidationController.EnableTextBoxValidationDecimalN5(TextBoxTarget);

            // Marks the end of construction, so control events raised while the form is being
            // filled can be told apart from user edits.
            _isInitialized = true;
        }

        #endregion Constructors

           #region Properties (2)

        /// <summary>
        /// Speichert ob die Artikelposition gespeichert wurde
        /// </summary>
        public bool Saved
        {
            get { return _saved; }
        }

        /// <summary>
        /// Gibt den Zielrabatt an.
        /// </summary>
        public decimal TargetDiscount { get; set; }

        /// <summary>
        /// Gibt das Datum an dem der Preist / Rabatt gelten soll.
        /// </summary>
        public DateTime? Date { get; set; }

        /// <summary>
        /// Gib den Kunden für die Preis / Rabatt Bestimmung an
        /// </summary>
        public Person Customer { get; set; }

        /// <summary>
        /// Ermittelt die zu bearbeitenden Positionen
        /// </summary>
        public List<Position> Positions { get; set; }

        #endregion Properties

        #region Methods (11)

        /// <summary>
        /// Setzt die Commandbindungen
        /// </summary>
        private void HandleCommandBindings()
        {
            //save
            CommandBinding buttonSaveOkBinding = new CommandBinding(CommandSave, ButtonSave_Click);
            CommandBindings.Add(buttonSaveOkBinding);

            ButtonSave.Command = CommandSave;

            //close
            CommandBinding buttonCloseBinding = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(buttonCloseBinding);

            ButtonCancel.Command = CommandCancel;

            //Keyboard Shortcuts
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            // Ctrl+S and Ctrl+Enter both save, and Escape cancels.
            Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Methode, welche die Controls in der aktuellen Sprache zuweist.
        /// </summary>
        /// <param name="dataCollection">Der Datencontainer.</param>
        private void TranslateControls(DataCollection dataCollection)
        {
            CultureControls.InitializeCulture(dataCollection);
            ControlTranslator translator = ControlTranslator.Instance(dataCollection);

            ImageInfo.ToolTip = translator.TranslateCode("ToolTipHelpPositionDiscountHandler");

            translator.TranslateWindow(this, "ProcessDiscountHandler");
            translator.TranslateLabel(LabelTarget, "FormDiscount");
            translator.TranslateButton(ButtonSave, "ButtonSave");
            translator.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        /// <summary>
        /// Erweitert das Formular um den vorgeschlagenen Target-Rabattsatz.
        /// </summary>
        /// <param name="predefinedDiscount">Der vorgeschlagene Rabattsatz</param>
        public void AugmentForm(decimal predefinedDiscount)
        {
            // Overrides the start value set in the constructor; it is meant to be called before
            // the dialog is shown.
            TextBoxTarget.Text = predefinedDiscount.ToString("N5");
        }

        /// <summary>
        /// Methode, welche die Nachlässe  hinsichtlich einbezogener Eintrittstermine berechnet.
        /// </summary>
        /// <param name="valueToDiscount">Der Wert der gewährt werden soll.</param>
        private void CalculateDiscount(decimal valueToDiscount)
        {
            // Starts from an empty list, so results from an earlier Save attempt never carry over.
            _helpers = new List<PositionDiscountCalculationHelper>();
            foreach (Position pos in Positions)
            {
                if (pos.PositionType == PositionType.SupplyArticle)
                {
                    CalculateDiscountForSupplyPosition(valueToDiscount, pos);
                }
                else
                {
                    // This call rebuilds the helpers of all non-supply positions, not only of
                    // pos.
                    CalculateDiscountForPositions(valueToDiscount);
                }
            }
           
            // Positions with the largest absolute discount headroom come first; the capping below
            // does not depend on this order.
            _helpers = _helpers.OrderByDescending(h => h.MaxDiscountValue).ToList();

            foreach (PositionDiscountCalculationHelper helper in _helpers)
            {
                // Caps the requested percentage per position, e.g. a target of 15 with a
                // MaxDiscount of 10 gives 10, while a MaxDiscount of 20 gives 15.
                if (helper.MaxDiscount >= valueToDiscount)
                    helper.Discount = valueToDiscount;
                else
                    helper.Discount = helper.MaxDiscount;
            }
        }

        /// <summary>
        /// Methode, welche die Nachlässe für alle enthaltenden Auftragsposition hinsichtlich einbezogener Eintrittstermine berechnet.
        /// </summary>
        /// <param name="valueToDiscount">Der Wert der gewährt werden soll.</param>
        private void CalculateDiscountForPositions(decimal valueToDiscount)
        {
            _helpers.RemoveAll(h => h.Position.PositionType != PositionType.SupplyArticle);
            // Every position is assumed to belong to the process of the first one; its client
            // selects the maximum discount and the price.
            Process process = Positions.FirstOrDefault()?.Process;
            foreach (Position pos in Positions.Where(p => p.PositionType != PositionType.SupplyArticle))
            {
                PositionDiscountCalculationHelper helper = new PositionDiscountCalculationHelper()
                {
                    Position = pos,
                    Identifier = pos.Pos.ToString(),
                    UndiscountedValue = pos.Subtotal
                };

                // By default a position may be discounted fully, i.e. 100 % of its subtotal.
                decimal maxDiscountPercentual = 100;
                decimal maxDiscountValue = pos.Subtotal;

                if (pos.ArticleSummary != null)
                {
                    // The article's maximum only applies when the discount is not a warranty
                    // discount and the user lacks the right to overwrite it; the right's code is
                    // spelled as stored.
                    if (!_isWarrantyDiscount
                        && !UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "OVERWRITE_MAIXMUMDISCOUNT"))
                    {
                        maxDiscountPercentual = pos.ArticleSummary.GetMaximumDiscount(process?.Client);
                        // Absolute headroom, e.g. a subtotal of 200 with a 15 % maximum gives 30.
                        maxDiscountValue = pos.Subtotal * (maxDiscountPercentual / 100);
                    }

                    // Warranty discounts are written straight to the position here, before the
                    // user saves.
                    if (_isWarrantyDiscount)
                    {
                        pos.Discount = valueToDiscount;
                    }
                    // Recomputed so the value also matches the default 100 % when the maximum was
                    // not applied.
                    maxDiscountValue = pos.Subtotal * (maxDiscountPercentual / 100);

                    //Kein Rabatt wenn Price.NoDiscount, es sei denn es ist einen WarantiediscountCalculation
                    if (pos.PriceGroup != null)
                    {
                        Price price = pos.ArticleSummary.GetPrice(Date, pos.CalculationBase, pos.PriceGroup, Customer, process?.Client, pos.ChargedAmount);
                        if (price != null)
                        {
                            // A price marked as not discountable forces both maximums to zero,
                            // unless this is a warranty discount.
                            if (!price.IsDiscountable && !_isWarrantyDiscount)
                            {
                                maxDiscountPercentual = 0;
                                maxDiscountValue = 0;
                            }
                        }
                    }
                }
                helper.MaxDiscount = maxDiscountPercentual;
                helper.MaxDiscountValue = maxDiscountValue;
                // Always the article's own maximum, or 100 without an article, independent of user
                // rights; Save compares against it to decide whether to ask.
                helper.OriginalMaxDiscount = pos.ArticleSummary?.GetMaximumDiscount(process?.Client) ?? 100;
                _helpers.Add(helper);
            }
        }
        
        /// <summary>
        /// Methode, welche die Nachlässe für alle Lieferavisartikel hinsichtlich einbezogener Eintrittstermine berechnet.
        /// </summary>
        /// <param name="valueToDiscount">Der Wert der gewährt werden soll.</param>
        /// <param name="pos"></param>
        private void CalculateDiscountForSupplyPosition(decimal valueToDiscount, Position pos)
        {
            // Supply article positions get no cap: 100 % of their subtotal.
            PositionDiscountCalculationHelper helper = new PositionDiscountCalculationHelper();
            {
                helper.Position = pos;
                helper.Identifier = pos.Pos.ToString();
                helper.UndiscountedValue = pos.Subtotal;
                helper.MaxDiscount = 100;
                helper.MaxDiscountValue = pos.Subtotal;
            }
            _helpers.Add(helper);

            // Applies the cap to the helpers collected so far in _helpers.
            foreach (PositionDiscountCalculationHelper calcHelper in _helpers)
            {
                if (calcHelper.MaxDiscount >= valueToDiscount)
                    calcHelper.Discount = valueToDiscount;
                else
                    calcHelper.Discount = calcHelper.MaxDiscount;
            }
        }

        /// <summary>
        /// Methode, welche nach dem Klicken des Buttons den Datensatz speichert.
        /// </summary>
        /// <param name="sender">Der Auslöser.</param>
        /// <param name="e">Die Parameter des Events.</param>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    _saved = true;
                    Close();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Methode, welche nach dem Klicken des Abbruch Buttons, den Dialog schließt
        /// </summary>
        /// <param name="sender">Der Auslöser.</param>
        /// <param name="e">Die Parameter des Events.</param>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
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

        /// <summary>
        /// Methode, welche die ProcessPosition mit den Steuerelementwerten befüllt.
        /// </summary>
        private bool Save()
        {
            // The validation popup receives this text unchanged.
            string text = string.Empty;
            bool saved = false;
            decimal newDiscount;
            // The parse uses the current culture, consistent with the N5 formatting of the field.
            if (decimal.TryParse(TextBoxTarget.Text, out newDiscount))
            {
                CalculateDiscount(newDiscount);
                // Defaults to Yes, so without an exceeded maximum, or for warranty discounts, the
                // values are written without asking.
                MessageBoxResult result = MessageBoxResult.Yes;
                if (!_isWarrantyDiscount)
                {
                    // Asks only if a discount lies above the article's own maximum, which can
                    // happen only when the user's right lifted the cap.
                    if (_helpers.Any(h => h.Discount > h.OriginalMaxDiscount))
                    {
                        result = PopupControls.YesNoDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionMaximumDiscountExceeded"),
                            _dataCollection.Configuration.TranslationCollection
                                .GetTranslation("QuestionMaximumDiscountExceededHeadline"), MessageBoxResult.None);
                    }
                }

                // Answering No leaves every position untouched and keeps the dialog open.
                if (result == MessageBoxResult.Yes)
                {
                    foreach (PositionDiscountCalculationHelper helper in _helpers)
                    {
                        helper.Position.Discount = helper.Discount;
                        // Only positions that already exist in storage are flagged as changed; new
                        // ones are saved as a whole anyway.
                        if (helper.Position.IsStored)
                        {
                            helper.Position.HasChanged = true;
                        }
                    }
                    saved = true;
                }
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, text);
            }
            return saved;
        }

        /// <summary>
        /// Methode, welche nach dem Laden des Fensters aufgerufen wird.
        /// </summary>
        /// <param name="sender">Der Auslöser.</param>
        /// <param name="e">Die Parameter des Events.</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // A splash screen shown while opening is ended once the dialog is visible.
                SplashScreenFactory.StopSplashScreen();
                Activate();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Methode, welche nach dem Schließen des Fensters aufgerufen wird.
        /// </summary>
        /// <param name="sender">Der Auslöser.</param>
        /// <param name="e">Die Parameter des Events.</param>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Gives focus back to the calling window, which a modal dialog would otherwise
                // leave in the background.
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

        /// <summary>
        /// Methode, welche während des Schließen des Fensters aufgerufen wird.
        /// </summary>
        /// <param name="sender">Der Auslöser.</param>
        /// <param name="e">Die Parameter des Events.</param>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Asks only if saving is possible, the user wants the question, and nothing has
                // been saved yet.
                if ((ButtonSave.IsEnabled) && (DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing) && !_saved)
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"), MessageBoxResult.None);
                    if (result == MessageBoxResult.Yes)
                    {
                        if (Save())
                        {
                            _saved = true;
                        }
                        else
                        {
                            // A failed save, such as an unparsable value, keeps the window open
                            // instead of discarding the input.
                            e.Cancel = true;
                        }
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        // Cancel keeps the dialog open; No closes it without saving.
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
        #endregion Methods

        #region Commands

        /// <summary>
        /// Löst den Befehl zum Schließen des Dialogs aus
        /// </summary>
        public RoutedCommand CommandCancel = new RoutedCommand();

        /// <summary>
        /// Löst den Befehl zum Speichern der angezeigten Daten aus
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();

        #endregion
    }
}
