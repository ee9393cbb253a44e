/*
 * A modal project picker that fills a grid with the data collection's projects, sorts them by
 * name, translates its labels and binds buttons, keyboard shortcuts and a context menu to three
 * commands. Confirming a row through the save button, Ctrl+S, Ctrl+Return or a double-click stores
 * the selected project, sets Saved and closes the window. Callers read Saved and CurrentProject
 * after the window has closed. Cancel or Escape closes without setting Saved, and the new command
 * opens a ProjectHandler dialog and reloads the grid when that dialog saved. Filtering replaces
 * the grid data with the result of ProjectSqlFilter for the search box text.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Handler
{
    /// <summary>
    /// Diese Klasse ist für die Handhabung der UI Elemente für die Bearbeitung der Projektauswahl zuständig.
    /// </summary>
    public partial class ProjectChooseHandler : Window
    {
        #region Member

        /// <summary>
        /// Stays false unless a selected row was confirmed, so CurrentProject is only meaningful
        /// when Saved is true.
        /// </summary>
        private bool _saved;
        private Project _currentProject;
        private DataCollection _dataCollection;
        private ProjectContextMenu _contextMenu;
        /// <summary>
        /// Only the save and new-project commands are registered here by name, and this dictionary
        /// is what ProjectContextMenu receives.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection;
        public bool Saved { get => _saved; }
        public Project CurrentProject { get => _currentProject;}

        // Die Befehl, der bei einem Klick auf den ButtonSaveMini ausgeführt wird.
        public RoutedCommand CommandSave = new RoutedCommand();

        // Die Befehl, der bei einem Klick auf den ButtonCancelMini ausgeführt wird.
        public RoutedCommand CommandCancel = new RoutedCommand();

        // Die Befehl, der bei einem Klick auf den ButtonNewMini ausgeführt wird.
        public RoutedCommand CommandNewProject = new RoutedCommand();

        #endregion Member

        #region Constructor

        /// <summary>
        /// Initialisiert die Instanz des XAML-Codes
        /// </summary>
        public ProjectChooseHandler(DataCollection dataCollection)
        {
            // Named controls such as ResetButton and DataGridProject exist only after
            // InitializeComponent has run.
            InitializeComponent();
            // Must be assigned before the grid setup, the translation and the command bindings
            // below, because all of them read _dataCollection.
            _dataCollection = dataCollection;
            ResetButton.Button.Click += ResetFilter;
            SearchButton.Button.Click += ButtonFilter;
            InitializeDatagridProject();
            TranslateControls(dataCollection);
            HandleCommandBindings();
            // Puts the caret in the search box so the user can type a filter straight away.
            TextBoxFilterSearchProject.Focus();
        }

        #endregion Constructor

        #region Command Handler

        /// <summary>
        /// Bindet die Logik der Befehle und löst sich aus der xaml der Elemente, damit das xaml nicht mit Funktionen überfrachtet wird.
        /// </summary>
        public void HandleCommandBindings()
        {
            _commandCollection = new Dictionary<string, RoutedCommand>();

            // Each command is bound to its handler on the window, so its key gestures work
            // anywhere in the window.
            CommandBinding commandSave = new CommandBinding(CommandSave, SaveButton_Click);
            CommandBindings.Add(commandSave);
            _commandCollection.Add("CommandSave", CommandSave);
            SaveButton.Command = CommandSave;

            CommandBinding commandCancel = new CommandBinding(CommandCancel, CancelButton_Click);
            CommandBindings.Add(commandCancel);
            CancelButton.Command = CommandCancel;

            CommandBinding commandNewProject = new CommandBinding(CommandNewProject, AddButton_Click);
            CommandBindings.Add(commandNewProject);
            _commandCollection.Add("CommandNewProject", CommandNewProject);
            AddButton.Command = CommandNewProject;

            // Two gestures lead to the same save command, which makes Ctrl+S and Ctrl+Return
            // equivalent.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);

            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);

            // Built after both named commands are in _commandCollection, so the menu can reach
            // save and new-project by their keys.
            _contextMenu = new ProjectContextMenu(_dataCollection, _commandCollection);
            DataGridProject.ContextMenu = _contextMenu.GetContextMenuProject(this);
        }

        #endregion Command Handler

        #region Control Management

        /// <summary>
        /// Generiert den Inhalt für die Datagrids
        /// </summary>
        private void InitializeDatagridProject()
        {
            // Clearing first keeps the columns from being added twice when this runs again after a
            // new project was saved.
            DataGridProject.Columns.Clear();
            // Columns come from the configured project column list, and the rows come from the
            // full project list rather than any filter result.
            DataGridControls.RenderDataGridColumns(DataGridProject, _dataCollection.Configuration.ProjectColumns, true);
            DataGridControls.AssignDataToDataGrid(DataGridProject, _dataCollection.Projects);
            DataGridProject.Items.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
        }

        /// <summary>
        /// Überträgt die kompletten Texte auf die Controls des Formulars.
        /// </summary>
        public void TranslateControls(DataCollection dataCollection)
        {
            CultureControls.InitializeCulture(dataCollection);
            ControlTranslator translator = ControlTranslator.Instance(dataCollection);
            translator.TranslateWindow(this, "SelectProject");
            translator.TranslateButton(SaveButton, "ButtonSave");
            translator.TranslateButton(CancelButton, "ButtonCancel");
            translator.TranslateToolTipOfButton(ResetButton, "ToolTipFilterResetButton");
            NoDataLabel.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            translator.TranslateButton(AddButton, "ButtonNew");
        }

        #endregion Control Management

        #region UI Behaviour

        /// <summary>
        /// Wird in der Buttonleiste am Rand aufgerufen. Übernimmt das gewählte Projekt und schließt die UI.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no selected row, a validation popup appears and the window stays open with
                // Saved still false.
                if (DataGridProject.SelectedItem != null)
                {
                    // The cast expects grid rows to be Project instances, as assigned from
                    // _dataCollection.Projects or the filter result.
                    _currentProject = (Project)DataGridProject.SelectedItem;
                    _saved = true;
                    Close();
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageChoosePerson"));
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the window stays open after a failure.
                ex.Log();
            }
        }

        /// <summary>
        /// Wird in der Buttonleiste am Rand aufgerufen. Schließt die UI.
        /// </summary>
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
        /// Wird in der Buttonleiste am Rand aufgerufen. Öffnet die UI zum Anlegen eines neuen Projekts.
        /// </summary>
        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the project editor modally with this window as owner, so execution waits
                // here until that editor closes.
                ProjectHandler newPage = new ProjectHandler(_dataCollection);
                newPage.Owner = this;
                newPage.ShowDialog();
                if (newPage.Saved)
                {
                    // Reloads the full project list so the new project appears. Any filtered view
                    // is replaced, while the search text is left as it was.
                    InitializeDatagridProject();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Doppelklick in der Datagridzeile mit den Projekten
        /// </summary>
        private void DataGridProject_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Reuses the save logic, so a double-click confirms the selected row the same way the
            // save button does.
            SaveButton_Click(sender, e);
        }

        #endregion UI Behaviour

        private void ResetFilter(object sender, RoutedEventArgs ea)
        {
            try
            {
                // Clears the search text before filtering, so the grid is refilled from an empty
                // search.
                TextBoxFilterSearchProject.Text = String.Empty;
                Filter();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void TextBoxFilterSearchProject_KeyUp_1(object sender, KeyEventArgs e)
        {
            try
            {
                // The filter runs only when Return is released, not on every keystroke.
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

        private void ButtonFilter(object sender, RoutedEventArgs ea)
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
        /// Filter reads only the search text, so changing the type selection reapplies the current
        /// text filter.
        /// </summary>
        private void ComboBoxFilterProjectType_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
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

        private void Filter()
        {
            // Hands the data collection and the raw search text to ProjectSqlFilter and shows
            // whatever rows it returns.
            DataGridControls.AssignDataToDataGrid(DataGridProject, IxriNo.DataWarehouse.Controller.Filter.ProjectSqlFilter.Filter(_dataCollection, TextBoxFilterSearchProject.Text));
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Ends the splash screen once this window has loaded and brings this window to the
                // front.
                SplashScreenFactory.StopSplashScreen(true);
                Activate();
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
                // Returns activation to the owning window when one was set, so focus does not go
                // elsewhere after the dialog closes.
                if (Owner != null)
                    Owner.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
