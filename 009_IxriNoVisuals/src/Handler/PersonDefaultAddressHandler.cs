/*
 * A WPF dialog that picks a person's default address and default contact for a process type and
 * variation, and writes the choices into a PersonDefaultAddress record. Each constructor fills the
 * combo boxes with the current user's allowed process types, the process variations, and the
 * address and contact relations passed in by the caller. The edit constructor then pre-selects the
 * record's values. Save, Apply and closing the window all run the same path: IsValid, then Save,
 * which copies the selections into the record and sets its state flags. After the window closes,
 * the caller reads Saved and CurrentStorable.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using static IxriNo.DataWarehouse.Controller.ExceptionLogExtensions;

namespace IxriNo.Visuals.Handler
{
    public partial class PersonDefaultAddressHandler : Window, IStorableHandlerUserControl<PersonDefaultAddress>
    {
        #region Fields

        private DataWarehouse.DataCollection _dataCollection;
        /// <summary>
        /// The record being edited: a fresh instance in new mode, or the selected record passed to
        /// the edit constructor.
        /// </summary>
        private PersonDefaultAddress _current;
        /// <summary>
        /// Decides whether AugmentByForm stamps the creator and whether Save sets HasChanged or
        /// clears IsStored.
        /// </summary>
        private EditMode _editMode;
        private Controller.ControlTranslator _controlTranslator;
        /// <summary>
        /// Set after any successful save through Save, Apply or the close prompt. It suppresses the
        /// close prompt and is exposed through Saved.
        /// </summary>
        private bool _saved;

        #endregion

        #region Properties

        public PersonDefaultAddress CurrentStorable => _current;

        public bool Saved => _saved;

        /// <summary>
        /// Each window creates its own command instances; HandleCommandBindings attaches them to
        /// the buttons and keys.
        /// </summary>
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandShowHelp = new RoutedCommand();
        public RoutedCommand CommandSelectPath = new RoutedCommand();

        /// <summary>
        /// These defaults are replaced by the constructor arguments. Because the combo boxes bind
        /// to the caller's ObservableCollections, items added to or removed from them show up in
        /// the lists.
        /// </summary>
        private ObservableCollection<PersonAddressRelation> _personAddressRelations = new ObservableCollection<PersonAddressRelation>();
        private ObservableCollection<PersonContactRelation> _personContactRelations = new ObservableCollection<PersonContactRelation>();

        #endregion

        #region Constructor

        /// <summary>
        /// New-record mode. The collections must be assigned before Initialize, because Initialize
        /// binds the combo boxes to these fields. Apply is switched off, so CanApply reports false
        /// and Ctrl+S does nothing.
        /// </summary>
        public PersonDefaultAddressHandler(DataWarehouse.DataCollection dataCollection, ObservableCollection<PersonAddressRelation> personAddressRelations, ObservableCollection<PersonContactRelation> personContactRelations)
        {
            _personAddressRelations = personAddressRelations;
            _personContactRelations = personContactRelations;
            Initialize(dataCollection);
            _current = new PersonDefaultAddress();
            _editMode = EditMode.New;
            ButtonApply.IsEnabled = false;
        }

        /// <summary>
        /// Edit mode. AugmentForm runs after Initialize so that the combo box items exist when it
        /// checks them with Contains.
        /// </summary>
        public PersonDefaultAddressHandler(DataWarehouse.DataCollection dataCollection, ObservableCollection<PersonAddressRelation> personAddressRelations, ObservableCollection<PersonContactRelation> personContactRelations, PersonDefaultAddress selected)
        {
            _personAddressRelations = personAddressRelations;
            _personContactRelations = personContactRelations;
            Initialize(dataCollection);
            _current = selected;
            _editMode = EditMode.Edit;
            AugmentForm(selected);
        }

        #endregion

        #region Command Bindings and Gestures

        /// <summary>
        /// Ctrl+S applies and keeps the window open, Ctrl+Return saves and closes, and Escape
        /// cancels. Only Apply has a can-execute check.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding saveBinding = new CommandBinding(CommandSave, CommandSave_Executed);
            this.CommandBindings.Add(saveBinding);
            ButtonSave.Command = CommandSave;

            CommandBinding cancelBinding = new CommandBinding(CommandCancel, CommandCancel_Executed);
            this.CommandBindings.Add(cancelBinding);
            ButtonCancel.Command = CommandCancel;

            CommandBinding applyBinding = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(applyBinding);
            ButtonApply.Command = CommandApply;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Apply is allowed only while the Apply button is enabled; the new-record constructor
        /// disables it.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ButtonApply.IsEnabled;
        }
        #endregion

        #region Initialize

        public bool IsReadOnly { get; private set; }
        public object TabToOpen { get; set; }
        public object ObjectToSelect { get; set; }
        /// <summary>
        /// The notice appears only when the form is read-only and a non-empty message is given.
        /// Disabling Save also skips the close prompt in Window_Closing. The Save and Apply
        /// handlers return early on IsReadOnly, so keyboard gestures cannot save either.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;
            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Text = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }

            ButtonSave.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// The order matters. InitializeComponent must run first, because the named controls do not
        /// exist before it. The translator must exist before TranslateControls. The relation lists
        /// come from fields the constructors have already set.
        /// </summary>
        private void Initialize(DataWarehouse.DataCollection dataCollection)
        {
            this.InitializeComponent();

            _dataCollection = dataCollection;
            _controlTranslator = ControlTranslator.Instance(dataCollection);

            TranslateControls();

            ComboBoxProcessType.ItemsSource = dataCollection.CurrentUser.ProcessTypeRights.GetAllowedProcessTypes();
            ComboBoxDefaultAddress.ItemsSource = _personAddressRelations;
            ComboBoxDefaultContact.ItemsSource = _personContactRelations;
            InitializeProcessVariations();

            HandleCommandBindings();
        }

        /// <summary>
        /// Undefined is placed first, followed by every value returned by the enum collection, so
        /// it heads the variation list.
        /// </summary>
        private void InitializeProcessVariations()
        {
            List<ProcessVariation> l = new List<ProcessVariation>();
            l.Add(ProcessVariation.Undefined);
            l.AddRange(StaticTranslatableEnumCollection<ProcessVariation>.GetObjects());
            ComboBoxProcessVariation.ItemsSource = l;
        }

        /// <summary>
        /// Sets the window title, labels, tooltips and button captions from translation codes.
        /// </summary>
        private void TranslateControls()
        {
            Title = _controlTranslator.TranslateCode("PersonDefaultAddressHandler");
            _controlTranslator.TranslateLabel(LabelProcessType, "FormExportSettingsProcessType");
            _controlTranslator.TranslateLabel(LabelProcessVariation, "FormExportSettingsProcessVariation");
            _controlTranslator.TranslateLabel(LabelDefaultAddress, "FormDefaultAddress");
            _controlTranslator.TranslateLabel(LabelDefaultContact, "FormDefaultContact");
            ComboBoxProcessType.ToolTip = _controlTranslator.TranslateCode("ToolTipPersonDefaultAddressProcessType");
            ComboBoxProcessVariation.ToolTip = _controlTranslator.TranslateCode("ToolTipPersonDefaultAddressProcessVariation");
            ComboBoxDefaultAddress.ToolTip = _controlTranslator.TranslateCode("ToolTipPersonDefaultAddressDefaultAddress");
            ComboBoxDefaultContact.ToolTip = _controlTranslator.TranslateCode("ToolTipPersonDefaultAddressDefaultContact");
            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ButtonApply, "ButtonApply");
        }

        /// <summary>
        /// The process type and variation are selected only if they are in the lists. A type
        /// outside the user's allowed types leaves that combo empty, and AugmentByForm then keeps
        /// the record's existing type. Address and contact are assigned without that check.
        /// </summary>
        public void AugmentForm(PersonDefaultAddress PersonDefaultAddress)
        {
            // Code for initializing form data

            if (PersonDefaultAddress.ProcessType != null && ComboBoxProcessType.Items.Contains(PersonDefaultAddress.ProcessType))
            {
                ComboBoxProcessType.SelectedItem = PersonDefaultAddress.ProcessType;
            }
            
            if (PersonDefaultAddress.ProcessVariation != null && ComboBoxProcessVariation.Items.Contains(PersonDefaultAddress.ProcessVariation))
            {
                ComboBoxProcessVariation.SelectedItem = PersonDefaultAddress.ProcessVariation;
            }

            if (PersonDefaultAddress.Address != null)
            {
                ComboBoxDefaultAddress.SelectedItem = PersonDefaultAddress.Address;
            }

            if (PersonDefaultAddress.Contact != null)
            {
                ComboBoxDefaultContact.SelectedItem = PersonDefaultAddress.Contact;
            }
        }

        /// <summary>
        /// The form is invalid only when all four combo boxes are empty; any single selection is
        /// enough. For example, choosing only a contact passes. Choosing Undefined as the variation
        /// also counts as a selection. When valid, errorMessage is set to an empty string.
        /// </summary>
        private bool IsValid(ref string errorMessage)
        {
            bool valid = true;
            StringBuilder valMes = new StringBuilder();
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);

            if (this.ComboBoxDefaultAddress.SelectedItem == null &&
                this.ComboBoxDefaultContact.SelectedItem == null &&
                this.ComboBoxProcessType.SelectedItem == null &&
                this.ComboBoxProcessVariation.SelectedItem == null)
            {
                valid = false;
                valMes.AppendLine(controlTranslator.TranslateCode("ErrorMessageInvalidDefaultAddressCombo"));
            }
           
            errorMessage = valMes.ToString();

            return valid;
        }

        /// <summary>
        /// Runs the same check as the command handlers but discards the message.
        /// </summary>
        public bool Validate()
        {
            string val = string.Empty;
            return IsValid(ref val);
        }

        /// <summary>
        /// Always returns true. It copies the form into the record first, then sets the state flags
        /// according to the edit mode.
        /// </summary>
        public bool Save()
        {
            AugmentByForm(ref _current);
            Save(_current, (_editMode == EditMode.Edit));            
            return true;
        }

        /// <summary>
        /// Marks the record as loaded. An edited record is flagged as changed, while a new record
        /// is flagged as not yet stored.
        /// </summary>
        private void Save(PersonDefaultAddress PersonDefaultAddressToSave, bool isUpdated = false)
        {
            PersonDefaultAddressToSave.IsLoaded = true;

            if (isUpdated)
            {
                PersonDefaultAddressToSave.HasChanged = true;
            }
            else
            {
                PersonDefaultAddressToSave.IsStored = false;
            }
        }

        /// <summary>
        /// A field is overwritten only when its combo box has a selection, so an empty combo leaves
        /// the record's earlier value in place. The creator is stamped only in new mode, while the
        /// last modifier is stamped on every save.
        /// </summary>
        private void AugmentByForm(ref PersonDefaultAddress PersonDefaultAddressToAugment)
        {
            if (ComboBoxProcessType.SelectedItem != null)
            {
                PersonDefaultAddressToAugment.ProcessType = (ProcessType) ComboBoxProcessType.SelectedItem;
            }

            if (ComboBoxProcessVariation.SelectedItem != null)
            {
                PersonDefaultAddressToAugment.ProcessVariation = (ProcessVariation) ComboBoxProcessVariation.SelectedItem;
            }

            if (ComboBoxDefaultAddress.SelectedItem != null)
            {
                PersonDefaultAddressToAugment.Address = (PersonAddressRelation)ComboBoxDefaultAddress.SelectedItem;
            }

            if (ComboBoxDefaultContact.SelectedItem != null)
            {
                PersonDefaultAddressToAugment.Contact = (PersonContactRelation)ComboBoxDefaultContact.SelectedItem;
            }

            if (_editMode == EditMode.New)
            {
                PersonDefaultAddressToAugment.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            }

            PersonDefaultAddressToAugment.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
        }

        #endregion

        #region Events

        /// <summary>
        /// Save and close. _saved is set before Close, so the Closing handler does not ask again.
        /// If validation fails, the window stays open and the popup lists the errors.
        /// </summary>
        private void CommandSave_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (IsReadOnly)
                {
                    return;
                }

                string errorMessage = null;

                if (IsValid(ref errorMessage))
                {
                    // In read-only mode this line is never reached, because of the early return
                    // above.
                    Save();
                    _saved = true;
                    Close();
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Close raises Window_Closing, so Cancel can still trigger the save prompt when there are
        /// unsaved changes.
        /// </summary>
        private void CommandCancel_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Saves without closing. After a successful Apply, _saved stays true, so later edits no
        /// longer trigger the close prompt.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (IsReadOnly)
                {
                    return;
                }

                string errorMessage = string.Empty;

                if (IsValid(ref errorMessage))
                {
                    Save();
                    _saved = true;
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Ends any splash screen shown while the window opened and brings this window to the
        /// front.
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
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Returns focus to the owner window, if there is one, once this dialog has gone.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (this.Owner != null)
                {
                    this.Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Asks only when Save is enabled, the current user's setting asks for it, and nothing has
        /// been saved yet. Yes saves if the form is valid; otherwise it shows the errors and keeps
        /// the window open. Cancel keeps the window open, and No closes without saving. This check
        /// reads the user setting from DataCollection.CurrentInstance rather than _dataCollection.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (this.ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    var result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                    if (result == MessageBoxResult.Yes)
                    {
                        string errorMessage = null;

                        if (IsValid(ref errorMessage))
                        {
                            Save();
                            _saved = true;
                        }
                        else
                        {
                            PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                            e.Cancel = true;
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
                ex.Log(CurrentStorable);
            }
        }
        #endregion
    }
}
