/*
 * Decides whether each routed command on the process positions grid is enabled, by setting
 * CanExecute from the editing state, the current selection in DataGridArticles and the current
 * process. Most handlers combine the IsReadOnly and _fullEdit flags with limits on selection size,
 * on position types and on the process type or variation. Some handlers also check a user right
 * through UserRightsController, using the configuration and the current user's combined rights
 * bitmask. The handlers only read state, so WPF can query them at any time. The two export
 * handlers share one helper.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controls;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Resources
{
  public partial class ProcessHandlerPositionsTabUserControl : UserControl, INotifyPropertyChanged, ICommandPostProcessor
  {
    private void CanCopyPosition(object sender, CanExecuteRoutedEventArgs e)
    {
      // Copy needs every selected position to be stored and none to be a project fee, insurance,
      // down payment or case article. All returns true for an empty selection, so with nothing
      // selected the result depends only on the grid and its SelectedItems existing.
      e.CanExecute = DataGridArticles is object && DataGridArticles.SelectedItems is object && DataGridArticles.SelectedItems.Cast<Position>().All((p) => p.IsStored && !p.PositionType.In(PositionType.ProjectFee, PositionType.Insurance, PositionType.DownPayment, PositionType.CaseArticle));
    }

    private void CanCutPosition(object sender, CanExecuteRoutedEventArgs e)
    {
      // Cut is stricter than copy. It also needs an editable control, full edit and
      // EnableCutPosition, and each position's process must exist and not be an invoice or
      // delivery note. Case articles are not excluded here, unlike in copy.
      e.CanExecute = !(IsReadOnly) && _fullEdit && EnableCutPosition && DataGridArticles is object && DataGridArticles.SelectedItems.Cast<Position>().All((p) => p.IsStored && p.Process is object && !p.Process.ProcessVariation.In(ProcessVariation.Invoice, ProcessVariation.DeliveryNote) && !p.PositionType.In(PositionType.ProjectFee, PositionType.Insurance, PositionType.DownPayment));
    }

    private void CanPastePosition(object sender, CanExecuteRoutedEventArgs e)
    {
      // Paste is possible when the clipboard holds data in either the copy format or the cut
      // format, the user has the PROCESS/EDIT right and GetSubGroupEndPoint returns true. When
      // subgroups are in use a subgroup must also be selected, and the current process may not be
      // an invoice or delivery note.
      e.CanExecute = !(IsReadOnly) && (Clipboard.ContainsData("IxriNoPositionHashcodeFormat") || Clipboard.ContainsData("IxriNoPositionHashcodeFormatCut")) && (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT")) && (GetSubGroupEndPoint()) && (!(_useSubGroups) || SelectedSubGroups is object) && !CurrentProcessVariation.In(ProcessVariation.Invoice, ProcessVariation.DeliveryNote);
    }

    private void CanToggleIgnoreDispo(object sender, CanExecuteRoutedEventArgs e)
    {
      // A single optional position in the selection disables the toggle. The user also needs the
      // IGNORE_DISPO right in the process container.
      e.CanExecute = !(IsReadOnly) && _fullEdit && DataGridArticles is object && DataGridArticles.SelectedItems is object && !(DataGridArticles.SelectedItems.Cast<Position>().Any((p) => p.OptionalPosition)) && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "IGNORE_DISPO");
    }

    private void CanToggleIgnoreForDelivery(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = !(IsReadOnly) && _fullEdit && DataGridArticles is object && DataGridArticles.SelectedItems is object && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "EDIT");
    }

    private void CanToggleOptionalPosition(object sender, CanExecuteRoutedEventArgs e)
    {
      // Checks SelectedItem rather than SelectedItems, so only one selected row is needed.
      e.CanExecute = !(IsReadOnly) && _fullEdit && DataGridArticles is object && DataGridArticles.SelectedItem is object && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "EDIT");
    }

    private void CanOpenPosition(object sender, CanExecuteRoutedEventArgs e)
    {
      // Exactly one row must be selected. There is no read-only check, so positions can still be
      // opened when the control is read-only.
      e.CanExecute = DataGridArticles is object && DataGridArticles.SelectedItems is object && DataGridArticles.SelectedItems.Count == 1;
    }

    private void CanEditPosition(object sender, CanExecuteRoutedEventArgs e)
    {
      // Editing works on exactly one position and needs full edit on an editable control.
      e.CanExecute = !(IsReadOnly) && DataGridArticles is object && DataGridArticles.SelectedItems is object && DataGridArticles.SelectedItems.Count == 1 && !(IsReadOnly) && _fullEdit;
    }

    private void CanReplacePositionArticle(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = !(IsReadOnly) && DataGridArticles is object && DataGridArticles.SelectedItems is object && DataGridArticles.SelectedItems.Count == 1 && !(IsReadOnly) && _fullEdit;
    }

    private void CanReplacePositionArticleWithAlternative(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = !(IsReadOnly) && DataGridArticles is object && DataGridArticles.SelectedItems is object && DataGridArticles.SelectedItems.Count == 1 && !(IsReadOnly) && _fullEdit;
    }

    private void CanSyncTranslationsFromSelectedPosition(object sender, CanExecuteRoutedEventArgs e)
    {
      // Works on one or more positions and, unlike editing, does not need _fullEdit.
      e.CanExecute = !(IsReadOnly) && DataGridArticles is object && DataGridArticles.SelectedItems is object && DataGridArticles.SelectedItems.Count >= 1 && !(IsReadOnly);
    }

    private void CanEditSelectedPosition(object sender, CanExecuteRoutedEventArgs e)
    {
      // Besides full edit, the user must be allowed to read both process prices and article
      // selling prices, since editing the selection exposes those values.
      e.CanExecute = !(IsReadOnly) && DataGridArticles is object && DataGridArticles.SelectedItems is object && DataGridArticles.SelectedItems.Count >= 1 && !(IsReadOnly) && _fullEdit && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES") && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_SELLING_PRICES");
    }

    private void CanChangePositionSubGroup(object sender, CanExecuteRoutedEventArgs e)
    {
      // Needs subgroups to be in use and at least one selected position. Any container child in
      // the selection blocks the move.
      e.CanExecute = !(IsReadOnly) && _fullEdit && _useSubGroups && DataGridArticles is object && DataGridArticles.SelectedItems.Count > 0 && DataGridArticles.SelectedItems.Cast<Position>().All((p) => !(p.IsContainerChild));
    }

    private void CanMoveUpDownPosition(object sender, CanExecuteRoutedEventArgs e)
    {
      // No selected position may hang under a planning parent or an alternative parent. With
      // subgroups on, the selection must share one subgroup hashcode: subgroups A and A give a
      // distinct count of 1 and are allowed, while A and B give 2 and disable the command.
      e.CanExecute = !(IsReadOnly) && DataGridArticles is object && DataGridArticles.SelectedItems is object && DataGridArticles.SelectedItems.Count > 0 && DataGridArticles.SelectedItems.Cast<Position>().All((p) => string.IsNullOrEmpty(p.ParentPlanningPositionHashcode) && string.IsNullOrEmpty(p.AlternativeParentPositionHashcode)) && (_useSubGroups == false ? true : DataGridArticles.SelectedItems.Cast<Position>().Select((p) => p.SubGroupHashcode).Distinct().Count() == 1);
    }

    private void CanMoveLeftPosition(object sender, CanExecuteRoutedEventArgs e)
    {
      // Outdenting needs each position to be nested already (TmpHierarchyDepth above 0) and free
      // of planning or alternative parents. It is only offered for rental, selling and service
      // processes.
      e.CanExecute = !(IsReadOnly) && DataGridArticles is object && DataGridArticles.SelectedItems is object && DataGridArticles.SelectedItems.Count > 0 && DataGridArticles.SelectedItems.Cast<Position>().All((pos) => pos.TmpHierarchyDepth > 0 && string.IsNullOrEmpty(pos.ParentPlanningPositionHashcode) && string.IsNullOrEmpty(pos.AlternativeParentPositionHashcode)) && (!(_useSubGroups) || DataGridArticles.SelectedItems.Cast<Position>().Select((p) => p.SubGroupHashcode).Distinct().Count() == 1) && CurrentProcessType.In(ProcessType.RentalProcess, ProcessType.SellingProcess, ProcessType.ServiceProcess);
    }

    private void CanMoveRightPosition(object sender, CanExecuteRoutedEventArgs e)
    {
      // Indenting needs Pos above 1, so the first position cannot be indented. All selected
      // positions must share one ParentPositionHashcode, that is, they must be siblings. The
      // subgroup and process type limits are the same as for outdenting.
      e.CanExecute = !(IsReadOnly) && DataGridArticles is object && DataGridArticles.SelectedItems is object && DataGridArticles.SelectedItems.Count > 0 && DataGridArticles.SelectedItems.Cast<Position>().All((pos) => pos.Pos > 1 && string.IsNullOrEmpty(pos.ParentPlanningPositionHashcode) && string.IsNullOrEmpty(pos.AlternativeParentPositionHashcode)) && DataGridArticles.SelectedItems.Cast<Position>().Select((p) => p.ParentPositionHashcode).Distinct().Count() == 1 && (!(_useSubGroups) || DataGridArticles.SelectedItems.Cast<Position>().Select((p) => p.SubGroupHashcode).Distinct().Count() == 1) && CurrentProcessType.In(ProcessType.RentalProcess, ProcessType.SellingProcess, ProcessType.ServiceProcess);
    }

    private void CanDeletePositions(object sender, CanExecuteRoutedEventArgs e)
    {
      // A selected item must exist before the selection is cast and counted.
      if (DataGridArticles.SelectedItem is object)
      {
        var selectedPositions = DataGridArticles.SelectedItems.Cast<Position>();
        // Deletion is blocked by any position with a forward follow-up connection. Otherwise it
        // needs full edit, or a selection made only of text, subtotal, wrap and line rows, or a
        // proforma invoice in _process. When CurrentProcess has a project fee scale that is not
        // frozen, project fee positions cannot be deleted, and the same holds for insurance.
        // Example: a fee scale is set, FreezeProjectFee is false and the selection holds a
        // ProjectFee position, so the result is false. A null CurrentProcess skips both the fee
        // and insurance checks.
        e.CanExecute = !(IsReadOnly) && selectedPositions.Count() >= 1 && selectedPositions.Count((i) => i.HasForwardFollowUpConnection) == 0 && (_fullEdit || (!(_fullEdit) && selectedPositions.All((p) => p.PositionType is object && p.PositionType.In(PositionType.Text, PositionType.SubTotal, PositionType.Wrap, PositionType.Line))) || (!(_fullEdit) && _process.ProcessVariation == ProcessVariation.ProformaInvoice)) && (CurrentProcess is null || (CurrentProcess is object && (CurrentProcess.ProjectFeeScale is null || CurrentProcess.FreezeProjectFee || !(CurrentProcess.FreezeProjectFee) && !(selectedPositions.Any((p) => p.PositionType.In(PositionType.ProjectFee)))) && (CurrentProcess.Insurance is null || CurrentProcess.FreezeInsurance || !(CurrentProcess.FreezeInsurance) && !(selectedPositions.Any((p) => p.PositionType.In(PositionType.Insurance)))))) && true;
      }
      else
      {
        e.CanExecute = false;
      }
    }

    private void CanRemoveOldRevisions(object sender, CanExecuteRoutedEventArgs e)
    {
      // Needs no selection, only an editable control with full edit.
      e.CanExecute = !(IsReadOnly) && _fullEdit;
    }

    private void CanEditPlannedInstallationDate(object sender, CanExecuteRoutedEventArgs e)
    {
      // At least one position must be selected so the date has a target.
      e.CanExecute = !(IsReadOnly) && _fullEdit && DataGridArticles.SelectedItems.Count > 0;
    }

    private void CanEditPlannedRequestableDate(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = !(IsReadOnly) && _fullEdit && DataGridArticles.SelectedItems.Count > 0;
    }

    private void CanSyncFromSourceArticleSelection(object sender, CanExecuteRoutedEventArgs e)
    {
      // Returns false in every state, so the command stays disabled.
      e.CanExecute = false;
    }

    private void CanSyncFromSourceArticleAll(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = false;
    }

    private void CanShowPiecesInfo(object sender, CanExecuteRoutedEventArgs e)
    {
      // Starts as true, so an empty selection does not fail here; the count check below covers
      // that case. The loop clears the flag at the first position that is not an article, supply
      // article or service and stops scanning.
      bool b = true;
      if (DataGridArticles is object)
      {
        foreach (Position position in DataGridArticles.SelectedItems)
        {
          if (!position.PositionType.In(PositionType.Article, PositionType.SupplyArticle, PositionType.Service))
          {
            b = false;
            break;
          }
        }
      }

      e.CanExecute = !(IsReadOnly) && DataGridArticles is object && DataGridArticles.SelectedItems is object && !(DataGridArticles.SelectedItems.Count < 1) && b;
    }

    private void CanShowDiscountInfo(object sender, CanExecuteRoutedEventArgs e)
    {
      // Uses the same type scan as the pieces info.
      bool b = true;
      if (DataGridArticles is object)
      {
        foreach (Position position in DataGridArticles.SelectedItems)
        {
          if (!position.PositionType.In(PositionType.Article, PositionType.SupplyArticle, PositionType.Service))
          {
            b = false;
            break;
          }
        }
      }

      e.CanExecute = !(IsReadOnly) && DataGridArticles is object && DataGridArticles.SelectedItems is object && !(DataGridArticles.SelectedItems.Count < 1) && b;
    }

    private void CanShowDayFactorDiscountInfo(object sender, CanExecuteRoutedEventArgs e)
    {
      bool b = true;
      if (DataGridArticles is object)
      {
        foreach (Position position in DataGridArticles.SelectedItems)
        {
          // Unlike the pieces and discount info, subtotal rows are allowed here too.
          if (!position.PositionType.In(PositionType.Article, PositionType.SupplyArticle, PositionType.SubTotal, PositionType.Service))
          {
            b = false;
            break;
          }
        }
      }

      e.CanExecute = !(IsReadOnly) && DataGridArticles is object && DataGridArticles.SelectedItems is object && !(DataGridArticles.SelectedItems.Count < 1) && b;
    }

    private void CanShowDynamicUnit(object sender, CanExecuteRoutedEventArgs e)
    {
      bool b = true;
      if (DataGridArticles is object)
      {
        foreach (Position position in DataGridArticles.SelectedItems)
        {
          // Any position whose calculation base equals the configured "GENERAL" base disables the
          // dynamic unit. The base is looked up again for each position.
          if (position.CalculationBase == CalculationBase.GetCalculationBase(_dataCollection.Configuration, "GENERAL"))
          {
            b = false;
            break;
          }
        }
      }

      e.CanExecute = !(IsReadOnly) && DataGridArticles is object && DataGridArticles.SelectedItems is object && !(DataGridArticles.SelectedItems.Count < 1) && b;
    }

    private void CanWarrantyDiscount(object sender, CanExecuteRoutedEventArgs e)
    {
      // Only offered in service processes and needs a selection. There is no read-only check.
      e.CanExecute = CurrentProcessType == ProcessType.ServiceProcess && DataGridArticles is object && DataGridArticles.SelectedItems.Count > 0;
    }

    private void CanEditArticleCondition(object sender, CanExecuteRoutedEventArgs e)
    {
      // The position is null when the grid is missing. In that case the grid check in the next
      // line stops evaluation before the position is dereferenced.
      var position = DataGridArticles is object ? DataGridArticles.SelectedItem as Position : null;
      // Needs exactly one selected service position that has at least one article attached.
      e.CanExecute = CurrentProcessType == ProcessType.ServiceProcess && DataGridArticles is object && DataGridArticles.SelectedItems.Count == 1 && position.PositionType == PositionType.Service && position.Articles is object && position.Articles.Count > 0;
    }

    private void CanShowWorkingDays(object sender, CanExecuteRoutedEventArgs e)
    {
      bool b = true;
      if (DataGridArticles is object)
      {
        foreach (Position position in DataGridArticles.SelectedItems)
        {
          if (!position.PositionType.In(PositionType.Article, PositionType.SupplyArticle, PositionType.Service))
          {
            b = false;
            break;
          }
        }
      }

      // Uses the same article, supply article and service scan, limited to rental, installation,
      // manufacturing and charter processes.
      e.CanExecute = !(IsReadOnly) && DataGridArticles is object && DataGridArticles.SelectedItems is object && DataGridArticles.SelectedItems.Count >= 1 && (CurrentProcessType == ProcessType.RentalProcess || CurrentProcessType == ProcessType.InstallationProcess || CurrentProcessType == ProcessType.ManufacturingProcess || CurrentProcessType == ProcessType.CharterProcess) && b;
    }

    private void CanSetRequestPosition(object sender, CanExecuteRoutedEventArgs e)
    {
      // Does not depend on the selection, only on edit state and the REQUESTRELEASE right.
      e.CanExecute = !(IsReadOnly) && _fullEdit && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "REQUESTRELEASE");
    }

    private void CanAcceptInstallationDate(object sender, CanExecuteRoutedEventArgs e)
    {
      // Also needs the installation date acceptance workflow to be switched on in the settings.
      e.CanExecute = !(IsReadOnly) && _fullEdit && DataGridArticles is object && DataGridArticles.SelectedItem is object && _dataCollection.IxriNoSettings.InstallationdatesAcceptionWorkflow && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "ACCEPTSUGGESTEDPLANNEDINSTALLATIONDATE");
    }

    private void CanExport(object sender, CanExecuteRoutedEventArgs e)
    {
      // Both export handlers go through CanExport; the flag chooses whether the pack list check
      // applies.
      e.CanExecute = CanExport(false);
    }

    private void CanExportPackList(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = CanExport(true);
    }

    private bool CanExport(bool isPackListExport)
    {
      // When the grid is null, the conditional access yields a null count and the comparison is
      // false. If the control is read-only, nothing is selected, there is no process or the export
      // is locked, the ternary returns false without checking the PROCESS/EXPORT right.
      bool isAllowed = !(IsReadOnly) && DataGridArticles?.SelectedItems.Count > 0 && CurrentProcess is object && !(CurrentProcess.ExportLocked) ? UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EXPORT") : false;
      if (isAllowed && isPackListExport)
        isAllowed = ProcessController.CanExportPacklist(CurrentProcess);
      return isAllowed;
    }
  }
}
