/*
 * Edits the identification data of a single article instance or of an article summary: article
 * number, serial number, barcode (through a child control), scan codes, owning and current client,
 * and default warehouse storage place. Initialize must run first, because it creates the working
 * scan-code list, wires the commands, fills the client and storage-place lists and applies
 * restriction checks. One AugmentForm overload then loads the object into the controls and records
 * whether an article or a summary is being edited. Scan codes are changed only in the working
 * list, through dialog-driven commands, until the matching Save copies them to the object and
 * syncs the data collection's global scan-code list. IsValid checks only article data, appends
 * translated errors to the caller's builder and may fetch a new article number as a side effect.
 */
using CyraRex.Buttons;
using CyraRex.Handler;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Resources;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for ArticleHandlerIdentificationUserControl.xaml
    /// </summary>
    public partial class ArticleHandlerIdentificationUserControl : UserControl
    {
        #region Private Fields

        /// <summary>
        /// Window used as owner for every dialog and popup this control opens.
        /// </summary>
        private Window _owner;
        private DataCollection _dataCollection;
        /// <summary>
        /// Article type chosen in Initialize. It decides which sections are shown, which number
        /// source is used and which validation rules IsValid applies.
        /// </summary>
        private ArticleType _type;
        /// <summary>
        /// Set by AugmentForm(ArticleSummary). When non-null, new scan codes are owned by the
        /// summary and the client rows are hidden.
        /// </summary>
        private ArticleSummary _summary;
        /// <summary>
        /// Set by AugmentForm(ArticleInstance). Only when this is non-null does IsValid check
        /// anything, and it keeps the barcode child read-only.
        /// </summary>
        private ArticleInstance _article;
        /// <summary>
        /// Working copy of the scan codes shown in the grid. The commands edit only this list; Save
        /// writes it back to the article or summary.
        /// </summary>
        private ObservableCollection<ScanCode> _scanCodes;
        private bool _isInitialized;
        /// <summary>
        /// Number source fetched when an article number is generated; exposed through GenericNumber
        /// for the caller.
        /// </summary>
        private GenericNumber _genericNumber;
        /// <summary>
        /// Read by IsValid to pick the expected count of existing article numbers: 0 when editing
        /// an existing article, 1 otherwise.
        /// </summary>
        private EditMode _editMode;

        #endregion //Private Fields

        #region Public Properties

        /// <summary>
        /// The generic number for a new article number.
        /// </summary>
        public GenericNumber GenericNumber
        {
            get { return _genericNumber; }
        }

        #endregion //Public Properties

        #region Commands

        /// <summary>
        /// These three commands are bound in Initialize. The three private scan-code commands below
        /// are bound in HandleCommandBindings together with their CanExecute handlers.
        /// </summary>
        public RoutedCommand CommandNewDefaultWarehouseStoragePlace = new RoutedCommand();
        public RoutedCommand CommandResetClient = new RoutedCommand();
        public RoutedCommand CommandResetCurrentClient = new RoutedCommand();
        RoutedCommand CommandNewScanCode = new RoutedCommand();
        RoutedCommand CommandEditScanCode = new RoutedCommand();
        RoutedCommand CommandRemoveScanCode = new RoutedCommand();
        #endregion //Commands

        #region Constructor

        /// <summary>
        /// Creates a new instance of the <see cref="ArticleHandlerIdentificationUserControl"/> class.
        /// </summary>
        public ArticleHandlerIdentificationUserControl()
        {
            InitializeComponent();
        }

        #endregion //Constructor

        #region Public Methods

        /// <summary>
        /// Initializes all variables and user controls to use the user control in Ixrino.
        /// </summary>
        /// <param name="owner">The owner of the window.</param>
        /// <param name="dataCollection">The main data collection.</param>
        /// <param name="type">The article type of the article or summary.</param>
        /// <param name="editMode">The edit mode of the form.</param>
        /// <param name="setNumberIsGeneratedText">Should the text box indicate, that the number is generated while saving.</param>
        public void Initialize(Window owner, DataCollection dataCollection, ArticleType type, EditMode editMode, bool setNumberIsGeneratedText = false)
        {
            // Must run before either AugmentForm overload, since those clear and fill _scanCodes,
            // which is created here.
            _owner = owner;
            _dataCollection = dataCollection;
            _type = type;
            _editMode = editMode;
            _scanCodes = new ObservableCollection<ScanCode>();

            // The barcode child gets its own initialization with the article-barcode number type;
            // its state is loaded later by AugmentForm and written back by Save(ArticleSummary).
            ArticleHandlerBarcodeUserControl.Initialize(owner, dataCollection, GenericNumberType.ArticleBarcode);

            // Translate may put the translated 'number will be generated' notice into the article
            // number box. AugmentForm overwrites it only when the article already has a number.
            Translate(dataCollection, setNumberIsGeneratedText);
            HandleCommandBindings();

            // The storage-place button is enabled only when the current user holds the CREATE
            // right on WAREHOUSESTORAGEPLACE. The two reset commands have no CanExecute handler,
            // so WPF treats them as executable.
            CommandBindings.Add(new CommandBinding(CommandNewDefaultWarehouseStoragePlace, ButtonNewDefaultWarehouseStoragePlace_Click, (s, e) => CheckRights(e, "WAREHOUSESTORAGEPLACE", "CREATE")));
            ButtonNewDefaultWarehouseStoragePlace.Command = CommandNewDefaultWarehouseStoragePlace;
            CommandBindings.Add(new CommandBinding(CommandResetClient, CommandResetClient_Executed));
            ButtonResetClient.Command = CommandResetClient;
            CommandBindings.Add(new CommandBinding(CommandResetCurrentClient, CommandResetCurrentClient_Executed));
            ButtonResetCurrentClient.Command = CommandResetCurrentClient;

            // Fills the combo boxes before any AugmentForm call, so that selecting the object's
            // client or storage place there can match an item in the list.
            RenderWarehouseStoragePlaces();
            RenderClients();

            InitializeDataGridScanCodes();

            _isInitialized = true;

            // Restrictions and required-field markers are applied last, after every control has
            // its command, source and visibility set.
            EnableRestrictionChecks();
            SetRequiredFieldLabels();
        }

        private void InitializeDataGridScanCodes()
        {
            // Columns are cleared first so that rebuilding them from the configured scan-code
            // columns never appends a second set.
            DataGridScanCodes.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridScanCodes, _dataCollection.Configuration.ArticleScanCodeColumns, true);
        }

        private void CheckRights(CanExecuteRoutedEventArgs e, string userRightsContainerValue, string userRightsValue)
        {
            // Compares the current user's combined rights bitmask with the named container and
            // right. WPF then enables or disables the bound button from e.CanExecute.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, userRightsContainerValue, userRightsValue);
        }

        private void EnableRestrictionChecks()
        {
            // Each label and its input controls are registered under the same ArticleInstance
            // property name, so a restriction on that property covers the whole row. This runs
            // again at the end of EnableReadOnlyForm, after that method has set IsEnabled on the
            // same controls.
            RestrictionController.EnableRestrictionChecks(LabelSerialNumber, OwnerType.ArticleInstance, "SerialNumber");
            RestrictionController.EnableRestrictionChecks(TextBoxSerialNumber, OwnerType.ArticleInstance, "SerialNumber");

            RestrictionController.EnableRestrictionChecks(ArticleNumberLabel, OwnerType.ArticleInstance, "ArticleNumber");
            RestrictionController.EnableRestrictionChecks(ArticleNumberTextBox, OwnerType.ArticleInstance, "ArticleNumber");
            RestrictionController.EnableRestrictionChecks(ImageGetArticleNumber, OwnerType.ArticleInstance, "ArticleNumber");

            RestrictionController.EnableRestrictionChecks(LabelScanCode, OwnerType.ArticleInstance, "ScanCode");
            RestrictionController.EnableRestrictionChecks(DataGridScanCodes, OwnerType.ArticleInstance, "ScanCode");
            RestrictionController.EnableRestrictionChecks(ButtonNewScanCode, OwnerType.ArticleInstance, "ScanCode");
            RestrictionController.EnableRestrictionChecks(ButtonEditScanCode, OwnerType.ArticleInstance, "ScanCode");
            RestrictionController.EnableRestrictionChecks(ButtonRemoveScanCode, OwnerType.ArticleInstance, "ScanCode");

            RestrictionController.EnableRestrictionChecks(LabelClientOwner, OwnerType.ArticleInstance, "Client");
            RestrictionController.EnableRestrictionChecks(ComboBoxClientOwner, OwnerType.ArticleInstance, "Client");
            RestrictionController.EnableRestrictionChecks(ButtonResetClient, OwnerType.ArticleInstance, "Client");

            RestrictionController.EnableRestrictionChecks(LabelDefaultWarehouseStoragePlace, OwnerType.ArticleInstance, "DefaultWarehouseStoragePlace");
            RestrictionController.EnableRestrictionChecks(ComboBoxDefaultWarehouseStoragePlace, OwnerType.ArticleInstance, "DefaultWarehouseStoragePlace");
            RestrictionController.EnableRestrictionChecks(ButtonNewDefaultWarehouseStoragePlace, OwnerType.ArticleInstance, "DefaultWarehouseStoragePlace");

            RestrictionController.EnableRestrictionChecks(ArticleHandlerBarcodeUserControl, OwnerType.ArticleInstance, "Barcode");
        }

        private void SetRequiredFieldLabels()
        {
            // Only the default storage place label is marked as a required field; IsValid enforces
            // it for the types listed there.
            RequiredFieldValidationController.SetLabelRequiredField(LabelDefaultWarehouseStoragePlace, OwnerType.ArticleInstance, "DefaultWarehouseStoragePlace");
        }

        /// <summary>
        /// Gets whether the control is readonly or not.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Enables all input fields to support viewing mode. The fields don't accept any input for editing an object.
        /// </summary>
        /// <param name="isReadOnly">Should the control be readonly or not.</param>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            // The flag is also read by the scan-code CanExecute handlers, so read-only mode
            // disables new, edit and remove as well.
            IsReadOnly = isReadOnly;

            TextBoxSerialNumber.IsReadOnly = isReadOnly;

            // With an article attached, the barcode child stays read-only whatever isReadOnly is,
            // matching AugmentForm(ArticleInstance).
            if(_article != null)
            {
                ArticleHandlerBarcodeUserControl.EnableReadOnlyForm(true);
            }
            else
            {
                ArticleHandlerBarcodeUserControl.EnableReadOnlyForm(isReadOnly);
            }

            // The article number box is only ever disabled here. Passing false leaves its enabled
            // state as it was, while the other controls below follow isReadOnly both ways.
            if (isReadOnly == true)
            {
                ArticleNumberTextBox.IsEnabled = !isReadOnly;
            }
            ImageGetArticleNumber.IsEnabled = !isReadOnly;

            ComboBoxDefaultWarehouseStoragePlace.IsEnabled = !isReadOnly;
            ButtonNewDefaultWarehouseStoragePlace.IsEnabled = !isReadOnly;

            ComboBoxCurrentClient.IsEnabled = !isReadOnly;
            ButtonResetCurrentClient.IsEnabled = !isReadOnly;
            ComboBoxClientOwner.IsEnabled = !isReadOnly;
            ButtonResetClient.IsEnabled = !isReadOnly;

            EnableRestrictionChecks();
        }

        #endregion //Public Methods

        #region Private Methods

        private void Translate(DataCollection dataCollection, bool setNumberIsGeneratedText)
        {
            // Each label, tooltip and button text is looked up by translation key in the shared
            // translator for this data collection.
            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);

            controlTranslator.TranslateLabel(ArticleNumberLabel, "FormArticleNumber");
            controlTranslator.TranslateLabel(LabelSerialNumber, "FormSerialNumber");
            controlTranslator.TranslateLabel(LabelCurrentClient, "FormCurrentClient");
            controlTranslator.TranslateLabel(LabelClientOwner, "FormClient");
            controlTranslator.TranslateLabel(LabelScanCode, "FormScanCodes");
            controlTranslator.TranslateLabel(LabelDefaultWarehouseStoragePlace, "FormDefaultWarehouseStoragePlace");
            controlTranslator.TranslateToolTipOfButton(ButtonNewDefaultWarehouseStoragePlace, "ToolTipArticleStorageNewButton");
            controlTranslator.TranslateButton(ButtonNewScanCode, "ButtonNew");
            controlTranslator.TranslateButton(ButtonEditScanCode, "ButtonEdit");
            controlTranslator.TranslateButton(ButtonRemoveScanCode, "ButtonRemove");

            // The notice is ordinary text in the box, so the empty-number checks in IsValid do not
            // see the box as empty while it is shown.
            if (setNumberIsGeneratedText == true)
            {
                ArticleNumberTextBox.Text = dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageNumberWillBeGenerated");
            }
        }

        private void HandleCommandBindings()
        {
            // Assigning the command to a button makes its enabled state follow the matching
            // CanExecute handler below.
            CommandBindings.Add(new CommandBinding(CommandNewScanCode, CommandNewScanCode_Executed, CommandNewScanCode_CanExecute));
            ButtonNewScanCode.Command = CommandNewScanCode;

            CommandBindings.Add(new CommandBinding(CommandEditScanCode, CommandEditScanCode_Executed, CommandEditScanCode_CanExecute));
            ButtonEditScanCode.Command = CommandEditScanCode;

            CommandBindings.Add(new CommandBinding(CommandRemoveScanCode, CommandRemoveScanCode_Executed, CommandRemoveScanCode_CanExecute));
            ButtonRemoveScanCode.Command = CommandRemoveScanCode;
        }

        private void CommandNewScanCode_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // A new code needs an owner taken from the attached article or summary, so the command
            // stays disabled until AugmentForm has run.
            e.CanExecute = IsReadOnly == false && (_article != null || _summary != null);
        }

        private void CommandEditScanCode_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Exactly one selected row is required. If SelectedItems is null, the ?. comparison is
            // false and the command is disabled.
            e.CanExecute = IsReadOnly == false && DataGridScanCodes.SelectedItems?.Count == 1;
        }

        private void CommandRemoveScanCode_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Any selection of one or more rows enables removal.
            e.CanExecute = IsReadOnly == false && DataGridScanCodes.SelectedItems?.Count >= 1;
        }

        private void CommandNewScanCode_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The dialog's setter writes into this captured local, and the code below reads it
                // only after the dialog reports Saved.
                string code = null;
                SimpleTextHandler handler = new SimpleTextHandler(_dataCollection.GetTranslation("WindowTitleNewScanCode"), _dataCollection.GetTranslation("FormScanCode"),
                    () =>
                    {
                        return code;
                    },
                    (string s) =>
                    {
                        code = s;
                    },
                    (s) =>
                    {
                        // The validator runs inside the dialog. It rejects an empty entry, and it
                        // rejects a code already in the working list (compared case-insensitively,
                        // so 'abc' clashes with 'ABC') or already known to the data collection.
                        if (string.IsNullOrEmpty(s))
                        {
                            PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, string.Format(_dataCollection.GetTranslation("ErrorMessageInvalidScanCode"), s), false);
                            return false;
                        }
                        else if (_scanCodes.Any(sc => string.Equals(sc.Code, s, StringComparison.InvariantCultureIgnoreCase)) || ScanCodeController.ScanCodeAlreadyExists(_dataCollection, s, null, OwnerType.ArticleInstance))
                        {
                            PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, string.Format(_dataCollection.GetTranslation("ErrorMessageScanCodeAlreadyExists"), s), false);
                            return false;
                        }
                        return true;
                    })
                {
                    Owner = _owner
                };

                handler.ShowDialog();
                if (handler.Saved == true)
                {
                    ScanCode scanCode = new ScanCode();
                    scanCode.Code = code;
                    // The owner is set from the article first and then from the summary, so if
                    // both are attached the summary wins.
                    if (_article != null)
                    {
                        scanCode.OwnerType = OwnerType.ArticleInstance;
                        scanCode.OwnerHashcode = _article.Hashcode;
                    }
                    if (_summary != null)
                    {
                        scanCode.OwnerType = OwnerType.ArticleSummary;
                        scanCode.OwnerHashcode = _summary.Hashcode;
                    }

                    // The new code lives only in the working list until Save copies it to the
                    // object and into the global list.
                    _scanCodes.Add(scanCode);
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        private void CommandEditScanCode_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Uses the single selected row, which the CanExecute rule guarantees; any other
                // selected item type is ignored.
                if (DataGridScanCodes.SelectedItem is ScanCode scanCode)
                {
                    string code = null;
                    SimpleTextHandler handler = new SimpleTextHandler(_dataCollection.GetTranslation("WindowTitleEditScanCode"), _dataCollection.GetTranslation("FormScanCode"),
                        () =>
                        {
                            // The dialog starts with the row's current code and reports the edited
                            // text back through the setter.
                            return scanCode.Code;
                        },
                        (sc) =>
                        {
                            code = sc;
                        },
                        (s) =>
                        {
                            if (string.IsNullOrEmpty(s))
                            {
                                PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, string.Format(_dataCollection.GetTranslation("ErrorMessageInvalidScanCode"), s), false);
                                return false;
                            }
                            else if (_scanCodes.Any(sc => !ReferenceEquals(sc, scanCode) && string.Equals(sc.Code, s, StringComparison.InvariantCultureIgnoreCase)) || ScanCodeController.ScanCodeAlreadyExists(_dataCollection, s, null, OwnerType.ArticleInstance))
                            {
                                PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, string.Format(_dataCollection.GetTranslation("ErrorMessageScanCodeAlreadyExists"), s), false);
                                return false;
                            }
                            return true;
                        })
                    {
                        Owner = _owner
                    };

                    handler.ShowDialog();
                    if (handler.Saved == true)
                    {
                        // The grid row's object is updated in place; nothing is written to the
                        // article or summary until Save.
                        scanCode.Code = code;
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        private void CommandRemoveScanCode_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The selection is copied to a list first, because removing items from the grid's
                // source changes SelectedItems.
                List<ScanCode> included = DataGridScanCodes.SelectedItems.OfType<ScanCode>().ToList();

                // Nothing is removed unless something is selected and the user confirms the delete
                // dialog with OK.
                if (included.Count > 0 && PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "ScanCode") == MessageBoxResult.OK)
                {
                    _scanCodes.RemoveAll(included);
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Also called directly by IsValid with null arguments, so it must not rely on sender or e.
        /// </summary>
        private void ImageGetArticleNumber_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            // The splash screen is shown before the lookup and always stopped in the finally
            // block, even when the lookup throws.
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.DelayedProgressBar);
            SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageGetNumber"));

            try
            {
                // Gets the number source for this article type and reserves the next number as the
                // box text. If that number already exists for the current client, a following
                // number from the same source replaces it.
                _genericNumber = GenericNumberAssignment.GetGenericNumber(_dataCollection.GenericNumberAssignments, _type);
                ArticleNumberTextBox.Text = _genericNumber.ReserveNumber();

                if (PatternConverter.ArticleNumberExists(_dataCollection.Configuration, _dataCollection.Client, ArticleNumberTextBox.Text))
                {
                    ArticleNumberTextBox.Text = PatternConverter.GetNextArticleNumber(_dataCollection.Configuration, _dataCollection.Client, _genericNumber);
                }

                // An article with no scan codes gets one created from the new article number,
                // owned by the attached article's hash code.
                if (_scanCodes.Count == 0)
                {
                    _scanCodes.Add(ScanCodeController.CreateScanCode(OwnerType.ArticleInstance, _article.Hashcode, ArticleNumberTextBox.Text));
                }

            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(false);
            }
        }

        /// <summary>
        /// Using the user controls for editing a single article.
        /// </summary>
        /// <param name="article">The article to edit.</param>
        public void AugmentForm(ArticleInstance article)
        {
            _article = article;

            // An empty serial or article number leaves the box's current text unchanged, for
            // example the 'will be generated' notice set in Translate.
            if (!string.IsNullOrEmpty(article.SerialNumber))
            {
                TextBoxSerialNumber.Text = article.SerialNumber;
            }

            if (!string.IsNullOrEmpty(article.ArticleNumber))
            {
                ArticleNumberTextBox.Text = article.ArticleNumber;
            }
            if (!string.IsNullOrEmpty(_article.Summary.Barcode))
            {
                ArticleHandlerBarcodeUserControl.AugmentForm(_article.Summary.Barcode, _article.Summary.ArticleBarcodeGenericNumberHashcode, _article.Summary.ArticleBarcodeGenericNumber);
            }

            // Selections only match if these objects are among the items loaded by RenderClients
            // and RenderWarehouseStoragePlaces.
            ComboBoxClientOwner.SelectedItem = article.OwningClient;
            ComboBoxCurrentClient.SelectedItem = article.CurrentClient;
            ComboBoxDefaultWarehouseStoragePlace.SelectedItem = article.DefaultWarehouseStoragePlace;

            // The working list is replaced with the article's codes and bound to the grid. From
            // here the commands edit this list, not article.ScanCodes.
            _scanCodes.Clear();
            _scanCodes.AddRange(article.ScanCodes);
            DataGridScanCodes.ItemsSource = _scanCodes;

            ArticleHandlerBarcodeUserControl.EnableReadOnlyForm(true);
        }

        /// <summary>
        /// Using the user controls for editing articles summaries.
        /// </summary>
        /// <param name="summary">The article summary to edit.</param>
        public void AugmentForm(ArticleSummary summary)
        {
            // Loads the summary's codes, barcode and storage place the same way as the article
            // overload, then hides the article number, serial and both client rows, which do not
            // apply to summaries.
            _summary = summary;

            _scanCodes.Clear();
            _scanCodes.AddRange(summary.ScanCodes);
            DataGridScanCodes.ItemsSource = _scanCodes;

            if (!string.IsNullOrEmpty(_summary.Barcode))
            {
                ArticleHandlerBarcodeUserControl.AugmentForm(_summary.Barcode, _summary.ArticleBarcodeGenericNumberHashcode, _summary.ArticleBarcodeGenericNumber);
            }

            ComboBoxDefaultWarehouseStoragePlace.SelectedItem = summary.DefaultWarehouseStoragePlace;

            GridArticleNumber.Visibility = Visibility.Collapsed;
            GridSerial.Visibility = Visibility.Collapsed;
            GridClient.Visibility = Visibility.Collapsed;
            GridCurrentClient.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Checks if all UI inputs are filled out correctly.
        /// </summary>
        /// <param name="builder">The string builder will be filled with error messages if something is invalid.</param>
        /// <param name="additionalArticlesToCheck">Additional articles, that are no in the main data collection, that should be checked, too. For example: The articles, that are in the wizard so far.</param>
        /// <returns>Are all inputs filled out correctly?</returns>
        public bool IsValid(System.Text.StringBuilder builder, List<ArticleInstance> additionalArticlesToCheck = null)
        {
            // Errors are collected, not stopped at: each failing check appends a translated
            // message and clears isValid. With no article attached, the method returns true.
            bool isValid = true;

            if (_article != null)
            {
                // Selling and consumable articles need an article number. An unsaved article with
                // an empty box gets one generated, while a stored article with an empty box is an
                // error.
                bool isEqualToArticleType = _type == ArticleType.GetType("SELLING") || _type == ArticleType.GetType("CONSUMABLE");

                if (isEqualToArticleType && string.IsNullOrEmpty(ArticleNumberTextBox.Text))
                {
                    if (_article.IsStored == false)
                    {
                        // Side effect: this fills the article number box and may add a scan code
                        // before the checks below read them.
                        ImageGetArticleNumber_MouseLeftButtonUp(null, null);
                    }
                    else
                    {
                        isValid = false;
                        builder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidArticleNumber"));
                    }
                }

                if (isEqualToArticleType && !string.IsNullOrEmpty(ArticleNumberTextBox.Text))
                {
                    List<ArticleSummary> test = _dataCollection.ArticleSummaries.ToList();
                    // expectedCount is 1 when creating and 0 when editing an existing article; the
                    // two checks below compare count against it.
                    bool isEditMode = _editMode == EditMode.EditExisting;
                    int expectedCount = 1;
                    if (isEditMode == true)
                    {
                        expectedCount = 0;
                    }
                    int count = 0;

                    if (isEditMode == false && string.Compare(_article.ArticleNumber, ArticleNumberTextBox.Text, true) != 0 && count >= expectedCount)
                    {
                        isValid = false;
                        builder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageArticleNumberExists"));
                    }
                    if (isEditMode == true && count > expectedCount)
                    {
                        isValid = false;
                        builder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageArticleNumberExists"));
                    }
                }

                // Facilities articles also need a number, but one is never generated for them
                // here.
                if (_type == ArticleType.GetType("FACILITIES") && string.IsNullOrEmpty(ArticleNumberTextBox.Text))
                {
                    isValid = false;
                    builder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidArticleNumber"));
                }

                foreach (ScanCode sc in _scanCodes)
                {
                    // Each working code is checked against the data collection with the article's
                    // own hash code passed, and each conflict appends its own formatted message
                    // line.
                    if (ScanCodeController.ScanCodeAlreadyExists(_dataCollection, sc.Code, _article?.Hashcode, null))
                    {
                        isValid = false;
                        builder.AppendFormat(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageScanCodeAlreadyExists"), sc.Code);
                        builder.AppendLine();
                    }
                }

                // The serial number is checked against the article's summary and the article
                // itself, plus any articles not yet in the data collection, such as those
                // collected by a wizard so far.
                if (ArticleController.ValidateArticleSerialNumber(_dataCollection, TextBoxSerialNumber.Text, _article.Summary, _article, additionalArticlesToCheck) == false)
                {
                    isValid = false;
                    builder.Append(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageSerialNumberAlreadyExists"));
                }

                if (_type.In(ArticleType.Consumable, ArticleType.Rental, ArticleType.Selling, ArticleType.Facilities, ArticleType.Service))
                {
                    // For these types the default storage place is a required field. The helper
                    // appends its message and clears isValid through the ref parameters.
                    RequiredFieldValidationController.ValidateRequiredField(ComboBoxDefaultWarehouseStoragePlace.SelectedItem, OwnerType.ArticleInstance, "DefaultWarehouseStoragePlace", ref builder, ref isValid);

                }
            }

            return isValid;
        }

        /// <summary>
        /// Saving the form for an article.
        /// </summary>
        /// <param name="article">The article to save.</param>
        public void Save(ArticleInstance article)
        {
            // Clearing an existing serial number in the box asks for confirmation. Yes empties it
            // on the article, while No restores the old serial to the box and the article keeps
            // it.
            if (!string.IsNullOrEmpty(article.SerialNumber) && string.IsNullOrEmpty(TextBoxSerialNumber.Text))
            {
                string title = _dataCollection.GetTranslation("ButtonSave");
                string message = _dataCollection.GetTranslation("QuestionRemoveSerialNumber");
                message = string.Format(message, article.SerialNumber);

                if (PopupControls.YesNoDialogue(_owner, _dataCollection.Configuration, message, title) == MessageBoxResult.Yes)
                {
                    article.SetEmptySerialNumber();
                }
                else
                {
                    TextBoxSerialNumber.Text = article.SerialNumber;
                }
            }
            else
            {
                // Otherwise the box text is copied as is, so an article without a serial keeps an
                // empty one.
                article.SerialNumber = TextBoxSerialNumber.Text;
            }

            article.ArticleNumber = ArticleNumberTextBox.Text;

            // Removed codes are computed before the article's list is cleared, because afterwards
            // the original list is gone.
            List<ScanCode> removed = article.ScanCodes.Where(sc => !_scanCodes.Contains(sc)).ToList();

            article.ScanCodes.Clear();
            article.ScanCodes.AddRange(_scanCodes);
            // New codes are added to the global list without duplicates, and codes dropped from
            // the article are removed from it.
            _dataCollection.ScanCodes.AddUniqueRange(article.ScanCodes);
            _dataCollection.ScanCodes.Remove(removed);


            // If a client override for the article's summary hides it for the selected owning
            // client, the owner is cleared instead of set.
            if (_dataCollection.GetArticleSummaryClientOverrides(null, article.SummaryHashcode).Any(a => a.Hide == true && a.Client == ComboBoxClientOwner.SelectedItem as Client))
            {
                article.OwningClient = null;
            }
            else
            {
                article.OwningClient = ComboBoxClientOwner.SelectedItem as Client;
            }


            // A missing selection, or one that is not a Client, stores null.
            article.CurrentClient = ComboBoxCurrentClient.SelectedItem as Client;
            article.DefaultWarehouseStoragePlace = ComboBoxDefaultWarehouseStoragePlace.SelectedItem;
        }

        /// <summary>
        /// Saving the form for an article summary.
        /// </summary>
        /// <param name="summary">The article summary to save.</param>
        public void Save(ArticleSummary summary)
        {
            // The barcode child writes its value first, then the scan codes are synced exactly as
            // in Save(ArticleInstance).
            ArticleHandlerBarcodeUserControl.Save(summary);

            List<ScanCode> removed = summary.ScanCodes.Where(sc => !_scanCodes.Contains(sc)).ToList();

            summary.ScanCodes.Clear();
            summary.ScanCodes.AddRange(_scanCodes);
            _dataCollection.ScanCodes.AddUniqueRange(summary.ScanCodes);
            _dataCollection.ScanCodes.Remove(removed);

            summary.DefaultWarehouseStoragePlace = ComboBoxDefaultWarehouseStoragePlace.SelectedItem;
        }

        /// <summary>
        /// Updates the edit mode after the user control was initialized.
        /// </summary>
        /// <param name="editMode">The edit mode of the form.</param>
        public void UpdateEditMode(EditMode editMode)
        {
            // Changes only the stored mode, which IsValid reads on its next call.
            _editMode = editMode;
        }
        #endregion //Private Methods

        #region Events

        private void ButtonNewDefaultWarehouseStoragePlace_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the storage place dialog. After a save, the list is reloaded first so the
                // new place is in the combo box's source before it is selected.
                WarehouseStoragePlaceHandler handler = new WarehouseStoragePlaceHandler(_dataCollection);
                handler.Owner = _owner;
                handler.ShowDialog();

                if (handler.Saved == true)
                {
                    RenderWarehouseStoragePlaces();
                    ComboBoxDefaultWarehouseStoragePlace.SelectedItem = handler.CurrentWarehouseStoragePlace;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandResetClient_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clearing the selection means Save stores no owning client.
                ComboBoxClientOwner.SelectedItem = null;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandResetCurrentClient_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clearing the selection means Save stores no current client.
                ComboBoxCurrentClient.SelectedItem = null;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void RenderClients()
        {
            // Summaries have no owning or current client. The current client row is also hidden
            // when the global settings turn client-specific article separation off.
            if(_summary != null)
            {
                LabelClientOwner.Visibility = Visibility.Collapsed;
                ComboBoxClientOwner.Visibility = Visibility.Collapsed;
                ButtonResetClient.Visibility = Visibility.Collapsed;
            }

            if (_summary != null || DataCollection.CurrentInstance.IxriNoSettings.ClientSpecificArticleSeparation == false)
            {
                LabelCurrentClient.Visibility = Visibility.Collapsed;
                ComboBoxCurrentClient.Visibility = Visibility.Collapsed;
                ButtonResetCurrentClient.Visibility = Visibility.Collapsed;
            }

            // Each source is reset to null before assignment so the list is rebuilt even if the
            // same collection is returned. Both lists hold the clients available to the current
            // user.
            ComboBoxClientOwner.ItemsSource = null;
            ComboBoxClientOwner.ItemsSource = ClientController.GetClientsByPersonUser(_dataCollection.CurrentUser);
            ComboBoxClientOwner.Items.Refresh();

            ComboBoxCurrentClient.ItemsSource = null;
            ComboBoxCurrentClient.ItemsSource = ClientController.GetClientsByPersonUser(_dataCollection.CurrentUser);
            ComboBoxCurrentClient.Items.Refresh();
        }

        private void RenderWarehouseStoragePlaces()
        {
            // Crew and stockless articles have no default storage place, so the whole row is
            // hidden and its list is not loaded.
            if (_type.In(ArticleType.Crew, ArticleType.Stockless))
            {
                GridDefaultWarehouseStoragePlace.Visibility = Visibility.Collapsed;
            }
            else 
            {
                GridDefaultWarehouseStoragePlace.Visibility = Visibility.Visible;
                // Resetting the source to null forces a rebuild, which lets the new-place handler
                // show an entry it has just created.
                ComboBoxDefaultWarehouseStoragePlace.ItemsSource = null;
                ComboBoxDefaultWarehouseStoragePlace.ItemsSource = _dataCollection.GetOrderedWarehouseStoragePlaces();
            }
        }

        #region DataGrid Events
       
        private void DataGridScanCodes_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Double-clicks on a scrollbar are ignored.
                var element = e.MouseDevice.DirectlyOver;
                if (element != null
                        && element is FrameworkElement
                        && (element as FrameworkElement).FindAncestor<ScrollBar>() == null)
                {
                    // A double-click inside an item edits that item, and anywhere else in the grid
                    // starts a new code. Either way the matching CanExecute rule is checked first,
                    // so read-only mode blocks both.
                    if ((element as FrameworkElement).FindAncestor<ListViewItem>() != null)
                    {
                        if (CommandEditScanCode.CanExecute(null, this) == false)
                        {
                            return;
                        }
                        if ((e.OriginalSource as UIElement).FindParent<ScrollBar>() == null)
                        {
                            CommandEditScanCode.Execute(null, null);
                        }
                    }
                    else
                    {
                        if (CommandNewScanCode.CanExecute(null, this) == false)
                        {
                            return;
                        }
                        CommandNewScanCode.Execute(null, null);
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        #endregion //DataGrid Events
        #endregion //Events
    }

}
