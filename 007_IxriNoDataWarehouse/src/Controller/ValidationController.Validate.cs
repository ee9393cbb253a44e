/*
 * Checks a process and its positions against settings-gated rules and records the results on both.
 * Validate reads the feature flags from DataCollection.CurrentInstance.IxriNoSettings and runs
 * each enabled check, collecting every returned ValidationError into one list. It wipes each
 * position's error state before the checks, which then append flags, tooltip lines and errors to
 * the same Position objects. After the checks it derives StatusOK and StatusChecked and stores an
 * overall status on the process. CalculateSummaryReservationsForPositions fills the booked,
 * reserved and available counts per position and flags overbooking, while ValidateMinimumMargin
 * flags sale prices below the configured margin over the supplier price.
 */
using System;
using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using DatabaseApi;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.DataWarehouse.Models.Config;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
    public static partial class ValidationController
    {
        /// <summary>
        /// Works in rounds so that each call to DisposalController.CalculateSummaryReservations
        /// gets at most one entry per article summary. For example, positions A(S1), B(S1), C(S2)
        /// and D(no summary): the first round sends S1 with A's days and S2 with C's days and drops
        /// D, and the second round sends S1 with B's days. Every round removes at least the first
        /// remaining position, so the loop ends.
        /// </summary>
        public static void CalculateSummaryReservationsForPositions(DataCollection dataCollection, Process process, IEnumerable<Position> positions, ProcessVariation processVariation)
        {
            // Working copy that shrinks as positions are handled; the caller's sequence is not
            // changed.
            var positionsCopy = positions.ToList();

            while (positionsCopy.Count > 0)
            {
                // Fresh per round: holds this round's distinct summaries, each with the working
                // days of the first position found for it.
                var summariesAndWorkingDays = new Dictionary<ArticleSummary, List<WorkingDay>>();
                // Positions whose summary went into this round's dictionary; only these are
                // updated after the reservation call.
                var usedPositions = new List<Position>();

                //Jede Summary muss nur einmal geprüft werden!
                foreach (var position in positionsCopy.ToList())
                {
                    // A separate list goes into the dictionary rather than the position's own
                    // WorkingDays collection.
                    var posWorkingDays = new List<WorkingDay>(position.WorkingDays);

                    // A position without a summary has nothing to reserve and is dropped for good
                    // without being updated or validated.
                    if (position.ArticleSummary != null)
                    {
                        // A second position with a summary already in this round stays in
                        // positionsCopy and is handled in a later round.
                        if (!summariesAndWorkingDays.ContainsKey(position.ArticleSummary))
                        {
                            summariesAndWorkingDays.Add(position.ArticleSummary, posWorkingDays);
                            positionsCopy.Remove(position);
                            usedPositions.Add(position);
                        }
                    }
                    else
                    {
                        positionsCopy.Remove(position);
                    }
                }

                // Runs once per round, before the loop below, which reads its counts from the same
                // summary objects that were passed in here.
                DisposalController.CalculateSummaryReservations(dataCollection.Configuration, dataCollection.Client, summariesAndWorkingDays, process.RevisionBaseName, process.Revision);

                foreach (var position in usedPositions)
                {
                    // Always true for used positions, since only positions with a summary were
                    // added.
                    if (position.ArticleSummary != null)
                    {
                        var articleSummary = position.ArticleSummary;

                        var summaries = new List<ArticleSummary>();

                        summaries.Add(articleSummary);

                        // The key date range is only set when the position has working days;
                        // otherwise the summary keeps its previous range.
                        if (position.WorkingDays != null && position.WorkingDays.Count > 0)
                        {
                            articleSummary.CountKeyDateStart = WorkingDayController.GetStartTime(position.WorkingDays);
                            articleSummary.CountKeyDateEnd = WorkingDayController.GetEndTime(position.WorkingDays);
                        }

                        // Base counts from the summary; the casts cut off fractions, so
                        // BookedSummaryAmount 7.9 becomes 7, and with CountNotBroken 10 the
                        // available count is 10 - 7 = 3.
                        position.TotalAmountCount = articleSummary.CountNotBroken;
                        position.BookedAmountCount = (int)articleSummary.BookedSummaryAmount;
                        position.ReservedAmountCount = (int)articleSummary.ReservedSummaryAmount;
                        position.AvailableAmountCount = position.TotalAmountCount - position.BookedAmountCount;


                        //If the articlesummary is an container then package articles will not be calculated over its summary
                        if (articleSummary.ArticleVariation == ArticleVariation.Container && !articleSummary.IsOffsetContainer)
                        {
                            // For a container that is not an offset container, all four counts are
                            // replaced by the ArticleController figures for this position's
                            // working-day range.
                            position.TotalAmountCount = ArticleController.CalculateTotalContainerAmount(articleSummary, WorkingDayController.GetStartTime(position.WorkingDays), WorkingDayController.GetEndTime(position.WorkingDays));
                            position.AvailableAmountCount = ArticleController.CalculateAvailableContainerAmount(dataCollection.Configuration, dataCollection.Client, dataCollection.ArticleSummaries, position.WorkingDays, articleSummary);
                            position.BookedAmountCount = ArticleController.CalculateBookedContainerAmount(dataCollection.Configuration, dataCollection.Client, dataCollection.ArticleSummaries, position.WorkingDays, articleSummary);
                            position.ReservedAmountCount = ArticleController.CalculateReservedContainerAmount(dataCollection.Configuration, dataCollection.Client, dataCollection.ArticleSummaries, position.WorkingDays, articleSummary);
                        }

                        // Clears earlier results so the checks below start from a clean position;
                        // ValidationErrors must already be non-null here.
                        position.LastCheckup = DateTime.Now;
                        position.ValidationErrorStatus = PositionValidationError.None;
                        position.StatusToolTip = string.Empty;
                        position.ValidationErrors.Clear();

                        // Amount compared with TotalAmountCount; by default it is only the booked
                        // count.
                        decimal bookedAmount = position.BookedAmountCount;

                        //if the setting is active and the varition is offer, then the offer amount will be added to the booked article amount to validate the overbooking
                        if (dataCollection.IxriNoSettings.ValidateIncludeOfferAmount && processVariation == ProcessVariation.Offer)
                        {
                            // Convert.ToInt32 rounds the decimal to the nearest whole number, with
                            // halves going to the even neighbour, so a charged amount of 2.5 adds
                            // 2.
                            bookedAmount += Convert.ToInt32(position.ChargedAmount);

                            if (position.ArticleSummary != null)
                            {
                                // Adds the charged amounts of every other position in the full
                                // input (not just this round) that shares the summary's Hashcode.
                                // Example: booked 5, this position charges 3, another charges 4,
                                // so bookedAmount is 12, which exceeds a total of 10.
                                bookedAmount += Convert.ToInt32(positions.Where(p => p.ArticleSummary != null && p.Hashcode != position.Hashcode && p.ArticleSummary.Hashcode == position.ArticleSummary.Hashcode).Sum(p => p.ChargedAmount));
                            }
                        }

                        if (!position.IgnoreForDispo)
                        {
                            // Strictly greater: booking exactly the total is allowed.
                            if (bookedAmount > position.TotalAmountCount)
                            {
                                ValidationError err = new ValidationError();

                                err.ValidationErrorType = ValidationErrorType.GetStatus(dataCollection.Configuration, "OVERBOOKING");
                                err.Description = string.Format("{0} {1} ({2})", dataCollection.Configuration.TranslationCollection.GetTranslation("ValidateErrorMessageOverbooking"), position.Name, WorkingDay.GetWorkingDaysTimeSpanString(position.WorkingDays, false));

                                position.ValidationErrorStatus |= PositionValidationError.Overbooking;
                                // Each tooltip line ends with CRLF; the last one is trimmed
                                // further down.
                                position.StatusToolTip += err.Description + "\r\n";
                                position.ValidationErrors.Add(err);
                            }
                        }

                        if (!position.IgnoreForDispo)
                        {
                            // Flags TooFewArticles when the position charges more than the total
                            // count, under the OVERBOOKING error type.
                            if (position.TotalAmountCount < position.ChargedAmount)
                            {
                                ValidationError err = new ValidationError();

                                err.ValidationErrorType = ValidationErrorType.GetStatus(dataCollection.Configuration, "OVERBOOKING");
                                err.Description = string.Format("{0} {1}", dataCollection.Configuration.TranslationCollection.GetTranslation("ValidateErrorMessageMissingArticlesCount"), position.Name);

                                position.ValidationErrorStatus |= PositionValidationError.TooFewArticles;
                                position.StatusToolTip += err.Description + "\r\n";
                                position.ValidationErrors.Add(err);
                            }
                        }

                        // StatusOK holds only when neither check above set a flag.
                        position.StatusOK = (position.ValidationErrorStatus == PositionValidationError.None);
                        position.StatusChecked = true;

                        // Removes the trailing CRLF added after the last message; a tooltip of two
                        // characters or fewer stays as it is.
                        if (position.StatusToolTip.Length > 2)
                            position.StatusToolTip = position.StatusToolTip.Substring(0, position.StatusToolTip.Length - 2);
                    }
                }
            }
        }

        /// <summary>
        /// Returns every error found. Process may be null, in which case the process-bound checks
        /// are skipped and no status is stored. If positions is null, only the person and payment
        /// checks run.
        /// </summary>
        public static List<ValidationError> Validate(Configuration configuration, DatabaseApi.Adapter.Database client, Process process, ProcessType processType, ProcessVariation processVariation, IEnumerable<Position> positions, Person oldPerson, IEnumerable<ArticleInstance> articles, IEnumerable<Transport> transports, decimal processDiscount, Country country)
        {
            // Only these four variations count as orders that reserve stock; the quantity checks
            // below require it.
            bool isComputedOrder = (processVariation == ProcessVariation.Offer || processVariation == ProcessVariation.Confirmation || processVariation == ProcessVariation.Inquiry || processVariation == ProcessVariation.Order);

            List<ValidationError> allValidationErrors = new List<ValidationError>();

            Person person = null;

            // For an archive copy the person is reloaded by its SourceHashcode, otherwise by its
            // own Hashcode, so the checks use the current person record.
            if (oldPerson != null)
                person = DataCollection.CurrentInstance.GetPerson(oldPerson is IArchiveCopy ? (oldPerson as IArchiveCopy).SourceHashcode : oldPerson.Hashcode, true);

            // False when there is no process.
            bool isLimitReleased = false;

            if (process != null)
                isLimitReleased = process.LimitReleased;

            if (DataCollection.CurrentInstance.IxriNoSettings.ValidatePersonUserLimits)
            {
                allValidationErrors.AddRange(ValidatePersonUserLimits(configuration, positions, processDiscount, processType, processVariation, isLimitReleased));
            }

            if (DataCollection.CurrentInstance.IxriNoSettings.ValidatePaymentTerms && process != null)
            {
                // The advance-payment check applies only to delivery notes whose payment is marked
                // as advance payment.
                if (process.ProcessVariation.Value == "DELIVERYNOTE" && process.Payment != null && process.Payment.IsAdvancePayment)
                {
                    allValidationErrors.AddRange(ValidatePaymentInAdvance(configuration, client, process));
                }
            }

            if (DataCollection.CurrentInstance.IxriNoSettings.ValidateIsBlocked)
            {
                allValidationErrors.AddRange(ValidatePersonIsLocked(configuration, client, process, person));
            }

            if (positions != null)
            {
                foreach (var position in positions)
                {
                    // Resets every position before any check runs, because the checks only append
                    // to these fields; a fresh list is assigned even where ValidationErrors was
                    // null.
                    position.ValidationErrorStatus = PositionValidationError.None;
                    position.ValidationErrors = new List<ValidationError>();
                    position.StatusToolTip = string.Empty;
                }

                if (isComputedOrder && DataCollection.CurrentInstance.IxriNoSettings.ValidateSummariesForOverbooking && processType.Value != "CHARTERPROCESS" && processType.Value != "PURCHASEPROCESS")
                {
                    // Skipped only when DoNotValidateSellingAmount is set and the process is a
                    // selling process.
                    if (!DataCollection.CurrentInstance.IxriNoSettings.DoNotValidateSellingAmount || processType != ProcessType.SellingProcess)
                    {
                        // Process may be null here; revision then falls back to a null base name
                        // and revision 0.
                        allValidationErrors.AddRange(ValidateSummaryOverbooking(DataCollection.CurrentInstance, processVariation, process, positions, process?.RevisionBaseName, process?.Revision ?? 0));
                    }
                }


                // Runs unconditionally for any non-null positions; the isComputedOrder flag is
                // passed on for the callee to decide.
                allValidationErrors.AddRange(ValidateTemporaryWarehouseAvailabilities(DataCollection.CurrentInstance, processVariation, processType, positions, isComputedOrder, false));

                if (isComputedOrder && DataCollection.CurrentInstance.IxriNoSettings.ValidateInstancesAssignmentForOverbooking && processType.Value != "SERVICEPROCESS" && processType.Value != "CHARTERPROCESS" && processType.Value != "PURCHASEPROCESS")
                {
                    allValidationErrors.AddRange(ValidateOverbooking(configuration, client, process, positions));
                }

                if (isComputedOrder && DataCollection.CurrentInstance.IxriNoSettings.ValidateInstancesAssignmentForOverreservation && processType.Value != "SERVICEPROCESS" && processType.Value != "CHARTERPROCESS" && processType.Value != "PURCHASEPROCESS")
                {
                    allValidationErrors.AddRange(ValidateOverreservation(configuration, client, process, positions));
                }

                // Stays empty when there is no process, so the underbooking check gets no delivery
                // status data.
                List<ArticleDeliveryStatusHelper> helper = new List<ArticleDeliveryStatusHelper>();

                if (process != null)
                    helper = ArticleDeliveryStatusHelper.LoadHelperForRootProcess(configuration, client, process.RootProcessHashcode, false);

                // Unlike overbooking and overreservation, this check also runs for service
                // processes.
                if (isComputedOrder && DataCollection.CurrentInstance.IxriNoSettings.ValidateInstancesAssignmentForUnderbooking && processType.Value != "CHARTERPROCESS" && processType.Value != "PURCHASEPROCESS")
                {
                    allValidationErrors.AddRange(ValidateUnderbooking(configuration, client, process, helper, positions));
                }

                if (isComputedOrder && DataCollection.CurrentInstance.IxriNoSettings.ValidateSuppliesMinimumOrderAmountForSellingRental && processType.Value != "CHARTERPROCESS" && processType.Value != "PURCHASEPROCESS")
                {
                    allValidationErrors.AddRange(ValidateMinimumOrder(configuration, client, process, positions));
                }

                // The supplier minimum and maximum order checks apply only to charter and purchase
                // processes, the opposite of the selling and rental minimum-order check above.
                if (isComputedOrder && DataCollection.CurrentInstance.IxriNoSettings.ValidateSuppliesMinimumOrderAmountForPurchaseCharter)
                {
                    if (processType.Value == "CHARTERPROCESS" || processType.Value == "PURCHASEPROCESS")
                    {
                        allValidationErrors.AddRange(ValidateSupplierMinimumOrder(configuration, client, process, positions));
                    }
                }

                if (isComputedOrder && DataCollection.CurrentInstance.IxriNoSettings.ValidateSuppliesMaximumOrderAmount)
                {
                    if (processType.Value == "CHARTERPROCESS" || processType.Value == "PURCHASEPROCESS")
                    {
                        allValidationErrors.AddRange(ValidateMaximumOrder(configuration, client, process, positions));
                    }
                }

                if (DataCollection.CurrentInstance.IxriNoSettings.ValidateCreditLimit)
                {
                    // Credit limit is checked when there is no process, or when the process has no
                    // delivery release and is not paid in advance.
                    if (process == null || (process != null && !process.DeliveryRelease))
                    {
                        if (process == null || process.Payment == null || !process.Payment.IsAdvancePayment)
                        {
                            allValidationErrors.AddRange(ValidateCreditLimit(configuration, client, person, positions, processDiscount));
                        }
                    }
                }

                if (DataCollection.CurrentInstance.IxriNoSettings.ValidateReminder)
                {
                    allValidationErrors.AddRange(ValidateReminder(configuration, client, person));
                }

                if (DataCollection.CurrentInstance.IxriNoSettings.ValidatePersonInstances)
                {
                    allValidationErrors.AddRange(ValidateMultipleCrewBooking(configuration, client, process, positions));
                }

                if (DataCollection.CurrentInstance.IxriNoSettings.ValidateDimensionsWeight && processType.Value != "CHARTERPROCESS" && processType.Value != "PURCHASEPROCESS")
                {
                    // Runs when there is no process or when either the outbound or the return
                    // shipping exists and is not a pickup. The length and volume checks below use
                    // the same condition.
                    if (process == null || (process != null && process.Shipping != null && process.Shipping.IsPickup == false) || (process == null || (process != null && process.ShippingReturn != null && process.ShippingReturn.IsPickup == false)))
                    {
                        allValidationErrors.AddRange(ValidateMaximumWeight(configuration, client, positions, transports));
                    }
                }

                if (DataCollection.CurrentInstance.IxriNoSettings.ValidateDimensionsLength && processType.Value != "CHARTERPROCESS" && processType.Value != "PURCHASEPROCESS")
                {
                    if (process == null || (process != null && process.Shipping != null && process.Shipping.IsPickup == false) || (process == null || (process != null && process.ShippingReturn != null && process.ShippingReturn.IsPickup == false)))
                    {
                        allValidationErrors.AddRange(ValidateMaximumLength(configuration, client, positions, transports));
                    }
                }

                if (DataCollection.CurrentInstance.IxriNoSettings.ValidateDimensionsVolume && processType.Value != "CHARTERPROCESS" && processType.Value != "PURCHASEPROCESS")
                {
                    if (process == null || (process != null && process.Shipping != null && process.Shipping.IsPickup == false) || (process == null || (process != null && process.ShippingReturn != null && process.ShippingReturn.IsPickup == false)))
                    {
                        allValidationErrors.AddRange(ValidateMaximumVolume(configuration, client, positions, transports));
                    }
                }

                if (DataCollection.CurrentInstance.IxriNoSettings.ValidateDrivers)
                {
                    // Unlike the dimension checks, the driver licence check needs a process with a
                    // delivery or return that is not a pickup.
                    if ((process != null && process.Shipping != null && process.Shipping.IsPickup == false) || (process != null && process.ShippingReturn != null && process.ShippingReturn.IsPickup == false))
                    {
                        allValidationErrors.AddRange(ValidateDriverLicences(configuration, client, process, positions, transports));
                    }
                }

                if (DataCollection.CurrentInstance.IxriNoSettings.ValidateInstancesDeviceCheckDuringRuntime)
                {
                    allValidationErrors.AddRange(ValidateInstancesDeviceCheckDuringRuntime(configuration, client, process, positions));
                }

                if (DataCollection.CurrentInstance.IxriNoSettings.ValidateInstancesBroken)
                {
                    allValidationErrors.AddRange(ValidateBrokenArticles(configuration, client, process, positions));
                }

                if (DataCollection.CurrentInstance.IxriNoSettings.ValidatePostionHasAccount)
                {
                    allValidationErrors.AddRange(ValidatePositionsHaveAccount(configuration, client, process, positions));
                }

                if (DataCollection.CurrentInstance.IxriNoSettings.ValidatePostionHasCostCenter)
                {
                    allValidationErrors.AddRange(ValidatePositionsHaveCostCenters(configuration, client, process, positions));
                }

                if (DataCollection.CurrentInstance.IxriNoSettings.ValidateInstancesRentalFullyReturned && process != null)
                {
                    // Only rental, installation and manufacturing processes are checked for fully
                    // returned rental articles.
                    if (processType == ProcessType.RentalProcess || processType == ProcessType.InstallationProcess || processType == ProcessType.ManufacturingProcess)
                        allValidationErrors.AddRange(ValidateRentalArticlesFullyReturned(configuration, client, process));
                }

                if (DataCollection.CurrentInstance.IxriNoSettings.ValidateInstancesMultipleArticleBooking && process != null)
                {
                    if (processType == ProcessType.RentalProcess || processType == ProcessType.InstallationProcess || processType == ProcessType.ManufacturingProcess)
                    {
                        if (process.ProcessVariation != null)
                        {
                            if (process.ProcessVariation.Value == "CONFIRMATION" || process.ProcessVariation.Value == "OFFER")
                            {
                                // This and the following article checks use process.Positions
                                // rather than the positions argument.
                                allValidationErrors.AddRange(ValidateMultipleArticleBooking(configuration, client, process, process.Positions));
                            }
                        }
                    }
                }

                if (DataCollection.CurrentInstance.IxriNoSettings.ValidateInstancesTemporaryArticles && process != null)
                {
                    if (processType == ProcessType.RentalProcess || processType == ProcessType.InstallationProcess || processType == ProcessType.ManufacturingProcess)
                    {
                        if (process.ProcessVariation != null)
                        {
                            if (process.ProcessVariation.Value == "CONFIRMATION")
                            {
                                allValidationErrors.AddRange(ValidateTemporaryArticles(configuration, client, process, process.Positions));
                            }
                        }
                    }
                }

                if (DataCollection.CurrentInstance.IxriNoSettings.ValidateInstancesExternalArticles && process != null)
                {
                    if (processType == ProcessType.RentalProcess || processType == ProcessType.InstallationProcess || processType == ProcessType.ManufacturingProcess)
                    {
                        if (process.ProcessVariation != null)
                        {
                            if (process.ProcessVariation.Value == "CONFIRMATION")
                            {
                                allValidationErrors.AddRange(ValidateExternalArticles(configuration, client, process, process.Positions));
                            }
                        }
                    }
                }

                if (DataCollection.CurrentInstance.IxriNoSettings.ValidateInstancesArchivedArticles && process != null)
                {
                    if (processType == ProcessType.RentalProcess || processType == ProcessType.InstallationProcess || processType == ProcessType.ManufacturingProcess || processType == ProcessType.SellingProcess)
                    {
                        if (process.ProcessVariation != null)
                        {
                            if (process.ProcessVariation.Value == "CONFIRMATION" || process.ProcessVariation.Value == "OFFER")
                            {
                                allValidationErrors.AddRange(ValidateArchivedArticles(configuration, client, process, process.Positions));
                            }
                        }
                    }
                }


                // Translation completeness is checked for the same types and variations as
                // archived articles.
                if (DataCollection.CurrentInstance.IxriNoSettings.ValidateFullyTranslatedArticles && process != null)
                {
                    if (processType == ProcessType.RentalProcess || processType == ProcessType.InstallationProcess || processType == ProcessType.ManufacturingProcess || processType == ProcessType.SellingProcess)
                    {
                        if (process.ProcessVariation != null)
                        {
                            if (process.ProcessVariation.Value == "CONFIRMATION" || process.ProcessVariation.Value == "OFFER")
                            {
                                allValidationErrors.AddRange(ValidateFullyTranslatedArticles(configuration, client, process, process.Positions));
                            }
                        }
                    }
                }



                if (DataCollection.CurrentInstance.IxriNoSettings.ValidateMinimumMargin )
                {
                    // Always true inside this block, which already requires positions.
                    if (positions != null)
                        allValidationErrors.AddRange(ValidateMinimumMargin(configuration, processVariation, positions));
                }


                if (DataCollection.CurrentInstance.IxriNoSettings.ValidateRequiredDocumentDuringProcessValidation )
                {
                    if (positions != null) { 
                        // Required documents are checked per article when a country is given or
                        // the process defines required document groups.
                        if (country != null ||  (process != null && process.ProcessRequiredDocumentDefinitionGroups.Count > 0))
                            allValidationErrors.AddRange(ValidateRequiredDocumentsArticle(DataCollection.CurrentInstance, process, positions,country));
                }
                }

                // Process-level required documents need at least one definition group.
                if (DataCollection.CurrentInstance.IxriNoSettings.ValidateRequiredDocumentProcess && process != null)
                {
                    if (process.ProcessRequiredDocumentDefinitionGroups.Count > 0)
                        allValidationErrors.AddRange(ValidateRequiredDocumentsProcess(DataCollection.CurrentInstance, process));
                }

                

                // Runs for all positions whatever the settings, even with a null process.
                allValidationErrors.AddRange(ValidateProcessShipping(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client, process, positions));


                // Final pass over all positions after every check has appended its messages:
                // derives StatusOK from the accumulated flags and trims the last CRLF from the
                // tooltip.
                foreach (var position in positions)
                {
                    position.StatusOK = (position.ValidationErrorStatus == PositionValidationError.None);
                    position.StatusChecked = true;

                    if (position.StatusToolTip.Length > 2)
                        position.StatusToolTip = position.StatusToolTip.Substring(0, position.StatusToolTip.Length - 2);
                }
            }

            // Any error, whether process-level or position-level, makes the status non-clean;
            // offers get SoftErrors instead of Errors.
            if (process != null)
            {
                if (allValidationErrors.Count > 0 && process.ProcessVariation.Value == "OFFER")
                {
                    process.ValidationStatus = ValidationStatus.SoftErrors;
                }
                else if (allValidationErrors.Count > 0)
                {
                    process.ValidationStatus = ValidationStatus.Errors;
                }
                else
                {
                    process.ValidationStatus = ValidationStatus.NoErrors;
                }

                // Marks the stored status as computed and records when.
                process.ValidationStatusPrecalculationDate = DateTime.Now;
                process.ValidationStatusPrecalculated = true;
            }

            return allValidationErrors;
        }

        /// <summary>
        /// Flags consumable and selling positions in confirmations or offers whose unit price falls
        /// below the supplier price plus the article's minimum margin. It also writes the flag,
        /// tooltip line and error onto each failing position.
        /// </summary>
        private static List<ValidationError> ValidateMinimumMargin(Configuration configuration, ProcessVariation processVariation, IEnumerable<Position> positions)
        {

            List<ValidationError> errors = new List<ValidationError>();
            // The error type and texts are looked up once and shared by every error this call
            // creates.
            var validationError = ValidationErrorType.GetStatus(configuration, "MINIMUM_MARGIN");
            var validationMessage = configuration.TranslationCollection.GetTranslation("ValidateErrorMessageMinimumMargin");
            var helpMessage = configuration.TranslationCollection.GetTranslation("ValidateHelpMessageMinimumMargin");
            foreach (var pos in positions)
            {
                if (pos.ArticleSummary != null)
                    if (pos.ArticleSummary.ArticleType == ArticleType.Consumable || pos.ArticleSummary.ArticleType == ArticleType.Selling)
                        if (processVariation==ProcessVariation.Confirmation || processVariation==ProcessVariation.Offer)
                        {
                            // Requires at least one supply, a top-level position (empty
                            // ParentPositionHashcode) and a positive charged amount, which also
                            // rules out dividing by zero.
                            if (pos.ArticleSummary.Supplies != null && pos.ArticleSummary.Supplies.Count >0 && string.IsNullOrEmpty(pos.ParentPositionHashcode) && pos.ChargedAmount>decimal.Zero)
                            {
                                // Net unit price of the position.
                                var price=(pos.TotalNet / pos.ChargedAmount);

                                // Compares against the first supply after ordering by Position,
                                // then by CalculatedPriceNormalized, raised by MinimumMargin
                                // percent. Example: supply price 8 with margin 25 gives 8 * 1.25 =
                                // 10; TotalNet 45 for 5 units gives 9, which is below 10, so an
                                // error is raised.
                                if (price < pos.ArticleSummary.Supplies.OrderBy(s => s.Position).ThenBy(s => s.CalculatedPriceNormalized).First().CalculatedPriceNormalized * (decimal.One + (pos.ArticleSummary.MinimumMargin / 100)))
                                {

                                    ValidationError err = new ValidationError();

                                    err.ValidationErrorType = validationError;
                                    err.Description = string.Format("{0} {1}", validationMessage, pos.ArticleSummary.Name);
                                    err.Help = helpMessage;

                                    pos.ValidationErrorStatus |= PositionValidationError.MinimumMargin;
                                    pos.StatusToolTip += err.Description +  "\r\n";
                                    // Guards callers that did not reset the positions first, such
                                    // as IsValidMinimumMargin.
                                    if (pos.ValidationErrors == null)
                                        pos.ValidationErrors = new List<ValidationError>();

                                    pos.ValidationErrors.Add(err);
                                    // The same error object goes to the position and to the
                                    // returned list.
                                    errors.Add(err);
                                }
                            }
                        }
            }

            return errors;
        }

        public static bool IsValidMinimumMargin(Configuration configuration, ProcessVariation processVariation, IEnumerable<Position> positions)
        {
            // True when no position fails the margin check; failing positions are still marked
            // with the flag, a tooltip line and an error, as in a full validation.
            return ValidateMinimumMargin(configuration, processVariation,positions).Count==0;

        }
    }



}
