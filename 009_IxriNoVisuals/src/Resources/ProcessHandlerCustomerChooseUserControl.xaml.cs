/*
 * A WPF user control that lets a process form pick, create or edit the person attached to it and
 * change that person's contact. Initialize must run first: it stores the owner window, data
 * collection and person type, translates the texts, binds the four routed commands and chooses
 * which menu the new-person button offers. Each command opens a modal dialog through a handler
 * obtained from Di; when the dialog reports Saved, the result goes through RenderFormCustomer and
 * is then raised through the matching event. SelectedCustomer is the shared state that the contact
 * change, editing, IsValid and Save all read. Save copies discount, bank, tax and delivery fields
 * from the chosen person onto the person held by a Process or ProcessProject.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für ProcessHandlerCustomerChooseUserControl.xaml
    /// </summary>
    public partial class ProcessHandlerCustomerChooseUserControl : UserControl
    {
        /// <summary>
        /// Raised only after a dialog reported Saved and the person was rendered; the sender is the
        /// command sender and the argument is the rendered person.
        /// </summary>
        public event EventHandler<Person> OnPersonChoosed;
        public event EventHandler<Person> OnPersonCreated;
        public event EventHandler<Person> OnPersonEdited;
        public event EventHandler<Person> OnContactChoosed;
        /// <summary>
        /// Set by Initialize and null before it, so the commands, ResetFormCustomer and IsValid all
        /// depend on Initialize having run.
        /// </summary>
        private Window _owner;
        private DataCollection _dataCollection;
        private PersonType _personType;

        /// <summary>
        /// Der Processtypen um die richtigen customenumbers zu bekommen
        /// </summary>
        public ProcessType ProcessType { get; set; }
        /// <summary>
        /// Die Variation um das Szenario zu kennen weil ich nicht alle combinationen anbieten will, aber auch nicht alle Kunden benötige wenn ich ein Angebot schreibe
        /// </summary>
        public ProcessVariation ProcessVariation { get; set; }

        /// <summary>
        /// The person currently shown, set by RenderFormCustomer or from outside; CanChangeContact,
        /// editing, IsValid and Save all read it.
        /// </summary>
        public Person SelectedCustomer { get; set; }

        /// <summary>
        /// While true, the choose and new-person commands show a validation popup and return
        /// without opening a dialog, so the chosen supplier stays fixed once articles exist.
        /// </summary>
        public bool PositionsForSupplierExists { get; set; }

        public ProcessHandlerCustomerChooseUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each call adds a new set of command bindings, so call it once per control. The optional
        /// person type decides labels, rights checks and which new-person menu is shown.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, PersonType personType = null, ProcessType processType = null)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _personType = personType;
            ProcessType = processType;
            Translate(dataCollection, personType);
            HandleCommandBindings();
            // Both flag pairs start hidden until the owner sets them.
            ShowFlag(false, false);
            ShowReturnFlag(false, false);

            // Crew gets none of these three menu calls, so for Crew the button keeps its default
            // menu.
            if (_personType == PersonType.Customer)
            {
                ButtonNewPerson.ShowOnlyCustomerMenu();
            }
            else if (_personType == PersonType.Supplier)
            {
                ButtonNewPerson.ShowOnlySupplierMenu();
            }
            else if (_personType == null)
            {
                ButtonNewPerson.ShowNoCrewMenu();
            }

            ButtonNewPerson.CollapseMainButtonText();
        }

        /// <summary>
        /// Both defaults are true, so a call without arguments collapses both alternate address
        /// grids.
        /// </summary>
        public void HideAlternativeAddress(bool hideAlternateAddress = true, bool hideAlternateReturnAddress = true)
        {
            GridAlternateAddress.Visibility = hideAlternateAddress ? Visibility.Collapsed : Visibility.Visible;
            GridAlternateReturnAddress.Visibility = hideAlternateReturnAddress ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Public fields, one RoutedCommand instance per control; they only do something after
        /// HandleCommandBindings has bound them.
        /// </summary>
        public RoutedCommand CommandChoosePerson = new RoutedCommand();
        public RoutedCommand CommandNewPerson = new RoutedCommand();
        public RoutedCommand CommandEditPerson = new RoutedCommand();
        public RoutedCommand CommandChangeContact = new RoutedCommand();
        /// <summary>
        /// Commands aktivieren
        /// </summary>
        private void HandleCommandBindings()
        {
            // Personenauswahl
            CommandBinding cbChooseCustomer = new CommandBinding(CommandChoosePerson, CommandChoosePersonExecute);
            // The binding sits on this control, so the command raised by the child image or button
            // routes up to it and reaches the handler.
            CommandBindings.Add(cbChooseCustomer);
            ImageChooseCustomer.Command = CommandChoosePerson;

            // Neue Person
            CommandBinding cbNewPerson = new CommandBinding(CommandNewPerson, CommandNewPersonExecute, CanNewPerson);
            CommandBindings.Add(cbNewPerson);
            ButtonNewPerson.SetDefaultCommandParameters();
            ButtonNewPerson.Command = CommandNewPerson;

            // Person bearbeiten
            CommandBinding cbEditPerson = new CommandBinding(CommandEditPerson, CommandEditPersonExecute, CanEditPerson);
            CommandBindings.Add(cbEditPerson);
            ImageEditCustomer.Command = CommandEditPerson;

            // Ansprechpartner ändern
            CommandBinding cbChangeContact = new CommandBinding(CommandChangeContact, CommandChangeContactExecuted, CanChangeContact);
            CommandBindings.Add(cbChangeContact);
            ButtonChangeContact.Command = CommandChangeContact;
        }

        private void CanNewPerson(object s, CanExecuteRoutedEventArgs e)
        {
            // True only when the stored type is Crew, Customer or Supplier and the user's combined
            // rights bitmask grants CREATE in the matching container; Crew uses the literal
            // container "CREW". A null person type matches no branch and yields false. For
            // example, a Customer type whose user lacks the Customer CREATE right disables the
            // button.
            e.CanExecute = ((_personType == PersonType.Crew && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CREW", "CREATE"))
                            || (_personType == PersonType.Customer && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Customer, "CREATE"))
                            || (_personType == PersonType.Supplier && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Supplier, "CREATE")));
        }

        private void CanEditPerson(object s, CanExecuteRoutedEventArgs e)
        {
            // Same pattern with the EDIT right. Whether the opened dialog is read-only is decided
            // separately in CommandEditPersonExecute.
            e.CanExecute = ((_personType == PersonType.Crew && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CREW", "EDIT"))
                            || (_personType == PersonType.Customer && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Customer, "EDIT"))
                            || (_personType == PersonType.Supplier && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Supplier, "EDIT")));
        }

        private void CanChangeContact(object sender, CanExecuteRoutedEventArgs e)
        {
            // The contact change passes SelectedCustomer and its PersonType to the chooser, so it
            // must not run without a selection.
            e.CanExecute = (SelectedCustomer != null);
        }

        /// <summary>
        /// Personenauswahl starten
        /// </summary>
        private void CommandChoosePersonExecute(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (PositionsForSupplierExists)
                {
                    //Ausgewähltem Lieferanten kann man nicht mehr tauschen falls Artikel schon ausgewählt wurden
                    PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageUnableToChangeSupplierWhenArticlesSelected"));
                    return;
                }

                // The handler gets the stored person type and process type. The process variation
                // is set afterwards, and ShowDialog blocks until the chooser closes.
                var handler = Di.Get<IPersonChooseManager>().CreateNewPersonChooseHandler(_dataCollection, _personType, null, null, ProcessType, false);
                handler.ForProcessVariation = ProcessVariation;
                handler.Owner = _owner;
                handler.ShowDialog();

                if (handler.Saved)
                {
                    // Merges the chosen person with the alternate contact and address picked in
                    // the dialog; this composed person is what gets rendered and raised.
                    var person = PersonSynchronizeController.ComposePerson(handler.CurrentPerson, handler.AlternateContact, handler.AlternateAddress);

                    // Stays true unless the reminder check below rejects the person.
                    bool showPerson = true;
                    if (handler.CurrentPerson != null)
                    {
                        if (handler.CurrentPerson != null && !string.IsNullOrEmpty(handler.CurrentPerson.Popup))
                        {
                            // A non-empty Popup text on the chosen person is shown to the user as
                            // a notification before it is taken over.
                            PopupControls.OkDialogue(_owner, _dataCollection.Configuration, handler.CurrentPerson.Popup, _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupHeaderNotification"));
                        }

                        // When the person has reminders, the lock warning is always shown. For an
                        // Offer the person is still accepted; for any other variation the choice
                        // is dropped, with no render and no event, and SelectedCustomer stays as
                        // before.
                        if (handler.CurrentPerson != null && ProcessController.CheckCustomerForReminders(_dataCollection, handler.CurrentPerson.Hashcode))
                        {
                            PopupControls.OkDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("PopUpWarningReminderCustomerLocked"), _dataCollection.Configuration.TranslationCollection.GetTranslation("PopUpWarningReminderCustomerLockedHeadline"));

                            if (ProcessVariation != ProcessVariation.Offer)
                            {
                                showPerson = false;
                            }
                        }
                    }

                    if (showPerson)
                    {
                        RenderFormCustomer(person);
                        OnPersonChoosed?.Invoke(sender, person);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so a failing dialog or check leaves the
                // control in whatever state it had reached.
                ex.Log();
            }
        }

        /// <summary>
        /// Person anlegen
        /// </summary>
        private void CommandNewPersonExecute(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (PositionsForSupplierExists)
                {
                    //Ausgewähltem Lieferanten kann man nicht mehr tauschen falls Artikel schon ausgewählt wurden
                    PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageUnableToChangeSupplierWhenArticlesSelected"));
                    return;
                }

                // The parameter must be a List<string> holding the person type code at index 0 and
                // the variation code at index 1. Any other parameter makes the command do nothing,
                // and a list with fewer than two entries throws and is logged.
                if (e.Parameter is List<string>)
                {
                    var param = e.Parameter as List<string>;

                    var handler = Di.Get<IPersonHandlerManager>().CreateNewPersonHandler(_dataCollection, PersonType.GetType(param[0]), PersonVariation.GetVariation(_dataCollection.Configuration, param[1]));
                    handler.Owner = _owner;
                    handler.ShowDialog();
                    if (handler.Saved)
                    {
                        // Rendered before the popup and the history entry, so SelectedCustomer
                        // already holds the new person when OnPersonCreated fires.
                        RenderFormCustomer(handler.CurrentStorable);

                        if (handler.CurrentStorable != null && !string.IsNullOrEmpty(handler.CurrentStorable.Popup))
                        {
                            PopupControls.OkDialogue(_owner, _dataCollection.Configuration, handler.CurrentStorable.Popup, _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupHeaderNotification"));
                        }

                        // Writes a creation history entry whose participator type is derived from
                        // the new person's own type, not from the control's stored type.
                        HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.ParticipatorTypeFromPersonType(_dataCollection.Configuration, handler.CurrentStorable.PersonType), handler.CurrentStorable);
                        OnPersonCreated?.Invoke(sender, handler.CurrentStorable);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Person bearbeiten
        /// </summary>
        private void CommandEditPersonExecute(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // For an archive copy, the hash code of its source record is used, so the dialog
                // edits the live person rather than the copy. For example, a copy with
                // SourceHashcode "X" loads person "X".
                string customerHashcode = SelectedCustomer?.Hashcode;

                if (SelectedCustomer is IArchiveCopy customerArchive)
                {
                    customerHashcode = customerArchive.SourceHashcode;
                }

                // Without a selection or hash code nothing opens, but the finally block still
                // stops the splash screen.
                if (!string.IsNullOrEmpty(customerHashcode))
                {
                    // The loading indicator covers the lookup; the finally block stops it whether
                    // the load succeeds, finds nothing or throws.
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                    var customer = _dataCollection.GetPerson(customerHashcode, true);

                    if (customer != null)
                    {
                        // Read-only when the user lacks PROCESS/SAVE_PROCESS_CUSTOMER, independent
                        // of the EDIT right that CanEditPerson checks.
                        bool readOnly = !UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "SAVE_PROCESS_CUSTOMER");
                        var handler = Di.Get<IPersonHandlerManager>().CreateNewPersonHandler(_dataCollection, customer.PersonType, customer, readOnly);
                        handler.Owner = _owner;
                        handler.ShowDialog();

                        if (handler.Saved)
                        {
                            // The saved person replaces the selection, so a source record loaded
                            // for an archive copy becomes SelectedCustomer.
                            RenderFormCustomer(handler.CurrentStorable);
                            OnPersonEdited?.Invoke(sender, handler.CurrentStorable);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Ansprechpartner ändern
        /// </summary>
        private void CommandChangeContactExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // SelectedCustomer goes in as the fourth argument with its own person type, so the
                // chooser works on the current person rather than the control's stored type.
                var handler = Di.Get<IPersonChooseManager>().CreateNewPersonChooseHandler(_dataCollection, SelectedCustomer.PersonType, null, SelectedCustomer, ProcessType, false);
                handler.Owner = _owner;
                handler.ShowDialog();

                if (handler.Saved)
                {
                    // The result is composed as in the choose command, so alternate contact and
                    // address chosen here are carried into the rendered person.
                    var person = PersonSynchronizeController.ComposePerson(handler.CurrentPerson, handler.AlternateContact, handler.AlternateAddress);
                    RenderFormCustomer(person);
                    OnContactChoosed?.Invoke(sender, person);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Übersetzt ProcessHandler
        /// </summary>
        private void Translate(DataCollection dataCollection, PersonType personType)
        {
            var translator = ControlTranslator.Instance(dataCollection);
            translator.TranslateLabel(LabelPersonNumber, "FormPersonNumber");

            // Crew and a null person type both fall to the generic "FormPerson" label.
            if (personType == PersonType.Customer)
            {
                translator.TranslateLabel(LabelCustomer, "FormCustomer");
            }
            else if (personType == PersonType.Supplier)
            {
                translator.TranslateLabel(LabelCustomer, "FormSupplier");
            }
            else
            {
                translator.TranslateLabel(LabelCustomer, "FormPerson");
            }

            // Placeholder text shown until a person is rendered; ResetFormCustomer restores the
            // same key.
            TextBoxCustomer.Text = translator.TranslateCode("InfoNoticeChoosePerson");

            translator.TranslateButton(ButtonAlternateShippingAddressSmall, "ButtonShippingAddress");
            translator.TranslateButton(ButtonAlternateReturnShippingAddressSmall, "ButtonReturnShippingAddress");
            translator.TranslateButton(ButtonChangeContact, "GridChangeContact");

            ButtonNewPerson.Translate(translator);

            translator.TranslateToolTipOfButton(ImageEditCustomer, "ToolTipButtonEditCustomer");
            translator.TranslateToolTipOfButton(ImageChooseCustomer, "ToolTipButtonChooseCustomer");
        }

        /// <summary>
        /// Formular für ReadOnly-Modus aktivieren
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            // Read-only disables the selection controls only; the person number label and box are
            // governed by EnableFormCustomer.
            TextBoxCustomer.IsEnabled = !isReadOnly;
            ImageChooseCustomer.IsEnabled = !isReadOnly;
            ImageEditCustomer.IsEnabled = !isReadOnly;
            ButtonNewPerson.IsEnabled = !isReadOnly;
            ButtonChangeContact.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Formular Kunde setzen
        /// </summary>
        public void RenderFormCustomer(Person person)
        {
            // Reset runs first, so a null person leaves the placeholder text and clears
            // SelectedCustomer. The person number box keeps its previous text, and the fields are
            // enabled even for null.
            ResetFormCustomer();
            SelectedCustomer = person;

            if (person != null)
            {
                TextBoxPersonNumber.Text = person.CustomerNumber;
                TextBoxCustomer.Text = person.CompanyFirstnameLastname;
            }

            EnableFormCustomer(true);
        }

        /// <summary>
        /// Formular Kunde zurücksetzen
        /// </summary>
        private void ResetFormCustomer()
        {
            EnableFormCustomer(false);
            // Reads the translation through _dataCollection, so this requires Initialize to have
            // run.
            TextBoxCustomer.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeChoosePerson");
        }

        /// <summary>
        /// Die Felder auf dem Formular Person aktivieren/deaktivieren
        /// </summary>
        /// <param name="isEnabled">Boolescher Wert, true = aktivieren, false = deaktivieren</param>
        public void EnableFormCustomer(bool isEnabled)
        {
            LabelPersonNumber.IsEnabled = isEnabled;
            TextBoxPersonNumber.IsEnabled = isEnabled;
        }

        /// <summary>
        /// Die Flagge für den Sperre anzeigen oder Hinweis anzeigen bzw. ausblenden
        /// </summary>
        /// <param name="showRed">Boolscher Wert, true = anzeigen, false = ausblenden</param>
        /// <param name="showYellow">Boolscher Wert, true = anzeigen, false = ausblenden</param>
        public void ShowFlag(bool showRed, bool showYellow)
        {
            // Each flag is set independently, so red and yellow can both be visible at once.
            FlagRed.Visibility = showRed ? Visibility.Visible : Visibility.Collapsed;
            FlagYellow.Visibility = showYellow ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Die Flagge für Retouradresse anzeigen oder Hinweis anzeigen bzw. ausblenden
        /// </summary>
        /// <param name="showRed">Boolscher Wert, true = anzeigen, false = ausblenden</param>
        /// <param name="showYellow">Boolscher Wert, true = anzeigen, false = ausblenden</param>
        public void ShowReturnFlag(bool showRed, bool showYellow)
        {
            ReturnFlagRed.Visibility = showRed ? Visibility.Visible : Visibility.Collapsed;
            ReturnFlagYellow.Visibility = showYellow ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Prüfung ob Eingaben für die Person valide sind
        /// </summary>
        /// <param name="errorMessage">Fehlermeldung für Eingaben die ungültig sind</param>
        /// <returns></returns>
        public bool IsValid(ref string errorMessage)
        {
            // Builds on the incoming message, so several controls can collect their errors into
            // one string. For example, an incoming "A" plus a missing customer gives "A" followed
            // by the translated error and a line break.
            var errorBuilder = new StringBuilder(errorMessage);
            bool isValid = true;

            if (SelectedCustomer == null)
            {
                isValid = false;
                errorBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidCustomer"));
            }

            // Assigned even when valid; in that case the text is unchanged.
            errorMessage = errorBuilder.ToString();

            return isValid;
        }

        /// <summary>
        /// Formular in das Objekt 'Process' übertragen
        /// </summary>
        public void Save(ref Process process)
        {
            // Only process.Person is modified; the process reference itself is not replaced.
            Save(process.Person, SelectedCustomer, TextBoxPersonNumber.Text);
        }

        /// <summary>
        /// Formular in das Objekt 'Process' übertragen
        /// </summary>
        public void Save(ref ProcessProject processProject)
        {
            // Writes into the project's Customer instead of a process person.
            Save(processProject.Customer, SelectedCustomer, TextBoxPersonNumber.Text);
        }

        /// <summary>
        /// Formular in das Objekt 'Process' übertragen
        /// </summary>
        public static void Save(Person processPerson, Person selectedCustomer, string personNumber)
        {
            // An archived process person is re-pointed to the live record: the selected person's
            // SourceHashcode if it is an archive copy with a non-null one, otherwise its Hashcode.
            // selectedCustomer must be non-null here and below; IsValid reports a null selection.
            if (processPerson is IArchiveCopy processArchive)
            {
                processArchive.SourceHashcode = (selectedCustomer as IArchiveCopy)?.SourceHashcode ?? selectedCustomer.Hashcode;
            }

            // An empty person number keeps the customer number already stored on the process
            // person.
            if (!string.IsNullOrEmpty(personNumber))
            {
                processPerson.CustomerNumber = personNumber;
            }

            // Only the fields listed from here on are copied; this method does not touch names or
            // address fields.
            processPerson.DiscountRentalMaterial = selectedCustomer.DiscountRentalMaterial;
            processPerson.DiscountSaleMaterial = selectedCustomer.DiscountSaleMaterial;
            processPerson.DiscountConsumables = selectedCustomer.DiscountConsumables;
            processPerson.DiscountStaff = selectedCustomer.DiscountStaff;
            processPerson.DiscountTransport = selectedCustomer.DiscountTransport;
            processPerson.DiscountService = selectedCustomer.DiscountService;
            processPerson.TargetMargin = selectedCustomer.TargetMargin;
            processPerson.Delcredere = selectedCustomer.Delcredere;
            processPerson.CentralRegulationDiscount = selectedCustomer.CentralRegulationDiscount;
            processPerson.CreditLimit = selectedCustomer.CreditLimit;
            processPerson.PhoneIsBlocked = selectedCustomer.PhoneIsBlocked;
            processPerson.PersonGroupHashcode = selectedCustomer.PersonGroupHashcode;

            processPerson.Addition = selectedCustomer.Addition;
            processPerson.Addition2 = selectedCustomer.Addition2;
            processPerson.Addition3 = selectedCustomer.Addition3;

            processPerson.CustomerSince = selectedCustomer.CustomerSince;
            processPerson.Birthday = selectedCustomer.Birthday;
            processPerson.VAT = selectedCustomer.VAT;
            processPerson.AdvertisingAllowed = selectedCustomer.AdvertisingAllowed;
            processPerson.Details = selectedCustomer.Details;
            processPerson.Block = selectedCustomer.Block;

            // These copy references by hash code to the tax, shipping, payment, terms and
            // accounting records, not the records themselves.
            processPerson.TaxHashcode = selectedCustomer.TaxHashcode;
            processPerson.ShippingHashcode = selectedCustomer.ShippingHashcode;
            processPerson.PaymentHashcode = selectedCustomer.PaymentHashcode;
            processPerson.TermsHashcode = selectedCustomer.TermsHashcode;
            processPerson.AccountingHashcode = selectedCustomer.AccountingHashcode;

            // The first bank data set, including its validity flags.
            processPerson.AccountNumber = selectedCustomer.AccountNumber;
            processPerson.Currency = selectedCustomer.Currency;
            processPerson.BankCode = selectedCustomer.BankCode;
            processPerson.BankName = selectedCustomer.BankName;
            processPerson.BankAccountNumber = selectedCustomer.BankAccountNumber;
            processPerson.BankIBAN = selectedCustomer.BankIBAN;
            processPerson.BankBIC = selectedCustomer.BankBIC;
            processPerson.BankAccountHolder = selectedCustomer.BankAccountHolder;
            processPerson.BankPayPal = selectedCustomer.BankPayPal;
            processPerson.BankStreet = selectedCustomer.BankStreet;
            processPerson.BankCity = selectedCustomer.BankCity;
            processPerson.BankZipcode = selectedCustomer.BankZipcode;
            processPerson.BankIbanValid = selectedCustomer.BankIbanValid;
            processPerson.BankDataValid = selectedCustomer.BankDataValid;

            // The second bank data set mirrors the first; its validity flags are copied at the
            // end.
            processPerson.BankCode2 = selectedCustomer.BankCode2;
            processPerson.BankName2 = selectedCustomer.BankName2;
            processPerson.BankAccountNumber2 = selectedCustomer.BankAccountNumber2;
            processPerson.BankIBAN2 = selectedCustomer.BankIBAN2;
            processPerson.BankBIC2 = selectedCustomer.BankBIC2;
            processPerson.BankAccountHolder2 = selectedCustomer.BankAccountHolder2;
            processPerson.BankPayPal2 = selectedCustomer.BankPayPal2;
            processPerson.BankStreet2 = selectedCustomer.BankStreet2;
            processPerson.BankCity2 = selectedCustomer.BankCity2;
            processPerson.BankZipcode2 = selectedCustomer.BankZipcode2;

            // Delivery details taken over with the rest of the person data.
            processPerson.TruckApproachType = selectedCustomer.TruckApproachType;
            processPerson.DeliveryInformation = selectedCustomer.DeliveryInformation;

            processPerson.BankIban2Valid = selectedCustomer.BankIban2Valid;
            processPerson.BankData2Valid = selectedCustomer.BankData2Valid;
        }
    }
}
