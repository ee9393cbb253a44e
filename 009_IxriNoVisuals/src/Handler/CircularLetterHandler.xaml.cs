/*
 * Builds circular letters: one letter process for each selected person, all sharing a single rich
 * text. The caller constructs the window with a DataCollection and then calls AugmentForm with the
 * candidate persons. Those persons are wrapped in selection helpers and filtered by search text
 * and group into the grid. The select-all box changes only the rows currently shown. Saving turns
 * every selected person into a Process across the full list, not just the filtered rows, queues it
 * in the DataCollection, collects it in Processes and sets Saved before closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using IxriNo.DataWarehouse.Models.Storable;
using System.Windows.Input;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals.Controller;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Export;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for CircularLetterHandler.xaml
    /// </summary>
    public partial class CircularLetterHandler : Window, INotifyPropertyChanged
    {
        private DataCollection _dataCollection;
        private ControlTranslator _controlTranslator;
        /// <summary>
        /// Becomes true only after ButtonSave_Click has created the letters, so a caller can check
        /// Saved after ShowDialog to know whether Processes holds new letters.
        /// </summary>
        private bool _saved = false;
        /// <summary>
        /// Receives every letter created by a save, in the order of the selected recipients.
        /// </summary>
        public List<Process> Processes { get; set; } 
        public bool Saved { get { return _saved; } }

        /// <summary>
        /// The command fields are wired to their handlers, buttons and key gestures in
        /// HandleCommandBindings.
        /// </summary>
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandReset = new RoutedCommand();
        public RoutedCommand CommandExportablePropertyInfo = new RoutedCommand();
        public RoutedCommand CommandSelectTextBlock = new RoutedCommand();

        /// <summary>
        /// The full candidate list; each wrapper carries the IsSelected flag that the checkbox
        /// column binds to, so a selection survives refiltering. It stays null until AugmentForm is
        /// called, and Filter does nothing while it is null.
        /// </summary>
        private List<SelectionHelper<Person>> _recipients;
        /// <summary>
        /// While true, Filter returns at once; the reset handlers set it so that clearing both
        /// filter controls causes one refilter instead of several.
        /// </summary>
        private bool _lockFilter = false;

        public CircularLetterHandler(DataCollection dataCollection)
        {
            // Initialize runs InitializeComponent first, so the named controls exist before
            // anything touches them.
            Initialize(dataCollection);
            
            // Makes XAML bindings resolve against this window's own properties.
            DataContext = this;
        }

        private void CanCreateTextBlock(object sender, CanExecuteRoutedEventArgs e)
        {
            // Tests the current user's combined rights bitmask against the TEXTBLOCK CREATE right
            // in the configuration.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TEXTBLOCK", "CREATE");
        }

        private void CanReadTextBlock(object sender, CanExecuteRoutedEventArgs e)
        {
            // Supplies CanExecute for the select-text-block command; when the user lacks TEXTBLOCK
            // READ, WPF disables TextBlockSelectButton.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TEXTBLOCK", "READ");
        }

        public void HandleCommandBindings()
        {
            // Each button gets a command instead of a plain Click handler, so a button press and a
            // key gesture both run through the same binding.
            CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(commandBindingCancel);
            ButtonCancel.Command = CommandCancel;

            CommandBinding commandBindingSave = new CommandBinding(CommandSave, ButtonSave_Click);
            CommandBindings.Add(commandBindingSave);
            ButtonSave.Command = CommandSave;

            CommandBinding commandBindingReset = new CommandBinding(CommandReset, CommandReset_Click);
            CommandBindings.Add(commandBindingReset);
            ResetButton.Command = CommandReset;

            CommandBinding commandBindingExportablePropertyInfo = new CommandBinding(CommandExportablePropertyInfo, ExportablePropertyInfoButton_Click);
            CommandBindings.Add(commandBindingExportablePropertyInfo);
            ExportablePropertyInfoButton.Command = CommandExportablePropertyInfo;

            // Only this binding has a CanExecute handler; the other commands are always enabled.
            CommandBinding commandBindingSelectTextBlock = new CommandBinding(CommandSelectTextBlock, SelectTextBlock_Click, CanReadTextBlock);
            CommandBindings.Add(commandBindingSelectTextBlock);
            TextBlockSelectButton.Command = CommandSelectTextBlock;

            // Ctrl+S and Ctrl+Return both save; Escape cancels.
            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void Initialize(DataCollection dataCollection)
        {
            InitializeComponent();
            _dataCollection = dataCollection;

            Processes = new List<Process>();

            // Culture is set up before the translator is fetched, so the translated texts follow
            // the configuration.
            CultureControls.InitializeCulture(dataCollection.Configuration);
            _controlTranslator = ControlTranslator.Instance(dataCollection.Configuration);
            TranslateControls();
            HandleCommandBindings();
            // Person groups are listed sorted by name; choosing one narrows the grid to that
            // group.
            ComboBoxFilterGroup.ItemsSource = dataCollection.PersonGroups.OrderBy(pg => pg.Name);

            // Prepares the rich text editor whose RtfTextDocument becomes the text of every letter
            // on save.
            RtfTextBlockUserControl.Initialize(dataCollection, true, null, null);

            // Columns come from the configured selectable customer columns, and the checkbox
            // column bound to IsSelected is inserted at index 0 so it appears first.
            DataGridControls.RenderDataGridColumns(DataGridRecipients, _dataCollection.Configuration.SelectableCustomerColumns, true, 0);
            DataGridTemplateColumn templateColumn = DataGridFactory.CreateCheckBoxColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridSelected"), "IsSelected");
            DataGridRecipients.Columns.Insert(0, templateColumn);
        }
        public void AugmentForm(List<Person> person)
        {
            // Replaces the candidate list, then applies the current search text and group, which
            // fills the grid.
            _recipients = SelectionHelper<Person>.CreateSelectableObjectList(person);
            Filter();
        }

        private void TranslateControls()
        {
            this.Title = _controlTranslator.TranslateCode("TitleCircularLetterHandler");
            this.TabItemRecipients.Header = _controlTranslator.TranslateCode("TabItemRecipients");
            this.TabItemText.Header = _controlTranslator.TranslateCode("TabItemText");

            // The select-all label is read directly from the translation collection rather than
            // through the translator.
            this.CheckedStatusBox.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("CsvExportCheckedStatus");
            this.TextBlockSelectButton.Text = _controlTranslator.TranslateCode("ButtonSelect");
            this.TextBlockSelectButton.ToolTip = _controlTranslator.TranslateCode("ToolTipTextBlockSelectButton");


            _controlTranslator.TranslateButton(this.ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(this.ButtonCancel, "ButtonCancel");
        }

        private void CommandResetFilter_Executed(object sender, RoutedEventArgs a)
        {
            try
            {
                // Clearing the group raises SelectionChanged, which would call Filter; the lock
                // suppresses that, and a single Filter runs once both controls are empty.
                _lockFilter = true;
                TextBoxFilterSearchMaterial.Text = string.Empty;
                ComboBoxFilterGroup.SelectedItem = null;
                _lockFilter = false;
                Filter();
            }
            catch (Exception e)
            {
                e.Log();
            }
        }

        private void TextBoxFilterSearchMaterial_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Runs on every key release, so the grid refilters after each keystroke.
                Filter();
            }
            catch (Exception a)
            {
                a.Log();
            }
        }
        private void ComboBoxFilterGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                Filter();
            }
            catch (Exception a)
            {
                a.Log();
            }
        }

        private void Filter()
        {
            if (!_lockFilter && _recipients != null)
            {
                List<SelectionHelper<Person>> filterResult = new List<SelectionHelper<Person>>();
                // Filtering starts from the full recipient list, and the search and group criteria
                // combine so that a row must pass both.
                filterResult = _recipients;

                string searchText = TextBoxFilterSearchMaterial.Text;
                PersonGroup personGroup = ComboBoxFilterGroup.SelectedItem as PersonGroup;

                // The search is a case-insensitive substring match over ten contact fields, and a
                // hit in any field keeps the person; for example, "berg" keeps both a Lastname
                // "Bergmann" and a City "Heidelberg".
                if (!string.IsNullOrEmpty(searchText))
                {
                    filterResult = filterResult.Where(r => r.Content.Company.ToLower().Contains(searchText.ToLower()) ||
                                 r.Content.Firstname.ToLower().Contains(searchText.ToLower()) || r.Content.Lastname.ToLower().Contains(searchText.ToLower()) || r.Content.Email.ToLower().Contains(searchText.ToLower()) ||
                                 r.Content.Tel.ToLower().Contains(searchText.ToLower()) || r.Content.Tel2.ToLower().Contains(searchText.ToLower()) || r.Content.Mobile.ToLower().Contains(searchText.ToLower()) ||
                                 r.Content.Street.ToLower().Contains(searchText.ToLower()) || r.Content.Zipcode.ToLower().Contains(searchText.ToLower()) || r.Content.City.ToLower().Contains(searchText.ToLower())
                                ).ToList();
                }

                // When a group is selected, only persons whose PersonGroup equals it remain; with
                // no group selected, this step is skipped.
                if (personGroup != null)
                {
                    filterResult = filterResult.Where(r => r.Content.PersonGroup == personGroup).ToList();
                }
                RefreshDataGrid(filterResult);
            }
        }

        private void RefreshDataGrid(List<SelectionHelper<Person>> filterResult)
        {
            // Clearing ItemsSource first makes the grid reload its rows even when the same list
            // instance comes back, as happens in SelectPersons, so changed IsSelected values show
            // up.
            DataGridRecipients.ItemsSource = null;
            DataGridRecipients.ItemsSource = filterResult;
        }

        private void CheckedStatusBox_Checked_1(object sender, RoutedEventArgs e)
        {
            try
            {
               SelectPersons(true);
            }
            catch (Exception a)
            {
                a.Log();
            }
        }

        private void CheckedStatusBox_Unchecked_1(object sender, RoutedEventArgs e)
        {
            try
            {
                SelectPersons(false);
            }
            catch (Exception a)
            {
                a.Log();
            }
        }

        private void SelectPersons(bool isChecked)
        {
            List<SelectionHelper<Person>> filterResult = new List<SelectionHelper<Person>>();
            // Reads the rows now in the grid, that is the filtered view, so select-all affects
            // only visible recipients; with 10 recipients and 3 shown, checking the box selects
            // those 3 and leaves the other 7 as they were.
            filterResult = DataGridRecipients.Items.Cast<SelectionHelper<Person>>().ToList();

            foreach (SelectionHelper<Person> selectionHelper in filterResult)
            {
                selectionHelper.IsSelected = isChecked;
            }

            RefreshDataGrid(filterResult);
        }

        private void ExportablePropertyInfoButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Sets the static translation collection on Property before the info dialog is
                // built.
                Property.CurrentTranslationCollection = _dataCollection.Configuration.TranslationCollection;
                ExportablePropertyInfoHandler exportablePropertyInfoHandler = new ExportablePropertyInfoHandler(_dataCollection);
                // Opens the dialog for the Process owner type, passing null as the second
                // argument.
                exportablePropertyInfoHandler.AugmentForm(IxriNo.DataWarehouse.Models.Enum.OwnerType.Process, null);
                exportablePropertyInfoHandler.Owner = this;
                exportablePropertyInfoHandler.ShowDialog();
            }
            catch (Exception a)
            {
                a.Log();
            }
        }

        private void SelectTextBlock_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBlockChooseHandler textBlockChooseHandler = new TextBlockChooseHandler(_dataCollection, null);
                textBlockChooseHandler.Owner = this;
                textBlockChooseHandler.ShowDialog();

                // The editor text is replaced only when the chooser reports Saved and the chosen
                // block has formatted text; otherwise the current text stays.
                if (textBlockChooseHandler.Saved)
                {
                    if (textBlockChooseHandler.Current.TextFormatted != null)
                    {
                        RtfTextBlockUserControl.SetRtfText(textBlockChooseHandler.Current.TextFormatted);
                    }
                }
            }
            catch (Exception a)
            {
                a.Log();
            }
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Selection is taken from the full list, so a person who was checked and then
                // hidden by the filter still gets a letter. With nobody selected, no letters are
                // made, but Saved still becomes true.
                List<Person> selectedPersons = _recipients.Where(r => r.IsSelected).Select(r => r.Content).ToList();

                Client client = _dataCollection.CurrentClient;
                // The number generator is fetched once per save for the current client, and
                // ReserveNumber is then called once per letter, so each letter receives its own
                // identifier.
                GenericNumber letterNumber = GenericNumberAssignment.GetGenericNumber(this._dataCollection.GenericNumberAssignments, IxriNo.DataWarehouse.Models.Enum.GenericNumberTargetType.Letter, client);

                foreach (Person person in selectedPersons)
                {
                    Process letter = new Process();
                    letter.ProcessType = IxriNo.DataWarehouse.Models.Enum.ProcessType.LetterProcess;
                    letter.ProcessVariation = IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Letter;
                    letter.Client = client;

                    // The replacement list is built from the letter at this point, with its type,
                    // variation and client already set but no person yet.
                    letter.Identifier = letterNumber.ReserveNumber(IxriNo.DataWarehouse.Controller.ProcessController.GetTextReplacementListForIdentifier(letter),0);
                    letter.PriceGroup = IxriNo.DataWarehouse.Models.Enum.PriceGroup.GetGroup("PRICEGROUP1");
                    letter.SetPerson(person);
                    // Every letter gets the same editor document.
                    letter.FormattedText = RtfTextBlockUserControl.RtfTextDocument;

                    // Each letter is queued for storing, added to the collection's processes
                    // through AddUnique, and recorded for the caller.
                    _dataCollection.Storables.Enqueue(letter);
                    this._dataCollection.Processes.AddUnique(letter);
                    Processes.Add(letter);
                }

                // If anything above throws, the error is logged and the window stays open, but
                // letters created before the failure remain queued and listed.
                _saved = true;
                Close();
            }
            catch (Exception a)
            {
                a.Log();
            }
        }

        private void CommandReset_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same steps as CommandResetFilter_Executed: the lock lets both controls clear
                // before one refilter.
                _lockFilter = true;
                TextBoxFilterSearchMaterial.Text = string.Empty;
                ComboBoxFilterGroup.SelectedItem = null;
                _lockFilter = false;
                Filter();
            }
            catch (Exception a)
            {
                a.Log();
            }
        }

        private bool ValidateForm(ref string errorMessage)
        {
            bool validationSuccessful = true;

            return validationSuccessful;
        }
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closing without saving leaves Saved false and Processes empty.
                Close();
            }
            catch (Exception a)
            {
                a.Log();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            try
            {
                // The handler is copied to a local before the null check, so an unsubscribe
                // between the check and the call cannot cause a null invocation.
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                    handler(this, new PropertyChangedEventArgs(propertyName));
            }
            catch (Exception a)
            {
                a.Log();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Once the window has loaded, the splash screen is stopped and this window is
                // brought to the front.
                IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen();
                this.Activate();
            }
            catch (Exception a)
            {
                a.Log();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Gives focus back to the owning window, if any, after this dialog closes.
                if (Owner != null) Owner.Activate();
            }
            catch (Exception a)
            {
                a.Log();
            }
        }
    }
}
