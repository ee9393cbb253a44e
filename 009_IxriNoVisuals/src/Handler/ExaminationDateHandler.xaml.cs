/*
 * A dialog window that creates or edits one examination date for a single owner, which is
 * identified by an owner type and a hashcode. Either constructor first runs Initialize, which
 * loads the XAML, translates the controls and binds the Save, Cancel and Apply commands. It then
 * calls AugmentForm, which fills the group list for that owner type. Save and Apply both go
 * through Save, which validates the form and writes the chosen group and next date into the
 * ExaminationDate property. The caller reads Saved and ExaminationDate after the window closes.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für ExaminationDateHandler.xaml
    /// </summary>
    public partial class ExaminationDateHandler : Window
    {
        #region Commands

        /// <summary>
        /// Each window gets its own command instances, and HandleCommandBindings wires them to
        /// handlers, buttons and keyboard shortcuts.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        #endregion

        #region Members

        /// <summary>
        /// Assigned in Initialize before TranslateControls runs, because translation and group
        /// lookups read from it.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// The owner type limits which groups are offered and which date pickers are enabled.
        /// </summary>
        private OwnerType _ownerType;
        private string _ownerHashcode;

        #endregion

        #region Properties

        /// <summary>
        /// The object the form writes into. In the editing constructor this is the caller's own
        /// instance, which is changed in place.
        /// </summary>
        public ExaminationDate ExaminationDate { get; private set; }
        /// <summary>
        /// Set to true after a successful Save or Apply. Cancel never resets it, so Apply followed
        /// by Cancel still reports true.
        /// </summary>
        public bool Saved { get; private set; }
        #endregion

        #region Constructor

        /// <summary>
        /// Creates a blank date for the owner. HasChanged is false and IsStored is false because
        /// nothing has been entered yet.
        /// </summary>
        public ExaminationDateHandler(DataCollection dataCollection, OwnerType ownerType, string ownerHashcode)
        {
            Initialize(dataCollection);

            _ownerType = ownerType;
            _ownerHashcode = ownerHashcode;

            ExaminationDate = new ExaminationDate();
            ExaminationDate.OwnerType = _ownerType;
            ExaminationDate.OwnerHashcode = _ownerHashcode;
            ExaminationDate.IsLoaded = true;
            ExaminationDate.HasChanged = false;
            ExaminationDate.IsStored = false;

            // A disabled Apply button makes CanApply return false, so Ctrl+S is inactive for a new
            // date as well.
            ApplyButton.IsEnabled = false;

            AugmentForm();
        }

        /// <summary>
        /// Opens an existing date for editing and takes its owner from that object. HasChanged is
        /// set to true as soon as the dialog opens.
        /// </summary>
        public ExaminationDateHandler(DataCollection dataCollection, ExaminationDate examinationDate)
        {
            Initialize(dataCollection);

            _ownerType = examinationDate.OwnerType;
            _ownerHashcode = examinationDate.OwnerHashcode;

            ExaminationDate = examinationDate;
            ExaminationDate.IsLoaded = true;
            ExaminationDate.HasChanged = true;

            AugmentForm();

            // The selection is set after AugmentForm has assigned ItemsSource, so the combo box
            // shows the group when it is among the filtered groups.
            ComboBoxExaminationDateGroup.SelectedItem = examinationDate.ExaminationDateGroup;
            DateLastExamination.SelectedDate = examinationDate.LastExaminationDate;
            DateNextExamination.SelectedDate = examinationDate.NextExaminationDate;
        }

        /// <summary>
        /// InitializeComponent must run first, because the translation and binding steps use the
        /// named controls it creates.
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
            this.InitializeComponent();
            _dataCollection = dataCollection;
            this.TranslateControls();
            this.HandleCommandBindings();
        }

        #endregion

        #region Methodes

        /// <summary>
        /// Offers only groups whose group type belongs to this owner type, sorted by name. For
        /// ArticleSummary the next-date picker is locked. For ArticleInstance the group is fixed to
        /// the preselected one. Any other owner type leaves both controls enabled.
        /// </summary>
        public void AugmentForm()
        {
            ComboBoxExaminationDateGroup.ItemsSource = _dataCollection.ExaminationDateGroups.Where(e => e.ExaminationDateGroupType.OwnerType == _ownerType).OrderBy(e => e.Name);

            if (_ownerType == OwnerType.ArticleSummary)
            {
                DateNextExamination.IsEnabled = false;
            }
            else if (_ownerType == OwnerType.ArticleInstance)
            {
                ComboBoxExaminationDateGroup.IsEnabled = false;
            }
        }

        /// <summary>
        /// Shortcuts: Ctrl+S applies and keeps the window open, Ctrl+Enter saves and closes, and
        /// Escape cancels.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding commandBindingSave = new CommandBinding(CommandSave, this.ButtonSave_Click);
            this.CommandBindings.Add(commandBindingSave);
            this.ButtonSave.Command = CommandSave;

            CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(commandBindingCancel);
            this.ButtonCancel.Command = CommandCancel;

            CommandBinding commandBindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(commandBindingApply);
            ApplyButton.Command = CommandApply;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Apply can run only while the Apply button is enabled.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (ApplyButton.IsEnabled) ? true : false;
        }

        private void TranslateControls()
        {
            // The culture is initialized before the translator is obtained, so lookups use the
            // current language.
            CultureControls.InitializeCulture(_dataCollection);
            var controlTranslator = ControlTranslator.Instance(_dataCollection);

            controlTranslator.TranslateWindow(this, "ExaminationDate");

            // Labels
            controlTranslator.TranslateLabel(LabelExaminationDateGroup, "FormExaminationDateGroup");
            controlTranslator.TranslateLabel(LabelLastExamination, "FormLastExamination");
            controlTranslator.TranslateLabel(LabelNextExamination, "FormNextExamination");

            // Buttons
            controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Runs two checks, and the duplicate check happens only when a group is selected.
        /// errorMessage is always overwritten and is empty when the form is valid.
        /// </summary>
        private bool FormIsValid(ref string errorMessage)
        {
            bool valid = true;

            StringBuilder errorLogBuilder = new StringBuilder();

            if (ComboBoxExaminationDateGroup.SelectedItem == null)
            {
                valid = false;
                errorLogBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageNoExaminationDateGroup"));
            }

            // prüfen, ob der Artikel bereits einer Art zugeordnet wurde
            else if (_dataCollection.ExaminationDates.Where(e => e != ExaminationDate
            && e.OwnerHashcode == _ownerHashcode)
            .Any(e => e.ExaminationDateGroup == (ExaminationDateGroup)ComboBoxExaminationDateGroup.SelectedItem))
            {
                valid = false;
                errorLogBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageDublicateExaminationDateGroup"));
            }

            errorMessage = errorLogBuilder.ToString();
            return valid;
        }

        /// <summary>
        /// Speichert die Werte des Formulars im Prüftermin-Objekt.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    Saved = true;
                    this.Close();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Only the group and the next date are written into ExaminationDate. Nothing is written
        /// when validation fails.
        /// </summary>
        private bool Save()
        {
            bool saveSuccessful = false;
            string errorMessage = string.Empty;

            if (FormIsValid(ref errorMessage))
            {
                ExaminationDate.ExaminationDateGroup = ComboBoxExaminationDateGroup.SelectedItem as ExaminationDateGroup;
                ExaminationDate.NextExaminationDate = DateNextExamination.SelectedDate;
                saveSuccessful = true;
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }

            return saveSuccessful;
        }

        /// <summary>
        /// Closes without changing Saved or ExaminationDate.
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Same as Save, but the window stays open.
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
            catch (Exception exception)
            {
                exception.Log();
            }
        }



        /// <summary>
        /// Stops the splash screen and brings this dialog to the front.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen(true);
                this.Activate();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Gives focus back to the owning window, if there is one.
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
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        #endregion
    }
}
