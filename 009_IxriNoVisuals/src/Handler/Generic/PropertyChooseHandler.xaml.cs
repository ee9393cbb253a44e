/*
 * Shows a WPF window where the user picks one Property from a data grid, narrowed by name text,
 * data type and owner type. The constructor sets up the two type combo boxes, locking them when a
 * type is passed in, then wires the commands, translates labels and fills the grid. Every filter
 * event refills the grid either from the in-memory CustomProperties list, when it is set, or
 * through PropertySqlFilter otherwise. While _lockFilter is true, the filter events do nothing, so
 * controls can be set from code without querying. Saving stores the selected row in Property and
 * sets Saved before the window closes.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler.Generic;

public partial class PropertyChooseHandler : Window
{
    // --------------------------------------------------------------------------------
    // Members
    // --------------------------------------------------------------------------------

    // Data

    private Boolean _lockFilter;
    /// <summary>
    /// True when the constructor received a fixed property type, so Reset keeps that combo box
    /// selection.
    /// </summary>
    private Boolean _lockFilterPropertyType;
    /// <summary>
    /// True when the constructor received a fixed owner type, so Reset keeps that combo box
    /// selection.
    /// </summary>
    private Boolean _lockFilterOwnerType;
    private DataCollection _dataCollection;

    // --------------------------------------------------------------------------------
    // Properties
    // --------------------------------------------------------------------------------

    // Data

    public Boolean Saved { get; private set; }
    /// <summary>
    /// Set only together with Saved = true, from the grid's selected row; after a cancel it stays
    /// null.
    /// </summary>
    public Property Property { get; private set; }

    public Boolean UseCustomProperties
    {
        get
        {
            // Only null selects the SQL path; an empty list still counts as custom and yields an
            // empty grid.
            return CustomProperties != null;
        }
    }

    public List<Property> CustomProperties { get; set; }

    // --------------------------------------------------------------------------------
    // Init
    // --------------------------------------------------------------------------------

    public void HandleCommandBindings()
    {
        // Reset

        CommandBinding cbCommandReset = new(CommandReset, CommandResetExecuted);
        CommandBindings.Add(cbCommandReset);

        // Routing the button through the command lets the window-level CommandBinding handle its
        // click.
        ButtonReset.Command = CommandReset;


        // Save

        CommandBinding cbCommandSave = new(CommandSave, ButtonSave_Click);
        CommandBindings.Add(cbCommandSave);

        ButtonSave.Command = CommandSave;


        // Cancel

        CommandBinding cbCommandCancel = new(CommandCancel, ButtonCancel_Click);
        CommandBindings.Add(cbCommandCancel);

        ButtonCancel.Command = CommandCancel;


        // Input Binding

        Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
        // Ctrl+S and Ctrl+Return both save, and Escape cancels, through the same commands as the
        // buttons.
        Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
        Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
    }

    public RoutedCommand CommandReset = new();
    public RoutedCommand CommandSave = new();
    public RoutedCommand CommandCancel = new();

    public PropertyChooseHandler(DataCollection dataCollection, OwnerType ownerType = null, PropertyType propertyType = null)
    {
        InitializeComponent();

        _dataCollection = dataCollection;

        // The filter must be set up before the grid is filled, since FilterSql and FilterCustom
        // read the combo box selections.
        InitializeFilter(ownerType, propertyType);
        HandleCommandBindings();
        TranslateControls();
        // The constructor runs before any object initializer, so CustomProperties is still null
        // here and the first fill goes through FilterSql; the public FilterCustom refills from a
        // list assigned later.
        InitializeDataGrid();

        TextBoxName.Focus();
    }

    private void InitializeFilter(OwnerType ownerType, PropertyType propertyType)
    {
        // Setting ItemsSource and SelectedItem raises SelectionChanged; the lock keeps those
        // events from filtering before the grid columns exist.
        _lockFilter = true;

        //DataType

        List<PropertyType> propertyTypes = new();

        if (propertyType == null)
        {
            // With no given type, all types are offered and none is selected, so filtering starts
            // without a data type constraint.
            propertyTypes = PropertyType.GetTypes();
        }
        else
        {
            propertyTypes.Add(propertyType);

            _lockFilterPropertyType = true;
        }

        ComboBoxDataType.ItemsSource = propertyTypes;

        if (propertyType != null)
        {
            ComboBoxDataType.SelectedItem = propertyType;
            // A given type is the only choice and is selected and disabled, so every query is
            // limited to it.
            ComboBoxDataType.IsEnabled = false;
        }


        // OwnerType 

        List<OwnerType> ownerTypes = new();

        if (ownerType == null)
        {
            // Without a given owner type, ArticleInstance is offered but not selected, so the
            // owner filter is null until the user picks it.
            ownerTypes.Add(OwnerType.ArticleInstance);
        }
        else
        {
            ownerTypes.Add(ownerType);
            _lockFilterOwnerType = true;
        }

        ComboBoxOwnerType.ItemsSource = ownerTypes;

        if (ownerType != null)
        {
            ComboBoxOwnerType.SelectedItem = ownerType;
            ComboBoxOwnerType.IsEnabled = false;
        }

        _lockFilter = false;
    }

    private void InitializeDataGrid()
    {
        InitializeDataGridColumns();

        if (UseCustomProperties)
        {
            FilterCustom();
        }
        else
        {
            FilterSql();
        }
    }

    private void InitializeDataGridColumns()
    {
        // Clearing first keeps a repeated call from adding the configured columns twice.
        DataGrid.Columns.Clear();

        DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.GenericPropertyColumns, true, 0);
    }

    private void TranslateControls()
    {
        Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("TitlePropertyChooseHandler");
        LabelName.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormName");
        LabelDataType.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormDataType");
        LabelOwnerType.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormOwnerType");

        ButtonSave.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonSave");
        ButtonCancel.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonCancel");
    }

    private void FilterSql()
    {
        // Nulling ItemsSource first makes the grid rebuild its rows even when the new source is
        // the same list instance.
        DataGrid.ItemsSource = null;
        DataGrid.ItemsSource = PropertySqlFilter.Filter(_dataCollection, TextBoxName.Text, ComboBoxDataType.SelectedItem as PropertyType, ComboBoxOwnerType.SelectedItem as OwnerType);
    }

    public void FilterCustom()
    {
        DataGrid.ItemsSource = null;
        // With no active filter, the unfiltered CustomProperties list itself becomes the grid
        // source.
        List<Property> list = CustomProperties;

        if (!string.IsNullOrEmpty(TextBoxName.Text))
        {
            // This is a case-insensitive substring match: "col" keeps "Color" and drops "Size".
            // Properties with an empty DisplayName are excluded whenever search text is given.
            list = list.Where(p => !string.IsNullOrEmpty(p.DisplayName) && p.DisplayName.ToLower().Contains(TextBoxName.Text.ToLower())).ToList();
        }

        if (ComboBoxDataType.SelectedItem != null)
        {
            // SelectedItem is typed object, so == compares references, and a property matches only
            // if it holds the same PropertyType instance as the combo box item.
            list = list.Where(p => p.PropertyType == ComboBoxDataType.SelectedItem).ToList();
        }

        if (ComboBoxOwnerType.SelectedItem != null)
        {
            // Owner type is matched by reference in the same way as the data type.
            list = list.Where(p => p.OwnerType == ComboBoxOwnerType.SelectedItem).ToList();
        }

        DataGrid.ItemsSource = list;
    }

    // --------------------------------------------------------------------------------
    // Events
    // --------------------------------------------------------------------------------

    // Filter

    private void TextBoxName_KeyUp(object sender, KeyEventArgs e)
    {
        try
        {
            if (!_lockFilter)
            {
                // The name box filters only when Return is released, not on every keystroke.
                if (e.Key == Key.Return || e.Key == Key.Return)
                {
                    if (UseCustomProperties)
                    {
                        FilterCustom();
                    }
                    else
                    {
                        FilterSql();
                    }
                }
            }
        }
        catch (Exception ex)
        {
            ex.Log();
        }
    }

    private void ComboBoxDataType_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        try
        {
            if (!_lockFilter)
            {
                if (UseCustomProperties)
                {
                    FilterCustom();
                }
                else
                {
                    FilterSql();
                }
            }
        }
        catch (Exception ex)
        {
            ex.Log();
        }
    }

    private void ComboBoxOwnerType_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        try
        {
            if (!_lockFilter)
            {
                if (UseCustomProperties)
                {
                    FilterCustom();
                }
                else
                {
                    FilterSql();
                }
            }
        }
        catch (Exception ex)
        {
            ex.Log();
        }
    }

    // Reset 

    private void CommandResetExecuted(object sender, RoutedEventArgs e)
    {
        try
        {
            // Locking keeps the three programmatic control changes below from each starting a
            // filter run; a single refill follows after unlocking.
            _lockFilter = true;

            TextBoxName.Text = string.Empty;

            // A combo box locked by a constructor argument keeps its fixed value; otherwise its
            // selection is cleared.
            if (!_lockFilterPropertyType)
            {
                ComboBoxDataType.SelectedItem = null;
            }

            if (!_lockFilterOwnerType)
            {
                ComboBoxOwnerType.SelectedItem = null;
            }

            _lockFilter = false;

            if (UseCustomProperties)
            {
                FilterCustom();
            }
            else
            {
                FilterSql();
            }
        }
        catch (Exception ex)
        {
            ex.Log();
        }
    }

    // Save

    private void ButtonSave_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // Saving needs a selected row; otherwise an error dialogue appears and the window
            // stays open.
            if (DataGrid.SelectedItem != null)
            {
                Property = (Property)DataGrid.SelectedItem;

                // Saved is set before Close so that Window_Closing skips its save question.
                Saved = true;

                Close();
            }
            else
            {
                PopupControls.ErrorDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageChooseProperty"), _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleChooseProperty"));
            }
        }
        catch (Exception ex)
        {
            ex.Log();
        }
    }

    // DataGrid

    private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        try
        {
            IInputElement el = e.MouseDevice.DirectlyOver;

            // Only a double-click whose element sits inside a DataGridRow saves, so clicks on
            // headers or empty grid space are ignored.
            if (el is FrameworkElement && (el as FrameworkElement).FindAncestor<DataGridRow>() != null)
            {
                // With a null target, the routed command starts at the element with keyboard focus
                // and bubbles to the window's binding, which runs ButtonSave_Click.
                CommandSave.Execute(null, null);
            }
        }
        catch (Exception ex)
        {
            ex.Log();
        }
    }

    // Cancel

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

    // Window

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        try
        {
            // Once the window has loaded, any splash screen is stopped and the window is brought
            // to the front.
            SplashScreenFactory.StopSplashScreen();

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
            // When the window closes, focus goes back to the owning window, if one was set.
            if (Owner != null)
            {
                Owner.Activate();
            }
        }
        catch (Exception ex)
        {
            ex.Log();
        }
    }

    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
        try
        {
            // The question appears only when saving is possible, the current user has enabled it,
            // and no save has happened yet.
            if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
            {
                MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                if (result == MessageBoxResult.Yes)
                {
                    // Yes behaves like Save: a selected row is stored and the window closes;
                    // without a selection, closing is cancelled after the error dialogue.
                    if (DataGrid.SelectedItem != null)
                    {
                        Property = (Property)DataGrid.SelectedItem;

                        Saved = true;

                        Close();
                    }
                    else
                    {
                        PopupControls.ErrorDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageChooseProperty"), _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleChooseProperty"));

                        e.Cancel = true;
                    }
                }
                else if (result == MessageBoxResult.Cancel)
                {
                    // Cancel keeps the window open; No lets it close with Saved false and Property
                    // unset.
                    e.Cancel = true;
                }
            }
        }
        catch (Exception ex)
        {
            ex.Log();
        }
    }
}
