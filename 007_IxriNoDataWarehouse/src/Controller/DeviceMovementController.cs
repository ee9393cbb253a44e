/*
 * Books, groups and bills device movements: quantities of serialized or dummy devices handed to or
 * taken back from a person, tied to a release group. Grouping and filtering methods build display
 * rows from the person's movements in a DataCollection, using clones or a temporary hide flag so
 * the stored movements are not changed. Book applies a movement: it splits multi-unit amounts,
 * adds helper return bookings for the non-normal variations, releases the oldest open issue on a
 * return and saves everything through StoringProcessor. HandleDueRentals and
 * CancelRentalInformation set and undo RentChargedUntil on movements, and
 * SyncDeviceMovementsWithConfirmation rebuilds a confirmation's release-group positions from its
 * movements.
 */
using IxriNo.DataWarehouse.Controller.STM.Tasks;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
  /// <summary>
  /// All members are static and keep no fields; the shared state is the DataCollection and the
  /// objects it holds, which several methods change in place before handing them to
  /// StoringProcessor.
  /// </summary>
  public class DeviceMovementController
  {
    /// <summary>
    /// Sums a person's stock-regulating movements into one row per release group, optionally only
    /// for the group whose Hashcode equals releaseGroupHash. Rows are clones, so adding to their
    /// Amount never changes the stored movements; for example, movements of +1, +1 and -1 in one
    /// group give a single row with Amount 1.
    /// </summary>
    public static List<DeviceMovement> GroupByReleaseGroup(DataCollection dataCollection, string customerHash, string releaseGroupHash = null)
    {
      List<DeviceMovement> deviceMovements = dataCollection.GetDeviceMovementsForPerson(customerHash, false);
      List<DeviceMovement> groupedDeviceMovements = new List<DeviceMovement>();
      foreach (DeviceMovement deviceMovement in deviceMovements)
      {
        if (deviceMovement.ReleaseGroup != null)
        {
          // RegulateDeviceStock is nullable, so both null and true pass here; only an explicit
          // false is left out.
          if (deviceMovement.RegulateDeviceStock != false)
          {
            if (string.IsNullOrEmpty(releaseGroupHash) || deviceMovement.ReleaseGroup.Hashcode == releaseGroupHash)
            {
              // Groups are matched with == on the ReleaseGroup reference, while the optional
              // filter above compares Hashcode strings.
              DeviceMovement groupedMovement = groupedDeviceMovements.FirstOrDefault(d => d.ReleaseGroup == deviceMovement.ReleaseGroup);
              if (groupedMovement != null)
              {
                groupedMovement.Amount += deviceMovement.Amount;
              }
              else
              {
                // The first movement met for a group becomes the row, keeping its hashcode and a
                // date-only BookingDate; later movements only add their Amount to it.
                DeviceMovement groupedDeviceMovement = Clone(deviceMovement, true, true);
                groupedDeviceMovements.Add(groupedDeviceMovement);
              }
            }
          }
        }
      }
      // Each row carries the booking date of the movement that opened it, so the order follows
      // those dates and not the latest booking in the group.
      return groupedDeviceMovements.OrderByDescending(d => d.BookingDate).ToList();
    }

    /// <summary>
    /// Builds one row per distinct combination of date-only booking date, released date, rent-free
    /// date, rent-charged date, release group and sign of amount. Keeping the sign in the key means
    /// a +1 issue and a -1 return on the same day stay as two rows instead of cancelling to zero.
    /// </summary>
    public static List<DeviceMovement> GroupByReleaseGroupAndDates(DataCollection dataCollection, string customerHash, bool showAllDeviceMovements, bool showDummies)
    {
      List<DeviceMovement> deviceMovements = dataCollection.GetDeviceMovementsForPerson(customerHash, false);
      List<DeviceMovement> groupedDeviceMovements = new List<DeviceMovement>();
      foreach (DeviceMovement deviceMovement in deviceMovements)
      {
        if (deviceMovement.ReleaseGroup != null)
        {
          if (deviceMovement.RegulateDeviceStock != false)
          {
            // The clone is made before the lookup so the booking date used in the match already
            // has its time cut off; two bookings at different times on one day therefore fall into
            // the same row.
            DeviceMovement groupedMovement = Clone(deviceMovement, true, true);
            DeviceMovement groupedDeviceMovement = groupedDeviceMovements.FirstOrDefault(d =>
              d.BookingDate == groupedMovement.BookingDate &&
              d.ReleasedDate == groupedMovement.ReleasedDate &&
              d.RentFreeUntil == groupedMovement.RentFreeUntil &&
              d.RentChargedUntil == groupedMovement.RentChargedUntil &&
              d.ReleaseGroup == groupedMovement.ReleaseGroup &&
              IsSameSign(d.Amount, groupedMovement.Amount)
            );
            if (groupedDeviceMovement != null)
            {
              groupedDeviceMovement.Amount += groupedMovement.Amount;
            }
            else
            {
              groupedDeviceMovements.Add(groupedMovement);
            }
          }
        }
      }

      // Outside the full view only open rows are kept: not yet released and with a positive summed
      // amount.
      if (!showAllDeviceMovements)
      {
        groupedDeviceMovements = groupedDeviceMovements.Where(d => !d.ReleasedDate.HasValue && d.Amount > 0).ToList();
      }
      // Newest booking day first; within a day negative rows come before positive ones, then rows
      // with later released dates before earlier ones and unreleased rows.
      return groupedDeviceMovements
        .OrderByDescending(g => g.BookingDate)
        .ThenBy(g => g.Amount)
        .ThenByDescending(g => g.ReleasedDate)
        .ToList();
    }

    /// <summary>
    /// Lists the single movements behind one grouped row: every movement of the row's person in the
    /// same release group that has an article or is a dummy. The full view returns them all;
    /// otherwise only devices still with the person and dummies not cancelled by an opposite
    /// movement remain. HideTemporarily serves as a scratch flag during the filtering and is
    /// cleared again before returning.
    /// </summary>
    public static List<DeviceMovement> FilterDetailedReleaseGroup(DataCollection dataCollection, DeviceMovement groupedDeviceMovement, bool showAllDeviceMovements, bool showDummies)
    {
      List<DeviceMovement> deviceMovementsWithSameReleaseGroup = dataCollection.GetDeviceMovementsForPerson(groupedDeviceMovement.Person.Hashcode, false);
      deviceMovementsWithSameReleaseGroup = deviceMovementsWithSameReleaseGroup
        .Where(d => d.ReleaseGroup == groupedDeviceMovement.ReleaseGroup && (d.Article != null || d.IsDummySerial))
        .OrderBy(s => s.BookingDate)
        .ToList();

      // A movement counts as still assigned when its ArticleWhereIs text equals this text of the
      // person.
      var customerString = groupedDeviceMovement.Person.ToString();

      List<DeviceMovement> deviceMovementsWithAssignedDevices = new List<DeviceMovement>();
      if (showAllDeviceMovements)
      {
        deviceMovementsWithAssignedDevices = deviceMovementsWithSameReleaseGroup;
      }
      else
      {
        // The filtered list holds the same movement objects as
        // deviceMovementsWithSameReleaseGroup, so flags set on it below are visible through both
        // lists and through dummies.
        deviceMovementsWithAssignedDevices = deviceMovementsWithSameReleaseGroup.Where(d => d.IsDummySerial || d.ArticleWhereIs == customerString).ToList();

        foreach (var nonDummy in deviceMovementsWithAssignedDevices.Where(d => !d.IsDummySerial && d.Article != null))
        {
          // An article movement is hidden when a later, still visible movement of the same article
          // exists, so each article shows only its newest booking. Example: issued on the 1st and
          // again on the 5th, only the booking of the 5th stays.
          if (deviceMovementsWithAssignedDevices.FirstOrDefault(d => d.Article == nonDummy.Article && !d.HideTemporarily && nonDummy.BookingDate < d.BookingDate) != null)
          {
            nonDummy.HideTemporarily = true;
          }
        }

        List<DeviceMovement> dummies = deviceMovementsWithSameReleaseGroup.Where(d => d.IsDummySerial).OrderBy(d => d.BookingDate).ToList();
        // Dummies are processed oldest first and paired with a visible dummy whose amount cancels
        // theirs; both are hidden. A zero amount is skipped, so a dummy can never pair with
        // itself. Example: +1, +1, -1 hides the first +1 and the -1 and leaves the second +1.
        foreach (DeviceMovement dummy in dummies)
        {
          if (dummy.Amount != 0 && !dummy.HideTemporarily)
          {
            var oppositeMovement = dummies.FirstOrDefault(d => d.ReleaseGroup == dummy.ReleaseGroup && !d.HideTemporarily && d.Amount + dummy.Amount == 0);
            if (oppositeMovement != null)
            {
              oppositeMovement.HideTemporarily = true;
              dummy.HideTemporarily = true;
            }
          }
        }

        // Returns and zero-amount dummies left after pairing are hidden too, so only dummies still
        // out are shown.
        dummies.Where(d => d.Amount <= 0).ToList().ForEach(d => d.HideTemporarily = true);
      }

      deviceMovementsWithAssignedDevices = deviceMovementsWithAssignedDevices
        .Where(d => d.Amount != 0 && !d.HideTemporarily)
        .OrderByDescending(d => d.BookingDate)
        .ToList();

      // The flag is reset on every movement of the group, which covers both subsets, so the next
      // call starts from unhidden movements.
      deviceMovementsWithSameReleaseGroup.ForEach(d => d.HideTemporarily = false);

      return deviceMovementsWithAssignedDevices;
    }

    /// <summary>
    /// Converts to decimal and uses the decimal overload, so both overloads share the same zero
    /// rule.
    /// </summary>
    public static bool IsSameSign(int number1, int number2)
    {
      return IsSameSign(Convert.ToDecimal(number1), Convert.ToDecimal(number2));
    }

    /// <summary>
    /// Returns true when both numbers are zero or positive, or both are negative; zero counts as
    /// positive. Examples: (0, 5) is true, (0, -1) is false, (-2, -7) is true.
    /// </summary>
    public static bool IsSameSign(decimal number1, decimal number2)
    {
      bool result = false;
      if (number1 >= 0 && number2 >= 0)
      {
        result = true;
      }
      else if (number1 < 0 && number2 < 0)
      {
        result = true;
      }
      return result;
    }

    /// <summary>
    /// Builds a new DeviceMovement from the listed properties only; others, such as HideTemporarily
    /// and HasChanged, are not copied. With copyHashcode the clone keeps the source's identity and
    /// is marked as stored; without it the clone has no hashcode from this method and is saved as a
    /// new record when booked. cutTimesFromDates keeps only the date part of BookingDate, which the
    /// grouping methods need for per-day keys.
    /// </summary>
    public static DeviceMovement Clone(DeviceMovement objectToClone, bool cutTimesFromDates, bool copyHashcode)
    {
      DeviceMovement groupedDeviceMovement = new DeviceMovement();
      if (copyHashcode)
      {
        groupedDeviceMovement.Hashcode = objectToClone.Hashcode;
        groupedDeviceMovement.IsLoaded = objectToClone.IsLoaded;
        groupedDeviceMovement.IsStored = true;
      }
      groupedDeviceMovement.SetArticle(objectToClone.Article, objectToClone.ArticleSummary);
      groupedDeviceMovement.ReleaseGroup = objectToClone.ReleaseGroup;
      groupedDeviceMovement.Amount = objectToClone.Amount;
      groupedDeviceMovement.Person = objectToClone.Person;
      groupedDeviceMovement.PersonReturner = objectToClone.PersonReturner;
      groupedDeviceMovement.BookingVariation = objectToClone.BookingVariation;
      groupedDeviceMovement.RentFreeUntil = objectToClone.RentFreeUntil;
      groupedDeviceMovement.RegulateDeviceStock = objectToClone.RegulateDeviceStock;
      groupedDeviceMovement.Process = objectToClone.Process;
      groupedDeviceMovement.Commentary = objectToClone.Commentary;
      groupedDeviceMovement.IsPlausible = objectToClone.IsPlausible;
      groupedDeviceMovement.RentChargedUntil = objectToClone.RentChargedUntil;
      groupedDeviceMovement.ReleasedDate = objectToClone.ReleasedDate;
      groupedDeviceMovement.SkipRegulation = objectToClone.SkipRegulation;
      groupedDeviceMovement.IsDummySerial = objectToClone.IsDummySerial;
      // A dummy clone is given the DUMMY serial number in any case, whatever serial the source
      // held.
      if (groupedDeviceMovement.IsDummySerial)
      {
        groupedDeviceMovement.SerialNumber = DeviceMovement.DUMMY;
      }
      if (cutTimesFromDates)
      {
        groupedDeviceMovement.BookingDate = objectToClone.BookingDate.Date;
      }
      else
      {
        groupedDeviceMovement.BookingDate = objectToClone.BookingDate;
      }
      return groupedDeviceMovement;
    }

    /// <summary>
    /// Applies one movement: unit split, rent-free period, variation handling, release of the
    /// oldest open issue on a return, delivery status record, then saving and adding it to
    /// DeviceMovements. Each saved movement therefore always has an Amount of -1, 0 or 1.
    /// </summary>
    public static void Book(DataCollection dataCollection, DeviceMovement deviceMovement)
    {

      // Amounts above 1 or below -1 are split into single-unit bookings; the passed movement
      // itself is then not stored by this call.
      if (deviceMovement.Amount > 0 && deviceMovement.Amount > 1 || deviceMovement.Amount < 0 && deviceMovement.Amount < -1)
      {
        BookMultiple(dataCollection, deviceMovement);
        return;
      }

      if (deviceMovement.ReleaseGroup != null && deviceMovement.Amount > 0)
      {
        // The rent-free period counts the booking day itself, hence the minus one. Example: booked
        // on the 10th with 14 rent-free days in the person's release group settings gives
        // RentFreeUntil on the 23rd.
        deviceMovement.RentFreeUntil = deviceMovement.BookingDate.Date.AddDays(deviceMovement.ReleaseGroup.GetReleaseGroupForPerson(deviceMovement.Person.Hashcode).RentFreeDays - 1);
      }

      if (deviceMovement.BookingVariation != BookingVariation.Normal)
      {
        // Variations only act when the article currently sits with a Person; otherwise the
        // movement is booked as if it were Normal.
        Person warehouse = deviceMovement.Article?.GetWhereIsStorable() as Person;
        if (warehouse != null)
        {
          if (deviceMovement.BookingVariation == BookingVariation.A)
          {
            // Variation A books a return from the current holder as a separate movement, dated one
            // second before this one so it sorts first; it does not regulate stock and names this
            // movement's person as returner. It is booked as Normal so the recursive call does not
            // enter this branch again.
            DeviceMovement deviceMovementClone = Clone(deviceMovement, false, false);
            deviceMovementClone.BookingDate = deviceMovement.BookingDate.AddSeconds(-1);
            deviceMovementClone.BookingVariation = BookingVariation.Normal;
            deviceMovementClone.Person = warehouse;
            deviceMovementClone.PersonReturner = deviceMovement.Person;
            deviceMovementClone.RegulateDeviceStock = false;
            deviceMovementClone.Commentary = dataCollection.Configuration.TranslationCollection.GetTranslation("ReturnedBy") + deviceMovement.Person.ToString();
            deviceMovementClone.Process = null;
            deviceMovementClone.IsPlausible = true;

            deviceMovementClone.IsStored = false;
            deviceMovementClone.IsLoaded = true;
            Book(dataCollection, deviceMovementClone);
          }
          else if (deviceMovement.BookingVariation == BookingVariation.B)
          {
            // Variation B rewrites this movement itself: it is booked for the current holder, and
            // its own person becomes the returner.
            Person returner = deviceMovement.Person;
            deviceMovement.Person = warehouse;
            deviceMovement.PersonReturner = returner;
            deviceMovement.HasChanged = true;
          }
          else if (deviceMovement.BookingVariation == BookingVariation.C)
          {
            // Variation C books a copy for the current holder one second earlier; the copy keeps
            // this movement's stock regulation setting, while this movement is forced to regulate
            // stock.
            DeviceMovement deviceMovementClone = Clone(deviceMovement, false, false);
            deviceMovementClone.BookingDate = deviceMovement.BookingDate.AddSeconds(-1);
            deviceMovementClone.BookingVariation = BookingVariation.Normal;
            deviceMovementClone.IsPlausible = true;
            deviceMovementClone.Person = warehouse;
            deviceMovementClone.Process = null;
            deviceMovement.RegulateDeviceStock = true;

            deviceMovementClone.IsStored = false;
            deviceMovementClone.IsLoaded = true;
            Book(dataCollection, deviceMovementClone);
          }
        }
      }

      // A return that regulates stock closes the person's oldest open issue of the same release
      // group. Example: open issues of +1 on the 2nd and +1 on the 9th, and a return on the 15th,
      // set ReleasedDate of the issue from the 2nd to the 15th.
      if (deviceMovement.Amount < 0 && deviceMovement.Person != null && deviceMovement.ReleaseGroup != null)
      {
        if (deviceMovement.RegulateDeviceStock.HasValue)
        {
          if (deviceMovement.RegulateDeviceStock.Value)
          {
            if (!deviceMovement.SkipRegulation)
            {
              List<DeviceMovement> points = dataCollection.GetDeviceMovementsForPerson(deviceMovement.Person.Hashcode, false);
              points = points
                .Where(d =>
                {
                  // Release groups are compared by Hashcode here, and only issues that are not yet
                  // released, regulate stock and have a positive amount qualify.
                  if (!d.ReleasedDate.HasValue && d.ReleaseGroup != null && d.ReleaseGroup.Hashcode == deviceMovement.ReleaseGroup.Hashcode)
                  {
                    if (d.RegulateDeviceStock.HasValue)
                    {
                      if (d.RegulateDeviceStock.Value)
                      {
                        return d.Amount > 0;
                      }
                    }
                  }
                  return false;
                })
                .OrderBy(d => d.BookingDate)
                .ToList();

              if (points.Count > 0)
              {
                DeviceMovement deviceMovementPoint = points.First();
                // Only the date part of the return's booking is used as release date, and only one
                // issue is released per return, which fits the unit split above.
                deviceMovementPoint.ReleasedDate = deviceMovement.BookingDate.Date;
                deviceMovementPoint.HasChanged = true;
                StoringProcessor.HandleStorable(deviceMovementPoint);
              }
            }
          }
        }
      }
      // A positive movement that skips regulation is released at once, with its full booking time.
      if (deviceMovement.SkipRegulation && deviceMovement.Amount > 0)
      {
        deviceMovement.ReleasedDate = deviceMovement.BookingDate;
      }

      // Runs before saving because it sets ArticleDeliveryStatusHelperHashcode on the movement,
      // which the following HandleStorable then stores with it.
      WriteArticleDeliveryStatusHelperForDeviceMovement(dataCollection, deviceMovement);

      StoringProcessor.HandleStorable(deviceMovement);
      dataCollection.DeviceMovements.AddUnique(deviceMovement);
    }


    /// <summary>
    /// Records a delivery status entry for a real, non-dummy article and updates its availability:
    /// a positive amount marks the article as out, zero or a negative amount marks it available.
    /// Movements with no article or a dummy serial are left untouched.
    /// </summary>
    public static void WriteArticleDeliveryStatusHelperForDeviceMovement(DataCollection dataCollection, DeviceMovement deviceMovement)
    {
      if (deviceMovement != null && deviceMovement.Article != null)
      {
        if (!deviceMovement.IsDummySerial)
        {
          ArticleDeliveryStatusHelper deliveryStatusHelper = new ArticleDeliveryStatusHelper();
          deliveryStatusHelper.IsLoaded = true;
          deliveryStatusHelper.Summary = deviceMovement.Article.Summary;
          deliveryStatusHelper.Article = deviceMovement.Article;
          deliveryStatusHelper.Date = deviceMovement.BookingDate;
          deliveryStatusHelper.DeliveredQuantity = deviceMovement.Amount;
          if (deviceMovement.Amount > 0)
          {
            deviceMovement.Article.IsAvailable = false;
          }
          else
          {
            deviceMovement.Article.IsAvailable = true;
          }

          if (deviceMovement.Process != null)
          {
            deliveryStatusHelper.Process = deviceMovement.Process;
            deliveryStatusHelper.ProcessHashcode = deviceMovement.Process.Hashcode;
          }
          deliveryStatusHelper.Customer = deviceMovement.Person;
          // The article's storage change time is set to now, not to the booking date, and the
          // article is saved before the helper.
          deviceMovement.Article.WarehouseStoragePlaceChanged = DateTime.Now;
          deviceMovement.Article.HasChanged = true;
          StoringProcessor.HandleStorable(deviceMovement.Article);
          StoringProcessor.HandleStorable(deliveryStatusHelper);
          // The movement keeps the helper's hashcode so DeleteDeviceMovement can find and delete
          // the helper later.
          deviceMovement.ArticleDeliveryStatusHelperHashcode = deliveryStatusHelper.Hashcode;
        }
      }
    }

    /// <summary>
    /// Splits an amount into unit movements of the same sign and books each one. Example: Amount -3
    /// gives sign -1 and three clones of -1, each booked through Book and each a new record, since
    /// clones are made without copying the hashcode.
    /// </summary>
    private static void BookMultiple(DataCollection dataCollection, DeviceMovement deviceMovement)
    {
      int sign = 1;
      int amount = deviceMovement.Amount;
      if (deviceMovement.Amount < 0)
      {
        sign = -1;
        amount = deviceMovement.Amount * -1;
      }
      for (int i = 0; i < amount; i++)
      {
        DeviceMovement deviceMovementClone = Clone(deviceMovement, false, false);
        deviceMovementClone.Amount = sign;
        deviceMovementClone.IsLoaded = true;
        Book(dataCollection, deviceMovementClone);
      }
    }

    /// <summary>
    /// Creates and stores a selling confirmation that bills person for one lost device of the given
    /// summary. The movement's person is set as second person; when it equals the billed person a
    /// plain lost-device event name is used, otherwise the name shows the summary and the
    /// movement's holder.
    /// </summary>
    public static void GenerateDeviceLostConfirmation(DataCollection dataCollection, DeviceMovement deviceMovement, Person person, ArticleSummary summary)
    {
      Process deviceLostProcess = new Process();
      deviceLostProcess.ProcessType = ProcessType.SellingProcess;
      deviceLostProcess.ProcessVariation = ProcessVariation.Confirmation;
      deviceLostProcess.SetPerson(person);
      deviceLostProcess.SetPerson2(deviceMovement.Person);
      deviceLostProcess.SetTax(deviceLostProcess.Person.Tax);
      // The identifier is reserved from the number range matching client, process type and
      // variation, so every call uses up a number.
      GenericNumber genericNumber = GenericNumberAssignment.GetGenericNumber(dataCollection.GenericNumberAssignments, deviceLostProcess.Client, deviceLostProcess.ProcessType, deviceLostProcess.ProcessVariation);
      deviceLostProcess.Identifier = genericNumber.ReserveNumber(ProcessController.GetTextReplacementListForIdentifier(deviceLostProcess));
      deviceLostProcess.Date = DateTime.Now;
      deviceLostProcess.IsLoaded = true;
      if (person == deviceMovement.Person)
      {
        deviceLostProcess.EventName = dataCollection.Configuration.TranslationCollection.GetTranslation("LostDevice");
      }
      else
      {
        deviceLostProcess.EventName = string.Format(dataCollection.Configuration.TranslationCollection.GetTranslation("DeviceLostInvoiceEventName"), summary.Name, deviceMovement.Person.ToString());
      }
      deviceLostProcess.Currency = dataCollection.IxriNoSettings.DefaultCurrency;
      deviceLostProcess.CurrencyExchangeFactor = 1;

      // Only the first position built for the summary is used; it is charged once and its info
      // text shows the device's serial number.
      Position process = ProcessController.CreatePositions(dataCollection, deviceLostProcess.ProcessType, deviceLostProcess.WorkingDays, deviceLostProcess.DayFactorType, deviceLostProcess.OverwrittenDayFactor, deviceLostProcess.Tax, deviceLostProcess.Person.PriceGroup, PricePresentation.GetPricePresentation(dataCollection.Configuration, deviceLostProcess.IsGrossPrice), deviceLostProcess.Date, deviceLostProcess.Person, deviceLostProcess.Client, deviceLostProcess.Currency, deviceLostProcess.CurrencyExchangeFactor, deviceLostProcess.Person.Discounts, new List<ArticleSummary>() { summary }, null, deviceLostProcess.CostCenter, deviceLostProcess.CounterCostCenter, deviceLostProcess.SourceWarehouse, null, deviceLostProcess.DefaultDiscountForFlatRates, deviceLostProcess.BillingType, false, false, dataCollection.GetRentalScale(deviceLostProcess.Person?.RentalScaleHashcode)).FirstOrDefault();
      process.ChargedAmount = 1;
      process.InfoTranslated = dataCollection.Configuration.TranslationCollection.GetTranslation("SerialNumber") + ": " + deviceMovement.SerialNumber;
      process.Info = dataCollection.Configuration.TranslationCollection.GetTranslation("SerialNumber") + ": " + deviceMovement.SerialNumber;
      process.FormattedInfo = dataCollection.Configuration.TranslationCollection.GetTranslation("SerialNumber") + ": " + deviceMovement.SerialNumber;
      process.InfoVisibility = true;
      deviceLostProcess.Positions.Add(process);
      dataCollection.Processes.Add(deviceLostProcess);
      StoringProcessor.HandleStorable(deviceLostProcess);
    }

    /// <summary>
    /// Creates, adds and stores a rental confirmation for long-term rental charges, with one
    /// payment position per helper built by CreateRentalPaymentPositions.
    /// </summary>
    public static Process GenerateLongTermRentalConfirmation(DataCollection dataCollection, Person invoicedCustomer, List<LongTermRentalPositionHelper> helpers)
    {
      Process rentalConfirmation = new Process();
      rentalConfirmation.ProcessType = ProcessType.RentalProcess;
      rentalConfirmation.ProcessVariation = ProcessVariation.Confirmation;

      rentalConfirmation.SetPerson(invoicedCustomer);
      // When the person has an invoice email it replaces Email on the process's person, so the
      // confirmation goes to the invoice address.
      if (!string.IsNullOrEmpty(rentalConfirmation.Person.InvoiceEmail))
      {
        rentalConfirmation.Person.Email = rentalConfirmation.Person.InvoiceEmail;
      }
      rentalConfirmation.SetTax(rentalConfirmation.Person.Tax);
      GenericNumber genericNumber = GenericNumberAssignment.GetGenericNumber(dataCollection.GenericNumberAssignments, rentalConfirmation.Client, rentalConfirmation.ProcessType, rentalConfirmation.ProcessVariation);
      // The reserved number becomes the revision base name, and the identifier is made from it
      // through the revision text replacement list.
      rentalConfirmation.RevisionBaseName = genericNumber.ReserveNumber(ProcessController.GetTextReplacementListForIdentifier(rentalConfirmation));
      rentalConfirmation.Identifier = ProcessController.GetTextReplacementListForRevision(rentalConfirmation).Replace(rentalConfirmation.RevisionBaseName);
      rentalConfirmation.Date = DateTime.Now;
      rentalConfirmation.EventName = string.Format(dataCollection.Configuration.TranslationCollection.GetTranslation("LongTermRental"));
      rentalConfirmation.Currency = dataCollection.IxriNoSettings.DefaultCurrency;
      rentalConfirmation.CurrencyExchangeFactor = 1;

      List<Position> rentalPaymentPositions = CreateRentalPaymentPositions(dataCollection, rentalConfirmation, helpers, rentalConfirmation.Person.Tax);
      rentalConfirmation.Positions.AddRange(rentalPaymentPositions);
      rentalConfirmation.IsLoaded = true;
      dataCollection.Processes.Add(rentalConfirmation);
      StoringProcessor.HandleStorable(rentalConfirmation);
      return rentalConfirmation;
    }

    /// <summary>
    /// Charges the due rent of a customer's movements. Each movement reports its rent sum, rental
    /// period and dates up to the start date; rentable ones are grouped into helpers by release
    /// group, rent start, rent end and booking date, with their amounts summed. When the charge
    /// threshold is reached, either a new confirmation is created and returned in newProcess, or,
    /// with an existing process, positions are built and returned for the caller to add; then each
    /// charged movement's RentChargedUntil is moved forward.
    /// </summary>
    public static List<Position> HandleDueRentals(DataCollection dataCollection, Customer customer, Process process, int minimumCharge, int minimumChargePeriod, int minimumPeriod, out Process newProcess)
    {
      newProcess = null;
      List<Position> positions = new List<Position>();
      List<LongTermRentalPositionHelper> helpers = new List<LongTermRentalPositionHelper>();
      decimal overallSum = 0;
      int overallMaximizedPeriodInDays = 0;
      List<DeviceMovement> deviceMovements = dataCollection.GetDeviceMovementsForPerson(customer.Hashcode, false);
      foreach (DeviceMovement deviceMovement in deviceMovements)
      {
        decimal rentalSum = 0;
        int rentalPeriodInDays = 0;
        // The rent is calculated up to today, or up to the date part of the process's delivery
        // date when one is set.
        DateTime rentStartDate = DateTime.Now;
        DateTime rentEndDate = DateTime.Now;
        DateTime startDate = DateTime.Now;
        if (process != null)
        {
          if (process.DeliveryDate.HasValue)
          {
            startDate = process.DeliveryDate.Value.Date;
          }
        }

        deviceMovement.GetRentalPaymentInformation(out rentalSum, out rentalPeriodInDays, out rentStartDate, out rentEndDate, startDate);
        if (rentalPeriodInDays > 0)
        {
          if (rentalPeriodInDays > overallMaximizedPeriodInDays)
          {
            overallMaximizedPeriodInDays = rentalPeriodInDays;
          }
          overallSum += rentalSum;
          LongTermRentalPositionHelper helper = helpers.FirstOrDefault(h => h.ReleaseGroup == deviceMovement.ReleaseGroup && h.RentStartDate == rentStartDate && h.RentEndDate == rentEndDate && h.BookingDate == deviceMovement.BookingDate);
          if (helper == null)
          {
            helper = new LongTermRentalPositionHelper()
            {
              Person = customer,
              ReleaseGroup = deviceMovement.ReleaseGroup,
              RentStartDate = rentStartDate,
              RentEndDate = rentEndDate,
              BookingDate = deviceMovement.BookingDate
            };
            helpers.Add(helper);
          }
          helper.Amount = helper.Amount + deviceMovement.Amount;
          // HasChanged marks the movement as charged in this run; the update loop below selects
          // movements by this flag.
          deviceMovement.HasChanged = true;
        }
      }
      bool doCreateConfirmation = false;
      // A confirmation is made when the total reaches minimumCharge, or when it reaches
      // minimumChargePeriod while the longest single period reaches minimumPeriod. Example with
      // 50, 10 and 30: a total of 20 over 35 days charges; 20 over 20 days does not.
      if (overallSum >= minimumCharge)
      {
        doCreateConfirmation = true;
      }
      else if (overallSum >= minimumChargePeriod && overallMaximizedPeriodInDays >= minimumPeriod)
      {
        doCreateConfirmation = true;
      }
      if (helpers.Count > 0 && doCreateConfirmation)
      {
        string newHashcode = "";
        if (process == null)
        {
          newProcess = GenerateLongTermRentalConfirmation(dataCollection, customer, helpers);
          newHashcode = newProcess?.Hashcode;
        }
        else
        {
          // With an existing process the positions are returned only; this method does not add
          // them to the process.
          positions = CreateRentalPaymentPositions(dataCollection, process, helpers, customer.Tax);
          newHashcode = process.Hashcode;
        }

        foreach (DeviceMovement deviceMovement in deviceMovements.Where(d => d.HasChanged))
        {
          // The previous charged-until date is kept in RentChargedUntilBefore so
          // CancelRentalInformation can restore it, and RentChargedUntilProcessHashcode links the
          // movement to the charging process.
          deviceMovement.RentChargedUntilBefore = deviceMovement.RentChargedUntil;
          deviceMovement.RentChargedUntil = DateTime.Now.Date;
          if (process != null)
          {
            if (process.DeliveryDate.HasValue)
            {
              deviceMovement.RentChargedUntil = process.DeliveryDate.Value.Date;
            }
          }
          deviceMovement.RentChargedUntilProcessHashcode = newHashcode;
          StoringProcessor.HandleStorable(deviceMovement);
        }
      }
      return positions;
    }

    /// <summary>
    /// Turns each helper into a rental position priced with the release group settings for the
    /// helper's person. Helpers whose group has no positive daily price get no position. The price
    /// is the daily price times the working days between rent start and rent end; for example 2.50
    /// per day over 30 working days gives a single price of 75.00 for each device in ChargedAmount.
    /// </summary>
    private static List<Position> CreateRentalPaymentPositions(DataCollection dataCollection, Process process, List<LongTermRentalPositionHelper> helpers, Tax tax)
    {
      List<Position> positions = new List<Position>();
      foreach (LongTermRentalPositionHelper helper in helpers)
      {
        Position position = new Position();
        ReleaseGroup releaseGroup = helper.ReleaseGroup;
        if (helper.Person != null)
        {
          releaseGroup = releaseGroup.GetReleaseGroupForPerson(helper.Person.Hashcode);
        }
        if (releaseGroup != null && releaseGroup.PricePerDay > 0)
        {
          List<WorkingDay> days = WorkingDay.GetWorkingDaysFromDateTime(helper.RentStartDate, helper.RentEndDate);
          position.IsLoaded = true;
          position.Process = process;
          position.PositionType = PositionType.DeviceMovementRental;
          position.ChargedAmount = helper.Amount;
          position.HasWorkingdays = false;
          position.DayFactorType = PositionDayFactorType.IgnoreDayFactor;
          // The process tax is set first; an income account from the article, when one is found,
          // replaces it with the account's tax.
          position.SetTax(tax, false);
          if (process.Person.PriceGroup != null)
          {
            position.PriceGroup = process.Person.PriceGroup;
          }
          position.PricePresentation = PricePresentation.GetPricePresentation(dataCollection.Configuration, process.IsGrossPrice);
          position.Currency = process.Currency;
          position.CurrencyExchangeFactor = process.CurrencyExchangeFactor;

          if (releaseGroup.ArticleSummary != null)
          {
            position.ArticleSummary = releaseGroup.ArticleSummary;
            position.ArticleNumber = releaseGroup.ArticleSummary.Barcode;
            position.CostCenter = releaseGroup.ArticleSummary.CostCenter;
            position.CounterCostCenter = releaseGroup.ArticleSummary.CounterCostCenter;
            Account account = ProcessController.GetIncomeAccountFromArticle(dataCollection, process.Person, releaseGroup.ArticleSummary);
            if (account != null)
            {
              position.IsAccountFromArticle = true;
              position.SetTax(account.Tax, false);
              position.SetAccount(account);
            }
          }
          position.SinglePrice = releaseGroup.PricePerDay * days.Count;
          string text = dataCollection.Configuration.TranslationCollection.GetTranslation("LongTermRentalPositionText2");
          position.Name = string.Format(text, helper.RentStartDate.ToString("dd.MM.yy"), helper.RentEndDate.ToString("dd.MM.yy"), helper.BookingDate.ToString("dd.MM.yy"), releaseGroup.PricePerDay.ToString("N2"), dataCollection.IxriNoSettings.DefaultCurrency.Symbol, days.Count);
          // All rental positions get the same Pos of 999; their order comes from the sort by
          // FirstWorkingDay below.
          position.Pos = 999;
          positions.Add(position);
        }
      }
      positions = positions.OrderBy(p => p.FirstWorkingDay).ToList();
      return positions;
    }

    /// <summary>
    /// Reports whether a charge can be undone: only when delivery notes without assigned devices
    /// are allowed, and only if movements were charged by this process or, for an invoice, by the
    /// process it came from.
    /// </summary>
    public static bool CheckCancelRentalInformationPossible(DataCollection dataCollection, Process process)
    {
      bool result = false;
      if (dataCollection.IxriNoSettings.AllowDeliveryNotesWithoutAssigningDevices && process != null)
      {

        List<DeviceMovement> deviceMovements = dataCollection.GetDeviceMovementsForRentChargedUntilProcess(process.Hashcode);
        result = deviceMovements.Any();
        if (!result)
        {
          if (process.ProcessVariation == ProcessVariation.Invoice && !string.IsNullOrEmpty(process.SourceProcessHashcode))
          {
            deviceMovements = dataCollection.GetDeviceMovementsForRentChargedUntilProcess(process.SourceProcessHashcode);
            result = deviceMovements.Any();
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Undoes one charge: each movement charged by the process, or by an invoice's source process
    /// when none point to the invoice itself, gets its earlier RentChargedUntil back.
    /// RentChargedUntilBefore is cleared afterwards, so only one step can be undone.
    /// </summary>
    public static void CancelRentalInformation(DataCollection dataCollection, Process process)
    {
      if (process != null)
      {
        List<DeviceMovement> deviceMovements = dataCollection.GetDeviceMovementsForRentChargedUntilProcess(process.Hashcode);
        if (deviceMovements.Count == 0)
        {
          if (process.ProcessVariation == ProcessVariation.Invoice && !string.IsNullOrEmpty(process.SourceProcessHashcode))
          {
            deviceMovements = dataCollection.GetDeviceMovementsForRentChargedUntilProcess(process.SourceProcessHashcode);
          }
        }

        foreach (DeviceMovement deviceMovement in deviceMovements)
        {
          deviceMovement.HasChanged = true;
          deviceMovement.RentChargedUntilProcessHashcode = null;
          deviceMovement.RentChargedUntil = deviceMovement.RentChargedUntilBefore;
          deviceMovement.RentChargedUntilBefore = null;
          StoringProcessor.HandleStorable(deviceMovement);
        }
      }
    }

    /// <summary>
    /// Creates, adds and stores a letter to the movement's person with the given headline as event
    /// name, a fixed price group and the current user as agent; its number comes from the letter
    /// number range of the client.
    /// </summary>
    public static Process GenerateNoRegulationLetter(DataCollection dataCollection, DeviceMovement deviceMovement, string headline)
    {
      Process process = new Process();
      process.ProcessType = ProcessType.LetterProcess;
      process.ProcessVariation = ProcessVariation.Letter;
      process.SetPerson(deviceMovement.Person);
      process.PriceGroup = PriceGroup.GetGroup("PRICEGROUP1");
      process.SetAgent(dataCollection.CurrentUser);
      GenericNumber genericNumber = GenericNumberAssignment.GetGenericNumber(dataCollection.GenericNumberAssignments, GenericNumberTargetType.Letter, process.Client);
      process.Identifier = genericNumber.ReserveNumber(ProcessController.GetTextReplacementListForIdentifier(process));
      process.Date = DateTime.Now;
      process.IsLoaded = true;
      process.EventName = headline;
      dataCollection.Processes.Add(process);
      StoringProcessor.HandleStorable(process);
      return process;
    }

    /// <summary>
    /// Returns the plausible, not deleted movements of the article's serial number, newest first,
    /// with their processes attached. LoadAll is called with a SQL filter for the serial first,
    /// then the in-memory DeviceMovements are filtered with the same criteria.
    /// </summary>
    public static List<DeviceMovement> GetHistoryForArticle(DataCollection dataCollection, ArticleInstance selectedArticle)
    {
      List<DeviceMovement> result = new List<DeviceMovement>();
      if (selectedArticle != null)
      {
        // Single quotes in the serial number are doubled so they stay part of the SQL string
        // literal.
        string customWhereSql = $"ArticleHashcode IS NOT NULL AND SerialNumber = '{selectedArticle.SerialNumber?.Replace("'", "''")}' AND IsPlausible = 1";
        dataCollection.GenericStorableController.LoadAll<DeviceMovement>(null, null, customWhereSql, true);

        result = dataCollection.DeviceMovements
          .Where(d => d.Article != null && !d.IsDeleted && d.SerialNumber == selectedArticle.SerialNumber && d.IsPlausible)
          .OrderByDescending(s => s.BookingDate)
          .ToList();
        LoadProcessesForDeviceMovements(dataCollection, result);
      }
      return result;
    }

    /// <summary>
    /// Loads all processes referenced by the movements with one EnsureLoaded call on the distinct
    /// non-empty hashcodes, then sets each movement's Process from a lookup by hashcode; movements
    /// whose process is not returned keep their current Process.
    /// </summary>
    public static void LoadProcessesForDeviceMovements(DataCollection dataCollection, List<DeviceMovement> deviceMovements)
    {
      Dictionary<string, Process> processes = dataCollection.Processes.EnsureLoaded(deviceMovements.Where(d => !string.IsNullOrEmpty(d.ProcessHashcode)).Select(d => d.ProcessHashcode).Distinct()).ToDictionary(p => p.Hashcode);
      foreach (DeviceMovement deviceMovement in deviceMovements)
      {
        if (!string.IsNullOrEmpty(deviceMovement.ProcessHashcode))
        {
          if (processes.TryGetValue(deviceMovement.ProcessHashcode, out Process process))
          {
            deviceMovement.Process = process;
          }
        }
      }
    }

    /// <summary>
    /// Decides whether a movement may be deleted: dummies always may; any other movement only if it
    /// is the newest of its serial number among the person's movements, matched by booking date and
    /// serial. Otherwise error receives a translated message and false is returned; a null movement
    /// gives false with an empty error.
    /// </summary>
    public static bool ValidateDeviceMovementForDeletion(DataCollection dataCollection, DeviceMovement deviceMovement, string personHash, out string error)
    {
      bool result = false;
      error = "";
      if (deviceMovement != null)
      {
        if (deviceMovement.IsDummySerial)
        {
          result = true;
        }
        else
        {
          deviceMovement.Article?.GetWhereIsStorable();
          DeviceMovement youngestMovement = dataCollection.GetDeviceMovementsForPerson(personHash, false).Where(m => m.SerialNumber == deviceMovement.SerialNumber).OrderByDescending(m => m.BookingDate).ToList().FirstOrDefault();
          if (youngestMovement != null && youngestMovement.BookingDate == deviceMovement.BookingDate && youngestMovement.SerialNumber == deviceMovement.SerialNumber)
          {
            result = true;
          }
          else
          {
            error = dataCollection.Configuration.TranslationCollection.GetTranslation("DeleteDeviceMovementYoungest");
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Deletes a movement: its delivery status helper is marked deleted, the article's availability
    /// is set again from where it is now, and the movement is marked deleted and implausible,
    /// removed from DeviceMovements, saved and recorded in the history.
    /// </summary>
    public static void DeleteDeviceMovement(DataCollection dataCollection, DeviceMovement deviceMovement)
    {
      if (deviceMovement == null)
      {
        return;
      }

      if (!string.IsNullOrEmpty(deviceMovement.ArticleDeliveryStatusHelperHashcode))
      {
        ArticleDeliveryStatusHelper deliveryStatusHelper = deviceMovement.ArticleDeliveryStatusHelper;
        if (deliveryStatusHelper != null)
        {
          deliveryStatusHelper.IsDeleted = true;
          deliveryStatusHelper.HasChanged = true;
          StoringProcessor.HandleStorable(deliveryStatusHelper);
        }
      }

      if (deviceMovement.Article != null)
      {
        // An article still held by a Person stays unavailable; anywhere else it becomes available
        // again.
        if (deviceMovement.Article.GetWhereIsStorable() is Person)
        {
          deviceMovement.Article.IsAvailable = false;
        }
        else
        {
          deviceMovement.Article.IsAvailable = true;
        }
        deviceMovement.Article.HasChanged = true;
        StoringProcessor.HandleStorable(deviceMovement.Article);
      }

      deviceMovement.IsDeleted = true;
      deviceMovement.IsPlausible = false;
      deviceMovement.HasChanged = true;
      dataCollection.DeviceMovements.Remove(deviceMovement);
      StoringProcessor.HandleStorable(deviceMovement);

      Controller.HistoryHandlerController.CreateHistoryDeleted(dataCollection, HistoryParticipatorType.DeviceMovement, deviceMovement);

    }

    /// <summary>
    /// Clears the stocktaking mark on a delivery note and saves it.
    /// </summary>
    public static void CloseStocktaking(DataCollection dataCollection, Process deliveryNote)
    {
      deliveryNote.MarkForStocktaking = false;
      deliveryNote.HasChanged = true;
      StoringProcessor.HandleStorable(deliveryNote);
    }

    /// <summary>
    /// Flags preview positions that differ from the confirmation. Only preview positions with an
    /// article summary and an amount of zero or more are checked, and every preview position first
    /// has its flags reset. A position without a confirmation position of the same summary and sign
    /// is marked as an article deviation.
    /// </summary>
    public static void WriteDeviationsforInvoicePreview(DataCollection dataCollection, Process confirmation, Process preview)
    {
      List<Position> confirmationPositions = confirmation.Positions.Where(p => p.ArticleSummary != null).ToList();
      foreach (Position previewPosition in preview.Positions)
      {
        previewPosition.OverrideIsDifferentFromArticle = false;
        previewPosition.HasNoArticles = false;
        if (previewPosition.ArticleSummary != null && previewPosition.ChargedAmount >= 0)
        {
          var articlePosition = confirmationPositions.FirstOrDefault(p => p.ArticleSummary == previewPosition.ArticleSummary && IsSameSign(p.ChargedAmount, previewPosition.ChargedAmount));
          if (articlePosition == null)
          {
            previewPosition.OverrideIsDifferentFromArticle = true;
            previewPosition.IsDifferentFromArticleToolTip = dataCollection.GetTranslation("DeviationsforInvoicePreviewArticle");
          }
          else
          {
            // Amounts are compared as totals over all positions of the summary and sign in each
            // process, so a split does not count as a deviation. Example: preview 2 + 1 against
            // confirmation 3 matches; preview 2 against confirmation 3 is flagged.
            decimal previewSumAmount = preview.Positions.Where(p => p.ArticleSummary == articlePosition.ArticleSummary && IsSameSign(p.ChargedAmount, articlePosition.ChargedAmount)).Sum(p => p.ChargedAmount);
            decimal confirmationSumAmount = confirmation.Positions.Where(p => p.ArticleSummary == articlePosition.ArticleSummary && IsSameSign(p.ChargedAmount, articlePosition.ChargedAmount)).Sum(p => p.ChargedAmount);
            if (previewSumAmount != confirmationSumAmount)
            {
              previewPosition.OverrideIsDifferentFromArticle = true;
              previewPosition.IsDifferentFromArticleToolTip = dataCollection.GetTranslation("DeviationsforInvoicePreviewAmount");
            }
          }
          // A zero amount is marked as having no articles; its tooltip replaces any deviation
          // tooltip set above.
          if (previewPosition.ChargedAmount == 0)
          {
            previewPosition.HasNoArticles = true;
            previewPosition.IsDifferentFromArticleToolTip = dataCollection.GetTranslation("NoArticlesforInvoicePreview");
          }
        }
      }
    }

    /// <summary>
    /// Rebuilds a confirmation's release-group positions from the movements booked on it and
    /// returns the touched positions in createdReleaseGroupPositions. When storing and the
    /// confirmation has release-group positions but no movements, it returns false before changing
    /// anything.
    /// </summary>
    public static bool SyncDeviceMovementsWithConfirmation(DataCollection dataCollection, Process confirmation, bool store, out List<Position> createdReleaseGroupPositions)
    {
      createdReleaseGroupPositions = new List<Position>();
      List<DeviceMovement> deviceMovements = dataCollection.GetDeviceMovementsForProcess(confirmation.Hashcode);
      if (store)
      {
        if (confirmation.Positions.Any(p => p.ArticleSummary != null && p.ArticleSummary.ReleaseGroup != null))
        {
          if (!deviceMovements.Any())
          {
            return false;
          }
        }
      }

      // Amounts are cleared first and the old amount is kept in ChargedAmountBefore2; its sign
      // decides below whether a position takes issues or returns.
      ClearPositionArticlesAndAmounts(confirmation);

      foreach (DeviceMovement deviceMovement in deviceMovements)
      {
        // A movement goes to a position of its summary with the same sign as that position's
        // earlier amount; a position already holding the movement's article is passed over. With
        // no match FillPosition creates a new position.
        Position position = confirmation.Positions.FirstOrDefault(p => p.ArticleSummary != null && p.ArticleSummary == deviceMovement.ArticleSummary && (p.Articles.Any(pa => pa.Article == deviceMovement.Article) ? false : IsSameSign(deviceMovement.Amount, Convert.ToInt32(p.ChargedAmountBefore2))));
        position = FillPosition(dataCollection, confirmation, deviceMovement, position);
        if (!createdReleaseGroupPositions.Contains(position))
        {
          createdReleaseGroupPositions.Add(position);
        }
      }

      Process.AddPositionListIndizes(confirmation.Positions);

      // After indexing, returns move 500 places and positions without a summary 1000 places back,
      // so they display after the issued articles.
      confirmation.Positions.Where(p => p.ChargedAmount < 0).ToList().ForEach(p => p.Pos = p.Pos + 500);
      confirmation.Positions.Where(p => p.ArticleSummary == null).ToList().ForEach(p => p.Pos = p.Pos + 1000);
      Position.CalculatePositionDisplayIndex(dataCollection.Configuration, confirmation.Positions);
      if (store)
      {
        confirmation.ConfirmationCheckComplete = true;
        confirmation.HasChanged = true;
        StoringProcessor.HandleStorable(confirmation);
      }
      return true;
    }

    /// <summary>
    /// Adds one movement to a position, creating the position with summary data and reference
    /// articles when none was found. The amount is rebuilt from the count of linked articles plus
    /// dummies and negated for returns. Example: two articles and one dummy on a return give
    /// ChargedAmount -3, with prices and purchase amounts set to zero.
    /// </summary>
    private static Position FillPosition(DataCollection dataCollection, Process process, DeviceMovement deviceMovement, Position position)
    {
      if (position == null)
      {
        position = new Position();
        position.IsLoaded = true;
        position.PositionType = PositionType.Article;
        position.Process = process;
        position.ChargedAmountBefore2 = deviceMovement.Amount;
        if (deviceMovement.ArticleSummary != null)
        {
          position.ArticleSummary = deviceMovement.ArticleSummary;
          PositionController.CopySummaryDataToPosition(position, true, true, true);
        }
        process.Positions.Add(position);
        Position.CalculatePositionDisplayIndex(dataCollection.Configuration, process.Positions);

        // For a return, consumable reference articles are left out.
        AddReferenceArticles(dataCollection, process, position, deviceMovement.Amount > 0);

        Position.CalculatePositionDisplayIndex(dataCollection.Configuration, process.Positions);
      }

      if (deviceMovement.IsDummySerial)
      {
        // Dummies are only counted; the info text shows the count with the DUMMY marker, such as 3
        // x DUMMY.
        position.DummyAmount++;
        position.Info = position.DummyAmount.ToString() + " x " + DeviceMovement.DUMMY;
        position.InfoTranslated = position.Info;
        position.FormattedInfo = Extensions.GetFormattedRtfString(position.Info);
      }
      else if (!position.Articles.Any(pa => pa.Article == deviceMovement.Article))
      {
        position.Articles.Add(new PositionArticle(deviceMovement.Article));
      }

      if (position.ArticleSummary != null)
      {
        if (position.ArticleSummary.ManagementType == ArticleManagementType.Instance)
        {
          position.SerialsVisibility = true;
          if (deviceMovement.IsDummySerial)
          {
            position.InfoVisibility = true;
          }
        }
      }

      position.ChargedAmount = position.Articles.Count + position.DummyAmount;

      if (deviceMovement.Amount < 0)
      {
        position.ChargedAmount = position.ChargedAmount * -1;
        position.SinglePrice = 0;
        position.PurchaseQuantityEqualsSalesQuantity = false;
        position.PurchasingAmount = 0;
      }
      // Reference child amounts follow the new amount for every position not of consumable article
      // type.
      if (position.ArticleSummary?.ArticleType != ArticleType.Consumable)
      {
        ArticleController.ChangeArticleReferenceChildrenAmount(dataCollection, process.Positions, position);
      }

      position.SerialsPrecalculated = null;
      position.DeliveryDate = deviceMovement.BookingDate;
      position.HasChanged = true;
      return position;
    }

    /// <summary>
    /// Resets each position whose summary has a release group: linked articles are marked deleted
    /// and removed, the old amount is kept in ChargedAmountBefore2, and amounts and dummy counts
    /// are set to zero. All removed links are saved together after the loop.
    /// </summary>
    private static void ClearPositionArticlesAndAmounts(Process process)
    {
      List<PositionArticle> positionArticles = new List<PositionArticle>();
      foreach (Position position in process.Positions)
      {
        if (position.ArticleSummary?.ReleaseGroup != null)
        {
          if (position.Articles != null)
          {
            position.Articles.ForEach(a => a.IsDeleted = true);
            positionArticles.AddRange(position.Articles);
            position.Articles.Clear();
          }
          position.ChargedAmountBefore2 = position.ChargedAmount;
          position.ChargedAmount = 0;
          position.DummyAmount = 0;
          ArticleController.ChangeArticleReferenceChildrenAmount(DataCollection.CurrentInstance, process.Positions, position);
        }
      }
      StoringProcessor.HandleStorable(positionArticles);
    }

    /// <summary>
    /// Adds the reference article positions for the position's summary to the delivery note, each
    /// linked back through ReferenceParentPositionHashcode. When addReferenceForConsumable is
    /// false, references to consumable articles are skipped.
    /// </summary>
    private static void AddReferenceArticles(DataCollection dataCollection, Process deliveryNote, Position position, bool addReferenceForConsumable = true)
    {

      // The customer is looked up by the source hashcode of the note's archived person copy, so
      // the discounts come from the current person record.
      Person customer = dataCollection.GetPerson(deliveryNote.Person != null ? ((IArchiveCopy)deliveryNote.Person).SourceHashcode : deliveryNote.Person.Hashcode);
      List<Position> positions = new List<Position>();
      positions.Add(position);

      foreach (Position p in positions.Where(p => p.ArticleSummary != null && dataCollection.ArticleReferences.Count(ar => ar.SourceArticleSummaryHashcode == p.ArticleSummary?.Hashcode) > 0).ToList())
      {
        List<ArticleReference> references = dataCollection.ArticleReferences.Index.GetIndexed(ar => ar.SourceArticleSummaryHashcode, p.ArticleSummary?.Hashcode).Where(r => (addReferenceForConsumable == false ? (r.TargetArticleSummary?.ArticleType != ArticleType.Consumable) : true)).ToList();
        Dictionary<ArticleType, decimal> discounts = customer.Discounts;
        foreach (Position referencePosition in ProcessController.CreatePositionsForReferenceArticles(dataCollection, deliveryNote.ProcessType, (int)p.ChargedAmount, references, false, position.WorkingDays,
           position.DayFactorType, position.DayFactorOverrideValue, position.Tax, position.PriceGroup, position.PricePresentation,
           deliveryNote.Date, customer, position.Process?.Client, position.Currency, position.CurrencyExchangeFactor, discounts, position.PlannedInstallationDate, position.CostCenter, position.CounterCostCenter, deliveryNote.SourceWarehouse,
           position.PositionSubGroup, position.Discount, position.BillingType, dataCollection.GetRentalScale(deliveryNote.Person?.RentalScaleHashcode)))
        {
          referencePosition.ReferenceParentPositionHashcode = p.Hashcode;
          referencePosition.Process = deliveryNote;
          deliveryNote.Positions.Add(referencePosition);
        }
      }
    }

    /// <summary>
    /// Builds a short text of the person's open release group totals such as "X:2 Y:1", ordered by
    /// abbreviation; groups without abbreviation are left out, and on any exception it is logged
    /// and "Error" is returned.
    /// </summary>
    public static string GenerateReleaseGroupSummaryString(DataCollection dataCollection, string personSourceHahscode)
    {
      try
      {
        List<DeviceMovement> deviceMovements = GroupByReleaseGroup(dataCollection, personSourceHahscode).Where(d => !string.IsNullOrEmpty(d.ReleaseGroup.Abbreviation)).OrderBy(d => d.ReleaseGroup.Abbreviation).ToList();
        string summary = "";
        foreach (DeviceMovement deviceMovement in deviceMovements)
        {
          summary = summary + deviceMovement.ReleaseGroup.Abbreviation + ":" + deviceMovement.Amount.ToString() + " ";
        }
        return summary.Trim();
      }
      catch (Exception e)
      {
        e.Log(e);
        return "Error";
      }
    }
  }
}
