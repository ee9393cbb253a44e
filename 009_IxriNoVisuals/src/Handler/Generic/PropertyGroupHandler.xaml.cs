/*
 * Shows a dialog window for creating a new property group or renaming an existing one, using a
 * single name field. The constructor that is chosen sets EditMode, which decides in Save whether
 * the group is flagged as new and added to the collection, or flagged as changed. Save, Apply and
 * Cancel run through routed commands with key gestures. Closing with unsaved work asks whether to
 * save first. Saved records a successful save and is read by the closing handler to decide whether
 * to ask.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using IxriNo.Visuals.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals.Resources;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generic;

namespace IxriNo.Visuals.Handler.Generic
{
    /// <summary>
    /// Interaktionslogik für PropertyGroupHandler.xaml
    /// </summary>
    public partial class PropertyGroupHandler : Window
    {
        #region Fields
        /// <summary>
        /// Supplies translations, the current user and the property group collection; it is set in
        /// Initialize before the controls are translated.
        /// </summary>
        private DataCollection _dataCollection;
        private bool _isInitialized = false;
        #endregion Fields

        #region Properties
        public bool Saved { get; private set; }
        public EditMode EditMode { get; private set; }

        public PropertyGroup PropertyGroup { get; private set; }
        
        #endregion Properties

        /// <summary>
        /// Save can execute only while the form is not read-only, and Apply only while ApplyButton
        /// is enabled. The key gestures are Ctrl+S for Apply, Ctrl+Enter for Save and Escape for
        /// Cancel.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding cbSave = new CommandBinding(CommandSave, ButtonSave_Click, (s, e) => e.CanExecute = !IsReadOnly);
            this.CommandBindings.Add(cbSave);
            this.ButtonSave.Command = CommandSave;

            CommandBinding cbCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(cbCancel);
            ButtonCancel.Command = CommandCancel;

            CommandBinding cbApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(cbApply);
            this.ApplyButton.Command = CommandApply;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        #region Constructors
        /// <summary>
        /// Creates a new, empty group from the configuration and client of the given collection.
        /// ApplyButton starts disabled, and through CanApply this also blocks Ctrl+S.
        /// </summary>
        public PropertyGroupHandler(DataCollection dataCollection)
        {
            //Initialize component
            Initialize(dataCollection);

            EditMode = EditMode.CreateNew;

            PropertyGroup = new PropertyGroup(dataCollection.Configuration, dataCollection.Client);

            ApplyButton.IsEnabled = false;

            _isInitialized = true;
        }

        /// <summary>
        /// Edits the given group in place, so Save writes the new name straight into this instance.
        /// </summary>
        public PropertyGroupHandler(DataCollection dataCollection, PropertyGroup propertyGroup)
        {
            //Initialize component
            Initialize(dataCollection);

            EditMode = EditMode.EditExisting;

            PropertyGroup = propertyGroup;

            //Fill controls with property group data
            TextBoxName.Text = PropertyGroup.Name;

            _isInitialized = true;
        }

        /// <summary>
        /// InitializeComponent must come first, because translation and command binding use the
        /// named controls it creates.
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
            InitializeComponent();

            _dataCollection = dataCollection;
            
            TranslateControls();

            HandleCommandBindings();
        }


        private void TranslateControls()
        {
            ControlTranslator conTrans = ControlTranslator.Instance(_dataCollection);

            conTrans.TranslateWindow(this, "TitlePropertyGroupHandler");
            conTrans.TranslateLabel(LabelName, "FormName");
            conTrans.TranslateButton(ButtonSave, "ButtonSave");
            conTrans.TranslateButton(ButtonCancel, "ButtonCancel");
            conTrans.TranslateButton(ApplyButton, "ButtonApply");
        }
        #endregion Constructors

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// The notice grid is shown only when the form is read-only and a message is given;
        /// otherwise it is collapsed. Disabling ButtonSave also makes Window_Closing skip its save
        /// question.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;

            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;

                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }

            TextBoxName.IsReadOnly = isReadOnly;
            
            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

       
        /// <summary>
        /// Only an empty or null name fails, so a name made of spaces passes. Each failure adds a
        /// translated line to the message returned through errorMessage, which stays empty when the
        /// form is valid.
        /// </summary>
        private bool FormIsValid(ref string errorMessage)
        {
            bool formIsValid = true;

            StringBuilder stringBuilder = new StringBuilder();

            if (string.IsNullOrEmpty(TextBoxName.Text))
            {
                formIsValid = false;

                stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
            }

            errorMessage = stringBuilder.ToString();

            return formIsValid;
        }

        /// <summary>
        /// On invalid input nothing is changed, a popup lists the errors, and the method returns
        /// false. On valid input the name is copied before the mode-specific flags are set. Both
        /// modes then record the current user as last modifier and hand the group to
        /// StoringProcessor.
        /// </summary>
        private bool Save()
        {
            bool saved = false;

            //Validate form
            string errorMessage = string.Empty;

            if (FormIsValid(ref errorMessage))
            {
                //Set new properties
                PropertyGroup.Name = TextBoxName.Text;


                // A new group is flagged as loaded but neither stored nor changed, gets the
                // current user as creator, and is added to the collection of property groups.
                if (EditMode == EditMode.CreateNew)
                {
                    //New property groups are marked as loaded so they do not require loading before the first save
                    PropertyGroup.IsLoaded = true;
                    PropertyGroup.IsStored = false;
                    PropertyGroup.HasChanged = false;
                    PropertyGroup.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                    //Add new property group to dictionaries
                    _dataCollection.PropertyGroups.Add(PropertyGroup);
                }
                else if (EditMode == EditMode.EditExisting)
                {
                    // An existing group is flagged as already stored and as changed.
                    PropertyGroup.IsLoaded = true;
                    PropertyGroup.IsStored = true;
                    PropertyGroup.HasChanged = true;
                }
                PropertyGroup.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                StoringProcessor.HandleStorable(PropertyGroup);
                saved = true;
            }
            else
            {

                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }

            return saved;
        }
        #region Event Handlers
        /// <summary>
        /// Closes only after a successful save; a failed save leaves the window open with the
        /// validation popup shown.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    Saved = true;

                    Close();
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
        /// Saves without closing. Once set, Saved stays true for the life of the window because
        /// nothing here clears it, so the close question is skipped afterwards.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    Saved = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Stops the splash screen and brings this window to the front once it has loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen(true);

                Activate();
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
                //After closing the form, the main window
                //may not be in the foreground so set it to be in the
                //foreground again
                Owner?.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Asks only when saving is possible, the current user wants the question and nothing has
        /// been saved yet. Yes saves the group and cancels the close if saving fails. Cancel keeps
        /// the window open, and No closes without saving. Exceptions are logged and do not by
        /// themselves cancel the close.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved) 
                {
                    MessageBoxResult saveResult = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration,
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                    if (saveResult == MessageBoxResult.Yes)
                    {
                        if (Save())
                        {
                            Saved = true;
                        }
                        else
                        {
                            e.Cancel = true;
                        }
                    }
                    else if (saveResult == MessageBoxResult.Cancel)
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
        #endregion Event Handlers

    }
}
