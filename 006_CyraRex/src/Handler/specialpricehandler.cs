/*
 * Provides a WPF dialog that creates or edits a special price, which links a person and an article
 * to a price, a discount, a client, a calculation base, several flags and an optional date range.
 * Both constructors first run Initialize, which builds the controls, binds the commands and key
 * gestures, translates the labels, fills the combo boxes and attaches input validation. After
 * that, each constructor prefills the form, either from predefined person and article values or
 * from an existing SpecialPrice. Save can be reached through Save, Apply or the prompt shown on
 * closing. It validates the form, copies the controls into SpecialPrice, sets the storage flags
 * according to the edit mode and enqueues the price into the data collection's Storables. Callers
 * read Saved and SpecialPrice after the dialog closes, and may call EnableReadOnlyForm to lock
 * editing.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Ixrino;
using System.Windows.Input;
using IxriNo.Visuals.Resources;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaktionslogik für SpecialPriceHandler.xaml
    /// </summary>
    public partial class SpecialPriceHandler : Window
    {
        /// <summary>
        /// Shared source for configuration, translations, current user, clients, the SpecialPrices
        /// list and the Storables queue; it is assigned in Initialize before anything else reads
        /// it.
        /// </summary>
        DataCollection _dataCollection;
        /// <summary>
        /// Set by the constructor that ran; Save uses it to decide whether the price is added to
        /// SpecialPrices and which IsStored and HasChanged values it gets.
        /// </summary>
        EditMode _editMode;
        /// <summary>
        /// A non-null _predefinedPerson blocks choosing another person through CanSelectCustomer;
        /// _person is the current choice that Save writes into SpecialPrice.
        /// </summary>
        Person _predefinedPerson, _person;
        /// <summary>
        /// Works like the person pair; _article must be non-null for IsValid to pass.
        /// </summary>
        ArticleSummary _predefinedArticle, _article;

        /// <summary>
        /// Becomes true after a successful Save through Save, Apply or the closing prompt;
        /// Window_Closing checks it so it does not ask to save again.
        /// </summary>
        public bool Saved { get; private set; }
        /// <summary>
        /// A new instance in create mode or the caller's instance in edit mode; Save writes the
        /// form values into this object in place.
        /// </summary>
        public SpecialPrice SpecialPrice { get; private set; }

        #region Commands

        /// <summary>
        /// Must run after InitializeComponent because it assigns commands to buttons built from
        /// XAML; the RoutedCommand fields already exist because field initializers run before any
        /// constructor body. Ctrl+S applies without closing, Ctrl+Enter saves and closes, and
        /// Escape cancels.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding cbindSelectPerson = new CommandBinding(CommandSelectPerson, new ExecutedRoutedEventHandler(CommandSelectPersonExecuted), new CanExecuteRoutedEventHandler(CanSelectCustomer));
            this.CommandBindings.Add(cbindSelectPerson);
            ButtonSelectPerson.Command = CommandSelectPerson;

            CommandBinding cbindEditPerson = new CommandBinding(CommandEditPerson, new ExecutedRoutedEventHandler(CommandEditPersonExecuted), new CanExecuteRoutedEventHandler(CanEditCustomer));
            this.CommandBindings.Add(cbindEditPerson);
            ButtonEditPerson.Command = CommandEditPerson;

            CommandBinding cbindSelectArticle = new CommandBinding(CommandSelectArticle, new ExecutedRoutedEventHandler(CommandSelectArticleExecuted), new CanExecuteRoutedEventHandler(CanSelectArticle));
            this.CommandBindings.Add(cbindSelectArticle);
            ButtonSelectArticle.Command = CommandSelectArticle;

            CommandBinding cbindEditArticle = new CommandBinding(CommandEditArticle, new ExecutedRoutedEventHandler(CommandEditArticleExecuted), new CanExecuteRoutedEventHandler(CanEditArticle));
            this.CommandBindings.Add(cbindEditArticle);
            ButtonEditArticle.Command = CommandEditArticle;

            // Reuses ButtonSave_Click as the execute handler, so the Save button and Ctrl+Enter
            // both save and then close.
            CommandBinding cbindSave = new CommandBinding(CommandSave, new ExecutedRoutedEventHandler(ButtonSave_Click), new CanExecuteRoutedEventHandler(CanSave));
            this.CommandBindings.Add(cbindSave);
            ButtonSave.Command = CommandSave;

            // Has no can-execute handler, so Cancel stays available even when the form is
            // read-only.
            CommandBinding cbindCancel = new CommandBinding(CommandCancel, new ExecutedRoutedEventHandler(ButtonCancel_Click));
            this.CommandBindings.Add(cbindCancel);
            ButtonCancel.Command = CommandCancel;

            CommandBinding cbindApply = new CommandBinding(CommandApply, new ExecutedRoutedEventHandler(CommandApply_Executed), new CanExecuteRoutedEventHandler(CanApply));
            this.CommandBindings.Add(cbindApply);
            ButtonApply.Command = CommandApply;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CanSave(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly;
        }

        /// <summary>
        /// Follows the button's own IsEnabled, which the create constructor sets to false and
        /// EnableReadOnlyForm sets to the inverse of the read-only flag.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ButtonApply.IsEnabled;
        }

        private void CanSelectCustomer(object sender, CanExecuteRoutedEventArgs e)
        {
            // A person can be chosen only when the form is editable and the caller did not
            // predefine one.
            e.CanExecute = !IsReadOnly && _predefinedPerson == null;
        }

        private void CanEditCustomer(object sender, CanExecuteRoutedEventArgs e)
        {
            // Requires the current user's combined rights bitmask to grant "EDIT" in the Customer
            // container; whether _person is null is checked later, in the execute handler.
            e.CanExecute = !IsReadOnly && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Customer, "EDIT");
        }

        private void CanSelectArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && _predefinedArticle == null;
        }

        private void CanEditArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            // Uses the same rights check as for customers, but against the Article container.
            e.CanExecute = !IsReadOnly && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Article, "EDIT");
        }

        public RoutedCommand CommandSelectPerson = new RoutedCommand();
        public RoutedCommand CommandEditPerson = new RoutedCommand();
        public RoutedCommand CommandSelectArticle = new RoutedCommand();
        public RoutedCommand CommandEditArticle = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        #endregion

        #region Constructors

        /// <summary>
        /// Create mode. A predefined person or article fills both the locking field and the current
        /// selection, so it is saved without the user choosing it. The form starts with the
        /// discount flag unchecked, the "GENERAL" calculation base selected and Apply disabled.
        /// </summary>
        public SpecialPriceHandler(DataCollection dataCollection, Person predefinedPerson = null, ArticleSummary predefinedArticle = null)
        {
            Initialize(dataCollection);
            _editMode = EditMode.Create;

            SpecialPrice = new SpecialPrice();

            if (predefinedPerson != null)
            {
                _predefinedPerson = predefinedPerson;
                _person = predefinedPerson;
                TextBoxPerson.Text = _person.ToString();
            }

            if (predefinedArticle != null)
            {
                _predefinedArticle = predefinedArticle;
                _article = predefinedArticle;
                TextBoxArticle.Text = _article.Name;
            }

            CheckBoxIsDiscountable.IsChecked = false;
            ComboBoxCalculationBase.SelectedItem = CalculationBase.GetCalculationBase(dataCollection.Configuration, "GENERAL");

            ButtonApply.IsEnabled = false;
        }

        /// <summary>
        /// Edit mode. The predefined values are kept only to lock selection; the person and article
        /// shown and saved come from specialPrice itself, so a null specialPrice.Person leaves
        /// _person null even when a predefined person is passed.
        /// </summary>
        public SpecialPriceHandler(DataCollection dataCollection, SpecialPrice specialPrice, Person predefinedPerson = null, ArticleSummary predefinedArticle = null)
        {
            Initialize(dataCollection);
            _editMode = EditMode.Edit;
            SpecialPrice = specialPrice;

            _predefinedPerson = predefinedPerson;
            _predefinedArticle = predefinedArticle;

            if (specialPrice.Person != null)
            {
                _person = specialPrice.Person;
                TextBoxPerson.Text = _person.ToString();
            }

            if (specialPrice.ArticleSummary != null)
            {
                _article = specialPrice.ArticleSummary;
                TextBoxArticle.Text = _article.Name;
            }

            ComboBoxClients.SelectedItem = specialPrice.Client;
            ComboBoxCalculationBase.SelectedItem = specialPrice.CalculationBase;
            // "N2" uses the current culture, so 1234.5 becomes "1,234.50" under en-US;
            // decimal.TryParse in IsValid accepts that group separator, so an unchanged price
            // still validates.
            TextBoxPrice.Text = specialPrice.Price.ToString("N2");
            TextBoxDiscount.Text = specialPrice.Discount.ToString("N2");
            // These are assigned plain booleans, so the checkboxes hold non-null values when Save
            // later reads IsChecked.Value.
            CheckBoxIsDiscountable.IsChecked = specialPrice.IsDiscountable;
            CheckBoxSkonto.IsChecked = specialPrice.Skonto;
            CheckBoxForcePrice.IsChecked = specialPrice.ForcePrice;
            CheckBoxUseStandardPrice.IsChecked = specialPrice.UseStandardPrice;
            // SelectedDate is nullable, so an unset start or end stays null and Save writes it
            // back as null.
            DatePickerTimelimitStart.SelectedDate = specialPrice.TimelimitStart;
            DatePickerTimelimitEnd.SelectedDate = specialPrice.TimelimitEnd;
        }

        /// <summary>
        /// The order matters: the controls must exist before commands are bound, and
        /// _dataCollection must be set before TranslateControls reads translations from it.
        /// </summary>
        void Initialize(DataCollection dataCollection)
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            HandleCommandBindings();
            TranslateControls();

            ComboBoxCalculationBase.ItemsSource = CalculationBase.GetCalculationBases(dataCollection.Configuration);
            // The combo box gets a list copy of the clients taken at this moment.
            ComboBoxClients.ItemsSource = dataCollection.Clients.ToList();
            // The price accepts any decimal value, including negative ones, while the discount
            // uses the positive-decimal validator.
            ValidationController.EnableTextBoxValidationDecimal(TextBoxPrice, decimal.MinValue, decimal.MaxValue);
            ValidationController.EnableTextBoxValidationPositiveDecimal(TextBoxDiscount);
        }

        #endregion

        #region Readonly

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// The notice appears only when the form is read-only and a non-empty message is given;
        /// otherwise it is hidden. Person and article selection and editing are not disabled here
        /// but through their CanExecute handlers, which read IsReadOnly. Passing false also enables
        /// Apply, including in create mode.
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
                GridInfoNotice.Visibility = Visibility.Collapsed;

            ComboBoxCalculationBase.IsEnabled = !isReadOnly;
            TextBoxPrice.IsEnabled = !isReadOnly;
            TextBoxDiscount.IsEnabled = !isReadOnly;
            CheckBoxIsDiscountable.IsEnabled = !isReadOnly;
            CheckBoxSkonto.IsEnabled = !isReadOnly;          
            CheckBoxForcePrice.IsEnabled = !isReadOnly;
            CheckBoxUseStandardPrice.IsEnabled = !isReadOnly;
            DatePickerTimelimitStart.IsEnabled = !isReadOnly;
            DatePickerTimelimitEnd.IsEnabled = !isReadOnly;
            ButtonSave.IsEnabled = !isReadOnly;
            ButtonApply.IsEnabled = !isReadOnly;
        }

        #endregion

        void TranslateControls()
        {
            Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleSpecialPriceHandler");

            LabelPerson.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormCustomer");
            LabelArticle.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormArticle");
            LabelClient.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormClient");
            LabelCalculationBase.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormCalculationBase");
            LabelPrice.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormPrice");
            // The unit label shows the default currency's ISO code directly, not a translated
            // text.
            LabelPriceUnit.Content = _dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;
            LabelDiscount.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormDiscount");
            CheckBoxIsDiscountable.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("CheckBoxIsDiscountable");
            CheckBoxSkonto.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("CheckBoxSkonto");
            CheckBoxForcePrice.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("CheckBoxForcePrice");
            CheckBoxForcePrice.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipCheckBoxForcePrice");
            CheckBoxUseStandardPrice.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("CheckBoxUseStandardPrice");
            LabelTimelimitStart.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormStart");
            LabelTimelimitEnd.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormEnd");
            ButtonSave.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonSave");
            ButtonCancel.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonCancel");
            ButtonApply.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonApply");
        }

        /// <summary>
        /// When client ordering is active, the chooser is limited to persons that are the customer
        /// of some client; otherwise restrictedTo stays null. The choice is taken only if the modal
        /// chooser reports Saved. Exceptions are logged and not rethrown, so the dialog stays open.
        /// </summary>
        private void CommandSelectPersonExecuted(object sender, RoutedEventArgs e)
        {
            try
            {
                List<Person> restrictedTo = null;

                if (_dataCollection.IxriNoSettings.ActivateClientOrder)
                    restrictedTo = _dataCollection.Clients.Where(c => c.Customer != null).Select(c => c.Customer).ToList<Person>();

                PersonChooseHandler perChoose = new PersonChooseHandler(_dataCollection, PersonType.Customer, null, null, null, false, null, null, restrictedTo);
                perChoose.Owner = this;
                perChoose.ShowDialog();

                if (perChoose.Saved)
                {
                    TextBoxPerson.Text = perChoose.CurrentPerson.ToString();
                    _person = perChoose.CurrentPerson;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens the person editor modally for the current person. Afterwards the text box is
        /// refreshed from the editor's CurrentPerson whether or not the editor saved, while _person
        /// itself is not reassigned.
        /// </summary>
        private void CommandEditPersonExecuted(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_person != null)
                {
                    PersonHandler personHandler = new PersonHandler(_dataCollection, _person.PersonType, _person);
                    personHandler.Owner = this;
                    personHandler.ShowDialog();
                    TextBoxPerson.Text = personHandler.CurrentPerson.ToString();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Offers every article type; the chosen summary replaces _article only when the chooser
        /// reports Saved.
        /// </summary>
        private void CommandSelectArticleExecuted(object sender, RoutedEventArgs e)
        {
            try
            {
                ArticleChooseHandler handler = new ArticleChooseHandler(_dataCollection, ArticleType.GetTypes(), true);
                handler.Owner = this;
                handler.ShowDialog();

                if (handler.Saved)
                {
                    TextBoxArticle.Text = handler.CurrentSummary.Name;
                    _article = handler.CurrentSummary;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// After OpenArticle returns, the text box is refreshed from _article.Name so a renamed
        /// article shows its new name.
        /// </summary>
        private void CommandEditArticleExecuted(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_article != null)
                {
                    ArticleHandlerManager.Instance.OpenArticle(this, _dataCollection, _article);
                    TextBoxArticle.Text = _article.Name;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// When validation fails, a popup is shown, false is returned and SpecialPrice is left
        /// unchanged. When it passes, every control value is copied into SpecialPrice. Create mode
        /// marks the price loaded, not stored and unchanged, records the creator and adds it to
        /// SpecialPrices. Edit mode marks it stored and changed. In both modes the last modifier is
        /// recorded and the price is enqueued on Storables.
        /// </summary>
        bool Save()
        {
            bool saved = false;

            string errorMessage = string.Empty;
            if (IsValid(ref errorMessage))
            {
                SpecialPrice.Person = _person;
                SpecialPrice.ArticleSummary = _article;
                // A null selection casts to null without throwing; the cast throws only if the
                // selected item is not a CalculationBase.
                SpecialPrice.CalculationBase = (CalculationBase)ComboBoxCalculationBase.SelectedItem;
                SpecialPrice.Price = TextBoxPrice.Text.ToDecimal();
                SpecialPrice.Discount = TextBoxDiscount.Text.ToDecimal();
                // The as cast leaves Client null when no client is selected.
                SpecialPrice.Client = ComboBoxClients.SelectedItem as Client;
                SpecialPrice.IsDiscountable = CheckBoxIsDiscountable.IsChecked.Value;
                SpecialPrice.Skonto = CheckBoxSkonto.IsChecked.Value;
                SpecialPrice.ForcePrice = CheckBoxForcePrice.IsChecked.Value;
                SpecialPrice.UseStandardPrice = CheckBoxUseStandardPrice.IsChecked.Value;
                SpecialPrice.TimelimitStart = DatePickerTimelimitStart.SelectedDate;
                SpecialPrice.TimelimitEnd = DatePickerTimelimitEnd.SelectedDate;

                if (_editMode == EditMode.Create)
                {
                    SpecialPrice.IsLoaded = true;
                    SpecialPrice.IsStored = false;
                    SpecialPrice.HasChanged = false;
                    SpecialPrice.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                    _dataCollection.SpecialPrices.Add(SpecialPrice);
                }
                else if (_editMode == EditMode.Edit)
                {
                    SpecialPrice.IsLoaded = true;
                    SpecialPrice.IsStored = true;
                    SpecialPrice.HasChanged = true;
                }

                SpecialPrice.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                _dataCollection.Storables.Enqueue(SpecialPrice);
                saved = true;
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false);
            }

            return saved;
        }

        /// <summary>
        /// Checks every rule before returning, so all messages are collected. For example, with no
        /// article and the price "abc" the result is false with two lines. Only the article and the
        /// price are checked here. Existing text in errorMessage is kept as the builder's starting
        /// content.
        /// </summary>
        private bool IsValid(ref string errorMessage)
        {
            StringBuilder s = new StringBuilder(errorMessage);
            bool valid = true;
            decimal parsedValueDecimal;

            if (_article == null)
            {
                valid = false;
                s.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidArticle"));
            }

            if (!decimal.TryParse(TextBoxPrice.Text, out parsedValueDecimal))
            {
                valid = false;
                s.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidPrice"));
            }

            errorMessage = s.ToString();
            return valid;
        }

        /// <summary>
        /// Saved is set before Close, so Window_Closing skips the save prompt.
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

        /// <summary>
        /// Close raises Window_Closing, which may still ask to save and cancel the close.
        /// </summary>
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
        /// Saves but keeps the window open; setting Saved lets a later close skip the prompt.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                    Saved = true;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Unchecking resets the discount to "0" and locks the box; checking it again unlocks the
        /// box but does not restore the earlier value.
        /// </summary>
        private void CheckBoxIsDiscountable_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CheckBoxIsDiscountable.IsChecked == false)
                {
                    TextBoxDiscount.Text = "0";
                    TextBoxDiscount.IsEnabled = false;
                }
                else
                    TextBoxDiscount.IsEnabled = true;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// A standard price sets the price to "0" and locks the box; "0" still passes the price
        /// check in IsValid. Unchecking unlocks the box without restoring the old value.
        /// </summary>
        private void CheckBoxUseStandardPrice_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CheckBoxUseStandardPrice.IsChecked == true)
                {
                    TextBoxPrice.Text = "0";
                    TextBoxPrice.IsEnabled = false;
                }
                else
                    TextBoxPrice.IsEnabled = true;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Stops any running splash screen and brings this window to the front once it has loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();
                Activate();
            }
            catch (System.Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Gives focus back to the owning window, if there is one, after this dialog closes.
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
            catch (System.Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Asks only when Save is enabled, the user's setting asks for the prompt and nothing has
        /// been saved yet; the setting is read from DataCollection.CurrentInstance rather than
        /// _dataCollection. Yes saves and closes, but stays open if validation fails. Cancel stays
        /// open. No, or any other result, closes without saving.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"), MessageBoxResult.None);

                    if (result == MessageBoxResult.Yes)
                    {
                        if (Save())
                            Saved = true;
                        else
                            e.Cancel = true;
                    }
                    else if (result == MessageBoxResult.Cancel)
                        e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
