/*
 * Edits a device check template in a window: its name, an optional print template and an ordered
 * list of template properties shown in a data grid. Both constructors run Initialize, which builds
 * the form, binds commands and key gestures, translates labels and loads the print templates; the
 * editing constructor then fills the form from an existing template. Property commands change a
 * private working list and end in RefreshDataGrid, which reorders that list and rebinds the grid.
 * Save, Apply and the closing prompt all go through Save, which validates the form, writes it into
 * the template, registers the template in the shared data collection and hands it to the storing
 * processor.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaktionslogik für DeviceCheckTemplateHandler.xaml
    /// </summary>
    public partial class DeviceCheckTemplateHandler : Window
    {
        #region Properties

        /// <summary>
        /// Set to true only after Save succeeds, through the Save button, Apply or the Yes answer
        /// of the closing prompt; it is never reset to false.
        /// </summary>
        public Boolean Saved
        {
            get;
            private set;
        }

        /// <summary>
        /// Set by EnableReadOnlyForm; every CanExecute check in this window and the closing prompt
        /// read it.
        /// </summary>
        public Boolean IsReadOnly
        {
            get;
            private set;
        }

        /// <summary>
        /// Stays null in a window opened for a new template until the first successful Save creates
        /// the object; afterwards it refers to the edited template.
        /// </summary>
        public DeviceCheckTemplate DeviceCheckTemplate
        {
            get;
            private set;
        }

        #endregion

        #region Command Definition

        /// <summary>
        /// Each command is wired to its handler, CanExecute check and button in
        /// HandleCommandBindings.
        /// </summary>
        public RoutedCommand CommandOrderUpTemplateProperty = new RoutedCommand();
        public RoutedCommand CommandOrderDownTemplateProperty = new RoutedCommand();
        public RoutedCommand CommandNewTemplateProperty = new RoutedCommand();
        public RoutedCommand CommandEditTemplateProperty = new RoutedCommand();
        public RoutedCommand CommandDeleteTemplateProperty = new RoutedCommand();

        /// <summary>
        /// The Save, Cancel and Apply commands also get keyboard shortcuts in
        /// HandleCommandBindings.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();


        #endregion

        #region Initialization

        private DataCollection _dataCollection;
        /// <summary>
        /// Working copy of the template's properties; grid commands change only this list, and Save
        /// assigns it to the template.
        /// </summary>
        private List<DeviceCheckTemplateProperty> _deviceCheckTemplateProperties;
        /// <summary>
        /// Holds the grid selection across a rebind in RefreshDataGrid.
        /// </summary>
        private Object _selected;

        /// <summary>
        /// Opens the form for a new template; the grid gets no items source until the first
        /// property is added.
        /// </summary>
        public DeviceCheckTemplateHandler(DataCollection dataCollection)
        {
            Initialize(dataCollection);
        }

        /// <summary>
        /// Opens the form for an existing template; AugmentForm must run after Initialize, because
        /// it fills controls that InitializeComponent creates.
        /// </summary>
        public DeviceCheckTemplateHandler(DataCollection dataCollection, DeviceCheckTemplate deviceCheckTemplate)
        {
            Initialize(dataCollection);
            AugmentForm(deviceCheckTemplate);

            RefreshDataGrid();
        }

        /// <summary>
        /// Shared setup for both constructors; InitializeComponent comes first, so the named
        /// controls exist before commands are bound and labels are translated.
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
            this.InitializeComponent();

            _dataCollection = dataCollection;
            _deviceCheckTemplateProperties = new List<DeviceCheckTemplateProperty>();

            this.HandleCommandBindings();
            this.TranslateControls();

            // Only templates whose owner type is the device check protocol are offered for
            // printing.
            var printTemplates = ClientController.GetTemplatesByPersonUser(dataCollection.CurrentUser, true).Where(pt => pt.OwnerType == OwnerType.DeviceCheckProtocol).ToList();
            this.ComboBoxPrintTemplate.ItemsSource = printTemplates;

            this.InitializeDataGridColumns();
        }

        /// <summary>
        /// Copies the template's values into the controls; ToList makes a new list, so adding or
        /// removing properties leaves the template's own collection untouched until Save. The
        /// property objects themselves are shared, so edits to them act on the template at once.
        /// </summary>
        private void AugmentForm(DeviceCheckTemplate deviceCheckTemplate)
        {
            this.DeviceCheckTemplate = deviceCheckTemplate;
            this._deviceCheckTemplateProperties = deviceCheckTemplate.DeviceCheckTemplateProperties.ToList();

            this.TextBoxName.Text = this.DeviceCheckTemplate.Name;
            this.ComboBoxPrintTemplate.SelectedItem = deviceCheckTemplate.Template;
        }

        /// <summary>
        /// Switches the form between read-only and editable; the info notice shows only when
        /// read-only is requested with a non-empty message, and in every other case it is hidden.
        /// </summary>
        public void EnableReadOnlyForm(Boolean isReadOnly, String readOnlyMessage = null)
        {
            this.IsReadOnly = isReadOnly;

            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                this.LabelInfoNotice.Content = readOnlyMessage;
                this.GridInfoNotice.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.GridInfoNotice.Visibility = System.Windows.Visibility.Collapsed;
            }

            // The text fields become read-only and the grid and save buttons are disabled, but
            // Cancel stays usable so the window can still be closed.
            this.TextBoxName.IsReadOnly = isReadOnly;
            this.ComboBoxPrintTemplate.IsReadOnly = isReadOnly;

            this.ButtonOrderDown.IsEnabled = !isReadOnly;
            this.ButtonOrderUp.IsEnabled = !isReadOnly;
            this.ButtonNewTemplateProperty.IsEnabled = !isReadOnly;
            this.ButtonEditTemplateProperty.IsEnabled = !isReadOnly;
            this.ButtonDeleteTemplateProperty.IsEnabled = !isReadOnly;

            this.ButtonSave.IsEnabled = !isReadOnly;
            this.ButtonApply.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Every caption comes from the configuration's translation collection, looked up by key.
        /// </summary>
        private void TranslateControls()
        {
            this.Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleDeviceCheckTemplateHandler");

            this.LabelName.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormName");
            this.LabelPrintTemplate.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormPrintTemplate");
            this.LabelTemplateProperties.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormTemplateProperties");

            this.NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            this.ButtonNewTemplateProperty.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonNew");
            this.ButtonEditTemplateProperty.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonEdit");
            this.ButtonDeleteTemplateProperty.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonDelete");

            this.ButtonSave.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonSave");
            this.ButtonCancel.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonCancel");
            this.ButtonApply.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonApply");
        }

        #endregion

        #region DataGrid Handling

        /// <summary>
        /// Rebuilds the grid columns from the configured column set for template properties.
        /// </summary>
        private void InitializeDataGridColumns()
        {
            this.DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(this.DataGrid, _dataCollection.Configuration.DeviceCheckTemplatePropertyColumns, true, 0);
        }

        /// <summary>
        /// Reorders the working list with CalculateOrder and rebinds the grid, keeping the current
        /// selection where possible.
        /// </summary>
        private void RefreshDataGrid()
        {
            this._selected = this.DataGrid.SelectedItem;

            // The returned list replaces the working list, so later commands act on the reordered
            // result.
            this._deviceCheckTemplateProperties = DeviceCheckTemplateProperty.CalculateOrder(this._dataCollection.Configuration, this._deviceCheckTemplateProperties);

            // Setting the source to null first forces the grid to rebind even when the same list
            // instance is assigned again.
            DataGrid.ItemsSource = null;
            DataGrid.ItemsSource = _deviceCheckTemplateProperties;

            // After a delete the old selection is no longer in the items, so no selection is
            // restored.
            if (_selected != null && this.DataGrid.Items.Contains(_selected))
            {
                this.DataGrid.SelectedItem = _selected;
            }
        }

        /// <summary>
        /// Moves the selected property one step by raising its SortIndex; RefreshDataGrid then
        /// reorders the list.
        /// </summary>
        private void CommandOrderUpTemplatePropertyExecuted(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (this._deviceCheckTemplateProperties != null && this.DataGrid.SelectedItem != null)
                {
                    DeviceCheckTemplateProperty templateProperty = (DeviceCheckTemplateProperty)this.DataGrid.SelectedItem;

                    // An index is raised only while it is below the number of properties: with
                    // three properties an index of 2 becomes 3, and an index of 3 is left alone.
                    if (templateProperty.SortIndex < _deviceCheckTemplateProperties.Count)
                    {

                        templateProperty.SortIndex += 1;
                        templateProperty.IndexHasChanged = true;

                        // Every stored property is marked changed, because reordering can shift
                        // the position of any of them.
                        for (Int32 index = 0; index < _deviceCheckTemplateProperties.Count; index++)
                        {
                            //HasChanged nur setzen wenn ein Status Update möglich ist
                            if (_deviceCheckTemplateProperties[index].IsStored)
                            {
                                _deviceCheckTemplateProperties[index].HasChanged = true;
                            }
                        }

                        this.RefreshDataGrid();
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Moves the selected property the other way by lowering its SortIndex, then marks the
        /// stored properties and reorders as the upward move does.
        /// </summary>
        private void CommandOrderDownTemplatePropertyExecuted(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (this._deviceCheckTemplateProperties != null && this.DataGrid.SelectedItem != null)
                {
                    DeviceCheckTemplateProperty templateProperty = (DeviceCheckTemplateProperty)this.DataGrid.SelectedItem;

                    // An index of 0 cannot move lower, so the list stays as it is.
                    if (templateProperty.SortIndex > 0)
                    {
                        templateProperty.SortIndex -= 2;
                        templateProperty.IndexHasChanged = true;

                        for (Int32 index = 0; index < this._deviceCheckTemplateProperties.Count; index++)
                        {
                            //HasChanged nur setzen wenn ein Status Update möglich ist
                            if (this._deviceCheckTemplateProperties[index].IsStored)
                            {
                                this._deviceCheckTemplateProperties[index].HasChanged = true;
                            }
                        }

                        this.RefreshDataGrid();
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Opens the property editor as a modal child; a new property joins the list only when the
        /// editor reports it as saved.
        /// </summary>
        private void CommandNewTemplatePropertyExecuted(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                DeviceCheckTemplatePropertyHandler deviceCheckTemplatePropertyHandler = new DeviceCheckTemplatePropertyHandler(_dataCollection);
                deviceCheckTemplatePropertyHandler.Owner = this;
                deviceCheckTemplatePropertyHandler.ShowDialog();

                if (deviceCheckTemplatePropertyHandler.Saved)
                {
                    this._deviceCheckTemplateProperties.Add(deviceCheckTemplatePropertyHandler.DeviceCheckTemplateProperty);
                    this.RefreshDataGrid();
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Opens the editor for the selected property; it edits that object in place, so the only
        /// step needed afterwards is a refresh.
        /// </summary>
        private void CommandEditTemplatePropertyExecuted(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (DataGrid.SelectedItem != null)
                {
                    DeviceCheckTemplatePropertyHandler deviceCheckTemplatePropertyHandler = new DeviceCheckTemplatePropertyHandler(_dataCollection, (DeviceCheckTemplateProperty)this.DataGrid.SelectedItem);
                    deviceCheckTemplatePropertyHandler.Owner = this;
                    deviceCheckTemplatePropertyHandler.ShowDialog();

                    if (deviceCheckTemplatePropertyHandler.Saved)
                    {
                        this.RefreshDataGrid();
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Double clicks only open the editor when they land inside a grid row, so clicks on
        /// headers or on empty grid space are ignored.
        /// </summary>
        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                IInputElement element = e.MouseDevice.DirectlyOver;

                if (element is FrameworkElement && ((FrameworkElement)element).FindAncestor<DataGridRow>() != null)
                {
                    CommandEditTemplateProperty.Execute(null, null);
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Deletes all selected properties after the user confirms the delete dialogue.
        /// </summary>
        private void CommandDeleteTemplatePropertyExecuted(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (this.DataGrid.SelectedItems.Count > 0 && PopupControls.DialogueDeleteObject(this, _dataCollection.Configuration, OwnerType.DeviceCheckTemplateProperty.DisplayName) == MessageBoxResult.OK)
                {
                    // The working list raises no change notifications, so SelectedItems stays
                    // stable while the loop removes items; the grid sees the removals only when
                    // RefreshDataGrid rebinds.
                    for (Int32 index = 0; index < this.DataGrid.SelectedItems.Count; index++)
                    {
                        DeviceCheckTemplateProperty deviceCheckTemplateProperty = (DeviceCheckTemplateProperty)this.DataGrid.SelectedItems[index];
                        // The property is flagged as deleted before it leaves the working list.
                        deviceCheckTemplateProperty.IsDeleted = true;

                        if (this._deviceCheckTemplateProperties.Contains(deviceCheckTemplateProperty))
                        {
                            this._deviceCheckTemplateProperties.Remove(deviceCheckTemplateProperty);
                        }
                    }

                    this.RefreshDataGrid();
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        #endregion

        #region Form handling

        /// <summary>
        /// Returns true only when validation passes and the template has been handed to the storing
        /// processor; otherwise the collected messages are shown and nothing is written.
        /// </summary>
        private Boolean Save()
        {
            Boolean result = false;
            String errorMessage = String.Empty;

            if (this.IsValid(ref errorMessage))
            {

                // A window opened for a new template creates the template object on its first
                // successful save; later saves update that same object.
                if (DeviceCheckTemplate == null)
                {
                    DeviceCheckTemplate = new DeviceCheckTemplate();
                }

                DeviceCheckTemplate.Name = TextBoxName.Text;
                DeviceCheckTemplate.Template = ComboBoxPrintTemplate.SelectedItem != null ? (Template)ComboBoxPrintTemplate.SelectedItem : null;
                // The working list itself is assigned, so the template and the form share one list
                // after saving.
                DeviceCheckTemplate.DeviceCheckTemplateProperties = this._deviceCheckTemplateProperties;

                // AddUnique is called on every save, including saves of a template already held in
                // the collection.
                _dataCollection.DeviceCheckTemplates.AddUnique(DeviceCheckTemplate);

                // Records the current user as the last editor before the template is passed on for
                // storing.
                DeviceCheckTemplate.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                StoringProcessor.HandleStorable(DeviceCheckTemplate);

                result = true;
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }

            return result;
        }

        /// <summary>
        /// Builds a message starting from the incoming text, appending one translated line per
        /// failed rule. For example, an empty name with no properties gives two lines and returns
        /// false.
        /// </summary>
        private Boolean IsValid(ref String errorMessage)
        {
            StringBuilder message = new StringBuilder(errorMessage);
            Boolean isValid = true;

            if (String.IsNullOrEmpty(this.TextBoxName.Text))
            {
                isValid = false;
                message.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
            }
            if (this._deviceCheckTemplateProperties == null || this._deviceCheckTemplateProperties.Count == 0)
            {
                isValid = false;
                message.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidTemplateProperties"));
            }

            // The message is handed back through the ref parameter even when the form is valid.
            errorMessage = message.ToString();
            return isValid;
        }

        #endregion

        #region Form event handling

        /// <summary>
        /// Saves and closes the window; after a failed validation the window stays open showing the
        /// error popup.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.Save())
                {
                    this.Saved = true;
                    this.Close();
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Closing runs Window_Closing, so unsaved changes can still trigger the save question.
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Saves without closing, so the user can continue editing.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.Save())
                {
                    this.Saved = true;
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Stops the splash screen and activates this window, so it receives the focus.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen(true);
                this.Activate(); //Fenster bekommt den Focus, wenn der SplashScreen geschlossen wurde
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Hands the focus back to the owning window after this one closes.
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
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Asks whether to save before closing, and only for an existing template that is editable,
        /// not yet saved in this window and belongs to a user who wants the question.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // A new template that has never been saved is not asked about, because
                // DeviceCheckTemplate is still null.
                if (this.ButtonSave.IsEnabled && IxriNo.DataWarehouse.DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing)
                {
                    if (this.Saved == false && this.DeviceCheckTemplate != null && this.IsReadOnly == false)
                    {
                        MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                                                                                     _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"), MessageBoxResult.None);

                        // Yes saves and closes, No closes without saving, and Cancel keeps the
                        // window open.
                        if (result == MessageBoxResult.Yes)
                        {
                            if (this.Save())
                            {
                                this.Saved = true;
                            }
                            else
                            {
                                // A failed save keeps the window open, so the validation errors
                                // can be corrected.
                                e.Cancel = true;
                            }
                        }
                        else if (result == MessageBoxResult.Cancel)
                        {
                            e.Cancel = true;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Creating a property requires an editable form and the EDIT right on device check
        /// templates.
        /// </summary>
        private void CanCreateTemplateProperty(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && UserRightsController.ProoveUserRight(this._dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.DeviceCheckTemplate, "EDIT");
        }

        /// <summary>
        /// Editing also needs a selected row.
        /// </summary>
        private void CanEditTemplateProperty(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && DataGrid.SelectedItem != null && UserRightsController.ProoveUserRight(this._dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.DeviceCheckTemplate, "EDIT");
        }

        /// <summary>
        /// Deleting needs at least one selected row besides the EDIT right.
        /// </summary>
        private void CanDeleteTemplateProperty(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && DataGrid.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(this._dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.DeviceCheckTemplate, "EDIT");
        }

        /// <summary>
        /// Apply is allowed exactly when its button is enabled, so it follows the read-only state
        /// set in EnableReadOnlyForm.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.ButtonApply.IsEnabled;
        }

        #endregion

        /// <summary>
        /// Binds each command to its handler and optional CanExecute check on this window, assigns
        /// it to its button and registers the keyboard shortcuts.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding orderUp = new CommandBinding(CommandOrderUpTemplateProperty, CommandOrderUpTemplatePropertyExecuted);
            this.CommandBindings.Add(orderUp);
            ButtonOrderUp.Command = CommandOrderUpTemplateProperty;

            CommandBinding orderDown = new CommandBinding(CommandOrderDownTemplateProperty, CommandOrderDownTemplatePropertyExecuted);
            this.CommandBindings.Add(orderDown);
            ButtonOrderDown.Command = CommandOrderDownTemplateProperty;

            CommandBinding create = new CommandBinding(CommandNewTemplateProperty, CommandNewTemplatePropertyExecuted, CanCreateTemplateProperty);
            this.CommandBindings.Add(create);
            ButtonNewTemplateProperty.Command = CommandNewTemplateProperty;

            CommandBinding edit = new CommandBinding(CommandEditTemplateProperty, CommandEditTemplatePropertyExecuted, CanEditTemplateProperty);
            this.CommandBindings.Add(edit);
            ButtonEditTemplateProperty.Command = CommandEditTemplateProperty;

            CommandBinding delete = new CommandBinding(CommandDeleteTemplateProperty, CommandDeleteTemplatePropertyExecuted, CanDeleteTemplateProperty);
            this.CommandBindings.Add(delete);
            ButtonDeleteTemplateProperty.Command = CommandDeleteTemplateProperty;

            // Save reuses the button click handler and is allowed only while the form is not
            // read-only.
            CommandBinding save = new CommandBinding(CommandSave, ButtonSave_Click, (s, args) => args.CanExecute = !this.IsReadOnly);
            this.CommandBindings.Add(save);
            this.ButtonSave.Command = CommandSave;

            CommandBinding cancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(cancel);
            this.ButtonCancel.Command = CommandCancel;

            CommandBinding apply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(apply);
            this.ButtonApply.Command = CommandApply;

            // Ctrl+S applies without closing, Ctrl+Enter saves and closes, and Escape cancels.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }
    }
}
