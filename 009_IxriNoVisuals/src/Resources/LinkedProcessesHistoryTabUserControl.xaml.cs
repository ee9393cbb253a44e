/*
 * Shows the history entries tied to a set of linked processes in a grid, and lets the user narrow
 * them by free text, person, action and a date range. Augment stores the processes and empties the
 * collected history. RefreshHistory then loads each process's history through DisplayHistory into
 * _histories, narrows that list in FilterDataGrid and rebinds the grid; visibility changes,
 * search, reset and combo box changes all call it. Initialize must run before any refresh, because
 * every step reads the data collection it stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Ribbon.Resources;

namespace IxriNo.Visuals.Resources
{
    public partial class LinkedProcessesHistoryTabUserControl
    {
        public Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();

        private DataCollection _dataCollection;
        private Window _owner;

        /// <summary>
        /// Working list shown in the grid. DisplayHistory adds to it and FilterDataGrid replaces it
        /// with narrowed copies, so after each refresh it holds the filtered result. Only Augment
        /// and Initialize start it over empty.
        /// </summary>
        private List<History> _histories;
        /// <summary>
        /// Processes whose history is loaded on every refresh; Augment sets this list.
        /// </summary>
        private List<Process> _connectedProcesses;

        public RoutedCommand CommandSearch = new RoutedCommand();
        public RoutedCommand CommandReset = new RoutedCommand();


        public LinkedProcessesHistoryTabUserControl()
        {
            this.InitializeComponent();
        }

        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            _owner = owner;

            _connectedProcesses = new List<Process>();
            _histories = new List<History>();
            TranslateControls();
            ResetDateTimePicker();
            // With history turned off, only the grid is disabled. The filter combo boxes are still
            // filled, but the search and reset buttons get no command bindings.
            if (_dataCollection.IxriNoSettings.EnableHistory)
            {
                HandleCommandBindings();
                DataGridControls.RenderDataGridColumns(DataGridHistory,
                    _dataCollection.Configuration.ProcessHistoryColumns,
                    true);
            }
            else
            {
                DataGridHistory.IsEnabled = false;
            }
            InitializeSearchComboBox();            
        }

        void InitializeSearchComboBox()
        {
            // People are sorted by last and first name; the person filter later matches on the
            // selected person's Username.
            ComboBoxPersonSearch.ItemsSource = _dataCollection.PersonUser.OrderBy(a => a.LastnameFirstname);
            ComboBoxActionSearch.ItemsSource = HistoryAction.GetActions(_dataCollection.Configuration);
        }

        private void TranslateControls()
        {
            CultureControls.InitializeCulture(_dataCollection);
            var ct = ControlTranslator.Instance(_dataCollection);

            SearchButton.Text = ct.TranslateCode("RibbonLargeSearch");
            ct.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");

            ResetButton.Text = ct.TranslateCode("RibbonLargeReset");
            ct.TranslateToolTipOfButton(ResetButton, "ToolTipFilterResetButton");

            ct.TranslateLabel(LabelDateTimePickerLow, "FormFrom");
            ct.TranslateLabel(LabelDateTimePickerHigh, "FormUntil");

            TextBoxSearchUserControl.TranslateControls(_dataCollection);

            if (_dataCollection.IxriNoSettings.EnableHistory)
            {
                // The no-data text follows the same setting: it tells an empty result apart from
                // history being turned off.
                NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            }
            else
            {
                NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataHistoryDisabled");
            }

        }

        /// <summary>
        /// Loads history for all linked processes into the existing list, then filters it.
        /// FilterDataGrid runs once when text, person or action is set, and once more when either
        /// date is set.
        /// </summary>
        public void RefreshHistory()
        {
            Display(_connectedProcesses);

            if (!String.IsNullOrEmpty(TextBoxSearchUserControl.TextBoxSearch.Text) ||
                ComboBoxPersonSearch.SelectedItem != null || ComboBoxActionSearch.SelectedItem != null)
            {
                FilterDataGrid();
            }

            if (DateTimePickerLow.GetDateTime().HasValue ||
                DateTimePickerHigh.GetDateTime().HasValue)
            {
                FilterDataGrid();
            }

            // Clearing ItemsSource first makes the grid rebind even when _histories is the same
            // list instance, since assigning the identical reference is not seen as a change.
            DataGridHistory.ItemsSource = null;
            DataGridHistory.ItemsSource = _histories;
        }

        public void ResetDateTimePicker()
        {
            DateTimePickerLow.SetDateTime( null );
            DateTimePickerHigh.SetDateTime( null );
        }

        /// <summary>
        /// Clears every filter input and rebuilds the grid. Setting a selected combo box back to
        /// null also raises its SelectionChanged, whose handler refreshes as well.
        /// </summary>
        private void Reset()
        {
            ResetDateTimePicker();
            TextBoxSearchUserControl.TextBoxSearch.Text = null;
            ComboBoxPersonSearch.SelectedItem = null;
            ComboBoxActionSearch.SelectedItem = null;
            RefreshHistory();
        }

        /// <summary>
        /// Stores the list and drops the history of the previous processes. History is loaded on
        /// the next RefreshHistory, for example when the panel becomes visible.
        /// </summary>
        public void Augment(List<Process> processes)
        {
            _connectedProcesses = processes;
            _histories = new List<History>();
        }

       
        /// <summary>
        /// Each process supplies its hashcode and the participator type its configuration yields.
        /// </summary>
        public void Display(List<Process> connectedProcesses)
        {
            connectedProcesses.ForEach(p =>
            {
                DisplayHistory(p.Hashcode, p.GetHistoryParticipatorType(_dataCollection.Configuration), true);
            });
        }

        /// <summary>
        /// Returns without adding anything for an empty hashcode, or when the current user holds
        /// neither the READ_ALL nor the READ_OWN right on History. Otherwise it asks the data
        /// collection to load the object's history, then copies the matching entries from
        /// _dataCollection.History into _histories through AddUniqueRange.
        /// </summary>
        public void DisplayHistory(string hashcode, HistoryParticipatorType participatorType, bool historyEnabled)
        {
            if (string.IsNullOrEmpty(hashcode)) return;
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.History, "READ_ALL") && !UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.History, "READ_OWN")) return;

            // For process participator types, history is loaded twice: under the generic Process
            // type and under the specific type. An entry matches when its source or target has
            // this hashcode and either type. Because && binds tighter than ||, each side of the
            // condition is a complete source test or target test.
            if(Process.HistoryParticipartorTypesForProcess.Contains(participatorType)){


                _dataCollection.GetAllHistoryForObject(hashcode, HistoryParticipatorType.Process);
                _dataCollection.GetAllHistoryForObject(hashcode, participatorType);
                _histories.AddUniqueRange(_dataCollection.History
                    .Where(h => h?.Source?.Type != null && (h.Source.Type.Value == participatorType.Value || h.Source.Type.Value==HistoryParticipatorType.Process.Value) && h.Source.Hashcode == hashcode ||
                                h?.Target?.Type != null && (h.Target.Type.Value == participatorType.Value || h.Target.Type.Value==HistoryParticipatorType.Process.Value) && h.Target.Hashcode == hashcode)
                    .ToList());
                return;
            }

            // Other types match only on their own type value and this hashcode, on either source
            // or target.
            _dataCollection.GetAllHistoryForObject(hashcode, participatorType);
            _histories.AddUniqueRange(_dataCollection.History
                .Where(h => h?.Source?.Type != null && h.Source.Type.Value == participatorType.Value && h.Source.Hashcode == hashcode  ||
                            h?.Target?.Type != null && h.Target.Type.Value == participatorType.Value && h.Target.Hashcode == hashcode  )
                .ToList());
        }

        private void FilterDataGrid()
        {

            #region Filter dates
            // The three blocks cover the three date combinations, and both bounds are exclusive.
            // With only a low date, entries after it stay; with only a high date, entries before
            // it stay; with both, only entries strictly between them stay. With neither, the list
            // is untouched.
            if (DateTimePickerLow.GetDateTime().HasValue)
            {
                if (!DateTimePickerHigh.GetDateTime().HasValue)
                {
                    _histories = _histories.Where(h => h.DateTime > DateTimePickerLow.GetDateTime()).ToList();
                }
            }
            if (!DateTimePickerLow.GetDateTime().HasValue)
            {
                if (DateTimePickerHigh.GetDateTime().HasValue)
                {
                    _histories = _histories.Where(h => h.DateTime < DateTimePickerHigh.GetDateTime()).ToList();
                }
            }
            if (DateTimePickerLow.GetDateTime().HasValue)
            {
                if (DateTimePickerHigh.GetDateTime().HasValue)
                {
                    _histories = _histories.Where(h => h.DateTime > DateTimePickerLow.GetDateTime() && h.DateTime < DateTimePickerHigh.GetDateTime()).ToList();
                }
            }
            #endregion

            // The text search ignores case and checks the person string, the action display name,
            // and the source and target names. Null names are skipped, and AddUnique keeps each
            // entry once.
            List<History> results = new List<History>();
            var filter = TextBoxSearchUserControl.TextBoxSearch.Text.ToLower();
            if (!String.IsNullOrEmpty(filter))
            {
                foreach (var history in _histories)
                {
                    if (history.PersonUserString.ToLower().Contains(filter)
                        || history.ActionDisplayName.ToLower().Contains(filter))
                    {
                        results.AddUnique(history);
                    }
                    else if(history.Source?.Name != null && history.Source.Name.ToLower().Contains(filter))
                    {
                        results.AddUnique(history);
                    }
                    else if(history.Target?.Name != null && history.Target.Name.ToLower().Contains(filter))
                    {
                        results.AddUnique(history);
                    }
                }
                // The list is replaced only when text was entered, so an empty search box leaves
                // it unchanged.
                _histories = results;
            }

            if (ComboBoxPersonSearch.SelectedItem != null)
            {
                // This is a substring match on the username, so any entry whose person string
                // contains it is kept.
                _histories = _histories.Where(h => h.PersonUserString.Contains(((PersonUser)ComboBoxPersonSearch.SelectedItem).Username)).ToList();
            }

            if (ComboBoxActionSearch.SelectedItem != null && ((HistoryAction)ComboBoxActionSearch.SelectedItem)
                    .DisplayName != "")
            {
                _histories = _histories
                    .Where(h => h.Action == (HistoryAction)ComboBoxActionSearch.SelectedItem).ToList();
            }
        }

        /// <summary>
        /// Ctrl+F runs the same search command as the search button; reset has no keyboard
        /// shortcut.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding executed = new CommandBinding(CommandSearch, CommandSearch_Executed);
            CommandBindings.Add(executed);
            SearchButton.Command = CommandSearch;
            Auxiliaries.AddKeyGesture(this, Key.F, ModifierKeys.Control, CommandSearch);

            CommandBinding resetExecuted = new CommandBinding(CommandReset, CommandReset_Executed);
            CommandBindings.Add(resetExecuted);
            ResetButton.Command = CommandReset;
        }

        private void CommandSearch_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (TextBoxSearchUserControl.IsEnabled)
                {
                    RefreshHistory();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void TextBoxSearchUserControl_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if ( TextBoxSearchUserControl.IsEnabled && e.Key == Key.Return || e.Key == Key.Enter)
                {
                    RefreshHistory();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandReset_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if ( TextBoxSearchUserControl.IsEnabled)
                {
                    Reset();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxPersonSearch_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if ( ComboBoxPersonSearch.IsEnabled )
                {
                    RefreshHistory();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxActionSearch_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if ( ComboBoxActionSearch.IsEnabled )
                {
                    RefreshHistory();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Both showing and hiding the control trigger a full refresh; this is how history for
        /// processes stored by Augment gets loaded. Errors go to the exception log, as in the other
        /// handlers.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                RefreshHistory();
            }    
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);                
            }
        }
    }
}
