/*
 * A WPF dialog that lets the user set one last available day for a list of article instances. The
 * constructor loads the layout, translates labels and binds Save and Cancel. AugmentForm must then
 * be called with the articles and their process before the dialog is used. It works out the
 * earliest allowed date from coming device-assignment events or the process delivery date, and it
 * may hide the date picker and disable saving. Save checks the picked date against that minimum,
 * writes it to every article and hands each one to StoringProcessor. A successful save sets Saved
 * and closes the window.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    public partial class ArticleAvailabilityDateHandler : Window
    {
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandOk = new RoutedCommand();
        public List<ArticleInstance> CurrentStorables { get; private set; }
        /// <summary>
        /// Lower bound checked by FormIsValid; set only by AugmentForm, at midnight of the computed
        /// start date.
        /// </summary>
        private DateTime _minimalLastDayAvailable { get; set; }
        public DateTime ProcessDeliveryDate { get; set; }
        private Process _currentProcess { get; set; }
        public bool Saved { get; private set; }
        public bool IsReadOnly { get; private set; }
        private DataCollection _dataCollection;

     

        #region Constructor

        public ArticleAvailabilityDateHandler(DataCollection dataCollection)
        {
            // InitializeComponent runs first inside Initialize, so the named controls exist before
            // they are translated and bound.
            Initialize(dataCollection);
        }

        private void Initialize(DataCollection dataCollection)
        {
            InitializeComponent();

            _dataCollection = dataCollection;

            // ** translate object-specific controls
            TranslateControls(ControlTranslator.Instance(dataCollection));

            // * Bindings
            HandleCommandBindings();
        }

        #endregion

        #region Augment

        public void AugmentForm(List<ArticleInstance> articles , Process process)
        {
            CurrentStorables = articles;
            _currentProcess = process;
            // The process is stored before CalculateAvailability runs, because that method reads
            // its DeliveryDate when no coming events exist. .Date drops the time: a start of the
            // 15th at 14:30 becomes the 15th at 00:00, so picking the 15th still passes
            // validation.
            _minimalLastDayAvailable = CalculateAvailability(CurrentStorables).Date;
            DatePickerLastAvailableDay.SelectedDate = _minimalLastDayAvailable;
        }
        #endregion
        #region Private Methods

        private void HandleCommandBindings()
        {
            // * Save
            var saveCommandBinding = new CommandBinding(CommandSave, ButtonSave_Click);
            CommandBindings.Add(saveCommandBinding);
            // The button gets the command, and the binding on this window routes it to the click
            // handler.
            ButtonSave.Command = CommandSave;

            // * Cancel
            var cancelCommandBinding = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(cancelCommandBinding);
            ButtonCancel.Command = CommandCancel;
            // Escape runs the same cancel path as the Cancel button.
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void TranslateControls(ControlTranslator controlTranslator)
        {
            // * apply translations
            controlTranslator.TranslateWindow(this, "TitleArticleLastDayAvailableDateHandler");
            controlTranslator.TranslateTextBlock(TextBlockInfoMessage, "ArticleAvailabilityInfoText");

            controlTranslator.TranslateLabel(LabelLastAvailableDay, "FormLastAvailableDay");
            controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        public bool Save()
        {
            bool saved = false;
            var errorString = string.Empty;

            // On failure nothing is written, and the joined messages are shown in one popup.
            if (FormIsValid(ref errorString))
            {
                foreach (var article in CurrentStorables)
                {
                    // Every article gets the same date and is marked changed, so StoringProcessor
                    // persists it one article at a time.
                    article.LastAvailableDay = DatePickerLastAvailableDay.SelectedDate;
                    article.HasChanged = true;
                    StoringProcessor.HandleStorable(article);
                }

                saved = true;
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorString);
            }

            return saved;
        }

        /// <summary>
        /// Automatic evaluation if the entered date is valid or not
        /// </summary>
        /// <returns></returns>
        public bool Validate()
        {
            string errorMessage = string.Empty;
            // Same check as Save, but the message is discarded and no popup is shown.
            return FormIsValid(ref errorMessage);
        }

        private DateTime CalculateAvailability(List<ArticleInstance> articles)
        {
            var calculationStartDate = DateTime.Now;

            var comingProcessesHelper = new List<ArticleDeviceAssignmentComingProcessesHelper>();
            // Distinct uses ArticleInstance equality, so an article listed twice is queried only
            // once.
            foreach (var article in articles.Distinct())
            {
                comingProcessesHelper.AddRange(ProcessController.GetDeviceAssignmentComingEvents(_dataCollection, article));
            }

            // First case: an event that has not started yet. Each such event is listed in the
            // message, the picker is hidden, and the start date stays at now.
            if(comingProcessesHelper.Any(helper => helper.FirstWorkingDay > DateTime.Now))
            {
                var builder = new StringBuilder();

                builder.Append(                _dataCollection.Configuration.TranslationCollection.GetTranslation("ArticleAvailabilityCollisionTextHead"));
                foreach(var helper in comingProcessesHelper)
                {
                    if (helper.FirstWorkingDay > DateTime.Now)
                    {
                        builder.Append(
                            string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("ArticleAvailabilityCollisionText"),
                            helper.ArticleIdentifier,helper.Identifier, helper.FirstWorkingDay));                        
                    }
                }

                TextBlockInfoMessage.Text = builder.ToString();

                NotAvailableDisableFunctions();

            }else if(comingProcessesHelper.Any(helper => helper.LastWorkDay > DateTime.Now && helper.FirstWorkingDay < DateTime.Now))
            {
                calculationStartDate = comingProcessesHelper.Max(helper => helper.LastWorkDay);
                TextBlockInfoMessage.Text =
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("ArticleAvailabilityInfoText")  + " \n" +
                    string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("ArticleFirstAvailableAtDateText"), calculationStartDate);

                // Keeps the picker from offering days before the computed start.
                DatePickerLastAvailableDay.DisplayDateStart = calculationStartDate;
            }
            else if(comingProcessesHelper.Count == 0)
            {
                // Third case, no events at all: the delivery date is used if it is set, otherwise
                // now. If every event already ended, no branch matches and now is kept.
                if (_currentProcess.DeliveryDate.HasValue)
                {
                    calculationStartDate = _currentProcess.DeliveryDate.Value;
                }
            }

            // This runs after the branches and overrides their message. Articles with no
            // LastAvailableDay do not match, because a lifted comparison with null is false.
            if(articles.Any(article => article.LastAvailableDay < DateTime.Now))
            {
                //Artikel nicht mehr verfügbar
                TextBlockInfoMessage.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ArticleAvailabilityCollisionNotAvailableAnymore"); ;
                NotAvailableDisableFunctions();
            }

            return calculationStartDate;
        }

        /// <summary>
        /// Hiding the picker and disabling Save leaves Cancel or Escape as the only way out.
        /// </summary>
        private void NotAvailableDisableFunctions()
        {
            GridDatePicker.Visibility = Visibility.Collapsed;
            ButtonSave.IsEnabled = false;
        }
        #endregion

        #region Event Handler

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    // Saved is set only after a successful save, so callers can tell a save apart
                    // from a cancel or a close.
                    Saved = true;
                    Close();
                }
            }
            catch (Exception exception)
            {
                // A failure while storing is logged together with the articles, and the window
                // stays open.
                exception.Log(CurrentStorables);
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception exception)
            {
                exception.Log(CurrentStorables);
            }
        }
        #endregion

        #region Validation

        private bool FormIsValid(ref string errorMessage)
        {
            bool formIsValid = true;
            var errorMessageStringBuilder = new StringBuilder();

            // A null SelectedDate makes this lifted comparison false, so an empty picker is
            // reported only by the null check below.
            if (DatePickerLastAvailableDay.SelectedDate < _minimalLastDayAvailable)
            {
                formIsValid = false;
                // AppendLine lets both messages, if both apply, appear on separate lines.
                errorMessageStringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidAvailabilityDate"));
            }

            if (DatePickerLastAvailableDay.SelectedDate == null)
            {
                formIsValid = false;
                errorMessageStringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidDate"));
            }            

            errorMessage = errorMessageStringBuilder.ToString();

            return formIsValid;
        }
        #endregion

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The splash screen is stopped once this dialog is loaded, and Activate brings the
                // dialog to the front.
                SplashScreenFactory.StopSplashScreen();

                Activate();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Returns focus to the owning window after the dialog closes; a dialog with no
                // owner is skipped.
                if (this.Owner != null)
                {
                    this.Owner.Activate();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Each resize stores the current size into these configuration fields.
                _dataCollection.Configuration.MassDisposalWindowHeight = this.Height;
                _dataCollection.Configuration.MassDisposalWindowWidth = this.Width;
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
    }
}
