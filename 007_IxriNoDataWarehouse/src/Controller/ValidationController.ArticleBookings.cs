/*
 * Validations that run over a process's positions and collect ValidationError objects, each with a
 * translated description and help text. The temporary-warehouse check asks the availability
 * calculator for each working day, stores per-warehouse minimum availabilities on each position,
 * and reports positions whose source warehouse has none or a negative value. The underbooking
 * check compares charged amounts with assigned articles or stock. The remaining private checks
 * scan the assigned article instances for double bookings across overlapping working days,
 * unconfirmed temporary rentals, external rentals and archived articles. Every method returns its
 * own error list.
 */
using DatabaseApi.Adapter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;
namespace IxriNo.DataWarehouse.Controller {
	public static partial class ValidationController {

		/// <summary>
		/// Returns an empty list unless all gates on the next lines pass. When they do, it writes
		/// TemporaryWarehouseMinAvailabilities on each checked position and clears
		/// StatusSourceWarehouseNotCalculated on every position as side effects.
		/// </summary>
		public static List<ValidationError> ValidateTemporaryWarehouseAvailabilities(DataCollection dataCollection, ProcessVariation processVariation, ProcessType processType, IEnumerable<Position> positions, bool validateArticleAmounts, bool useCachedAvailabilities) {
			List<ValidationError> errors = new List<ValidationError>();
			Position firstPosition = positions.FirstOrDefault();

			// The source warehouse is taken from the first position's process only, so all
			// positions are assumed to belong to that process.
			if (validateArticleAmounts && dataCollection.IxriNoSettings.EnableTemporaryWarehouseAvailabilityCalculation && processVariation == ProcessVariation.Confirmation && !processType.In(ProcessType.CharterProcess, ProcessType.PurchaseProcess, ProcessType.SellingProcess, ProcessType.ServiceProcess) && firstPosition != null && firstPosition.Process != null && firstPosition.Process.SourceWarehouse != null) {
				Warehouse warehouse = firstPosition.Process.SourceWarehouse;
				if (warehouse != null) {
					// Only article and supply-article positions with a summary and a first working
					// day take part. Availabilities are calculated once per calendar date, so two
					// positions starting on the same day share one calculation.
					foreach (IGrouping<DateTime?, Position> group in positions.Where(pos => pos.PositionType.In(PositionType.Article, PositionType.SupplyArticle) && pos.ArticleSummary != null && pos.FirstWorkingDay.HasValue).GroupBy<Position, DateTime?>(p => p.FirstWorkingDay?.Date)) {
						if (group.Key.HasValue) {
							List<ArticleSummary> articleSummaries = new List<ArticleSummary>();
							// Summaries are collected from all positions, not only the current
							// date group. Distinct keeps each summary once, so a blueprint
							// container's sub-articles are also in the calculation.
							articleSummaries.AddRange(positions.Where(p => p.ArticleSummary != null).Select(p => p.ArticleSummary).Distinct());

							// Keyed by the summary hashcode, so one key can hold several helpers,
							// one per warehouse.
							ILookup<string, TemporaryWarehouseAvailabilityController.TemporaryWarehouseAvailabilityHelper> lookup = TemporaryWarehouseAvailabilityController.CalculateTemporaryWarehouseAvailabilities(dataCollection, articleSummaries, group.Key.Value, dataCollection.IxriNoSettings.AvailabilityOverviewIncludeOffersWithProbability, false, useCachedAvailabilities, false)
															   .ToLookup(helper => helper.ArticleSummary?.Hashcode);

							foreach (Position pos in group) {
								// An ILookup returns an empty sequence for a missing key. The
								// dictionary then stays empty and the position is reported at the
								// check further down.
								IEnumerable<TemporaryWarehouseAvailabilityController.TemporaryWarehouseAvailabilityHelper> helpers = lookup[pos.ArticleSummary?.Hashcode];
								if (helpers != null) {
									Dictionary<string, decimal> availabilityDictionary = new Dictionary<string, decimal>();
									foreach (TemporaryWarehouseAvailabilityController.TemporaryWarehouseAvailabilityHelper helper in helpers) {

										if (pos.ArticleSummary?.IsBlueprintContainer == false) { //normal positions
											// Only the first helper per warehouse hashcode is
											// kept. A helper without a warehouse is stored under
											// the empty-string key.
											if (!availabilityDictionary.ContainsKey(helper.Warehouse?.Hashcode ?? "")) {
												availabilityDictionary.Add(helper.Warehouse?.Hashcode ?? "", helper.Value);
											}
										} else { //blueprint containers
											// The indexed dictionary holds only the positions of
											// the current date group, so sub-positions are
											// searched among positions starting on the same day.
											IndexedStorableDictionary<Position> relevantPositions = new IndexedStorableDictionary<Position>();
											Process.AddPositionListIndizes(relevantPositions);
											relevantPositions.AddRange(group);

											StorableDictionary<Position> subPositions = PositionController.GetSubPositions(relevantPositions, pos, true, false, false, false);

											//Calculate the availability of the blueprint container itself (minimum availability of associated Articles = max count / container amount)
											decimal minAvailability = -1;
											// If no sub-position yields a figure, minAvailability
											// stays -1.
											foreach (Position subPos in subPositions) {
												// Only the sub-article's availability in the same
												// warehouse as the current helper is used.
												var subHelper = lookup[subPos.ArticleSummary?.Hashcode].FirstOrDefault(h => h.Warehouse?.Hashcode == helper.Warehouse?.Hashcode);//Filter by warehouse
												// A zero charged amount on the container or the
												// sub-position would divide by zero, so it is skipped.
												if (subHelper != null && pos.ChargedAmount != 0 && subPos.ChargedAmount != 0) {
													// This gives how many containers the sub-article's
													// stock can fill. Example: container charged 2,
													// sub-position charged 4, availability 6 gives (4 +
													// 6) / (4 / 2) = 5. The cast to int truncates
													// fractions.
													int amount = (int)((subPos.ChargedAmount + subHelper.Value) / (subPos.ChargedAmount / pos.ChargedAmount));
													if (amount < minAvailability || minAvailability == -1) {
														minAvailability = amount;
													}
												}
											}
											// This overwrites the shared helper's Value in place.
											// Continuing the example, 5 containers minus the 2
											// charged leaves 3.
											helper.Value = minAvailability - pos.ChargedAmount;

											if (!availabilityDictionary.ContainsKey(helper.Warehouse?.Hashcode ?? "")) {
												availabilityDictionary.Add(helper.Warehouse?.Hashcode ?? "", helper.Value);
											}

										}
									}

									// The dictionary is replaced for each position, so values from
									// an earlier validation run do not carry over.
									pos.TemporaryWarehouseMinAvailabilities = availabilityDictionary;

									// A position is reported when its source warehouse has no
									// entry or a negative availability. A value of zero still
									// passes.
									if (!pos.TemporaryWarehouseMinAvailabilities.ContainsKey(warehouse.Hashcode) || pos.TemporaryWarehouseMinAvailabilities[warehouse.Hashcode] < 0) {
										ValidationError error = new ValidationError();
										error.ValidationErrorType = ValidationErrorType.GetStatus(dataCollection.Configuration, "NOTEMPORARYWAREHOUSEAVAILABILITY");
										error.Description = string.Format(dataCollection.Configuration.TranslationCollection.GetTranslation("ValidateErrorMessageNoTemporaryWarehouseAvailability"), pos.Name, warehouse.Name);
										error.Help = dataCollection.Configuration.TranslationCollection.GetTranslation("ValidateHelpMessageNoTemporaryWarehouseAvailability");
										errors.Add(error);
									}
								}
							}
						}
					}

					// This runs even when no group produced a lookup, as long as the source
					// warehouse is set.
					foreach (Position pos in positions) {
						pos.StatusSourceWarehouseNotCalculated = false;
					}
				}
			}

			return errors;
		}

		/// <summary>
		/// Works in two passes. The first looks at instance-managed positions, or positions without
		/// a summary. The second looks at charged amounts beyond stock for mass articles or
		/// positions ignored for dispo. Each error is also attached to the position, its status
		/// flag and its tooltip.
		/// </summary>
		public static List<ValidationError> ValidateUnderbooking(Configuration configuration, Database client, Process process, List<ArticleDeliveryStatusHelper> oldHelper, IEnumerable<Position> positions) {
			List<ValidationError> errors = new List<ValidationError>();

			foreach (Position pos in positions) {
				// For instance-managed positions, underbooking means fewer article instances
				// assigned than charged. Example: charged 5 with 3 articles assigned is reported;
				// configurable positions are skipped.
				if (pos.PositionType.In(PositionType.Article, PositionType.Service) && !pos.IsConfigurable && pos.ChargedAmount > pos.Articles.Count) {
					if (pos.ArticleSummary == null || pos.ArticleSummary.ManagementType == ArticleManagementType.Instance) {
						// Positions ignored for dispo are left to the second pass, where they are
						// checked against the summary amount instead.
						if (!pos.IgnoreForDispo) {
							ValidationError error = new ValidationError();
							error.ValidationErrorType = ValidationErrorType.GetStatus(configuration, "UNDERBOOKING");
							error.Description = string.Format("{0} {1}", configuration.TranslationCollection.GetTranslation("ValidateErrorMessageUnderbooking"), pos.DisplayIndex);
							error.Help = configuration.TranslationCollection.GetTranslation("ValidateHelpMessageUnderbooking");
							error.ErrorSourcePositionHashcodes.Add(pos.Hashcode);
							pos.ValidationErrorStatus |= PositionValidationError.Underbooking;
							// Each error line is appended with CRLF, so several errors on one
							// position stack up in the tooltip.
							pos.StatusToolTip += error.Description + "\r\n";
							pos.ValidationErrors.Add(error);
							errors.Add(error);
						}
					}
				}
			}

			// The delivery status is rebuilt from DataCollection.CurrentInstance, not from the
			// configuration and client passed in.
			var newHelper = ArticleDeliveryController.CreateArticleDeliveryStatusHelperForRootProcess(DataCollection.CurrentInstance, process, true, true, true, true);

			foreach (Position pos in positions) {
				// Sums the retrieved quantity changes of helpers tied to this position, either as
				// the source or as the target position.
				var chargedExternal = newHelper
					.Where(adsh => adsh.SourcePositionHashcode == pos.Hashcode || adsh.PositionHashcode == pos.Hashcode)
					.Sum(adsh => adsh.RetrievedQuantityDelta);

				// The externally retrieved part is subtracted before comparing with stock.
				// Example: charged 10, external 3, summary amount 6 gives 7 > 6, so an error is
				// raised. Only effectively charged positions are considered.
				if (pos.PositionType.In(PositionType.Article, PositionType.Service) && pos.ArticleSummary != null && pos.IsChargedEffective && (pos.ChargedAmount - chargedExternal) > pos.ArticleSummary.Amount) {
					// Instance-managed positions that are not ignored for dispo were already
					// handled by the first pass.
					if (pos.ArticleSummary.ManagementType == ArticleManagementType.MassArticle || pos.IgnoreForDispo) {
						ValidationError error = new ValidationError();
						error.ValidationErrorType = ValidationErrorType.GetStatus(configuration, "UNDERBOOKING");
						error.Description = string.Format("{0} {1}", configuration.TranslationCollection.GetTranslation("ValidateErrorMessageUnderbookingMassArticle"), pos.DisplayIndex);
						error.Help = configuration.TranslationCollection.GetTranslation("ValidateHelpMessageUnderbookingMassArticle");
						error.ErrorSourcePositionHashcodes.Add(pos.Hashcode);
						pos.ValidationErrorStatus |= PositionValidationError.Underbooking;
						pos.StatusToolTip += error.Description + "\r\n";
						pos.ValidationErrors.Add(error);
						errors.Add(error);
					}
				}
			}

			return errors;
		}

		/// <summary>
		/// Compares every unordered pair of positions once. With zero or one position the loops do
		/// not run and the list stays empty.
		/// </summary>
		private static List<IxriNo.DataWarehouse.Models.ValidationError> ValidateMultipleArticleBooking(IxriNo.DataWarehouse.Models.Config.Configuration configuration, Database client, IxriNo.DataWarehouse.Models.Storable.Process process, IxriNo.DataWarehouse.Models.StorableDictionary<IxriNo.DataWarehouse.Models.Storable.Position> positions) {
			IxriNo.DataWarehouse.Models.Storable.Position[] p = positions.ToArray();
			var validationErrors = new List<IxriNo.DataWarehouse.Models.ValidationError>();

			for (int i = 0; i < p.Length - 1; i++) {
				for (int m = i + 1; m < p.Length; m++) {
					// Article comparison is only done when the working-day ranges of the two
					// positions overlap.
					if (WorkingDayController.WorkingDaysOverlap(p[i].WorkingDays, p[m].WorkingDays)) {
						//Some articles can be placed multiple times, therefore we have to check all articles to find double bookings
						ComparePositionArticles(configuration, p[i], p[m], validationErrors);
					}
				}
			}
			return validationErrors;
		}

		//Searches for equal articles in both collections and generates errors if equal articles were found.
		private static void ComparePositionArticles(IxriNo.DataWarehouse.Models.Config.Configuration configuration, IxriNo.DataWarehouse.Models.Storable.Position position1, IxriNo.DataWarehouse.Models.Storable.Position position2, List<IxriNo.DataWarehouse.Models.ValidationError> validationErrors) {
			// Articles from both positions go into one list, so an article listed twice within one
			// position also counts as a duplicate.
			List<IxriNo.DataWarehouse.Models.Storable.ArticleInstance> articles1 = new List<IxriNo.DataWarehouse.Models.Storable.ArticleInstance>();

			articles1.AddRange(position1.Articles.Where(pa => pa.Article != null).Select(pa => pa.Article));
			articles1.AddRange(position2.Articles.Where(pa => pa.Article != null).Select(pa => pa.Article));

			if (articles1.Count > 0) {
				// Only rental articles are grouped by hashcode. Each hashcode seen more than once
				// yields one error, named by its first instance.
				foreach (IGrouping<string, IxriNo.DataWarehouse.Models.Storable.ArticleInstance> group in articles1.Where(article => article.Summary.ArticleType == IxriNo.DataWarehouse.Models.Enum.ArticleType.Rental).GroupBy(article => article.Hashcode).Where(igrouping => igrouping.Count() > 1)) {
					// Articles with an empty hashcode would all fall into one group, so that group
					// is skipped.
					if (!String.IsNullOrEmpty(group.Key)) {
						ValidationError error = new ValidationError();
						error.ValidationErrorType = ValidationErrorType.GetStatus(configuration, "DOUBLE_ARTICLE");
						error.Description = configuration.TranslationCollection.GetTranslation("ValidateErrorMessageDoubleArticle");
						error.Help = String.Format(configuration.TranslationCollection.GetTranslation("ValidateHelpMessageDoubleArticle"), group.First().ToString());
						validationErrors.Add(error);
					}
				}
			}
		}

		/// <summary>
		/// Reports each external, temporary rental, crew or transport article that is not yet
		/// confirmed, one error per article.
		/// </summary>
		private static List<IxriNo.DataWarehouse.Models.ValidationError> ValidateTemporaryArticles(IxriNo.DataWarehouse.Models.Config.Configuration configuration, Database client, IxriNo.DataWarehouse.Models.Storable.Process process, IEnumerable<IxriNo.DataWarehouse.Models.Storable.Position> positions) {
			var validationErrors = new List<IxriNo.DataWarehouse.Models.ValidationError>();
			List<IxriNo.DataWarehouse.Models.Storable.ArticleInstance> articles = new List<IxriNo.DataWarehouse.Models.Storable.ArticleInstance>();
			foreach (IxriNo.DataWarehouse.Models.Storable.Position pos in positions) {
				articles.AddRange(pos.Articles.Where(pa => pa.Article != null).Select(pa => pa.Article));
			}

			if (articles.Count > 0) {
				// Rental and crew are matched by the string value of the type, while transport is
				// compared against the enum.
				foreach (IxriNo.DataWarehouse.Models.Storable.ArticleInstance article in articles.Where(article => (article.Summary.ArticleType.Value == "RENTAL" || (article.Summary.ArticleType.Value == "CREW") || (article.Summary.ArticleType == IxriNo.DataWarehouse.Models.Enum.ArticleType.Transport)) && article.IsExternal && article.IsTemporary && !article.IsConfirmed).ToList()) {
					ValidationError error = new ValidationError();
					error.ValidationErrorType = ValidationErrorType.GetStatus(configuration, "RENTING_NOT_CONFIRMED");
					error.Description = configuration.TranslationCollection.GetTranslation("ValidateErrorMessageRentingNotConfirmed");
					error.Help = String.Format(configuration.TranslationCollection.GetTranslation("ValidateHelpMessageRentingNotConfirmed"), article.Summary.Name);
					validationErrors.Add(error);
				}
			}
			return validationErrors;
		}

		/// <summary>
		/// Reports each external article of these three types that is not temporary, one error per
		/// article.
		/// </summary>
		private static List<IxriNo.DataWarehouse.Models.ValidationError> ValidateExternalArticles(IxriNo.DataWarehouse.Models.Config.Configuration configuration, Database client, IxriNo.DataWarehouse.Models.Storable.Process process, IEnumerable<IxriNo.DataWarehouse.Models.Storable.Position> positions) {
			var validationErrors = new List<IxriNo.DataWarehouse.Models.ValidationError>();
			List<IxriNo.DataWarehouse.Models.Storable.ArticleInstance> articles = new List<IxriNo.DataWarehouse.Models.Storable.ArticleInstance>();
			foreach (IxriNo.DataWarehouse.Models.Storable.Position pos in positions) {
				articles.AddRange(pos.Articles.Where(pa => pa.Article != null).Select(pa => pa.Article));
			}

			if (articles.Count > 0) {
				// This is the complement of the temporary check above. An external article is
				// reported here when it is not temporary, and there when it is temporary and
				// unconfirmed.
				foreach (IxriNo.DataWarehouse.Models.Storable.ArticleInstance article in articles.Where(article => (article.Summary.ArticleType == IxriNo.DataWarehouse.Models.Enum.ArticleType.Rental || article.Summary.ArticleType == IxriNo.DataWarehouse.Models.Enum.ArticleType.Crew || article.Summary.ArticleType == IxriNo.DataWarehouse.Models.Enum.ArticleType.Transport) && article.IsExternal && !article.IsTemporary).ToList()) {
					ValidationError error = new ValidationError();
					error.ValidationErrorType = ValidationErrorType.GetStatus(configuration, "RENTING_EXTERNAL_USED");
					error.Description = configuration.TranslationCollection.GetTranslation("ValidateErrorMessageRentingExternalUsed");
					error.Help = String.Format(configuration.TranslationCollection.GetTranslation("ValidateHelpMessageRentingExternalUsed"), article.Summary.Name);
					validationErrors.Add(error);
				}
			}
			return validationErrors;
		}

		/// <summary>
		/// Reports one error per archived article, with the help text naming the article and its
		/// position number.
		/// </summary>
		private static List<IxriNo.DataWarehouse.Models.ValidationError> ValidateArchivedArticles(IxriNo.DataWarehouse.Models.Config.Configuration configuration, Database client, IxriNo.DataWarehouse.Models.Storable.Process process, IEnumerable<IxriNo.DataWarehouse.Models.Storable.Position> positions) {
			var validationErrors = new List<IxriNo.DataWarehouse.Models.ValidationError>();

			foreach (IxriNo.DataWarehouse.Models.Storable.Position pos in positions) {
				// Entries without an article are skipped before the archived flag is read.
				foreach (IxriNo.DataWarehouse.Models.Storable.ArticleInstance article in pos.Articles.Where(pa => pa.Article != null && pa.Article.IsArchived).Select(pa => pa.Article).ToList()) {
					ValidationError error = new ValidationError();
					error.ValidationErrorType = ValidationErrorType.GetStatus(configuration, "ARCHIVED_ARTICLE");
					error.Description = configuration.TranslationCollection.GetTranslation("ValidateErrorMessageArchivedArticle");
					error.Help = String.Format(configuration.TranslationCollection.GetTranslation("ValidateHelpMessageArchivedArticle"), article.Summary.Name, pos.Pos);
					validationErrors.Add(error);
				}
			}
			return validationErrors;
		}

	}
}
