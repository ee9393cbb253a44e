/*
 * Decides, for each resource command of this tab control, whether the command may run right now,
 * by writing a boolean into the CanExecute flag of the routed event arguments. Every handler asks
 * UserRightsController.ProoveUserRight whether the current user's combined rights bit mask grants
 * one action (READ, CREATE, EDIT, DELETE or EXPORT) on one rights area. The bit mask and the
 * configuration both come from the shared _dataCollection. Edit, copy, delete and export handlers
 * first test the selection in the matching DataGrid, and because && short-circuits, the rights
 * lookup runs only when the selection count already fits. Nothing is stored between calls; each
 * query recomputes its answer from the current selection and user.
 */
using IxriNo.DataWarehouse;
using IxriNo.Visuals;
using nGantt;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Controller;
using Microsoft.Win32;
using DataGrid = System.Windows.Controls.DataGrid;
using HorizontalAlignment = System.Windows.HorizontalAlignment;

namespace CyraRex
{
    /// <summary>
    /// Interaction logic for RessourcesUserControl.xaml
    /// </summary>
    public partial class RessourcesUserControl : UserControl, ITabUserControl, IInactiveCommandHolder
    {
        #region ProductionType Commands

        /// <summary>
        /// A rights-only check: the result depends on no grid selection, only on the configuration,
        /// the user's bit mask and the PRODUCTIONTYPE area passed in.
        /// </summary>
        void CanReadProductionType(object sender, CanExecuteRoutedEventArgs e)
        {
            // Reading _dataCollection.CurrentUser here means the handler throws if no user is set,
            // so the collection and its current user must exist before WPF first queries this
            // command. The same holds for every handler below.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PRODUCTIONTYPE", "READ");
        }
        

        #endregion ProductionType Commands
        #region Depreciation Commands

        /// <summary>
        /// Creating needs no selection, so the command stays enabled even with an empty
        /// DataGridDepreciation, as long as the CREATE right on DEPRECIATION is granted.
        /// </summary>
        void CanCreateDepreciation(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration,_dataCollection.CurrentUser.CombinedRightsBitMask, "DEPRECIATION", "CREATE");
        }

        /// <summary>
        /// Edit targets a single record: the count must be exactly 1, so with two rows selected the
        /// command is disabled even for a user who holds the EDIT right.
        /// </summary>
        void CanEditDepreciation(object sender, CanExecuteRoutedEventArgs e)
        {
            // The selection test comes first. When it fails, && skips the ProoveUserRight call
            // entirely; for example, with 0 rows selected e.CanExecute becomes false without any
            // rights lookup.
            e.CanExecute = DataGridDepreciation.SelectedItems.Count == 1 && (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,"DEPRECIATION", "EDIT"));
        }

        /// <summary>
        /// Copying yields a new record, so it is gated on CREATE rather than EDIT. Like edit, it
        /// also needs exactly one selected source row.
        /// </summary>
        void CanCopyDepreciation(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridDepreciation.SelectedItems.Count == 1 && (UserRightsController.ProoveUserRight(_dataCollection.Configuration,_dataCollection.CurrentUser.CombinedRightsBitMask, "DEPRECIATION", "CREATE"));
        }

        /// <summary>
        /// Delete works on a multi-selection because any count above zero passes. With 3 selected
        /// rows and the DELETE right, delete is enabled while edit and copy stay disabled.
        /// </summary>
        void CanDeleteDepreciation(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridDepreciation.SelectedItems.Count > 0 && (UserRightsController.ProoveUserRight(_dataCollection.Configuration,_dataCollection.CurrentUser.CombinedRightsBitMask, "DEPRECIATION", "DELETE"));
        }

        /// <summary>
        /// Read permission is checked alone, without looking at DataGridDepreciation, so it can be
        /// true while every selection-based depreciation command is false.
        /// </summary>
        void CanReadDepreciation(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "DEPRECIATION", "READ");
        }

        #endregion Depreciation Commands
        #region Account Commands

        /// <summary>
        /// Account handlers repeat the depreciation pattern, using DataGridAccount as the selection
        /// source and ACCOUNT as the rights area. Create needs only the right.
        /// </summary>
        void CanCreateAccount(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration,_dataCollection.CurrentUser.CombinedRightsBitMask,"ACCOUNT", "CREATE");
        }

        /// <summary>
        /// The this. prefix changes nothing; it refers to the same DataGridAccount used by the copy
        /// and delete handlers below. Exactly one selected account is required.
        /// </summary>
        void CanEditAccount(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.DataGridAccount.SelectedItems.Count == 1 && (UserRightsController.ProoveUserRight(_dataCollection.Configuration ,_dataCollection.CurrentUser.CombinedRightsBitMask,"ACCOUNT", "EDIT"));
        }

        /// <summary>
        /// Because copy is gated on CREATE, a user with EDIT but without CREATE can edit the
        /// selected account but cannot copy it.
        /// </summary>
        void CanCopyAccount(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridAccount.SelectedItems.Count == 1 && (UserRightsController.ProoveUserRight(_dataCollection.Configuration,_dataCollection.CurrentUser.CombinedRightsBitMask, "ACCOUNT", "CREATE"));
        }

        /// <summary>
        /// Count &gt; 0 rather than == 1 lets several accounts be deleted with one command. The
        /// DELETE lookup is the same no matter how many rows are selected.
        /// </summary>
        void CanDeleteAccount(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridAccount.SelectedItems.Count > 0 && (UserRightsController.ProoveUserRight(_dataCollection.Configuration,_dataCollection.CurrentUser.CombinedRightsBitMask, "ACCOUNT", "DELETE"));
        }

        /// <summary>
        /// Independent of selection: the result is true whenever the configuration and bit mask
        /// grant READ on ACCOUNT.
        /// </summary>
        void CanReadAccount(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ACCOUNT", "READ");
        }

        #endregion Account Commands
        #region RentalScale Commands

        /// <summary>
        /// Rental scale commands are checked against the rights area DAYFACTOR, not a rental scale
        /// key. Granting or withdrawing rental scale permissions therefore goes through the
        /// DAYFACTOR rights.
        /// </summary>
        void CanCreateRentalScale(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration,_dataCollection.CurrentUser.CombinedRightsBitMask, "DAYFACTOR", "CREATE");
        }

        /// <summary>
        /// Exactly one selected rental scale plus EDIT on DAYFACTOR enables editing. Two selected
        /// scales disable it regardless of rights.
        /// </summary>
        void CanEditRentalScale(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridRentalScale.SelectedItems.Count == 1 && (UserRightsController.ProoveUserRight(_dataCollection.Configuration,_dataCollection.CurrentUser.CombinedRightsBitMask,"DAYFACTOR", "EDIT"));
        }

        /// <summary>
        /// Copy needs a single selected scale to copy from, plus CREATE on DAYFACTOR, matching the
        /// create handler's right.
        /// </summary>
        void CanCopyRentalScale(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridRentalScale.SelectedItems.Count == 1 && (UserRightsController.ProoveUserRight(_dataCollection.Configuration,_dataCollection.CurrentUser.CombinedRightsBitMask,"DAYFACTOR", "CREATE"));
        }

        /// <summary>
        /// Unlike the other delete handlers, this one accepts only a single selection, and it also
        /// refuses a scale whose CheckIsInUse returns true.
        /// </summary>
        void CanDeleteRentalScale(object sender, CanExecuteRoutedEventArgs e)
        {
            // Order matters here. The count == 1 test ensures SelectedItem is not null before it
            // is cast to RentalScale and CheckIsInUse is called, so with nothing selected the
            // expression ends false instead of throwing. The cast assumes the grid's rows are
            // RentalScale objects. CheckIsInUse runs before the rights lookup, so it is evaluated
            // on every query that finds one selected row, even for a user without DELETE.
            e.CanExecute = (DataGridRentalScale.SelectedItems.Count == 1 && !((RentalScale)DataGridRentalScale.SelectedItem).CheckIsInUse() && (UserRightsController.ProoveUserRight(_dataCollection.Configuration,_dataCollection.CurrentUser.CombinedRightsBitMask,"DAYFACTOR", "DELETE")));
        }

        /// <summary>
        /// Viewing rental scales also uses the DAYFACTOR area, here with the READ action and no
        /// selection test.
        /// </summary>
        void CanReadRentalScale(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "DAYFACTOR", "READ");
        }

        #endregion RentalScale Commands
        #region Project Commands

        /// <summary>
        /// Project handlers use DataGridProjects and the PROJECT area. Creating a project needs
        /// only the CREATE right, with no selection.
        /// </summary>
        void CanCreateProject(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration,_dataCollection.CurrentUser.CombinedRightsBitMask,"PROJECT", "CREATE");
        }

        /// <summary>
        /// Editing requires exactly one selected project and EDIT on PROJECT. The
        /// this._dataCollection form reads the same field as the bare name elsewhere.
        /// </summary>
        void CanEditProject(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.DataGridProjects.SelectedItems.Count == 1 && (UserRightsController.ProoveUserRight(this._dataCollection.Configuration,_dataCollection.CurrentUser.CombinedRightsBitMask,"PROJECT", "EDIT"));
        }

        /// <summary>
        /// CREATE, not EDIT, gates copying a project, in line with every other copy handler in this
        /// class.
        /// </summary>
        void CanCopyProject(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridProjects.SelectedItems.Count == 1 && (UserRightsController.ProoveUserRight(_dataCollection.Configuration,_dataCollection.CurrentUser.CombinedRightsBitMask,"PROJECT", "CREATE"));
        }

        /// <summary>
        /// Any non-empty project selection qualifies, so several projects can be deleted together
        /// when DELETE on PROJECT is granted.
        /// </summary>
        void CanDeleteProject(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridProjects.SelectedItems.Count > 0 && (UserRightsController.ProoveUserRight(_dataCollection.Configuration,_dataCollection.CurrentUser.CombinedRightsBitMask,"PROJECT", "DELETE"));
        }

        /// <summary>
        /// The result is independent of DataGridProjects and depends only on READ on PROJECT.
        /// </summary>
        void CanReadProject(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROJECT", "READ");
        }

        #endregion Project Commands
        #region Warehouse Commands

        /// <summary>
        /// Warehouse handlers use DataGridWarehouse and the WAREHOUSE area. Create needs only the
        /// right.
        /// </summary>
        void CanCreateWarehouse(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration,_dataCollection.CurrentUser.CombinedRightsBitMask,"WAREHOUSE", "CREATE");
        }

        /// <summary>
        /// One selected warehouse plus EDIT enables editing; zero or several disable it before any
        /// rights lookup.
        /// </summary>
        void CanEditWarehouse(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridWarehouse.SelectedItems.Count == 1 && (UserRightsController.ProoveUserRight(_dataCollection.Configuration,_dataCollection.CurrentUser.CombinedRightsBitMask,"WAREHOUSE", "EDIT"));
        }

        /// <summary>
        /// Delete accepts one or more selected warehouses, unlike edit and copy, which need exactly
        /// one.
        /// </summary>
        void CanDeleteWarehouse(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridWarehouse.SelectedItems.Count > 0 && (UserRightsController.ProoveUserRight(_dataCollection.Configuration,_dataCollection.CurrentUser.CombinedRightsBitMask, "WAREHOUSE", "DELETE"));
        }

        /// <summary>
        /// Copying a warehouse needs one selected row and CREATE on WAREHOUSE. Declaring it after
        /// delete has no effect on behavior.
        /// </summary>
        void CanCopyWarehouse(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridWarehouse.SelectedItems.Count == 1 && (UserRightsController.ProoveUserRight(_dataCollection.Configuration,_dataCollection.CurrentUser.CombinedRightsBitMask, "WAREHOUSE", "CREATE"));
        }

        /// <summary>
        /// Read on WAREHOUSE is checked with no reference to the grid selection.
        /// </summary>
        void CanReadWarehouse(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "WAREHOUSE", "READ");
        }

        #endregion Warehouse Commands
        #region WarehouseStoragePlace Commands

        /// <summary>
        /// Storage place handlers include two commands the other groups lack: PDF export and CSV
        /// import. Create itself needs only CREATE on WAREHOUSESTORAGEPLACE.
        /// </summary>
        void CanCreateWarehouseStoragePlace(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration,_dataCollection.CurrentUser.CombinedRightsBitMask,"WAREHOUSESTORAGEPLACE", "CREATE");
        }

        

        /// <summary>
        /// Exactly one selected storage place and EDIT enable editing.
        /// </summary>
        void CanEditWarehouseStoragePlace(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridWarehouseStoragePlace.SelectedItems.Count == 1 && (UserRightsController.ProoveUserRight(_dataCollection.Configuration,_dataCollection.CurrentUser.CombinedRightsBitMask,"WAREHOUSESTORAGEPLACE", "EDIT"));
        }

        /// <summary>
        /// Export works on a multi-selection. With 5 storage places selected it is enabled if
        /// EXPORT on WAREHOUSESTORAGEPLACE is granted; with none selected it is disabled without a
        /// rights lookup.
        /// </summary>
        void CanExportPdfWarehouseStoragePlace(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridWarehouseStoragePlace.SelectedItems.Count > 0 && (UserRightsController.ProoveUserRight(_dataCollection.Configuration,_dataCollection.CurrentUser.CombinedRightsBitMask,"WAREHOUSESTORAGEPLACE", "EXPORT"));
        }

        /// <summary>
        /// One or more selected storage places plus DELETE enable deletion, so bulk delete is
        /// possible.
        /// </summary>
        void CanDeleteWarehouseStoragePlace(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridWarehouseStoragePlace.SelectedItems.Count > 0 && (UserRightsController.ProoveUserRight(_dataCollection.Configuration,_dataCollection.CurrentUser.CombinedRightsBitMask,"WAREHOUSESTORAGEPLACE", "DELETE"));
        }

        /// <summary>
        /// Copy needs exactly one selected storage place and CREATE, the same right that governs
        /// create and import.
        /// </summary>
        void CanCopyWarehouseStoragePlace(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridWarehouseStoragePlace.SelectedItems.Count == 1 && (UserRightsController.ProoveUserRight(_dataCollection.Configuration,_dataCollection.CurrentUser.CombinedRightsBitMask,"WAREHOUSESTORAGEPLACE", "CREATE"));
        }
        
        /// <summary>
        /// Importing from CSV is checked against CREATE alone, with no selection test. A user who
        /// may create storage places may therefore also import, even with an empty grid.
        /// </summary>
        void CanImportCsvWarehouseStoragePlace(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration,_dataCollection.CurrentUser.CombinedRightsBitMask,"WAREHOUSESTORAGEPLACE", "CREATE");
        }
        

        /// <summary>
        /// READ on WAREHOUSESTORAGEPLACE alone decides this command, regardless of selection.
        /// </summary>
        void CanReadWarehouseStoragePlace(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "WAREHOUSESTORAGEPLACE", "READ");
        }

        #endregion WarehouseStoragePlace Commands
        #region Salutation Commands

        /// <summary>
        /// Salutations follow the same create, edit, delete, copy and read pattern, using
        /// DataGridSalutation and the SALUTATION area.
        /// </summary>
        void CanCreateSalutation(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration,_dataCollection.CurrentUser.CombinedRightsBitMask,"SALUTATION", "CREATE");
        }

        /// <summary>
        /// Editing requires a single selected salutation; the rights lookup is skipped when the
        /// count is anything else.
        /// </summary>
        void CanEditSalutation(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridSalutation.SelectedItems.Count == 1 && (UserRightsController.ProoveUserRight(_dataCollection.Configuration,_dataCollection.CurrentUser.CombinedRightsBitMask,"SALUTATION", "EDIT"));
        }

        

        /// <summary>
        /// One or more selected salutations plus DELETE enable deletion.
        /// </summary>
        void CanDeleteSalutation(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridSalutation.SelectedItems.Count > 0 && (UserRightsController.ProoveUserRight(_dataCollection.Configuration,_dataCollection.CurrentUser.CombinedRightsBitMask,"SALUTATION", "DELETE"));
        }

        /// <summary>
        /// Copy is gated on CREATE and needs exactly one selected salutation as the source.
        /// </summary>
        void CanCopySalutation(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridSalutation.SelectedItems.Count == 1 && (UserRightsController.ProoveUserRight(_dataCollection.Configuration,_dataCollection.CurrentUser.CombinedRightsBitMask, "SALUTATION", "CREATE"));
        }

        

        /// <summary>
        /// Read on SALUTATION, checked without the grid.
        /// </summary>
        void CanReadSalutation(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SALUTATION", "READ");
        }

        #endregion Salutation Commands

        /// <summary>
        /// From here on only READ checks remain, one per rights area. None of them looks at a grid
        /// selection; they differ only in the area argument passed to ProoveUserRight.
        /// </summary>
        void CanReadTextBlockGroup(object sender, CanExecuteRoutedEventArgs e)
        { e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TEXTBLOCKGROUP", "READ"); }
        void CanReadCostCenter(object sender, CanExecuteRoutedEventArgs e)
        { e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "COSTCENTER", "READ"); }
        void CanReadCashBooks(object sender, CanExecuteRoutedEventArgs e)
        { e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "CASHBOOK", "READ"); }
        void CanReadRegularCosts(object sender, CanExecuteRoutedEventArgs e)
        { e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "REGULARCOSTS", "READ"); }
        void CanReadReleaseGroups(object sender, CanExecuteRoutedEventArgs e)
        { e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "RELEASEGROUP", "READ"); }
        void CanReadUNNumbers(object sender, CanExecuteRoutedEventArgs e)
        { e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "UNNUMBERS", "READ"); }
        /// <summary>
        /// Some areas are passed as UserRightContainer members instead of string literals. Both
        /// forms go into the same area parameter of ProoveUserRight.
        /// </summary>
        void CanReadCycleProcesses(object sender, CanExecuteRoutedEventArgs e)
        { e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.CycleProcesses, "READ"); }
        void CanReadDepartments(object sender, CanExecuteRoutedEventArgs e)
        { e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Department, "READ"); }
        void CanReadPriorities(object sender, CanExecuteRoutedEventArgs e)
        { e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Priority, "READ"); }
        void CanReadCrewSkill(object sender, CanExecuteRoutedEventArgs e)
        { e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "CREWSKILL", "READ"); }
        void CanReadCrewStatus(object sender, CanExecuteRoutedEventArgs e)
        { e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "CREWSTATUS", "READ"); }
        void CanReadPersonGroup(object sender, CanExecuteRoutedEventArgs e)
        { e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "PERSONGROUP", "READ"); }
        void CanReadAssignment(object sender, CanExecuteRoutedEventArgs e)
        { e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "ASSIGNMENT", "READ"); }
        /// <summary>
        /// The report command is checked against the STATISTICS area, not a REPORT key.
        /// </summary>
        void CanReadReport(object sender, CanExecuteRoutedEventArgs e)
        { e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "STATISTICS", "READ"); }
        void CanReadZipCode(object sender, CanExecuteRoutedEventArgs e)
        { e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "ZIPCODE", "READ"); }
        void CanReadArticleConditionTemplate(object sender, CanExecuteRoutedEventArgs e)
        { e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLECONDITIONTEMPLATE", "READ"); }
        void CanReadPropertyGroups(object sender, CanExecuteRoutedEventArgs e)
        { e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.PropertyGroup, "READ"); }
        void CanReadProperties(object sender, CanExecuteRoutedEventArgs e)
        { e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Property, "READ"); }
        void CanReadExaminationDateGroup(object sender, CanExecuteRoutedEventArgs e)
        { e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ExaminationDateGroup, "READ"); }
        void CanReadDeviceCheckTemplates(object sender, CanExecuteRoutedEventArgs e)
        { e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.DeviceCheckTemplate, "READ"); }
        /// <summary>
        /// These handlers read _dataCollection without the this. prefix; it is the same field, so
        /// behavior is identical to the handlers above.
        /// </summary>
        void CanReadHolidays(object sender, CanExecuteRoutedEventArgs e)
        { e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Holiday, "READ"); }
        void CanReadUtilization(object sender, CanExecuteRoutedEventArgs e)
        { e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Utilization, "READ"); }
        void CanReadCounties(object sender, CanExecuteRoutedEventArgs e)
        { e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.County, "READ"); }
        void CanReadServiceModelTypes(object sender, CanExecuteRoutedEventArgs e)
        { e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ServiceModelType, "READ"); }
        void CanReadServiceModelErrorSolutions(object sender, CanExecuteRoutedEventArgs e)
        { e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ServiceModelErrorSolution, "READ"); }

        /// <summary>
        /// Checks READ on UserRightContainer.PersonUserGroup; the interface restriction handler
        /// below uses its own separate container member.
        /// </summary>
        void CanReadPersonUserGroups(object sender, CanExecuteRoutedEventArgs e)
        { e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.PersonUserGroup, "READ"); }
        void CanReadUserInterfacePersonUserGroupRestrictions(object sender, CanExecuteRoutedEventArgs e)
        { e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration,_dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.UserInterfacePersonUserGroupRestriction, "READ"); }
        /// <summary>
        /// Required document definitions and their groups are checked with two different
        /// UserRightContainer members, each with READ.
        /// </summary>
        void CanReadRequiredDocumentDefinition(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.RequiredDocumentDefinition, "READ");
        }
        void CanReadRequiredDocumentDefinitionGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.RequiredDocumentDefinitionGroup, "READ");
        }
        /// <summary>
        /// Language items and languages likewise use two different container members, each checked
        /// for READ.
        /// </summary>
        void CanReadLanguageItem(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.LanguageItem, "READ");
        }

        void CanReadLanguage(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Language, "READ");
        }

        /// <summary>
        /// Trades are checked for READ through UserRightContainer.Trade.
        /// </summary>
        void CanReadTrades(object sender, CanExecuteRoutedEventArgs e)
        { 
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Trade, "READ");
        }

        void CanReadExchangeRate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ExchangeRate, "READ");
        }

        /// <summary>
        /// This area is a string literal while its neighbours use UserRightContainer members, so
        /// renaming the area means editing this literal by hand.
        /// </summary>
        void CanReadProcessExportConfiguration(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESSEXPORTCONFIGURATION", "READ");
        }

        /// <summary>
        /// Transport package templates, venues and sub group templates each use their own
        /// UserRightContainer member with READ.
        /// </summary>
        void CanReadTransportPackageTemplates(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.TransportPackageTemplate, "READ");
        }
        void CanReadVenues(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Venue, "READ");
        }

        void CanReadSubGroupTemplates(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.SubGroupTemplate, "READ");
        }

        /// <summary>
        /// The two transport settings checks below use string literals for their areas, unlike the
        /// container members around them.
        /// </summary>
        void CanReadTransportExportSettingsTemplate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "TRANSPORTEXPORTSETTINGSTEMPLATE", "READ");
        }
        void CanReadTransportShipmentDurations(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "TRANSPORTSHIPMENTDURATION", "READ");
        }
        /// <summary>
        /// Installation properties, project fee scales and security deposit rates each pass their
        /// own UserRightContainer member.
        /// </summary>
        void CanReadInstallationProperties(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.InstallationProperty, "READ");
        }
        void CanReadProjectFeeScales(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ProjectFeeScale, "READ");
        }
        void CanReadSecurityDepositRates(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.SecurityDepositRate, "READ");
        }
        /// <summary>
        /// This last handler checks READ on UserRightContainer.MailAccount. Like every check here,
        /// a missing CurrentUser makes it throw rather than return false.
        /// </summary>
        void CanReadMailAccounts(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.MailAccount, "READ");
        }

    }
}
