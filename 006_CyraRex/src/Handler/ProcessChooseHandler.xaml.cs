/*
 * Shows a WPF window where the user picks one Process from a filterable grid. Construction builds
 * the XAML, sets the archived box, renders the grid columns and fills the filter combo boxes, then
 * translates labels and binds commands. Only after that is _isInitialized set, so Filter can run.
 * Filter queries ProcessSqlFilter with the current filter inputs, narrows the result by assignment
 * and LambdaFilter, optionally orders it by reflection, and hands it to the grid. Confirming a row
 * either closes the window with Saved true or raises ProcessChosen and keeps the window open.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Handler
{
    public partial class ProcessChooseHandler : Window, IProcessChooseHandler
    {
        #region Members

        /// <summary>
        /// Set to true only when a row is confirmed while nothing subscribes to ProcessChosen.
        /// Cancel, Escape or closing the window leaves it false.
        /// </summary>
        private bool _saved;
        /// <summary>
        /// Holds the last confirmed grid row; CurrentProcess and SelectedItem both return this same
        /// field.
        /// </summary>
        private Process _currentProcess;

        private DataCollection _dataCollection;
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandSearchFilter = new RoutedCommand();
        public RoutedCommand CommandResetFilter = new RoutedCommand();

        private Dictionary<string, RoutedCommand> _commandCollection;

        /// <summary>
        /// Filter returns immediately until Initialize has finished, so events raised during setup
        /// do not query data against half-built controls.
        /// </summary>
        private bool _isInitialized;


        #endregion

        #region Properties

        public bool Saved { get { return _saved; } }

        public Process CurrentProcess { get { return _currentProcess; } }

        public Process SelectedItem { get { return _currentProcess; } }

        /// <summary>
        /// Can be a multicast delegate. Filter applies each entry of its invocation list
        /// separately, so a process must pass every delegate. Invoking the multicast delegate
        /// directly would return only the last delegate's result.
        /// </summary>
        public Func<Process, bool> LambdaFilter { get; set; }

        /// <summary>
        /// If both properties are set, OrderByProperty wins. The name must match a public Process
        /// property, because GetProperty returns null otherwise and the ordering lambda then throws
        /// inside Filter's try block.
        /// </summary>
        public string OrderByProperty { get; set; }
        public string OrderByDescendingProperty { get; set; }

        /// <summary>
        /// When this event has a subscriber, confirming a row raises it instead of closing, so
        /// several processes can be picked in one session.
        /// </summary>
        public event EventHandler ProcessChosen;

        public Grid FilterGridProperty { get { return FilterGrid; } }
        #endregion

        #region Constructors

        /// <summary>
        /// Uses DataCollection.CurrentInstance, and the hide-archived box starts unchecked.
        /// </summary>
        public ProcessChooseHandler()
        {
            Initialize(DataCollection.CurrentInstance);
        }

        public ProcessChooseHandler(DataCollection dataCollection, bool hideClosed = false)
        {
            Initialize(dataCollection, hideClosed);
        }

        #endregion


        #region Methods

        /// <summary>
        /// InitializeComponent must run first, because it creates the named controls used below.
        /// _dataCollection must be set before InitializeDataGrid and TranslateControls, since both
        /// read it. The grid has no ItemsSource until Filter runs.
        /// </summary>
        private void Initialize(DataCollection dataCollection, bool hideClosed = false)
        {
            InitializeComponent();

            _dataCollection = dataCollection;

            // This flag is passed to ProcessSqlFilter as the archive switch on every Filter call.
            CheckBoxFilterArchived.IsChecked = hideClosed;

            InitializeDataGrid();

            TranslateControls(dataCollection);

            HandleCommandBindings();
            TextBoxFilterSearchMaterial.Focus();
            _isInitialized = true;
        }


        /// <summary>
        /// Each button runs through a RoutedCommand bound on this window, so a click and a key
        /// gesture reach the same handler. Ctrl+S and Ctrl+Enter both save, and Escape cancels. A
        /// second call throws from Dictionary.Add because the keys repeat.
        /// </summary>
        public void HandleCommandBindings()
        {
            _commandCollection = new Dictionary<string, RoutedCommand>();

            CommandBinding cmdSave = new CommandBinding(CommandSave, SaveButton_Click);
            CommandBindings.Add(cmdSave);
            _commandCollection.Add("CommandSave", CommandSave);
            SaveButton.Command = CommandSave;

            CommandBinding cmdCancel = new CommandBinding(CommandCancel, CancelButton_Click);
            CommandBindings.Add(cmdCancel);
            CancelButton.Command = CommandCancel;

            CommandBinding cmdSearchFilter = new CommandBinding(CommandSearchFilter, Filter_Click);
            CommandBindings.Add(cmdSearchFilter);
            _commandCollection.Add("CommandSearchFilter", CommandSearchFilter);
            SearchFilterButton.Command = CommandSearchFilter;

            CommandBinding cmdResetFilter = new CommandBinding(CommandResetFilter, ResetFilter_Click);
            CommandBindings.Add(cmdResetFilter);
            _commandCollection.Add("CommandResetFilter", CommandResetFilter);
            ResetFilterButton.Command = CommandResetFilter;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);

        }

        /// <summary>
        /// The agent list is sorted by LastnameFirstname, and the types are limited to those the
        /// current user's ProcessTypeRights allow.
        /// </summary>
        private void FillComboBoxWithItems()
        {
            ComboBoxFilterVariation.ItemsSource = ProcessVariation.GetObjectsUserSelectable();
            ComboBoxFilterType.ItemsSource = _dataCollection.CurrentUser.ProcessTypeRights.GetAllowedProcessTypes();
            ComboBoxFilterAgent.ItemsSource = _dataCollection.PersonUser.OrderBy(a => a.LastnameFirstname);
            ComboBoxFilterAssignment.ItemsSource = _dataCollection.GetAssignments();

        }

        private void InitializeDataGrid()
        {
            // Clearing the columns first keeps a second render from adding duplicate columns.
            DataGridProcesses.Columns.Clear();

            List<Process> list = _dataCollection.Processes.ToList();
            if (LambdaFilter != null)
            {
                foreach (Func<Process, bool> f in LambdaFilter.GetInvocationList())
                    list = list.Where(f).ToList();
            }

            DataGridControls.RenderDataGridColumns(DataGridProcesses, _dataCollection.Configuration.LinkedProcessColumns, true);

            // Sorts the view by the nested Person.Company path. The sort stays on the view, so it
            // also applies to the list Filter assigns later.
            DataGridProcesses.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Person.Company", System.ComponentModel.ListSortDirection.Ascending));

            FillComboBoxWithItems();
        }

        public void TranslateControls(DataCollection dataCollection)
        {
            // The culture is initialized before the translator is fetched, so that the lookups
            // below use it.
            CultureControls.InitializeCulture(dataCollection);
            ControlTranslator translator = ControlTranslator.Instance(dataCollection);

            translator.TranslateWindow(this, "SelectProcess");
            translator.TranslateLabel(LabelFilterType, "FormProcessType");
            translator.TranslateLabel(LabelFilterVariation, "FormProcessVariation");
            translator.TranslateLabel(LabelFilterAgent, "FormAgent");
            translator.TranslateLabel(LabelFilterAssignment, "FormAssignment");
            translator.TranslateLabel(LabelFilterArchived, "FormHideArchived");
            translator.TranslateButton(SaveButton, "ButtonSave");
            translator.TranslateButton(CancelButton, "ButtonCancel");

            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        #endregion

        #region Events

        /// <summary>
        /// Executed and Click arguments are both RoutedEventArgs, so this one handler serves the
        /// button, the save key gestures and a double-click on a row.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridProcesses.SelectedItem != null)
                {
                    _currentProcess = (Process)DataGridProcesses.SelectedItem;

                    // With no subscriber, the window closes with Saved true and the caller reads
                    // CurrentProcess.
                    if (ProcessChosen == null)
                    {
                        _saved = true;
                        Close();
                    }
                    else
                    {
                        // Clearing and refocusing the search box readies the window for the next
                        // pick. The grid's list is not reloaded here.
                        ProcessChosen?.Invoke(this, e);

                        TextBoxFilterSearchMaterial.Text = "";
                        TextBoxFilterSearchMaterial.Focus();
                    }

                }
                else
                {
                    // With no row selected, the window stays open and shows a translated
                    // validation popup.
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageChooseProcess"));
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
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
        /// Clears the search text and all four combo boxes, then reloads the grid with those empty
        /// criteria. The hide-archived box keeps its state.
        /// </summary>
        private void ResetFilter_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBoxFilterSearchMaterial.Text = string.Empty;
                ComboBoxFilterVariation.SelectedItem = null;
                ComboBoxFilterType.SelectedItem = null;
                ComboBoxFilterAgent.SelectedItem = null;
                ComboBoxFilterAssignment.SelectedItem = null;

                Filter();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Filter_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Filter();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        public void Filter()
        {
            // Guards against calls made before Initialize completes.
            if (!_isInitialized)
                return;

            // The splash screen appears before the query, and the finally block stops it even when
            // the query or the ordering throws.
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingData);
            try
            {
                int res;
                // Each combo selection is wrapped in a one-element list and filtered for null. An
                // empty combo therefore passes an empty list rather than a list holding null. The
                // positional arguments carry the search text, the archived flag, agents, types and
                // variations; the rest are null, false or 0.
                var list = ProcessSqlFilter.Filter(_dataCollection,
                    TextBoxFilterSearchMaterial.Text,
                    CheckBoxFilterArchived.IsChecked.Value,
                    false,
                    false,
                    false,
                    new List<PersonUser> { ComboBoxFilterAgent.SelectedItem as PersonUser }.Where(p => p != null).ToList(),
                    null,
                    new List<ProcessType> { ComboBoxFilterType.SelectedItem as ProcessType }.Where(p => p != null).ToList(),
                    new List<ProcessVariation> { ComboBoxFilterVariation.SelectedItem as ProcessVariation }.Where(p => p != null).ToList(),
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    0,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    out res
                );

                if (ComboBoxFilterAssignment.SelectedItem != null)
                {
                    // The assignment filter runs in memory. It keeps processes whose
                    // AssignmentHashcode equals the selected Assignment's Hashcode and orders them
                    // by Date.
                    list = list.Where(pl => pl.AssignmentHashcode == (ComboBoxFilterAssignment.SelectedItem as Assignment).Hashcode).OrderBy(pl => pl.Date).ToList();
                }

                if (LambdaFilter != null)
                {
                    // Runs after the SQL and assignment filters, one delegate at a time.
                    foreach (Func<Process, bool> f in LambdaFilter.GetInvocationList())
                        list = list.Where(f).ToList();
                }

                if (!string.IsNullOrEmpty(OrderByProperty))
                {
                    // The property is looked up by name at run time. For example, OrderByProperty
                    // "Date" sorts ascending by Process.Date.
                    var prop = typeof(Process).GetProperty(OrderByProperty);
                    list = list.OrderBy(x => prop.GetValue(x, null)).ToList();
                }
                else if (!string.IsNullOrEmpty(OrderByDescendingProperty))
                {
                    var prop = typeof(Process).GetProperty(OrderByDescendingProperty);
                    list = list.OrderByDescending(x => prop.GetValue(x, null)).ToList();
                }


                // A requested list order replaces the view's sort; otherwise the company sort applies.
                if (ComboBoxFilterAssignment.SelectedItem != null || !string.IsNullOrEmpty(OrderByProperty) || !string.IsNullOrEmpty(OrderByDescendingProperty))
                    DataGridProcesses.Items.SortDescriptions.Clear();
                else if (DataGridProcesses.Items.SortDescriptions.Count == 0)
                    DataGridProcesses.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Person.Company", System.ComponentModel.ListSortDirection.Ascending));

                // Assigning a new list and refreshing makes the view re-read the items and reapply
                // any remaining sort descriptions.
                DataGridProcesses.ItemsSource = list;
                DataGridProcesses.Items.Refresh();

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
        /// A double-click on a row confirms it just like Save. The mouse event arguments are
        /// forwarded as the RoutedEventArgs of ProcessChosen.
        /// </summary>
        private void DataGridPersons_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            SaveButton_Click(sender, e);
        }


        #endregion



        public DataGrid DataGridProcess { get { return DataGridProcesses; } }

        /// <summary>
        /// Changing a combo box re-runs Filter with all the current criteria, not just this one.
        /// </summary>
        private void ComboBoxFilterVariation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                Filter();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxFilterType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                Filter();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxFilterAgent_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                Filter();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxFilterAssignment_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                Filter();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Only the Enter key runs a search, so typing alone does not query the data on each
        /// keystroke.
        /// </summary>
        private void TextBoxFilterSearchMaterial_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return || e.Key == Key.Return)
                {
                    Filter();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Checking the hide-archived box reloads the grid with the archived flag set.
        /// </summary>
        private void CheckBoxFilterArchived_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                Filter();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Stops any splash screen still showing and brings this window to the front once it is
        /// loaded.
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

        /// <summary>
        /// Re-activates the owner window, if there is one, so focus returns to the caller after
        /// this window closes.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                Owner?.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }





}
