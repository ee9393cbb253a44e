/*
 * Decides, for WPF command CanExecute queries, whether each resource-management command on this
 * user control is available right now. Every handler writes one boolean into e.CanExecute, built
 * from up to three tests: a rights check through UserRightsController.ProoveUserRight, a selection
 * test on the grid or tree view of that resource, and for some commands a property of the selected
 * item. The rights check always gets _dataCollection.Configuration, the current user's
 * CombinedRightsBitMask, an area string and an action string. The handlers keep no state of their
 * own and only read _dataCollection and the named controls, so they can run in any order and as
 * often as the command system asks.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using Hardcodet.Wpf.TaskbarNotification;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Media.Effects;
using IxriNo.Visuals.Controller;

namespace CyraRex
{
    /// <summary>
    /// Interaction logic for RessourcesUserControl.xaml
    /// </summary>
    public partial class RessourcesUserControl : UserControl, ITabUserControl, IInactiveCommandHolder
    {
        #region crew
        /// <summary>
        /// Creating needs no selection, so only the CREATE right for the "CREW" area counts. The
        /// bitmask is read again on every call, so a change to the current user's rights shows up
        /// the next time this is queried.
        /// </summary>
        private void CanCreateCrew(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CREW", "CREATE");
        }

        /// <summary>
        /// Edit requires exactly one selected row. With 0 or 2 rows the &amp;&amp; stops at the
        /// count test and returns false, so ProoveUserRight is only called when the selection
        /// already fits.
        /// </summary>
        private void CanEditCrew(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridCrew.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CREW", "EDIT");
        }

        /// <summary>
        /// Copying is gated by the CREATE right rather than EDIT. Like edit, it still needs exactly
        /// one selected row.
        /// </summary>
        private void CanCopyCrew(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridCrew.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CREW", "CREATE");
        }

        /// <summary>
        /// The contact commands check no user right; they depend only on the selection and on one
        /// field of the selected person. The count test comes first, so SelectedItem is only cast
        /// to Person and read when exactly one row is selected. Both null and "" in Tel disable the
        /// command.
        /// </summary>
        private void CanContactCrewPhone1(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridCrew.SelectedItems.Count == 1 && ! string.IsNullOrEmpty((DataGridCrew.SelectedItem as Person).Tel);
        }

        /// <summary>
        /// Same rule as the first phone number, applied to Tel2.
        /// </summary>
        private void CanContactCrewPhone2(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridCrew.SelectedItems.Count == 1 && ! string.IsNullOrEmpty((DataGridCrew.SelectedItem as Person).Tel2);
        }

        /// <summary>
        /// Same rule applied to Mobile. For example, a selected person whose Mobile is "" gives
        /// false even when both phone numbers are filled.
        /// </summary>
        private void CanContactCrewMobile(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridCrew.SelectedItems.Count == 1 && ! string.IsNullOrEmpty((DataGridCrew.SelectedItem as Person).Mobile);
        }

        /// <summary>
        /// Same rule applied to Email, so an e-mail contact is offered only when that field holds
        /// text.
        /// </summary>
        private void CanContactCrewEmail(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridCrew.SelectedItems.Count == 1 && ! string.IsNullOrEmpty((DataGridCrew.SelectedItem as Person).Email);
        }

        /// <summary>
        /// Delete accepts any non-empty selection. With 3 rows selected and the DELETE right this
        /// gives true, while edit and copy give false for the same selection because they need a
        /// count of exactly 1.
        /// </summary>
        private void CanDeleteCrew(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridCrew.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CREW", "DELETE");
        }

        /// <summary>
        /// Export uses the same selection rule as delete, one or more rows, but checks the "EXPORT"
        /// action of the "CREW" area.
        /// </summary>
        private void CanExportCrew(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridCrew.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CREW", "EXPORT");
        }

        /// <summary>
        /// A second export with its own action name, "EXPORT_TECHNICIAN". A user can therefore hold
        /// one export right without the other, and each command is enabled separately.
        /// </summary>
        private void CanExportCrewTechnician(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridCrew.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CREW", "EXPORT_TECHNICIAN");
        }

        /// <summary>
        /// Read depends only on the right and ignores the grid selection, so it stays enabled with
        /// nothing selected.
        /// </summary>
        private void CanReadCrew(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CREW", "READ");
        }

        /// <summary>
        /// Archive and unarchive exclude each other for a given row: this one needs the selected
        /// crew not yet archived, and its counterpart needs it archived. Both use the same
        /// "ARCHIVE" action. The IsArchived test comes after the count test, so it is only
        /// evaluated when exactly one row is selected.
        /// </summary>
        private void CanArchiveCrew(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridCrew.SelectedItems.Count == 1 && !(DataGridCrew.SelectedItem as Crew).IsArchived && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CREW", "ARCHIVE");
        }

        /// <summary>
        /// Mirror of the archive handler, with the same single-selection and ARCHIVE-right tests
        /// and the IsArchived condition inverted. For one selected crew and a user who holds the
        /// right, exactly one of the two commands is enabled.
        /// </summary>
        private void CanUnarchiveCrew(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridCrew.SelectedItems.Count == 1 && (DataGridCrew.SelectedItem as Crew).IsArchived && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CREW", "ARCHIVE");
        }

        #endregion
        #region transportlicence
        /// <summary>
        /// The area passed for transport licences is the literal "TRANSPORTLICENSE", while the
        /// method names spell the word as Licence. Searches by either spelling will only find one
        /// of them, and the string literal is what the rights check receives.
        /// </summary>
        private void CanCreateTransportLicence(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TRANSPORTLICENSE", "CREATE");
        }

        /// <summary>
        /// Edit of licences follows the single-row rule, tested against DataGridTransportLicences,
        /// with the EDIT action.
        /// </summary>
        private void CanEditTransportLicence(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridTransportLicences.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TRANSPORTLICENSE", "EDIT");
        }
        /// <summary>
        /// Copy needs one selected licence and, like creation, the CREATE right.
        /// </summary>
        private void CanCopyTransportLicence(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridTransportLicences.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TRANSPORTLICENSE", "CREATE");
        }

        /// <summary>
        /// Delete accepts one or more selected licences. An empty grid selection gives false
        /// without a rights lookup.
        /// </summary>
        private void CanDeleteTransportLicence(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridTransportLicences.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TRANSPORTLICENSE", "DELETE");
        }

        /// <summary>
        /// Read is granted by the right alone, with no selection test.
        /// </summary>
        private void CanReadTransportLicence(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TRANSPORTLICENSE", "READ");
        }
        #endregion
        #region transporttype
        /// <summary>
        /// The transport type, shipping, payment, terms, tax, title and text block sections repeat
        /// one scheme, each with its own area string and grid. Create and read need only the right,
        /// edit and copy need exactly one selected row, and delete needs at least one.
        /// </summary>
        private void CanCreateTransportType(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TRANSPORTTYPE", "CREATE");
        }

        /// <summary>
        /// Needs a single selection in DataGridTransportType plus EDIT on "TRANSPORTTYPE".
        /// </summary>
        private void CanEditTransportType(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridTransportType.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TRANSPORTTYPE", "EDIT");
        }
        /// <summary>
        /// Copy is gated by CREATE, as in every other section, and needs exactly one selected
        /// transport type.
        /// </summary>
        private void CanCopyTransportType(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridTransportType.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TRANSPORTTYPE", "CREATE");
        }

        /// <summary>
        /// Multi-row delete. Selecting two transport types with the DELETE right gives true.
        /// </summary>
        private void CanDeleteTransportType(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridTransportType.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TRANSPORTTYPE", "DELETE");
        }

        /// <summary>
        /// Only the READ right for "TRANSPORTTYPE" is needed.
        /// </summary>
        private void CanReadTransportType(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TRANSPORTTYPE", "READ");
        }
        #endregion
        #region shipping
        /// <summary>
        /// Shipping entries use the area "SHIPPING" and the grid DataGridShipping. Create is gated
        /// by the right alone.
        /// </summary>
        private void CanCreateShipping(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SHIPPING", "CREATE");
        }

        private void CanEditShipping(object sender, CanExecuteRoutedEventArgs e)
        {
            // Edit of shipping needs one selected row; multiple rows disable it even when the user
            // holds EDIT.
            e.CanExecute = DataGridShipping.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SHIPPING", "EDIT");
        }
        private void CanCopyShipping(object sender, CanExecuteRoutedEventArgs e)
        {
            // Copy of shipping needs one selected row and CREATE on "SHIPPING".
            e.CanExecute = DataGridShipping.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SHIPPING", "CREATE");
        }

        private void CanDeleteShipping(object sender, CanExecuteRoutedEventArgs e)
        {
            // For example, two selected rows plus DELETE give true. No selected rows give false,
            // and the rights check is never reached.
            e.CanExecute = DataGridShipping.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SHIPPING", "DELETE");
        }

        private void CanReadShipping(object sender, CanExecuteRoutedEventArgs e)
        {
            // Read of shipping depends only on the READ right.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SHIPPING", "READ");
        }
        #endregion
        #region payment
        /// <summary>
        /// Payments use the area "PAYMENT" and the grid DataGridPayment. Creation needs only the
        /// right.
        /// </summary>
        private void CanCreatePayment(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PAYMENT", "CREATE");
        }

        private void CanEditPayment(object sender, CanExecuteRoutedEventArgs e)
        {
            // One selected payment and EDIT are required.
            e.CanExecute = DataGridPayment.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PAYMENT", "EDIT");
        }
        private void CanCopyPayment(object sender, CanExecuteRoutedEventArgs e)
        {
            // Copy of a payment checks CREATE, not EDIT, and needs one selected payment.
            e.CanExecute = DataGridPayment.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PAYMENT", "CREATE");
        }

        private void CanDeletePayment(object sender, CanExecuteRoutedEventArgs e)
        {
            // Any non-empty payment selection with DELETE enables this.
            e.CanExecute = DataGridPayment.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PAYMENT", "DELETE");
        }

        private void CanReadPayment(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PAYMENT", "READ");
        }
        #endregion
        #region terms
        /// <summary>
        /// Terms use the area "TERMS" and the grid DataGridTerms, with the same create, edit, copy,
        /// delete and read rules.
        /// </summary>
        private void CanCreateTerms(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TERMS", "CREATE");
        }

        private void CanEditTerms(object sender, CanExecuteRoutedEventArgs e)
        {
            // One selected row in DataGridTerms and EDIT on "TERMS" are required.
            e.CanExecute = DataGridTerms.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TERMS", "EDIT");
        }
        private void CanCopyTerms(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridTerms.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TERMS", "CREATE");
        }

        private void CanDeleteTerms(object sender, CanExecuteRoutedEventArgs e)
        {
            // Delete of terms works on one or more selected rows.
            e.CanExecute = DataGridTerms.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TERMS", "DELETE");
        }

        private void CanReadTerms(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TERMS", "READ");
        }
        #endregion
        #region tax
        /// <summary>
        /// Taxes use the area "TAX" and the grid DataGridTax. Create depends on the right only.
        /// </summary>
        private void CanCreateTax(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TAX", "CREATE");
        }

        private void CanEditTax(object sender, CanExecuteRoutedEventArgs e)
        {
            // One selected tax row with EDIT is required.
            e.CanExecute = DataGridTax.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TAX", "EDIT");
        }
        private void CanCopyTax(object sender, CanExecuteRoutedEventArgs e)
        {
            // Copy checks CREATE and exactly one selected tax row.
            e.CanExecute = DataGridTax.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TAX", "CREATE");
        }

        private void CanDeleteTax(object sender, CanExecuteRoutedEventArgs e)
        {
            // One or more selected tax rows with DELETE enable deletion.
            e.CanExecute = DataGridTax.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TAX", "DELETE");
        }

        private void CanReadTax(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TAX", "READ");
        }
        #endregion
        #region title
        /// <summary>
        /// Titles use the area "TITLE" and the grid DataGridTitles. Create depends on the right
        /// only.
        /// </summary>
        private void CanCreateTitle(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TITLE", "CREATE");
        }

        private void CanEditTitle(object sender, CanExecuteRoutedEventArgs e)
        {
            // Edit needs exactly one selected title.
            e.CanExecute = DataGridTitles.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TITLE", "EDIT");
        }
        private void CanCopyTitle(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridTitles.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TITLE", "CREATE");
        }

        private void CanDeleteTitle(object sender, CanExecuteRoutedEventArgs e)
        {
            // Delete accepts one or more selected titles.
            e.CanExecute = DataGridTitles.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TITLE", "DELETE");
        }

        private void CanReadTitle(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TITLE", "READ");
        }
        #endregion
        #region TextBlock
        /// <summary>
        /// This region uses the area "TEXTBLOCK" and the grid DataGridTextBlocks. Create depends on
        /// the right only.
        /// </summary>
        private void CanCreateTextBlock(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TEXTBLOCK", "CREATE");
        }

        private void CanEditTextBlock(object sender, CanExecuteRoutedEventArgs e)
        {
            // Edit needs exactly one selected row in DataGridTextBlocks.
            e.CanExecute = DataGridTextBlocks.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TEXTBLOCK", "EDIT");
        }
        private void CanCopyTextBlock(object sender, CanExecuteRoutedEventArgs e)
        {
            // Copy checks CREATE and exactly one selected row.
            e.CanExecute = DataGridTextBlocks.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TEXTBLOCK", "CREATE");
        }

        private void CanDeleteTextBlock(object sender, CanExecuteRoutedEventArgs e)
        {
            // Delete accepts one or more selected rows with the DELETE right.
            e.CanExecute = DataGridTextBlocks.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TEXTBLOCK", "DELETE");
        }

        private void CanReadTextBlock(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TEXTBLOCK", "READ");
        }
        #endregion
        #region articleGroup
        /// <summary>
        /// Article groups are created under "ARTICLEGROUP" with no selection needed. The edit and
        /// delete handlers below work from a tree view rather than a grid.
        /// </summary>
        private void CanCreateArticleGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLEGROUP", "CREATE");
        }

        private void CanEditArticleGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            // A WPF TreeView has at most one SelectedItem, so a null test replaces the row count.
            // Edit is enabled when any node is selected and the EDIT right is held.
            e.CanExecute = this.TreeViewArticleGroup.SelectedItem != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLEGROUP", "EDIT");
        }
        private void CanDeleteArticleGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            // Delete uses the same non-null test, so it always acts on a single selected group,
            // unlike the grid sections where several rows can be deleted.
            e.CanExecute = this.TreeViewArticleGroup.SelectedItem != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLEGROUP", "DELETE");
        }

        private void CanReadArticleGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            // Read of article groups depends only on the right.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLEGROUP", "READ");
        }
        private void CanReadAvailabilityGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            // This handler and the two that follow take the area from UserRightContainer members
            // rather than a string literal. Changing those members changes which rights key these
            // read commands check.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.AvailabilityGroup, "READ");
        }
        private void CanReadArticleSelectionGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            // Read for article selection groups depends only on the right named by
            // UserRightContainer.ArticleSelectionGroup.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ArticleSelectionGroup, "READ");
        }
        private void CanReadWebShopGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            // Read for web shop groups depends only on the right named by
            // UserRightContainer.WebShopGroup.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.WebShopGroup, "READ");
        }
        #endregion
        #region transport
        /// <summary>
        /// Transports add export, archive and unarchive to the common scheme. All of them use the
        /// area "TRANSPORT" and the grid DataGridTransport.
        /// </summary>
        private void CanCreateTransport(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TRANSPORT", "CREATE");
        }

        private void CanEditTransport(object sender, CanExecuteRoutedEventArgs e)
        {
            // Edit of transports needs one selected row and EDIT.
            e.CanExecute = DataGridTransport.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TRANSPORT", "EDIT");
        }
        private void CanCopyTransport(object sender, CanExecuteRoutedEventArgs e)
        {
            // Copy of transports needs one selected row and CREATE.
            e.CanExecute = DataGridTransport.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TRANSPORT", "CREATE");
        }

        private void CanDeleteTransport(object sender, CanExecuteRoutedEventArgs e)
        {
            // Delete accepts one or more selected transports.
            e.CanExecute = DataGridTransport.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TRANSPORT", "DELETE");
        }
        private void CanExportTransport(object sender, CanExecuteRoutedEventArgs e)
        {
            // Export works like crew export: one or more selected rows and the EXPORT action.
            e.CanExecute = DataGridTransport.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TRANSPORT", "EXPORT");
        }

        private void CanReadTransport(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TRANSPORT", "READ");
        }

        private void CanArchiveTransport(object sender, CanExecuteRoutedEventArgs e)
        {
            // Archive needs one selected row, read as Transport, that is not yet archived, plus
            // the ARCHIVE right.
            e.CanExecute = DataGridTransport.SelectedItems.Count == 1 &&!(DataGridTransport.SelectedItem as Transport).IsArchived && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TRANSPORT", "ARCHIVE");
        }

        private void CanUnarchiveTransport(object sender, CanExecuteRoutedEventArgs e)
        {
            // Inverse of the archive test, so for a single selected transport only one of the two
            // commands can be enabled.
            e.CanExecute = DataGridTransport.SelectedItems.Count == 1 && (DataGridTransport.SelectedItem as Transport).IsArchived && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TRANSPORT", "ARCHIVE");
        }
        #endregion
        #region agents
        private void CanCreatePersonUser(object sender, CanExecuteRoutedEventArgs e)
        {
            // The PersonUser handlers check the "AGENT" area and work on DataGridAgents. Create
            // depends on the right only.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "AGENT", "CREATE");
        }

        private void CanEditPersonUser(object sender, CanExecuteRoutedEventArgs e)
        {
            // Edit in the agents grid needs exactly one selected row and EDIT.
            e.CanExecute = DataGridAgents.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "AGENT", "EDIT");
        }

        private void CanEditAgentsHierarchy(object sender, CanExecuteRoutedEventArgs e)
        {
            // The hierarchy is edited from TreeViewAgentsHierarchy, which needs a selected node.
            // It shares the "AGENT"/"EDIT" right with the grid edit, so holding that one right
            // enables both commands.
            e.CanExecute = this.TreeViewAgentsHierarchy.SelectedItem != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "AGENT", "EDIT");
        }

        private void CanCopyPersonUser(object sender, CanExecuteRoutedEventArgs e)
        {
            // Copy checks CREATE on "AGENT" and needs one selected row.
            e.CanExecute = DataGridAgents.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "AGENT", "CREATE");
        }

        private void CanContactPersonUserPhone1(object sender, CanExecuteRoutedEventArgs e)
        {
            // As for crew, the agent contact commands check no right. They need one selected row,
            // read as Person, with a non-empty Tel.
            e.CanExecute = DataGridAgents.SelectedItems.Count == 1 && !string.IsNullOrEmpty((DataGridAgents.SelectedItem as Person).Tel);
        }

        private void CanContactPersonUserPhone2(object sender, CanExecuteRoutedEventArgs e)
        {
            // Same rule applied to Tel2 of the selected agent.
            e.CanExecute = DataGridAgents.SelectedItems.Count == 1 && !string.IsNullOrEmpty((DataGridAgents.SelectedItem as Person).Tel2);
        }

        private void CanContactPersonUserMobile(object sender, CanExecuteRoutedEventArgs e)
        {
            // Same rule applied to Mobile.
            e.CanExecute = DataGridAgents.SelectedItems.Count == 1 && !string.IsNullOrEmpty((DataGridAgents.SelectedItem as Person).Mobile);
        }

        private void CanContactPersonUserEmail(object sender, CanExecuteRoutedEventArgs e)
        {
            // Same rule applied to Email.
            e.CanExecute = DataGridAgents.SelectedItems.Count == 1 && !string.IsNullOrEmpty((DataGridAgents.SelectedItem as Person).Email);
        }

        private void CanDeletePersonUser(object sender, CanExecuteRoutedEventArgs e)
        {
            // Delete accepts one or more selected agents with the DELETE right.
            e.CanExecute = DataGridAgents.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "AGENT", "DELETE");
        }

        private void CanReadPersonUser(object sender, CanExecuteRoutedEventArgs e)
        {
            // Read of agents depends only on the right.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "AGENT", "READ");
        }
        #endregion

        #region production type

        private void CanCreateProductionType(object sender, CanExecuteRoutedEventArgs e)
        {
            // Production types use the area "PRODUCTIONTYPE" and the grid DataGridProductionTypes,
            // following the same create, edit, copy and delete rules as the grid sections above.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PRODUCTIONTYPE", "CREATE");
        }

        private void CanEditProductionType(object sender, CanExecuteRoutedEventArgs e)
        {
            // Edit needs exactly one selected production type and EDIT.
            e.CanExecute = DataGridProductionTypes.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PRODUCTIONTYPE", "EDIT");
        }
        private void CanCopyProductionType(object sender, CanExecuteRoutedEventArgs e)
        {
            // Copy needs exactly one selected production type and CREATE.
            e.CanExecute = DataGridProductionTypes.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PRODUCTIONTYPE", "CREATE");
        }

        private void CanDeleteProductionType(object sender, CanExecuteRoutedEventArgs e)
        {
            // Delete accepts any non-empty selection. Three selected rows with DELETE give true,
            // while edit and copy are disabled for that selection.
            e.CanExecute = DataGridProductionTypes.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PRODUCTIONTYPE", "DELETE");
        }
        #endregion
    }
}
