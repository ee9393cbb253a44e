/*
 * Edits a single tour destination in a WPF dialog. The constructor fills the form from the
 * destination and its customer, and wires the Save, Apply and Cancel buttons and the two customer
 * images to routed commands. A customer picked or edited through the person dialogs is held in
 * _customer and copied into the form. Only Save, run by the Save or Apply command, checks the
 * customer, street, city and zip code fields and writes them onto the destination. A successful
 * Save marks the destination changed, adds it to the shared DataCollection and hands it to
 * StoringProcessor; callers read Saved after the dialog closes to learn whether any save went
 * through.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaction logic for TourDestinationHandler.xaml
    /// </summary>
    public partial class TourDestinationHandler : Window
    {
        #region Properties

        /// <summary>
        /// Set to true by the first successful Save or Apply and never reset, so a later failed
        /// Apply in the same window still leaves it true.
        /// </summary>
        private bool _saved;
        public bool Saved
        {
            get { return _saved; }
        }

        private DataCollection _dataCollection;
        private TourDestination _tourDestination;
        public TourDestination TourDestination
        {
            get { return _tourDestination; }
            set { _tourDestination = value; }
        }

        /// <summary>
        /// Customer the form currently shows. It starts as the destination's own customer and is
        /// replaced by the select and edit commands; Save writes it to the destination, and while
        /// it is null Save writes nothing.
        /// </summary>
        private Customer _customer;

        #endregion Properties

        #region Commands

        /// <summary>
        /// One command instance per window for each button or image; HandleCommandBindings attaches
        /// their handlers to this window's CommandBindings.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandSelectCustomer = new RoutedCommand();
        public RoutedCommand CommandEditCustomer = new RoutedCommand();

        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>(); //Contains all commands to resolve 

        #endregion Commands

        public TourDestinationHandler(DataCollection dataCollection, TourDestination tourDestination)
        {
            // InitializeComponent must come first because every later step writes into the
            // controls it creates, and the phone and email controls are initialized before
            // AugmentData sets their text.
            InitializeComponent();
            _dataCollection = dataCollection;
            _tourDestination = tourDestination;

            TextBoxTelUserControl.Initialize(dataCollection, this, CallingHandlerManager.Instance, true);
            TextBoxEmailUserControl.Initialize(dataCollection, true);

            // Seeding _customer here lets Save keep the existing customer when the user never
            // opens a customer dialog.
            _customer = _tourDestination.Customer;

            TranslateControls(dataCollection);
            AugmentData(_tourDestination);
            HandleCommandBindings();
        }

        /// <summary>
        /// Fills the form from what is stored on the destination. Address and company come from the
        /// destination's own fields, while phone and email come from its customer, falling back to
        /// empty text (null for email) when there is no customer.
        /// </summary>
        private void AugmentData(TourDestination tourDestination)
        {
            Customer customer = tourDestination.Customer;
            TextBoxCustomer.Content = customer != null ? customer.ToString() : string.Empty;
            TextBoxCompany.Text = tourDestination.CustomerCompany;
            TextBoxStreet.Text = tourDestination.CustomerStreet;
            TextBoxZipcode.Text = tourDestination.CustomerZipcode;
            TextBoxCity.Text = tourDestination.CustomerCity;
            TextBoxNotice.Text = tourDestination.Notice;
            TextBoxTelUserControl.TextBoxPhoneNumber.Text = customer != null ? customer.Tel : string.Empty;
            TextBoxEmailUserControl.CurrentPerson = tourDestination.Customer;
            TextBoxEmailUserControl.Email = customer != null ? customer.Email : null;
            CheckBoxDateAccepted.IsChecked = tourDestination.DateAccepted;
        }

        /// <summary>
        /// Overwrites company, address, phone and email with the customer's current values; the
        /// notice and the accepted check box keep whatever was entered.
        /// </summary>
        private void AugmentData(Customer customer)
        {
            // Picking or editing a customer only refills the form; the destination is re-linked
            // when Save succeeds.
            TextBoxCustomer.Content = customer.ToString();
            TextBoxCompany.Text = customer.Company;
            TextBoxStreet.Text = customer.Street;
            TextBoxZipcode.Text = customer.Zipcode;
            TextBoxCity.Text = customer.City;
            TextBoxTelUserControl.TextBoxPhoneNumber.Text = customer.Tel;
            TextBoxEmailUserControl.CurrentPerson = customer;
            TextBoxEmailUserControl.Email = customer.Email;
        }

        /// <summary>
        /// Sets if the window is shown centered to the current screen, or if - by default - centered to the owner window.
        /// </summary>
        public void UseCenterScreenAsWindowStartupLocation(bool useCenterScreen)
        {
            // Only has an effect if called before the window is shown, since WPF reads
            // WindowStartupLocation when the window first opens.
            this.WindowStartupLocation = useCenterScreen ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner;
        }

        /// <summary>
        /// Sets up the command-to-button bindings.
        /// </summary>
        public void HandleCommandBindings()
        {
            // Each block binds a command to this window, records it under its name and assigns it
            // to its control. The constructor already calls this once; a second call would throw,
            // because Dictionary.Add rejects names already recorded.
            CommandBinding commandBindingSave = new CommandBinding(CommandSave, CommandSaveExecuted);
            this.CommandBindings.Add(commandBindingSave);
            _commandCollection.Add("CommandSave", CommandSave);
            ButtonSave.Command = CommandSave;

            CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, CommandCancelExecuted);
            this.CommandBindings.Add(commandBindingCancel);
            _commandCollection.Add("CommandCancel", CommandCancel);
            ButtonCancel.Command = CommandCancel;

            CommandBinding commandBindingApply = new CommandBinding(CommandApply, CommandApplyExecuted);
            this.CommandBindings.Add(commandBindingApply);
            _commandCollection.Add("CommandApply", CommandApply);
            ButtonApply.Command = CommandApply;

            CommandBinding commandBindingSelectCustomer = new CommandBinding(CommandSelectCustomer, CommandSelectCustomerExecuted);
            this.CommandBindings.Add(commandBindingSelectCustomer);
            _commandCollection.Add("CommandSelectCustomer", CommandSelectCustomer);
            ImageChooseCustomer.Command = CommandSelectCustomer;

            // Only the edit command has a CanExecute handler, so its image is enabled or disabled
            // by the user's rights; the other commands are bound without one and stay enabled.
            CommandBinding commandBindingEditCustomer = new CommandBinding(CommandEditCustomer, CommandEditCustomerExecuted, CanEditCustomer);
            this.CommandBindings.Add(commandBindingEditCustomer);
            _commandCollection.Add("CommandEditCustomer", CommandEditCustomer);
            ImageEditCustomer.Command = CommandEditCustomer;
        }

        private void CanEditCustomer(object sender, CanExecuteRoutedEventArgs e)
        {
            // WPF re-queries this as the UI state changes, so the rights check against the current
            // user's combined bitmask runs repeatedly rather than once.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CUSTOMER", "EDIT");
        }

        private void CommandEditCustomerExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Opens the person dialog on the customer currently held, which may be one picked
            // earlier in this window rather than the destination's saved customer.
            PersonHandler handler = new PersonHandler(_dataCollection, PersonType.Customer, _customer, false);
            handler.Owner = this;
            handler.ShowDialog();
            // Unlike the select command, the result is taken without checking whether the dialog
            // reported a save, so the form shows the dialog's current person however it was
            // closed.
            _customer = handler.CurrentPerson as Customer;
            AugmentData(_customer);
        }

        private void CommandSelectCustomerExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            PersonChooseHandler handler = new PersonChooseHandler(_dataCollection, PersonType.Customer, null, null, null, true);
            handler.Owner = this;
            handler.ShowDialog();
            // A chooser closed without saving leaves both _customer and the form unchanged.
            if (handler.Saved)
            {
                _customer = handler.CurrentPerson as Customer;
                AugmentData(_customer);
            }
        }

        /// <summary>
        /// Closes this window without saving the data.
        /// </summary>
        private void CommandCancelExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Closing here leaves Saved as set by any earlier Apply; nothing typed since then
                // is written to the destination.
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandSaveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Save shows its own error dialog on failed checks and returns false, so the
                // window stays open for corrections; an exception is only logged and also keeps it
                // open.
                bool success = this.Save();

                if (success)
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

        private void CommandApplyExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Same as the save command except that the window stays open after success, so the
                // user can keep editing and save again.
                bool success = this.Save();

                if (success)
                {
                    _saved = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Translates all controls
        /// </summary>
        public void TranslateControls(DataCollection dataCollection)
        {
            CultureControls.InitializeCulture(dataCollection);
            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);

            this.Title = controlTranslator.TranslateCode("TitleTourPlanHandler");
            controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            controlTranslator.TranslateButton(ButtonApply, "ButtonApply");
            controlTranslator.TranslateLabel(LabelCustomer, "FormCustomer");
            controlTranslator.TranslateLabel(LabelCompany, "FormCompany");
            controlTranslator.TranslateLabel(LabelStreet, "FormStreet");
            controlTranslator.TranslateLabel(LabelZipcode, "FormZipcode");
            controlTranslator.TranslateLabel(LabelCity, "FormCity");
            controlTranslator.TranslateLabel(LabelNotice, "FormNotice");
            controlTranslator.TranslateLabel(LabelEmail, "FormEmail");
            controlTranslator.TranslateLabel(LabelTel, "FormTel");
            controlTranslator.TranslateLabel(LabelDateAccepted, "FormDateInquiryConfirmation");
        }

        /// <summary>
        /// Saves this handler's information in its DataCollection, and if necessary in the Databasestorage
        /// </summary>
        public bool Save()
        {
            // Starts as true, so with no customer held the method writes nothing, shows no message
            // and reports success; the save command then sets Saved and closes the window.
            bool success = true;
            // Collects one translated message per failed check, so every missing field is reported
            // in a single dialog instead of stopping at the first.
            StringBuilder messageString = new StringBuilder();
            if (_customer != null)
            {
                // Each check writes its field onto the destination as soon as it passes, so a
                // failed Save can still leave valid fields changed on the object. For example,
                // with the street empty and the city filled, the city is written, the street error
                // is collected, nothing is stored and false is returned.
                if (!string.IsNullOrWhiteSpace(TextBoxCustomer.Text))
                {
                    _tourDestination.Customer = _customer;
                    _tourDestination.CustomerHashcode = _customer.Hashcode;
                    _tourDestination.Notice = TextBoxNotice.Text;
                    // IsChecked is a nullable bool; reading Value throws if the check box is ever
                    // in its indeterminate state.
                    _tourDestination.DateAccepted = CheckBoxDateAccepted.IsChecked.Value;
                }
                else
                {
                    messageString.Append(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageChooseCustomer"));
                }
                if (!string.IsNullOrWhiteSpace(TextBoxStreet.Text))
                {
                    _tourDestination.CustomerStreet = TextBoxStreet.Text;
                }
                else
                {
                    messageString.Append(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidStreet"));
                }
                if (!string.IsNullOrWhiteSpace(TextBoxCity.Text))
                {
                    _tourDestination.CustomerCity = TextBoxCity.Text;
                }
                else
                {
                    messageString.Append(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidCity"));
                }
                if (!string.IsNullOrWhiteSpace(TextBoxZipcode.Text))
                {
                    _tourDestination.CustomerZipcode = TextBoxZipcode.Text;
                }
                else
                {
                    messageString.Append(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidZipcode"));
                }
                // Company may be empty and is copied without a check; the country is not on the
                // form and always comes from the held customer.
                _tourDestination.CustomerCompany = TextBoxCompany.Text;
                _tourDestination.CustomerCountry = _customer.Country;

                // An empty message means every check passed; this relies on each translated error
                // text being non-blank.
                if (string.IsNullOrWhiteSpace(messageString.ToString()))
                {
                    // The flag is set before the hand-off so the destination carries it when it
                    // reaches AddUnique and StoringProcessor.
                    _tourDestination.HasChanged = true;
                    _dataCollection.TourDestinations.AddUnique(_tourDestination);
                    StoringProcessor.HandleStorable(_tourDestination);
                }
                else
                {
                    // Nothing is stored on this path; the collected messages are shown together in
                    // one dialog, with this window passed as its parent.
                    PopupControls.ErrorDialogue(this, _dataCollection.Configuration, messageString.ToString(), _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorTitle"), false);
                    success = false;
                }
            }
            return success;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Stops the splash screen once this window has loaded, then brings this window to
                // the front.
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
                // Reactivates the owner after closing so focus returns to the window that opened
                // this dialog; windows shown without an owner skip this.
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
    }
}
