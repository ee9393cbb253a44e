/*
 * Lets the user type a barcode or generate one from a selected number pattern, and writes the
 * result back to an article summary or a warehouse storage place. Initialize must run before
 * anything else: it keeps the owner window and data collection, wires both routed commands to
 * their buttons, translates the label, applies restriction checks and lists the patterns of the
 * requested type. Generating a barcode advances the chosen pattern's in-memory counter and sets a
 * flag. Save copies text and selection into the target and persists the counter only when that
 * flag is set, while lookup only reports whether the typed barcode already exists.
 */
namespace CyraRex.Resources {
    using IxriNo.DataWarehouse;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Models.Enum;
    using IxriNo.DataWarehouse.Models.Storable;
    using IxriNo.Visuals.Controller;
    using IxriNo.Visuals.Resources;
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Threading;

    public partial class BarcodeUserControl : UserControl
    {
        Window _owner;
        DataCollection _dataCollection;
        /// <summary>
        /// The pattern last used by GenerateGenericNumber_Executed; Save persists its counter,
        /// which can differ from whatever the combo box shows by then.
        /// </summary>
        GenericNumber _genericNumber;
        /// <summary>
        /// Set only after a generation completes without an exception and not cleared afterwards,
        /// so each later Save call stores the counter again.
        /// </summary>
        bool _genericNumberHasChanged;

        /// <summary>
        /// Binding each command on this control routes it to its handler, and assigning it to the
        /// button lets the button raise it; Initialize calls this once.
        /// </summary>
        public void HandleCommandBindings()
        {
            var generateBinding = new CommandBinding(CommandGenerateGenericNumber, GenerateGenericNumber_Executed);
            CommandBindings.Add(generateBinding);
            ButtonGenerateGenericNumber.Command = CommandGenerateGenericNumber;

            var lookUpBinding = new CommandBinding(CommandLookUpGenericNumber, LookUpGenericNumber_Executed);
            CommandBindings.Add(lookUpBinding);
            ButtonLookUpGenericNumber.Command = CommandLookUpGenericNumber;
        }

        /// <summary>
        /// Instance fields, so every control gets its own commands and one control's bindings never
        /// answer another control's buttons.
        /// </summary>
        public RoutedCommand CommandGenerateGenericNumber = new RoutedCommand();
        public RoutedCommand CommandLookUpGenericNumber = new RoutedCommand();

        public BarcodeUserControl()
        {
            InitializeComponent();
        }

        public void Initialize(Window owner, DataCollection dataCollection, GenericNumberType genericNumberType)
        {
            _owner = owner;
            _dataCollection = dataCollection;

            HandleCommandBindings();
            Translate(dataCollection);
            EnableRestrictionChecks();

            // ToList takes a snapshot, so patterns added to the collection after Initialize never
            // appear in the combo box; each listed pattern is reset first.
            var genericNumbers = dataCollection.GenericNumbers.Where(gn => gn.Type == genericNumberType).ToList();
            genericNumbers.ForEach(n => n.Reset());
            ComboBoxGenericNumbers.ItemsSource = genericNumbers;
            ComboBoxGenericNumbers.DisplayMemberPath = "Pattern";
        }

        public void EnableReadOnlyForm(bool isReadOnly)
        {
            TextBoxBarcode.IsReadOnly = isReadOnly;
            ButtonGenerateGenericNumber.IsEnabled = !isReadOnly;
            ButtonLookUpGenericNumber.IsEnabled = !isReadOnly;
            ComboBoxGenericNumbers.IsEnabled = !isReadOnly;
            // Runs the restriction checks again after the enable flags are set.
            EnableRestrictionChecks();
        }

        void EnableRestrictionChecks()
        {
            // All five controls share the ArticleSummary owner type and the "Barcode" field name,
            // even when the control later saves to a storage place.
            RestrictionController.EnableRestrictionChecks(LabelBarcode, OwnerType.ArticleSummary, "Barcode");
            RestrictionController.EnableRestrictionChecks(TextBoxBarcode, OwnerType.ArticleSummary, "Barcode");
            RestrictionController.EnableRestrictionChecks(ComboBoxGenericNumbers, OwnerType.ArticleSummary, "Barcode");
            RestrictionController.EnableRestrictionChecks(ButtonGenerateGenericNumber, OwnerType.ArticleSummary, "Barcode");
            RestrictionController.EnableRestrictionChecks(ButtonLookUpGenericNumber, OwnerType.ArticleSummary, "Barcode");
        }
        
        private void Translate(DataCollection dataCollection)
        {
            ControlTranslator.Instance(dataCollection).TranslateLabel(LabelBarcode, "FormAdditionalBarcode");
        }

        #region Events
        private void GenerateGenericNumber_Executed(object sender, RoutedEventArgs e)
        {
            // With no pattern selected the command does nothing and the counter stays untouched.
            if (ComboBoxGenericNumbers.SelectedItem != null)
            {
                SplashScreenFactory.ShowSplashScreen();
                SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageGetNumber"));
                try
                {
                    _genericNumber = ComboBoxGenericNumbers.SelectedItem as GenericNumber;
                    var gnCounter = _genericNumber.Counter;
                    // Builds the candidate from the current counter; for example, with counter 41
                    // an unused candidate is shown and the counter becomes 42.
                    TextBoxBarcode.Text = PatternConverter.ConvertPattern(_dataCollection.Configuration, _genericNumber.Pattern, _genericNumber.Counter);
                    var exists = PatternConverter.BarcodeExists(_dataCollection.Configuration, _dataCollection.Client, TextBoxBarcode.Text);
                    if (exists)
                    {
                        // When the candidate is taken, the converter searches onward and reports
                        // the counter it reached through the ref argument, which is then written
                        // back to the pattern.
                        TextBoxBarcode.Text = PatternConverter.GetNextArticleBarcode(_dataCollection.Configuration, _dataCollection.Client, _genericNumber.Pattern, ref gnCounter);
                        _genericNumber.Counter = gnCounter;
                    }
                    else
                        _genericNumber.Counter += 1;

                    // Skipped if any step above throws; the exception is only logged and the
                    // splash screen is stopped in finally either way.
                    _genericNumberHasChanged = true;
                }
                catch (Exception exception)
                {
                    exception.Log();
                }
                finally
                {
                    SplashScreenFactory.StopSplashScreen();
                }
            }
        }

        private void LookUpGenericNumber_Executed(object sender, RoutedEventArgs e)
        {
            // An empty text box makes lookup a no-op.
            if (!string.IsNullOrEmpty(TextBoxBarcode.Text))
            {
                SplashScreenFactory.ShowSplashScreen();
                SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
                try
                {
                    var exists = PatternConverter.BarcodeExists(_dataCollection.Configuration, _dataCollection.Client, TextBoxBarcode.Text);

                    // The splash screen is closed before either dialogue opens; the finally block
                    // stops it again for the path where the check throws.
                    SplashScreenFactory.StopSplashScreen();

                    if (exists)
                        PopupControls.OkDialogue(_owner, _dataCollection.Configuration,
                             _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleBarcodeExists"),
                             _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineArticleBarcodeExists"));
                    else
                        PopupControls.OkDialogue(_owner, _dataCollection.Configuration,
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleBarcodeNotExists"),
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineArticleBarcodeNotExists"));
                }
                catch (Exception exception)
                {
                    exception.Log();
                }
                finally
                {
                    SplashScreenFactory.StopSplashScreen();
                }
            }
        }
        #endregion
        
        /// <summary>
        /// Needs Initialize first because it reads the data collection.
        /// </summary>
        public void AugmentForm(string barcode, string genericNumberHashcode, GenericNumber genericNumber)
        {
            TextBoxBarcode.Text = barcode;
            // A non-empty hash code replaces the passed pattern with the one looked up in the
            // collection.
            if (!string.IsNullOrEmpty(genericNumberHashcode))
                genericNumber = _dataCollection.GenericNumbers[genericNumberHashcode];

            // Selection changes only if the pattern is among the items listed by Initialize, so a
            // pattern of another type leaves the selection as it was.
            if (genericNumber != null && ComboBoxGenericNumbers.Items.Contains(genericNumber))
                ComboBoxGenericNumbers.SelectedItem = genericNumber;
        }

        /// <summary>
        /// The stored pattern reference comes from the current selection, while the counter written
        /// is that of the pattern last used for generation.
        /// </summary>
        public void Save(ArticleSummary summary)
        {
            summary.Barcode = TextBoxBarcode.Text;
            summary.ArticleBarcodeGenericNumber = ComboBoxGenericNumbers.SelectedItem as GenericNumber;
            if (_genericNumber != null && _genericNumberHasChanged)
            {
                // Copying Counter into DbCounter and marking the pattern changed lets the storing
                // processor write the advanced counter.
                _genericNumber.DbCounter = _genericNumber.Counter;
                _genericNumber.HasChanged = true;
                StoringProcessor.HandleStorable(_genericNumber);
            }
        }

        /// <summary>
        /// Same flow as the ArticleSummary overload, but writing to the storage place's own barcode
        /// fields.
        /// </summary>
        public void Save(WarehouseStoragePlace wsp)
        {
            wsp.Barcode = TextBoxBarcode.Text;
            wsp.BarcodeGenericNumber = ComboBoxGenericNumbers.SelectedItem as GenericNumber;
            if (_genericNumber != null && _genericNumberHasChanged)
            {
                // As in the ArticleSummary overload, DbCounter takes the in-memory counter so the
                // stored pattern continues after the number just handed out.
                _genericNumber.DbCounter = _genericNumber.Counter;
                _genericNumber.HasChanged = true;
                StoringProcessor.HandleStorable(_genericNumber);
            }
        }
    }
}
