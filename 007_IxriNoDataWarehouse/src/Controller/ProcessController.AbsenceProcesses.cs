/*
 * Builds and maintains absence processes for crew members and transports. CreateEditAbsenceProcess
 * rewrites a process's type and working days, and gives each person or transport an absence
 * article under a hidden shared summary. It then rebuilds a zero-priced article position and a
 * fresh time request for each of them. For a person it also calls CreateTimeTrackingsForAbsence to
 * book per-day time trackings. Both methods work on the shared DataCollection, adding new objects
 * to its lists and passing them to StoringProcessor. GetAbsenceProcessesForPerson reads process
 * hashcodes back through a stored procedure keyed on the hidden crew absence summary.
 */
namespace IxriNo.DataWarehouse.Controller {
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;
	using IxriNo.Core.Storing.Controller;
	using IxriNo.DataWarehouse.Controller.Rtf.Export;
	using IxriNo.DataWarehouse.Models;
	using IxriNo.DataWarehouse.Models.Config;
	using IxriNo.DataWarehouse.Models.Enum;
	using IxriNo.DataWarehouse.Models.Storable;

	/// <summary>
	/// Contoller providing processes
	/// </summary>
	public partial class ProcessController {
		/// <summary>
		/// Applies absence data to the passed process in place rather than returning one. Person
		/// and transport are each optional, and only the non-null ones get an article, a position
		/// and a time request. The start and end values feed the working-day calculation.
		/// </summary>
		private static void CreateEditAbsenceProcess(DataCollection dataCollection, Person person, Transport transport, AbsenceProcessType absenceProcessType, DateTime? start, DateTime? end, string comment, Process process) {
			process.AbsenceProcessType = absenceProcessType;

			if (person != null) {
				process.SetPerson(person);
			}

			process.EventName = absenceProcessType.DisplayName;
			process.Comment = comment;

			// Old working days are flagged as deleted rather than removed, so the storing layer
			// still sees them. The newly computed days are appended after them in the same list.
			process.WorkingDays.ForEach(wd => { wd.IsDeleted = true; });
			var workingDays = WorkingDay.GetWorkingDaysFromDateTimeDetailed(
				dataCollection.Configuration,
				dataCollection.Client,
				start,
				end);

			process.WorkingDays.AddRange(workingDays);

			//Necessary to display the Articles in the DeviceAssignment
			var personArticleName = Configuration.ABSENCE_ARTICLE_NAME;
			ArticleInstance personArticle = null;
			if (person != null) {
				// All person absences share one crew summary, found by type and the configured
				// absence name. Each person gets their own ArticleInstance under it, so a second
				// absence for the same person reuses that instance and its number.
				var personSummary = dataCollection.ArticleSummaries
					.FirstOrDefault(s => (s.ArticleType == ArticleType.Crew) && (s.Name == personArticleName));
				if (personSummary == null) {
					personSummary = new ArticleSummary();
				}

				// These are set on every call, so an existing summary becomes hidden and
				// crew-typed even if it was not before.
				personSummary.IsNotVisible = true;
				personSummary.ArticleType = ArticleType.Crew;

				personArticle = personSummary.ArticleInstances.FirstOrDefault(a => a.Person == person);
				if (personArticle == null) {
					personArticle = new ArticleInstance();
					personArticle.Summary = personSummary;
					personArticle.Summary.ArticleInstances.Add(personArticle);
					personArticle.IsLoaded = true;

					var genericNumber = GenericNumberAssignment.GetGenericNumber(dataCollection.GenericNumberAssignments, personArticle.Summary.ArticleType);
					// A number is reserved only when a new instance is created; a reused instance
					// keeps its earlier number.
					personArticle.ArticleNumber = genericNumber.ReserveNumber();
					personArticle.Summary.Name = personArticleName;
					personArticle.Summary.NameTranslated = personArticleName;
					personArticle.Summary.FormattedNameTranslated = $"{RtfController.RtfBlockStart} {personArticleName} {RtfController.RtfBlockEnd}";
					personArticle.Person = person;
					personArticle.PurchasingCurrency = dataCollection.IxriNoSettings.DefaultCurrency;

					StoringProcessor.HandleStorable(personSummary);
					StoringProcessor.HandleStorable(personArticle);

					// Do not use AddUnique (personArticle) here as it will lead to 
					// duplicate entries in the dataCollection
					dataCollection.ArticleInstances.Add(personArticle);
					dataCollection.ArticleSummaries.Add(personSummary);
				}

				// Time trackings are created only on the person path; transports get none.
				CreateTimeTrackingsForAbsence(dataCollection, process, person);
			}

			//Necessary to display the Articles in the DeviceAssignment
			var transportArticleName = Configuration.ABSENCE_ARTICLE_NAME;
			ArticleInstance transportArticle = null;
			if (transport != null) {
				var transportSummary = dataCollection.ArticleSummaries
					.FirstOrDefault(s => (s.ArticleType == ArticleType.Transport) && (s.Name == transportArticleName));
				if (transportSummary == null) {
					transportSummary = new ArticleSummary();
				}

				transportSummary.IsNotVisible = true;
				transportSummary.ArticleType = ArticleType.Transport;

				transportArticle = transportSummary.ArticleInstances.FirstOrDefault(a => a.Transport == transport);
				if (transportArticle == null) {
					transportArticle = new ArticleInstance();
					transportArticle.Summary = transportSummary;
					transportSummary.ArticleInstances.Add(transportArticle);
					transportArticle.IsLoaded = true;

					var genericNumber = GenericNumberAssignment.GetGenericNumber(dataCollection.GenericNumberAssignments, transportArticle.Summary.ArticleType);
					transportArticle.ArticleNumber = genericNumber.ReserveNumber();
					transportArticle.Summary.Name = transportArticleName;
					transportArticle.Summary.NameTranslated = transportArticleName;
					transportArticle.Summary.FormattedNameTranslated = $"{RtfController.RtfBlockStart} {transportArticleName} {RtfController.RtfBlockEnd}";
					transportArticle.Transport = transport;
					transportArticle.PurchasingCurrency = dataCollection.IxriNoSettings.DefaultCurrency;

					// Unlike the crew branch, only the instance is passed to the storing processor
					// and AddUnique is used; the transport summary is not added to
					// ArticleSummaries explicitly here.
					StoringProcessor.HandleStorable(transportArticle);

					dataCollection.AddUnique(transportArticle);
				}
			}

			Position crewPosition = null;
			if (personArticle != null) {
				// The summary is looked up again from the collection rather than reused from
				// above. For a newly created summary this finds it because it was added to
				// ArticleSummaries in the person branch.
				var personSummary = dataCollection.ArticleSummaries
					.FirstOrDefault(s => (s.ArticleType == ArticleType.Crew) && (s.Name == personArticleName));

				// If the process has no crew-typed position yet, a new one is made. Otherwise the
				// position bound to the absence summary is reused and flagged as changed only when
				// it is already stored, so an unsaved position is not marked.
				if (process.Positions.Count(p => (p.ArticleSummary != null) && (p.ArticleSummary.ArticleType == ArticleType.Crew)) == 0) {
					crewPosition = new Position();
					crewPosition.PositionType = PositionType.Article;
				} else {
					crewPosition = process.Positions.FirstOrDefault(p => p.ArticleSummary == personSummary);
					crewPosition.HasChanged = crewPosition.IsStored;
				}

				// The absence position is a single unit with a single price of zero.
				crewPosition.ChargedAmount = 1;
				crewPosition.SinglePrice = 0;
				crewPosition.Name = absenceProcessType.DisplayName;
				crewPosition.NameTranslated = absenceProcessType.DisplayName;
				crewPosition.FormattedNameTranslated = $"{RtfController.RtfBlockStart} {absenceProcessType.DisplayName} {RtfController.RtfBlockEnd}";
				crewPosition.WorkingDaysUsageVariation = WorkingDaysUsageVariation.UseProcessWorkingDays;
				// The crew position receives the result of CloneWorkingDays, while the transport
				// position below is given the workingDays list itself.
				crewPosition.WorkingDays = WorkingDayController.CloneWorkingDays(workingDays);
				crewPosition.ArticleSummary = personSummary;

				// Existing article links are kept and the person's article is added only if it is
				// missing. The transport position below is cleared first, so it always holds
				// exactly one article.
				if (crewPosition.Articles.Any(pa => pa.Article == personArticle) == false) {
					crewPosition.Articles.Add(new PositionArticle(personArticle));
				}

				crewPosition.Process = process;
			}

			Position transportPosition = null;
			if (transportArticle != null) {
				var transportSummary = dataCollection.ArticleSummaries
					.FirstOrDefault(s => (s.ArticleType == ArticleType.Transport) && (s.Name == transportArticleName));

				if (process.Positions.Count(p => (p.ArticleSummary != null) && (p.ArticleSummary.ArticleType == ArticleType.Transport)) == 0) {
					transportPosition = new Position();
					transportPosition.PositionType = PositionType.Article;
				} else {
					transportPosition = process.Positions.FirstOrDefault(p => p.ArticleSummary == transportSummary);
					transportPosition.HasChanged = transportPosition.IsStored;
				}

				transportPosition.ChargedAmount = 1;
				transportPosition.SinglePrice = 0;
				transportPosition.Name = absenceProcessType.DisplayName;
				transportPosition.NameTranslated = absenceProcessType.DisplayName;
				transportPosition.FormattedNameTranslated = $"{RtfController.RtfBlockStart} {absenceProcessType.DisplayName} {RtfController.RtfBlockEnd}";
				transportPosition.WorkingDaysUsageVariation = WorkingDaysUsageVariation.UseProcessWorkingDays;
				transportPosition.WorkingDays = workingDays;
				transportPosition.ArticleSummary = transportSummary;
				transportPosition.Articles.Clear();
				transportPosition.Articles.Add(new PositionArticle(transportArticle));
				transportPosition.Process = process;
			}

			if (crewPosition != null) {
				// Old time requests are found through the index on PositionHashcode. They are
				// removed from the collection and stored as deleted before a replacement is
				// created, so every indexed request for the position is replaced by the new one.
				var requests = dataCollection.TimeRequests.Index.GetIndexed((tr => tr.PositionHashcode), crewPosition.Hashcode).ToList();
				if (requests.Any()) {
					dataCollection.TimeRequests.Remove(requests);
					requests.ForEach(tr => { tr.IsDeleted = true; });
					StoringProcessor.HandleStorable<TimeRequest>(requests);
				}

				TimeRequest timeRequest = CreateTimeRequestForArticle(crewPosition, personArticle, BookingConfirmationStatus.Undefined, BookingConfirmationStatus.Confirmed);
				dataCollection.TimeRequests.Add(timeRequest);
				StoringProcessor.HandleStorable(timeRequest);
			}
			if (transportPosition != null) {
				var requests = dataCollection.TimeRequests.Index.GetIndexed((tr => tr.PositionHashcode), transportPosition.Hashcode).ToList();
				if (requests.Any()) {
					dataCollection.TimeRequests.Remove(requests);
					requests.ForEach(tr => { tr.IsDeleted = true; });
					StoringProcessor.HandleStorable<TimeRequest>(requests);
				}

				TimeRequest timeRequest = CreateTimeRequestForArticle(transportPosition, transportArticle, BookingConfirmationStatus.Undefined, BookingConfirmationStatus.Confirmed);
				dataCollection.TimeRequests.Add(timeRequest);
				StoringProcessor.HandleStorable(timeRequest);
			}

			// Positions are attached only after their time requests are rebuilt. The Contains
			// check keeps a reused position from being added twice.
			if ((crewPosition != null) && (process.Positions.Contains(crewPosition) == false)) {
				process.Positions.Add(crewPosition);
			}

			if ((transportPosition != null) && (process.Positions.Contains(transportPosition) == false)) {
				process.Positions.Add(transportPosition);
			}

			// Both statuses are recomputed from all positions of the process, not just the two
			// touched here.
			process.CrewArticlesDeviceAssignmentStatus = DeviceAssignmentStatus.GetDeviceAssignmentStatus(DeviceAssignmentStatus.GetCrewArticleTypes(), process.Positions);
			process.TransportArticlesDeviceAssignmentStatus = DeviceAssignmentStatus.GetDeviceAssignmentStatus(DeviceAssignmentStatus.GetTransportArticleTypes(), process.Positions);
		}

		/// <summary>
		/// Creates the time tracking entries for absence.
		/// </summary>
		/// <param name="dataCollection">The data collection.</param>
		/// <param name="process">The process.</param>
		/// <param name="person">The person.</param>
		public static void CreateTimeTrackingsForAbsence(DataCollection dataCollection, Process process, Person person) {
			// Only vacation and disease absences with the Confirmation variation produce
			// trackings; any other type or variation returns without changes.
			if ((process.AbsenceProcessType == AbsenceProcessType.Vacation) || (process.AbsenceProcessType == AbsenceProcessType.Disease)) {
				if (process.ProcessVariation == ProcessVariation.Confirmation) {
					// This is an inclusive count of calendar days. For example, a first day of the
					// 3rd and a last day of the 5th gives the 6th minus the 3rd, which is 3 days.
					// Both working-day bounds must have values.
					int daysCount = (int)Math.Ceiling((process.LastWorkingDay.Value.Date.AddDays(1) - process.FirstWorkingDay.Value.Date).TotalDays);
					// The first contract of the person is taken from
					// DataCollection.CurrentInstance, not from the dataCollection argument.
					// Without a contract, hours and wage fall back to 0 and no weekday filter
					// applies.
					var contract = DataCollection.CurrentInstance.Contracts.Where(c => (c.Person != null) && (c.Person.Hashcode == person.Hashcode)).FirstOrDefault();
					WorkingTimeModelTemplate workingTimeModel = null;
					if (contract?.WorkingTimeModelHashcode != null) {
						workingTimeModel = dataCollection.WorkingTimeModels.EnsureLoaded(contract.WorkingTimeModelHashcode);
					}

					decimal hoursPerDay = contract?.HoursPerDay ?? 0.0M;
					decimal wagePerHour = contract?.WagePerHour ?? 0.0M;
					for (int i = 0; i < daysCount; i++) {
						if (contract != null) {
							// Days that are not among the contract's work days are skipped.
							if (contract.WorkDays.Contains((process.FirstWorkingDay.Value.Date).AddDays(i).DayOfWeek) == false) {
								continue;
							}
						}
						// Holidays are checked for the current user's country.
						if (HolidayController.GetHolidaysAtDate(process.FirstWorkingDay.Value.AddDays(i), dataCollection.CurrentUser.Country, null, dataCollection.Holidays).Any() == false) {
							// A day that already has a tracking for this process is left alone, so
							// calling this again after an edit only fills in the missing days.
							if (dataCollection.TimeTrackings.Where(tt => tt.Process == process).Any(tt => tt.Start.Value.Date == (process.FirstWorkingDay.Value.AddDays(i).Date)) == false) {
								var tt = new TimeTracking();
								tt.Person = person;
								tt.Process = process;
								// Each tracking starts at the first working day's time of day,
								// shifted by i days.
								tt.Start = process.FirstWorkingDay.Value.AddDays(i);
								// The end time is chosen in this order: the working time model's
								// hours for that weekday, then the last working day's time of day
								// when hours per day is 0, then start plus hours per day. For
								// example, a start at 08:00 with 8 hours per day ends at 16:00.
								if (workingTimeModel != null) {
									switch (process.FirstWorkingDay.Value.AddDays(i).Date.DayOfWeek) {
										case DayOfWeek.Monday:
											tt.End = tt.Start.Value.AddHours((double)workingTimeModel.WorkHoursMonday);
											break;
										case DayOfWeek.Tuesday:
											tt.End = tt.Start.Value.AddHours((double)workingTimeModel.WorkHoursTuesday);
											break;
										case DayOfWeek.Wednesday:
											tt.End = tt.Start.Value.AddHours((double)workingTimeModel.WorkHoursWednesday);
											break;
										case DayOfWeek.Thursday:
											tt.End = tt.Start.Value.AddHours((double)workingTimeModel.WorkHoursThursday);
											break;
										case DayOfWeek.Friday:
											tt.End = tt.Start.Value.AddHours((double)workingTimeModel.WorkHoursFriday);
											break;
										case DayOfWeek.Saturday:
											tt.End = tt.Start.Value.AddHours((double)workingTimeModel.WorkHoursSaturday);
											break;
										case DayOfWeek.Sunday:
											tt.End = tt.Start.Value.AddHours((double)workingTimeModel.WorkHoursSunday);
											break;
									}
								} else if (hoursPerDay == 0) {
									tt.End = tt.Start.Value.Date.AddMilliseconds(process.LastWorkingDay.Value.TimeOfDay.TotalMilliseconds);
								} else {
									tt.End = tt.Start.Value.AddHours((double)hoursPerDay);
								}
								tt.CostsPerHour = wagePerHour;
								// Minutes to charge always come from the contract's hours per day,
								// even when the working time model set the end; for example, 7.5
								// hours gives 450.
								tt.MinutesToCharge = hoursPerDay * 60;
								StoringProcessor.HandleStorable(tt);

								if (dataCollection.TimeTrackings.Contains(tt) == false) {
									dataCollection.TimeTrackings.Add(tt);
								}
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Gets the absence processes for person.
		/// </summary>
		/// <param name="dataCollection">The data collection.</param>
		/// <param name="person">The person.</param>
		/// <returns></returns>
		public static List<Process> GetAbsenceProcessesForPerson(DataCollection dataCollection, Person person) {
			// An empty list is returned when the collection holds no crew absence summary.
			var processes = new List<Process>();
			var processHashcodes = new List<string>();

			var personArticleName = Configuration.ABSENCE_ARTICLE_NAME;
			var personSummary = dataCollection.ArticleSummaries.FirstOrDefault(s => (s.ArticleType == ArticleType.Crew) && (s.Name == personArticleName));
			if (personSummary != null) {
				var summaryHashcode = personSummary.Hashcode;
				// A null person sends a null person hashcode parameter.
				var personHashcode = person?.Hashcode;
				// The callback fills processHashcodes from the Hashcode column of each returned
				// row. That same list is passed to the Processes indexer below.
				dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_CREW_GET_ABSENCE_PROCESSES",
				(command) => {
					command.Parameters.Add(dataCollection.Client.CreateParameter("@summaryHashcode", summaryHashcode));
					command.Parameters.Add(dataCollection.Client.CreateParameter("@personHashcode", personHashcode));
						using (var reader = command.ExecuteReader()) {
							while (reader.Read()) {
								processHashcodes.Add(reader.ToString("Hashcode"));
							}
						}
				});
				// The hashcodes from the procedure are narrowed to processes of type
				// AbsenceProcess.
				processes = dataCollection.Processes[processHashcodes].Where(p => p.ProcessType == ProcessType.AbsenceProcess).ToList();
			}

			return processes;
		}
	}
}
