/*
 * Provides a WPF window for creating a new file export settings record or editing an existing one.
 * Both constructors fill the combo boxes, bind the commands and then either start from an empty
 * record or load the given one into the form. Save, Apply and the closing prompt all run IsValid,
 * copy the form into _current through AugmentByForm and enqueue it in the data collection's
 * storables; a new record is also added to the FileExportSettings list. _editMode, _saved and
 * IsReadOnly are shared across handlers and decide which branch each save takes and whether
 * closing asks first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using Application = System.Windows.Application;
using IxriNo.DataWarehouse.Controller;

namespace IxriNo.Visuals.Handler;

/// <summary>
///     Interaktionslogik für FileExportSettingsHandler.xaml
/// </summary>
public partial class FileExportSettingsHandler : Window
{
    #region Fields

    private DataCollection _dataCollection;
    /// <summary>
    /// The record being edited. In update mode this is the caller's own instance, so AugmentByForm
    /// changes it in place.
    /// </summary>
    private FileExportSettings _current;
    /// <summary>
    /// Set once by the constructor and never changed, so every save from this window takes the same
    /// create or update branch.
    /// </summary>
    private EditMode _editMode;
    private ControlTranslator _controlTranslator;
    /// <summary>
    /// Becomes true after a successful Save, Apply or closing-prompt save, and suppresses the save
    /// question in Window_Closing.
    /// </summary>
    private bool _saved;
    /// <summary>
    /// Written only by the owner type selection handler, and read by the name pattern help command.
    /// </summary>
    private OwnerType _selectedOwnerType;

    #endregion

    #region Properties

    /// <summary>
    /// Returns the edited record, which holds the form values once a save has run.
    /// </summary>
    public FileExportSettings FileExportSettings =>
        _current;

    public bool Saved =>
        _saved;

    #endregion

    #region Command_Handling

    /// <summary>
    /// These routed commands are bound to their handlers and buttons in HandleCommandBindings,
    /// which also assigns their keyboard shortcuts.
    /// </summary>
    public RoutedCommand CommandCancel =
        new();

    public RoutedCommand CommandSave =
        new();

    public RoutedCommand CommandApply =
        new();

    public RoutedCommand CommandShowHelp =
        new();

    public RoutedCommand CommandShowHelpPlaceholder =
        new();

    public RoutedCommand CommandSelectPath =
        new();

    #endregion Command_Handling

    public FileExportSettingsHandler(DataCollection dataCollection)
    {
        // Initialize must run first because it creates the controls and fills the combo boxes that
        // the lines below select from.
        Initialize(dataCollection);
        _current = new FileExportSettings();
        _editMode = EditMode.CREATE;
        // CanApply reads this flag, so Apply and its Ctrl+S shortcut stay blocked in create mode.
        // If Apply ran here, each call would take the create branch of Save and add the same
        // object to the collection again.
        ApplyButton.IsEnabled = false;
        if (ComboBoxOwnerType.Items.Contains(OwnerType.Undefined))
        {
            ComboBoxOwnerType.SelectedItem = OwnerType.Undefined;
        }
    }

    public FileExportSettingsHandler(DataCollection dataCollection, FileExportSettings selected)
    {
        Initialize(dataCollection);
        _current = selected;
        _editMode = EditMode.UPDATE;
        // Loading the record comes before enabling controls, and a value that is not in its combo
        // box list is silently left unselected.
        RenderPropertiesContainerControl(selected);
        EnableUIForOwnerType(selected.OwnerType);

        // A default record is forced to the Undefined owner type and its owner type selector is
        // locked. Saving then writes Undefined back into the record through AugmentByForm.
        if (selected.IsDefault)
        {
            if (ComboBoxOwnerType.Items.Contains(OwnerType.Undefined))
            {
                ComboBoxOwnerType.SelectedItem = OwnerType.Undefined;
            }

            LabelOwnerType.IsEnabled = false;
            ComboBoxOwnerType.IsEnabled = false;
        }
    }

    /// <summary>
    /// Each call adds new bindings to CommandBindings, so it runs once from Initialize.
    /// </summary>
    public void HandleCommandBindings()
    {
        var executedRoutedEventHandlerOnSave = new ExecutedRoutedEventHandler(ButtonSave_Click);
        var commandBindingOnSave =
            new CommandBinding(CommandSave, executedRoutedEventHandlerOnSave);
        CommandBindings.Add(commandBindingOnSave);
        ButtonSave.Command = CommandSave;

        var executedRoutedEventHandlerOnCancel = new ExecutedRoutedEventHandler(ButtonCancel_Click);
        var commandBindingOnCancel =
            new CommandBinding(CommandCancel, executedRoutedEventHandlerOnCancel);
        CommandBindings.Add(commandBindingOnCancel);
        ButtonCancel.Command = CommandCancel;

        var executedRoutedEventHandlerOnApply = new ExecutedRoutedEventHandler(CommandApply_Executed);
        var canExecuteOnApply = new CanExecuteRoutedEventHandler(CanApply);
        var commandBindingOnApply =
            new CommandBinding(CommandApply, executedRoutedEventHandlerOnApply, canExecuteOnApply);
        CommandBindings.Add(commandBindingOnApply);
        ApplyButton.Command = CommandApply;

        var executedRoutedEventHandlerOnShowHelp = new ExecutedRoutedEventHandler(CommandShowHelp_Executed);
        var commandBindingOnShowHelp =
            new CommandBinding(CommandShowHelp, executedRoutedEventHandlerOnShowHelp);
        CommandBindings.Add(commandBindingOnShowHelp);
        ButtonHelpDefaultNamePattern.Command = CommandShowHelp;

        var executedRoutedEventHandlerOnShowHelpPlaceholder = new ExecutedRoutedEventHandler(CommandShowHelpPlaceholder_Executed);
        var commandBindingOnShowHelpPlaceholder =
            new CommandBinding(CommandShowHelpPlaceholder, executedRoutedEventHandlerOnShowHelpPlaceholder);
        CommandBindings.Add(commandBindingOnShowHelpPlaceholder);
        ButtonHelpPlaceholder.Command = CommandShowHelpPlaceholder;

        var executedRoutedEventHandlerOnSelectPath = new ExecutedRoutedEventHandler(CommandSelectPath_Executed);
        var canExecuteOnSelectPath = new CanExecuteRoutedEventHandler(CanSelectPath);
        var commandBindingOnSelectPath =
            new CommandBinding(CommandSelectPath, executedRoutedEventHandlerOnSelectPath, canExecuteOnSelectPath);
        CommandBindings.Add(commandBindingOnSelectPath);
        ButtonSelectDefaultPath.Command = CommandSelectPath;

        // Ctrl+S applies without closing, Ctrl+Enter saves and closes, and Escape cancels, which
        // still passes through the closing prompt in Window_Closing.
        Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
        Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, CommandSave);
        Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
    }

    private void CanApply(object sender, CanExecuteRoutedEventArgs e)
    {
        // Mirrors the Apply button's enabled state so that the keyboard shortcut obeys the same
        // rule as the button.
        e.CanExecute = ApplyButton.IsEnabled;
    }

    public bool IsReadOnly { get; private set; }

    /// <summary>
    /// A notice is shown only when the form is read-only and a non-empty message is given;
    /// otherwise any earlier notice is hidden.
    /// </summary>
    public void EnableReadOnlyForm(bool isReadOnly, string? readOnlyMessage = null)
    {
        IsReadOnly = isReadOnly;
        if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
        {
            LabelInfoNotice.Text = readOnlyMessage;
            GridInfoNotice.Visibility = Visibility.Visible;
        }
        else
        {
            GridInfoNotice.Visibility = Visibility.Collapsed;
        }

        LabelOwnerType.IsEnabled = !isReadOnly;
        ComboBoxOwnerType.IsEnabled = !isReadOnly;
        
        LabelDefaultPath.IsEnabled = !isReadOnly;
        // Text boxes become read-only rather than disabled, so their content can still be selected
        // and copied.
        TextBoxDefaultPath.IsReadOnly = isReadOnly;
        ButtonSelectDefaultPath.IsEnabled = !isReadOnly;
        LabelDefaultNamePattern.IsEnabled = !isReadOnly;
        TextBoxDefaultNamePattern.IsReadOnly = isReadOnly;
        LabelOpenFileAfterExport.IsEnabled = !isReadOnly;
        CheckBoxOpenFileAfterExport.IsEnabled = !isReadOnly;
        LabelSuppressFileSaveDialog.IsEnabled = !isReadOnly;
        CheckBoxSuppressFileSaveDialog.IsEnabled = !isReadOnly;
        // Passing false here re-enables every control in EnableUi whatever the owner type is. The
        // owner-type restrictions are applied again only by EnableUIForOwnerType.
        EnableUi(!isReadOnly);

        // Besides blocking saves, a disabled Save button also switches off the save question in
        // Window_Closing.
        ButtonSave.IsEnabled = !isReadOnly;
    }

    private void Initialize(DataCollection dataCollection)
    {
        // The order matters: the controls must exist before translation, and the lists must be
        // filled before the constructors select items in them.
        InitializeComponent();
        _dataCollection = dataCollection;
        _controlTranslator = ControlTranslator.Instance(dataCollection);
        TranslateControls();
        InitializeOwnerTypes(dataCollection);
        // Only the process types the current user is allowed are listed. A stored type outside
        // that set stays unselected and keeps its old value on save.
        ComboBoxProcessType.ItemsSource = dataCollection.CurrentUser.ProcessTypeRights.GetAllowedProcessTypes();
        InitializeProcessVariations();
        InitializeClients();
        HandleCommandBindings();
    }
    
    private void InitializeOwnerTypes(DataCollection dataCollection)
    {
        // Eleven owner types are always offered, and the two Sharepoint types are added only when
        // Sharepoint is activated. If it is off, a record with a Sharepoint owner type finds no
        // match, and its owner type is kept unchanged on save.
        var ownerTypes = new List<OwnerType>();
        ownerTypes.Add(OwnerType.Undefined);
        ownerTypes.Add(OwnerType.Process);
        ownerTypes.Add(OwnerType.PackList);
        ownerTypes.Add(OwnerType.ArticleSummary);
        ownerTypes.Add(OwnerType.Customer);
        ownerTypes.Add(OwnerType.Supplier);
        ownerTypes.Add(OwnerType.Crew);
        ownerTypes.Add(OwnerType.Report);
        ownerTypes.Add(OwnerType.Transport);
        ownerTypes.Add(OwnerType.DeviceCheckProtocol);
        ownerTypes.Add(OwnerType.ProcessProjectProcessesGroup);
        if (dataCollection.IxriNoSettings.SharepointActivated)
        {
            ownerTypes.Add(OwnerType.SharepointExport);
            ownerTypes.Add(OwnerType.SharepointImport);
        }
        ComboBoxOwnerType.ItemsSource = ownerTypes;
        // Items are shown by their DisplayName property rather than their ToString result.
        ComboBoxOwnerType.DisplayMemberPath = "DisplayName";
    }

    private void InitializeProcessVariations()
    {
        // Undefined is placed first, ahead of the translatable variations, so a record can have no
        // specific variation.
        var items = new List<ProcessVariation> { ProcessVariation.Undefined };
        items.AddRange(StaticTranslatableEnumCollection<ProcessVariation>.GetObjects());
        ComboBoxProcessVariation.ItemsSource = items;
    }

    private void InitializeClients()
    {
        // Clearing the source first forces the combo box to rebuild its items from the current
        // client list.
        ComboBoxClient.ItemsSource = null;
        ComboBoxClient.ItemsSource = _dataCollection.Clients;
    }

    private void TranslateControls()
    {
        Title = _controlTranslator.TranslateCode("FileExportSettingsEditor");
        _controlTranslator.TranslateLabel(LabelOwnerType, "FormOwnerType");
        _controlTranslator.TranslateLabel(LabelProcessType, "FormExportSettingsProcessType");
        _controlTranslator.TranslateLabel(LabelProcessVariation, "FormExportSettingsProcessVariation");
        _controlTranslator.TranslateLabel(LabelClient, "FormClient");
        _controlTranslator.TranslateLabel(LabelDefaultPath, "FormDefaultPath");
        _controlTranslator.TranslateLabel(LabelDefaultNamePattern, "FormDefaultNamePattern");
        _controlTranslator.TranslateLabel(LabelOpenFileAfterExport, "FormOpenFileAfterExport");
        _controlTranslator.TranslateLabel(LabelSuppressFileSaveDialog, "FormSuppressFileSaveDialog");
        _controlTranslator.TranslateLabel(LabelUploadOutputToSource, "FormUploadOutputToSource");
        _controlTranslator.TranslateLabel(LabelCreateArchiveFile, "FormCreateArchiveFile");
        ComboBoxOwnerType.ToolTip = 
            _controlTranslator.TranslateCode("ToolTipFileExportSettingsOwnerType");
        ComboBoxProcessType.ToolTip = 
            _controlTranslator.TranslateCode("ToolTipFileExportSettingsProcessType");
        ComboBoxProcessVariation.ToolTip =  
            _controlTranslator.TranslateCode("ToolTipFileExportSettingsProcessVariation");
        TextBoxDefaultPath.ToolTip = 
            _controlTranslator.TranslateCode("ToolTipFileExportSettingsDefaultPath");
        ButtonSelectDefaultPath.ToolTip = 
            _controlTranslator.TranslateCode("ToolTipFileExportSettingsSelectDefaultPath");
        TextBoxDefaultNamePattern.ToolTip =  
            _controlTranslator.TranslateCode("ToolTipFileExportSettingsDefaultNamePattern");
        ButtonHelpDefaultNamePattern.ToolTip = 
            _controlTranslator.TranslateCode("ToolTipFileExportSettingsHelpDefaultNamePattern");
        CheckBoxOpenFileAfterExport.ToolTip =  
            _controlTranslator.TranslateCode("ToolTipFileExportSettingsOpenFileAfterExport");
        CheckBoxSuppressFileSaveDialog.ToolTip =  
            _controlTranslator.TranslateCode("ToolTipFileExportSettingsSuppressFileSaveDialog");
        CheckBoxUploadOutputToSource.ToolTip =  
            _controlTranslator.TranslateCode("ToolTipFileExportSettingsUploadOutputToSource");
        CheckBoxCreateArchiveFile.ToolTip =  
            _controlTranslator.TranslateCode("ToolTipFileExportSettingsCreateArchiveFile");
        _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
        _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
        _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
    }

    #region Event_Handling

    private void ComboBoxOwnerType_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
    {
        try
        {
            // The chosen type is kept in _selectedOwnerType for the help command, and the
            // dependent controls are switched to match it.
            _selectedOwnerType = (OwnerType)ComboBoxOwnerType.SelectedItem;
            EnableUIForOwnerType(_selectedOwnerType);
        }
        catch (Exception exc)
        {
            exc.Log();
        }
    }
    
    /// <summary>
    /// The method starts from a fully enabled state and then disables controls for the given type.
    /// For Report, the archive controls are disabled because the type is not Process, the process
    /// type and variation because it is neither Process nor PackList, and the upload option by its
    /// own rule.
    /// </summary>
    private void EnableUIForOwnerType(OwnerType ownerType)
    {
        // EnableUi(true) does not look at IsReadOnly; only the label and checkbox lines that
        // follow do.
        EnableUi(true);
        LabelDefaultPath.IsEnabled = !IsReadOnly;
        // The path box is always enabled here, because read-only mode locks its text through its
        // IsReadOnly property instead.
        TextBoxDefaultPath.IsEnabled = true;
        LabelSuppressFileSaveDialog.IsEnabled = !IsReadOnly;
        CheckBoxSuppressFileSaveDialog.IsEnabled = !IsReadOnly;
        LabelOpenFileAfterExport.IsEnabled = !IsReadOnly;
        CheckBoxOpenFileAfterExport.IsEnabled = !IsReadOnly;
        if (ownerType == null || ownerType == OwnerType.Undefined)
        {
            // No later rule re-enables the help button, so it stays off for Undefined.
            ButtonHelpDefaultNamePattern.IsEnabled = false;
        }

        if (ownerType != null) 
        {
            if (ownerType != OwnerType.Process)
            {
                LabelCreateArchiveFile.IsEnabled = false;
                CheckBoxCreateArchiveFile.IsEnabled = false;
            }
            if (ownerType != OwnerType.Process && ownerType != OwnerType.PackList)
            {
                LabelProcessType.IsEnabled = false;
                ComboBoxProcessType.IsEnabled = false;
                LabelProcessVariation.IsEnabled = false;
                ComboBoxProcessVariation.IsEnabled = false;
            }
            if (ownerType == OwnerType.Report)
            {
                LabelUploadOutputToSource.IsEnabled = false;
                CheckBoxUploadOutputToSource.IsEnabled = false;
            }
            // DeviceCheckProtocol switches the archive controls back on after the non-Process rule
            // above turned them off, so archiving is offered for Process and DeviceCheckProtocol
            // only.
            if (ownerType == OwnerType.DeviceCheckProtocol)
            {
                LabelUploadOutputToSource.IsEnabled = false;
                CheckBoxUploadOutputToSource.IsEnabled = false;
                LabelCreateArchiveFile.IsEnabled = true;
                CheckBoxCreateArchiveFile.IsEnabled = true;
            }

            // Sharepoint types do not use a local path or the file dialog options, so those inputs
            // are turned off. The folder picker button follows CanSelectPath instead.
            if (ownerType == OwnerType.SharepointExport || ownerType == OwnerType.SharepointImport)
            {
                LabelDefaultPath.IsEnabled = false;
                TextBoxDefaultPath.IsEnabled = false;
                LabelUploadOutputToSource.IsEnabled = false;
                CheckBoxUploadOutputToSource.IsEnabled = false;
                LabelSuppressFileSaveDialog.IsEnabled = false;
                CheckBoxSuppressFileSaveDialog.IsEnabled = false;
                LabelOpenFileAfterExport.IsEnabled = false;
                CheckBoxOpenFileAfterExport.IsEnabled = false;
            }
        }
    }

    /// <summary>
    /// Switches the controls that depend on the owner type all together; the path, dialog and
    /// open-file inputs are handled by the callers.
    /// </summary>
    private void EnableUi(bool isEnabled)
    {
        ButtonHelpDefaultNamePattern.IsEnabled = isEnabled;
        LabelProcessType.IsEnabled = isEnabled;
        ComboBoxProcessType.IsEnabled = isEnabled;
        LabelProcessVariation.IsEnabled = isEnabled;
        ComboBoxProcessVariation.IsEnabled = isEnabled;
        ComboBoxClient.IsEnabled = isEnabled;
        LabelCreateArchiveFile.IsEnabled = isEnabled;
        CheckBoxCreateArchiveFile.IsEnabled = isEnabled;
        LabelUploadOutputToSource.IsEnabled = isEnabled;
        CheckBoxUploadOutputToSource.IsEnabled = isEnabled;
    }

    /// <summary>
    /// A combo box value is selected only when it exists in that box's list. Text and checkbox
    /// values are copied without any check.
    /// </summary>
    private void RenderPropertiesContainerControl(FileExportSettings fileExportSettings)
    {
        if (fileExportSettings.OwnerType != null && ComboBoxOwnerType.Items.Contains(fileExportSettings.OwnerType))
        {
            ComboBoxOwnerType.SelectedItem = fileExportSettings.OwnerType;
        }
        if (fileExportSettings.ProcessType != null && ComboBoxProcessType.Items.Contains(fileExportSettings.ProcessType))
        {
            ComboBoxProcessType.SelectedItem = fileExportSettings.ProcessType;
        }
        if (fileExportSettings.ProcessVariation != null && ComboBoxProcessVariation.Items.Contains(fileExportSettings.ProcessVariation))
        {
            ComboBoxProcessVariation.SelectedItem = fileExportSettings.ProcessVariation;
        }
        if (fileExportSettings.Client != null && ComboBoxClient.Items.Contains(fileExportSettings.Client))
        {
            ComboBoxClient.SelectedItem = fileExportSettings.Client;
        }
        TextBoxDefaultPath.Text = fileExportSettings.DefaultExportPath;
        TextBoxDefaultNamePattern.Text = fileExportSettings.DefaultExportNamePattern;
        CheckBoxOpenFileAfterExport.IsChecked = fileExportSettings.OpenFileAfterExport;
        CheckBoxSuppressFileSaveDialog.IsChecked = fileExportSettings.SuppressFileSaveDialog;
        CheckBoxUploadOutputToSource.IsChecked = fileExportSettings.UploadOutputToSource;
        CheckBoxCreateArchiveFile.IsChecked = fileExportSettings.CreateArchiveFile;
    }

    /// <summary>
    /// Every failed rule adds its own translated line, so the popup can list several errors at
    /// once. For example, an empty name pattern together with an archive file but no suppressed
    /// save dialog gives two lines and a result of false.
    /// </summary>
    private bool IsValid(ref string errorMessage)
    {
        var isValid = true;

        var errorMessageBuilder = new StringBuilder();

        if (string.IsNullOrEmpty(TextBoxDefaultNamePattern.Text))
        {
            errorMessageBuilder.AppendLine(
                _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
            isValid = false;
        }
        
        // An archive file is accepted only when the save dialog is suppressed.
        if (CheckBoxCreateArchiveFile.IsChecked!.Value)
        {
            if (!CheckBoxSuppressFileSaveDialog.IsChecked!.Value)
            {
                errorMessageBuilder.AppendLine(
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageArchiveFileRequiresSuppress"));
                isValid = false;
            }
        }

        errorMessage = errorMessageBuilder.ToString();
        return isValid;
    }

    private void Save()
    {
        // The form is copied into the record before storing. Update mode marks the record as
        // changed, and create mode adds it to the collection.
        AugmentByForm(ref _current);
        Save(_current, _editMode == EditMode.UPDATE);
    }

    private void Save(FileExportSettings fileExportSettingsToSave, bool isUpdated = false)
    {
        // Both branches enqueue the record in Storables. Only the create branch adds it to the
        // FileExportSettings list and sets IsStored to false.
        fileExportSettingsToSave.IsLoaded = true;
        if (isUpdated)
        {
            fileExportSettingsToSave.HasChanged = true;
        }
        else
        {
            fileExportSettingsToSave.IsStored = false;
            _dataCollection.FileExportSettings.Add(fileExportSettingsToSave);
        }

        _dataCollection.Storables.Enqueue(fileExportSettingsToSave);
    }

    /// <summary>
    /// When a combo box has no selection, that property keeps its previous value; text and checkbox
    /// values are always overwritten.
    /// </summary>
    private void AugmentByForm(ref FileExportSettings fileExportSettingsToAugment)
    {
        if (ComboBoxOwnerType.SelectedItem != null)
        {
            fileExportSettingsToAugment.OwnerType = (OwnerType)ComboBoxOwnerType.SelectedItem;
        }
        if (ComboBoxProcessType.SelectedItem != null)
        {
            fileExportSettingsToAugment.ProcessType = (ProcessType)ComboBoxProcessType.SelectedItem;
        }
        if (ComboBoxProcessVariation.SelectedItem != null)
        {
            fileExportSettingsToAugment.ProcessVariation = (ProcessVariation)ComboBoxProcessVariation.SelectedItem;
        }
        if (ComboBoxClient.SelectedItem != null)
        {
            fileExportSettingsToAugment.Client = (Client)ComboBoxClient.SelectedItem;
        }
        fileExportSettingsToAugment.DefaultExportPath = TextBoxDefaultPath.Text;
        fileExportSettingsToAugment.DefaultExportNamePattern = TextBoxDefaultNamePattern.Text;
        fileExportSettingsToAugment.OpenFileAfterExport = CheckBoxOpenFileAfterExport.IsChecked!.Value;
        fileExportSettingsToAugment.SuppressFileSaveDialog = CheckBoxSuppressFileSaveDialog.IsChecked!.Value;
        fileExportSettingsToAugment.UploadOutputToSource = CheckBoxUploadOutputToSource.IsChecked!.Value;
        fileExportSettingsToAugment.CreateArchiveFile = CheckBoxCreateArchiveFile.IsChecked!.Value;

        // The creator is recorded only in create mode, while the last modifier is updated on every
        // save.
        if (_editMode == EditMode.CREATE)
        {
            fileExportSettingsToAugment.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
        }

        fileExportSettingsToAugment.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
    }

    private void ButtonSave_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            var errorMessage = (string)null;
            if (IsValid(ref errorMessage))
            {
                Save();
                // _saved is set before Close so that Window_Closing sees the record as saved and
                // does not ask again.
                _saved = true;
                Close();
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }
        }
        catch (Exception exc)
        {
            exc.Log();
        }
    }

    /// <summary>
    /// Closing still runs Window_Closing, which may ask whether to save unsaved changes.
    /// </summary>
    private void ButtonCancel_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            Close();
        }
        catch (Exception exc)
        {
            exc.Log();
        }
    }

    private void CommandApply_Executed(object sender, RoutedEventArgs e)
    {
        try
        {
            var errorMessage = (string)null;
            if (IsValid(ref errorMessage))
            {
                // The window stays open here. _saved remains true afterwards, so edits made after
                // an apply no longer trigger the closing prompt.
                Save();
                _saved = true;
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }
        }
        catch (Exception exc)
        {
            exc.Log();
        }
    }

    private void CommandShowHelp_Executed(object sender, RoutedEventArgs e)
    {
        try
        {
            // The help lists the exportable properties of the selected owner type, and nothing
            // opens while no type has been selected.
            if (_selectedOwnerType != null)
            {
                // The static translation collection is set before the info window is built, so its
                // property names are translated.
                Property.CurrentTranslationCollection = _dataCollection.Configuration.TranslationCollection;
                ExportablePropertyInfoHandler propertyInfo = new ExportablePropertyInfoHandler(_dataCollection)
                {
                    Owner = this
                };
                propertyInfo.AugmentForm(_selectedOwnerType, null);
                // The help window is opened without blocking, and it is owned by this window.
                propertyInfo.Show();
            }
        }
        catch (Exception exc)
        {
            exc.Log();
        }
    }
    
    private void CommandShowHelpPlaceholder_Executed(object sender, RoutedEventArgs e)
    {
        try
        {
            DirectoryPathPlaceholderInfoHandler placeholderInfo = new DirectoryPathPlaceholderInfoHandler()
            {
                Owner = this
            };
            placeholderInfo.Show();
        }
        catch (Exception exc)
        {
            exc.Log();
        }
    }

    private void CanSelectPath(object sender, CanExecuteRoutedEventArgs e)
    {
        // The folder picker is blocked whenever Sharepoint is activated, whatever owner type is
        // selected.
        e.CanExecute = !_dataCollection.IxriNoSettings.SharepointActivated;
    }
    
    private void CommandSelectPath_Executed(object sender, RoutedEventArgs e)
    {
        try
        {
            // The Windows Forms folder dialog is used; only an OK result overwrites the path, and
            // cancelling keeps the current text.
            var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            var Result = folderBrowserDialog.ShowDialog();
            if (Result == System.Windows.Forms.DialogResult.OK)
            {
                TextBoxDefaultPath.Text = folderBrowserDialog.SelectedPath;
            }
        }
        catch (Exception exc)
        {
            exc.Log();
        }
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        try
        {
            // Stops the splash screen and brings this window to the front once it has loaded.
            SplashScreenFactory.StopSplashScreen();
            Activate();
        }
        catch (Exception exc)
        {
            exc.Log();
        }
    }

    private void Window_Closed(object? sender, EventArgs e)
    {
        try
        {
            // Gives focus back to the owning window after this one closes.
            if (Owner != null)
            {
                Owner.Activate();
            }
        }
        catch (Exception exc)
        {
            exc.Log();
        }
    }

    private void Window_Closing(object? sender, CancelEventArgs e)
    {
        try
        {
            // The prompt appears only when the form is editable (Save enabled), the current user's
            // setting asks for it, and nothing has been saved yet. The setting is read from
            // DataCollection.CurrentInstance rather than from _dataCollection.
            if (ButtonSave.IsEnabled && IxriNo.DataWarehouse.DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing)
            {
                if (!Saved)
                {
                    var result = PopupControls.YesNoCancelDialogue(this,
                        _dataCollection.Configuration,
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                    // Yes saves and closes unless validation fails, which cancels closing. Cancel
                    // keeps the window open, and No closes without saving.
                    if (result == MessageBoxResult.Yes)
                    {
                        var errorMessage = (string)null;
                        if (IsValid(ref errorMessage))
                        {
                            Save();
                            _saved = true;
                        }
                        else
                        {
                            PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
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

    #endregion
}
