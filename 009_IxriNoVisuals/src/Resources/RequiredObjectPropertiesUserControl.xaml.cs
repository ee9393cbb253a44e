/*
 * Lets the user tick which object properties are required. The grid edits a temporary TmpRequired
 * flag on each RequiredObjectProperty, not IsRequired itself. Initialize must run before Save: it
 * keeps the data collection, resets each TmpRequired to its IsRequired value, builds the grid and
 * translates the no-data label. Save copies TmpRequired into IsRequired only for entries that
 * differ and hands those to StoringProcessor. Ticks left unsaved are therefore discarded by the
 * next Initialize.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace IxriNo.Visuals.Resources;

public partial class RequiredObjectPropertiesUserControl : UserControl
{
    #region Fields

    /// <summary>
    /// Assigned in Initialize and used by every other method, so it is null until Initialize has
    /// run.
    /// </summary>
    private DataCollection _dataCollection;
    RoutedCommand CommandNewRequiredObjectProperty = new RoutedCommand();
    RoutedCommand CommandEditRequiredObjectProperty = new RoutedCommand();
    RoutedCommand CommandDeleteRequiredObjectProperty = new RoutedCommand();
    #endregion

    #region Constructor

    public RequiredObjectPropertiesUserControl()
    {
        InitializeComponent();
    }

    #endregion

    #region Initialize

    public void Initialize(DataCollection dataCollection)
    {
        _dataCollection = dataCollection;

        // Clears pending changes from an earlier session so the checkboxes start at the stored
        // values.
        foreach(RequiredObjectProperty mod in dataCollection.RequiredObjectProperties.Where(p => p.TmpRequired != p.IsRequired))
        {
            mod.TmpRequired = mod.IsRequired;
        }

        InitializeDatagrid();
        TranslateControl();
    }

    #endregion

    #region Initialize

    private void TranslateControl()
    {
        ControlTranslator.Instance(_dataCollection).TranslateLabel(NoDataLabelRequiredObjectProperties, "NoDataFound");

    }

    private void InitializeDatagrid()
    {
        DataGridRequiredObjectProperties.Columns.Clear();

        // The checkbox column is added first and bound to TmpRequired, so a click changes only the
        // temporary flag.
        var isRequiredColumn = DataGridFactory.CreateCheckBoxColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridIsRequired"), "TmpRequired", null, null, null, null, false, "CheckBox");
        DataGridRequiredObjectProperties.Columns.Add(isRequiredColumn);

        DataGridControls.RenderDataGridColumns(DataGridRequiredObjectProperties, _dataCollection.Configuration.RequiredObjectPropertyColumns, true);
        // Rows are sorted by owner type display name, then by translated property.
        // ObjectProperty?. keeps an entry without an ObjectProperty from throwing while the sort
        // keys are read.
        DataGridControls.AssignDataToDataGrid(DataGridRequiredObjectProperties, _dataCollection.RequiredObjectProperties

                                                                                        .OrderBy(rp => rp.ObjectProperty?.OwnerType.DisplayName)
                                                                                        .ThenBy(rp => rp.ObjectProperty?.TranslatedProperty)
                                                                                        .ToList());

    }

    #endregion



    #region Save

    public bool Save()
    {
        // ToList takes a snapshot before the loop. If 3 of 10 entries differ, those 3 are updated
        // and stored. A deferred Where would be evaluated again after the loop, find no
        // differences and pass an empty set to StoringProcessor.
        var requiredObjectProperties = _dataCollection.RequiredObjectProperties.Where(p => p.IsRequired != p.TmpRequired).ToList();

        foreach (RequiredObjectProperty required in requiredObjectProperties)
        {
            required.IsRequired = required.TmpRequired;
        }

        StoringProcessor.HandleStorable(requiredObjectProperties);

        // The method returns true in every case.
        return true;
    }

    #endregion
}
