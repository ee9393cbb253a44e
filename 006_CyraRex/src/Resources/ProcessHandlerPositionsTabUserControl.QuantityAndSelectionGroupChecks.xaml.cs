/*
 * Decides whether the commands on the positions tab are enabled, with each handler setting
 * e.CanExecute from the read-only flag, the selection in the article or selection-group grid, the
 * current process type and variation, and the user's rights as checked by
 * UserRightsController.ProoveUserRight. The three lack-quantity handlers share one shape: a
 * non-empty selection, an allowed process type, a confirmation or a settings-permitted offer, a
 * PROCESS CREATE right plus a supplier right, and a per-position article-type filter. The
 * selection-group handlers also need _fullEdit and the matching right on
 * UserRightContainer.ArticleSelectionGroup.
 */
namespace CyraRex.Resources
{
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
    using IxriNo.Visuals.Commands;

    /// <summary>
    /// Interaktionslogik für ProcessHandlerPositionsTabUserControl.xaml
    /// </summary>
    public partial class ProcessHandlerPositionsTabUserControl : UserControl, ICommandPostProcessor
    {
        private void CommandShowAvailabilities_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only when exactly one row is selected and that row is a Position whose
            // article summary has instance management. Two selected rows, or a selected item that
            // is not a Position, leave it disabled. The grid null check comes first so that
            // SelectedItems is never read on a null grid.
            e.CanExecute = (!this.IsReadOnly && this.DataGridArticles != null) && (this.DataGridArticles.SelectedItems?.Count == 1) && (
                    this.DataGridArticles.SelectedItem as Position is Position p && p.ArticleSummary != null && p.ArticleSummary.ManagementType == ArticleManagementType.Instance);
        }

        private void CommandOrderLackQuantityRenting_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The allowed article types come from CharterProcess, not from the current process
            // type, so each selected article must fit that process type.
            List<ArticleType> allowedArticleTypes = ArticleType.GetArticleTypesForProcessType(ProcessType.CharterProcess);

            // If SelectedItems is null, the comparison ?.Count > 0 is false, so the command is
            // disabled. OfType<Position> skips rows that are not positions. All returns true on an
            // empty sequence, so a selection with no Position rows passes the last check. Any
            // single position with a null summary or a container variation disables the command.
            e.CanExecute = (!this.IsReadOnly) && (this.DataGridArticles != null) && (this.DataGridArticles.SelectedItems?.Count > 0) &&
                           this.CurrentProcessType.In(ProcessType.RentalProcess, ProcessType.InstallationProcess, ProcessType.ManufacturingProcess, ProcessType.ServiceProcess) && 
                           (this.CurrentProcessVariation == ProcessVariation.Confirmation || (this.CurrentProcessVariation == ProcessVariation.Offer && this._dataCollection.IxriNoSettings.AllowOrderingOffer)) && 
                           (UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "CREATE") && this._dataCollection.CurrentUser.ProcessTypeRights.RentFromSupplier) &&
                           this.DataGridArticles.SelectedItems.OfType<Position>().All(pos => pos.ArticleSummary != null && allowedArticleTypes.Contains(pos.ArticleSummary.ArticleType) && !pos.ArticleSummary.ArticleVariation.In(ArticleVariation.Container));
        }

        private void CommandOrderLackQuantityPurchase_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Here the filter uses the article types valid for PurchaseProcess.
            List<ArticleType> allowedArticleTypes = ArticleType.GetArticleTypesForProcessType(ProcessType.PurchaseProcess);

            // Same checks as the renting handler, except that SellingProcess is also accepted and
            // the user needs PurchaseFromSupplier instead of RentFromSupplier.
            e.CanExecute = (!this.IsReadOnly) && (this.DataGridArticles != null) && (this.DataGridArticles.SelectedItems?.Count > 0) &&
                           this.CurrentProcessType.In(ProcessType.SellingProcess, ProcessType.RentalProcess, ProcessType.InstallationProcess, ProcessType.ManufacturingProcess, ProcessType.ServiceProcess) &&
                           (this.CurrentProcessVariation == ProcessVariation.Confirmation || (this.CurrentProcessVariation == ProcessVariation.Offer && this._dataCollection.IxriNoSettings.AllowOrderingOffer)) &&
                           (UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "CREATE") && this._dataCollection.CurrentUser.ProcessTypeRights.PurchaseFromSupplier) &&
                           this.DataGridArticles.SelectedItems.OfType<Position>().All(pos => pos.ArticleSummary != null && allowedArticleTypes.Contains(pos.ArticleSummary.ArticleType) && !pos.ArticleSummary.ArticleVariation.In(ArticleVariation.Container));
        }

        private void CommandCancelPositionsOrderLackQuantity_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            List<ArticleType> allowedArticleTypes = ArticleType.GetArticleTypesForProcessType(ProcessType.PurchaseProcess);

            // Same as the purchase handler, but every selected position must also have
            // OrderedQuantity above zero. For example, selecting two positions with ordered
            // quantities 3 and 0 disables the command.
            e.CanExecute = (!this.IsReadOnly) && (this.DataGridArticles != null) && (this.DataGridArticles.SelectedItems?.Count > 0) &&
                           this.CurrentProcessType.In(ProcessType.SellingProcess, ProcessType.RentalProcess, ProcessType.InstallationProcess, ProcessType.ManufacturingProcess, ProcessType.ServiceProcess) &&
                           (this.CurrentProcessVariation == ProcessVariation.Confirmation || (this.CurrentProcessVariation == ProcessVariation.Offer && this._dataCollection.IxriNoSettings.AllowOrderingOffer)) &&
                           (UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "CREATE") && this._dataCollection.CurrentUser.ProcessTypeRights.PurchaseFromSupplier) &&
                           this.DataGridArticles.SelectedItems.OfType<Position>().All(pos => pos.ArticleSummary != null && allowedArticleTypes.Contains(pos.ArticleSummary.ArticleType) && !pos.ArticleSummary.ArticleVariation.In(ArticleVariation.Container) && pos.OrderedQuantity > 0);
        }

        private void CanAddArticleSelectionGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            // Adding a group needs no selected row; only the edit state and the CREATE right are
            // checked.
            e.CanExecute = (!this.IsReadOnly) && this._fullEdit && 
                            UserRightsController.ProoveUserRight(this._dataCollection.Configuration, 
                                                                 this._dataCollection.CurrentUser.CombinedRightsBitMask, 
                                                                 UserRightContainer.ArticleSelectionGroup, "CREATE");
        }

        private void CanEditArticleSelectionGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            // Editing requires a selected row in the selection-group grid, not in the articles
            // grid, plus the EDIT right.
            e.CanExecute = (!this.IsReadOnly) && this._fullEdit && this.DataGridArticleSelectionGroups.SelectedItem != null && 
                           UserRightsController.ProoveUserRight(this._dataCollection.Configuration, 
                                                                this._dataCollection.CurrentUser.CombinedRightsBitMask, 
                                                                UserRightContainer.ArticleSelectionGroup, "EDIT");
        }

        private void CanRemoveArticleSelectionGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            // Same as editing, but checks the DELETE right instead.
            e.CanExecute = (!this.IsReadOnly) && this._fullEdit && this.DataGridArticleSelectionGroups.SelectedItem != null && 
                           UserRightsController.ProoveUserRight(this._dataCollection.Configuration, 
                                                                this._dataCollection.CurrentUser.CombinedRightsBitMask, 
                                                                UserRightContainer.ArticleSelectionGroup, "DELETE");
        }
    }
}
