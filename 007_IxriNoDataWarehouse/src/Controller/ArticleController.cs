/*
 * Keeps container articles, stock rows and positions consistent, and answers availability, price
 * and serial-number questions for articles. Container child settings flow from view models onto a
 * summary's child list and from there onto each instance's children. Container amounts come from
 * per-child helpers, taking the smallest value any child reports. A changed position amount
 * spreads recursively through container children and article references, and each touched position
 * is marked changed. The remaining helpers read or update stock rows, order proposals, prices and
 * group-wide settings through queued database commands, hand changed objects to the storing
 * processor, or build unsaved sample objects.
 */
using AutoMapper;
using DatabaseApi.Adapter;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller.Actions;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using Configuration = IxriNo.DataWarehouse.Models.Config.Configuration;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.ViewModels;
using RenreTra.Common;
using CyraRex.DataWarehouse;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using CyraRex.Controller;

namespace IxriNo.DataWarehouse.Controller
{
    public class ArticleController
    {
        /// <summary>
        /// The three lists state which article types each management type accepts, and
        /// CheckIfArticleManagementTypeIsValid reads them. Rental and Facilities appear under both
        /// instance and mass management, so either choice is valid for them.
        /// </summary>
        private readonly static List<ArticleType> _instanceManagementTypeArticleTypes = new List<ArticleType> { ArticleType.Rental, ArticleType.Crew, ArticleType.Transport, ArticleType.Service, ArticleType.Facilities };
        private readonly static List<ArticleType> _massManagementTypeArticleTypes = new List<ArticleType> { ArticleType.Rental, ArticleType.Selling, ArticleType.Consumable, ArticleType.Facilities };
        /// <summary>
        /// Stockless is the only type accepted without management, and it appears in neither of the
        /// other lists, so a stockless article can never be instance- or mass-managed.
        /// </summary>
        private readonly static List<ArticleType> _noManagementTypeArticleTypes = new List<ArticleType> { ArticleType.Stockless };

        /// <summary>
        /// Rebuilds container children from the view models in one of two modes. In summary mode
        /// the parent summary's child list is rebuilt and each setting is copied down to the
        /// matching children of every instance. In instance mode only the parent instance's child
        /// list is rebuilt, from the instances selected in each view model. In both modes, children
        /// that are no longer listed are moved to RemovedContainerArticleChildren. Nothing happens
        /// when parentSummary or the view model list is null.
        /// </summary>
        public static void SetArticlePieces(ArticleSummary parentSummary, ArticleInstance parentArticle, List<ContainerChildrenViewModel> summaryChildsViewModels, bool summaryMode)
        {
            if (parentSummary != null && summaryChildsViewModels != null)
            {
                List<ContainerArticleChild> containerSummaryArticleChildren = new List<ContainerArticleChild>();
                List<ContainerArticleChild> containerInstanceArticleChildren = new List<ContainerArticleChild>();

                foreach (ContainerChildrenViewModel childSummaryViewModel in summaryChildsViewModels)
                {
                    // A view model is kept only when its quantity is positive or it is optional. A
                    // non-optional entry with quantity 0 is skipped here, so its old child is left
                    // out of the new list and ends up in the removed list further down.
                    if (childSummaryViewModel.Quantity > 0 || childSummaryViewModel.IsOptional)
                    {
                        // The existing summary-level child is matched by the hashcode of its child
                        // summary, and the first match wins. Children whose ChildSummary is null
                        // never match.
                        ContainerArticleChild origContainerChild = parentSummary.ContainerArticleChildren.FirstOrDefault(cac => cac.ChildSummary?.Hashcode == childSummaryViewModel.ArticleSummary.Hashcode);

                        if (summaryMode)
                        {
                            // A child that is missing is created only in summary mode. It is not
                            // added to any instance here; it joins the summary's list when the
                            // list is replaced after the loop.
                            if (origContainerChild == null)
                            {
                                origContainerChild = new ContainerArticleChild();
                                origContainerChild.ParentSummary = parentSummary;
                                origContainerChild.ChildSummary = childSummaryViewModel.ArticleSummary;
                            }

                            // The quantity is never below the number of selected instances. For
                            // example, an entered quantity of 2 with 3 instances ticked gives 3,
                            // and an entered 5 with 1 ticked gives 5.
                            origContainerChild.Quantity = Math.Max(
                                childSummaryViewModel.Quantity,
                                childSummaryViewModel.ArticleInstancesSelectionHelper.Count(s => s.IsSelected)
                                );

                            origContainerChild.UseOwnDimensions = childSummaryViewModel.UseOwnDimensions;
                            origContainerChild.UseOwnWeights = childSummaryViewModel.UseOwnWeights;
                            origContainerChild.IsCharged = childSummaryViewModel.IsCharged;
                            origContainerChild.HidePrices = childSummaryViewModel.HidePrices;
                            origContainerChild.HideOnPacklist = childSummaryViewModel.HideOnPacklist;
                            origContainerChild.IgnoreForDispo = childSummaryViewModel.IgnoreForDispo;
                            origContainerChild.IgnoreForDelivery = childSummaryViewModel.IgnoreForDelivery;
                            origContainerChild.IsOptional = childSummaryViewModel.IsOptional;
                            origContainerChild.ScanRequired = childSummaryViewModel.ScanRequired;
                            origContainerChild.AddPriceToBasePosition = childSummaryViewModel.AddPriceToBasePosition;
                            // UseOffset is kept only when the parent summary is an offset
                            // container. Otherwise it is forced to false, whatever the view model
                            // holds.
                            origContainerChild.UseOffset = parentSummary.IsOffsetContainer ? childSummaryViewModel.UseOffset : false;
                            origContainerChild.DisplayOrder = childSummaryViewModel.DisplayOrder;
                            origContainerChild.SinglePriceOverwritten = childSummaryViewModel.SinglePriceOverwritten;
                            origContainerChild.PurchasePriceOverwritten = childSummaryViewModel.PurchasePriceOverwritten;
                            origContainerChild.MultiplyPriceByBasePositionAmount = childSummaryViewModel.MultiplyPriceByBasePositionAmount;
                            origContainerChild.AddChildWithoutParent = childSummaryViewModel.AddChildWithoutParent;
                            origContainerChild.RentalScale = childSummaryViewModel.RentalScale;
                            origContainerChild.Info = childSummaryViewModel.Info;
                            origContainerChild.AmountFormula = childSummaryViewModel.AmountFormula;
                            origContainerChild.SetupTime1 = childSummaryViewModel.SetupTime1;
                            origContainerChild.SetupTime2 = childSummaryViewModel.SetupTime2;
                            origContainerChild.SetupTimePrice = childSummaryViewModel.SetupTimePrice;
                            origContainerChild.IsDeleted = childSummaryViewModel.IsDeleted;

                            // Every instance child that belongs to this view model's ChildSummary
                            // is updated with its settings. Children of other summaries are left
                            // to their own view models.
                            foreach (ArticleInstance instance in parentSummary.ArticleInstances)
                            {
                                foreach (ContainerArticleChild instanceChild in instance.ContainerArticleChildren.Where(cac => cac.ChildSummary?.Hashcode == childSummaryViewModel.ArticleSummary.Hashcode))
                                {
                                    instanceChild.ParentSummary = parentSummary;
                                    instanceChild.ChildSummary = childSummaryViewModel.ArticleSummary;
                                    // Values are copied from origContainerChild rather than from
                                    // the view model, so the raised quantity and the forced
                                    // UseOffset above also reach the instance children. IsDeleted
                                    // is set only on the summary-level child.
                                    instanceChild.Quantity = origContainerChild.Quantity;
                                    instanceChild.UseOwnDimensions = origContainerChild.UseOwnDimensions;
                                    instanceChild.UseOwnWeights = origContainerChild.UseOwnWeights;
                                    instanceChild.IsCharged = origContainerChild.IsCharged;
                                    instanceChild.HidePrices = origContainerChild.HidePrices;
                                    instanceChild.HideOnPacklist = origContainerChild.HideOnPacklist;
                                    instanceChild.IgnoreForDispo = origContainerChild.IgnoreForDispo;
                                    instanceChild.IgnoreForDelivery = origContainerChild.IgnoreForDelivery;
                                    instanceChild.IsOptional = origContainerChild.IsOptional;
                                    instanceChild.ScanRequired = origContainerChild.ScanRequired;
                                    instanceChild.AddPriceToBasePosition = origContainerChild.AddPriceToBasePosition;
                                    instanceChild.UseOffset = origContainerChild.UseOffset;
                                    instanceChild.DisplayOrder = origContainerChild.DisplayOrder;
                                    instanceChild.SinglePriceOverwritten = origContainerChild.SinglePriceOverwritten;
                                    instanceChild.PurchasePriceOverwritten = origContainerChild.PurchasePriceOverwritten;
                                    instanceChild.MultiplyPriceByBasePositionAmount = origContainerChild.MultiplyPriceByBasePositionAmount;
                                    instanceChild.AddChildWithoutParent = origContainerChild.AddChildWithoutParent;
                                    instanceChild.RentalScale = origContainerChild.RentalScale;
                                    instanceChild.Info = origContainerChild.Info;
                                    instanceChild.AmountFormula = origContainerChild.AmountFormula;
                                    instanceChild.SetupTime1 = origContainerChild.SetupTime1;
                                    instanceChild.SetupTime2 = origContainerChild.SetupTime2;
                                    instanceChild.SetupTimePrice = origContainerChild.SetupTimePrice;
                                }
                            }

                            // Kept children are collected in view-model order. After the loop this
                            // list replaces the summary's ContainerArticleChildren outright.
                            containerSummaryArticleChildren.Add(origContainerChild);
                        }
                        else if (parentArticle != null && origContainerChild != null && !childSummaryViewModel.ArticleSummary.IsAutomaticDisposal)
                        {
                            foreach (SelectionHelper<ArticleInstance, ContainerArticleChild> instanceSelectionHelper in childSummaryViewModel.ArticleInstancesSelectionHelper.Where(s => s.IsSelected))
                            {
                                // An existing child record pointing at the same selected instance
                                // is reused, so it keeps its own Hashcode and is not counted as
                                // removed when the old and new lists are compared.
                                ContainerArticleChild instanceContainerChild = parentArticle.ContainerArticleChildren.FirstOrDefault(cac => cac.ChildArticle?.Hashcode == instanceSelectionHelper.Content.Hashcode);

                                if (instanceContainerChild == null)
                                {
                                    instanceContainerChild = new ContainerArticleChild();
                                }

                                instanceContainerChild.ParentSummary = parentSummary;
                                instanceContainerChild.ChildSummary = childSummaryViewModel.ArticleSummary;
                                instanceContainerChild.ChildArticle = instanceSelectionHelper.Content;
                                // Each selected instance gets the settings of the summary-level
                                // child, including its quantity. Two selected instances of the
                                // same child summary therefore both carry that one quantity.
                                instanceContainerChild.Quantity = origContainerChild.Quantity;
                                instanceContainerChild.UseOwnDimensions = origContainerChild.UseOwnDimensions;
                                instanceContainerChild.UseOwnWeights = origContainerChild.UseOwnWeights;
                                instanceContainerChild.IsCharged = origContainerChild.IsCharged;
                                instanceContainerChild.HidePrices = origContainerChild.HidePrices;
                                instanceContainerChild.HideOnPacklist = origContainerChild.HideOnPacklist;
                                instanceContainerChild.IgnoreForDispo = origContainerChild.IgnoreForDispo;
                                instanceContainerChild.IgnoreForDelivery = origContainerChild.IgnoreForDelivery;
                                instanceContainerChild.IsOptional = origContainerChild.IsOptional;
                                instanceContainerChild.ScanRequired = origContainerChild.ScanRequired;
                                instanceContainerChild.AddPriceToBasePosition = origContainerChild.AddPriceToBasePosition;
                                instanceContainerChild.UseOffset = origContainerChild.UseOffset;
                                instanceContainerChild.DisplayOrder = origContainerChild.DisplayOrder;
                                instanceContainerChild.SinglePriceOverwritten = origContainerChild.SinglePriceOverwritten;
                                instanceContainerChild.PurchasePriceOverwritten = origContainerChild.PurchasePriceOverwritten;
                                instanceContainerChild.MultiplyPriceByBasePositionAmount = origContainerChild.MultiplyPriceByBasePositionAmount;
                                instanceContainerChild.AddChildWithoutParent = origContainerChild.AddChildWithoutParent;
                                instanceContainerChild.RentalScale = origContainerChild.RentalScale;
                                instanceContainerChild.Info = origContainerChild.Info;
                                instanceContainerChild.AmountFormula = origContainerChild.AmountFormula;
                                instanceContainerChild.SetupTime1 = origContainerChild.SetupTime1;
                                instanceContainerChild.SetupTime2 = origContainerChild.SetupTime2;
                                instanceContainerChild.SetupTimePrice = origContainerChild.SetupTimePrice;

                                containerInstanceArticleChildren.Add(instanceContainerChild);
                            }
                        }
                    }
                }

                if (summaryMode)
                {
                    // Removed children are the old summary-level records whose own Hashcode does
                    // not appear in the new list. This is a comparison of record hashcodes, not of
                    // child summaries.
                    var removedContainerArticleSummaryChildren = parentSummary.ContainerArticleChildren
                        .Where(cac => containerSummaryArticleChildren.All(ncac => cac.Hashcode != ncac.Hashcode)).ToList();

                    parentSummary.ContainerArticleChildren = containerSummaryArticleChildren;
                    parentSummary.RemovedContainerArticleChildren = removedContainerArticleSummaryChildren;

                    foreach (ArticleInstance instance in parentSummary.ArticleInstances)
                    {
                        // An instance child is dropped when its ChildSummary hashcode equals that
                        // of any removed summary-level child. Because null equals null here, a
                        // removed child without a ChildSummary also catches instance children
                        // without one.
                        var removedInstanceArtilceChildren = instance.ContainerArticleChildren.Where(
                            cac => removedContainerArticleSummaryChildren.Any(rcac => cac.ChildSummary?.Hashcode == rcac.ChildSummary?.Hashcode)).ToList();

                        // The matching children are taken out of the live list. The removed set is
                        // kept in RemovedContainerArticleChildren, which replaces whatever that
                        // property held before.
                        instance.ContainerArticleChildren.RemoveAll(cac => removedInstanceArtilceChildren.Any(rcac => rcac.Hashcode == cac.Hashcode));

                        instance.RemovedContainerArticleChildren = removedInstanceArtilceChildren;
                    }
                }
                else
                {
                    // In instance mode, removal is decided by the instance a child points to. An
                    // old child counts as removed when no new child refers to the same
                    // ChildArticle hashcode.
                    var removedInstanceArtilceChildren = parentArticle.ContainerArticleChildren
                        .Where(cac => containerInstanceArticleChildren.All(rcac => cac.ChildArticle?.Hashcode != rcac.ChildArticle?.Hashcode)).ToList();

                    parentArticle.ContainerArticleChildren = containerInstanceArticleChildren;

                    // This runs after the list has been replaced, so it drops any new entry whose
                    // record Hashcode equals that of a removed one.
                    parentArticle.ContainerArticleChildren.RemoveAll(cac => removedInstanceArtilceChildren.Any(rcac => rcac.Hashcode == cac.Hashcode));

                    parentArticle.RemovedContainerArticleChildren = removedInstanceArtilceChildren;
                }
            }
        }

        /// <summary>
        /// Sets the given counting window on every child summary and builds one helper per child.
        /// Each helper takes the child quantity as ContainerAmount, and its availability is the
        /// not-broken count minus Offset. The result is the smallest ContainerAmountAvailable among
        /// the helpers, raised to 0 when negative, and 0 when no child has a summary. Unlike
        /// CalculateAvailableContainerAmount, the result is not rounded down.
        /// </summary>
        public static decimal CalculateTotalContainerAmount(ArticleSummary containerArticle, DateTime countKeyDateStart, DateTime countKeyDateEnd)
        {
            decimal result = 0;
            // decimal.MaxValue marks that no helper has been seen yet. If it is still MaxValue
            // after the loop, the result stays 0.
            decimal resultHelper = decimal.MaxValue;

            List<ContainerArticleChildReservationHelper> helpers = new List<ContainerArticleChildReservationHelper>();

            // The loop runs over a copy, so the child list itself can change while the child
            // summaries are being updated without breaking the enumeration.
            foreach (ContainerArticleChild containerChild in containerArticle.ContainerArticleChildren.ToList())
            {
                if (containerChild.ChildSummary != null)
                {
                    // Both counting dates are set before CountNotBroken and Offset are read a few
                    // lines down.
                    containerChild.ChildSummary.CountKeyDateStart = countKeyDateStart;
                    containerChild.ChildSummary.CountKeyDateEnd = countKeyDateEnd;

                    ContainerArticleChildReservationHelper helper = new ContainerArticleChildReservationHelper();
                    helper.SummaryHashcode = containerChild.ChildSummary.Hashcode;
                    helper.ContainerAmount = containerChild.Quantity;
                    helper.Available = containerChild.ChildSummary.CountNotBroken - containerChild.ChildSummary.Offset;

                    helpers.Add(helper);
                }
            }

            foreach (ContainerArticleChildReservationHelper helper in helpers)
            {
                if (helper.ContainerAmountAvailable < resultHelper)
                {
                    resultHelper = helper.ContainerAmountAvailable;
                }
            }

            if (resultHelper != decimal.MaxValue)
            {
                result = resultHelper;
            }

            if (result < 0)
            {
                result = 0;
            }

            return result;
        }

        /// <summary>
        /// Gathers one helper per distinct non-container child summary, or per offset container,
        /// through CalculateContainerHelper, which also runs the reservation calculation. Each
        /// summary then gets the working days' start and end as its counting window. Availability
        /// is the not-broken count minus the booked amount. The smallest ContainerAmountAvailable
        /// is rounded down and raised to 0 if negative, so a container without countable children
        /// gives 0.
        /// </summary>
        public static decimal CalculateAvailableContainerAmount(Configuration configuration, Database client, IEnumerable<ArticleSummary> allSummaries, IEnumerable<WorkingDay> workingDays, ArticleSummary containerArticle)
        {
            decimal result = 0;
            decimal resultHelper = decimal.MaxValue;
            List<ArticleSummary> summaries;
            List<ContainerArticleChildReservationHelper> helpers;
            CalculateContainerHelper(configuration, client, allSummaries, workingDays, containerArticle, out summaries, out helpers);

            foreach (ContainerArticleChildReservationHelper helper in helpers)
            {
                // Summaries are found again by hashcode because CalculateContainerHelper can list
                // the same summary several times. The first entry found is the one that receives
                // the counting window.
                ArticleSummary summary = summaries.FirstOrDefault(s => s.Hashcode == helper.SummaryHashcode);
                if (summary != null)
                {
                    summary.CountKeyDateStart = WorkingDayController.GetStartTime(workingDays);
                    summary.CountKeyDateEnd = WorkingDayController.GetEndTime(workingDays);

                    // The cast to int cuts off the fraction before the subtraction. For example, a
                    // booked amount of 2.7 counts as 2, so 10 not-broken units leave 8 available.
                    helper.Available = summary.CountNotBroken - (int)summary.BookedSummaryAmount;

                    if (helper.ContainerAmountAvailable < resultHelper)
                    {
                        resultHelper = helper.ContainerAmountAvailable;
                    }
                }
            }

            if (resultHelper != decimal.MaxValue)
            {
                // Math.Floor rounds toward negative infinity, so 3.5 becomes 3 and -0.5 becomes
                // -1. The Math.Max on the next step then turns any negative value into 0.
                result = Math.Floor(resultHelper);
            }

            result = Math.Max(0, result);

            return result;
        }

        /// <summary>
        /// Uses the same helpers as CalculateAvailableContainerAmount but fills in each child
        /// summary's BookedSummaryAmount. It returns the smallest ContainerAmountBooked without
        /// rounding and without a floor at zero, and 0 when there are no helpers.
        /// </summary>
        public static decimal CalculateBookedContainerAmount(Configuration configuration, Database client, IEnumerable<ArticleSummary> allSummaries, IEnumerable<WorkingDay> workingDays, ArticleSummary containerSummary)
        {
            decimal result = 0;
            decimal resultHelper = decimal.MaxValue;
            List<ArticleSummary> containerArticleChildSummaries;
            List<ContainerArticleChildReservationHelper> helpers;
            CalculateContainerHelper(configuration, client, allSummaries, workingDays, containerSummary, out containerArticleChildSummaries, out helpers);

            foreach (ContainerArticleChildReservationHelper helper in helpers)
            {
                ArticleSummary summary = containerArticleChildSummaries.FirstOrDefault(s => s.Hashcode == helper.SummaryHashcode);

                if (summary != null)
                {
                    helper.Booked = summary.BookedSummaryAmount;

                    if (helper.ContainerAmountBooked < resultHelper)
                    {
                        resultHelper = helper.ContainerAmountBooked;
                    }
                }
            }

            if (resultHelper != decimal.MaxValue)
            {
                result = resultHelper;
            }

            return result;
        }

        /// <summary>
        /// Same pattern for reservations: each helper's Reserved value is the summary's
        /// ReservedSummaryAmount cut to an int. The smallest ContainerAmountReserved is returned
        /// unchanged, or 0 when there are no helpers.
        /// </summary>
        public static decimal CalculateReservedContainerAmount(Configuration configuration, Database client, IEnumerable<ArticleSummary> allSummaries, IEnumerable<WorkingDay> workingDays, ArticleSummary containerSummary)
        {
            decimal result = 0;
            decimal resultHelper = decimal.MaxValue;
            List<ArticleSummary> containerArticleChildSummaries;
            List<ContainerArticleChildReservationHelper> helpers;
            CalculateContainerHelper(configuration, client, allSummaries, workingDays, containerSummary, out containerArticleChildSummaries, out helpers);

            foreach (ContainerArticleChildReservationHelper helper in helpers)
            {
                ArticleSummary summary = containerArticleChildSummaries.FirstOrDefault(s => s.Hashcode == helper.SummaryHashcode);

                if (summary != null)
                {
                    helper.Reserved = (int)summary.ReservedSummaryAmount;

                    if (helper.ContainerAmountReserved < resultHelper)
                    {
                        resultHelper = helper.ContainerAmountReserved;
                    }
                }
            }

            if (resultHelper != decimal.MaxValue)
            {
                result = resultHelper;
            }

            return result;
        }

        /// <summary>
        /// A type and management type pair is valid only when the type appears in that management
        /// type's list. So Selling and Consumable pass only as mass articles, and Crew, Transport
        /// and Service only as instance articles. Rental and Facilities pass as either, and
        /// Stockless passes only with no management.
        /// </summary>
        public static bool CheckIfArticleManagementTypeIsValid(DataCollection dataCollection, ArticleType articleType, ArticleManagementType managementType)
        {
            // Both values are compared with null as objects, so a missing type or management type
            // always gives false before any list is searched.
            if (articleType == null || managementType == null)
            {
                return false;
            }

            if (managementType == ArticleManagementType.Instance && _instanceManagementTypeArticleTypes.Contains(articleType))
            {
                return true;
            }

            if (managementType == ArticleManagementType.MassArticle && _massManagementTypeArticleTypes.Contains(articleType))
            {
                return true;
            }

            if (managementType == ArticleManagementType.NoManagement && _noManagementTypeArticleTypes.Contains(articleType))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Flattens the container's children and keeps every child whose summary is not a
        /// container, or is an offset container. Each distinct summary gets one helper whose
        /// ContainerAmount adds up the quantities of all its occurrences; for example, the same
        /// summary appearing with 2 and 3 gives 5. The summary is added to articleSummariesToCheck
        /// once per occurrence, so that list can hold duplicates. Finally the reservation values of
        /// those summaries are calculated for the working days.
        /// </summary>
        private static void CalculateContainerHelper(Configuration configuration, Database client, IEnumerable<ArticleSummary> summaries, IEnumerable<WorkingDay> workingDays, ArticleSummary containerSummary, out List<ArticleSummary> articleSummariesToCheck, out List<ContainerArticleChildReservationHelper> helpers)
        {
            articleSummariesToCheck = new List<ArticleSummary>();
            helpers = new List<ContainerArticleChildReservationHelper>();

            List<ContainerArticleChild> flattenedChildren = ContainerArticleChildrenController.GetFlattenedChildren(containerSummary, 1, null);

            foreach (ContainerArticleChild child in flattenedChildren)
            {
                if (child.ChildSummary != null)
                {
                    var childSummary = child.ChildSummary;
                    if (childSummary != null)
                    {
                        // A nested container that is not an offset container adds no helper of its
                        // own. An offset container is counted like a regular article.
                        if (childSummary.ArticleVariation != ArticleVariation.Container || childSummary.IsOffsetContainer)
                        {
                            var helper = helpers.FirstOrDefault(h => h.SummaryHashcode == childSummary.Hashcode);
                            if (helper == null)
                            {
                                helper = new ContainerArticleChildReservationHelper();
                                helper.Available = 0;
                                helper.SummaryHashcode = childSummary.Hashcode;
                                helpers.Add(helper);
                            }

                            // Available starts at 0 and is filled in only by the callers.
                            // ContainerAmount grows here for every flattened occurrence of the
                            // summary.
                            helper.ContainerAmount += child.Quantity;

                            articleSummariesToCheck.Add(childSummary);
                        }
                    }
                }
            }

            DisposalController.CalculateSummaryReservationsMaxValue(configuration, client, articleSummariesToCheck, workingDays, "", 0);
        }

        public static void CalculateArticleOffset(DataCollection dataCollection, ArticleSummary containerChildSummary)
        {
            if (containerChildSummary != null)
            {
                containerChildSummary.OffsetAmount = containerChildSummary.OffsetAmount;

                // The summary is passed to storing only when it is already stored. Unsaved
                // summaries are left untouched.
                if (containerChildSummary.IsStored)
                {
                    StoringProcessor.HandleStorable(containerChildSummary);
                }
            }
        }

        /// <summary>
        /// Adds up, for one article summary, the units tied up in offset containers in a given
        /// warehouse. For each container link that points to a parent article in that warehouse,
        /// the parent's amount is multiplied by the child quantity. A link counts only when the
        /// parent is not archived, its summary is an offset container and the link uses offset. For
        /// example, a parent amount of 4 and a quantity of 2 add 8.
        /// </summary>
        public static decimal CalculateArticleOffsetForWarehouse(DataCollection dataCollection, ArticleSummary containerChildSummary, string warehouseHashcode)
        {
            decimal result = 0;

            if (containerChildSummary != null)
            {
                var containerChildrenForCurrentArticle = ContainerArticleChildrenController.GetParents(dataCollection, containerChildSummary);
                // A null warehouseHashcode matches links whose parent article has no warehouse,
                // because the null-propagated hashcode is then equal to it.
                var containerChildrenForWarehouse = containerChildrenForCurrentArticle.Where(cac => cac.ParentArticle?.Warehouse?.Hashcode == warehouseHashcode);

                foreach (ContainerArticleChild childForWarehouse in containerChildrenForWarehouse.ToList())
                {
                    if (childForWarehouse.ParentArticle != null && !childForWarehouse.ParentArticle.IsArchived && childForWarehouse.ParentSummary.IsOffsetContainer && childForWarehouse.UseOffset)
                    {
                        result += childForWarehouse.ParentSummary.Amount * childForWarehouse.Quantity;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// After a container position's charged amount changes, this sets each direct child
        /// position to the parent amount times the default quantity from the flattened container
        /// definition. The parent amount is cut to an int first, so 2.5 with a default quantity of
        /// 3 gives 6. Children marked MultiplyPriceByBasePositionAmount keep their amount, and
        /// their single price is recalculated instead. Child positions without a matching default
        /// child are left unchanged.
        /// </summary>
        public static void ChangeContainerChildrenAmount(DataCollection dataCollection, Position parent, IEnumerable<Position> positions)
        {
            if (parent != null && parent.ArticleSummary != null && parent.ArticleSummary.ArticleVariation == ArticleVariation.Container)
            {
                int parentAmount = (int)parent.ChargedAmount;

                var children = positions.Where(p => p.ParentPositionHashcode == parent.Hashcode).ToList();
                var flattenedDefaultChildren = ContainerArticleChildrenController.GetFlattenedChildren(parent.ArticleSummary, 1, null);

                foreach (Position child in children)
                {
                    // Default children are matched by child summary hashcode, and the first
                    // flattened match wins if the same summary appears more than once.
                    var defaultChild = flattenedDefaultChildren.FirstOrDefault(fc => fc.ChildSummary.Hashcode == child.ArticleSummary?.Hashcode);
                    if (defaultChild != null)
                    {
                        if (!defaultChild.MultiplyPriceByBasePositionAmount)
                        {
                            child.ChargedAmount = parentAmount * defaultChild.Quantity;
                            child.HasChanged = true;

                            if (child.ArticleSummary.ArticleVariation == ArticleVariation.Container)
                            {
                                // Nested containers pass the new amount on down through their own
                                // child positions.
                                IncreaseContainerChildPositionRecursive(dataCollection, positions, child);
                            }

                            // A child that is the source of any article reference also updates its
                            // reference positions. ChangeArticleReferenceChildrenAmount calls back
                            // into this method, so amounts spread through any mix of containers
                            // and references.
                            if (dataCollection.ArticleReferences.Count(ar => ar.SourceArticleSummaryHashcode == child.ArticleSummary.Hashcode) > 0)
                            {
                                ChangeArticleReferenceChildrenAmount(dataCollection, positions, child);
                            }
                        }
                        else
                        {
                            ChangeChildPriceForMultiplyPriceByBasePositionAmountPosition(dataCollection, parent, child);
                            child.HasChanged = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For a child whose price follows the base position amount, SinglePrice becomes a unit
        /// price times the parent container's charged amount. The unit price is the default child's
        /// SinglePriceOverwritten. If that is null, the price for the child's price group is looked
        /// up instead. If the parent has no matching default child, the value stays at its starting
        /// 0, so no lookup happens and SinglePrice ends as 0.
        /// </summary>
        public static void ChangeChildPriceForMultiplyPriceByBasePositionAmountPosition(DataCollection dataCollection, Position parentContainer, Position child)
        {
            if (child.ArticleSummary != null && child.MultiplyPriceByBasePositionAmount)
            {
                decimal? overrwittenSinglePrice = 0;

                if (parentContainer.ArticleSummary != null && parentContainer.ArticleSummary.ContainerArticleChildren != null)
                {
                    var defaultChild = parentContainer.ArticleSummary.ContainerArticleChildren.FirstOrDefault(c => c.ChildSummary?.Hashcode == child.ArticleSummary.Hashcode);
                    if (defaultChild != null)
                    {
                        overrwittenSinglePrice = defaultChild.SinglePriceOverwritten;
                    }
                }

                if (overrwittenSinglePrice == null)
                {
                    bool originalIsDiscountable;
                    bool originalIsSkonto;
                    decimal originalDiscount;

                    overrwittenSinglePrice = ArticleController.GetPriceForPriceGroup(
                    dataCollection.Configuration,
                    child.ArticleSummary,
                    child.PriceGroup,
                    child.CalculationBase,
                    child.PricePresentation,
                    child.Tax,
                    null,
                    dataCollection.GetCustomerPerson(child.Process?.CustomerHashcode),
                    child.Process?.Client,
                    child.ChargedAmount,
                    out originalIsDiscountable,
                    out originalIsSkonto,
                    out originalDiscount
                    );
                }

                if (overrwittenSinglePrice == null)
                {
                    child.SinglePrice = 0;
                }
                else
                {
                    // For example, an overwritten unit price of 12.50 and a parent charged amount
                    // of 4 give a SinglePrice of 50.
                    child.SinglePrice = (decimal)overrwittenSinglePrice * parentContainer.ChargedAmount;
                }
            }
        }

        /// <summary>
        /// Sets every position that references the source position to the reference's default
        /// amount times the source's charged amount, rounded up. For example, a default amount of
        /// 0.5 and a source amount of 3 give 1.5, which becomes 2. A reference position whose
        /// summary pair has no ArticleReference entry is skipped.
        /// </summary>
        public static void ChangeArticleReferenceChildrenAmount(DataCollection dataCollection, IEnumerable<Position> positions, Position sourcePosition)
        {
            var refArticlePositions = positions.Where(p => p.ReferenceParentPositionHashcode == sourcePosition.Hashcode).ToList();
            foreach (Position refArticlePosition in refArticlePositions)
            {
                ArticleReference childRelation = dataCollection.ArticleReferences.FirstOrDefault(r => r.SourceArticleSummaryHashcode == sourcePosition.ArticleSummary.Hashcode && r.TargetArticleSummaryHashcode == refArticlePosition.ArticleSummary?.Hashcode);
                if (childRelation != null)
                {
                    refArticlePosition.ChargedAmount = Math.Ceiling(childRelation.DefaultAmount * sourcePosition.ChargedAmount);
                    refArticlePosition.HasChanged = true;

                    // A target that is itself the source of further references passes its amount
                    // on to them. It then passes it to its own container children, in case it is a
                    // container.
                    if (dataCollection.ArticleReferences.Count(ar => ar.SourceArticleSummaryHashcode == refArticlePosition.ArticleSummary?.Hashcode) > 0)
                    {
                        ChangeArticleReferenceChildrenAmount(dataCollection, positions, refArticlePosition);
                    }

                    ChangeContainerChildrenAmount(dataCollection, refArticlePosition, positions);
                }
            }
        }

        /// <summary>
        /// Copies the source's charged amount unchanged onto each alternative position of it.
        /// Nothing further is updated from here.
        /// </summary>
        public static void ChangeArticleAlternativeChildrenAmount(DataCollection dataCollection, IEnumerable<Position> positions, Position sourcePosition)
        {
            var alternativePositions = positions.Where(p => p.AlternativeParentPositionHashcode == sourcePosition.Hashcode).ToList();
            foreach (Position alternativePosition in alternativePositions)
            {
                alternativePosition.ChargedAmount = sourcePosition.ChargedAmount;
            }
        }

        /// <summary>
        /// Scales the child positions of a container position by the source's charged amount. It
        /// walks down nested containers and also updates article references. Default quantities
        /// come from the summary's direct ContainerArticleChildren, not from the flattened list.
        /// For example, a source amount of 3 and a default quantity of 2 give 6.
        /// </summary>
        public static void IncreaseContainerChildPositionRecursive(DataCollection dataCollection, IEnumerable<Position> positions, Position sourcePosition)
        {
            var defaultChildren = sourcePosition.ArticleSummary.ContainerArticleChildren;

            var children = positions.Where(p => p.ParentPositionHashcode == sourcePosition.Hashcode);
            foreach (Position containerChildPosition in children)
            {
                // When no default child matches, the factor is the child position's own current
                // amount. A child at 4 under a source at 3 therefore becomes 12.
                decimal defaultChildFactor = containerChildPosition.ChargedAmount;
                var defaultChild = defaultChildren.FirstOrDefault(dc => dc.ChildSummary?.Hashcode == containerChildPosition.ArticleSummary?.Hashcode);

                if (defaultChild != null)
                {
                    defaultChildFactor = defaultChild.Quantity;
                }

                // Positions priced by the base position amount keep their quantity and have their
                // single price recalculated against the source. They are still marked changed and
                // still passed on to references and nested containers below.
                if (!containerChildPosition.MultiplyPriceByBasePositionAmount)
                {
                    containerChildPosition.ChargedAmount = sourcePosition.ChargedAmount * defaultChildFactor;
                }
                else
                {
                    ChangeChildPriceForMultiplyPriceByBasePositionAmountPosition(dataCollection, sourcePosition, containerChildPosition);
                }

                containerChildPosition.HasChanged = true;

                if (dataCollection.ArticleReferences.Count(ar => ar.SourceArticleSummaryHashcode == containerChildPosition.ArticleSummary?.Hashcode) > 0)
                {
                    ChangeArticleReferenceChildrenAmount(dataCollection, positions, containerChildPosition);
                }

                if (containerChildPosition.ArticleSummary.ArticleVariation == ArticleVariation.Container)
                {
                    IncreaseContainerChildPositionRecursive(dataCollection, positions, containerChildPosition);
                }
            }
        }

        /// <summary>
        /// Reads rows from the given command into coming-quantity helpers. Rows are keyed on
        /// process, position and summary hashcode, including helpers already in the list before the
        /// call. A repeated key only adds its DeliveredAmount, and the ChargedAmount of the first
        /// row is kept. For example, two rows with delivered 2 and 3 merge into one helper with 5.
        /// </summary>
        public static void ReadAddUniqueComingQuantityHelpers(List<ComingQuantityHelper> helpers, IDbCommand command)
        {
            using (IDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    ComingQuantityHelper helper = new ComingQuantityHelper();
                    helper.SummaryHashcode = reader.ToString("SummaryHashcode");
                    helper.ChargedAmount = reader.ToDecimal("ChargedAmount");
                    helper.DeliveredAmount = reader.ToDecimal("DeliveredAmount");
                    helper.PositionHashcode = reader.ToString("PositionHashcode");
                    helper.ProcessHashcode = reader.ToString("ProcessHashcode");

                    ComingQuantityHelper existingHelper = helpers.FirstOrDefault(
                         h => h.ProcessHashcode == helper.ProcessHashcode
                         && h.PositionHashcode == helper.PositionHashcode
                         && h.SummaryHashcode == helper.SummaryHashcode);

                    if (existingHelper != null)
                    {
                        existingHelper.DeliveredAmount += helper.DeliveredAmount;
                    }
                    else
                    {
                        helpers.Add(helper);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one row per working day showing how a summary's units are used. The row holds the
        /// peak booked and reserved amounts, the total, available, broken and external counts, and
        /// one slot per unit each process needs. amountData is shared across days and calls by
        /// reference and only grows, so every row gets at least as many slots as the largest
        /// earlier demand.
        /// </summary>
        public static List<ArticleSummaryEmploymentDataRow> CalculateArticleSummaryEmployment(DataCollection dataCollection, ArticleSummary summary, ref decimal amountData, List<WorkingDay> workingDays, string revisionBaseName, int revision)
        {
            List<ArticleSummaryEmploymentDataRow> resultRows = new List<ArticleSummaryEmploymentDataRow>();

            foreach (WorkingDay workingDay in workingDays)
            {
                ArticleSummaryEmploymentDataRow row = new ArticleSummaryEmploymentDataRow();
                row.Date = workingDay.Date;

                string artHashcode = summary.Hashcode;
                List<ProcessEmploymentHelper> processReservations = DisposalController.GetProcessEmployment(dataCollection, artHashcode, workingDay.Date, revisionBaseName, revision);

                decimal spReserved = 0;
                decimal spBooked = 0;

                // This must run before the counting dates are set below. It moves the summary's
                // counting dates to each reservation boundary date and leaves them at the last
                // one.
                CalculateRegularEmploymentData(dataCollection, workingDay, summary, revisionBaseName, revision, ref spReserved, ref spBooked);

                // Processes are ordered by the numeric value of their variation, highest first, so
                // their slots come before those of lower variations in the row.
                processReservations = processReservations.OrderByDescending(r => r.ProcessVariation.NumericValue).ToList();
                summary.CountKeyDateStart = workingDay.EndDate;
                summary.CountKeyDateEnd = workingDay.Date;

                // Booked and reserved are the peak values found inside the day. Available is the
                // not-broken count minus that booked peak.
                row.AmountBooked = spBooked;
                row.AmountReserved = spReserved;
                row.AmountTotal = summary.CountNotBroken;
                row.AmountAvailable = summary.CountNotBroken - spBooked;
                row.AmountBroken = summary.CountBroken;
                row.AmountExternal = summary.CountTemporary;

                Dictionary<int, ProcessEmploymentIsOddHelper> helperDict = new Dictionary<int, ProcessEmploymentIsOddHelper>();

                int helperCounter = 0;
                bool currentIsOdd = false;
                foreach (ProcessEmploymentHelper process in processReservations)
                {
                    {
                        // One slot is added per unit of the process amount. helperCounter gives
                        // consecutive keys, so slot i of the row later reads key i, and the slots
                        // of one process sit next to each other.
                        for (int i = 0; i < process.Amount; i++)
                        {
                            helperDict.Add(helperCounter, new ProcessEmploymentIsOddHelper
                            {
                                Hashcode = process.Hashcode,
                                Positions = process.Positions,
                                IsOdd = currentIsOdd,
                                SumTotal = process.Amount,
                                SumDisposed = process.SumDisposed,
                                SumExternal = process.SumExternal
                            });

                            helperCounter++;
                        }
                    }

                    // IsOdd changes once per process, not once per slot, so neighbouring processes
                    // are shown in alternating groups.
                    currentIsOdd = !currentIsOdd;
                }

                decimal currentAmount = processReservations.Sum(r => r.Amount) + 10;

                if (currentAmount > 0)
                {
                    // The slot count never shrinks. A day with less demand still gets as many
                    // slots as the largest earlier day, and the later slots stay empty.
                    if (currentAmount > amountData)
                    {
                        amountData = currentAmount;
                    }
                }

                for (int i = 0; i < amountData; i++)
                {
                    ArticleSummaryEmploymentData data = new ArticleSummaryEmploymentData();

                    // Slots beyond the collected process units stay as empty data entries. A slot
                    // whose process cannot be found in the collection also stays empty.
                    if (helperDict.Count > i)
                    {
                        Process process = dataCollection.Processes[helperDict[i].Hashcode];
                        if (process != null)
                        {
                            data.Process = process;
                            data.Positions = helperDict[i].Positions;
                            data.IsBooked = process.ProcessVariation == ProcessVariation.Confirmation;
                            data.IsReserved = process.ProcessVariation == ProcessVariation.Offer;
                            data.IsOdd = helperDict[i].IsOdd;

                            decimal sumTotal = helperDict[i].SumTotal;
                            decimal excluded = helperDict[i].SumExternal;
                            decimal lost = helperDict[i].SumDisposed;

                            // The counts cover only slots of the same process already added to
                            // this row. So the first SumExternal slots of a process are marked
                            // ordered-in and the next SumDisposed slots reserved-in. For example,
                            // 5 units with external 2 and disposed 1 give slots 1–2 ordered, slot
                            // 3 reserved, and slots 4–5 unmarked.
                            int orderedIn = row.Data.Count(d => d.Process == process && d.IsOrderedInPosition == true);
                            int reservedIn = row.Data.Count(d => d.Process == process && d.IsReservedInPosition == true);

                            if (orderedIn < excluded)
                            {
                                data.IsOrderedInPosition = true;
                            }
                            else if (reservedIn < lost)
                            {
                                data.IsReservedInPosition = true;
                            }
                        }
                    }

                    // Exactly one slot is marked, the one whose index equals the not-broken count.
                    // With 8 units that is the ninth slot, index 8, and no slot is marked when
                    // amountData is 8 or less.
                    data.IsFirstUnused = i == summary.CountNotBroken;

                    row.Data.Add(data);
                }

                resultRows.Add(row);
            }
            return resultRows;
        }

        /// <summary>
        /// Finds the highest booked (confirmation) and reserved (offer) amount that is in use on
        /// any single date of the working day. The reservations for this summary that overlap the
        /// day are summed at the day's start and end and at every reservation's first and last day.
        /// The sum covering a date can only rise on some reservation's first day, so these dates
        /// are enough to find the peak. For example, 2 units on days 1–3 and 3 units on days 3–5
        /// give 5 on day 3. The ref values are only ever raised, so callers start them at 0.
        /// </summary>
        private static void CalculateRegularEmploymentData(DataCollection dataCollection, WorkingDay workingDay, ArticleSummary summary, string revisionBaseName, int revision, ref decimal reserved, ref decimal booked)
        {
            Dictionary<ArticleSummary, List<WorkingDay>> summariesWithDay = new Dictionary<ArticleSummary, List<WorkingDay>>();
            summariesWithDay.Add(summary, new List<WorkingDay> { workingDay });

            // The reservation calculation runs once, but the Where filter is not materialised and
            // is evaluated again each time searchResults is enumerated.
            IEnumerable<SearchResult> searchResults = DisposalController.CalculateSummaryReservations(dataCollection.Configuration, dataCollection.Client,
                 summariesWithDay, revisionBaseName, revision)
                .Where(r => r.SummaryHashcode == summary.Hashcode && WorkingDayController.DateRangeOverlap(workingDay.Date, workingDay.EndDate, r.FirstWorkingDay, r.LastWorkingDay));

            List<DateTime> specialDates = new List<DateTime> { workingDay.Date, workingDay.EndDate };
            specialDates.AddRange(searchResults.Select(r => r.FirstWorkingDay));
            specialDates.AddRange(searchResults.Select(r => r.LastWorkingDay));

            foreach (DateTime specialDate in specialDates)
            {
                summary.CountKeyDateStart = specialDate;
                summary.CountKeyDateEnd = specialDate;

                decimal bookedForSpecialDate = searchResults.Where(r => r.ProcessVariation == ProcessVariation.Confirmation && r.FirstWorkingDay <= specialDate && r.LastWorkingDay >= specialDate).Sum(r => r.ChargedAmount);

                if (bookedForSpecialDate > booked)
                {
                    booked = bookedForSpecialDate;
                }

                decimal reservedForSpecialDate = searchResults.Where(r => r.ProcessVariation == ProcessVariation.Offer && r.FirstWorkingDay <= specialDate && r.LastWorkingDay >= specialDate).Sum(r => r.ChargedAmount);

                if (reservedForSpecialDate > reserved)
                {
                    reserved = reservedForSpecialDate;
                }
            }
        }

        /// <summary>
        /// Queries every warehouse article whose current stock is above its maximum or below its
        /// reorder or minimum level. The current stock is the sum of the article's non-deleted
        /// storage-place amounts in that warehouse. Rows are resolved to loaded summary and
        /// warehouse objects, and rows where either cannot be found are dropped. The list is sorted
        /// by summary, then by current level descending, then by maximum level.
        /// </summary>
        public static List<OrderProposal> GetOrderProposals(DataCollection dataCollection, List<ArticleSummary> selectedArticles)
        {
            List<OrderProposal> orderProposals = new List<OrderProposal>();

            Dictionary<string, Warehouse> warehouseDictionary = dataCollection.Warehouse.ToDictionary(w => w.Hashcode, w => w);

            StringBuilder commandStringBuilder = new StringBuilder();

            // COALESCE turns a warehouse without storage rows into a level of 0. With minimum 5,
            // reorder 10 and maximum 50, a level of 8 is proposed because it is below the reorder
            // level, and a level of 30 is not.
            commandStringBuilder.AppendLine(
                        @"SELECT * FROM ( SELECT 
                                                             a.Hashcode as SummaryHashcode, 
                                                             a.Name as Article, wa.WarehouseHashcode, 
                                                             w.Name as WarehouseStoragePlace, 
                                                             COALESCE ( ( SELECT 
                                                                          SUM(Amount) 
                                                                          FROM warehousestorageplacearticles tempWspa 
                                                                            LEFT JOIN warehousestorageplace tempWsp 
                                                                            ON tempWspa.WarehouseStoragePlaceHashcode = tempWsp.Hashcode 
                                                                          WHERE tempWspa.ArticleHashcode = a.Hashcode 
                                                                          AND tempWsp.WarehouseHashcode = w.Hashcode
                                                                          AND tempWspa.Deleted = 0
                                                                          AND tempWsp.Deleted = 0
                                                             ) ,0) as CurrentLevel,
                                                             wa.MinimumStockLevel as MinimumStockLevel, 
                                                             wa.ReorderLevel as ReorderLevel, 
                                                             wa.MaximumStockLevel as MaximumStockLevel

                                                             FROM warehousearticles wa 
                                                                LEFT JOIN articlesummaries a 
                                                                ON a.Hashcode=wa.articleHashcode

                                                                LEFT JOIN warehouse w 
                                                                ON wa.WarehouseHashcode=w.Hashcode

                                                             WHERE
                                                             a.IsDeleted = 0 
                                                             AND wa.Deleted = 0 
                                                             AND w.Deleted = 0
                                                           ) temptable 
                                             WHERE
                                             ( CurrentLevel > MaximumStockLevel OR CurrentLevel < ReorderLevel OR CurrentLevel < MinimumStockLevel )");

            List<string> selectedHashcodes = new List<string>();

            // When summaries are selected, an IN filter on the outer SummaryHashcode column is
            // added with one numbered parameter per hashcode. The callback adds the values under
            // the same index, so @summaryHashcode0 carries the first selected hashcode. A null or
            // empty selection applies no filter.
            if (selectedArticles != null && selectedArticles.Count > 0)
            {
                selectedHashcodes = selectedArticles.Select(art => art.Hashcode).ToList();
                commandStringBuilder.Append(" AND SummaryHashcode IN(");
                commandStringBuilder.Append(string.Join(",", selectedHashcodes.Select((hashcode, index) => "@summaryHashcode" + index)));
                commandStringBuilder.AppendLine(")");
            }

            dataCollection.Client.QueueDbCommand(commandStringBuilder.ToString(), command =>
               {
                   for (int i = 0; i < selectedHashcodes.Count; i++)
                   {
                       command.Parameters.Add(dataCollection.Client.CreateParameter("@summaryHashcode" + i, selectedHashcodes[i]));
                   }

                   using (IDataReader reader = command.ExecuteReader())
                   {
                       while (reader.Read())
                       {
                           OrderProposal orderProposal = new OrderProposal();

                           OrderProposal.DefinitionReadDataReader(dataCollection.Configuration, dataCollection.Client, orderProposal, reader);

                           orderProposal.Summary = dataCollection.ArticleSummaries[orderProposal.SummaryHashcode];
                           // GetValueOrDefault gives null for a warehouse hashcode that is not
                           // loaded, and the check below then drops that row.
                           orderProposal.Warehouse = warehouseDictionary.GetValueOrDefault(orderProposal.WarehouseHashcode);

                           if (orderProposal.Summary != null && orderProposal.Warehouse != null)
                           {
                               orderProposals.Add(orderProposal);
                           }
                       }
                   }
               });

            orderProposals = orderProposals.
                OrderBy(op => op.Summary).
                ThenByDescending(op => op.CurrentLevel).
                ThenBy(op => op.MaximumStockLevel).
                ToList();

            return orderProposals;
        }

        /// <summary>
        /// In-memory version of the stock-level check for a single summary. For each warehouse
        /// article, it sums the summary's storage rows whose place belongs to that same warehouse
        /// object and uses the same outside-the-thresholds test. A warehouse article without a
        /// warehouse sums to 0, so it is proposed whenever its minimum or reorder level is above 0.
        /// </summary>
        public static List<OrderProposal> GetOrderProposals(ArticleSummary summary)
        {
            List<OrderProposal> resultOrderProposals = new List<OrderProposal>();

            foreach (WarehouseArticle wa in summary.WarehouseArticles)
            {
                decimal amount = summary.WarehouseStoragePlaces.Where(wspa => wspa.WarehouseStoragePlace != null && wa.Warehouse != null && wspa.WarehouseStoragePlace.Warehouse == wa.Warehouse).Sum(wspa => wspa.Amount);

                if (amount < wa.MinimumStockLevel || amount < wa.ReorderLevel || amount > wa.MaximumStockLevel)
                {
                    OrderProposal orderProposal = new OrderProposal();

                    orderProposal.Summary = summary;
                    orderProposal.SummaryHashcode = summary.Hashcode;
                    orderProposal.Warehouse = wa.Warehouse;
                    orderProposal.MinimumStockLevel = wa.MinimumStockLevel;
                    orderProposal.MaximumStockLevel = wa.MaximumStockLevel;
                    orderProposal.ReorderLevel = wa.ReorderLevel;
                    orderProposal.CurrentLevel = amount;

                    resultOrderProposals.Add(orderProposal);
                }
            }

            return resultOrderProposals;
        }

        /// <summary>
        /// Picks one supply per summary: the one with the lowest Position, and on a tie the lowest
        /// normalised calculated price. Summaries without supplies add nothing. The picks are
        /// wrapped as selection helpers.
        /// </summary>
        public static List<SelectionHelper<Supply, Position>> SelectDefaultSupplies(DataCollection dataCollection, List<ArticleSummary> summaries)
        {
            List<Supply> defaultSupplies = new List<Supply>();

            foreach (ArticleSummary summary in summaries)
            {
                if (summary.Supplies != null && summary.Supplies.Count > 0)
                {
                    defaultSupplies.Add(summary.Supplies.OrderBy(s => s.Position).ThenBy(s => s.CalculatedPriceNormalized).First());
                }
            }

            return defaultSupplies.CreateSelectableObjectList<Supply, Position>();
        }

        /// <summary>
        /// Sets each supply's quantity to the gap between the maximum stock level and the current
        /// level of the first selected proposal for the same summary. The quantity is then raised
        /// to at least 0, so a maximum of 50 with a current level of 62 gives 0 instead of -12.
        /// Supplies without a summary hashcode are skipped. Supplies without a matching proposal
        /// keep their quantity, raised to at least 0.
        /// </summary>
        public static void SetChargedAmountForSupplies(List<SelectionHelper<Supply, Position>> supplyHelpers, List<OrderProposal> selectedProposals)
        {
            foreach (SelectionHelper<Supply> supplyHelper in supplyHelpers)
            {
                if (!string.IsNullOrEmpty(supplyHelper.Content.ArticleSummaryHashcode))
                {
                    OrderProposal correspondingOrderProposal = selectedProposals.FirstOrDefault(p => p.Summary != null && p.Summary.Hashcode == supplyHelper.Content.ArticleSummaryHashcode);
                    if (correspondingOrderProposal != null)
                    {
                        supplyHelper.SelectedQuantity = correspondingOrderProposal.MaximumStockLevel - correspondingOrderProposal.CurrentLevel;
                    }

                    supplyHelper.SelectedQuantity = Math.Max(0, supplyHelper.SelectedQuantity);
                }
            }
        }

        /// <summary>
        /// Writes the quantity changes of a mass article: always the status helper, the history
        /// entry where the settings ask for object change histories or the caller forces it.
        /// </summary>
        public static void ArticleWriteQuantityChanges(DataCollection dataCollection, ArticleSummary article, bool forceWrite = false)
        {
            ArticleWriteQuantityChanges(dataCollection, article, true, forceWrite || dataCollection.IxriNoSettings.WriteObjectChangesHistory);
        }

        /// <summary>
        /// Applies only to mass articles. It loads the stock rows stored for the article and
        /// compares them with the rows in memory, storage place by storage place. For each place it
        /// sums the stored and the in-memory amounts, and only a place whose sums differ writes a
        /// status helper and/or a history entry. A place found only in memory counts as 0 before,
        /// and one found only in the database counts as 0 after. For example, 10 stored and 7 in
        /// memory at one place gives before 10 and after 7.
        /// </summary>
        public static void ArticleWriteQuantityChanges(DataCollection dataCollection, ArticleSummary article, bool writeStatusHelper, bool writeHistory)
        {
            if (article.ManagementType != ArticleManagementType.MassArticle)
            {
                return;
            }

            List<WarehouseStoragePlaceArticle> initialAmounts = WarehouseStoragePlaceArticle.LoadWarehouseStoragePlaceArticlesForArticle(dataCollection.Configuration, dataCollection.Client, article);

            List<string> warehouseStoragePlaceHashcodes = new List<string>();
            warehouseStoragePlaceHashcodes.AddRange(initialAmounts.Select(wspa => wspa.WarehouseStoragePlaceHashcode));
            warehouseStoragePlaceHashcodes.AddRange(article.WarehouseStoragePlaces.Select(wspa => wspa.WarehouseStoragePlaceHashcode));

            foreach (string warehouseStoragePlaceHashcode in warehouseStoragePlaceHashcodes.Distinct().ToList())
            {
                decimal beforeAmount = initialAmounts.Where(wspa => wspa.WarehouseStoragePlaceHashcode == warehouseStoragePlaceHashcode).Sum(wspa => wspa.Amount);
                decimal afterAmount = article.WarehouseStoragePlaces.Where(wspa => wspa.WarehouseStoragePlaceHashcode == warehouseStoragePlaceHashcode).Sum(wspa => wspa.Amount);

                if (beforeAmount != afterAmount)
                {
                    if (writeStatusHelper)
                    {
                        WriteQuantityChangesStatusHelper(dataCollection, article, warehouseStoragePlaceHashcode, beforeAmount, afterAmount);
                    }
                    if (writeHistory)
                    {
                        WriteQuantityChangesHistory(dataCollection, article, warehouseStoragePlaceHashcode, beforeAmount, afterAmount);
                    }
                }
            }
        }

        /// <summary>
        /// Stores a new, unsaved delivery status helper for one place. Its delivered quantity is
        /// the before amount minus the after amount, so removing 3 units records +3 and adding
        /// units records a negative value. The comment is a translated text followed by the current
        /// user's name in brackets.
        /// </summary>
        private static void WriteQuantityChangesStatusHelper(DataCollection dataCollection, ArticleSummary summary, string warehouseStoragePlaceHashcode, decimal amountBefore, decimal amountAfter)
        {
            StoringProcessor.HandleStorable(
                new ArticleDeliveryStatusHelper()
                {
                    Summary = summary,
                    SummaryHashcode = summary.Hashcode,
                    WarehouseStoragePlaceHashcode = warehouseStoragePlaceHashcode,
                    BilledQuantity = 0,
                    DeliveredQuantity = amountBefore - amountAfter,
                    Comment = string.Format("{0} ({1})", dataCollection.Configuration.TranslationCollection.GetTranslation("ArticleDeliveryStatusHelperCommentManualChanges"), dataCollection.CurrentUser.Username),
                    IsStored = false,
                    IsLoaded = true,
                    HasChanged = true,
                    CreatedByHashcode = dataCollection.CurrentUser.Hashcode
                });
        }

        private static void WriteQuantityChangesHistory(DataCollection dataCollection, ArticleSummary article, string warehouseStoragePlaceHashcode, decimal amountBefore, decimal amountAfter)
        {
            var warehouseStoragePlace = dataCollection.GetWarehouseStoragePlace(warehouseStoragePlaceHashcode);
            var history = HistoryHandlerController.PrepareHistoryEdited(dataCollection, HistoryParticipatorType.Article, article);
            // The history name is filled from a translated format string with four values: the
            // source name, the storage place text (empty when the place is unknown), the before
            // amount and the after amount.
            history.Source.OverrideName = string.Format(dataCollection.Configuration.TranslationCollection.GetTranslation("HistoryEditQuantity"), history.Source.Name, (warehouseStoragePlace != null) ? warehouseStoragePlace.ToString() : string.Empty, amountBefore, amountAfter);
            history.PersonUser = dataCollection.CurrentUser;
            history.IsStored = false;
            history.IsLoaded = true;
            history.HasChanged = true;
            history.CreatedByHashcode = dataCollection.CurrentUser.Hashcode;

            StoringProcessor.HandleStorable(history);
        }

        /// <summary>
        /// Fills in the position of an instance that has a position hashcode but no loaded
        /// Position. The process hashcode is looked up by position hashcode. The process is loaded
        /// into the collection if it is missing, and its positions are loaded if needed. The
        /// position is then taken from the process by hashcode. If any step finds nothing, Position
        /// stays null.
        /// </summary>
        public static void AugmentPositionForArticle(DataCollection dataCollection, ArticleInstance article)
        {
            if (!string.IsNullOrEmpty(article.PositionHashcode) && article.Position == null)
            {
                var processHashcode = ArticleController.GetProcessHashcodeForPositionHashcode(dataCollection, article.PositionHashcode);
                if (!string.IsNullOrEmpty(processHashcode))
                {
                    var process = dataCollection.GetProcess(processHashcode);
                    if (process == null)
                    {
                        // The hashcode is placed inside a quoted filter string, with each single
                        // quote doubled first so the text stays inside the literal.
                        dataCollection.AppendProcesses($" `Hashcode`='{processHashcode.Replace("'", "''")}' AND `Deleted`='0'", null, null);
                        process = dataCollection.GetProcess(processHashcode);
                    }

                    if (process != null)
                    {
                        if (!process.PositionsLoaded)
                        {
                            process.Load(false, true, false, false, false, false, false, false, false, false, false);
                        }

                        article.Position = process.Positions[article.PositionHashcode];
                    }
                }
            }
        }

        /// <summary>
        /// Returns the Hashcode of the last row the stored procedure yields, or an empty string
        /// when there is no row or no position hashcode. An empty result makes the caller stop.
        /// </summary>
        private static string GetProcessHashcodeForPositionHashcode(DataCollection dataCollection, string positionHashcode)
        {
            string result = string.Empty;

            if (!string.IsNullOrEmpty(positionHashcode))
            {
                dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_PROCESS_GET_HASHCODE_BY_POSITION_HASHCODE",
                    command =>
                    {
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@positionHashcode", positionHashcode));

                        using (IDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                result = reader.ToString("Hashcode");
                            }
                        }
                    });
            }

            return result;
        }

        /// <summary>
        /// Splits the supplies into two groups. Sales supplies whose position has its own working
        /// days that differ from its process's working days go into differentWorkingDaySupplies.
        /// All others are returned: purchases, supplies whose position has no own days, and those
        /// with identical days. The ref list must already exist, since entries are added to it.
        /// </summary>
        public static List<SelectionHelper<Supply, Position>> GetSuppliesFromSelectionHelpers(List<SelectionHelper<Supply, Position>> supplyHelpers, ref List<SelectionHelper<Supply, Position>> differentWorkingDaySupplies)
        {
            var result = new List<SelectionHelper<Supply, Position>>();
            foreach (SelectionHelper<Supply, Position> supply in supplyHelpers)
            {
                if (!supply.Content.IsPurchase)
                {
                    if (supply.Content2.WorkingDays?.Count > 0)
                    {
                        if (!WorkingDayController.WorkingDaysListIdentical(supply.Content2.Process.WorkingDays, supply.Content2.WorkingDays))
                        {
                            differentWorkingDaySupplies.Add(supply);
                            continue;
                        }
                    }
                }
                result.Add(supply);
            }
            return result;
        }

        /// <summary>
        /// Returns the Income value of the last row the stored procedure yields for this instance,
        /// or 0 when it yields no rows.
        /// </summary>
        public static decimal GetInstanceIncomeForRentalArticle(DataCollection dataCollection, ArticleInstance currentArticle)
        {
            decimal income = 0;

            dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_ARTICLE_GET_INSTANCE_INCOME",
                 command =>
                 {
                     command.Parameters.Add(dataCollection.Client.CreateParameter("@articleHashcode", currentArticle.Hashcode));

                     using (IDataReader reader = command.ExecuteReader())
                     {
                         while (reader.Read())
                         {
                             income = reader.ToDecimal("Income");
                         }
                     }
                 });

            return income;
        }

        /// <summary>
        /// Same pattern as the income lookup: the ServiceCost value of the last row, or 0 when
        /// there are no rows.
        /// </summary>
        public static decimal GetServiceCostForRentalArticle(DataCollection dataCollection, ArticleInstance currentArticle)
        {
            decimal serviceCost = 0;

            dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_ARTICLE_GET_INSTANCE_SERVICECOST",
                 command =>
                 {
                     command.Parameters.Add(dataCollection.Client.CreateParameter("@articleHashcode", currentArticle.Hashcode));

                     using (IDataReader reader = command.ExecuteReader())
                     {
                         while (reader.Read())
                         {
                             serviceCost = reader.ToDecimal("ServiceCost");
                         }
                     }
                 });

            return serviceCost;
        }

        /// <summary>
        /// Recalculates the average buying price from receipt notes and the average selling price
        /// from invoices, stores their difference as revenue, and passes the summary to storing.
        /// For example, 40 buying and 65 selling give a revenue of 25.
        /// </summary>
        public static void UpdatePriceInfo(DataCollection dataCollection, ArticleSummary summary)
        {
            summary.AverageBuyingPrice = GetPriceInfo(dataCollection.Client, dataCollection.Configuration, summary, ProcessVariation.ReceiptNote);
            summary.AverageSellingPrice = GetPriceInfo(dataCollection.Client, dataCollection.Configuration, summary, ProcessVariation.Invoice);
            summary.AverageRevenue = summary.AverageSellingPrice - summary.AverageBuyingPrice;
            summary.HasChanged = true;
            StoringProcessor.HandleStorable(summary);
        }

        /// <summary>
        /// Reads price and amount rows for the summary and process variation and divides the sum of
        /// the prices by the sum of the amounts. For example, rows with price 10 and amount 2 and
        /// with price 12 and amount 3 give (10 + 12) / (2 + 3) = 4.4. With no rows, or amounts
        /// summing to 0 or less, it returns 0. Errors are logged and rethrown.
        /// </summary>
        public static decimal GetPriceInfo(Database _client, Configuration configuration, ArticleSummary summary, ProcessVariation processVariation)
        {
            decimal result = 0;
            List<Tuple<int, decimal>> priceList = new List<Tuple<int, decimal>>();

            try
            {
                _client.QueueDbStoredProcCommand("PUBLIC_SERIAL_PRICE_INFO_ARTICLE",
                     command =>
                     {
                         command.Parameters.Add(_client.CreateParameter("@summaryHashcode", summary.Hashcode));
                         command.Parameters.Add(_client.CreateParameter("@processVariation", processVariation.NumericValue));

                         using (IDataReader reader = command.ExecuteReader())
                         {
                             while (reader.Read())
                             {
                                 decimal price = reader.ToDecimal("Price");
                                 int amount = reader.ToInt32("Amount");
                                 priceList.Add(new Tuple<int, decimal>(amount, price));
                             }
                         }
                     });
            }
            catch (Exception ex)
            {
                ex.Log();

                throw;
            }

            decimal output = priceList.Sum(t => t.Item1);
            if (output > 0)
            {
                result = priceList.Sum(t => t.Item2) / output;
            }
            return result;
        }

        /// <summary>
        /// Returns the general discountable flag for price groups 1 to 5. Any other price group,
        /// including null, gives false.
        /// </summary>
        public static bool IsDiscountable(ArticleSummary summary, PriceGroup priceGroup)
        {
            bool result = false;
            if (priceGroup == PriceGroup.PriceGroup1)
            {
                result = summary.Price1GeneralIsDiscountable;
            }
            else if (priceGroup == PriceGroup.PriceGroup2)
            {
                result = summary.Price2GeneralIsDiscountable;
            }
            else if (priceGroup == PriceGroup.PriceGroup3)
            {
                result = summary.Price3GeneralIsDiscountable;
            }
            else if (priceGroup == PriceGroup.PriceGroup4)
            {
                result = summary.Price4GeneralIsDiscountable;
            }
            else if (priceGroup == PriceGroup.PriceGroup5)
            {
                result = summary.Price5GeneralIsDiscountable;

            }
            return result;
        }

        /// <summary>
        /// Instances without a position hashcode are never returned, so a null or empty
        /// positionHashcode gives an empty list.
        /// </summary>
        public static List<ArticleInstance> GetArticlesForPosition(List<ArticleInstance> articles, string positionHashcode)
        {
            return articles.Where(a => !string.IsNullOrEmpty(a.PositionHashcode) && a.PositionHashcode == positionHashcode).ToList();
        }

        /// <summary>
        /// Gives every mass-managed article in the sequence its stock rows from the current data
        /// collection, replacing the lists it had. All stock rows are loaded once, SummaryHashcode
        /// is set from ArticleHashcode on each row, and the rows are grouped by it. Each article
        /// gets its group, and each row gets a link back to the article.
        /// </summary>
        public static void BulkLoadArticleWarehouseStoragePlaces(IEnumerable<ArticleSummary> articles)
        {
            var usedArticles = articles.Where(a => a != null && a.ManagementType == ArticleManagementType.MassArticle);
            // Returning early skips loading every stock row when the sequence holds no mass
            // article.
            if (usedArticles.Count() == 0)
            {
                return;
            }

            DataCollection.CurrentInstance.GetAllWarehouseStoragePlaceArticles();
            DataCollection.CurrentInstance.WarehouseStoragePlaceArticles.ForEach(wspa =>
            {
                wspa.SummaryHashcode = wspa.ArticleHashcode;
            });

            var summaryGrouping = DataCollection.CurrentInstance.WarehouseStoragePlaceArticles.ToLookup(wspa => wspa.SummaryHashcode);

            foreach (var article in usedArticles)
            {
                // A lookup returns an empty sequence for a missing key, so an article without
                // stock rows gets an empty list rather than null.
                article.WarehouseStoragePlaces = summaryGrouping[article.Hashcode].ToList();
                article.WarehouseStoragePlaces.ForEach(wspa => wspa.ArticleSummary = article);
            }
        }

        /// <summary>
        /// Loads the property values of each non-null instance one at a time and marks them as
        /// loaded. Null entries are skipped.
        /// </summary>
        public static void BulkLoadArticlePropertyValues(IEnumerable<ArticleInstance> articles)
        {
            foreach (var article in articles)
            {
                if (article != null)
                {
                    article.LoadPropertyValues();
                    article.PropertyValuesLoaded = true;
                }
            }
        }

        /// <summary>
        /// A stored procedure writes the group's four income accounts to its articles. The loaded
        /// summaries of the group then get the same account objects, so the objects in memory
        /// match. They are not marked changed or passed to storing. Errors are logged and rethrown.
        /// </summary>
        public static void UpdateArticleAccountsByArticleGroup(DataCollection dataCollection, ArticleGroup group)
        {
            try
            {
                dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_ARTICLE_UPDATE_ACCOUNTS_BY_GROUP",
                    command =>
                    {
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@articleGroupHashcode", group.Hashcode));
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@nationalAccountHashcode", group.NationalIncomeAccountHashcode));
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@internationalAccountHashcode", group.InternationalIncomeAccountHashcode));
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@economicUnionAccountHashcode", group.EconomicUnionIncomeAccountHashcode));
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@fiscalUnityAccountHashcode", group.FiscalUnityIncomeAccountHashcode));
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@user", dataCollection.Configuration.User));
                        command.ExecuteNonQuery();
                    });

                foreach (ArticleSummary summary in dataCollection.ArticleSummaries.Where(a => a.ArticleGroup?.Hashcode == group.Hashcode))
                {
                    summary.NationalIncomeAccount = group.NationalIncomeAccount;
                    summary.InternationalIncomeAccount = group.InternationalIncomeAccount;
                    summary.EconomicUnionIncomeAccount = group.EconomicUnionIncomeAccount;
                    summary.FiscalUnityIncomeAccount = group.FiscalUnityIncomeAccount;
                }
            }
            catch (Exception ex)
            {
                ex.Log();

                throw;
            }
        }

        /// <summary>
        /// A stored procedure writes the group's maximum discount to its articles, and the loaded
        /// summaries get the same value. Each client link to this group then pushes the client
        /// link's own maximum discount, not the group's, onto that client's article overrides in
        /// the group. Each override is stored on its own. Errors are logged and rethrown.
        /// </summary>
        public static void UpdateArticleMaximumDiscountByArticleGroup(DataCollection dataCollection, ArticleGroup group)
        {
            try
            {
                dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_ARTICLE_UPDATE_MAXIMUMDISCOUNT_BY_GROUP",
                    command =>
                    {
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@articleGroupHashcode", group.Hashcode));
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@maximumDiscount", group.MaximumDiscount));
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@user", dataCollection.Configuration.User));
                        command.ExecuteNonQuery();
                    });

                foreach (ArticleSummary summary in dataCollection.ArticleSummaries.Where(a => a.ArticleGroup?.Hashcode == group.Hashcode))
                {
                    summary.MaximumDiscount = group.MaximumDiscount;
                }

                foreach (ClientArticleGroup cag in dataCollection.ClientArticleGroups.Where(cag => cag.ArticleGroup == group))
                {

                    foreach (var clientSummaryOverride in dataCollection.GetArticleSummaryClientOverrides(cag.Client).Where(asc => asc.ArticleSummary != null && asc.ArticleSummary.ArticleGroup == group))
                    {
                        clientSummaryOverride.MaximumDiscount = cag.MaximumDiscount;
                        clientSummaryOverride.HasChanged = true;
                        StoringProcessor.HandleStorable(clientSummaryOverride);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();

                throw;
            }
        }

        /// <summary>
        /// Copies the group's transfer flag onto every loaded summary of the group and stores them
        /// together. No stored procedure is involved. The filtered sequence is evaluated again when
        /// it is stored.
        /// </summary>
        public static void UpdateArticleTransferToBelvidorOthersByArticleGroup(DataCollection dataCollection, ArticleGroup group)
        {
            try
            {
                IEnumerable<ArticleSummary> articles = dataCollection.ArticleSummaries.Where(a => a.ArticleGroup?.Hashcode == group.Hashcode);
                foreach (ArticleSummary article in articles)
                {
                    article.TransferToBelvidorOthers = group.TransferToBelvidorOthers;
                }

                StoringProcessor.HandleStorable(articles);
            }
            catch (Exception ex)
            {
                ex.Log();

                throw;
            }
        }

        /// <summary>
        /// A stored procedure writes the group's cost center and counter cost center to its
        /// articles, and the loaded summaries of the group get the same values. Errors are logged
        /// and rethrown.
        /// </summary>
        public static void UpdateArticleCostCentersByArticleGroup(DataCollection dataCollection, ArticleGroup group)
        {
            try
            {
                dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_ARTICLE_UPDATE_COST_CENTERS_BY_GROUP",
                    command =>
                    {
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@articleGroupHashcode", group.Hashcode));
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@costCenterHashcode", group.CostCenterHashcode));
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@counterCostCenterHashcode", group.CounterCostCenterHashcode));
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@user", dataCollection.Configuration.User));
                        command.ExecuteNonQuery();
                    });

                foreach (ArticleSummary summary in dataCollection.ArticleSummaries.Where(a => a.ArticleGroup?.Hashcode == group.Hashcode))
                {
                    summary.CostCenter = group.CostCenter;
                    summary.CounterCostCenter = group.CounterCostCenter;
                }
            }
            catch (Exception ex)
            {
                ex.Log();

                throw;
            }
        }

        /// <summary>
        /// Merges duplicate free stock rows of a summary. A row with no process that is not
        /// temporary absorbs every later row with no process whose place, temporary, broken and
        /// confirmed flags and client all match. The absorbed row's amount is added, the row is
        /// flagged deleted and taken out of the list. For example, three matching rows of 3, 2 and
        /// 4 leave one row of 9. The removed rows are not stored here.
        /// </summary>
        internal static void CombineWarehouseStoragePlacesForArticle(DataCollection currentInstance, ArticleSummary summary)
        {
            for (int i = 0; i < summary.WarehouseStoragePlaces.Count; i++)
            {
                WarehouseStoragePlaceArticle wspa = summary.WarehouseStoragePlaces[i];

                if (wspa != null && string.IsNullOrEmpty(wspa.ProcessHashcode) && !wspa.IsTemporary)
                {
                    for (int j = i + 1; j < summary.WarehouseStoragePlaces.Count; j++)
                    {
                        WarehouseStoragePlaceArticle cmp = summary.WarehouseStoragePlaces[j];

                        if (cmp != null && string.IsNullOrEmpty(cmp.ProcessHashcode)
&& cmp.WarehouseStoragePlaceHashcode == wspa.WarehouseStoragePlaceHashcode
&& cmp.IsTemporary == wspa.IsTemporary
&& cmp.IsBroken == wspa.IsBroken
&& cmp.IsConfirmed == wspa.IsConfirmed
&& cmp.Client == wspa.Client
)
                        {
                            cmp.IsDeleted = true;
                            wspa.Amount += cmp.Amount;
                            wspa.HasChanged = true;
                            summary.WarehouseStoragePlaces.Remove(cmp);

                            // Stepping j back makes up for the removal, so the row that moved into
                            // slot j is compared next instead of being skipped.
                            j--;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds one new instance to an instance-managed summary and returns it. Every other summary
        /// returns null. Types other than selling and consumable take the next generic number
        /// reserved for their article type. The new instance is available at once, carries the
        /// purchase date, default currency and default tax, and has a target residual value of 1.
        /// It is added to the collection, stored and appended to the summary's instances.
        /// </summary>
        public static ArticleInstance IncreaseStockOfInstanceArticle(DataCollection dataCollection, ArticleSummary summary, WarehouseStoragePlace wsp = null, string serialNumber = null)
        {
            ArticleInstance newInstance = null;

            if (summary != null && summary.ManagementType == ArticleManagementType.Instance)
            {
                newInstance = new ArticleInstance();

                newInstance.IsLoaded = true;
                newInstance.Summary = summary;

                if (!summary.ArticleType.In(ArticleType.Selling, ArticleType.Consumable))
                {
                    GenericNumber generic = GenericNumberAssignment.GetGenericNumber(dataCollection.GenericNumberAssignments, summary.ArticleType);
                    newInstance.ArticleNumber = generic.ReserveNumber();
                }

                if (!string.IsNullOrEmpty(serialNumber))
                {
                    newInstance.SerialNumber = serialNumber;
                }

                newInstance.WarehouseStoragePlace = wsp;
                newInstance.IsAvailable = true;
                newInstance.PurchasingDate = DateTime.Now;
                newInstance.PurchasingCurrency = dataCollection.IxriNoSettings.DefaultCurrency;
                newInstance.PurchasingTax = dataCollection.IxriNoSettings.DefaultTax;
                newInstance.TargetResidualValue = 1;

                dataCollection.AddUnique(newInstance);
                StoringProcessor.HandleStorable(newInstance);
                summary.ArticleInstances.Add(newInstance);
            }

            return newInstance;
        }

        /// <summary>
        /// Adds one unit of a mass-managed summary at the given place and returns the stock row
        /// used. Every other summary returns null. The row is the first one at that place without a
        /// process, or a new one when none exists. A given serial is attached only when the summary
        /// uses serials. The summary is added to the collection and stored after the amount has
        /// been raised.
        /// </summary>
        public static WarehouseStoragePlaceArticle IncreaseStockOfMassArticle(DataCollection dataCollection, ArticleSummary summary, WarehouseStoragePlace wsp, Serial serial = null)
        {
            WarehouseStoragePlaceArticle wspa = null;

            if (summary != null && summary.ManagementType == ArticleManagementType.MassArticle)
            {
                // Places are matched by hashcode, so a null place matches an existing free row
                // whose place hashcode is null.
                wspa = summary.WarehouseStoragePlaces.FirstOrDefault(w => w.WarehouseStoragePlaceHashcode == wsp?.Hashcode && string.IsNullOrEmpty(w.ProcessHashcode));
                if (wspa == null)
                {
                    wspa = new WarehouseStoragePlaceArticle();

                    wspa.ArticleSummary = summary;
                    wspa.WarehouseStoragePlace = wsp;

                    summary.WarehouseStoragePlaces.Add(wspa);
                    dataCollection.WarehouseStoragePlaceArticles.AddUnique(wspa);
                }

                if (summary.UseSerials && serial != null)
                {
                    serial.Summary = summary;
                    serial.WarehouseStoragePlace = wsp;

                    summary.Serials.Add(serial);
                    dataCollection.Serials.AddUnique(serial);
                }

                wspa.Amount += 1;
                wspa.HasChanged = true;

                dataCollection.AddUnique(summary);
                StoringProcessor.HandleStorable(summary);
            }

            return wspa;
        }

        /// <summary>
        /// Collects everything a transfer changes into one list and stores that list in a single
        /// call at the end.
        /// </summary>
        public static void TransferArticle(DataCollection dataCollection, ArticleInstance article, WarehouseStoragePlace targetWarehouseStoragePlace = null, WarehouseStoragePlace targetDefaultWarehouseStoragePlace = null, Client owningClient = null, Client currentClient = null)
        {
            List<IStorableBase> storablesToStore = new List<IStorableBase>();
            ArticleController.TransferArticle(dataCollection, article, storablesToStore, targetWarehouseStoragePlace, targetDefaultWarehouseStoragePlace, owningClient, currentClient);
            StoringProcessor.HandleStorable(storablesToStore);
        }

        /// <summary>
        /// Transfers only instance-managed articles; all others are left unchanged. The instance is
        /// moved with a stock movement. A default place, owning client or current client is
        /// replaced only when it is given, and null leaves it as it is. For an offset container,
        /// every child marked UseOffset is transferred the same way with the same targets into the
        /// same list. The article itself is also stored immediately.
        /// </summary>
        public static void TransferArticle(DataCollection dataCollection, ArticleInstance article, List<IStorableBase> storablesToStore, WarehouseStoragePlace targetWarehouseStoragePlace = null, WarehouseStoragePlace targetDefaultWarehouseStoragePlace = null, Client owningClient = null, Client currentClient = null)
        {
            if (article.Summary.ManagementType == ArticleManagementType.Instance)
            {
                // Transfer article
                ArticleTransferController.TransferInstanceArticle(
                    new ArticleTransferItem()
                    {
                        CreateStockMovement = true,
                        SelectedArticles = new List<ArticleInstance>() { article },
                        TargetStoragePlace = targetWarehouseStoragePlace
                    },
                    storablesToStore
                );

                if (targetDefaultWarehouseStoragePlace != null)
                {
                    article.HasChanged = true;
                    article.DefaultWarehouseStoragePlace = targetDefaultWarehouseStoragePlace;
                }

                if (owningClient != null)
                {
                    article.HasChanged = true;
                    article.OwningClient = owningClient;
                }

                if (currentClient != null)
                {
                    article.HasChanged = true;
                    article.CurrentClient = currentClient;
                }

                if (article.Summary.ArticleVariation == ArticleVariation.Container && article.Summary.IsOffsetContainer)
                {
                    foreach (ContainerArticleChild containerChild in article.ContainerArticleChildren)
                    {
                        if (containerChild.UseOffset)
                        {
                            TransferArticle(dataCollection, containerChild.ChildArticle, storablesToStore, targetWarehouseStoragePlace, targetDefaultWarehouseStoragePlace, owningClient, currentClient);
                        }
                    }
                }

                StoringProcessor.HandleStorable(article);
            }
        }

        /// <summary>
        /// Creates one confirmed rental process for each source warehouse to move the given
        /// instances to the target warehouse. Groups already in the target warehouse are skipped.
        /// Each process gets the temporary client person, the source and target warehouses, and the
        /// working days. Its positions are built from the summaries of the moved instances. The
        /// process is added to the collection, stored and its progress updated. targetWarehouse
        /// must not be null, since its hashcode is read for every group.
        /// </summary>
        public static void TransferArticle(DataCollection dataCollection, List<ArticleInstance> articlesToTransfer, Warehouse targetWarehouse, List<WorkingDay> workingDays)
        {
            foreach (IGrouping<Warehouse, ArticleInstance> grouping in articlesToTransfer.GroupBy(a => a.Warehouse)) // create a process for each start warehouse
            {
                Warehouse warehouse = grouping.Key;

                if (warehouse == null)
                {
                    // Instances without a warehouse are treated as coming from the warehouse of
                    // the current user's storage place. If that is also missing, the source stays
                    // null.
                    warehouse = dataCollection.CurrentUser.WarehouseStoragePlace?.Warehouse;
                }

                // A null source has no hashcode, which never equals the target's, so such a group
                // still gets a process, with SourceWarehouse set to null.
                if (warehouse?.Hashcode != targetWarehouse.Hashcode)
                {
                    Person tempClientPerson = ClientController.GetTemporaryClientPerson(dataCollection.CurrentClient);

                    Process process = ProcessController.CreateDefaultProcess(dataCollection, ProcessType.RentalProcess, ProcessVariation.Confirmation, dataCollection.CurrentClient, null, true);
                    process.SetPerson(tempClientPerson);
                    process.EventName = dataCollection.GetTranslation("TranserArticleProcess");
                    process.SourceWarehouse = warehouse;
                    process.TargetWarehouse = targetWarehouse;

                    process.WorkingDays = WorkingDayController.CloneWorkingDays(workingDays);
                    process.IsLoaded = true;
                    process.HasChanged = true;
                    process.IsStored = false;

                    List<ArticleSummary> summaries = new List<ArticleSummary>();

                    foreach (IGrouping<string, ArticleInstance> summaryHashcodeGroup in grouping.ToList().GroupBy(a => a.SummaryHashcode))
                    {
                        ArticleSummary summary = dataCollection.GetArticleSummary(summaryHashcodeGroup.Key);
                        // ChargedAmount and ArticlesSelected are written onto the loaded summary
                        // object itself. For example, three selected instances of one summary give
                        // ChargedAmount 3 and their three hashcodes, and any earlier values are
                        // overwritten.
                        summary.ChargedAmount = summaryHashcodeGroup.Count();
                        summary.ArticlesSelected = summaryHashcodeGroup.Select(g => g.Hashcode).ToList();
                        summaries.Add(summary);
                    }

                    var positions = ProcessController.CreatePositions(
                            dataCollection,
                            process.ProcessType,
                            process.WorkingDays,
                            process.DayFactorType,
                            process.OverwrittenDayFactor,
                            process.Tax,
                            process.PriceGroup,
                            PricePresentation.GetPricePresentation(dataCollection.Configuration, process.IsGrossPrice),
                            process.Date,
                            process.Person,
                            process.Client,
                            process.Currency,
                            process.CurrencyExchangeFactor,
                            ProcessController.GetDiscountsForPerson(process.Person),
                            summaries,
                            process.LastPlannedInstallationDate,
                            process.CostCenter,
                            process.CounterCostCenter,
                            warehouse,
                            null,
                            process.DefaultDiscountForFlatRates,
                            process.BillingType,
                            false,
                            false,
                            dataCollection.GetRentalScale(process.Person?.RentalScaleHashcode)
                        );

                    process.Positions.AddRange(positions);

                    dataCollection.Processes.Add(process);
                    StoringProcessor.HandleStorable(process);
                    StoringProcessor.UpdateProcessProgressPrecalculated(dataCollection, process);
                }
            }
        }

        /// <summary>
        /// The default is true only for regular or container variations whose type is neither
        /// Facilities nor Service. For example, a regular rental article gives true, a regular
        /// service article gives false, and any other variation gives false.
        /// </summary>
        public static bool GetDefaultIsGeneralKickbackable(ArticleType type, ArticleVariation variation)
        {
            bool result = false;
            if (variation.In(ArticleVariation.Regular, ArticleVariation.Container) && !type.In(ArticleType.Facilities, ArticleType.Service))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// The default is true for the Crew, Transport and Stockless types, whatever the variation.
        /// </summary>
        public static bool GetDefaultIgnoreForDelivery(ArticleType type, ArticleVariation variation)
        {
            bool result = false;
            if (type.In(ArticleType.Crew, ArticleType.Transport, ArticleType.Stockless))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Returns one entry per distinct warehouse object, in order of first appearance, with the
        /// total amount of all the summary's rows in that warehouse. For example, rows W1 3, W2 5
        /// and W1 2 give W1 5 and W2 5. Rows without a storage place start no entry. When a place
        /// has no warehouse, its null entry also adds up the rows that have no storage place.
        /// </summary>
        public static List<ArticleWarehouse> GetArticleWarehouses(ArticleSummary summary)
        {
            List<ArticleWarehouse> warehouses = new List<ArticleWarehouse>();

            foreach (WarehouseStoragePlaceArticle wspa in summary.WarehouseStoragePlaces)
            {
                if (wspa.WarehouseStoragePlace != null)
                {
                    ArticleWarehouse artware = new ArticleWarehouse();
                    decimal amount = 0;
                    artware.Warehouse = wspa.WarehouseStoragePlace.Warehouse;

                    foreach (WarehouseStoragePlaceArticle wspaCmp in summary.WarehouseStoragePlaces)
                    {
                        if (wspaCmp.WarehouseStoragePlace?.Warehouse == artware.Warehouse)
                        {
                            amount += wspaCmp.Amount;
                        }
                    }

                    artware.AmountTotal = amount;

                    if (!warehouses.Any(ar => ar.Warehouse == artware.Warehouse))
                    {
                        warehouses.Add(artware);
                    }
                }
            }
            return warehouses;
        }

        /// <summary>
        /// Returns the discount for the type, or 0 when the dictionary is null or empty, the type
        /// is null, or the type has no entry.
        /// </summary>
        public static decimal GetDiscountForArticleType(Dictionary<ArticleType, decimal> discounts, ArticleType type)
        {
            if (discounts != null && discounts.Count > 0 && type != null && discounts.ContainsKey(type))
            {
                return discounts[type];
            }
            return 0;
        }

        /// <summary>
        /// Returns the price of a summary for a price group, quantity and date. Bulk prices are
        /// filled in from the current data collection when the summary has none, and prices are
        /// rebuilt when they are empty. The price is converted between gross and net when the
        /// summary's own price basis differs from the requested presentation. The out values come
        /// from the price found. When the summary, price group, calculation base or presentation is
        /// null, the result is 0 and the out values are true, true and 0.
        /// </summary>
        public static decimal GetPriceForPriceGroup(Configuration configuration, ArticleSummary summary, PriceGroup priceGroup, CalculationBase calculationBase, PricePresentation pricePresentation, Tax tax, DateTime? dateTime, Person person, Client client, decimal quantity, out bool isDiscountable, out bool isSkonto, out decimal discount)
        {
            decimal result = 0;

            // Quantities below 1 are raised to 1 before the lookup, so 0 or 0.5 are priced like a
            // single unit.
            if (quantity < 1)
            {
                quantity = 1;
            }

            if (summary != null && priceGroup != null && calculationBase != null && pricePresentation != null)
            {
                if (DataCollection.CurrentInstance != null)
                {
                    if (summary.BulkPrices == null || summary.BulkPrices.Count == 0)
                    {
                        summary.AssignBulkPrices(DataCollection.CurrentInstance.BulkPrices);
                    }
                }

                if (summary.Prices == null || summary.Prices.Count == 0)
                {
                    summary.RebuildPrices();
                }

                Price price = summary.GetPrice(dateTime, calculationBase, priceGroup, person, client, quantity);

                result = price.Value;

                // A summary with gross prices asked for NET is converted from gross with the given
                // tax, and a net summary asked for GROSS is converted from net. When the basis and
                // the presentation match, the value is returned as found.
                if (summary.IsGrossPrice && pricePresentation.Value == "NET")
                {
                    result = Position.CalculateSinglePriceTaxOpposite(price.Value, PricePresentation.GetPricePresentation(configuration, "GROSS"), tax);
                }
                else if (!summary.IsGrossPrice && pricePresentation.Value == "GROSS")
                {
                    result = Position.CalculateSinglePriceTaxOpposite(price.Value, PricePresentation.GetPricePresentation(configuration, "NET"), tax);
                }

                isDiscountable = price.IsDiscountable;
                isSkonto = price.Skonto;
                discount = price.Discount;
            }
            else
            {
                isDiscountable = true;
                isSkonto = true;
                discount = 0;
            }
            return result;
        }

        /// <summary>
        /// Chooses the folder settings: the instance's owning client when it overrides the general
        /// settings, otherwise the current client when it overrides them, otherwise the global
        /// settings. The article type then picks the root path, and Facilities uses the inventory
        /// path. An unlisted type gives an empty path. For an instance, the summary name is
        /// appended after its invalid file name characters are replaced.
        /// </summary>
        public static string GetRootFolderForType(DataCollection dataCollection, ArticleSummary summary, ArticleInstance instance = null)
        {
            string result = string.Empty;
            INetworkPathSettings paths = dataCollection.IxriNoSettings;

            if (instance != null && instance.OwningClient != null && instance.OwningClient.OverwriteGeneralNetworkPathSettings)
            {
                paths = instance.OwningClient;
            }
            else if (dataCollection.CurrentClient.OverwriteGeneralNetworkPathSettings)
            {
                paths = dataCollection.CurrentClient;
            }

            if (summary.ArticleType.Value == "RENTAL")
            {
                result = paths.DefaultNetworkPathArticleRental;
            }
            else if (summary.ArticleType.Value == "SELLING")
            {
                result = paths.DefaultNetworkPathArticleSelling;
            }
            else if (summary.ArticleType.Value == "CREW")
            {
                result = paths.DefaultNetworkPathArticleCrew;
            }
            else if (summary.ArticleType.Value == "TRANSPORT")
            {
                result = paths.DefaultNetworkPathArticleTransport;
            }
            else if (summary.ArticleType.Value == "CONSUMABLE")
            {
                result = paths.DefaultNetworkPathArticleConsumable;
            }
            else if (summary.ArticleType.Value == "FACILITIES")
            {
                result = paths.DefaultNetworkPathArticleInventory;
            }
            else if (summary.ArticleType.Value == "STOCKLESS")
            {
                result = paths.DefaultNetworkPathArticleStockless;
            }
            else if (summary.ArticleType.Value == "SERVICE")
            {
                result = paths.DefaultNetworkPathArticleService;
            }

            if (instance != null)
            {
                result = Path.Combine(result, summary.Name.ReplaceInvalidFileNameChars());
            }

            return result;
        }

        /// <summary>
        /// Builds an unsaved sample rental instance filled with fixed literal values. Its position
        /// dates follow today: delivery today, first working day in two days and last working day
        /// in ten days. Nothing is added to a data collection or stored.
        /// </summary>
        public static ArticleInstance GetDummyArticleInstanceRental(Configuration configuration, Database client)
        {
            ArticleInstance result = new ArticleInstance();

            result.WarehouseStoragePlace = new WarehouseStoragePlace();
            result.WarehouseStoragePlace.StoragePlace = "Place XY";
            result.WarehouseStoragePlace.Warehouse = new Warehouse();
            result.WarehouseStoragePlace.Warehouse.Name = "Warehouse 13";

            result.DefaultWarehouseStoragePlace = new WarehouseStoragePlace();
            result.DefaultWarehouseStoragePlace.StoragePlace = "Place XY";
            result.DefaultWarehouseStoragePlace.Warehouse = new Warehouse();
            result.DefaultWarehouseStoragePlace.Warehouse.Name = "Warehouse 13";

            result.ArticleNumber = "D12063";
            result.SerialNumber = "D12063";

            result.ScanCodes.Add(new ScanCode()
            {
                Code = "D12063"
            });

            result.Built = new DateTime(2010, 4, 2);
            result.Mileage = 2200;
            result.PurchasingDate = new DateTime(2010, 4, 2);
            result.PurchasingCurrency = Currency.GetCurrency("EUR");
            result.PurchasingPrice = 250;
            result.PurchasingPriceNormalized = 250;

            Depreciation depreciation = new Depreciation();
            depreciation.Name = "Lorem ipsum";
            depreciation.PeriodYears = 5;
            result.Depreciation = depreciation;

            result.TargetResidualValue = 0;
            result.InsuranceValue = 0;

            result.Position = new Position();
            result.Position.Pos = 3;
            result.Position.OrderedQuantity = 3;
            result.Position.DeliveryDate = DateTime.Today;
            result.Position.FirstWorkingDay = DateTime.Today.AddDays(2);
            result.Position.LastWorkingDay = DateTime.Today.AddDays(10);
            return result;
        }

        /// <summary>
        /// Builds an unsaved sample rental summary with fixed values. Its total weights and volumes
        /// are calculated from the set dimensions. One shared account object fills all eight income
        /// and expense account slots, and one sample instance is linked to it in both directions.
        /// </summary>
        public static ArticleSummary GetDummyArticleSummaryRental(Configuration configuration, Database client)
        {
            ArticleSummary result = new ArticleSummary();

            ArticleGroup group = new ArticleGroup();
            group.Name = "Lorem Ipsum";
            group.ArticleType = ArticleType.Rental;
            result.ArticleGroup = group;
            result.ArticleType = ArticleType.Rental;
            result.ArticleVariation = ArticleVariation.Regular;
            result.SortingNumber = 1337;
            result.Name = "Display 40\"";
            result.Barcode = "D12063";
            result.Height = 24.5m;
            result.Width = 34.6m;
            result.Length = 2;
            result.Weight = 3.4m;
            result.CaseHeight = 26;
            result.CaseWidth = 36;
            result.CaseLength = 4;
            result.CaseWeight = 1.2m;

            decimal totalNetWeight = 0;
            decimal totalGrossWeight = 0;
            decimal totalNetVolume = 0;
            decimal totalGrossVolume = 0;

            // The ref arguments go in the order net weight, net volume, gross weight, gross
            // volume, which is not the order the four locals are declared in.
            ArticleSummaryController.CalculateTotalWeightsVolumes(result, ref totalNetWeight, ref totalNetVolume, ref totalGrossWeight, ref totalGrossVolume);

            result.TotalNetWeight = totalNetWeight;
            result.TotalGrossWeight = totalGrossWeight;
            result.TotalNetVolume = totalNetVolume;
            result.TotalGrossVolume = totalGrossVolume;

            result.Addition = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut";
            result.Addition2 = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut";
            result.Addition3 = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut";
            result.Info = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut";
            result.Info2 = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut";
            result.Info3 = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut";
            result.FormattedInfo = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut";
            result.FormattedInfo2 = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut";
            result.FormattedInfo3 = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut";
            result.MinimumQuantity = 6;

            result.DefaultDaily = true;
            result.IsGrossPrice = true;
            result.Tax = Tax.GetDummyTax();

            result.Details = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut";
            result.AveragePurchasingPriceNormalized = 250;

            Account account = new Account();
            account.Name = "Lorem ipsum";
            account.Tax = Tax.GetDummyTax();

            result.NationalIncomeAccount = account;
            result.InternationalIncomeAccount = account;
            result.FiscalUnityIncomeAccount = account;
            result.EconomicUnionIncomeAccount = account;

            result.NationalExpenseAccount = account;
            result.InternationalExpenseAccount = account;
            result.FiscalUnityExpenseAccount = account;
            result.EconomicUnionExpenseAccount = account;

            result.Unit = Unit.GetUnit(0);
            result.SecondaryUnit = Unit.GetUnit(0);
            result.SecondaryUnitExchangeFactor = 1.0m;

            ArticleInstance instance = GetDummyArticleInstanceRental(configuration, client);
            instance.Summary = result;
            result.ArticleInstances.Add(instance);

            return result;
        }

        /// <summary>
        /// Returns an unsaved sample crew instance with fixed purchase data and a sample person.
        /// </summary>
        public static ArticleInstance GetDummyArticleInstanceCrew(Configuration configuration, Database client)
        {
            return new ArticleInstance()
            {
                PurchasingDate = new DateTime(2010, 4, 2),
                PurchasingCurrency = Currency.GetCurrency("EUR"),
                PurchasingPrice = 250,
                PurchasingPriceNormalized = 250,
                Person = Person.GetDummyPerson(configuration, client),
                ArticleNumber = "12345"
            };
        }

        /// <summary>
        /// Builds an unsaved sample crew summary and links one sample crew instance to it in both
        /// directions.
        /// </summary>
        public static ArticleSummary GetDummyArticleSummaryCrew(Configuration configuration, Database client)
        {
            ArticleSummary result = new ArticleSummary();

            result.ArticleType = ArticleType.Crew;
            result.ArticleVariation = ArticleVariation.Regular;
            result.Name = "Hand";
            result.Addition = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut";
            result.Addition2 = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut";
            result.Addition3 = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut";
            result.Tax = Tax.GetDummyTax();
            result.Details = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut";
            result.AveragePurchasingPriceNormalized = 250;

            ArticleInstance instance = GetDummyArticleInstanceCrew(configuration, client);
            instance.Summary = result;
            result.ArticleInstances.Add(instance);

            return result;
        }

        /// <summary>
        /// Returns an unsaved sample transport instance with fixed purchase data and a sample
        /// transport.
        /// </summary>
        public static ArticleInstance GetDummyArticleInstanceTransport(Configuration configuration, Database client)
        {
            return new ArticleInstance()
            {
                ArticleNumber = "12345",
                PurchasingDate = new DateTime(2010, 4, 2),
                PurchasingCurrency = Currency.GetCurrency("EUR"),
                PurchasingPrice = 250,
                PurchasingPriceNormalized = 250,
                Transport = Transport.GetDummyTransport()
            };
        }

        /// <summary>
        /// Builds an unsaved sample transport summary. The sample instance points to the summary
        /// but is not added to its ArticleInstances.
        /// </summary>
        public static ArticleSummary GetDummyArticleSummaryTransport(Configuration configuration, Database client)
        {
            ArticleSummary result = new ArticleSummary();

            result.ArticleType = ArticleType.Transport;
            result.ArticleVariation = ArticleVariation.Regular;
            result.Name = "Truck";
            result.Addition = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut";
            result.Addition2 = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut";
            result.Addition3 = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut";
            result.Tax = Tax.GetDummyTax();
            result.Details = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut";
            result.AveragePurchasingPriceNormalized = 250;

            ArticleInstance instance = GetDummyArticleInstanceTransport(configuration, client);
            instance.Summary = result;

            return result;
        }

        /// <summary>
        /// Straight-line depreciation by whole months. The yearly loss is the purchase price minus
        /// the target value, divided by the period in years. That is split into twelve parts and
        /// multiplied by the months elapsed, then taken off the purchase price. For example, a
        /// price of 1200, a target of 0, 5 years and 30 months give 240 a year, 20 a month and 600
        /// left. The result never falls below the target value or below 0.
        /// </summary>
        public static decimal CalculateResidualValue(Depreciation depreciation, DateTime? purchasingDate, decimal purchasingPrice, decimal targetResidualValue)
        {
            decimal result = 0;
            if (depreciation != null && depreciation.PeriodYears > 0)
            {
                if (purchasingDate != null && purchasingDate.Value < DateTime.Now)
                {
                    decimal totalDifferencePerYear = (purchasingPrice - targetResidualValue) / depreciation.PeriodYears;
                    int totalMonthsBetween = DateTimeController.GetMonths(purchasingDate.Value, DateTime.Now);
                    decimal monthContribution = totalDifferencePerYear / 12 * totalMonthsBetween;

                    result = purchasingPrice - monthContribution;
                }
            }

            // Without a depreciation, with a purchase date that is null or not in the past, or
            // once fully written off, the result is the target residual value. A target of 1
            // therefore gives 1.
            if (result < targetResidualValue)
            {
                result = targetResidualValue;
            }

            if (result < 0)
            {
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// Asks a stored procedure for the average purchase price of a summary and returns the last
        /// row's value. The process type passed is 3 for rental, crew and transport articles and 4
        /// for all others. Errors are logged and not rethrown, so the caller gets 0, or the value
        /// read before the failure.
        /// </summary>
        public static decimal CalculateAveragePurchasePrice(Database client, Configuration configuration, ArticleType articleType, string articleSummaryHashcode)
        {
            decimal averagePurchasePrice = 0;

            var processType = (articleType == ArticleType.Rental || articleType == ArticleType.Crew || articleType == ArticleType.Transport) ? 3 : 4;

            try
            {
                client.QueueDbStoredProcCommand("PUBLIC_ARTICLE_GET_AVERAGE_PURCHASE_PRICE_BASED_ON_ORDERS",
                    command =>
                    {
                        command.Parameters.Add(client.CreateParameter("@processType", processType));
                        command.Parameters.Add(client.CreateParameter("@articleSummaryHashcode", articleSummaryHashcode));

                        using (IDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                averagePurchasePrice = reader.ToDecimal("AveragePurchasePrice");
                            }
                        }
                    });

            }
            catch (Exception ex)
            {
                ex.Log();
            }

            return averagePurchasePrice;
        }

        /// <summary>
        /// Unarchives the linked object of an instance: an archived transport for transport
        /// articles, or an archived person for crew articles. The person is cast with as, so a
        /// person that is not a Crew is passed on as null.
        /// </summary>
        public static void UnarchiveArticleConnections(ArticleInstance article)
        {
            if (article.Summary.ArticleType == ArticleType.Transport)
            {
                if (article.Transport != null && article.Transport.IsArchived)
                {
                    TransportController.UnarchiveTransport(article.Transport);
                }
            }
            else if (article.Summary.ArticleType == ArticleType.Crew)
            {
                if (article.Person != null && article.Person.IsArchived)
                {
                    PersonController.UnarchiveCrew(article.Person as Crew);
                }
            }
        }

        /// <summary>
        /// Marks each instance archived with the given reason and writes an edited history for it.
        /// All instances are then stored in one call.
        /// </summary>
        public static void ArchiveArticleInstances(List<ArticleInstance> instances, string archivedReason)
        {
            foreach (ArticleInstance instance in instances)
            {
                instance.ArchivedReason = archivedReason;
                instance.IsArchived = true;
                instance.HasChanged = true;
                HistoryHandlerController.CreateHistoryEdited(DataCollection.CurrentInstance, HistoryParticipatorType.Article, instance);
            }

            StoringProcessor.HandleStorable(instances);
        }

        /// <summary>
        /// Clears the archive flag and reason and sets LastAvailableDay to DateTime.MaxValue, so no
        /// last day is set. Linked transports or crew are unarchived too. Each instance is stored
        /// and gets an edited history entry, and the whole list is then stored once more.
        /// </summary>
        public static void UnarchiveArticleInstances(List<ArticleInstance> instances)
        {
            foreach (ArticleInstance instance in instances)
            {
                instance.IsArchived = false;
                instance.ArchivedReason = null;
                instance.LastAvailableDay = DateTime.MaxValue;
                instance.HasChanged = true;

                UnarchiveArticleConnections(instance);

                StoringProcessor.HandleStorable(instance);
                HistoryHandlerController.CreateHistoryEdited(DataCollection.CurrentInstance, HistoryParticipatorType.Article, instance);
            }

            StoringProcessor.HandleStorable(instances);
        }

        /// <summary>
        /// The proposed daily price spreads the purchase price times the profit factor over every
        /// valued working day of the depreciation period. For example, 2000 × 1.5 / (200 days × 5
        /// years) gives 3.00. It returns 0 without a depreciation or when the days or years are 0
        /// or less.
        /// </summary>
        public static decimal CalculateProposedRentalPrice(Depreciation depreciation, decimal purchasingPrice, decimal profitFactor, int valuedWorkingDaysYear)
        {
            decimal result = 0;
            if (depreciation != null && valuedWorkingDaysYear > 0 && depreciation.PeriodYears > 0)
            {
                result = purchasingPrice * profitFactor / (valuedWorkingDaysYear * depreciation.PeriodYears);
            }

            // Math.Round with two digits rounds halves to even by default, so 2.345 becomes 2.34
            // and 2.355 becomes 2.36.
            return Math.Round(result, 2);
        }

        /// <summary>
        /// Turns a rental instance into one serial-tracked unit of a selling mass article. It
        /// reuses the first regular, mass-managed selling summary with exactly the same name. If
        /// there is none, it clones the source summary into a new second-hand summary that uses
        /// serials. It adds a confirmed stock row of 1 at the instance's place and a serial,
        /// archives the instance, and writes the serial's created history and the instance's
        /// archived history. It returns null when the instance or its summary is missing.
        /// </summary>
        public static Serial ConvertRentalArticleToSelling(DataCollection dataCollection, ArticleInstance sourceInstance, string archivedReason)
        {
            if (sourceInstance == null || sourceInstance.Summary == null)
            {
                return null;
            }

            ArticleSummary sourceSummary = sourceInstance.Summary;
            ArticleSummary existingSellingSummary = dataCollection.ArticleSummaries.FirstOrDefault(s => s.ArticleVariation == ArticleVariation.Regular && s.ArticleType == ArticleType.Selling && s.ManagementType == ArticleManagementType.MassArticle && s.Name == sourceSummary.Name);

            var newSummary = existingSellingSummary;

            if (newSummary == null)
            {
                newSummary = new ArticleSummary();
                sourceSummary.Clone(newSummary, false, false, false, false);

                newSummary.IsLoaded = true;
                newSummary.ArticleType = ArticleType.Selling;
                newSummary.ArticleVariation = ArticleVariation.Regular;
                newSummary.ManagementType = ArticleManagementType.MassArticle;
                newSummary.IsSecondHand = true;
                newSummary.UseSerials = true;

                dataCollection.ArticleSummaries.Add(newSummary);
                StoringProcessor.HandleStorable(newSummary);
            }

            // Each conversion adds a new stock row of amount 1, even when the summary already has
            // a row at the same place.
            var wspa = new WarehouseStoragePlaceArticle();
            wspa.IsLoaded = true;
            wspa.Amount = 1;
            wspa.ArticleSummary = newSummary;
            wspa.IsConfirmed = true;
            wspa.SummaryHashcode = newSummary.Hashcode;
            wspa.WarehouseStoragePlace = sourceInstance.WarehouseStoragePlace;
            newSummary.WarehouseStoragePlaces.Add(wspa);
            dataCollection.WarehouseStoragePlaceArticles.Add(wspa);
            StoringProcessor.HandleStorable(wspa);

            // The serial number comes from the instance's serial number, then from its first scan
            // code, then from its article number, whichever is first found not empty.
            var serial = new Serial();
            serial.IsLoaded = true;
            serial.SerialNumber = sourceInstance.SerialNumber;

            if (string.IsNullOrEmpty(serial.SerialNumber) && sourceInstance.ScanCodes != null && sourceInstance.ScanCodes.Count > 0)
            {
                serial.SerialNumber = sourceInstance.ScanCodes.FirstOrDefault()?.Code;
            }

            if (string.IsNullOrEmpty(serial.SerialNumber))
            {
                serial.SerialNumber = sourceInstance.ArticleNumber;
            }

            // Any headline text is appended to the archive reason on a new line, becomes the
            // serial's comment and is then cleared on the instance. Without it the serial gets no
            // comment, but the reason still reaches the archived history.
            if (!string.IsNullOrEmpty(sourceInstance.TempHeadlineText))
            {
                archivedReason = archivedReason + "\n" + sourceInstance.TempHeadlineText;
                serial.Comment = archivedReason;
                sourceInstance.TempHeadlineText = null;
            }

            serial.Summary = newSummary;
            serial.WarehouseStoragePlace = sourceInstance.WarehouseStoragePlace;
            serial.WarehouseStoragePlaceHashcode = sourceInstance.WarehouseStoragePlace?.Hashcode;
            newSummary.Serials.Add(serial);
            dataCollection.Serials.Add(serial);
            StoringProcessor.HandleStorable(serial);

            newSummary.HasChanged = true;
            StoringProcessor.HandleStorable(newSummary);

            sourceInstance.IsArchived = true;
            sourceInstance.ArchivedReason = archivedReason;

            StoringProcessor.HandleStorable(sourceInstance);

            HistoryHandlerController.CreateHistoryCreated(DataCollection.CurrentInstance, HistoryParticipatorType.Serial, serial);
            History archivedHistory = HistoryHandlerController.PrepareHistory(dataCollection, "ARCHIVED", HistoryParticipatorType.Article, sourceInstance);
            archivedHistory.Source.OverrideName = archivedReason;
            HistoryHandlerController.AddHistory(dataCollection, archivedHistory, true);

            return serial;
        }

        /// <summary>
        /// Tidies the stock rows of a summary that uses serials. Only the first row for each place
        /// and process key is kept, and later duplicates are flagged deleted without their amounts
        /// being added. An empty and a null process hashcode count as the same key. Each serial not
        /// yet delivered whose place and process have no row gets a new one. The kept and new rows
        /// then replace the summary's list, and both the removed and the remaining rows are stored.
        /// For example, rows P with no process, P with no process and P with process X keep the
        /// first and the third.
        /// </summary>
        public static void CleanUpSerialWarehouseStoragePlaces(ArticleSummary summary)
        {
            if (summary == null || !summary.UseSerials)
            {
                return;
            }

            List<WarehouseStoragePlaceArticle> remainingWspas = new List<WarehouseStoragePlaceArticle>();
            List<WarehouseStoragePlaceArticle> removedWspas = new List<WarehouseStoragePlaceArticle>();

            foreach (WarehouseStoragePlaceArticle wspa in summary.WarehouseStoragePlaces.ToList())
            {
                if (!remainingWspas.Any(wsps => wsps.WarehouseStoragePlaceHashcode == wspa.WarehouseStoragePlaceHashcode && ((string.IsNullOrEmpty(wsps.ProcessHashcode) && string.IsNullOrEmpty(wspa.ProcessHashcode)) || wsps.ProcessHashcode == wspa.ProcessHashcode)))
                {
                    remainingWspas.Add(wspa);
                }
                else
                {
                    wspa.IsDeleted = true;
                    removedWspas.Add(wspa);
                }
            }

            // A null Serials list is replaced with an empty one, so the loop below runs and later
            // code finds a list.
            if (summary.Serials == null)
            {
                summary.Serials = new List<Serial>();
            }

            foreach (Serial serial in summary.Serials)
            {
                // Unlike the duplicate check above, serials are matched to rows by place hashcode
                // and by Process object reference, not by process hashcode.
                if (!remainingWspas.Any(w => w.WarehouseStoragePlaceHashcode == serial.WarehouseStoragePlaceHashcode && w.Process == serial.Process) && !serial.IsDelivered)
                {
                    WarehouseStoragePlaceArticle wspa = new WarehouseStoragePlaceArticle();
                    wspa.IsLoaded = true;
                    wspa.WarehouseStoragePlace = serial.WarehouseStoragePlace;
                    wspa.WarehouseStoragePlaceHashcode = serial.WarehouseStoragePlaceHashcode;
                    wspa.ArticleSummary = summary;
                    wspa.SummaryHashcode = summary.Hashcode;
                    wspa.Process = serial.Process;
                    remainingWspas.Add(wspa);
                }
            }

            summary.WarehouseStoragePlaces = remainingWspas;
            summary.WarehouseStoragePlaces.ForEach(w => w.Amount = w.Amount);
            summary.Amount = summary.Amount;
            StoringProcessor.HandleStorable(removedWspas);
            StoringProcessor.HandleStorable(summary.WarehouseStoragePlaces);
        }

        /// <summary>
        /// Accepts a serial number when it is empty, when validation is off (an unset setting
        /// counts as off), or when it equals the current instance's or serial's own number,
        /// ignoring case. Otherwise it must be unique among both instance serial numbers and
        /// mass-article serials, in the scope the setting chooses. For example, "ab12" counts as a
        /// duplicate of an existing "AB12".
        /// </summary>
        public static bool ValidateArticleSerialNumber(DataCollection dataCollection, string serialNumber, ArticleSummary currentSummary, ArticleInstance currentInstance = null, List<ArticleInstance> additionalArticlesToCheck = null, Serial serial = null)
        {
            bool result = false;

            ValidateSerialsType validateSerialsType = dataCollection.IxriNoSettings.ValidateSerialsType ?? ValidateSerialsType.Deactivated;

            if (string.IsNullOrEmpty(serialNumber))
            {
                result = true;
            }

            if (!result && validateSerialsType == ValidateSerialsType.Deactivated)
            {
                result = true;
            }

            if (!result)
            {
                if (currentInstance != null && string.Equals(serialNumber, currentInstance.SerialNumber, StringComparison.OrdinalIgnoreCase))
                {
                    result = true;
                }

                if (serial != null && string.Equals(serialNumber, serial.SerialNumber, StringComparison.OrdinalIgnoreCase))
                {
                    result = true;
                }
            }

            if (!result)
            {
                result = ValidateArticleInstanceSerialNumber(dataCollection, serialNumber, currentSummary, currentInstance, additionalArticlesToCheck, validateSerialsType) && ValidateMassArticleSerialNumber(dataCollection, serialNumber, currentSummary, serial, validateSerialsType);
            }

            return result;
        }

        /// <summary>
        /// In OverAll mode every summary that uses serials is searched; in WithinSameSummary only
        /// the current summary's serials are. The given serial object is excluded by reference, and
        /// any other mode returns true.
        /// </summary>
        public static bool ValidateMassArticleSerialNumber(DataCollection dataCollection, string serialNumber, ArticleSummary currentSummary, Serial serial, ValidateSerialsType validateSerialsType)
        {
            bool result = true;
            List<ArticleSummary> massArticles = dataCollection.ArticleSummaries.Where(s => s.UseSerials).ToList();

            if (validateSerialsType == ValidateSerialsType.OverAll)
            {
                if (massArticles.Any(s => s.Serials.Any(ser => ser != serial && string.Equals(serialNumber, ser.SerialNumber, StringComparison.OrdinalIgnoreCase))))
                {
                    result = false;
                }
            }
            else if (validateSerialsType == ValidateSerialsType.WithinSameSummary)
            {
                if (currentSummary.Serials.Any(ser => ser != serial && string.Equals(serialNumber, ser.SerialNumber, StringComparison.OrdinalIgnoreCase)))
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// The loaded instances and the extra instances are checked together. The current instance
        /// is excluded by reference, and WithinSameSummary compares the Summary object by
        /// reference. Any other mode returns true.
        /// </summary>
        public static bool ValidateArticleInstanceSerialNumber(DataCollection dataCollection, string serialNumber, ArticleSummary currentSummary, ArticleInstance currentInstance, List<ArticleInstance> additionalArticlesToCheck, ValidateSerialsType validateSerialsType)
        {
            bool result = true;

            List<ArticleInstance> allArticleInstances = dataCollection.ArticleInstances.ToList();
            if (additionalArticlesToCheck != null)
            {
                allArticleInstances.AddRange(additionalArticlesToCheck);
            }

            if (validateSerialsType == ValidateSerialsType.OverAll)
            {
                if (allArticleInstances.Any(ai => ai != currentInstance && string.Equals(serialNumber, ai.SerialNumber, StringComparison.OrdinalIgnoreCase)))
                {
                    result = false;
                }
            }
            else if (validateSerialsType == ValidateSerialsType.WithinSameSummary)
            {
                if (allArticleInstances.Any(ai => ai.Summary == currentSummary && ai != currentInstance && string.Equals(serialNumber, ai.SerialNumber, StringComparison.OrdinalIgnoreCase)))
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns one barcode entry per scan code of the instance, or one entry built from the
        /// instance alone when it has no scan codes.
        /// </summary>
        public static List<BarcodeArticle> CreateBarcodeArticlesForArticle(ArticleInstance item)
        {
            List<BarcodeArticle> result = new List<BarcodeArticle>();
            if (item.ScanCodes != null && item.ScanCodes.Count > 0)
            {
                foreach (ScanCode scanCode in item.ScanCodes)
                {
                    BarcodeArticle newEntry = new BarcodeArticle(item, scanCode.Code);
                    result.Add(newEntry);
                }
            }
            else
            {
                BarcodeArticle newEntry = new BarcodeArticle(item);
                result.Add(newEntry);
            }
            return result;
        }
    }
}
