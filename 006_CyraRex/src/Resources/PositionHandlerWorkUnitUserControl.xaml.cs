/*
 * Lets a user record installation progress for one position. Each row of the articles grid is a
 * serial or article instance, and each checkbox column is an installation property of the
 * position's article group; every tick or untick appends a +1 or -1 value to a pending work unit.
 * Initialize must run first, because it creates the work-unit list and binds the commands. Augment
 * then loads a position, rebuilds the columns and picks one of two modes: serial/instance mode
 * with editable rows, or anonymous mode that only lists stored units. The pending unit sits both
 * in _tempPositionWorkUnit and in _positionWorkUnits, so finishing, cancelling, switching position
 * and Save each clear it or pass it on. The ignoreEvent and dataGridWorkUnitIsRefreshing flags
 * stop grid refreshes from re-entering the checkbox handler.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for PositionHandlerWorkUnitUserControl.xaml
    /// </summary>
    public partial class PositionHandlerWorkUnitUserControl
    {
        #region Fields

        private Window _owner;
        private DataCollection _dataCollection;

        /// <summary>
        /// The position being edited, set by Augment; most methods dereference it without a null
        /// check once a position with an article summary is loaded.
        /// </summary>
        private Position _position;

        /// <summary>
        /// Work unit that collects checkbox changes until it is finished or cancelled; while set it
        /// is also an element of _positionWorkUnits, so both references must be cleared together.
        /// </summary>
        private PositionWorkUnit _tempPositionWorkUnit;

        /// <summary>
        /// Chosen by SetUIEnabledStatus; true selects the label calculation from all stored values,
        /// false the one that reads the latest work unit's total.
        /// </summary>
        private bool _useSerials = true;

        public RoutedCommand CommandButtonNewWorkUnit = new RoutedCommand();
        public RoutedCommand CommandButtonCancelWorkUnit = new RoutedCommand();
        public RoutedCommand CommandButtonFinishWorkUnit = new RoutedCommand();

        public RoutedCommand CommandButtonSwitchArticleInPosition = new RoutedCommand();

        /// <summary>
        /// Row models bound to the articles grid, rebuilt by RefreshDataGridWorkUnitArticles; the
        /// same list instance stays bound, which is why refreshes call Items.Refresh.
        /// </summary>
        private List<WorkUnitUserControlEntry> entries = new List<WorkUnitUserControlEntry>();

        /// <summary>
        /// Work units of the current position plus the pending one, bound to the work-unit grid.
        /// </summary>
        private List<PositionWorkUnit> _positionWorkUnits;
        public bool Changes
        {
            get
            {
                return _changes;
            }
        }

        private bool _changes;

        /// <summary>
        /// False while Initialize is wiring the control and true once it has finished.
        /// </summary>
        private bool _isInizialized;

        #endregion Fields

        #region Constructor

        public PositionHandlerWorkUnitUserControl()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region Other Methods


        /// <summary>
        /// All four commands share CanCreateWorkUnit as their CanExecute handler, so every one of
        /// these buttons depends on the WORKUNIT/CREATE right. With a command attached, WPF also
        /// disables a button while that handler reports false, whatever IsEnabled is set to
        /// elsewhere.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding cbToggleIsBillable = new CommandBinding(CommandButtonNewWorkUnit, ButtonNewWorkUnit_Executed, CanCreateWorkUnit);
            CommandBindings.Add(cbToggleIsBillable);
            ButtonNewWorkUnit.Command = CommandButtonNewWorkUnit;

            CommandBinding cbCommandButtonCancelWorkUnit = new CommandBinding(CommandButtonCancelWorkUnit, ButtonCancelWorkUnit_Executed, CanCreateWorkUnit);
            CommandBindings.Add(cbCommandButtonCancelWorkUnit);
            ButtonCancelWorkUnit.Command = CommandButtonCancelWorkUnit;

            CommandBinding cbCommandButtonFinishWorkUnit = new CommandBinding(CommandButtonFinishWorkUnit, ButtonFinishWorkUnit_Executed, CanCreateWorkUnit);
            CommandBindings.Add(cbCommandButtonFinishWorkUnit);
            ButtonFinishWorkUnit.Command = CommandButtonFinishWorkUnit;

            CommandBinding cbCommandButtonSwitchArticleInPosition = new CommandBinding(CommandButtonSwitchArticleInPosition, ButtonSwitchArticles_Executed, CanCreateWorkUnit);
            CommandBindings.Add(cbCommandButtonSwitchArticleInPosition);
            ButtonSwitchSerialsAndArticles.Command = CommandButtonSwitchArticleInPosition;

        }

        private void ButtonSwitchArticles_Executed(object sender, ExecutedRoutedEventArgs e)
        {
        }

        private void CanCreateWorkUnit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Needs Initialize to have set _dataCollection; CanExecute can be queried as soon as
            // the bindings exist.
            e.CanExecute = (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "WORKUNIT", "CREATE"));
        }

        private void ButtonNewWorkUnit_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        

        private void ButtonCancelWorkUnit_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (_tempPositionWorkUnit != null)
                {
                    // Cancel takes the pending unit out of the list and drops its values from the
                    // rows, so the row ticks match the remaining values.
                    var canceledValues = _tempPositionWorkUnit.Values;
                    // Set before refreshing so that checkboxes re-reading InstalledStatus do not
                    // run CheckedUnchecked and add new values.
                    ignoreEvent = true;
                    foreach (WorkUnitUserControlEntry entry in entries)
                    {
                        // Except compares with the default equality of the value type, so each row
                        // keeps only the values the pending unit does not hold, and
                        // CalculateValueDictionaries then recomputes its ticks.
                        entry.Values = entry.Values.Except(canceledValues).ToList();
                        CalculateValueDictionaries(entry);
                    }
                    DataGridWorkUnitArticles.Items.Refresh();
                    DataGridWorkUnitArticles.UpdateLayout();
                    ignoreEvent = false;
                    // The pending unit is removed from the bound list only after the rows are
                    // repaired, then the grid is rebound without it.
                    _positionWorkUnits.Remove(_tempPositionWorkUnit);
                    _tempPositionWorkUnit = null;
                    RefreshDataGridWorkUnits();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonFinishWorkUnit_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                FinishTemporaryWorkUnit();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Turns the pending unit into a finished one: it stamps date and position, links every
        /// value to the unit and the position's process, and computes the unit's running total.
        /// Nothing is stored here; Save calls this and then stores every unit.
        /// </summary>
        private void FinishTemporaryWorkUnit()
        {
            // Does nothing when no unit is pending or the pending unit is already stored.
            if (_tempPositionWorkUnit != null && !_tempPositionWorkUnit.IsStored)
            {
                _tempPositionWorkUnit.WorkUnitDate = DateTime.Now;
                _tempPositionWorkUnit.PositionHashcode = _position.Hashcode;
                foreach (InstallationPropertyPositionValue ippv in _tempPositionWorkUnit.Values)
                {
                    ippv.PositionWorkUnitHashcode = _tempPositionWorkUnit.Hashcode;
                    ippv.RootPositionHashcode = _position.Hashcode;
                    ippv.RootProcessHashcode = _position.ProcessHashcode;
                }

                // Collects the installation properties of the position's article group, skipping
                // hashcodes that InstallationProperties does not resolve.
                var installationPropertyHashcodesList = _dataCollection.ArticleGroupInstallationProperties.Where(agip => agip.ArticleGroupHashcode == _position.ArticleSummary.ArticleGroup.Hashcode).Select(agip => agip.InstallationPropertyHashcode);
                List<InstallationProperty> extractedInstallationProperties = new List<InstallationProperty>();
                foreach (var hashcode in installationPropertyHashcodesList)
                {
                    var installationProperty = _dataCollection.InstallationProperties[hashcode];
                    if (installationProperty != null)
                    {
                        extractedInstallationProperties.Add(installationProperty);
                    }
                }


                // Stored values plus the values of every unsaved unit, including the pending one
                // still in _positionWorkUnits, so the total covers changes not yet written.
                var values = _dataCollection.InstallationPropertyPositionValues.ToList();
                values.AddRange(_positionWorkUnits.Where(u => !u.IsStored).SelectMany(u => u.Values));


                _tempPositionWorkUnit.AmountTotal = PositionWorkUnitController.CalculateTotalAmount(values, _position, extractedInstallationProperties);                

                
                // Clearing the reference leaves the unit in _positionWorkUnits as a finished
                // entry, and the next tick starts a new unit.
                _tempPositionWorkUnit = null;

                RefreshDataGridWorkUnits();
            }
        }

        /// <summary>
        /// Column order: configured columns first, then one checkbox column per installation
        /// property of the article group; no checkbox columns are added when there is no position
        /// or group.
        /// </summary>
        private void InitializeDataGrid()
        {
            // Arcticles Grid Control
            DataGridWorkUnitArticles.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridWorkUnitArticles, _dataCollection.Configuration.PositionWorkUnitArticlesColumns, true, 0);
            CreateDataGridColumnsForArticleGroup(_dataCollection, DataGridWorkUnitArticles, _position?.ArticleSummary?.ArticleGroup);

            // Amount Grid Control
            DataGridPositionWorkUnit.Columns.Clear();

            DataGridControls.RenderDataGridColumns(DataGridPositionWorkUnit, _dataCollection.Configuration.PositionWorkUnitColumns, true, 0);
        }

        


        /// <summary>
        /// Each column binds to InstalledStatus[hashcode] on the row, so a property missing from a
        /// row's dictionary has no value to show.
        /// </summary>
        public void CreateDataGridColumnsForArticleGroup(DataCollection dataCollection, DataGrid dataGridPositionWorkUnit, ArticleGroup articleGroup)
        {
            if (articleGroup != null)
            {
                var installationPropertyHashcodesList = dataCollection.ArticleGroupInstallationProperties.Where(agip => agip.ArticleGroupHashcode == articleGroup.Hashcode).Select(agip => agip.InstallationPropertyHashcode);
                foreach (var hashcode in installationPropertyHashcodesList)
                {
                    var installationProperty = dataCollection.InstallationProperties[hashcode];
                    if (installationProperty != null)
                    {
                        // The property hashcode is passed to the column, and CheckedUnchecked
                        // later reads the checkbox's Uid as the key into InstallationProperties.
                        dataGridPositionWorkUnit.Columns.Add(DataGridFactory.CreateCheckBoxColumn(installationProperty.Name, "InstalledStatus[" + installationProperty.Hashcode + "]", null, CheckedUnchecked, CheckedUnchecked, null, false, installationProperty.Hashcode));
                    }
                }
            }
        }

        /// <summary>
        /// Set while this control changes rows itself, so checkbox events raised by that change are
        /// ignored.
        /// </summary>
        private bool ignoreEvent = false;
        /// <summary>
        /// Set only while the work-unit grid is being rebound by RefreshDataGridWorkUnits.
        /// </summary>
        private bool dataGridWorkUnitIsRefreshing = false;

        /// <summary>
        /// Records one checkbox change as a new value and never edits or deletes earlier ones.
        /// Example: ticking, unticking and ticking the same property adds +1, -1, +1; the sum is 1,
        /// so CalculateValueDictionaries shows it as installed.
        /// </summary>
        private void CheckedUnchecked(object sender, RoutedEventArgs e)
        {
            if (ignoreEvent || dataGridWorkUnitIsRefreshing)
            {
                return;
            }
            ignoreEvent = true;
            bool createdTempWorkUnit = false;
            // The first change after a finish, cancel or position switch opens a new pending unit
            // and adds it to the bound list.
            if (_tempPositionWorkUnit == null)
            {
                _tempPositionWorkUnit = new PositionWorkUnit();
                _positionWorkUnits.Add(_tempPositionWorkUnit);
                createdTempWorkUnit = true;
            }

            CheckBox cb = sender as CheckBox;
            WorkUnitUserControlEntry uce = cb.DataContext as WorkUnitUserControlEntry;

            // Serial rows carry only Serial and instance rows only ArticleInstance, so one of the
            // two fields on the new value stays null.
            InstallationProperty installationProperty = _dataCollection.InstallationProperties[cb.Uid];

            // Unticking does not remove the earlier +1; a -1 value is recorded so the change
            // history stays in the unit.
            if (cb.IsChecked.GetValueOrDefault())
            {
                InstallationPropertyPositionValue newValue = new InstallationPropertyPositionValue();
                newValue.InstalledQuantity = 1;
                newValue.InstallationProperty = installationProperty;
                newValue.Article = uce.ArticleInstance;
                newValue.Serial = uce.Serial;
                newValue.RootPositionHashcode = _position.Hashcode;
                uce.Values.Add(newValue);
                CalculateValueDictionaries(uce);

                _tempPositionWorkUnit.Values.Add(newValue);

            }
            else
            {
                InstallationPropertyPositionValue newValue = new InstallationPropertyPositionValue();
                newValue.InstalledQuantity = -1;
                newValue.InstallationProperty = installationProperty;
                newValue.Article = uce.ArticleInstance;
                newValue.Serial = uce.Serial;
                newValue.RootPositionHashcode = _position.Hashcode;                
                uce.Values.Add(newValue);
                _tempPositionWorkUnit.Values.Add(newValue);
                CalculateValueDictionaries(uce);
            }

            // The grid is rebound only when a unit was created, so the new row appears; later
            // changes only add values to that same unit.
            if (createdTempWorkUnit)
            {
                RefreshDataGridWorkUnits();
            }
            // Cleared at the end so later user clicks are handled again.
            ignoreEvent = false;
        }

        private void HandleTranslation()
        {
            CultureControls.InitializeCulture(_dataCollection);

            ControlTranslator cTranslator = ControlTranslator.Instance(_dataCollection);

            cTranslator.TranslateLabel(NoDataLabelPositionWorkUnit, "NoDataFound");
            cTranslator.TranslateLabel(NoDataLabelWorkUnitArticles, "NoDataFound");
            cTranslator.TranslateButton(ButtonSwitchSerialsAndArticles, "ButtonSwitchSerialsAndArticles");
            cTranslator.TranslateButton(ButtonNewWorkUnit, "ButtonNew");
            cTranslator.TranslateButton(ButtonFinishWorkUnit, "ButtonApply");
            cTranslator.TranslateButton(ButtonCancelWorkUnit, "ButtonCancel");

        }

        /// <summary>
        /// Must be called before Augment or any command runs, since _positionWorkUnits and
        /// _dataCollection are set here.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection)
        {

            _isInizialized = false;

            _owner = owner;
            _dataCollection = dataCollection;
            _positionWorkUnits = new List<PositionWorkUnit>();

            HandleTranslation();
            HandleCommandBindings();

            _isInizialized = true;
        }

        /// <summary>
        /// Loads a position, or clears the view when given null. Any pending unit of the previous
        /// position is dropped from the list first; on a null list entry Remove just returns false.
        /// </summary>
        public void Augment(Position position)
        {
            DataGridPositionWorkUnit.ItemsSource = null;
            DataGridWorkUnitArticles.ItemsSource = null;
            _positionWorkUnits.Remove(_tempPositionWorkUnit);
            _tempPositionWorkUnit = null;
            _position = position;
            InitializeDataGrid();

            // A position whose process has no warehouses gets both grids disabled and an error
            // message in place of data.
            if (_position != null && _position.Process.ProcessWarehouses.Count > 0)
            {
                if (_position != null && _position.ArticleSummary != null)
                {
                    SetUIEnabledStatus();

                    RefreshDataGridWorkUnits();
                }
                else
                {
                    DataGridPositionWorkUnit.ItemsSource = null;
                }
            }
            else
            {
                if (_position != null)
                {
                    DataGridPositionWorkUnit.IsEnabled = false;
                    DataGridWorkUnitArticles.IsEnabled = false;
                    NoDataLabelWorkUnitArticles.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageNoTargetWarehouse");
                }
            }
        }

        /// <summary>
        /// Instance-managed articles, and mass articles that use serials, get editable rows with
        /// Cancel and Apply. Every other case gets the read-only anonymous view with only New
        /// enabled.
        /// </summary>
        public void SetUIEnabledStatus()
        {
            if (_position?.ArticleSummary?.ManagementType == ArticleManagementType.Instance ||
                (_position?.ArticleSummary?.ManagementType == ArticleManagementType.MassArticle) && _position.ArticleSummary.UseSerials)
            {
                _useSerials = true;
                ButtonCancelWorkUnit.IsEnabled = false;
                ButtonNewWorkUnit.IsEnabled = false;
                ButtonCancelWorkUnit.IsEnabled = true;
                ButtonFinishWorkUnit.IsEnabled = true;
                DataGridWorkUnitArticles.IsEnabled = true;
                ButtonSwitchSerialsAndArticles.IsEnabled = false;
                InitializeDataGridsWorkUnitTab();
                // Rows are built only in this mode; in the anonymous mode the articles grid keeps
                // no rows and stays disabled.
                RefreshDataGridWorkUnitArticles();
            }
            else
            {
                _useSerials = false;
                ButtonCancelWorkUnit.IsEnabled = true;
                ButtonNewWorkUnit.IsEnabled = true;
                ButtonCancelWorkUnit.IsEnabled = false;
                ButtonFinishWorkUnit.IsEnabled = false;
                DataGridWorkUnitArticles.IsEnabled = false;
                ButtonSwitchSerialsAndArticles.IsEnabled = false;
                InitializeDataGridsWorkUnitTabOnly();

            }
        }

        /// <summary>
        /// Builds one row per serial when the summary uses serials, otherwise one row per article
        /// instance. Each row's history is the stored values for that serial or instance whose root
        /// position is this position.
        /// </summary>
        private void RefreshDataGridWorkUnitArticles()
        {
            if (_position != null)
            {
                entries.Clear();
                if(_position.ArticleSummary.UseSerials)
                { 
                    foreach (Serial serial in _position.Serials)
                    {
                        WorkUnitUserControlEntry newEntry = new WorkUnitUserControlEntry();
                        newEntry.ArticleSummary = _position.ArticleSummary;
                        newEntry.Serial = serial;                        
                        newEntry.Values = _dataCollection.InstallationPropertyPositionValues.Where(ippv => ippv.Serial?.Hashcode == serial.Hashcode && ippv.RootPositionHashcode == _position.Hashcode).ToList();
                        CalculateValueDictionaries(newEntry);
                        entries.Add(newEntry);
                    }

                }
                else
                {
                    // Position articles without an attached ArticleInstance are skipped.
                    foreach (ArticleInstance article in _position.Articles.Where(pa => pa.Article != null).Select(pa => pa.Article))
                    {
                        WorkUnitUserControlEntry newEntry = new WorkUnitUserControlEntry();
                        newEntry.ArticleInstance = article;                        
                        newEntry.Values = _dataCollection.InstallationPropertyPositionValues.Where(ippv => ippv.Article?.Hashcode == article.Hashcode && ippv.RootPositionHashcode == _position.Hashcode).ToList();
                        CalculateValueDictionaries(newEntry);
                        entries.Add(newEntry);
                    }

                }
                DataGridWorkUnitArticles.ItemsSource = entries;
                DataGridWorkUnitArticles.Items.Refresh();
            }
        }

        /// <summary>
        /// Recomputes the row's tick states from its value history: a property counts as installed
        /// when the sum of its InstalledQuantity values is above zero.
        /// </summary>
        public void CalculateValueDictionaries(WorkUnitUserControlEntry wuuce)
        {            
            var index = _position?.ArticleSummary?.ArticleGroup;

            // The query is deferred, so the group's hashcode is only read when the loop enumerates
            // it, which happens after the null check on the group.
            var installationPropertyHashcodesList = _dataCollection.ArticleGroupInstallationProperties.Where(agip => agip.ArticleGroupHashcode == _position.ArticleSummary.ArticleGroup.Hashcode).Select(agip => agip.InstallationPropertyHashcode);

            wuuce.InstalledStatus = new Dictionary<string, bool>();

            // With no article group the row keeps an empty dictionary.
            if (index == null)
            {
                return;
            }

            foreach (var hashcode in installationPropertyHashcodesList)
            {
                var installationProperty = _dataCollection.InstallationProperties[hashcode];
                if (installationProperty != null)
                {
                    // Dictionary.Add throws if a hashcode comes twice, so each property must be
                    // listed once for the group.
                    wuuce.InstalledStatus.Add(installationProperty.Hashcode, wuuce.Values.Where(v => v.InstallationProperty != null && v.InstallationProperty.Hashcode == installationProperty.Hashcode).Sum(v => v.InstalledQuantity) > 0);
                }
            }
        }

        /// <summary>
        /// Drops all loaded units, including any pending one, and rebinds an empty grid.
        /// </summary>
        private void ResetDataGridWorkUnits()
        {
            _positionWorkUnits = new List<PositionWorkUnit>();
            DataGridPositionWorkUnit.ItemsSource = null;
            RefreshDataGridWorkUnits();
        }

        private void InitializeDataGridsWorkUnitTabOnly()
        {
            _positionWorkUnits = _dataCollection.PositionWorkUnits.Where(p => p.PositionHashcode == _position.Hashcode).ToList();
            DataGridPositionWorkUnit.IsReadOnly = true;
            ButtonNewWorkUnit.IsEnabled = true;
        }

        /// <summary>
        /// Loads the stored units of the position, and keeps New disabled for users without the
        /// WorkUnit create right.
        /// </summary>
        private void InitializeDataGridsWorkUnitTab()
        {
            _positionWorkUnits = _dataCollection.PositionWorkUnits.Where(p => p.PositionHashcode == _position.Hashcode).ToList();

            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.WorkUnit, "CREATE"))
            {
                ButtonNewWorkUnit.IsEnabled = false;
            }
        }

        /// <summary>
        /// Updates the three amount labels first, then rebinds the work-unit grid.
        /// </summary>
        private void RefreshDataGridWorkUnits()
        {
            if (_useSerials == true)
            {
                RefreshAmountLabelsSerialsAndInstance();
            }
            else
            {
                RefreshAmountLabelsAnonymous();
            }

            dataGridWorkUnitIsRefreshing = true;
            // Setting null and then the same list instance forces the grid to rebuild its rows.
            DataGridPositionWorkUnit.ItemsSource = null;
            DataGridPositionWorkUnit.ItemsSource = _positionWorkUnits;
            DataGridPositionWorkUnit.Items.Refresh();
            DataGridPositionWorkUnit.UpdateLayout();
            dataGridWorkUnitIsRefreshing = false;
        }

        private void RefreshAmountLabelsSerialsAndInstance()
        {
            var installationPropertyHashcodesList = _dataCollection.ArticleGroupInstallationProperties.Where(agip => agip.ArticleGroupHashcode == _position.ArticleSummary.ArticleGroup.Hashcode).Select(agip => agip.InstallationPropertyHashcode);
            List<InstallationProperty> extractedInstallationProperties = new List<InstallationProperty>();
            foreach (var hashcode in installationPropertyHashcodesList)
            {
                var installationProperty = _dataCollection.InstallationProperties[hashcode];
                if (installationProperty != null)
                {
                    extractedInstallationProperties.Add(installationProperty);
                }
            }

            // Uses stored values only, so ticks that are not finished do not change the labels.
            var installed = (decimal)PositionWorkUnitController.CalculateTotalAmount(_dataCollection.InstallationPropertyPositionValues.ToList(), _position, extractedInstallationProperties);

            // Example: 10 in target storage, 8 charged and 3 installed shows left = 8 − 3 = 5.
            ResetLabels(_position.AmountInTargetStorage, installed, _position.ChargedAmount - installed);
        }

        private void RefreshAmountLabelsAnonymous()
        {
            // Reads the running total of the most recent work unit, or zero when there is none.
            var latest = _positionWorkUnits.OrderBy(u => u.WorkUnitDate).LastOrDefault();
            decimal installed = latest != null ? latest.AmountTotal : 0m;
            ResetLabels(_position.AmountInTargetStorage, installed, _position.ChargedAmount - installed);
        }

        /// <summary>
        /// Each label is the translated caption followed by the number with default formatting.
        /// </summary>
        private void ResetLabels(decimal inStoragePlace, decimal installed, decimal amountLeft)
        {
            LabelTotalAmountInStoragePlace.Content = string.Format("{0} {1}", _dataCollection.Configuration.TranslationCollection.GetTranslation("FormInStoragePlace"), inStoragePlace);
            LabelTotalAmountInstalled.Content = string.Format("{0} {1}", _dataCollection.Configuration.TranslationCollection.GetTranslation("FormInstalled"), installed);
            LabelTotalAmountLeft.Content = string.Format("{0} {1}", _dataCollection.Configuration.TranslationCollection.GetTranslation("FormAmountLeft"), amountLeft);
        }

        /// <summary>
        /// Finishes any pending unit, then passes every unit of the position to StoreChanges,
        /// stored or not, and rebinds the grid.
        /// </summary>
        public void Save()
        {
            FinishTemporaryWorkUnit();

            foreach (PositionWorkUnit pwu in _positionWorkUnits)
            {
                PositionWorkUnitController.StoreChanges(pwu);                
            }

            RefreshDataGridWorkUnits();                  
        }

        #endregion Other Methods
    }
}
