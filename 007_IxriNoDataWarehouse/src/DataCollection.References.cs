using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse
{
    public partial class DataCollection
    {
        #region Removing references

        /// <summary>
        /// Clears every reference the records held here have to the article, availability or web
        /// shop group before it is deleted: sub-groups become top-level groups and article
        /// summaries lose the group. The changed records are queued for saving.
        /// </summary>
        public void RemoveReferencesForBaseArticleGroup(BaseArticleGroup group)
        {
            if (group == null)
            {
                return;
            }
            IEnumerable<BaseArticleGroup> siblings = group is AvailabilityGroup ? AvailabilityGroups
                : group is WebShopGroup ? WebShopGroups
                : ArticleGroups;
            foreach (var child in siblings.Where(child => child.ParentHashcode == group.Hashcode).ToList())
            {
                child.Parent = null;
                child.ParentHashcode = null;
                _storables.Enqueue(child);
            }
            foreach (var summary in ArticleSummaries.ToList())
            {
                var changed = false;
                if (summary.ArticleGroup != null && summary.ArticleGroup.Hashcode == group.Hashcode)
                {
                    summary.ArticleGroup = null;
                    changed = true;
                }
                if (summary.AvailabilityGroups != null && summary.AvailabilityGroups.RemoveAll(availabilityGroup => availabilityGroup.Hashcode == group.Hashcode) > 0)
                {
                    summary.HasChanged = true;
                    changed = true;
                }
                var webShopGroups = summary.WebShopGroupHashcodeList;
                if (webShopGroups != null && webShopGroups.Remove(group.Hashcode))
                {
                    summary.WebShopGroupHashcodeList = webShopGroups;
                    changed = true;
                }
                if (changed)
                {
                    _storables.Enqueue(summary);
                }
            }
        }

        /// <summary>
        /// Clears the transport type from the transports and transport processes that use it;
        /// the changed records are queued for saving.
        /// </summary>
        public void RemoveReferencesForTransportType(string transportTypeHashcode)
        {
            foreach (var transport in TransportCollection.Where(transport => transport.TransportType?.Hashcode == transportTypeHashcode).ToList())
            {
                transport.TransportType = null;
                _storables.Enqueue(transport);
            }
            foreach (var transportProcess in TransportProcesses.Where(transportProcess => transportProcess.TransportShippingType?.Hashcode == transportTypeHashcode).ToList())
            {
                transportProcess.TransportShippingType = null;
                _storables.Enqueue(transportProcess);
            }
        }

        /// <summary>
        /// Clears the driver licence from the transports that require it and takes it from the
        /// skills of the crew; the changed records are queued for saving.
        /// </summary>
        public void RemoveReferencesForDriverLicence(string driverLicenceHashcode)
        {
            foreach (var transport in TransportCollection.Where(transport => transport.RequiredDriverLicence?.Hashcode == driverLicenceHashcode).ToList())
            {
                transport.RequiredDriverLicence = null;
                _storables.Enqueue(transport);
            }
            foreach (var crew in PersonCrew.Where(crew => crew.SkillHashcodes != null && crew.SkillHashcodes.Contains(driverLicenceHashcode)).ToList())
            {
                crew.SkillHashcodes.Remove(driverLicenceHashcode);
                var skill = crew.Skills?.FirstOrDefault(s => s.Hashcode == driverLicenceHashcode);
                if (skill != null)
                {
                    crew.Skills.Remove(skill);
                    crew.RemovedSkills.Add(skill);
                }
                crew.HasChanged = true;
                _storables.Enqueue(crew);
            }
        }

        /// <summary>
        /// Takes the user out of the agent hierarchy: the users below it move up to its parent.
        /// The changed users are queued for saving.
        /// </summary>
        public void RemoveReferencesForPersonUser(string personUserHashcode)
        {
            var removedUser = GetPersonUser(personUserHashcode);
            foreach (var user in PersonUser.Where(user => user.ParentHashcode == personUserHashcode).ToList())
            {
                user.Parent = removedUser?.Parent;
                user.ParentHashcode = removedUser?.ParentHashcode;
                _storables.Enqueue(user);
            }
        }

        #endregion

        #region Processes

        /// <summary>
        /// The working days of the span from the first to the last of the given days, one per
        /// calendar day: the given days as they are, the days between them added as uncharged
        /// days with the times of the first day.
        /// </summary>
        public List<WorkingDay> ExtendedWorkingDays(List<WorkingDay> workingDays)
        {
            if (workingDays == null || workingDays.Count == 0)
            {
                return new List<WorkingDay>();
            }
            var ordered = workingDays.OrderBy(workingDay => workingDay.Date).ToList();
            var result = new List<WorkingDay>(ordered);
            var first = ordered.First();
            var last = ordered.Max(workingDay => workingDay.Date.Date);
            for (var day = first.Date.Date.AddDays(1); day < last; day = day.AddDays(1))
            {
                if (ordered.Any(workingDay => workingDay.Date.Date == day))
                {
                    continue;
                }
                result.Add(new WorkingDay()
                {
                    Date = day + first.Date.TimeOfDay,
                    EndDate = day + first.EndDate.TimeOfDay,
                    WorkingDayType = WorkingDayType.Uncharged
                });
            }
            return result.OrderBy(workingDay => workingDay.Date).ToList();
        }

        /// <summary>
        /// True when the signed-in user may work on the process with the right.
        /// </summary>
        public bool AuthorisedForProcess(Process process, string userRight)
        {
            return ProcessController.AuthorisedForProcess(this, process, userRight);
        }

        /// <summary>
        /// The positions for the selected supplies, see ProcessController.CreatePositionsFromSupplies.
        /// </summary>
        public List<Position> CreatePositionsFromSupplies(List<SelectionHelper<Supply, Position>> supplyHelpers, List<WorkingDay> workingDays, Warehouse sourceWarehouse, Warehouse targetWarehouse,
            Process targetProcess, Person supplier, CostCenter costCenter, CostCenter counterCostCenter, PositionSubGroup positionSubGroup, decimal? defaultDiscountForFlatRates = null,
            BillingType billingType = null, bool includePrices = false, bool createExternalArticles = false, bool externalArticlesAreConfirmed = false, bool includeOrderScale = false)
        {
            return ProcessController.CreatePositionsFromSupplies(this, supplyHelpers, workingDays, sourceWarehouse, targetWarehouse, targetProcess, supplier, costCenter, counterCostCenter,
                positionSubGroup, defaultDiscountForFlatRates, billingType, includePrices, createExternalArticles, externalArticlesAreConfirmed, includeOrderScale);
        }

        #endregion
    }
}
