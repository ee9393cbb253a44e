/*
 * A dialog for editing the quantity of an article on a shipment position. The caller constructs it
 * with the shared DataCollection, then calls AugmentForm to pass in the position, the article and
 * the charged amount. AugmentForm also presets the numeric field to that amount and caps it there.
 * Saving by button, Ctrl+S or Ctrl+Enter copies the field into ChargedAmount, sets Saved and
 * closes the window. Cancelling by button or Escape closes it with Saved left false. Handler
 * exceptions are logged rather than rethrown.
 */
using System;
using System.Windows;
using System.Windows.Input;
using IxriNo.Visuals.Buttons;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for TransportShipmentArticleQuantityHandler.xaml
    /// </summary>
    public partial class TransportShipmentArticleQuantityHandler : Window
    {
        #region Constructor

        /// <summary>
        /// All setup happens in Initialize. The form still needs AugmentForm before it is shown, so
        /// that the quantity field gets its starting value and cap.
        /// </summary>
        public TransportShipmentArticleQuantityHandler(DataCollection dataCollection)
        {
            Initialize(dataCollection);
        }

        #endregion

        #region Private variables

        private DataCollection _dataCollection;
        private ControlTranslator _controlTranslator;
        /// <summary>
        /// Becomes true only after Save succeeds. Cancel, Escape or closing the window leaves it
        /// false, so callers should check Saved before using ChargedAmount.
        /// </summary>
        private bool _saved;

        #endregion

        #region Public variables

        public bool Saved => _saved;

        #endregion

        #region Commands

        /// <summary>
        /// Field initializers run before the constructor body, so both commands exist when
        /// HandleCommandBindings runs from Initialize.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();

        #endregion

        #region Public methods

        /// <summary>
        /// Routing the buttons through commands lets the same handlers serve both mouse clicks and
        /// the key gestures registered below.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding cbSave = new CommandBinding(CommandSave, ButtonSave_Click);
            CommandBindings.Add(cbSave);
            ButtonSave.Command = CommandSave;

            CommandBinding cbCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(cbCancel);
            ButtonCancel.Command = CommandCancel;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        #endregion

        #region Private methods

        private void Initialize(DataCollection dataCollection)
        {
            // InitializeComponent must come first, because the following lines use named controls
            // created from the XAML.
            InitializeComponent();
            _dataCollection = dataCollection;
            _controlTranslator = ControlTranslator.Instance(dataCollection);
            // The field's precision comes from the shared settings rather than being fixed in this
            // form.
            NumericUpDownMassArticleQuantity.Decimals = _dataCollection.IxriNoSettings.DefaultDecimals;
            TranslateControls();
            HandleCommandBindings();
        }

        private void TranslateControls()
        {
            Title = _controlTranslator.TranslateCode("TransportShipmentArticleSelectHandler");

            _controlTranslator.TranslateLabel(MassArticleLabel, "FormQuantity");

            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        /// <summary>
        /// Stores its arguments as given. Presetting the field to the charged amount and capping it
        /// there means the user can keep or lower the quantity but not raise it.
        /// </summary>
        public void AugmentForm(Position sourcePosition, ArticleSummary article, decimal chargedAmount)
        {
            SourcePosition = sourcePosition;
            SummaryArticle = article;
            ChargedAmount = chargedAmount;
            NumericUpDownMassArticleQuantity.Value = chargedAmount;
            // MaxValue takes a decimal, so the cap is the full charged amount: with 7.5 charged,
            // the cap is 7.5 and the Value set on the line above is kept.
            NumericUpDownMassArticleQuantity.MaxValue = chargedAmount;
        }

        public Position SourcePosition { get; set; }

        public ArticleSummary SummaryArticle { get; set; }
        public decimal ChargedAmount { get; set; }

        /// <summary>
        /// Only ChargedAmount is overwritten. For example, with 10 charged and 4 entered,
        /// ChargedAmount becomes 4, while SourcePosition and SummaryArticle keep the values passed
        /// in.
        /// </summary>
        private void Save()
        {
            ChargedAmount = NumericUpDownMassArticleQuantity.Value;
        }

        /// <summary>
        /// If Save throws, the exception is logged, _saved stays false and the window stays open.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Save();
                _saved = true;
                Close();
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

        #endregion

        #region EventCalls

        /// <summary>
        /// Stops the splash screen through the factory and brings this window to the front once it
        /// has loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();
                Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        /// <summary>
        /// After closing, focus goes back to the owner window if one was set.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                Owner?.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion
    }
}
