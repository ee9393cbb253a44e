/*
 * Records a payment of the full open claim for each of a list of processes, all on one date and to
 * one bank account chosen in this window. The constructor loads the form, then Initialize prefills
 * the date and the account, translates captions and binds the save and cancel commands. Saving, by
 * button or Ctrl+Enter, runs Validate and then Save. For each process with open claims, Save
 * stores a payment and its book entry, then updates paid status, cash books and history. The Saved
 * flag tells ButtonSave_Click whether to close the window, and callers can read it afterward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for CollectiveProcessPaymentHandler.xaml
    /// </summary>
    public partial class CollectiveProcessPaymentHandler : Window
    {
        #region Propertys
            
        /// <summary>
        /// Processes handed in by the caller; Save reads them and adds to their payment lists
        /// directly.
        /// </summary>
        public List<Process> _processes;

        /// <summary>
        /// Shared data instance taken in Initialize; every translation, account lookup and store
        /// call goes through it.
        /// </summary>
        private DataCollection _dataCollection;

        /// <summary>
        /// True only after Save has run through all processes without an exception; false after a
        /// failed validation or an error.
        /// </summary>
        public bool Saved { get; set; }

        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="CollectiveProcessPaymentHandler"/> class.
        /// </summary>
        public CollectiveProcessPaymentHandler(List<Process> processes)
        {
            this.InitializeComponent();
            this.Initialize(processes);
        }

        #region Methodes

        /// <summary>
		/// Initializes CollectiveProcessPaymentHandler.
		/// </summary>
		/// <param name="processes">Processes to be paid</param>
		public void Initialize(List<Process> processes)
        {
            // Must be set before anything below, since the account list, settings and translations
            // all come from it.
            this._dataCollection = DataCollection.CurrentInstance;
            this._processes = processes;

            // Today without the time part, so the payment date defaults to midnight of the current
            // day.
            this.DatePickerDate.SelectedDate = DateTime.Now.Date;
            this.ComboBoxBankAccount.ItemsSource = this._dataCollection.BankAccounts.OrderBy(b => b.Name);
            // With no standard account set, nothing is preselected and Validate will require the
            // user to pick one.
            if (!string.IsNullOrEmpty(this._dataCollection.IxriNoSettings.AccountStandardCollectivePayment))
            {
                this.ComboBoxBankAccount.SelectedItem = this._dataCollection.GetBankAccount(this._dataCollection.IxriNoSettings.AccountStandardCollectivePayment);
            }

            //TranslateControls
            this.TranslateControls();
            //HandleCommandBindings
            this.HandleCommandBindings();
        }

        /// <summary>
        /// Translate controls to defaultlanguage
        /// </summary>
        public void TranslateControls()
        {
            this.Title = this._dataCollection.Configuration.TranslationCollection.GetTranslation("TitleCollectiveProcessPaymentHandler");
            this.LabelDate.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("FormDate");
            this.LabelBankAccount.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("FormAccount");
            this.ButtonSave.Text = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonSave");
            this.ButtonCancel.Text = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonCancel");
        }

        /// <summary>
		/// Handles all command bindings for this window
		/// </summary>
		public void HandleCommandBindings()
        {
            // Save
            CommandBinding commandBindingSave = new CommandBinding(CommandSave, ButtonSave_Click);
            // Binding on the window lets the key gestures below reach the same handlers as the
            // buttons.
            this.CommandBindings.Add(commandBindingSave);
            this.ButtonSave.Command = CommandSave;

            //Cancel
            CommandBinding commandBindingNew = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(commandBindingNew);
            this.ButtonCancel.Command = CommandCancel;

            // Ctrl+Enter saves and Escape cancels, through the same commands as the two buttons.
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Validates if form is valid and collects the error messages if not
        /// </summary>
        /// <returns>True if Form is valid</returns>
        private bool Validate(ref string errorMessage)
        {
            StringBuilder sb = new StringBuilder();
            // Both checks always run, so a form missing both date and account reports both
            // messages at once.
            bool saveAble = true;

            //Validation of Date
            if (!this.DatePickerDate.SelectedDate.HasValue)
            {
                sb.AppendLine(this._dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidDate"));
                saveAble = false;
            }

            //Validation of BankAccount
            if (this.ComboBoxBankAccount.SelectedItem == null)
            {
                sb.AppendLine(this._dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidBankAccount"));
                saveAble = false;
            }

            // Messages are joined line by line, so two failures give two lines; an empty string
            // means no errors.
            errorMessage = sb.ToString();
            return saveAble;
        }

        /// <summary>
        /// Save all valid values
        /// </summary>
        private void Save()
        {
            try
            {
                string errorMessage = null;
                if (Validate(ref errorMessage))
                {
                    // Processes with zero open claims are skipped. For claims of 120, 0 and 35,
                    // two payments are made, of 120 and 35, each paying off the whole open amount.
                    foreach(var process in this._processes.Where(p => p.OpenClaims != 0))
                    {
                        //Create payment
                        var payment = new ProcessPayment
                        {
                            Process = process,
                            Value = process.OpenClaims,
                            Date = this.DatePickerDate.SelectedDate.Value,
                            BankAccount = this.ComboBoxBankAccount.SelectedItem as BankAccount
                        };
                        // The payment is added to the process before the book entry is built and
                        // before the paid status is updated from it.
                        process.ProcessPayments.Add(payment);
                        // The book entry is derived from the payment, so it is created before both
                        // are stored.
                        var bookEntry = BookEntryPaymentCalculator.CreateBookEntryForProcessPayment(_dataCollection, payment, null);

                        //Save   
                        StoringProcessor.HandleStorable(payment);
                        StoringProcessor.HandleStorable(bookEntry);
                        // Paid status is recomputed per process, right after its payment and book
                        // entry are stored.
                        ProcessController.UpdateProcessPaidStatus(this._dataCollection, new List<Process> { process });
                        BookEntryPaymentCalculator.UpdateConnectedCashBooks(bookEntry);
                        //Create History
                        HistoryHandlerController.CreateHistoryEdited(this._dataCollection, HistoryParticipatorType.Process, process);
                    }

                        // Set only after the loop. If any process throws, the catch below leaves
                        // Saved false, while the processes handled before it have already gone
                        // through their storing calls.
                        this.Saved = true;
                }
                else
                {
                    // A validation failure shows the collected messages and keeps the window open.
                    PopupControls.ErrorDialogue(this, this._dataCollection.Configuration, errorMessage, this._dataCollection.Configuration.TranslationCollection.GetTranslation("Error"), false);
                    this.Saved = false;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, not shown, and the window stays open because Saved is false.
                ex.Log();
                this.Saved = false;
            }
        }

        #endregion

        #region EventHandler

        //For Save databaseItem into collection
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Save();

                // The window closes only on a successful save; otherwise the user can correct the
                // form and try again.
                if (this.Saved)
                {
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        //For Cancel creation of databaseItem
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Cancel closes the window without storing anything.
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any splash screen started while opening is stopped once the window has loaded,
                // and the window is brought to the front.
                SplashScreenFactory.StopSplashScreen();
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
                // Focus returns to the owning window, if one was set, once this one is closed.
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
        #endregion
    }
}
