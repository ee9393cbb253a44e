/*
 * Abstract WPF user control that gives resource list views a shared set of routed commands (new,
 * edit, remove, duplicate, find, search, reset filter), wired to ribbon buttons, key gestures and
 * a data-grid context menu. The constructor only loads the XAML; Initialize must then be called to
 * store the owner, data collection and thread utilities, bind the commands, let the subclass set
 * up and translate its grid, and render it once. The new, edit, remove and duplicate handlers
 * delegate to abstract members that subclasses implement. Search, Enter in the search box and
 * reset filter all end in ReRenderDataGrid, and every handler logs exceptions instead of letting
 * them escape.
 */
#pragma warning disable CS1591 // Suppress warnings for missing docs for public members (Project-wide XML docs disabled)
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals.Controller;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Web.WebView2.Core;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für GenericResourceUserControl.xaml
    /// </summary>
    public abstract partial class GenericResourceUserControl : UserControl, IInactiveCommandHolder
    {
        /// <summary>
        /// Name-to-command map filled in HandleCommandBindings and handed to the context menu. Its
        /// keys are "CommandNew", "CommandEdit", "CommandRemove", "CommandDuplicate", "Find",
        /// "ResetFilter" and "CommandSearch", so the naming is not uniform.
        /// </summary>
        public Dictionary<string, RoutedCommand> CommandCollection
        {
            get { return _commandCollection; }
        }
        protected Window _owner;
        protected DataCollection _dataCollection;
        protected ThreadUtilities _threadUtilities;
        protected SynchronizingLogDataAccessObject _syncLogDao;
        /// <summary>
        /// Entries are added with Dictionary.Add, so running HandleCommandBindings a second time,
        /// for example by calling Initialize twice, throws on the first duplicate key.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        public RoutedCommand CommandNew = new RoutedCommand();
        public RoutedCommand CommandEdit = new RoutedCommand();
        public RoutedCommand CommandRemove = new RoutedCommand();
        public RoutedCommand CommandDuplicate = new RoutedCommand();
        public RoutedCommand CommandFind = new RoutedCommand();
        public RoutedCommand CommandSearch = new RoutedCommand();
        public RoutedCommand CommandResetFilter = new RoutedCommand();
        /// <summary>
        /// Part of IInactiveCommandHolder; it starts as an empty list here.
        /// </summary>
        public List<CommandBinding> InactiveCommandBindings { get; set; } = new List<CommandBinding>();


        public GenericResourceUserControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The order matters. The fields are assigned first because HandleCommandBindings passes
        /// _dataCollection to the context menu and TranslateControls reads it. InitializeDataGrid
        /// runs before the first ReRenderDataGrid. _syncLogDao is still null during the data-grid,
        /// filter and translation steps and is only set just before the first render.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities)
        {
            this._owner = owner;
            this._dataCollection = dataCollection;
            this._threadUtilities = threadUtilities;
            HandleCommandBindings();
            InitializeDataGrid();
            InitializeFilter();
            TranslateControls();
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
            ReRenderDataGrid();
        }

        /// <summary>
        /// The no-data label is translated here directly with the "NoDataFound" key. Every other
        /// control is left to the subclass's Translate.
        /// </summary>
        private void TranslateControls()
        {
            ControlTranslator translator = ControlTranslator.Instance(this._dataCollection);
            // no data

            this.NoDataLabel.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");

            this.Translate(translator);
        }

        private void InitializeFilter()
        {
            this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;
        }

        /// <summary>
        /// Only the Return key triggers a re-render; other keys just edit the search text. The call
        /// is skipped while no data collection is set.
        /// </summary>
        private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (this._dataCollection != null)
                {
                    if (e.Key == Key.Return)
                    {
                        this.ReRenderDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void HandleCommandBindings()
        {
            // New, edit, remove and duplicate pass the subclass's Can* methods as CanExecute
            // handlers, so those methods decide when the ribbon buttons and gestures are enabled.
            CommandBinding commandNewBinding = new CommandBinding(this.CommandNew, this.NewExecuted, this.CanCreate);
            this.CommandBindings.Add(commandNewBinding);
            _commandCollection.Add("CommandNew", this.CommandNew);
            this.Ribbon.NewButton.Command = this.CommandNew;
            Auxiliaries.AddKeyGesture(this, Key.N, this.CommandNew);
            // edit
            CommandBinding commandEditBinding = new CommandBinding(this.CommandEdit, this.EditExecuted, this.CanEdit);
            this.CommandBindings.Add(commandEditBinding);
            _commandCollection.Add("CommandEdit", this.CommandEdit);
            this.Ribbon.EditButton.Command = this.CommandEdit;
            Auxiliaries.AddKeyGesture(this, Key.E, this.CommandEdit);
            // remove
            CommandBinding commandRemoveBinding = new CommandBinding(this.CommandRemove, this.RemoveExecuted, this.CanDelete);
            this.CommandBindings.Add(commandRemoveBinding);
            // Unlike the other gestures, Delete with no modifier is attached to the DataGrid
            // rather than the whole control. Pressing Delete in the search box therefore edits
            // text instead of removing a row.
            Auxiliaries.AddKeyGesture(this.DataGrid, Key.Delete, ModifierKeys.None, this.CommandRemove);
            this.Ribbon.DeleteButton.Command = this.CommandRemove;
            _commandCollection.Add("CommandRemove", this.CommandRemove);
            // duplicate
            CommandBinding commandCopyBinding = new CommandBinding(this.CommandDuplicate, this.DuplicateExecuted, this.CanDuplicate);
            this.CommandBindings.Add(commandCopyBinding);
            this.Ribbon.CopyButton.Command = this.CommandDuplicate;
            Auxiliaries.AddKeyGesture(this, Key.D, this.CommandDuplicate);
            _commandCollection.Add("CommandDuplicate", this.CommandDuplicate);

            // focus filter
            CommandBinding commandFindBinding = new CommandBinding(this.CommandFind, this.FindExecuted);
            this.CommandBindings.Add(commandFindBinding);
            Auxiliaries.AddKeyGesture(this, Key.F, this.CommandFind);
            _commandCollection.Add("Find", this.CommandFind);
            // reset filter
            CommandBinding commandResetFilterBinding = new CommandBinding(this.CommandResetFilter, this.ResetFilterExecuted);
            this.CommandBindings.Add(commandResetFilterBinding);
            Auxiliaries.AddKeyGesture(this, Key.R, this.CommandResetFilter);
            this.Ribbon.ResetButton.Command = this.CommandResetFilter;
            _commandCollection.Add("ResetFilter", this.CommandResetFilter);
            // handle context menu
            this._contextMenu = new Visuals.ContextMenu.ResourcesContextMenu(this._dataCollection, this._commandCollection);
            this.DataGrid.ContextMenu = this._contextMenu.GetContextMenu(this);

            // handle search
            CommandBinding commandSearch = new CommandBinding(this.CommandSearch, this.SearchExecuted);
            this.CommandBindings.Add(commandSearch);
            this.Ribbon.SearchButton.Command = this.CommandSearch;
            this._commandCollection.Add("CommandSearch", this.CommandSearch);
            // This call is made after every binding above has been registered.
            CommandController.EnableVisibilityCommandHandling(this);
        }

        #region Command Handling

        private object _selected;


        protected abstract void DataGridSelectionChanged(object sender, SelectionChangedEventArgs e);

        private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                this.Create();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public abstract void CanCreate(object sender, CanExecuteRoutedEventArgs e);
        public abstract void CanEdit(object sender, CanExecuteRoutedEventArgs e);
        public abstract void CanDelete(object sender, CanExecuteRoutedEventArgs e);
        public abstract void CanDuplicate(object sender, CanExecuteRoutedEventArgs e);

        public abstract void Create();

        public abstract void Edit();

        public abstract void Delete();
        public abstract void Duplicate();
        public abstract void Translate(ControlTranslator controlTranslator);
        public abstract void ReRenderDataGrid();


        /// <summary>
        /// The default null for e lets this be called directly as well as through the command
        /// binding.
        /// </summary>
        private void EditExecuted(object sender, ExecutedRoutedEventArgs e = null)
        {
            try
            {
                this.Edit();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                this.Delete();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The finally block stops the splash screen whether Duplicate returns normally or throws,
        /// so a failure does not leave it showing.
        /// </summary>
        private void DuplicateExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                this.Duplicate();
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


        private bool _lockFilter = false;

        /// <summary>
        /// This only moves keyboard focus to the ribbon search box; it does not filter anything.
        /// </summary>
        private void FindExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Same effect as pressing Enter in the search box, guarded by the same null check.
        /// </summary>
        private void SearchExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this._dataCollection != null)
                {
                    this.ReRenderDataGrid();
                }

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The R gesture can reach this handler even when the ribbon button is disabled. The
        /// IsEnabled check makes the gesture a no-op in that case.
        /// </summary>
        private void ResetFilterExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.Ribbon.ResetButton.IsEnabled)
                {
                    this._lockFilter = true;
                    // The text is cleared and focus restored before the single explicit
                    // ReRenderDataGrid call that follows.
                    this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                    this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
                    this._lockFilter = false;
                    this.ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

        public abstract void InitializeDataGrid();


        Visuals.ContextMenu.ResourcesContextMenu _contextMenu;

        /// <summary>
        /// Double-clicks count only when the element under the mouse lies inside a DataGridRow.
        /// Clicks on headers, scrollbars or empty grid space therefore do not start an edit.
        /// </summary>
        private void DataGridMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                System.Windows.IInputElement originalElement = e.MouseDevice.DirectlyOver;
                // DirectlyOver can be null or a non-FrameworkElement, such as a content element,
                // and FindAncestor needs a FrameworkElement.
                if (originalElement != null && originalElement is System.Windows.FrameworkElement)
                {
                    if (((System.Windows.FrameworkElement)originalElement).FindAncestor<System.Windows.Controls.DataGridRow>() != null)
                    {
                        this.CommandEdit.Execute(null, null);
                    }
                }
            }
            catch (Exception e2)
            {
                e2.Log();
            }
        }
    }
    #pragma warning restore CS1591
}
