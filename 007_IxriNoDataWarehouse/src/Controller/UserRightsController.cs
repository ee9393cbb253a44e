/*
 * Checks, combines and converts user rights kept as strings of '0' and '1' characters, where the
 * character at a right's Index decides whether that right is granted. The public check methods
 * resolve a UserRight from a container value and a right value, and remember it in the shared
 * static cache. They then pass it with the mask to one private reader that looks at a single
 * position. Masks from a user, the user's groups and process-specific extra groups are merged by a
 * character-wise OR. Two conversion methods move the same positions between a mask string and the
 * Enabled flags of container objects, in both directions.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Config;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Holds only static members. The one piece of shared state is the rights cache, which both
    /// public check overloads read and fill using the same key format, so a right looked up through
    /// one overload is found in the cache by the other.
    /// </summary>
    public class UserRightsController
    {
        /// <summary>
        /// Process-wide cache keyed by container value and right value. A lookup that fails is
        /// stored as null too, so a failed lookup is also cached. A later check with the same key
        /// returns false without searching again. The dictionary is static and safe to read and
        /// write from several threads at once.
        /// </summary>
        private static ConcurrentDictionary<string, UserRight> RightsCache = new ConcurrentDictionary<string, UserRight>();
        #region Prove methods
        /// <summary>
        /// Resolves the right in two steps. It takes the first container from
        /// UserRightContainer.GetContainers whose Value equals the container value, then the first
        /// of that container's available rights whose Value equals the right value. With duplicates
        /// only the first match counts. If either search finds nothing the answer is false, and
        /// that miss is stored under the key.
        /// </summary>
        public static bool ProoveUserRight(Configuration configuration, String userRightBitMask, string userRightContainerValue, string userRightValue)
        {
            // The key is the container value, a colon, then the right value, so "A" and "B" give
            // "A:B". The overload taking a container object builds the same key from
            // container.Value. String concatenation treats a null value as an empty string.
            var hash = userRightContainerValue + ":" + userRightValue;
            // On a hit neither GetContainers nor GetAvailableUserRights is called. The UserRight
            // stored when the key was first resolved, with the Index and IsEnabledByDefault it had
            // then, decides the answer.
            if (RightsCache.ContainsKey(hash))
            {
                // The stored entry may be null; the reader below turns a null right into false.
                return UserRightsController.ProoveUserRight(userRightBitMask, RightsCache[hash]);
            }
            // FirstOrDefault yields null when no container has that Value, and the
            // null-conditional on the next step then leaves userRight null instead of throwing.
            var userRightContainer = UserRightContainer.GetContainers()
                .FirstOrDefault(c => c.Value == userRightContainerValue);
            // The right list is searched only when a container was found, comparing Value for
            // equality with the requested right value.
            UserRight userRight = userRightContainer?.GetAvailableUserRights()
                 .FirstOrDefault(r => r.Value == userRightValue);
            // The entry is written before the null check so that misses are remembered too. The
            // indexer assignment overwrites whatever another caller may have stored for the same
            // key in the meantime.
            RightsCache[hash] = userRight;
            if (userRight == null)
            {
                // Neither a matching container nor a matching right: denied, whatever the mask
                // contains.
                return false;
            }
            // A found right is decided by the mask's character at right.Index, or by
            // IsEnabledByDefault when the mask is too short.
            return UserRightsController.ProoveUserRight(userRightBitMask, userRight);
        }
        /// <summary>
        /// Methode zum Ermitteln der gesetzten Rechte innerhalb eines Prozesses, damit auch berücksichtigt wird, dass der Prozess innerhalb 
        /// einer abweichenden Benutzergruppe erstellt wurde.
        /// </summary>
        /// <param name="userRightBitMask">BitMask des gesamten Arbeitsbereichs</param>
        /// <param name="user">Aktueller Nutzer</param>
        /// <param name="process">Aktueller Prozess</param>
        public static string GetProcessBitmask(String userRightBitMask, PersonUser user, Process process)
        {
            // Selects every process-user entry belonging to the given user by comparing Hashcode
            // values, so a user listed several times contributes each entry. Because of the
            // null-conditionals, a null user matches entries whose User is null, as both sides
            // compare as null. The query is lazy and is run by the loop below.
            var processUsers = process.ProcessUser.Where(pu => pu.User?.Hashcode == user?.Hashcode);
            // Starts from the mask passed in. For '0'/'1' masks the loop only adds '1' positions,
            // so no right granted by this mask is removed here.
            var bitmask = userRightBitMask;
            // Each matching entry is merged in turn. OR gives the same result in any order, so the
            // order of the entries does not matter for '0'/'1' masks.
            foreach (var processUser in processUsers)
            {
                // Entries without an extra user group add nothing. Only the group's RightsBitMask
                // is merged; any additional mask of the group is not.
                if (processUser.AdditionalUserGroup != null)
                {
                    // Example: mask "100" and an extra group mask "0011" give "1011". Positions 0
                    // to 2 are ORed, and position 3 is copied from the longer group mask.
                    bitmask = CombineBitmasks(bitmask, processUser.AdditionalUserGroup.RightsBitMask);
                }
            }
            // With no matching entry, or none with an extra group, the input comes back unchanged,
            // null included.
            return bitmask;
        }
        /// <summary>
        /// Methode zum Ermitteln der gesetzten Rechte innerhalb eines Prozesses, damit auch berücksichtigt wird, dass der Prozess innerhalb 
        /// einer abweichenden Benutzergruppe erstellt wurde.
        /// </summary>
        /// <param name="configuration">Konfiguration</param>
        /// <param name="userRightContainer">gewünschter Rechte-Container</param>
        /// <param name="user">Aktueller Nutzer</param>
        /// <param name="process">Aktueller Prozess</param>
        public static bool ProoveUserRight(Configuration configuration, PersonUser user, Process process, UserRightContainer userRightContainer, string userRightValue)
        {
            // Merges the process-specific groups into the user's stored combined mask and checks
            // the result. CombinedRightsBitMask is read as it stands; in this class it is filled
            // by CalculateRights, so group rights count only once that has run for the user. A
            // null user throws when that property is read, before any lookup.
            return ProoveUserRight(configuration, GetProcessBitmask(user.CombinedRightsBitMask, user, process), userRightContainer, userRightValue);
        }
        /// <summary>
        /// Generische Prüf-Funktion für User-Rechte
        /// </summary>
        /// <param name="configuration">Konfiguration</param>
        /// <param name="userRightBitMask">Prüf-String</param>
        /// <param name="userRightContainer">gewünschter Rechte-Container</param>
        /// <param name="userRightValue">Rechte-Value, auf den geprüft werden soll</param>
        public static bool ProoveUserRight(Configuration configuration, string userRightBitMask, UserRightContainer userRightContainer, string userRightValue)
        {

            // A null container is denied at once and nothing is added to the cache.
            if (userRightContainer != null)
            {
                // Uses the same key format as the string overload, so an entry created here is
                // reused there and the other way round.
                var hash = userRightContainer.Value + ":" + userRightValue;
                // On a hit, the container object passed in is not searched. The right stored under
                // the key is used, even if it was found through another container instance with
                // the same Value.
                if (RightsCache.ContainsKey(hash))
                {
                    // A cached null entry gives false through the reader's null check.
                    return UserRightsController.ProoveUserRight(userRightBitMask, RightsCache[hash]);
                }
                // Takes the first right whose Value equals the requested value; with duplicates
                // the earlier one wins.
                UserRight userRight = userRightContainer.GetAvailableUserRights()
                    .FirstOrDefault(r => r.Value == userRightValue);
                // Stored before the null check, so a missing right is remembered and later calls
                // with the same key deny without searching.
                RightsCache[hash] = userRight;

                if (userRight == null)
                {
                    // The container has no right with that value, so the check is denied.
                    return false;
                }
                // The mask's character at the right's Index, or the right's default, gives the
                // answer.
                return ProoveUserRight(userRightBitMask, userRight);
            }
            // Reached only when the container is null.
            return false;
        }

        /// <summary>
        /// Reads one position of a mask. Example: with mask "0110", a right at Index 2 gives true
        /// and one at Index 0 gives false. A right at Index 6 lies beyond the four characters, so
        /// IsEnabledByDefault decides. Only the character '1' grants; any other character counts as
        /// not granted.
        /// </summary>
        private static bool ProoveUserRight(string userRights, UserRight right)
        {
            // Stays false unless one of the branches below sets it.
            Boolean result = false;

            // A null mask or a null right is denied, even for a right that is enabled by default.
            // The Convert method passes an empty string instead of null so that defaults still
            // apply there.
            if (userRights == null || right == null)
            {
                return false;
            }


            // A length greater than Index means the position exists in the mask. In this class,
            // the methods that pass rights taken from containers only call this reader for Index
            // >= 0.
            if (userRights.Length > right.Index)
            {
                // Exactly '1' grants. '0' or any other character at that position denies.
                result = userRights[right.Index] == '1';
            }
            else
            {
                //Im Einzelfall müssen bestimmte Rechte nicht vorhanden sein, und auf 1 per default geschaltet werden.
                if (right.IsEnabledByDefault)
                {
                    // A mask shorter than the right's position never stored that right, so a right
                    // flagged as enabled by default counts as granted. For example, an empty mask
                    // grants exactly the default-enabled rights.
                    result = true;
                }
            }

            // False when the position holds something other than '1', or is missing and the right
            // has no default.
            return result;
        }

        #endregion

        #region Rights Update and Convert

        /// <summary>
        /// Returns a mask with one position set to '1' or '0'. Example: "0000" with index 2 and
        /// true gives "0010". An index at or beyond the length changes nothing, so "00" with index
        /// 5 returns "00" and the mask is never lengthened. A null mask makes string.Copy throw
        /// ArgumentNullException.
        /// </summary>
        public static string SetUserRightToValue(string userRights, int index, Boolean flag)
        {
            // The work is done on a separate string and returned. Strings are immutable, so the
            // caller's mask stays as it was.
            string newUserRights = string.Copy(userRights);

            // Keeps positions past the end from being written; the copy is returned unchanged in
            // that case.
            if (newUserRights.Length > index)
            {
                StringBuilder sb = new StringBuilder(newUserRights);
                // StringBuilder's indexer replaces the single character at that position.
                sb[index] = flag ? '1' : '0';
                newUserRights = sb.ToString();
            }
            // The result always has the same length as the input.
            return newUserRights;
        }

        /// <summary>
        /// Builds HighestIndex + 1 zeros, one per position, so HighestIndex 3 gives "0000". This
        /// length caps what GetRightsBitMaskFromUserRightContainers can write, because
        /// SetUserRightToValue ignores positions past the end. A right with a larger Index is
        /// therefore left out of the stored mask.
        /// </summary>
        private static String GetDefaultUserRightsBitMask()
        {
            String userRightsBitMask = "";
            // The <= includes HighestIndex itself. A negative HighestIndex yields an empty string.
            for (var i = 0; i <= UserRightContainer.HighestIndex; i++)
            {
                userRightsBitMask += "0";
            }

            // Every character is '0', so each position starts as not granted.
            return userRightsBitMask;
        }

        /// <summary>
        /// Sets the Enabled flag of each listed right in each container from the mask, and returns
        /// the same list object, so the caller's containers are changed in place. Rights with a
        /// negative Index are skipped and keep the Enabled value they had. Each flag goes through
        /// the private reader, so positions beyond the mask fall back to IsEnabledByDefault.
        /// </summary>
        public static List<UserRightContainer> ConvertUserRightContainersWithBitMask(List<UserRightContainer> userRightContainers, string userRightsBitMask)
        {
            // A null mask becomes empty. The reader then takes its default branch for every right,
            // so default-enabled rights show as enabled instead of all being denied by the null
            // check.
            if (userRightsBitMask == null)
            {
                userRightsBitMask = string.Empty;
            }
            // A null list throws when Count is read; an empty list is returned as it came.
            for (int i = 0; i < userRightContainers.Count; i++)
            {
                // Each container exposes a fixed set of named rights, and each one is handled
                // below by its own line following the same pattern.
                UserRightContainer cont = userRightContainers[i];

                // Pattern of each line: skip a right whose Index is negative, otherwise set
                // Enabled to the reader's answer. Example: with mask "10", Read at Index 0 becomes
                // enabled. A right at Index 4 becomes enabled only if it is enabled by default.
                if (cont.Read.Index >= 0) { cont.Read.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.Read); }
                if (cont.Create.Index >= 0) { cont.Create.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.Create); }
                if (cont.Edit.Index >= 0) { cont.Edit.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.Edit); }
                if (cont.Delete.Index >= 0) { cont.Delete.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.Delete); }
                if (cont.Export.Index >= 0) { cont.Export.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.Export); }
                if (cont.ForceExport.Index >= 0) { cont.ForceExport.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.ForceExport); }
                if (cont.Inventory.Index >= 0) { cont.Inventory.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.Inventory); }
                if (cont.SendEmail.Index >= 0) { cont.SendEmail.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.SendEmail); }
                if (cont.SetToDefault.Index >= 0) { cont.SetToDefault.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.SetToDefault); }
                if (cont.ReadAll.Index >= 0) { cont.ReadAll.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.ReadAll); }
                if (cont.ReadAssignment.Index >= 0) { cont.ReadAssignment.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.ReadAssignment); }
                if (cont.ReadOwn.Index >= 0) { cont.ReadOwn.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.ReadOwn); }
                if (cont.Container.Index >= 0) { cont.Container.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.Container); }
                if (cont.Administrate.Index >= 0) { cont.Administrate.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.Administrate); }
                if (cont.Archive.Index >= 0) { cont.Archive.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.Archive); }
                if (cont.Unarchive.Index >= 0) { cont.Unarchive.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.Unarchive); }
                if (cont.ReadPurchasingPrices.Index >= 0) { cont.ReadPurchasingPrices.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.ReadPurchasingPrices); }
                if (cont.ReadSellingPrices.Index >= 0) { cont.ReadSellingPrices.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.ReadSellingPrices); }
                if (cont.ReadPrices.Index >= 0) { cont.ReadPrices.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.ReadPrices); }
                if (cont.Transfer.Index >= 0) { cont.Transfer.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.Transfer); }
                if (cont.ChangeStock.Index >= 0) { cont.ChangeStock.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.ChangeStock); }
                if (cont.CreateInvoice.Index >= 0) { cont.CreateInvoice.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.CreateInvoice); }
                if (cont.DeliveryRelease.Index >= 0) { cont.DeliveryRelease.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.DeliveryRelease); }
                if (cont.EarlyRentalDeliverySheet.Index >= 0) { cont.EarlyRentalDeliverySheet.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.EarlyRentalDeliverySheet); }
                if (cont.ProcessDiscount.Index >= 0) { cont.ProcessDiscount.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.ProcessDiscount); }
                if (cont.ForceArchive.Index >= 0) { cont.ForceArchive.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.ForceArchive); }
                if (cont.AuthorizeForEditing.Index >= 0) { cont.AuthorizeForEditing.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.AuthorizeForEditing); }
                if (cont.ArchiveFreeOfChargeConfirmations.Index >= 0) { cont.ArchiveFreeOfChargeConfirmations.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.ArchiveFreeOfChargeConfirmations); }
                if (cont.ChangeSerialStock.Index >= 0) { cont.ChangeSerialStock.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.ChangeSerialStock); }
                if (cont.ChangeProcessIdentifier.Index >= 0) { cont.ChangeProcessIdentifier.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.ChangeProcessIdentifier); }
                if (cont.Execute.Index >= 0) { cont.Execute.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.Execute); }
                if (cont.LimitRelease.Index >= 0) { cont.LimitRelease.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.LimitRelease); }
                if (cont.PaymentRelease.Index >= 0) { cont.PaymentRelease.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.PaymentRelease); }
                if (cont.IgnoreDispo.Index >= 0) { cont.IgnoreDispo.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.IgnoreDispo); }
                if (cont.Copy.Index >= 0) { cont.Copy.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.Copy); }
                if (cont.Convert.Index >= 0) { cont.Convert.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.Convert); }
                if (cont.EditPositionsDuringDisposition.Index >= 0) { cont.EditPositionsDuringDisposition.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.EditPositionsDuringDisposition); }
                if (cont.ConfigurablePositions.Index >= 0) { cont.ConfigurablePositions.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.ConfigurablePositions); }
                if (cont.EditPositionSubGroups.Index >= 0) { cont.EditPositionSubGroups.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.EditPositionSubGroups); }
                if (cont.ReadPositionSubGroupBudgets.Index >= 0) { cont.ReadPositionSubGroupBudgets.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.ReadPositionSubGroupBudgets); }
                if (cont.EditPositionSubGroupBudgets.Index >= 0) { cont.EditPositionSubGroupBudgets.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.EditPositionSubGroupBudgets); }
                if (cont.EditProcessTemplates.Index >= 0) { cont.EditProcessTemplates.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.EditProcessTemplates); }
                if (cont.EditProcessUser.Index >= 0) { cont.EditProcessUser.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.EditProcessUser); }
                if (cont.IgnoreProcessUser.Index >= 0) { cont.IgnoreProcessUser.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.IgnoreProcessUser); }
                if (cont.CheckArticleTranslation.Index >= 0) { cont.CheckArticleTranslation.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.CheckArticleTranslation); }
                if (cont.CheckFinancially.Index >= 0) { cont.CheckFinancially.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.CheckFinancially); }
                if (cont.CheckTechnically.Index >= 0) { cont.CheckTechnically.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.CheckTechnically); }
                if (cont.OrderRelease.Index >= 0) { cont.OrderRelease.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.OrderRelease); }
                if (cont.PrintUnpackedTransportPackages.Index >= 0) { cont.PrintUnpackedTransportPackages.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.PrintUnpackedTransportPackages); }
                if (cont.ResetPackedTransportPackageStatus.Index >= 0) { cont.ResetPackedTransportPackageStatus.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.ResetPackedTransportPackageStatus); }
                if (cont.EditShippedTransportProcess.Index >= 0) { cont.EditShippedTransportProcess.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.EditShippedTransportProcess); }
                if (cont.DeliveryDateIsLocked.Index >= 0) { cont.DeliveryDateIsLocked.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.DeliveryDateIsLocked); }
                if (cont.RequestRelease.Index >= 0) { cont.RequestRelease.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.RequestRelease); }
                if (cont.UseOrderTab.Index >= 0) { cont.UseOrderTab.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.UseOrderTab); }
                if (cont.UsePlanningTab.Index >= 0) { cont.UsePlanningTab.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.UsePlanningTab); }
                if (cont.UseSiteTransportTab.Index >= 0) { cont.UseSiteTransportTab.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.UseSiteTransportTab); }
                if (cont.UseWarehouseTab.Index >= 0) { cont.UseWarehouseTab.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.UseWarehouseTab); }
                if (cont.UseProcessTab.Index >= 0) { cont.UseProcessTab.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.UseProcessTab); }
                if (cont.AcceptInstallationDate.Index >= 0) { cont.AcceptInstallationDate.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.AcceptInstallationDate); }
                if (cont.UseInstallationTab.Index >= 0) { cont.UseInstallationTab.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.UseInstallationTab); }
                if (cont.AllowEditPositionAccount.Index >= 0) { cont.AllowEditPositionAccount.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.AllowEditPositionAccount); }
                if (cont.CreateProcessInvoiceDeliveryNote.Index >= 0) { cont.CreateProcessInvoiceDeliveryNote.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.CreateProcessInvoiceDeliveryNote); }
                if (cont.UseDetailedTabs.Index >= 0) { cont.UseDetailedTabs.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.UseDetailedTabs); }
                if (cont.ReleasedForFAExport.Index >= 0) { cont.ReleasedForFAExport.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.ReleasedForFAExport); }
                if (cont.ReleasedForStorageMonitors.Index >= 0) { cont.ReleasedForStorageMonitors.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.ReleasedForStorageMonitors); }
                if (cont.ReleasedForInvoice.Index >= 0) { cont.ReleasedForInvoice.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.ReleasedForInvoice); }
                if (cont.OverwriteMaximumDiscount.Index >= 0) { cont.OverwriteMaximumDiscount.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.OverwriteMaximumDiscount); }
                if (cont.ExcludeFromBalanceCalculation.Index >= 0) { cont.ExcludeFromBalanceCalculation.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.ExcludeFromBalanceCalculation); }
                if (cont.ReleaseTimeSheet.Index >= 0) { cont.ReleaseTimeSheet.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.ReleaseTimeSheet); }
                if (cont.IgnoreOpenReminders.Index >= 0) { cont.IgnoreOpenReminders.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.IgnoreOpenReminders); }

                // Same pattern. Every line is independent of the others, so their order does not
                // change the outcome.
                if (cont.ReadSensitiveData.Index >= 0) { cont.ReadSensitiveData.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.ReadSensitiveData); }
                if (cont.WriteSensitiveData.Index >= 0) { cont.WriteSensitiveData.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.WriteSensitiveData); }
                if (cont.ResetDayFactors.Index >= 0) { cont.ResetDayFactors.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.ResetDayFactors); }
                if (cont.EditPositionSinglePrice.Index >= 0) { cont.EditPositionSinglePrice.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.EditPositionSinglePrice); }
                if (cont.EditPositionPriceGroups.Index >= 0) { cont.EditPositionPriceGroups.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.EditPositionPriceGroups); }
                if (cont.EditProcessProjectManager.Index >= 0) { cont.EditProcessProjectManager.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.EditProcessProjectManager); }
                if (cont.SetExportLock.Index >= 0) { cont.SetExportLock.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.SetExportLock); }
                if (cont.ReleaseDeviceCheck.Index >= 0) { cont.ReleaseDeviceCheck.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.ReleaseDeviceCheck); }
                if (cont.ReleaseForDispo.Index >= 0) { cont.ReleaseForDispo.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.ReleaseForDispo); }
                if (cont.DisposeRestrictedArticles.Index >= 0) { cont.DisposeRestrictedArticles.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.DisposeRestrictedArticles); }
                if (cont.ReleaseAllVacationInquiries.Index >= 0) { cont.ReleaseAllVacationInquiries.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.ReleaseAllVacationInquiries); }
                if (cont.ReleaseCrewGroupVacationInquiries.Index >= 0) { cont.ReleaseCrewGroupVacationInquiries.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.ReleaseCrewGroupVacationInquiries); }
                if (cont.ConvertVacationInquiries.Index >= 0) { cont.ConvertVacationInquiries.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.ConvertVacationInquiries); }

                // Same pattern. A right handled here needs a matching line in
                // GetRightsBitMaskFromUserRightContainers, or its flag is read from the mask but
                // never written back.
                if (cont.ReleasedForConfirmation.Index >= 0) { cont.ReleasedForConfirmation.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.ReleasedForConfirmation); }
                if (cont.ReleasedForOrder.Index >= 0) { cont.ReleasedForOrder.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.ReleasedForOrder); }
                if (cont.FreeArticleReceival.Index >= 0) { cont.FreeArticleReceival.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.FreeArticleReceival); }
                if (cont.PostEditCostCenters.Index >= 0) { cont.PostEditCostCenters.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.PostEditCostCenters); }
                if (cont.SaveProcessCustomer.Index >= 0) { cont.SaveProcessCustomer.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.SaveProcessCustomer); }
                // Last right handled for each container.
                if (cont.ExportTechnician.Index >= 0) { cont.ExportTechnician.Enabled = UserRightsController.ProoveUserRight(userRightsBitMask, cont.ExportTechnician); }

            }

            // This is the same list instance that was passed in, now with updated flags.
            return userRightContainers;
        }




        //Fügt die Flags der Rechte-Container wieder zu einem Rechte-String zusammen
        public static String GetRightsBitMaskFromUserRightContainers(List<UserRightContainer> userRightContainers)
        {
            // Starts from all zeros of length HighestIndex + 1. Any position no listed right
            // writes, including positions whose right sits in no container, ends up as '0'.
            var userRightsBitMask = UserRightsController.GetDefaultUserRightsBitMask();

            // Containers are visited in list order. If two rights share an Index, the one written
            // last decides that position.
            for (int i = 0; i < userRightContainers.Count; i++)
            {
                // A null list or container entry throws; an empty list yields the all-zero mask.
                UserRightContainer cont = userRightContainers[i];

                // Pattern of each line: a right with a negative Index is not stored, otherwise its
                // Enabled flag is written at its Index. Example with HighestIndex 2: Read at Index
                // 0 enabled and Edit at Index 2 disabled turn "000" into "100".
                if (cont.Read.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.Read.Index, cont.Read.Enabled); }
                if (cont.Create.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.Create.Index, cont.Create.Enabled); }
                if (cont.Edit.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.Edit.Index, cont.Edit.Enabled); }
                if (cont.Delete.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.Delete.Index, cont.Delete.Enabled); }
                if (cont.Export.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.Export.Index, cont.Export.Enabled); }
                if (cont.ForceExport.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.ForceExport.Index, cont.ForceExport.Enabled); }
                if (cont.Inventory.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.Inventory.Index, cont.Inventory.Enabled); }
                if (cont.SendEmail.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.SendEmail.Index, cont.SendEmail.Enabled); }
                if (cont.SetToDefault.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.SetToDefault.Index, cont.SetToDefault.Enabled); }
                if (cont.ReadAll.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.ReadAll.Index, cont.ReadAll.Enabled); }
                if (cont.ReadAssignment.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.ReadAssignment.Index, cont.ReadAssignment.Enabled); }
                if (cont.ReadOwn.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.ReadOwn.Index, cont.ReadOwn.Enabled); }
                if (cont.Container.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.Container.Index, cont.Container.Enabled); }
                if (cont.Administrate.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.Administrate.Index, cont.Administrate.Enabled); }
                if (cont.Archive.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.Archive.Index, cont.Archive.Enabled); }
                if (cont.Unarchive.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.Unarchive.Index, cont.Unarchive.Enabled); }
                if (cont.ReadPurchasingPrices.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.ReadPurchasingPrices.Index, cont.ReadPurchasingPrices.Enabled); }
                if (cont.ReadSellingPrices.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.ReadSellingPrices.Index, cont.ReadSellingPrices.Enabled); }
                if (cont.ReadPrices.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.ReadPrices.Index, cont.ReadPrices.Enabled); }
                if (cont.Transfer.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.Transfer.Index, cont.Transfer.Enabled); }
                if (cont.ChangeStock.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.ChangeStock.Index, cont.ChangeStock.Enabled); }
                if (cont.CreateInvoice.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.CreateInvoice.Index, cont.CreateInvoice.Enabled); }
                if (cont.DeliveryRelease.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.DeliveryRelease.Index, cont.DeliveryRelease.Enabled); }
                if (cont.EarlyRentalDeliverySheet.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.EarlyRentalDeliverySheet.Index, cont.EarlyRentalDeliverySheet.Enabled); }
                if (cont.ProcessDiscount.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.ProcessDiscount.Index, cont.ProcessDiscount.Enabled); }
                if (cont.ForceArchive.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.ForceArchive.Index, cont.ForceArchive.Enabled); }
                if (cont.AuthorizeForEditing.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.AuthorizeForEditing.Index, cont.AuthorizeForEditing.Enabled); }
                if (cont.ArchiveFreeOfChargeConfirmations.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.ArchiveFreeOfChargeConfirmations.Index, cont.ArchiveFreeOfChargeConfirmations.Enabled); }
                if (cont.ChangeSerialStock.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.ChangeSerialStock.Index, cont.ChangeSerialStock.Enabled); }
                if (cont.ChangeProcessIdentifier.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.ChangeProcessIdentifier.Index, cont.ChangeProcessIdentifier.Enabled); }
                if (cont.Execute.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.Execute.Index, cont.Execute.Enabled); }
                if (cont.LimitRelease.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.LimitRelease.Index, cont.LimitRelease.Enabled); }
                if (cont.PaymentRelease.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.PaymentRelease.Index, cont.PaymentRelease.Enabled); }
                if (cont.IgnoreDispo.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.IgnoreDispo.Index, cont.IgnoreDispo.Enabled); }
                if (cont.Copy.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.Copy.Index, cont.Copy.Enabled); }
                if (cont.Convert.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.Convert.Index, cont.Convert.Enabled); }
                if (cont.EditPositionsDuringDisposition.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.EditPositionsDuringDisposition.Index, cont.EditPositionsDuringDisposition.Enabled); }
                if (cont.ConfigurablePositions.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.ConfigurablePositions.Index, cont.ConfigurablePositions.Enabled); }
                if (cont.EditPositionSubGroups.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.EditPositionSubGroups.Index, cont.EditPositionSubGroups.Enabled); }
                if (cont.ReadPositionSubGroupBudgets.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.ReadPositionSubGroupBudgets.Index, cont.ReadPositionSubGroupBudgets.Enabled); }
                if (cont.EditPositionSubGroupBudgets.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.EditPositionSubGroupBudgets.Index, cont.EditPositionSubGroupBudgets.Enabled); }
                if (cont.EditProcessTemplates.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.EditProcessTemplates.Index, cont.EditProcessTemplates.Enabled); }
                if (cont.EditProcessUser.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.EditProcessUser.Index, cont.EditProcessUser.Enabled); }
                if (cont.IgnoreProcessUser.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.IgnoreProcessUser.Index, cont.IgnoreProcessUser.Enabled); }
                if (cont.CheckArticleTranslation.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.CheckArticleTranslation.Index, cont.CheckArticleTranslation.Enabled); }
                if (cont.CheckFinancially.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.CheckFinancially.Index, cont.CheckFinancially.Enabled); }
                if (cont.CheckTechnically.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.CheckTechnically.Index, cont.CheckTechnically.Enabled); }
                if (cont.OrderRelease.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.OrderRelease.Index, cont.OrderRelease.Enabled); }
                if (cont.PrintUnpackedTransportPackages.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.PrintUnpackedTransportPackages.Index, cont.PrintUnpackedTransportPackages.Enabled); }
                if (cont.ResetPackedTransportPackageStatus.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.ResetPackedTransportPackageStatus.Index, cont.ResetPackedTransportPackageStatus.Enabled); }
                if (cont.EditShippedTransportProcess.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.EditShippedTransportProcess.Index, cont.EditShippedTransportProcess.Enabled); }
                if (cont.DeliveryDateIsLocked.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.DeliveryDateIsLocked.Index, cont.DeliveryDateIsLocked.Enabled); }
                if (cont.RequestRelease.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.RequestRelease.Index, cont.RequestRelease.Enabled); }
                if (cont.UseOrderTab.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.UseOrderTab.Index, cont.UseOrderTab.Enabled); }
                if (cont.UsePlanningTab.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.UsePlanningTab.Index, cont.UsePlanningTab.Enabled); }
                if (cont.UseSiteTransportTab.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.UseSiteTransportTab.Index, cont.UseSiteTransportTab.Enabled); }
                if (cont.UseWarehouseTab.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.UseWarehouseTab.Index, cont.UseWarehouseTab.Enabled); }
                if (cont.UseProcessTab.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.UseProcessTab.Index, cont.UseProcessTab.Enabled); }
                if (cont.AcceptInstallationDate.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.AcceptInstallationDate.Index, cont.AcceptInstallationDate.Enabled); }
                if (cont.UseInstallationTab.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.UseInstallationTab.Index, cont.UseInstallationTab.Enabled); }
                if (cont.AllowEditPositionAccount.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.AllowEditPositionAccount.Index, cont.AllowEditPositionAccount.Enabled); }
                if (cont.CreateProcessInvoiceDeliveryNote.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.CreateProcessInvoiceDeliveryNote.Index, cont.CreateProcessInvoiceDeliveryNote.Enabled); }
                if (cont.UseDetailedTabs.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.UseDetailedTabs.Index, cont.UseDetailedTabs.Enabled); }
                if (cont.ReleasedForFAExport.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.ReleasedForFAExport.Index, cont.ReleasedForFAExport.Enabled); }
                if (cont.ReleasedForStorageMonitors.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.ReleasedForStorageMonitors.Index, cont.ReleasedForStorageMonitors.Enabled); }
                if (cont.ReleasedForInvoice.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.ReleasedForInvoice.Index, cont.ReleasedForInvoice.Enabled); }
                if (cont.OverwriteMaximumDiscount.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.OverwriteMaximumDiscount.Index, cont.OverwriteMaximumDiscount.Enabled); }
                if (cont.ExcludeFromBalanceCalculation.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.ExcludeFromBalanceCalculation.Index, cont.ExcludeFromBalanceCalculation.Enabled); }
                if (cont.ReleaseTimeSheet.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.ReleaseTimeSheet.Index, cont.ReleaseTimeSheet.Enabled); }
                if (cont.IgnoreOpenReminders.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.IgnoreOpenReminders.Index, cont.IgnoreOpenReminders.Enabled); }

                // Same pattern; each call returns a new string that replaces the running mask.
                if (cont.ReadSensitiveData.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.ReadSensitiveData.Index, cont.ReadSensitiveData.Enabled); }
                if (cont.WriteSensitiveData.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.WriteSensitiveData.Index, cont.WriteSensitiveData.Enabled); }
                if (cont.ResetDayFactors.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.ResetDayFactors.Index, cont.ResetDayFactors.Enabled); }
                // EditPositionPriceGroups is written before EditPositionSinglePrice here, the
                // reverse of the Convert method's order. That matters only if both use the same
                // Index, where the later write wins.
                if (cont.EditPositionPriceGroups.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.EditPositionPriceGroups.Index, cont.EditPositionPriceGroups.Enabled); }
                if (cont.EditPositionSinglePrice.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.EditPositionSinglePrice.Index, cont.EditPositionSinglePrice.Enabled); }
                if (cont.EditProcessProjectManager.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.EditProcessProjectManager.Index, cont.EditProcessProjectManager.Enabled); }
                if (cont.SetExportLock.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.SetExportLock.Index, cont.SetExportLock.Enabled); }
                if (cont.ReleaseDeviceCheck.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.ReleaseDeviceCheck.Index, cont.ReleaseDeviceCheck.Enabled); }
                if (cont.ReleaseForDispo.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.ReleaseForDispo.Index, cont.ReleaseForDispo.Enabled); }
                if (cont.DisposeRestrictedArticles.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.DisposeRestrictedArticles.Index, cont.DisposeRestrictedArticles.Enabled); }
                if (cont.ReleaseAllVacationInquiries.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.ReleaseAllVacationInquiries.Index, cont.ReleaseAllVacationInquiries.Enabled); }
                if (cont.ReleaseCrewGroupVacationInquiries.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.ReleaseCrewGroupVacationInquiries.Index, cont.ReleaseCrewGroupVacationInquiries.Enabled); }
                if (cont.ConvertVacationInquiries.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.ConvertVacationInquiries.Index, cont.ConvertVacationInquiries.Enabled); }

                // Same pattern. A right handled here needs a matching line in the Convert method
                // so that its stored flag is read back.
                if (cont.ReleasedForConfirmation.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.ReleasedForConfirmation.Index, cont.ReleasedForConfirmation.Enabled); }
                if (cont.ReleasedForOrder.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.ReleasedForOrder.Index, cont.ReleasedForOrder.Enabled); }
                if (cont.FreeArticleReceival.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.FreeArticleReceival.Index, cont.FreeArticleReceival.Enabled); }
                if (cont.PostEditCostCenters.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.PostEditCostCenters.Index, cont.PostEditCostCenters.Enabled); }
                if (cont.SaveProcessCustomer.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.SaveProcessCustomer.Index, cont.SaveProcessCustomer.Enabled); }
                if (cont.ExportTechnician.Index >= 0) { userRightsBitMask = UserRightsController.SetUserRightToValue(userRightsBitMask, cont.ExportTechnician.Index, cont.ExportTechnician.Enabled); }
            }
            // The length is always HighestIndex + 1, whatever indices the rights carry. Running
            // Convert and then this method reproduces the mask at every position some right
            // occupies within that length.
            return userRightsBitMask;
        }

        /// <summary>
        /// Berechnet die Rechte des Benutzers als "kombinierter Bitstring" über die Benutzergruppen
        /// </summary>
        public static void CalculateRights(PersonUser personUser)
        {
            // Starts from the user's own masks, so a user without groups keeps exactly those, null
            // included.
            personUser.CombinedRightsBitMask = personUser.RightsBitMask;
            // The additional masks are combined on their own, never mixed into the main masks.
            personUser.CombinedAdditionalRightsBitMask = personUser.AdditionalRightsBitMask;
            // Each group ORs its masks in. For '0'/'1' masks the OR gives the same result in any
            // order. Example: own mask "100" and groups "010" and "0001" give "1101".
            foreach (var personUserGroup in personUser.PersonUserGroups)
            {
                // Once any group is present, a null own mask is treated as empty by
                // CombineBitmasks, so the combined mask becomes a string rather than null. For
                // example, null combined with a group mask "01" gives "01".
                personUser.CombinedRightsBitMask = CombineBitmasks(personUser.CombinedRightsBitMask, personUserGroup.RightsBitMask);
                // The same merging for the additional masks. A group with a null additional mask
                // leaves the running value unchanged, apart from turning a null into an empty
                // string.
                personUser.CombinedAdditionalRightsBitMask = CombineBitmasks(personUser.CombinedAdditionalRightsBitMask, personUserGroup.AdditionalRightsBitMask);
            }
        }

        /// <summary>
        /// Kombiniert zwei Bit Masken.
        /// </summary>
        public static String CombineBitmasks(String mask1, String mask2)
        {
            // Null inputs are treated as empty, so the result is never null and two nulls give an
            // empty string.
            if (mask1 == null)
            {
                mask1 = string.Empty;
            }
            if (mask2 == null)
            {
                mask2 = string.Empty;
            }
            // The result is as long as the longer input.
            int count = Math.Max(mask1.Length, mask2.Length);
            // The result is built by appending one character per position.
            var newBitmask = "";
            for (var i = 0; i < count; i++)
            {
                // The default '0' is replaced by one of the branches below on every pass, since i
                // is always below at least one of the two lengths.
                var bitvalue = '0';
                if (mask1.Length > i && mask2.Length > i)
                {
                    // Where both masks have the position, the result is '1' if either holds
                    // exactly '1', otherwise '0'.
                    bitvalue = (mask1[i] == '1' || mask2[i] == '1') ? '1' : '0';
                }
                else if (mask1.Length > i)
                {
                    // Past the end of mask2, mask1's character is copied unchanged, so a shorter
                    // mask never clears positions of a longer one.
                    bitvalue = mask1[i];
                }
                else if (mask2.Length > i)
                {
                    // The same holds the other way round: past the end of mask1, mask2's character
                    // is copied as it is.
                    bitvalue = mask2[i];
                }
                // Example: "1001" and "01" give '1', '1', then '0' and '1' copied from the longer
                // mask, so "1101".
                newBitmask += bitvalue.ToString();
            }
            // Returns a string even when both inputs were null or empty.
            return newBitmask;
        }

        #endregion
    }
}
