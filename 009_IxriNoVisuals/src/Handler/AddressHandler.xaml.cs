/*
 * A WPF window for creating or editing one address-type Person and writing it back to the data
 * store. Each constructor fixes the edit mode and then runs Initialize, which sets up the
 * sub-controls, commands, translations and optional field groups; AugmentForm then copies a person
 * into the fields. Save is reached from the save and apply commands or from the closing prompt. It
 * copies the fields back into the current person, then either queues an insert or hands the record
 * to StoringProcessor as an update. When inserting with an adressor, a list of that person's used
 * addresses is shown: hovering an entry previews it, and clicking one fills and unlocks the form.
 */
namespace IxriNo.Visuals.Handler
{
    using TextBlock = System.Windows.Controls.TextBlock;
    using System;
    using IxriNo.DataWarehouse;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Models;
    using IxriNo.DataWarehouse.Models.Enum;
    using IxriNo.DataWarehouse.Models.Storable;
    using IxriNo.Visuals.Controller;
    using IxriNo.Visuals.Models;
    using IxriNo.Visuals.Buttons;
    using IxriNo.Visuals.Resources;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// Interaktionslogik für AddressHandler.xaml
    /// </summary>
    public partial class AddressHandler : Window, IStorableHandler<Person>, IStorableHandlerUserControl<Person>, IStorableHandlerUserControl, IWindow
    {
        #region Fields

        /// <summary>
        /// Assigned first in Initialize, because the sub-control setup, the address lookup and the
        /// translation all read it.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// The person being edited and saved. Save passes this field by ref, so the general address
        /// control can assign a different instance to it.
        /// </summary>
        private Person _currentStorable;
        /// <summary>
        /// The three show flags are fixed in Initialize. AugmentForm,
        /// PutCurrentUIIntoCurrentStorable and Save read them to decide whether Name2, Email and
        /// the loading fields are read or written at all.
        /// </summary>
        private bool _showCompanyName2;
        private bool _showLoadingUnloadingFields;
        private bool _showEmail;
        /// <summary>
        /// The person whose used addresses are listed. When it is null, or the mode is UPDATE, the
        /// last-used panel stays collapsed.
        /// </summary>
        private Person _adressor;

        #endregion

        #region Routed commands

        /// <summary>
        /// Each window has its own command instances. HandleCommandBindings binds them to handlers,
        /// buttons and key gestures.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        #endregion
        
        #region Constructor and Initialization

        public AddressHandler(DataCollection dataCollection, PersonType personType, PersonVariation personVariation, IPersonChooseManager personChooseManager, bool showCompanyName2 = false, bool showLoadingUnloadingFields = false, Person adressor = null, Client client = null, bool showEmail = false)
        {
            InitializeComponent();
            // EditMode must be set before Initialize, because InitializeLastUsedAddresses checks
            // it to decide whether to show the last-used panel.
            EditMode = EditMode.INSERT;
            if(client == null)
            {
                // Only the insert constructor fills in a missing client from
                // dataCollection.CurrentClient; the update constructor passes client through as
                // given.
                client = dataCollection.CurrentClient;
            }
            this.Initialize(dataCollection, personType, personChooseManager, showCompanyName2, showLoadingUnloadingFields, adressor, client, showEmail);

            // Control relevant
            this.ButtonApply.IsEnabled = false;

            // Picks the concrete Person subclass that matches personType: Customer, Supplier, Crew
            // or PersonUser.
            if (personType == PersonType.Customer)
            {
                this.CurrentStorable = new Customer();
            }
            else if (personType == PersonType.Supplier)
            {
                this.CurrentStorable = new Supplier();
            }
            else if (personType == PersonType.Crew)
            {
                this.CurrentStorable = new Crew();
            }
            else if (personType == PersonType.User)
            {
                this.CurrentStorable = new PersonUser();
            }

            // The flags mark a new record that exists in memory but is not yet stored and has no
            // pending changes.
            this.CurrentStorable.IsLoaded = true;
            this.CurrentStorable.IsStored = false;
            this.CurrentStorable.HasChanged = false;

            // This variation is kept only until Save, which sets PersonVariation to Address for
            // every insert.
            this.CurrentStorable.PersonVariation = personVariation;
            // With overwrite on, AugmentForm stores the same new object in _currentStorable again
            // and fills the form from it.
            this.AugmentForm(this.CurrentStorable);
        }
        
        public AddressHandler(DataCollection dataCollection, PersonType personType, IPersonChooseManager personChooseManager, Person person, bool showCompanyName2 = false, bool showLoadingUnloadingFields = false, Person adressor = null, Client client = null, bool showEmail = false)
        {
            InitializeComponent();
            EditMode = EditMode.UPDATE;
            this.Initialize(dataCollection, personType, personChooseManager, showCompanyName2, showLoadingUnloadingFields, adressor, client, showEmail);

            // The existing person is marked as loaded before it is shown; AugmentForm then makes
            // it the current storable.
            person.IsLoaded = true;
            this.AugmentForm(person);
        }

        /// <summary>
        /// Order matters here: the show flags are stored in their fields before any AugmentForm
        /// call, so the constructors' AugmentForm sees them.
        /// </summary>
        public void Initialize(DataCollection dataCollection, PersonType personType, IPersonChooseManager personChooseManager, bool showCompanyName2, bool showLoadingUnloadingFields = false, Person adressor = null, Client client = null, bool showEmail = false)
        {
            _dataCollection = dataCollection;
            this.PersonType = personType;
            PersonHandlerGeneralAddressUserControl.Initialize(_dataCollection, this, client);
            this.PersonSynchronizeRelationsUserControl.Initialize(_dataCollection, this, personChooseManager);
            // This reads EditMode, which each constructor has already set.
            this.InitializeLastUsedAddresses(adressor);
            // The combo box items come from the translatable LoadingType collection. AugmentForm
            // and Save match and read SelectedItem against these objects.
            this.ComboBoxLoadingType.ItemsSource = StaticTranslatableEnumCollection<LoadingType>.GetObjects();

            this.HandleCommandBindings();
            this.HandleTranslation();
            _showCompanyName2 = showCompanyName2;
            this.ShowCompanyName2(_showCompanyName2);

            _showLoadingUnloadingFields = showLoadingUnloadingFields;
            this.ShowLoadingUnloadingFields(_showLoadingUnloadingFields);

            _showEmail = showEmail;
            this.ShowEmail(_showEmail);
        }

        #region Last used adresses

        /// <summary>
        /// In insert mode with an adressor, the general grid and Save stay disabled until an entry
        /// is clicked; ListBoxLastUsedAdresses_MouseLeftButtonUp enables them again.
        /// </summary>
        private void InitializeLastUsedAddresses(Person adressor)
        {
            _adressor = adressor;
            
            if (EditMode == EditMode.INSERT && this._adressor != null)
            {
                this.BorderLastUsedAdresses.Visibility = Visibility.Visible;
                this.GridLastUsedAdresses.Visibility = Visibility.Visible;

                this.GridGeneral.IsEnabled = false;
                this.ButtonSave.IsEnabled = false;

                RefreshListBox();

            }
            else
            {
                this.BorderLastUsedAdresses.Visibility = Visibility.Collapsed;
                this.GridLastUsedAdresses.Visibility = Visibility.Collapsed;
            }
        }

        private void RefreshListBox()
        {
            // For an archive copy, the lookup uses SourceHashcode rather than the copy's own
            // Hashcode.
            string hashcode = this._adressor is IArchiveCopy ? (this._adressor as IArchiveCopy).SourceHashcode : this._adressor.Hashcode;
            // The supplier flag is passed to the lookup with the hashcode; every other person type
            // passes false.
            bool isSupplier = this._adressor.PersonType == PersonType.Supplier;
            var lastUsedAdresses = AddressController.GetUsedAddressesFromPerson(this._dataCollection, hashcode, isSupplier);
            this.ListBoxLastUsedAdresses.ItemsSource = lastUsedAdresses;
            // Styling waits until Loaded priority, because ContainerFromIndex returns null until
            // the ListBox has generated its item containers.
            Dispatcher.BeginInvoke(
            new Action(() =>
            {
                // Any failure while styling is logged against the current storable and does not
                // reach the caller.
                try
                {
                    var objListBoxItem = ListBoxLastUsedAdresses.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem;                        // erstes Listboxitem, weil nur ein Titel im Label angezeigt werden soll
                    if (objListBoxItem != null)
                    {
                        var objTextBlock = objListBoxItem.FindChild<TextBlock>("TextBlock");                                            // TextBlock des ersten Listeneintrag holen
                        if (objTextBlock != null)
                        {
                            objTextBlock.FontWeight = FontWeights.Bold;                                                                 // Label fett setzen
                        }
                        var objButtonDelete = objListBoxItem.FindChild<ButtonDeleteSmall>("ButtonDelete");                              // Löschbutton holen
                        if (objButtonDelete != null)
                        {
                            objButtonDelete.Visibility = Visibility.Collapsed;                                                          // und ausblenden
                        }
                    }
                }
                catch (Exception ex)
                {
                    ex.Log(CurrentStorable);
                }
            }), System.Windows.Threading.DispatcherPriority.Loaded);
        }


        #endregion

        /// <summary>
        /// This changes only visibility. _showCompanyName2 stays as Initialize set it, so load and
        /// save keep following that flag.
        /// </summary>
        public void ShowCompanyName2(bool show)
        {
            this.GridName2.Visibility = show ? Visibility.Visible : Visibility.Collapsed;            
        }

        public void ShowLoadingUnloadingFields(bool show)
        {
            this.GridLoading.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }

        public void ShowSynchronizingTab(bool show)
        {
            this.TabItemSynchronizeRelations.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }
        
        public void ShowEmail(bool show)
        {
            this.GridEmail.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }

        #endregion

        #region Properties

        /// <summary>
        /// A plain wrapper over _currentStorable with no change tracking.
        /// </summary>
        public Person CurrentStorable
        {
            get
            {
                return this._currentStorable;
            }
            set
            {
                this._currentStorable = value;
            }
        }

        /// <summary>
        /// Property Saved
        /// Gibt an, ob Daten dieses Controls gespeichert wurden.
        /// </summary>
        public bool Saved { get; set; }
        
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// Fixed by the constructor: INSERT for a new person, UPDATE for an existing one.
        /// </summary>
        public EditMode EditMode { get; private set; }

        public PersonType PersonType { get; private set; }

        public object TabToOpen { get; set; }

        public object ObjectToSelect { get; set; }
        #endregion

        #region Commands

        /// <summary>
        /// Methode zur Initialisierung von Handlerevents (Command)
        /// </summary>
        private void HandleCommandBindings()
        {
            //Command for Save
            CommandBinding commandSave = new CommandBinding(this.CommandSave, this.CommandSave_Executed);
            // Each command is added to the window's CommandBindings and assigned to its button, so
            // clicks and key gestures go through the same handler.
            this.CommandBindings.Add(commandSave);
            this.ButtonSave.Command = CommandSave;

            // Command for Cancel
            CommandBinding commandCancel = new CommandBinding(this.CommandCancel, this.CommandCancel_Executed);
            this.CommandBindings.Add(commandCancel);
            this.ButtonCancel.Command = CommandCancel;

            // Command for Apply
            CommandBinding commandApply = new CommandBinding(this.CommandApply, this.CommandApply_Executed, this.CanApply);
            this.CommandBindings.Add(commandApply);
            this.ButtonApply.Command = CommandApply;

            // Ctrl+S runs Apply, Ctrl+Enter runs Save, and Escape runs Cancel.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// The result follows ButtonApply.IsEnabled, so Apply can run only when that button is
        /// enabled, which is the update case.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.ButtonApply.IsEnabled;
        }

        /// <summary>
        /// Validates, saves, sets Saved and then closes. Setting Saved before Close means
        /// Window_Closing does not ask about saving again.
        /// </summary>
        private void CommandSave_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                var errorMessage = string.Empty;
                if (this.Validate(ref errorMessage))
                {
                    this.Save();
                    this.Saved = true;
                    this.Close();
                }
                else
                {
                    // When validation fails, the window stays open and the message from the
                    // general address control is shown.
                    PopupControls.ShowValidationErrorPopup(this, this._dataCollection, errorMessage);
                }
            }
            catch(Exception ex)
            {
                ex.Log(this.CurrentStorable);
            }
        }        

        private void CommandCancel_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log(this.CurrentStorable);
            }
        }

        /// <summary>
        /// Same as Save but the window stays open, so the user can keep editing after the data has
        /// been written.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                var errorMessage = string.Empty;
                if (this.Validate(ref errorMessage))
                {
                    this.Save();
                    this.Saved = true;
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, this._dataCollection, errorMessage);
                }
            }
            catch (Exception ex)
            {
                ex.Log(this.CurrentStorable);
            }
        }
        

        #endregion

        #region Methods

        public void AugmentForm(Person storable)
        {
            this.AugmentForm(storable, true);
        }

        /// <summary>
        /// With overwrite set to false (the hover preview), the fields show the given person but
        /// _currentStorable is left unchanged. A null storable is replaced by an empty Person built
        /// from the configuration and client.
        /// </summary>
        public void AugmentForm(Person storable, bool overwriteCurrentStorable)
        {
            if (storable == null)
            {
                storable = new Person(this._dataCollection.Configuration, this._dataCollection.Client);
            }

            if (overwriteCurrentStorable)
            {
                this._currentStorable = storable;
            }
            
            // Optional fields are written only when their flag is set, so hidden controls keep
            // whatever text they already had.
            this.TextBoxCompany.Text = storable.Company;
           
            if (this._showCompanyName2)
            {
                this.TextBoxName2.Text = storable.Name2;
            }

            this.TextBoxTel.Text = storable.Tel;
            this.TextBoxFax.Text = storable.Fax;

            if (this._showLoadingUnloadingFields)
            {
                this.ComboBoxLoadingType.SelectedItem = this._currentStorable.LoadingType;                
                this.DateTimeLoadingTime.SetDateTime(this._currentStorable.LoadingDateTime);
            }

            if (this._showEmail)
            {
                this.TextBoxEmail.Text = storable.Email;
            }

            // The general address and synchronize controls fill their own sections from the same
            // person.
            this.PersonHandlerGeneralAddressUserControl.AugmentForm(storable);
            this.PersonSynchronizeRelationsUserControl.AugmentForm(storable);
        }

        public void EnableReadOnlyForm(bool readOnly, string message)
        {
            this.IsReadOnly = readOnly;
        }

        /// <summary>
        /// Only the general address control decides validity here. Its error message is discarded
        /// in this overload.
        /// </summary>
        public bool Validate()
        {
            string notUsed = string.Empty;
            return this.PersonHandlerGeneralAddressUserControl.FormIsValid(this._dataCollection, ref notUsed);
        }

        public bool Validate(ref string errorMessage)
        {
            return this.PersonHandlerGeneralAddressUserControl.FormIsValid(this._dataCollection, ref errorMessage);
        }

        /// <summary>
        /// Copies the UI into the current person, then the loading fields, then saves the
        /// sub-controls, and only then stores according to EditMode. It returns true once it
        /// finishes; exceptions go to the calling handler, which logs them.
        /// </summary>
        public bool Save()
        {
            this.PutCurrentUIIntoCurrentStorable();

            // The loading type is taken from SelectedItem; if no item is selected, LoadingType
            // becomes null.
            if (this._showLoadingUnloadingFields)
            {
                this._currentStorable.LoadingType = this.ComboBoxLoadingType.SelectedItem as LoadingType;
                this._currentStorable.LoadingDateTime = this.DateTimeLoadingTime.GetDateTime();
            }

            this.PersonHandlerGeneralAddressUserControl.Save(ref this._currentStorable);
            this.PersonSynchronizeRelationsUserControl.Save();
            this.PersonSynchronizeRelationsUserControl.Save();

            if (this.EditMode == EditMode.INSERT)
            {
                // Each insert gets a fresh key: a GUID in "N" format, which is 32 hexadecimal
                // digits with no hyphens.
                this.CurrentStorable.Hashcode = Guid.NewGuid().ToString("N");
                
                this.CurrentStorable.IsLoaded = true;
                this.CurrentStorable.IsStored = false;
                // Every inserted record is stored with PersonVariation.Address, whatever variation
                // the constructor received.
                this.CurrentStorable.PersonVariation = PersonVariation.Address;

                // New records are queued for storing together with the handler's PersonType rather
                // than being written here.
                PersonStoringController.Enqueue(this._dataCollection, EditMode.INSERT, this.PersonType, this.CurrentStorable);
            }
            else if (this.EditMode == EditMode.UPDATE)
            {
                // Existing records are marked as changed before they are passed to
                // StoringProcessor.
                this.CurrentStorable.HasChanged = true;
                StoringProcessor.HandleStorable(this.CurrentStorable);
            }

            this.Saved = true;
            return true;
        }

        /// <summary>
        /// Only visible optional fields are copied, so a hidden Name2 or Email keeps the value it
        /// already had on the person.
        /// </summary>
        private void PutCurrentUIIntoCurrentStorable()
        {
            this._currentStorable.Company = this.TextBoxCompany.Text;

            if (this._showCompanyName2)
            {
                this._currentStorable.Name2 = this.TextBoxName2.Text;
            }

            if (this._showEmail)
            {
                this._currentStorable.Email = this.TextBoxEmail.Text;
            }
            this._currentStorable.Tel = this.TextBoxTel.Text;
            this._currentStorable.Fax = this.TextBoxFax.Text;
            this.PersonHandlerGeneralAddressUserControl.Save(ref this._currentStorable);
        }

        #endregion

        #region EventHandling

        /// <summary>
        /// Each control is translated by key. Note that LabelLoadingType uses the key "FormType".
        /// </summary>
        private void HandleTranslation()
        {
            ControlTranslator controlTranslator = ControlTranslator.Instance(this._dataCollection);

            controlTranslator.TranslateWindow(this, "AddressHandler");

            //Header
            controlTranslator.TranslateLabel(this.LabelCompany, "FormCompany");
            controlTranslator.TranslateLabel(this.LabelName2, "FormName2");
            controlTranslator.TranslateLabel(this.LabelLastUsedAdresses, "FormLastUsedAdresses");
            controlTranslator.TranslateLabel(this.LabelTel, "FormTel");
            controlTranslator.TranslateLabel(this.LabelEmail, "FormEmail");
            controlTranslator.TranslateLabel(this.LabelFax, "FormFax");

            controlTranslator.TranslateLabel(this.LabelLoadingDateTime, "FormLoadingDateTime");
            controlTranslator.TranslateLabel(this.LabelLoadingType, "FormType");
            //Tabs
            controlTranslator.TranslateTabItem(this.TabItemGeneral, "TabItemGeneral");
            controlTranslator.TranslateTabItem(this.TabItemSynchronizeRelations, "TabItemSynchronizeRelations");
            //Buttons
            controlTranslator.TranslateButton(this.ButtonSave, "ButtonSave");
            controlTranslator.TranslateButton(this.ButtonCancel, "ButtonCancel");
            controlTranslator.TranslateButton(this.ButtonApply, "ButtonApply");

        }
        
        /// <summary>
        /// Stops any splash screen and brings this window to the front once it has loaded.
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
                ex.Log(this.CurrentStorable);
            }
        }

        /// <summary>
        /// Gives focus back to the owner window, if there is one, after this window closes.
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
                ex.Log(this.CurrentStorable);
            }
        }

        /// <summary>
        /// The prompt appears only if Save is enabled, the current user's setting asks for it, and
        /// nothing has been saved. In last-used mode with no entry picked, Save is disabled, so the
        /// window closes without asking.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (this.ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !this.Saved)
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, this._dataCollection.Configuration, this._dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), this._dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"), MessageBoxResult.None);
                    // Yes validates and saves; if validation fails, the errors are shown and the
                    // close is cancelled. No closes without saving. Cancel keeps the window open.
                    if (result == MessageBoxResult.Yes)
                    {
                        string errorMessage = null;
                        if (this.Validate(ref errorMessage))
                        {
                            this.Save();
                            this.Saved = true;
                        }
                        else
                        {
                            PopupControls.ShowValidationErrorPopup(this, this._dataCollection, errorMessage);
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
                ex.Log(this.CurrentStorable);
            }
        }

        #endregion

        /// <summary>
        /// Hover previews an entry only while nothing is selected. It resets every item's
        /// background, highlights the item under the mouse and shows it with overwrite off, so
        /// CurrentStorable stays unchanged.
        /// </summary>
        private void ListBoxLastUsedAdresses_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                var directlyOverObj = e.MouseDevice.DirectlyOver;
                // After an entry has been clicked, SelectedItem is set, so moving the mouse no
                // longer replaces the form contents.
                if (directlyOverObj != null && directlyOverObj is FrameworkElement && this.ListBoxLastUsedAdresses.SelectedItem == null)
                {
                    foreach (var item in this.ListBoxLastUsedAdresses.Items)
                    {
                        var currentItem = this.ListBoxLastUsedAdresses.ItemContainerGenerator.ContainerFromItem(item) as ListBoxItem;
                        if (currentItem != null)
                        {
                            currentItem.Background = new SolidColorBrush(Colors.White);
                        }
                    }

                    ListBoxItem objListBoxItem = ((FrameworkElement)directlyOverObj).FindAncestor<ListBoxItem>();
                    
                    if (objListBoxItem != null)
                    {
                        objListBoxItem.Background = new SolidColorBrush(Colors.LightGray);

                        // The item's DataContext is cast directly to Person; if it is not a
                        // Person, the exception is caught and logged.
                        var objLastUsedAdressesPerson = (Person)objListBoxItem.DataContext;
                        this.AugmentForm(objLastUsedAdressesPerson, false);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        /// <summary>
        /// A click commits the selected entry. It becomes CurrentStorable and the form and Save are
        /// enabled. In insert mode, Save then queues it as an insert under a new hashcode.
        /// </summary>
        private void ListBoxLastUsedAdresses_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                foreach (var item in this.ListBoxLastUsedAdresses.Items)
                {
                    var currentItem = this.ListBoxLastUsedAdresses.ItemContainerGenerator.ContainerFromItem(item) as ListBoxItem;
                    if (currentItem != null)
                    {
                        currentItem.Background = new SolidColorBrush(Colors.White);
                    }
                }

                var activeItem = this.ListBoxLastUsedAdresses.SelectedItem;
                if (activeItem != null)
                {
                    ListBoxItem objListBoxItem = this.ListBoxLastUsedAdresses.ItemContainerGenerator.ContainerFromItem(activeItem) as ListBoxItem;
                    if (objListBoxItem != null)
                    {
                        // The selected item gets a fixed highlight brush that sets it apart from
                        // the gray used for hover.
                        objListBoxItem.Background = (System.Windows.Media.SolidColorBrush)(new BrushConverter().ConvertFrom("#FF83D0E4"));
                    }

                    this.AugmentForm(activeItem as Person);
                    this.GridGeneral.IsEnabled = true;
                    this.ButtonSave.IsEnabled = true;
                }
                else
                {
                    // With no selection, the form and Save are locked again, which matches the
                    // state set in InitializeLastUsedAddresses.
                    this.GridGeneral.IsEnabled = false;
                    this.ButtonSave.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        /// <summary>
        /// Archives the clicked entry through its own Update call and then reloads the list.
        /// RefreshListBox hides this button on the first entry, so that entry cannot be archived
        /// from here.
        /// </summary>
        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var objButtonDelete = sender as Button;
                if (objButtonDelete != null)
                {
                    var lastUsedAdress = objButtonDelete.DataContext as Person;
                    if (lastUsedAdress != null)
                    {
                        lastUsedAdress.IsArchived = true;
                        lastUsedAdress.Update();

                        this.RefreshListBox();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }
    }
}
