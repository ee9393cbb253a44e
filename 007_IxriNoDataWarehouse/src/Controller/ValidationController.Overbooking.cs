/*
 * Checks a process's positions against existing bookings and reservations, and its total value
 * against the current user's limit, returning lists of ValidationError. ValidatePersonUserLimits
 * compares the discounted total with the user's limit for the process type and variation.
 * ValidateSummaryOverbooking merges working days per article summary and fetches confirmed
 * reservations from DisposalController. It then sums booked amounts at key dates for each position
 * and passes them to CheckSummaryBooking, which sets a provisional colour and raises overbooking
 * or too-few-articles errors; afterwards it sets the final position and process statuses. The
 * three article-level validators share one pattern: map each ArticleInstance to its merged working
 * days, ask DisposalController for collisions, and attach one error per collision to that
 * article's ValidationPosition. Errors go both into the returned list and onto the positions,
 * whose tooltips and error lists grow with each call.
 */
namespace IxriNo.DataWarehouse.Controller
{
  using System.Collections.Generic;
  using System.Linq;
  using DatabaseApi.Adapter;
  using IxriNo.DataWarehouse.Models;
  using IxriNo.DataWarehouse.Models.Config;
  using IxriNo.DataWarehouse.Models.Enum;
  using IxriNo.DataWarehouse.Models.Storable;

  public static partial class ValidationController
  {
    #region Methods

    /// <summary>
    /// Returns an empty list or exactly one error. The limit stays zero when there is no current
    /// user, and a limit of zero or less turns the check off. Example: limit 1000, discounted total
    /// 1200, not released, gives one PERSONUSER_LIMIT error; limitReleased suppresses it.
    /// </summary>
    public static List<ValidationError> ValidatePersonUserLimits(Configuration configuration, IEnumerable<Position> positions, decimal processDiscount, ProcessType processType, ProcessVariation processVariation, bool limitReleased)
    {
      decimal limit = 0;
      // The user comes from the shared DataCollection.CurrentInstance, not from a parameter, so
      // the result depends on who is logged in.
      PersonUser personUser = DataCollection.CurrentInstance.CurrentUser;
      List<ValidationError> validationErrors = new List<ValidationError>();
      if (personUser != null)
      {
        limit = personUser.GetLimit(processType, processVariation);
      }
      if (limit > decimal.Zero)
      {
        // The comparison is strict, so a total exactly equal to the limit passes.
        if (Process.CalculateTotalValue(positions, processDiscount) > limit && !limitReleased)
        {
          ValidationError validationError = new ValidationError();
          validationError.ValidationErrorType = ValidationErrorType.GetStatus(configuration, "PERSONUSER_LIMIT");
          validationError.Description = configuration.TranslationCollection.GetTranslation("ValidateErrorMessagePersonUserLimit");
          validationError.Help = configuration.TranslationCollection.GetTranslation("ValidateHelpMessagePersonUserLimit");
          validationErrors.Add(validationError);
        }
      }
      return validationErrors;
    }

    /// <summary>
    /// Besides returning errors, this overwrites DispositionStatus on every position with a summary
    /// and on the process. It also sets ReservationStatus and the precalculation time on the
    /// process. revisionBaseName and revision are only passed on to the reservation calculation.
    /// </summary>
    public static List<ValidationError> ValidateSummaryOverbooking(DataCollection dataCollection, ProcessVariation processVariation, Process process, IEnumerable<Position> positions,
                                                                   string revisionBaseName, int revision)
    {
      List<ValidationError> validationErrors = new List<ValidationError>();
      // Positions that share a summary have their working days concatenated, so one reservation
      // lookup covers every period requested for that summary.
      Dictionary<ArticleSummary, List<WorkingDay>> validationDictionary = new Dictionary<ArticleSummary, List<WorkingDay>>();

      ValidationErrorType validationErrorType = ValidationErrorType.GetStatus(dataCollection.Configuration, "OVERBOOKING");
      string errorMessage = dataCollection.Configuration.TranslationCollection.GetTranslation("ValidateErrorMessageOverbooking");
      string helpMessage = dataCollection.Configuration.TranslationCollection.GetTranslation("ValidateHelpMessageOverbooking");

      foreach (Position position in positions)
      {
        // A new list is built so that a later AddRange on the dictionary entry does not grow the
        // position's own WorkingDays collection.
        List<WorkingDay> workingDays = new List<WorkingDay>(position.WorkingDays);
        if (position.ArticleSummary != null)
        {
          ArticleSummary articleSummary = position.ArticleSummary;
          if (articleSummary != null)
          {
            if (!validationDictionary.ContainsKey(articleSummary))
            {
              validationDictionary.Add(articleSummary, workingDays);
            }
            else
            {
              validationDictionary[articleSummary].AddRange(workingDays);
            }
          }
        }
      }

      List<SearchResult> summaryReservations;

      summaryReservations = DisposalController.CalculateSummaryReservations(dataCollection.Configuration, dataCollection.Client, validationDictionary, revisionBaseName, revision);
      // Only reservations from confirmed processes count as already booked; reservations of other
      // variations returned by the calculation are dropped here.
      summaryReservations = summaryReservations.Where(r => r.ProcessVariation == ProcessVariation.Confirmation).ToList();

      foreach (Position position in positions)
      {
        if (position.ArticleSummary != null)
        {
          // Containers that are not offset containers are marked Gray and skip every check, so
          // they never produce errors.
          if (position.ArticleSummary.ArticleVariation == ArticleVariation.Container &&
              !position.ArticleSummary.IsOffsetContainer)
          {
            position.DispositionStatus = StatusColor.Gray;
          }
          else
          {
            ArticleSummary positionSummary = position.ArticleSummary;
            // Both flags are passed by ref into every CheckSummaryBooking call for this position,
            // so each kind of error is raised at most once per position, even when several key
            // dates overflow.
            bool firstError = false;
            bool secondError = false;
            // With working days, availability is checked at individual key dates; without them,
            // the summary's precomputed BookedSummaryAmount is checked once.
            if (positionSummary != null && position.WorkingDays.Count > 0)
            {
              foreach (WorkingDay workingDay in position.WorkingDays)
              {
                // Reservations of the same summary (matched by Hashcode) whose period overlaps
                // this working day.
                List<SearchResult> summaryResults = summaryReservations.Where(r => r.SummaryHashcode == positionSummary.Hashcode &&
                                                                                   WorkingDayController.DateRangeOverlap(workingDay.Date, workingDay.EndDate, r.FirstWorkingDay, r.LastWorkingDay)).ToList();

                // Key dates are the working day's start and end plus every start and end of an
                // overlapping reservation. The sum of overlapping reservations is highest at one
                // of these dates, so checking only them finds the peak.
                List<System.DateTime> specialDates = new List<System.DateTime>()
                {
                  workingDay.Date,
                  workingDay.EndDate
                };
                specialDates.AddRange(summaryResults.Select(r => r.FirstWorkingDay));
                specialDates.AddRange(summaryResults.Select(r => r.LastWorkingDay));

                // Each distinct date is checked once.
                foreach (System.DateTime specialDate in specialDates.DistinctBy(sdt => sdt.GetHashCode()).ToList())
                {
                  int bookedAmountToCheck;

                  // Dates outside the position's overall span are skipped. An example is the start
                  // of a reservation that began before the position.
                  if (specialDate < position.FirstWorkingDay ||
                      specialDate > position.LastWorkingDay)
                  {
                    continue;
                  }
                  // CheckSummaryBooking reads CountNotBroken and Offset from this same summary
                  // right after these are set. The key dates stay set on the summary after this
                  // method returns.
                  positionSummary.CountKeyDateStart = specialDate;
                  positionSummary.CountKeyDateEnd = specialDate;
                  // A reservation counts when it covers the date inclusively. Example:
                  // reservations of 3 (1st–5th) and 2 (4th–8th) give 5 on the 4th and 3 on the
                  // 1st. The cast truncates any fraction.
                  bookedAmountToCheck = (int)summaryResults.Where(r => r.FirstWorkingDay <= specialDate && r.LastWorkingDay >= specialDate).Sum(r => r.ChargedAmount);

                  CheckSummaryBooking(dataCollection, processVariation, validationErrors, validationErrorType, errorMessage, helpMessage, positionSummary, position, positions, ref firstError, ref secondError, ref bookedAmountToCheck);
                }
              }
            }
            else
            {
              if (positionSummary != null)
              {
                // Recomputed fresh for each call because CheckSummaryBooking may add offer amounts
                // to it through the ref parameter.
                int bookedAmountToCheck = (int)positionSummary.BookedSummaryAmount;

                CheckSummaryBooking(dataCollection, processVariation, validationErrors, validationErrorType, errorMessage, helpMessage, positionSummary, position, positions, ref firstError, ref secondError, ref bookedAmountToCheck);
              }
            }
            // Final colour for the position, overwriting the provisional one from
            // CheckSummaryBooking. Offers show Yellow on error and every other variation shows
            // Red; IgnoreForDispo forces Gray last.
            if (firstError || secondError)
            {
              position.DispositionStatus = processVariation == ProcessVariation.Offer ? StatusColor.Yellow : StatusColor.Red;
            }
            else
            {
              position.DispositionStatus = StatusColor.Green;
            }
            if(position.IgnoreForDispo)
            {
              position.DispositionStatus = StatusColor.Gray;
            }
          }
        }
      }
      // The process colour reflects any error collected from any position in this call.
      if (validationErrors.Any())
      {
        process.DispositionStatus = processVariation == ProcessVariation.Offer ? StatusColor.Yellow : StatusColor.Red;
      }
      else
      {
        process.DispositionStatus = StatusColor.Green;
      }

      // Null positions contribute a null status to the aggregate.
      process.ReservationStatus = StatusColor.Aggregate(positions.Select(p => p?.ReservationStatus));
      // Local time, not UTC.
      process.DispositionStatusPrecalculationDate = System.DateTime.Now;
      return validationErrors;
    }

    /// <summary>
    /// Sets a provisional DispositionStatus on the position, then runs two independent checks
    /// against the summary's usable count, CountNotBroken minus Offset. bookedAmountToCheck is
    /// changed in place; callers recompute it before every call so offer additions do not compound
    /// across dates.
    /// </summary>
    private static void CheckSummaryBooking(DataCollection dataCollection, ProcessVariation processVariation,
                                            List<ValidationError> validationErrors, ValidationErrorType validationErrorType, string errorMessage,
                                            string helpMessage, ArticleSummary positionSummary, Position position, IEnumerable<Position> positions,
                                            ref bool firstError, ref bool secondError, ref int bookedAmountToCheck)
    {

      // When the setting is on, an offer also counts its own charged amount and that of the other
      // positions in the list with the same summary. Example: booked 4, this position 2, another
      // same-summary position 3, giving 9.
      if (dataCollection.IxriNoSettings.ValidateIncludeOfferAmount && processVariation == ProcessVariation.Offer)
      {
        bookedAmountToCheck += System.Convert.ToInt32(position.ChargedAmount);
        if (position.ArticleSummary != null)
        {
          // Other positions are told apart by Hashcode, so the current position is not counted
          // twice.
          bookedAmountToCheck += System.Convert.ToInt32(positions.Where(p => p.ArticleSummary != null && p.Hashcode != position.Hashcode &&
                                                                            p.ArticleSummary.Hashcode == position.ArticleSummary.Hashcode).Sum(p => p.ChargedAmount));
        }
      }

      // With nothing disposed, the colour follows the error flags raised so far for this position.
      if (position.DisposedQuantity == decimal.Zero)
      {
        if (firstError || secondError)
        {
          position.DispositionStatus = processVariation == ProcessVariation.Offer ? StatusColor.Yellow : StatusColor.Red;
        }
        else
        {
          position.DispositionStatus = StatusColor.Green;
        }
      }
      else if (!position.IgnoreForDispo && position.DisposedQuantity + position.OrderedQuantity == position.ChargedAmount)
      {
        position.DispositionStatus = StatusColor.Green;
      }
      else
      {
        position.DispositionStatus = StatusColor.Yellow;
      }

      if(position.IgnoreForDispo)
      {
        position.DispositionStatus = StatusColor.Gray;
      }

      bool ignore = false;
      // Only the overbooking check below is skipped for fully disposed positions; the
      // too-few-articles check still runs.
      if(dataCollection.IxriNoSettings.ReservationsIgnoreOverbookings && position.DisposedQuantity == position.ChargedAmount)
      {
        ignore = true;
      }

      // Overbooking means the booked amount exceeds the usable count. Example: CountNotBroken 12
      // and Offset 2 leave 10 usable, so 11 booked raises the error and 10 does not.
      if (!ignore && !firstError && !position.IgnoreForDispo && bookedAmountToCheck > positionSummary.CountNotBroken - positionSummary.Offset)
      {
        firstError = true;
        ValidationError validationError = new ValidationError();
        validationError.ValidationErrorType = validationErrorType;
        validationError.Description = string.Format("{0} {1} ({2})", errorMessage, positionSummary.Name, WorkingDay.GetWorkingDaysTimeSpanString(position.WorkingDays, false));
        validationError.Help = helpMessage;
        position.ValidationErrorStatus |= PositionValidationError.Overbooking;
        // Tooltips accumulate one line per error and are not cleared here.
        position.StatusToolTip += validationError.Description + "\r\n";
        position.ValidationErrors.Add(validationError);
        validationErrors.Add(validationError);
      }
      // Raised when this position alone needs more than the usable count, whatever else is booked.
      // Example: charged 11 with 10 usable.
      if (!secondError && !position.IgnoreForDispo && positionSummary.CountNotBroken - positionSummary.Offset < position.ChargedAmount)
      {
        secondError = true;
        ValidationError validationError = new ValidationError();
        validationError.ValidationErrorType = validationErrorType;
        validationError.Description = string.Format("{0} {1}", dataCollection.Configuration.TranslationCollection.GetTranslation("ValidateErrorMessageMissingArticlesCount"), positionSummary.Name);
        validationError.Help = dataCollection.Configuration.TranslationCollection.GetTranslation("ValidateHelpMessageMissingArticlesCount");
        position.ValidationErrorStatus |= PositionValidationError.TooFewArticles;
        position.StatusToolTip += validationError.Description + "\r\n";
        position.ValidationErrors.Add(validationError);
        validationErrors.Add(validationError);
      }
    }

    /// <summary>
    /// Each ArticleInstance maps to the working days of every position containing it.
    /// ValidationPosition ends as the last such position, so each collision is reported against
    /// that one position. Only bookings are counted as conflicts.
    /// </summary>
    private static List<ValidationError> ValidateOverbooking(Configuration configuration, Database client, Process process, IEnumerable<Position> positions)
    {
      List<ValidationError> validationErrors = new List<ValidationError>();
      Dictionary<ArticleInstance, List<WorkingDay>> validationDictionary = new Dictionary<ArticleInstance, List<WorkingDay>>();
      ValidationErrorType validationErrorType = ValidationErrorType.GetStatus(configuration, "OVERBOOKING");
      string errorMessage = configuration.TranslationCollection.GetTranslation("ValidateErrorMessageOverbooking");
      string helpMessage = configuration.TranslationCollection.GetTranslation("ValidateHelpMessageOverbooking");
      foreach (Position position in positions)
      {
        List<WorkingDay> workingDays = new List<WorkingDay>(position.WorkingDays);
        for (int i = 0; i < position.Articles.Count; i++)
        {
          // Runs once per article, so positions without articles keep their existing Process.
          if (process != null)
          {
            position.Process = process;
          }
          if (position.Articles[i].Article != null && !validationDictionary.ContainsKey(position.Articles[i].Article))
          {
            position.Articles[i].Article.ValidationPosition = position;
            // Each new entry gets its own copy, so entries never share a list.
            validationDictionary.Add(position.Articles[i].Article, new List<WorkingDay>(workingDays));
          }
          else if (position.Articles[i].Article != null)
          {
            position.Articles[i].Article.ValidationPosition = position;
            validationDictionary[position.Articles[i].Article].AddRange(workingDays);
          }
        }
      }
      Dictionary<ArticleInstance, List<WorkingDay>> collisions =
        DisposalController.GetArticleDisposalCollisions(configuration, client, process, validationDictionary,
                                                        BookedSearchStatus.OnlyBookings, false);
      foreach (KeyValuePair<ArticleInstance, List<WorkingDay>> collision in collisions)
      {
        ValidationError validationError = new ValidationError();
        validationError.ValidationErrorType = validationErrorType;
        // The time span shown comes from the collision's working days, not from the full requested
        // period.
        validationError.Description = string.Format("{0} {1} {2} ({3})", errorMessage, collision.Key.Summary.Name,
                                                    collision.Key.ArticleNumber, WorkingDay.GetWorkingDaysTimeSpanString(collision.Value, false));
        validationError.Help = helpMessage;
        // Only the last position that used the article is named as the source.
        validationError.ErrorSourcePositionHashcodes = new List<string>() { collision.Key.ValidationPosition.Hashcode };
        validationError.ErrorSourceProcessHashcodes = new List<string>() { collision.Key.ValidationPosition.ProcessHashcode };
        collision.Key.ValidationPosition.ValidationErrorStatus |= PositionValidationError.Overbooking;
        collision.Key.ValidationPosition.StatusToolTip += validationError.Description + "\r\n";
        collision.Key.ValidationPosition.ValidationErrors.Add(validationError);
        validationErrors.Add(validationError);
      }
      return validationErrors;
    }

    /// <summary>
    /// Works like ValidateOverbooking but counts only reservations. It uses the OVERRESERVATION
    /// error type and sets the Overreservation flag instead.
    /// </summary>
    private static List<ValidationError> ValidateOverreservation(Configuration configuration, Database client, Process process, IEnumerable<Position> positions)
    {
      List<ValidationError> validationErrors = new List<ValidationError>();
      Dictionary<ArticleInstance, List<WorkingDay>> validationDictionary = new Dictionary<ArticleInstance, List<WorkingDay>>();
      ValidationErrorType validationErrorType = ValidationErrorType.GetStatus(configuration, "OVERRESERVATION");
      string errorMessage = configuration.TranslationCollection.GetTranslation("ValidateErrorMessageOverreservation");
      string helpMessage = configuration.TranslationCollection.GetTranslation("ValidateHelpMessageOverreservation");
      foreach (Position position in positions)
      {
        List<WorkingDay> workingDays = new List<WorkingDay>(position.WorkingDays);
        for (int i = 0; i < position.Articles.Count; i++)
        {
          if (process != null)
          {
            position.Process = process;
          }
          if (position.Articles[i].Article != null && !validationDictionary.ContainsKey(position.Articles[i].Article))
          {
            position.Articles[i].Article.ValidationPosition = position;
            validationDictionary.Add(position.Articles[i].Article, new List<WorkingDay>(workingDays));
          }
          else if (position.Articles[i].Article != null)
          {
            position.Articles[i].Article.ValidationPosition = position;
            validationDictionary[position.Articles[i].Article].AddRange(workingDays);
          }
        }
      }
      // The collision values hold the working days used in the message time span.
      Dictionary<ArticleInstance, List<WorkingDay>> collisions = DisposalController.GetArticleDisposalCollisions(configuration, client, process, validationDictionary,
                                                                                                                  BookedSearchStatus.OnlyReservations, false);
      foreach (KeyValuePair<ArticleInstance, List<WorkingDay>> collision in collisions)
      {
        ValidationError validationError = new ValidationError();
        validationError.ValidationErrorType = validationErrorType;
        validationError.Description = string.Format("{0} {1} {2} ({3})", errorMessage, collision.Key.Summary.Name,
                                                    collision.Key.ArticleNumber, WorkingDay.GetWorkingDaysTimeSpanString(collision.Value, false));
        validationError.Help = helpMessage;
        validationError.ErrorSourcePositionHashcodes = new List<string>() { collision.Key.ValidationPosition.Hashcode };
        validationError.ErrorSourceProcessHashcodes = new List<string>() { collision.Key.ValidationPosition.ProcessHashcode };
        collision.Key.ValidationPosition.ValidationErrorStatus |= PositionValidationError.Overreservation;
        collision.Key.ValidationPosition.StatusToolTip += validationError.Description + "\r\n";
        collision.Key.ValidationPosition.ValidationErrors.Add(validationError);
        validationErrors.Add(validationError);
      }
      return validationErrors;
    }

    /// <summary>
    /// Collects the hashcodes of positions with an article whose number matches case-insensitively,
    /// each hashcode once. Because string.Compare treats two nulls as equal, a null articleNumber
    /// matches articles that are missing or have no number.
    /// </summary>
    private static List<string> GetErrorSourcePositionHashcodes(Process process, string articleNumber, IEnumerable<Position> positions)
    {
      List<string> errorSourcePositionHashcodes = new List<string>();
      foreach (Position position in positions)
      {
        for (int i = 0; i < position.Articles.Count; i++)
        {
          if (string.Compare(position.Articles[i].Article?.ArticleNumber, articleNumber, true) == 0)
          {
            if (!errorSourcePositionHashcodes.Contains(position.Hashcode))
            {
              errorSourcePositionHashcodes.Add(position.Hashcode);
            }
          }
        }
      }
      return errorSourcePositionHashcodes;
    }

    /// <summary>
    /// Only positions whose summary is of type Crew are checked, and conflicts count both bookings
    /// and reservations. The message names the assigned person instead of an article number.
    /// </summary>
    public static List<ValidationError> ValidateCrewAssignmentOverbooking(Configuration configuration, Database client, Process process, IEnumerable<Position> positions)
    {
      List<ValidationError> validationErrors = new List<ValidationError>();
      Dictionary<ArticleInstance, List<WorkingDay>> validationDictionary = new Dictionary<ArticleInstance, List<WorkingDay>>();
      ValidationErrorType validationErrorType = ValidationErrorType.GetStatus(configuration, "OVERBOOKING");
      string errorMessage = configuration.TranslationCollection.GetTranslation("ValidateErrorMessageCrewAssignmentOverbooking");
      string helpMessage = configuration.TranslationCollection.GetTranslation("ValidateHelpMessageCrewAssignmentOverbooking");
      foreach (Position position in positions)
      {
        // Positions without a summary or of another type contribute nothing, and their Process is
        // left unchanged.
        if (position.ArticleSummary != null && position.ArticleSummary.ArticleType == ArticleType.Crew)
        {
          List<WorkingDay> workingDays = new List<WorkingDay>(position.WorkingDays);
          for (int i = 0; i < position.Articles.Count; i++)
          {
            if (process != null)
            {
              position.Process = process;
            }
            if (position.Articles[i].Article != null && !validationDictionary.ContainsKey(position.Articles[i].Article))
            {
              position.Articles[i].Article.ValidationPosition = position;
              validationDictionary.Add(position.Articles[i].Article, new List<WorkingDay>(workingDays));
            }
            else if (position.Articles[i].Article != null)
            {
              position.Articles[i].Article.ValidationPosition = position;
              validationDictionary[position.Articles[i].Article].AddRange(workingDays);
            }
          }
        }
      }
      Dictionary<ArticleInstance, List<WorkingDay>> collisions =
        DisposalController.GetArticleDisposalCollisions(configuration, client, process, validationDictionary,
                                                        BookedSearchStatus.Both, false);
      foreach (KeyValuePair<ArticleInstance, List<WorkingDay>> collision in collisions)
      {
        ValidationError validationError = new ValidationError();
        validationError.ValidationErrorType = validationErrorType;
        // Layout: message, new line, person name, a bar, the time span, then a trailing new line.
        // A missing Person leaves the name empty.
        validationError.Description = string.Format("{0}{1}{2} | {3}{4}", errorMessage, System.Environment.NewLine,
                                                    collision.Key.Person?.FirstnameLastname, WorkingDay.GetWorkingDaysTimeSpanString(collision.Value, true), System.Environment.NewLine);
        validationError.Help = helpMessage;
        // Like the other validators, the error points back to the last crew position that used the
        // article.
        validationError.ErrorSourcePositionHashcodes = new List<string>() { collision.Key.ValidationPosition.Hashcode };
        validationError.ErrorSourceProcessHashcodes = new List<string>() { collision.Key.ValidationPosition.ProcessHashcode };
        collision.Key.ValidationPosition.ValidationErrorStatus |= PositionValidationError.Overbooking;
        collision.Key.ValidationPosition.StatusToolTip += validationError.Description + "\r\n";
        collision.Key.ValidationPosition.ValidationErrors.Add(validationError);
        validationErrors.Add(validationError);
      }
      return validationErrors;
    }

    #endregion Methods
  }
}
